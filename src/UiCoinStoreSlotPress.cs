/*
 * Forwards a click to slot.OnPress with uiButtonName after delay seconds, first playing the
 * optional sound and press animation. Clicks do nothing when no slot is assigned.
 */
using UnityEngine;

public class UiCoinStoreSlotPress : MonoBehaviour 
{
	public string uiButtonName;
	public AnimationClip pressAnimation;
	public Animation animationChild;
	public AudioClip sfx;
	
	public UiCoinStoreSlot slot;
	
	public float delay = 0.5f;

	void OnMouseDown()
	{
		if (slot)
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
	
	void Execute()
	{
		slot.OnPress(uiButtonName);
	}
}
