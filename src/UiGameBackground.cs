/*
 * Renders one blurred frame from a camera into a screen-sized render texture and shows it on this
 * object's renderer as a still background. OnDestroy re-enables the camera and releases the
 * texture.
 */
using UnityEngine;

public class UiGameBackground : MonoBehaviour 
{
	private RenderTexture mTargetTexture;
	private Camera mCamera;
	
	void Start()
	{
		// If a scene object with the looked-up name exists, Camera.main is used; otherwise, or if
		// that is null, the camera tagged 3DUICamera is used.
		this.mTargetTexture = new RenderTexture(Screen.width,Screen.height,0);
		
		BlurEffect effect;
		bool isIgorCamera = false;
		
		if (GameObject.Find("Igor"))
		{
			mCamera = Camera.main;
			
			isIgorCamera = true;
		}
		else
		{
			mCamera = GameObject.FindGameObjectWithTag("3DUICamera").GetComponent<Camera>();
		}
		
		if (mCamera == null)
		{
			mCamera = GameObject.FindGameObjectWithTag("3DUICamera").GetComponent<Camera>();
			
			isIgorCamera = false;
		}
		
		// The renderer is hidden during the capture so this object does not appear in its own
		// background.
		renderer.enabled = false;
		
		mCamera.targetTexture = this.mTargetTexture;
		
		effect = mCamera.GetComponent<BlurEffect>();
		
		effect.enabled = true;
		
		mCamera.Render();
		
		effect.enabled = false;
		
		// The camera keeps drawing to the screen only when it is the tagged camera and the
		// parent's name contains "uiStats". In every other case it is switched off, leaving the
		// frozen image.
		if (isIgorCamera || !transform.parent.name.Contains("uiStats"))
		{
			mCamera.enabled = false;
		}
		else
		{
			mCamera.targetTexture = null;
		}
		
		renderer.enabled = true;
		
		this.renderer.material.mainTexture = this.mTargetTexture;
	}
	
	void OnDestroy()
	{
		if (mCamera)
		{
			mCamera.enabled = true;
			mCamera.targetTexture = null;
			mCamera = null;
		}
		
		if (mTargetTexture)
		{
			mTargetTexture.Release();
			Destroy(mTargetTexture);
			mTargetTexture = null;
		}
	}
}
