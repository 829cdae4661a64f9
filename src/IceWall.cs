/*
 * Breaks an ice wall when a trigger contact resolves into a kill, with extra conditions when the
 * killer has typeID 3. Killer and victim are chosen through GameMaster.GetKiller as in the base
 * class. For type 3, the killer's velocity before the impact must run roughly along the wall's
 * tilt and be fast enough. If the other collider carries a snowball, that snowball must also be
 * larger than its big-size threshold. CustomStart folds the wall's Z rotation once, so the checks
 * on impact compare two angles in 0..180.
 */
using UnityEngine;

public class IceWall : InteractiveObjectBase
{
    private float wallAngle;
	public float m_AngleBreakPrecision = 30f;
	public float m_SpeedBreakMinimum = 10f;
    private FabricManagerExt.SoundEvent m_IceWallDestroy = FabricManagerExt.SoundEvent.SnowballSmash;

    protected override void CustomStart()
    {
        wallAngle = Mathf.Abs(this.mTransform.eulerAngles.z);
        // eulerAngles.z is already in 0..360, so removing 180 from larger values maps, for
        // example, 270 to 90, the same range the impact direction is folded into.
        if (wallAngle > 180f)
        {
            wallAngle -= 180f;
        }
        Debug.Log(wallAngle);
    }


    /// <summary>
    /// OnTriggerEnter
    /// <summary>
    public override void OnTriggerEnter(Collider other)
    {
        InteractiveObjectBase otherIO = (InteractiveObjectBase)other.GetComponent(typeof(InteractiveObjectBase));
        if (otherIO == null)
        {
            return;
        }
        int killerTypeID = gm.GetKiller(typeID, otherIO.typeID);
        GameObject killer, victim;
        InteractiveObjectBase killerIO , victimIO;
        if (killerTypeID == typeID)
        {
            killer = this.gameObject;
            victim = other.gameObject;
            killerIO = this;
            victimIO = otherIO;
        }
        else if (killerTypeID == otherIO.typeID)
        {
            killer = other.gameObject;
            victim = this.gameObject;
            killerIO = otherIO;
            victimIO = this;
        }
        else
        {
            return;
        }
        if (!victimIO.ValidateKillable())
        {
            return;
        }
        if (!killerIO.ValidateKill(victimIO))
        {
            return;
        }

        if (killerIO.typeID == 3)
        {
            bool AngleFit = false;
            // Direction of the killer's last velocity in degrees, folded to 0..180 as the wall's
            // is, e.g. velocity (-1, 1) gives 135 and (-1, -1) gives 45.
            float ObjectAngle = Mathf.Repeat(Mathf.Atan2(killerIO.LastVelocity.y, killerIO.LastVelocity.x) / Mathf.PI * 180, 180f);
            Debug.Log("ObjectAngle : " + ObjectAngle);
            // The two tests together treat directions near 0 and near 180 as the same line: with
            // the wall at 170 and the object at 5 the difference is 165, above 180 - 30, so it
            // fits.
            if (Mathf.Abs(ObjectAngle - wallAngle) < m_AngleBreakPrecision)
            {
                AngleFit = true;
            }
            if (Mathf.Abs(ObjectAngle - wallAngle) > 180f - m_AngleBreakPrecision)
            {
                AngleFit = true;
            }
            if (!AngleFit)
            {
                Debug.Log("ICE DIDN'T break, Angle didn't fit : " + (ObjectAngle - wallAngle) + " / needed : < " + m_AngleBreakPrecision + " or > " + (180 - m_AngleBreakPrecision));
                return;
            }
            // Speed here is |x| + |y| of the last velocity, not its length; (6, 5) gives 11 and
            // passes the default minimum of 10.
            if(Mathf.Abs(killerIO.LastVelocity.x)+Mathf.Abs(killerIO.LastVelocity.y) < m_SpeedBreakMinimum)
            {
                return;
            }

            // Looked up on the other collider; when that object has no snowball component, the
            // size test is skipped.
            InteractiveObjectSnowball tSnowBall = (InteractiveObjectSnowball)other.GetComponent(typeof(InteractiveObjectSnowball));
            if (tSnowBall && tSnowBall.SnowSize <= tSnowBall.m_SizeConsiderBig)
            {
                Debug.Log("ICE DIDN'T break, Snowball too light : " + tSnowBall.SnowSize  + " / needed : < " + tSnowBall.m_SizeConsiderBig);
                return;
            }

            Debug.Log("Killer velocity : " + killerIO.LastVelocity);
        }


        if (Fabric.EventManager.Instance != null)
        {
            m_AudioManager.PlaySFX_2D(m_IceWallDestroy, 0.0f);
        }

        // Unlike the base class, the score credited is this wall's own valueOnDestroy, whichever
        // side is the victim; victims of type 0 score nothing.
        PlayerInfo mPlayerInfo = gm.GetPlayerInfo();
        if (victimIO.typeID != 0)
        {
            mPlayerInfo.AddScore(valueOnDestroy, victim.transform.position, GameMaster.ScoreType.Traps);
        }

        // Sent by name, so Die and KilledOther run on every component of those objects that
        // defines them, with the killer's typeID and the victim component as arguments.
        victim.SendMessage("Die", killerIO.typeID);
        killer.SendMessage("KilledOther", victimIO);

    }
	
}
