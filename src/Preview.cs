using UnityEngine;

public class Preview : MonoBehaviour 
{  
	//camera projection type
	public enum CameraType {
		Orthographic,
		Perspective
	};
	
	public CameraType cameraType;
	public float orthographicSize;
	
	// Render textures for all the icons
	public RenderTexture[] outputRenderTexture = null;
	public Object[] objectToRender = null;

	public Vector3[] positionOffset = null;
	public Vector3[] rotationOffset = null;
	public Vector3[] localScaleOffset = null;
	
	/// <summary>
	/// Arrays are read at the same index as outputRenderTexture, so each must be at least as long.
	/// </summary>
	void Awake()
	{
		gameObject.AddComponent<Camera>();
		Camera cam = gameObject.camera;
		
		// move the camera far off	
		cam.transform.position = new Vector3(0,1000,0);
		cam.backgroundColor = new Color(1,1,1,1);
		// Clears each texture to white so earlier icons never show through.
		cam.clearFlags = CameraClearFlags.SolidColor;
		cam.orthographic = (cameraType == CameraType.Orthographic);
		cam.orthographicSize = orthographicSize;
		
		//for each texture we're going to render
		for( int i  = 0; i < outputRenderTexture.Length; i++)
		{
			//set the camera to point at the rendertexture
			cam.targetTexture = outputRenderTexture[i];
			
			//make a copy of the object
			GameObject obj = Instantiate(objectToRender[i]) as GameObject;
	        
	        //rotate it
	        obj.transform.Rotate( rotationOffset[i] + new Vector3(0,180,0) );
	        // The camera sits at this same point, so positionOffset is measured from the lens.
	        obj.transform.position = new Vector3(0,1000,0) + positionOffset[i];
			// Replaces the prefab's scale rather than multiplying it.
			obj.transform.localScale = localScaleOffset[i];
			
			//render it!
			cam.Render();
			
			//destroy it after the render
			DestroyImmediate( obj );
		}
		
		//disable the camera
		cam.enabled = false;
	}
}
