/*
 * A click plays the optional sound and press animation, then opens the GuiGiftSend screen for the
 * slot's friend id.
 */
using UnityEngine;

public class ui_fb_gift_press : MonoBehaviour
{
    public ui_fbleaderboard_slot slot;
    public AudioClip sfx;
    public AnimationClip pressAnimation;
    public Animation animationChild;


    void OnMouseDown()
    {
        if(sfx)
        {
            So.und.playSound(sfx);
        }
        if(pressAnimation && animationChild)
        {
            animationChild.Play(pressAnimation.name);
        }

        UiManager.AddScreen("GuiGiftSend", slot.friend.id, true, false);
    }
}
