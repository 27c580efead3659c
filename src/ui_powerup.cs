/*
 * Drives the in-game donkey power-up button. Start shows how many "Donkey" items the user owns and
 * picks the full or empty texture; a count of 1 is used when no User exists. ActivatePowerUp
 * mounts the player through ErController for a time taken from the duration table and lights the
 * highlight. It then listens for the mount event that turns the highlight off.
 */
using UnityEngine;

// logic for the powerup button in game.
public class ui_powerup : MonoBehaviour 
{
    public GameObject powerUpButton;
    public GameObject powerUpAnimObject;
    public GameObject powerUpMesh;
    public GameObject powerUpHighlight;
    public Texture powerUpTexture;
    public Texture powerUpTextureZero;
    public TextMesh itemInventoryCountDisplay;
    public AnimationClip animButtonPress;
    
    // how long the donkey lasts.
    public float[] duration = { 
                                10f,
                                12.5f,
                                15f,
                                17.5f,
                                20f,
                                22.50f
                                };
                                
                                
    void Start()
    {
        User u = User.sInstance;
        int c = 1;
        
        if(u)
        {
            c = u.GetItemCount("Donkey");
        }
        
        itemInventoryCountDisplay.text = c.ToString();
        
        if(c > 0)
        {
            powerUpMesh.renderer.material.mainTexture = powerUpTexture;
        }
        else
        {
            powerUpMesh.renderer.material.mainTexture = powerUpTextureZero;
        }
    }
    
    // activated donkey.
    public void ActivatePowerUp()
    {
        var u = User.sInstance;
        float d = -1f;
        int c = 1;
        
        if(u)
        {
            // The upgrade level indexes duration, so level 2 gives 15 seconds, and a level outside
            // 0 to 5 throws IndexOutOfRangeException. Without a User the duration stays -1.
            d = duration[u.GetItemUpgrade("Donkey")];
            c = u.GetItemCount("Donkey");
        }
        
        var me = ErController.sInstance;
        
        me.SetMount(true, ErController.MountType.kLight, d);
        
        
        powerUpHighlight.renderer.enabled = true;
        powerUpAnimObject.animation.Play(animButtonPress.name);
       
        itemInventoryCountDisplay.text = c.ToString();
        
        // disable the display.
        powerUpMesh.renderer.material.mainTexture = powerUpTextureZero;
        
        // tell me when the donkey is turned off.
        ErController.onMountE += OnMount;
    }
    
    /// <summary>
    /// The handler unsubscribes after the first mount event it receives, and it turns the highlight
    /// off only when that event reports a dismount.
    /// </summary>
    void OnMount(ErController.MountType type, bool isMount)
    {
        if(isMount == false)
        {
            powerUpHighlight.renderer.enabled = false;
        }
        
        ErController.onMountE -= OnMount;
    }
}
