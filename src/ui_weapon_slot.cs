/*
 * Shows one equipment item in the weapon locker and lets a click equip it. Set strips a
 * fixed-length prefix from the item's name to get a numeric id. The four User id events (weapon,
 * head, legs, torso) then redraw the slot: highlight, disabled collider and header text when the
 * id matches, a lock icon when the item isn't owned, and a loaded or offline icon. OnMouseUp
 * passes the slot's id to User and records it in a static shared by all slots.
 */
using UnityEngine;
using System.Collections.Generic;

//Weapon slot
public class ui_weapon_slot: MonoBehaviour 
{
    public Renderer icon;
    public TPMeshTextureEx iconOffline;
    public TPMeshTextureEx hilite;
    public Renderer lockIcon;
    public TextMesh title;
    public TextMesh WeaponHeader;
    private void Start()
    {
        // OnMouseUp reads bIsLaunchingGame from the object found here, so a click needs a
        // GuiWeapons in the scene.
        mUiWeapons = FindObjectOfType( typeof(GuiWeapons) ) as GuiWeapons;
    }

    public AnimationClip pressAnimation; //Press Animation
    public Animation animationChild;
    public AudioClip sfx; //SFX
    void OnEnable()
    {
        // Every slot subscribes to all four events whatever its category. Any id change therefore
        // runs a handler that compares the new id with this slot's mId.
        User.onWeaponId += OnWeaponId;
        User.onHeadId += OnHeadId;
        User.onLegsId += OnLegId;
        User.onTorsoId += OnTorsoId;
    }

    void OnDisable()
    {
        User.onWeaponId -= OnWeaponId;
        User.onHeadId -= OnHeadId;
        User.onLegsId -= OnLegId;
        User.onTorsoId -= OnTorsoId;
    }
    public Item mItem;
    /// <summary>
    /// Stores the item, derives mId and draws the slot at once with the user's current id for its
    /// category, so it is correct before any event fires.
    /// </summary>
    void Set(Item i)
    {
        // parse this items ID.
        mItem = i;

        string prefix = string.Empty;
        // mId is reset first, so an item of any other category keeps id 0 and is not drawn here.
        mId = 0;
        switch (mItem.category)
        {
            case Item.Category.kWeapon:
                // Drops the first six characters and parses the rest, so a name with 12 after its
                // first six characters gives mId 12. A remainder that is not a whole number makes
                // int.Parse throw FormatException.
                prefix = mItem.name.Remove(0, 6); //Name has the words weapon in it. Remove it to get Id
                mId = int.Parse(prefix);
                OnWeaponId(User.sInstance.GetWeaponId());
                break;
            case Item.Category.kHead:
                // Head, legs and torso names lose four, four and five leading characters before
                // parsing, under the same FormatException rule.
                prefix = mItem.name.Remove(0, 4); //Name has the word helmet in it. Remove it
                mId = int.Parse(prefix);
                OnHeadId(User.sInstance.GetHeadId());
                break;
            case Item.Category.kLegs:
                prefix = mItem.name.Remove(0, 4); //Name has the word leg in it. Remove it
                mId = int.Parse(prefix);
                OnLegId(User.sInstance.GetLegsId());
                break;
            case Item.Category.kTorso:
                prefix = mItem.name.Remove(0, 5); //Name has the word armor in it. Remove it
                mId = int.Parse(prefix);
                OnTorsoId(User.sInstance.GetTorsoId());
                break;
            default:
                Debug.Log("Setting Unknown Item");
                break;
        }
    }
   
    // change image?
    void OnWeaponId(int inId)
    {
        // should show a silver info.
        if (inId == mId)
        {
            // The matching slot's collider is turned off, so it gets no OnMouseUp and the equipped
            // item can't be picked again. Non-matching slots turn theirs back on.
            collider.enabled = false;
            hilite.gameObject.SetActive(true);
            hilite.UpdateView();
            // show description of item    
            if (mItem != null)
            {
                WeaponHeader.text = mItem.description;
            }
        }
        else
        {
            collider.enabled = true;
            hilite.gameObject.SetActive(false);
        }
	    // The title is rewritten on every event, whether or not the id matched.
	    title.text = TextSize.ResolveTextSize(mItem.description, 4);
        // The lock shows when the user owns zero or fewer of this item. This handler, unlike the
        // other three, has no rule for an item named "None".
        lockIcon.enabled = (User.sInstance.GetItemCount(mItem.name) <= 0);

        // select texture.
        if (mItem.texture)
        {
            // full icon.
            iconOffline.gameObject.SetActive(false);
            // A downloaded texture goes on the plain renderer. Otherwise the TPMeshTextureEx is
            // shown and set from textureName, and only one of the two objects is active.
            icon.gameObject.SetActive(true);
            icon.material.mainTexture = mItem.texture;
        }
        else
        {
            // offline, build mesh compatiable icon.
            iconOffline.gameObject.SetActive(true);
            icon.gameObject.SetActive(false);
            iconOffline.texture = mItem.textureName;
            iconOffline.UpdateView();
        }
    }
    /// <summary>
    /// Same drawing steps as OnWeaponId, run when the head id changes; an item named "None" never
    /// shows the lock, whatever its count.
    /// </summary>
    void OnHeadId(int inId)
    {
        // should show a silver info.
       
        if (inId == mId)
        {
            collider.enabled = false;
            hilite.gameObject.SetActive(true);
            hilite.UpdateView();
            // show description of item    
            if (mItem != null)
            {
                WeaponHeader.text = mItem.description;
            }
        }
        else
        {
            collider.enabled = true;
            hilite.gameObject.SetActive(false);
        }
        title.text = TextSize.ResolveTextSize(mItem.description, 4); //Clip the text down
        if (mItem.name == "None") { lockIcon.enabled = false; }
        else { lockIcon.enabled = (User.sInstance.GetItemCount(mItem.name) <= 0); }

        // select texture.
        if (mItem.texture)
        {
            // full icon.
            iconOffline.gameObject.SetActive(false);
            icon.gameObject.SetActive(true);
            icon.material.mainTexture = mItem.texture;
        }
        else
        {
            // offline, build mesh compatiable icon.
            iconOffline.gameObject.SetActive(true);
            icon.gameObject.SetActive(false);
            iconOffline.texture = mItem.textureName;
            iconOffline.UpdateView();
        }
    }

