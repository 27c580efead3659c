/*
 * Builds the received-gifts list. Start shows a loading overlay and asks GiftManager for the
 * user's gifts, and the onUserGiftLoaded event then places one slot per gift down the scroll area.
 * The Accept All button stays hidden until the list holds gifts, and after each accepted gift it
 * shows only while gifts remain. Handlers are added in OnEnable and removed in OnDisable, so a
 * closed screen gets no events.
 */
using UnityEngine;

// Main UI for gift recieve.
public class ui_gift_recieve : MonoBehaviour 
{
    public ui_gift_recieve_slot slot;
    public UiTouchScroll scroll;
    public float gap = 0.23f;
    
    public GameObject acceptAllButton;
    
    void OnEnable()
    {
        GiftManager.onUserGiftLoaded += OnLoaded;
        GiftManager.onGiftAccepted += OnGiftAccepted;
    }
    
    void OnDisable()
    {
        GiftManager.onUserGiftLoaded -= OnLoaded;
        GiftManager.onGiftAccepted -= OnGiftAccepted;
    }

    void Start()
    {
        acceptAllButton.SetActive(false);
        UiManager.ShowLoading("Loading...");
        GiftManager.sInstance.LoadParseUserGifts();
    }

    void OnLoaded()
    {
        GameObject go;
        float y = 0f;
        
        foreach(UserGift ug in GiftManager.sInstance.userGifts)
        {
            go = Instantiate(slot.gameObject) as GameObject;
            
            go.transform.parent = scroll.transform;
            go.transform.position = new Vector3(go.transform.position.x, y, go.transform.position.z);
            
            go.GetComponent<ui_gift_recieve_slot>().Set(ug);
            
            // Each row sits gap lower than the last. With three gifts and a gap of 0.23, the rows
            // land at 0, -0.23 and -0.46, and y ends at -0.69.
            y -= gap;
        }
        // The scroll bound is the list's full height, so the lowest gift can be scrolled into view.
        scroll.top = -y;
        
        UiManager.HideLoading();
        
        if(GiftManager.sInstance.userGifts.Count > 0)
        {
            acceptAllButton.SetActive(true);
        }
    }
    
    void OnGiftAccepted(UserGift userGift)
    {
        acceptAllButton.SetActive(GiftManager.sInstance.userGifts.Count > 0);
    }

    public void OnPress(string inName)
    {
        switch(inName)
        {
            case "exit":
                UiManager.RemoveScreen("GuiGiftRecieve", true);
            break;
            
            case "acceptAll":
                GiftManager.sInstance.AcceptAllGifts();
            break;
        }
    }
}
