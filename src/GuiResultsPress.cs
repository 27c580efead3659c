/*
 * Button script for the results screen. When GuiResults.sIsInput is set and a GuiResults exists, a
 * click plays the sound and press animation. It then sends the button name to OnPress after the
 * delay, and after one second returns the child to its loop clip.
 */
using UnityEngine;

public class GuiResultsPress : MonoBehaviour
{	
	public string		 uiButtonName;
	public AnimationClip pressAnimation	= null;
	public AnimationClip loopAnimation	= null;
	public Animation	 animationChild = null;
	public AudioClip	 sfx 			= null;
	public float		 delay 			= 0.5f;
		
	private GuiResults	 mUi		 	= null;
	
	private void OnMouseDown()
	{
		if (!GuiResults.sIsInput)
		{
			return;
		}
		mUi = FindObjectOfType(typeof(GuiResults)) as GuiResults;
		if (mUi)
		{
			if (sfx)
			{
				So.und.playSound(sfx);
			}
			if (pressAnimation && animationChild)
			{
				animationChild.Play(pressAnimation.name);
			}
			Invoke("Execute", delay);
			Invoke("ContinueIdle", 1.0f);
		}
	}
	
	private void Execute()
	{
		mUi.OnPress(uiButtonName);
	}
	
	private void ContinueIdle()
	{
		if (loopAnimation != null)
		{
			animationChild.Play(loopAnimation.name);
		}
	}
}
