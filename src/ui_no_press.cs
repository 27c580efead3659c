/*
 * Ignores clicks for 1.5 seconds each time the object is enabled, then lets a click cancel the
 * medpack through Ui_in_game.
 */
using UnityEngine;

// no pressed.
// press //button.no.press
public class ui_no_press : MonoBehaviour 
{
    public Ui_in_game Ui_in_gameScript;
    
    bool mIsOn = false;
    
    void OnEnable()
    {
        mIsOn = false;
        Invoke("On", 1.5f);
    }
    
    
    void On()
    {
        mIsOn = true;
    }
    
    void OnMouseDown() 
    {
        if(mIsOn)
        {
            Ui_in_gameScript.CancelMedpack();
        }
    }
}
