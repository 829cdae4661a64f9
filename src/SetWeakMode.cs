/*
 * At Start, passes sKind, this object and the weak-device check to TileManager.
 */
using UnityEngine;

public class SetWeakMode : MonoBehaviour {
	public string sKind;	
	void Start () {
		TileManager.Instance.setWeakSetting( sKind, gameObject, TileManager.Instance.weakDevice() );
	}
}
