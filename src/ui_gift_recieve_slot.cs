/*
 * Shows one received gift with its icon, title and sender name, then fetches the sender's 50 by 50
 * Facebook picture. Pressing "send" swaps this screen for the gift-send screen aimed at the
 * sender, and "accept" hands the gift to GiftManager. When onGiftAccepted reports this same gift,
 * the accept button is hidden.
 */
using UnityEngine;

// gift slot in list.
public class ui_gift_recieve_slot : MonoBehaviour 
{
    public TextMesh fbName;
    public Renderer pic;
    public TextMesh title;
    public Renderer giftPic;
    public GameObject acceptButton;
    
    public UserGift userGift;
    
    void OnEnable()
    {
        GiftManager.onGiftAccepted += OnGiftAccepted;
    }
    
    void OnDisable()
    {
        GiftManager.onGiftAccepted -= OnGiftAccepted;
    }
    
    public void Set(UserGift inUserGift)
    {
        userGift = inUserGift;
        
        giftPic.material.mainTexture = userGift.gift.texture;
        title.text = userGift.gift.Title;
        
        fbName.text = userGift.from.name;
        
        FB.API (Util.GetPictureURL(userGift.from.id, 50, 50), Facebook.HttpMethod.GET, FBPictureCallback);
    }
    
    public void OnPress(string inName)
    {
        switch(inName)
        {
            case "send":
                UiManager.RemoveScreen("GuiGiftRecieve", true);
                UiManager.AddScreen("GuiGiftSend", userGift.from.id, true);
            break;
            
            case "accept":
                GiftManager.sInstance.AcceptGift(userGift, true);
            break;
        }
    }
    
    void OnGiftAccepted(UserGift userGift)
    {
        // Every slot hears each accepted gift, so this reference comparison keeps the other rows'
        // buttons visible.
        if(userGift == this.userGift)
        {
            acceptButton.SetActive(false);
        }
    }
    
    
    void FBPictureCallback(FBResult result) 
    {
        // A failed picture request is sent again with this same callback, and the picture is left
        // unchanged.
        if(result.Error != null)
        {
            FB.API (Util.GetPictureURL(userGift.from.id, 50, 50), Facebook.HttpMethod.GET, FBPictureCallback);
            return;
        }
        
        pic.material.mainTexture = result.Texture;
    }
}
