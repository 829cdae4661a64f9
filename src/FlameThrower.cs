using UnityEngine;

/// <summary>
/// Holds no behaviour.
/// </summary>
public class FlameThrower : MonoBehaviour {
	
    public FlameThrower()
    {
    }


    // Use this for initialization
    public void Start () {

    }


}
