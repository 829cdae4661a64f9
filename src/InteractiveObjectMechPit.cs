/*
 * A pit trap that reacts when it kills an object whose typeID is listed in fillingTraps. It then
 * unlocks every GearDoor tagged with doorsTagName, replaces itself with filledPitPrefab at the
 * same position and rotation, adds its own valueOnDestroy to the score and destroys itself.
 */
using UnityEngine;

public class InteractiveObjectMechPit : InteractiveObjectBase {

    public int[] fillingTraps;
    public GameObject filledPitPrefab;
	private int layerEnv;
    public string doorsTagName;
	
	protected override void CustomStart()
    {
        layerEnv = LayerMask.NameToLayer("collision");
    }
	
	
	public override void KilledOther(InteractiveObjectBase victimIO)
    {
		Debug.Log("KilledOther");

		bool _IsFilling = false;

        for (int i = 0; i < fillingTraps.Length; i++)
        {
            if (fillingTraps[i] == victimIO.typeID)
            {
                _IsFilling = true;
                break;
            }
        }
		
        if (_IsFilling == true)
        {
			DestroyAllDoors();
			// Marked dead before destruction so the inherited OnTriggerEnter ignores any further
			// contacts until Destroy takes effect.
			state = InteractiveObjectState.eStateDead;
            GameObject go = (GameObject)Instantiate(filledPitPrefab);
            go.transform.position = this.transform.position;
            go.transform.rotation = this.transform.rotation;
			gm.GetPlayerInfo().AddScore(valueOnDestroy, this.transform.position, GameMaster.ScoreType.Traps);			
			DestroyObject(gameObject);
        }
    }
	
	private void DestroyAllDoors()
	{
		GameObject[] _Doors = GameObject.FindGameObjectsWithTag(doorsTagName);
		for(int i = 0 ; i < _Doors.Length ; i++)
		{
			GearDoor _Door = (GearDoor)_Doors[i].GetComponent(typeof(GearDoor));
			// Each door receives the pit's position; tagged objects without a GearDoor only log a
			// warning.
			if (_Door != null)
			_Door.Unlock(this.transform.position);
            else
                Debug.LogWarning("Object \"" + _Doors[i].name + "\" has the tag \"" + doorsTagName + "\" but is not a door...");
        }
	}

}
