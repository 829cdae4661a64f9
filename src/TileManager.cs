/*
 * Switches a level between its front and back layouts. Awake stores the singleton and the scene's
 * original light probes. Start sorts the child tiles and props into front and back sets, builds a
 * scaled copy of the probe coefficients for each side and shows the front. Other objects register
 * traps, anchors and collectables so that Flip, through ShowFront or ShowBack, toggles tile
 * objects and props, tells each registered object which side is shown and swaps in that side's
 * coefficients.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before the first Awake and after
	/// destruction.
	/// </summary>
	private static TileManager instance;
	
	public Transform oDefault_BackAchor; 
	public Transform oDefault_FrontAchor; 
	
	private int i;
	
	
	private List<GameObject> aFrontObject = new List<GameObject>();
	private List<GameObject> aBackObject = new List<GameObject>();
	
    /// <summary>
    /// Holds either "Front" or "Back"; Flip toggles between the two.
    /// </summary>
    private string     currentFlip = "Front";
	/// <summary>
	/// Registered traps; entries whose objects have been destroyed are dropped the next time a side
	/// is shown.
	/// </summary>
	private List<InteractiveObjectBase>  mTrapToFlip = new List<InteractiveObjectBase>();
	private List<ChangeProbeAchor>  mAchorToFlip = new List<ChangeProbeAchor>();
	private List<CollectableBonus>  mCollectToFlip = new List<CollectableBonus>();
	
	private GameObject mFrontProps;
	private GameObject mBackProps;
	
	public float oLightIntesity_Front = 0.75f; 
	public float oLightIntesity_Back  = 0.75f; 
	
	
	
	private LightProbes mOriginalLightProbe;
	/// <summary>
	/// Each array holds 27 floats per probe, nine spherical harmonic terms times RGB, already
	/// scaled by that side's intensity.
	/// </summary>
	private float[] mFrontLightProbeCoefficient; 
	private float[] mBackLightProbeCoefficient; 
	
	private bool bChangeTrapShaders;
	private bool bChangeStructShaders;
	private bool bChangePropsShadersFront;
	private bool bChangePropsShadersBack;
	private bool bChangeCollectable;
	
	private Texture oHighRez_bg;
	private bool bWeakDevice = true; 
	/// <summary>
	/// Material names already handled, one list per setWeakSetting category, so a shared material's
	/// shader is replaced once per category.
	/// </summary>
	private List<string> mTrapMatList = new List<string>();
	private List<string> mTrapStructList = new List<string>();
	private List<string> mTrapPropsFList = new List<string>();
	private List<string> mTrapPropsBList = new List<string>();
	
	private List<string> mTrapCollectList = new List<string>();
	
	private List<string> mTrapDoorList = new List<string>();

	private List<string> mTrapSnowList = new List<string>();
	
	
	void Awake()
	{
		instance = this;
		
		mOriginalLightProbe = LightmapSettings.lightProbes;

		// When either anchor is unassigned, both are looked up under a sibling object named
		// Achors; if that object is absent they stay as they were.
		if(oDefault_BackAchor == null || oDefault_FrontAchor == null)
		{
			Transform objectFolder = this.transform.parent.FindChild("Achors");
			if(objectFolder != null)
			{
				oDefault_BackAchor  = objectFolder.FindChild("Back_defaultAchor");
				oDefault_FrontAchor = objectFolder.FindChild("Front_defaultAchor");
			}
		}
		 RenderSettings.ambientLight = new Color(0.9f, 0.9f, 0.9f, 1);
	}
	
    private void Start()
    {
        // Only direct children are scanned, and the prefix must start the name. Both props objects
        // must be found here, because ShowFront, called at the end, activates them.
        foreach(Transform tile in transform)
        {
			if(tile.name.IndexOf("Back_Props") == 0)
			{
				mBackProps = tile.gameObject;
				if(!bChangePropsShadersBack) 
				{
					setWeakSetting("PropsBack",mBackProps,bWeakDevice);
				}
			}
			else if(tile.name.IndexOf("Front_Props") == 0)
			{
				mFrontProps = tile.gameObject;
				if(!bChangePropsShadersFront) 
				{
					setWeakSetting("PropsFront",mFrontProps,bWeakDevice);
				}
			}
			else if(tile.name.IndexOf("Tile") == 0)
			{
				foreach(Transform aObject in tile)
	            {
		            // Inside a tile, children starting with Back or Front join the side lists. The
		            // tile itself is passed for the shader swap, which uses its first MeshRenderer
		            // and is skipped by name after the first child.
		            if (aObject.name.IndexOf("Back") == 0)
		            {                
		                aBackObject.Add(aObject.gameObject);
						if(!bChangeStructShaders)
						{
							setWeakSetting("Struct",tile.gameObject,bWeakDevice);
						}
		            }
		            else if (aObject.name.IndexOf("Front") == 0)
		            {
		                aFrontObject.Add(aObject.gameObject);
						if(!bChangeStructShaders)
						{
							setWeakSetting("Struct",tile.gameObject,bWeakDevice);
						}
		            }
	            }
			}
        }
		
		
		// The probe copies must exist before ShowFront assigns the front coefficients.
		this.createProbeSetting();
		ShowFront();
    }

	public void setWeakSetting(string sType,GameObject oElement,bool bWeakDevice)
	{
	 // Without a MeshRenderer there is no material to change.
	 MeshRenderer oRenderer = oElement.GetComponentInChildren<MeshRenderer>();
		if (oRenderer == null) return;
		bool bAlreadyModified = true;
		
		// An unknown sType leaves bAlreadyModified true, so nothing is changed.
		switch(sType)
		{
		case "PropsFront":
			bAlreadyModified = materialAlreadyModify(oRenderer.sharedMaterial.name,mTrapPropsFList);
			break;
		case "PropsBack":
			bAlreadyModified= materialAlreadyModify(oRenderer.sharedMaterial.name,mTrapPropsBList);
			break;
		case "Traps":
			bAlreadyModified = materialAlreadyModify(oRenderer.sharedMaterial.name,mTrapMatList);	
			break;	
		case "Struct":
			bAlreadyModified = materialAlreadyModify(oRenderer.sharedMaterial.name,mTrapStructList);
			break;	
			
		case "Collectable":
			bAlreadyModified = materialAlreadyModify(oRenderer.sharedMaterial.name,mTrapCollectList);
			break;
		case "Door":
			bAlreadyModified = materialAlreadyModify(oRenderer.sharedMaterial.name,mTrapDoorList);
			break;	
		case "SnowPatch":
			bAlreadyModified = materialAlreadyModify(oRenderer.sharedMaterial.name,mTrapSnowList);
			break;	
		}
		
		// Example: two traps share material Rock. The first call adds Rock to mTrapMatList and
		// changes its shader; the second finds it and does nothing. The change is made on
		// sharedMaterial, so it reaches every renderer using that material.
		if(!bAlreadyModified)
		{
			// The parameter, not the field, picks the tier. Weak devices get VertexLit for props
			// and structure and Mobile/Diffuse for the rest; otherwise collectables get
			// BumpSpecProbed and all others Mobile/Bumped Diffuse.
			if(bWeakDevice)
			{
				if(oRenderer != null)
				{
					if(sType == "PropsFront" || sType == "PropsBack" || sType == "Struct" )
					{
						oRenderer.sharedMaterial.shader = Shader.Find ("VertexLit");
					}
					else
					{
						oRenderer.sharedMaterial.shader = Shader.Find ("Mobile/Diffuse");
					}
				}
			}
			else
			{
				if(sType == "Collectable")
				{
					if(oRenderer != null)
					{
						oRenderer.sharedMaterial.shader = Shader.Find ("BumpSpecProbed");
					}
				}
				else
				{
					if(oRenderer != null)
					{
						oRenderer.sharedMaterial.shader = Shader.Find ("Mobile/Bumped Diffuse");
					}	
				}
			}
		}
	}

	/// <summary>
	/// Linear search by name. A missing name is added at once, so the call both tests and records;
	/// it returns true only when the name was already listed.
	/// </summary>
	private bool materialAlreadyModify(string oComponentName,List<string> oList)
	{
		bool bFound = false;
		for(int i = 0 ; i < oList.Count; i++)
		{
			if(oComponentName == oList[i])
			{
				bFound = true;
			}
		}
		if(!bFound)
		{
			oList.Add(oComponentName);
		}
		return bFound;
	}

	void OnDestroy()
	{
		instance = null;
	}


	private void createProbeSetting()
	{
		if(LightmapSettings.lightProbes != null )
		{
			Color aColor ;
			aColor = new Color(0,0,0);
			aColor.a = 1;
			
			// Each pass restores the original probes and clones them, so both sides scale the same
			// source values.
			LightmapSettings.lightProbes = mOriginalLightProbe; 
			 LightmapSettings.lightProbes = (LightProbes)Object.Instantiate(LightmapSettings.lightProbes);
			mFrontLightProbeCoefficient = LightmapSettings.lightProbes.coefficients;
			
			for(int i = 0 ; i < LightmapSettings.lightProbes.count ; i++)
			{
				// Nine terms of three channels each: index i*27+3*j is red, +1 green, +2 blue.
				// With intensity 0.75, a value of 0.8 becomes 0.6.
				for(int j = 0 ; j< 9; j++)
				{
					aColor.r = mFrontLightProbeCoefficient[i*27+(3*j)] ;
					aColor.g = mFrontLightProbeCoefficient[i*27+(3*j+1)];
					aColor.b = mFrontLightProbeCoefficient[i*27+(3*j+2)];
					mFrontLightProbeCoefficient[i*27+3*j] *= oLightIntesity_Front;
					mFrontLightProbeCoefficient[i*27+3*j+1] *= oLightIntesity_Front;
					mFrontLightProbeCoefficient[i*27+3*j+2]*= oLightIntesity_Front;		
				}
			}
			
			LightmapSettings.lightProbes = mOriginalLightProbe; 
			LightmapSettings.lightProbes = (LightProbes)Object.Instantiate(LightmapSettings.lightProbes);
			mBackLightProbeCoefficient = LightmapSettings.lightProbes.coefficients;
			for(int i = 0 ; i < LightmapSettings.lightProbes.count ; i++)
			{
				for(int j = 0 ; j< 9; j++)
				{					
					aColor.r =  mBackLightProbeCoefficient[i*27+(3*j)] ;
					aColor.g = mBackLightProbeCoefficient[i*27+(3*j+1)];
					aColor.b = mBackLightProbeCoefficient[i*27+(3*j+2)];
					mBackLightProbeCoefficient[i*27+3*j] *=  oLightIntesity_Back;
					mBackLightProbeCoefficient[i*27+3*j+1] *=  oLightIntesity_Back;
					mBackLightProbeCoefficient[i*27+3*j+2] *=  oLightIntesity_Back;		
				}
			}	
		}
	}


		
		
	public void AddAchorToFlip( ChangeProbeAchor oAchor)
	{
		mAchorToFlip.Add(oAchor);
	}
	
	/// <summary>
	/// Adds to the flip list on every call, with no duplicate check. The Traps shader swap applies
	/// only when trap is true and bChangeTrapShaders is false.
	/// </summary>
	public void AddLayouToFlip(InteractiveObjectBase oLayout, bool trap)
	{
		
		mTrapToFlip.Add(oLayout);
		
		if(!bChangeTrapShaders && trap)
		{
			setWeakSetting("Traps",oLayout.gameObject,bWeakDevice);
		}
	}
	
	
	public void AddCollectToFlip(CollectableBonus oBonus)
	{
		mCollectToFlip.Add(oBonus);
	}
	
	
	
	
	
	/// <summary>
	/// Front tile objects take their parent's depth, while back objects are placed 9 units behind
	/// it.
	/// </summary>
	private void BringLayer()
	{
        Vector3 newPos = Vector3.zero;
        Transform aTileTrans;
        //Front 上げる
        for (i = 0; i < aFrontObject.Count; i++)
        {
            aTileTrans = aFrontObject[i].transform;
            newPos = aTileTrans.position;
            newPos.z = aTileTrans.parent.position.z;
            aTileTrans.position = newPos;
        }

        //back 下げる
        for (i = 0; i < aBackObject.Count; i++)
        {
            aTileTrans = aBackObject[i].transform;
            newPos = aTileTrans.position;
            newPos.z = aTileTrans.parent.position.z - 9;
            aTileTrans.position = newPos;
        }
	}

    public void Flip()
    {
        if (currentFlip == "Front")
        {
            currentFlip = "Back";
            ShowBack();
        }
        else
        {
            currentFlip = "Front";
            ShowFront();
        }

		
		Debug.Log ( currentFlip);
    }

    public void ShowFront()
    {
        for (i = 0; i < aFrontObject.Count; i++)
        {
            aFrontObject[i].SetActive(true);
        }
        for (i = 0; i < aBackObject.Count; i++)
        {
            aBackObject[i].SetActive(false);
        }
		for (i = 0; i < mAchorToFlip.Count; i++)
        {
			mAchorToFlip[i].SetFrontAncor();
		}
		for (i = 0; i < mCollectToFlip.Count; i++)
        {
			mCollectToFlip[i].ShowFront();
		}
		// A destroyed trap compares equal to null, so it is removed and i is stepped back to avoid
		// skipping the element shifted into its slot. Example: with A, a destroyed B and C,
		// removing at i=1 leaves i at 1 after the loop increment, which now holds C.
		for (i = 0; i < mTrapToFlip.Count; i++)
        {
			if(mTrapToFlip[i] != null)
			{
				mTrapToFlip[i].ShowFront();
			}
			else 
			{
				mTrapToFlip.Remove(mTrapToFlip[i]);
				i--;
			}
		}
		
		mFrontProps.SetActive(true);
		mBackProps.SetActive(false);
		
		
		
		// Nothing is assigned when the scene has no light probes; in that case the arrays were
		// never built.
		if (LightmapSettings.lightProbes != null)
		{
			LightmapSettings.lightProbes.coefficients = mFrontLightProbeCoefficient;
		}

		
    }

    public void ShowBack()
    {
        for (i = 0; i < aFrontObject.Count; i++)
        {
            aFrontObject[i].SetActive(false);
        }
        for (i = 0; i < aBackObject.Count; i++)
        {
            aBackObject[i].SetActive(true);
        }
		for (i = 0; i < mAchorToFlip.Count; i++)
        {
			mAchorToFlip[i].SetBackAncor();
		}
		for (i = 0; i < mCollectToFlip.Count; i++)
        {
			mCollectToFlip[i].ShowBack();
		}
		for (i = 0; i < mTrapToFlip.Count; i++)
        {
			if(mTrapToFlip[i] != null)
			{
				mTrapToFlip[i].ShowBack();
			}
			else 
			{
				mTrapToFlip.Remove(mTrapToFlip[i]);
				i--;
			}
		}
		mFrontProps.SetActive(false);
		mBackProps.SetActive(true);
		
		if (LightmapSettings.lightProbes != null)
		{
			LightmapSettings.lightProbes.coefficients = mBackLightProbeCoefficient;
		}

    }
	
	
	
	public bool weakDevice()
	{
		return bWeakDevice;
	}
	public static TileManager Instance
    {
        get { return instance; }
    }
	
	/// <summary>
	/// Returns "Front" or "Back", the side last chosen by Flip; it stays "Front" after Start.
	/// </summary>
	public string CurrentFlip{
        get { return currentFlip; }
    }
	
}
