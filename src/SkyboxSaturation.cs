/*
 * Fades the renderer material's _Saturation toward a target given through SetSaturation,
 * optionally after a delay.
 */
using UnityEngine;

public class SkyboxSaturation : MonoBehaviour 
{
	public float fadeSpeed = 5.0f;
	public float delay = 4.0f;
	
	private float mSaturationDest;
	private float mSaturation = 1f;
	private bool mIsChanging;
	
	void Start()
	{
		ErChunkManager.sInstance.SetSkyBoxSaturation(this);
	}
	
	public void SetSaturation(float inVal)
	{
		if( delay != 0 )
		{
			Invoke("Saturate",delay);
		}
		else
		{
			mIsChanging = true;
		}
		mSaturationDest = inVal;
	}
	
	private void Saturate()
	{
		mIsChanging = true;
	}
	
	void Update()
	{
		if( mIsChanging )
		{
			// Each frame closes Time.deltaTime*fadeSpeed of the remaining gap, about 0.08 at 60
			// fps with fadeSpeed 5, so the change slows near the target.
			mSaturation = Mathf.Lerp(mSaturation, mSaturationDest , Time.deltaTime*fadeSpeed);
			if( mSaturation == mSaturationDest )
			{
				mIsChanging = false;
			}
			renderer.material.SetFloat("_Saturation", mSaturation);
		}
	}
}
