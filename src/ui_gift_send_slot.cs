/*
 * One tile in the gift-send grid. Set stores the gift and the owning screen and shows the gift's
 * texture and title. A click uses both, so Set must run first.
 */
using UnityEngine;

// gift slot in list.
public class ui_gift_send_slot : MonoBehaviour 
{
    public TextMesh title;
    public Renderer icon;
    public AudioClip sfx; //SFX
    public AnimationClip pressAnimation; //Press Animation
    public Animation animationChild;
    
    public Gift gift;
    public ui_gift_send ui;
    
    
    public void Set(Gift inGift, ui_gift_send inUi)
    {
        ui = inUi;
        gift = inGift;
        icon.material.mainTexture = gift.texture;
        title.text = gift.Title;
    }
    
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
        
        ui.SendGift(gift);
    }
}
