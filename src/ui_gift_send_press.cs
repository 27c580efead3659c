/*
 * Close button for the gift-send screen. It plays the optional sound and press animation, then
 * removes the GuiGiftSend screen.
 */
using UnityEngine;

// GUI Button.
// press //ui_giftpress
public class ui_gift_send_press : MonoBehaviour
{
    public AudioClip sfx; //SFX
    public AnimationClip pressAnimation; //Press Animation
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
        
        UiManager.RemoveScreen("GuiGiftSend", true);
    }
}
