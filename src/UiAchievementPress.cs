/*
 * On click, plays the optional sound and press animation, then after delay seconds passes
 * uiButtonName to OnPress on the first GuiAchievement found.
 */
using UnityEngine;

public class UiAchievementPress : MonoBehaviour 
{
	public string uiButtonName;
	public AnimationClip pressAnimation;
	public Animation animationChild;
	public AudioClip sfx;
	
	public float delay = 0.5f;

	void OnMouseDown()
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
	
	void Execute()
	{
		GuiAchievement ui = FindObjectOfType(typeof(GuiAchievement)) as GuiAchievement;
		
		ui.OnPress(uiButtonName);
	}
}
