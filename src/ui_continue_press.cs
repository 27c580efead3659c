/*
 * Ignores clicks for one second after each enable, then lets a click use a medpack through the
 * assigned in-game UI.
 */
using UnityEngine;

public class ui_continue_press : MonoBehaviour
{
    public Ui_in_game Ui_in_gameScript;
    private bool mIsOn;
    
    void OnEnable()
    {
        mIsOn = false;
        Invoke("On", 1f);
    }
    
    void On()
    {
        mIsOn = true;
    }
    
    void OnMouseDown()
    {
        if(mIsOn)
        {
            Ui_in_gameScript.UseMedpack();
        }
    }
}
