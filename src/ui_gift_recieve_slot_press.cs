/*
 * Button inside a received-gift slot. It plays the optional sound and press animation, then passes
 * buttonName to its slot's OnPress, which handles "send" and "accept".
 */
using UnityEngine;

// GUI Button.
// press //ui_giftpress
public class ui_gift_recieve_slot_press : MonoBehaviour
{
    public AudioClip sfx; //SFX
    public AnimationClip pressAnimation; //Press Animation
    public Animation animationChild;
    public string buttonName;
    
    public ui_gift_recieve_slot slot;
    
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
        
        slot.OnPress(buttonName);
    }
}
