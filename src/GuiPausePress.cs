/*
 * Button script for the paused and stats screens. On each click it looks up a GuiPaused, falling
 * back to a GuiStats. If either exists, it plays the optional sound and press animation, then
 * passes uiButtonName to that screen's OnPress after the delay. If neither exists, the click does
 * nothing.
 */
using UnityEngine;

public class GuiPausePress : MonoBehaviour
{	
	public string		 uiButtonName;
	public AnimationClip pressAnimation	= null;
	public Animation	 animationChild = null;
	public AudioClip	 sfx 			= null;
	public float		 delay 			= 0.0f;
		
	private GuiPaused	 mUi		 	= null;
	
	private void OnMouseDown()
	{
		mUi = FindObjectOfType(typeof(GuiPaused)) as GuiPaused;
		if (!mUi)
		{
			mUi = (GuiStats)FindObjectOfType(typeof(GuiStats)) as GuiStats;
		}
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
		}
	}
	
	private void Execute()
	{
		mUi.OnPress(uiButtonName);
	}
}
