/*
 * Holds integer codes in two groups: tutorial triggers and abilities that can be switched on.
 */
using UnityEngine;

public static class EnumTutorialCall
{
	//TUTORIAL TRIGGER
    public const int nCONFIRM_MESSAGE = 1;
    public const int nCOLLECT_GEM = 2;
    public const int nFLIP_SCREEN = 3;
    public const int nZOOM_USE = 4;
	public const int nTRAP_DESTROY = 5;
	public const int nCOLLECT_KEY = 6;
	public const int nTHEIF_DESTROY = 7;
	public const int nREACH_CHECKPOINT = 8;
	
	//SET CAN USE
	public const int SET_CAN_ROTATE = 1;
	public const int SET_CAN_ZOOM = 2;
	public const int SET_CAN_FLIP = 3;
	public const int SET_CAN_COLLECT_GEM = 4;
	public const int SET_CAN_FALL = 5;
	public const int SET_CAN_COLLECT_KEY = 6;
	public const int SET_CAN_COLLECT_RELIC = 7;
	public const int SET_CAN_COLLECT_PICKAXE = 8;
}
