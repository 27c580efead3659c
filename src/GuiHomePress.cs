/*
 * Handles a mouse press on a home button. It plays the optional sound and press animation, and
 * sends uiButtonName to the GuiHome in the scene.
 */
using UnityEngine;

public class GuiHomePress : MonoBehaviour 
{
    private void OnMouseDown()
    {
        GuiHome home = FindObjectOfType(typeof(GuiHome)) as GuiHome;
        if (home)
        {
            if (sfx)
            {
                So.und.playSound(sfx);
            }
            if (pressAnimation && animationChild)
            {
                animationChild.Play(pressAnimation.name);
            }
            // uiButtonName must match one of the case labels in GuiHome.OnPress, or the press is
            // ignored.
            home.OnPress(uiButtonName);
            Invoke("ContinueIdle", 1.0f);
        }
    }
	
	void ContinueIdle()
	{
		if (loopAnimation != null)
		{
			animationChild.Play(loopAnimation.name);
		}
	}

    public string uiButtonName;
    public AnimationClip pressAnimation;
    public AnimationClip loopAnimation;
	
	public Animation animationChild;
	public AudioClip sfx;
}
