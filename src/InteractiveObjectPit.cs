/*
 * Pit trap that flips between front and back art and is filled by the objects it kills.
 * CustomStart finds the children whose names start with Back and Front and registers with
 * TileManager so ShowFront and ShowBack are called on flips. KilledOther acts only on victims
 * whose typeID is listed in fillingTraps: a small snowball half-fills the pit once, while a second
 * snowball, a big one or any other listed victim fills it, which replaces the pit with
 * filledPitPrefab, scores it and destroys it.
 */
using UnityEngine;

public class InteractiveObjectPit : InteractiveObjectBase
{
	public int[] fillingTraps;
	public GameObject filledPitPrefab;
	public GameObject HalfFilledPitPrefab;
	
	private int layerEnv;
	private GameObject myFront;
	private GameObject myBack;
	
	private bool bHalfFilled;

	protected override void CustomStart ()
	{
		layerEnv = LayerMask.NameToLayer("collision");
		
		foreach (Transform child in transform) {
			// IndexOf(...) == 0 means the name starts with the prefix; if several children match,
			// the last one visited wins.
			if (child.name.IndexOf("Back") == 0) {
				myBack = child.gameObject;
			}
			else if (child.name.IndexOf("Front") == 0){
				myFront = child.gameObject;
			}
		}
		
		TileManager.Instance.AddLayouToFlip(this, true);
	}

	public override void ShowFront()
	{
		myFront.SetActive(true);
		myBack.SetActive(false);
	}

	public override void ShowBack()
	{
		myFront.SetActive(false);
		myBack.SetActive(true);
	}
	
	public override void KilledOther(InteractiveObjectBase victimIO)
	{
		bool bFoundIt = false;
		bool bFillingPit = false;
		
		for (int i = 0; i < fillingTraps.Length; i++)
		{
			if (fillingTraps[i] == victimIO.typeID)
			{
				bFoundIt = true;
				break;
			}
		}
		
		InteractiveObjectSnowball mySnowBall = (InteractiveObjectSnowball)victimIO.GetComponent(typeof(InteractiveObjectSnowball));
		
		if (mySnowBall != null && bFoundIt)
		{
			if (bHalfFilled)
			{
				bFillingPit = true;
			}			
			else if (mySnowBall.SnowSize >= mySnowBall.m_SizeConsiderBig)
			{
				bFillingPit = true;
			}
			else
			{
				bHalfFilled = true;
				
				GameObject go = (GameObject)Instantiate(HalfFilledPitPrefab);
				go.transform.position = transform.position;
				go.transform.rotation = transform.rotation;
			}
		}
		else if (bFoundIt)
		{
			bFillingPit = true;
		}
		
		if (bFillingPit)
		{
			state = InteractiveObjectState.eStateDead;

			GameObject go = (GameObject)Instantiate(filledPitPrefab);
			go.transform.position = transform.position;
			go.transform.rotation = transform.rotation;

			gm.GetPlayerInfo().AddScore(this.valueOnDestroy, transform.position, GameMaster.ScoreType.Traps);
			
			DestroyObject(this.gameObject);
		}
	}
}
