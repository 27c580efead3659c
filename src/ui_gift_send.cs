/*
 * Lists the gifts that can be sent to one friend. Start shows a loading overlay, requests the gift
 * catalogue, looks up the friend from the screen's string parameter and appends the name to the
 * title. The onLoaded event sorts the gifts and lays them out in two columns. A slot click calls
 * SendGift, and the onGiftSent event hides the overlay and shows an alert.
 */
using UnityEngine;

// Main UI for gifts.
public class ui_gift_send : MonoBehaviour 
{
    public TextMesh title;
    
    public ui_gift_send_slot slot;
    public UiTouchScroll scroll;
    public User.FBFriend friend;
    public float h_gap = 0.2f;
    public float v_gap = 0.4f; 
    
    void OnEnable()
    {
        GiftManager.onLoaded += OnLoaded;
        GiftManager.onGiftSent += OnGiftSent;
    }
    
    void OnDisable()
    {
        GiftManager.onLoaded -= OnLoaded;
        GiftManager.onGiftSent -= OnGiftSent;
    }
    
    void Start()
    {
        UiManager.ShowLoading("Loading...");
        GiftManager.sInstance.LoadParseGifts();
        friend = User.sInstance.GetFBFriend(UiManager.GetStrParam());
        if(friend != null)
        {
            title.text += friend.name;
        }
    }
    
    // send a gift.
    public void SendGift(Gift inGift)
    {
        UiManager.ShowLoading("Sending...");
        GiftManager.sInstance.SendGift(inGift, friend);
    }
    
    void OnGiftSent(string error)
    {
        UiManager.HideLoading();
        
        // An empty string means the send succeeded; any other text is shown as the error.
        if(error != string.Empty)
        {
            UiManager.AddAlert("Gift Error",error,  new string[]{ "Ok" });
        }
        else
        {
            UiManager.AddAlert("Gift", "Sent ok", new string[]{ "Ok" });
        }
    }
    
    void OnLoaded()
    {
        UiManager.HideLoading();
        SetupGifts();
    }
    
    void SetupGifts()
    {
        // A failed catalogue load leaves no gifts to show.
        if(GiftManager.sInstance.gifts == null)
        {
            return;
        }
        GiftManager.sInstance.gifts.Sort();
        
        GameObject go;
        Gift g;
        float x;
        float y = 0f;
        
        for(int i = 0; i < GiftManager.sInstance.gifts.Count; i++)
        {
            g = GiftManager.sInstance.gifts[i];
            
            go = Instantiate(slot.gameObject) as GameObject;
            
            go.transform.parent = scroll.transform;
            
            // Even indexes go in the left column at -h_gap and odd ones in the right column at
            // +h_gap.
            x = ((i & 1) == 1) ? h_gap : -h_gap;
            
            go.transform.position = new Vector3(x, y, go.transform.position.z);
            
            go.GetComponent<ui_gift_send_slot>().Set(g, this);
            
            // The row moves down only after the right-hand slot. Five gifts with a v_gap of 0.4
            // fill rows at 0, -0.4 and -0.8, and y ends at -0.8.
            if((i & 1) == 1)
            {
                y -= v_gap;
            }
        }
        
        scroll.top = -y;
    }
}