    /// <summary>
    /// Leg version of the same redraw, with the same "None" rule.
    /// </summary>
    void OnLegId(int inId)
    {
        // should show a silver info.
        
        if (inId == mId)
        {
            collider.enabled = false;
            hilite.gameObject.SetActive(true);
            hilite.UpdateView();
            // show description of item    
            if (mItem != null)
            {
                WeaponHeader.text = mItem.description;
            }
        }
        else
        {
            collider.enabled = true;
            hilite.gameObject.SetActive(false);
        }
        title.text = TextSize.ResolveTextSize(mItem.description, 4); //Clip the text down
        if (mItem.name == "None") { lockIcon.enabled = false; }
        else { lockIcon.enabled = (User.sInstance.GetItemCount(mItem.name) <= 0); }

        // select texture.
        if (mItem.texture)
        {
            // full icon.
            iconOffline.gameObject.SetActive(false);
            icon.gameObject.SetActive(true);
            icon.material.mainTexture = mItem.texture;
        }
        else
        {
            // offline, build mesh compatiable icon.
            iconOffline.gameObject.SetActive(true);
            icon.gameObject.SetActive(false);
            iconOffline.texture = mItem.textureName;
            iconOffline.UpdateView();
        }
    }

    /// <summary>
    /// Torso version of the same redraw, with the same "None" rule.
    /// </summary>
    void OnTorsoId(int inId)
    {
        // should show a silver info.

        if (inId == mId)
        {
            collider.enabled = false;
            hilite.gameObject.SetActive(true);
            hilite.UpdateView();
            
            // show description of item    
            if (mItem != null)
            {
                WeaponHeader.text = mItem.description;
            }
        }
        else
        {
            collider.enabled = true;
            hilite.gameObject.SetActive(false);
        }
        title.text = TextSize.ResolveTextSize(mItem.description, 4); //Clip the text down
        if (mItem.name == "None") { lockIcon.enabled = false; }
        else { lockIcon.enabled = (User.sInstance.GetItemCount(mItem.name) <= 0); }

        // select texture.
        if (mItem.texture)
        {
            // full icon.
            iconOffline.gameObject.SetActive(false);
            icon.gameObject.SetActive(true);
            icon.material.mainTexture = mItem.texture;
        }
        else
        {
            // offline, build mesh compatiable icon.
            iconOffline.gameObject.SetActive(true);
            icon.gameObject.SetActive(false);
            iconOffline.texture = mItem.textureName;
            iconOffline.UpdateView();
        }
    }

    /// <summary>
    /// Numeric id parsed from the item name by Set and compared with the ids the User events carry.
    /// </summary>
    public int mId;
    
    // selection logic
    GuiWeapons mUiWeapons;
    /// <summary>
    /// Ids last chosen per category from an unlocked slot, shared by every slot. Each stays -1
    /// until such a click, and a click on a locked slot leaves it unchanged.
    /// </summary>
    static public int sSelectedWeaponId = -1;
    static public int sSelectedHeadId = -1;
    static public int sSelectedLegId = -1;
    static public int sSelectedTorsoId = -1;
    void OnMouseUp()
    {
        // A touch that scrolled the list, or a press while the game is launching, is ignored
        // entirely: no sound, animation or selection.
        if (UiTouchScroll.sDidScroll == false)
        {
            if(mUiWeapons.bIsLaunchingGame==false)
            {
                if(sfx)
                {
                So.und.playSound(sfx);
                }

                if(pressAnimation && animationChild)
                {
                animationChild.Play(pressAnimation.name);
                }

                switch (mItem.category)
                {
                    case global::Item.Category.kWeapon:
                    // The static changes only for an owned item, but User.SetWeaponId runs either
                    // way, so a locked item's id still reaches User.
                    if (lockIcon.enabled == false)
                    {
                        sSelectedWeaponId = mId;
                    }
                    User.sInstance.SetWeaponId(mId);
                    break;
                    // Head, legs and torso follow the same rule, each with its own static and User
                    // setter.
                    case global::Item.Category.kHead:
                    if (lockIcon.enabled == false)
                    {
                        sSelectedHeadId = mId;
                    }
                    User.sInstance.SetHeadId(mId);
                    break;
                    case global::Item.Category.kLegs:
                    if (lockIcon.enabled == false)
                    {
                        sSelectedLegId = mId;
                    }
                    User.sInstance.SetLegsId(mId);
                    break;
                    case global::Item.Category.kTorso:
                    if (lockIcon.enabled == false)
                    {
                        sSelectedTorsoId = mId;
                    }
                    User.sInstance.SetTorsoId(mId);
                    break;
                    default:
                        Debug.Log("Setting Unknown Item");
                        break;
                }
            }
        }
    }
    
}
