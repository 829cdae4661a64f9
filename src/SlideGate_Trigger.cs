/*
 * Counts colliders currently inside this trigger, so bHaveObjectInside reports whether the gate
 * area is occupied.
 */
using UnityEngine;

public class SlideGate_Trigger : MonoBehaviour {
	private BoxCollider oCollider;
	private int nObjectInside;
	
	private void Start () {
		oCollider = gameObject.GetComponent<BoxCollider>();
	}
	
	private void OnTriggerEnter()
	{
		nObjectInside++;
	}
	
	private void OnTriggerExit()
	{
		nObjectInside--;
	}
	
	public bool bHaveObjectInside()
	{
		if(nObjectInside > 0)
		{
			return true;
		}
		
		return false;
	}
}
