/*
 * On a mouse press, plays the optional sound and press animation, then after delay seconds finds
 * the scene's GuiShop and passes it uiButtonName.
 */
using UnityEngine;

/// <summary>
/// Handles a press on a store button.
/// </summary>
public class UiStorePress : MonoBehaviour
{

    public string uiButtonName;
    public float delay = 0.5f;
    public AnimationClip pressAnimation;
    public Animation animationChild;
    public AudioClip sfx;

    void OnMouseDown()
    {
        if (sfx)
        {
            So.und.playSound(sfx);
        }
        if (pressAnimation && animationChild)
        {
            animationChild.Play(pressAnimation.name);
        }
        // Execute is looked up by its name string, so renaming that method stops it from running.
        Invoke("Execute", delay);        
    }

    void Execute()
    {
        GuiShop guiShop = FindObjectOfType(typeof(GuiShop)) as GuiShop;
        guiShop.OnPress(uiButtonName);
    }
}
