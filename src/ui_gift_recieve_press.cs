/*
 * Button on the received-gifts screen. It plays the optional sound and press animation, then hands
 * buttonName to the assigned ui_gift_recieve, which acts on "exit" and "acceptAll".
 */
using UnityEngine;

// GUI Button.
// press //ui_giftpress
public class ui_gift_recieve_press : MonoBehaviour
{
    public AudioClip sfx; //SFX
    public AnimationClip pressAnimation; //Press Animation
    public Animation animationChild;
    public string buttonName;
    
    public ui_gift_recieve ui;
    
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
        
        ui.OnPress(buttonName);
    }
}
