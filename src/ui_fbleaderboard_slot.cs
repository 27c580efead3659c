/*
 * Fills one leaderboard row from a friend record. The name, rank and score go into text meshes,
 * and the background texture marks the row of the signed-in Facebook user. The friend's 50 by 50
 * picture is then fetched through FB.API, and the picture renderer stays hidden from OnEnable
 * until a request succeeds.
 */
using UnityEngine;
using Facebook.MiniJSON;

// LISTING SLOT

public class ui_fbleaderboard_slot : MonoBehaviour
{
    public TPMeshTextureEx slotBg;
    public TextMesh nameTxt;
    public TextMesh rankTxt;
    public TextMesh scoreTxt;
    public Renderer pic;

    public User.FBFriend friend;
    
    public GameObject giftButton;
    
    void OnEnable()
    {
        pic.enabled = false;
    }
    
    public void Set(User.FBFriend inFriend, int rank)
    {
        friend = inFriend;
        nameTxt.text = Ui_results.FormatName(inFriend.name);
        rankTxt.text = rank.ToString();
        scoreTxt.text = inFriend.score.ToString();
        
        if(inFriend.id != FB.UserId)
        {
            slotBg.texture = "ui_display_rank.png";
            slotBg.UpdateView();
        }
        else
        {
            slotBg.texture = "ui_display_rank_me.png";
            slotBg.UpdateView();
        }
        
        // get picture texture.
        FB.API(Util.GetPictureURL(friend.id, 50, 50), Facebook.HttpMethod.GET, 
        FBPictureCallback);
        
    }
    
    /// <summary>
    /// On error the same picture request is sent again with this callback and the renderer stays
    /// hidden. Only a result without an error shows the texture.
    /// </summary>
    void FBPictureCallback(FBResult result) 
    {
        if(result.Error != null)
        {
            FB.API(Util.GetPictureURL(friend.id, 50, 50), Facebook.HttpMethod.GET, FBPictureCallback);
            return;
        }
        
        pic.enabled = true;
        pic.material.mainTexture = result.Texture;
    }
    
}
