/*
 * Power-up button that plays its optional clip, then calls Ui_in_game.ActivatePowerUp with
 * buttonName after delay seconds. mIsPressed blocks further clicks until that delayed call runs.
 */
using UnityEngine;

// powerup button.
// press //ui_ingamepowerupspress
public class ui_powerup_press : MonoBehaviour
{
    public Ui_in_game Ui_in_gameScript;
    public string buttonName;
    public Animation anim;
    public AnimationClip clip;
    public float delay;
    
    bool mIsPressed = false;
    
    void OnMouseDown() 
    {
        if(mIsPressed == false)
        {
            if(anim && clip && clip.name != string.Empty)
            {
                anim.Play(clip.name);
            }
            
            mIsPressed = true;
            Invoke("Press", delay);
        }
    }
    
    void Press()
    {
        // Clearing the flag first lets the button be pressed again.
        mIsPressed = false;
        Ui_in_gameScript.ActivatePowerUp(buttonName);
    }
}
