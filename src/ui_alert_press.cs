/*
 * On a click, finds the scene's GuiAlert and, only if one exists, plays the optional sound and
 * press animation, then reports this button's name to it.
 */
using UnityEngine;

public class ui_alert_press : MonoBehaviour
{
    public string buttonName;
    public AudioClip sfx;
    public AnimationClip pressAnimation;
    public Animation animationChild;

    void OnMouseDown()
    {
        GuiAlert alert = GameObject.FindObjectOfType(typeof(GuiAlert)) as GuiAlert;
        if(alert)
        {
            if(sfx)
            {
                So.und.playSound(sfx);
            }
            if(pressAnimation && animationChild)
            {
                animationChild.Play(pressAnimation.name);
            }
            alert.OnPress(buttonName);
        }
    }
}
