using UnityEngine;

// pause button pressed.
// press //ui_ingamepausepress
public class ui_pause_press : MonoBehaviour 
{
    public Ui_in_game Ui_in_gameScript;
    
    void OnMouseDown() 
    {
        // Every tap calls Pause, with no guard against repeat taps.
        Ui_in_gameScript.Pause();
    }
}
