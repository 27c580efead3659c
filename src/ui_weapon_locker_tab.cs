using UnityEngine;

// tab on left hand side.
public class ui_weapon_locker_tab: MonoBehaviour 
{
    public string tabName;
    public TPMeshTextureEx hilite;

    // set the first one, depends on the channel.
    void Start()
    {
        // for now we only load weapon.
        OnLockerTab("weapon_item");
    }
    
    void OnEnable()
    {
        GuiWeapons.onLockerTab += OnLockerTab;
    }
    
    void OnDisable()
    {
        GuiWeapons.onLockerTab -= OnLockerTab;
    }
    
    void OnLockerTab(string inName)
    {
        // Only the tab whose tabName matches the chosen name stays highlighted.
        hilite.gameObject.SetActive((tabName == inName));
    }
}
