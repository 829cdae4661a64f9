/*
 * Resolves trigger kills like the base OnTriggerEnter but without the wall line-of-sight check for
 * type 6 killers. A dead blast ignores contacts, GetKiller picks the killer side, and the victim's
 * ValidateKillable or the killer's ValidateKill can veto. Victims other than type 0 add their
 * valueOnDestroy, and the victim gets Die before the killer gets KilledOther.
 */
using UnityEngine;

public class InteractiveObjectBlast : InteractiveObjectBase
{
    /// <summary>
    /// OnTriggerEnter
    /// <summary>
    public override void OnTriggerEnter(Collider other)
    {


        if (state == InteractiveObjectState.eStateDead)
            return;

        InteractiveObjectBase otherIO = (InteractiveObjectBase)other.GetComponent(typeof(InteractiveObjectBase));


        if (otherIO == null)
            return;

        Debug.Log("gm : " + gm + " / GetKiller ; " + typeID + " / " + otherIO.typeID);

        int killerTypeID = gm.GetKiller(typeID, otherIO.typeID);

        GameObject killer, victim;
        InteractiveObjectBase killerIO, victimIO;
        // When both objects share the winning typeID, this blast counts as the killer.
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
            return;

        if (!victimIO.ValidateKillable())
        {
            return;
        }
        if (!killerIO.ValidateKill(victimIO))
        {
            return;
        }


        PlayerInfo mPlayerInfo = gm.GetPlayerInfo();

        if (victimIO.typeID != 0)
        {
            mPlayerInfo.AddScore(victimIO.valueOnDestroy, victim.transform.position, GameMaster.ScoreType.Traps);
        }

        victim.SendMessage("Die", killerIO.typeID);
        killer.SendMessage("KilledOther", victimIO);

    }

}
