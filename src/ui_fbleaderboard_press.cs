/*
 * Handles a click on a leaderboard screen button, but only while a GuiFBLeaderboard exists in the
 * scene. It then plays the optional sound and press animation and passes buttonName to that
 * screen's OnPress. One second later it switches the child animation to the loop clip.
 */
using UnityEngine;
using Facebook.MiniJSON;

// GUI LISTING
// press //ui_giftpress
public class ui_fbleaderboard_press : MonoBehaviour
{
    public string buttonName;
    
    public AudioClip sfx; //SFX
    public AnimationClip pressAnimation; //Press Animation
    public AnimationClip loopAnimation; //Loop Animation
    public Animation animationChild;
    
    void OnMouseDown() 
    {
        GuiFBLeaderboard ui = FindObjectOfType(typeof(GuiFBLeaderboard)) as GuiFBLeaderboard;
        
        if(ui)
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
            
            Invoke("ContinueIdle", 1f);
        }
    }
    
    void ContinueIdle()
    {
        if(loopAnimation != null)
        {
            animationChild.Play(loopAnimation.name);
        }
    }
}
