/*
 * Switches a layout between front and back child objects when the tiles flip, after registering
 * itself with TileManager.
 */
using UnityEngine;

public class SwapLayoutOnFlip : InteractiveObjectBase 
{
	private GameObject myFront;
	private GameObject myBack;

	// Use this for initialization
	protected override void CustomStart () 
	{
		foreach (Transform child in transform)
		{
			// IndexOf equal to 0 means the name starts with the word; if several children match,
			// the last one is used.
			if (child.name.IndexOf("Back") == 0)
				myBack = child.gameObject;

			else if(child.name.IndexOf("Front") == 0)
				myFront = child.gameObject;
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

}
