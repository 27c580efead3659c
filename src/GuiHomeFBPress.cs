/*
 * Handles a mouse press on the Facebook button. It plays the optional sound and press animation,
 * forwards the press to the GuiHomeFB found in the scene, then goes back to the loop animation.
 */
using UnityEngine;

public class GuiHomeFBPress : MonoBehaviour
{
	public AnimationClip pressAnimation;
	public AnimationClip loopAnimation;
	
	public Animation animationChild;
	public AudioClip sfx;
	

    void OnMouseDown()
    {
        GuiHomeFB fb = FindObjectOfType(typeof(GuiHomeFB)) as GuiHomeFB;
        if (fb)
        {
            if (sfx)
            {
                So.und.playSound(sfx);
            }
            if (pressAnimation && animationChild)
            {
                animationChild.Play(pressAnimation.name);
            }
            fb.OnPress();
            // The loop animation resumes one second after the press. Nothing happens when no
            // GuiHomeFB is found.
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
}
