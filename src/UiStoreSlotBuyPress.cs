/*
 * Turns a click on a store buy button into a delayed call to its slot's OnPress, passing this
 * button's name. A press is ignored while the button is disabled, right after a scroll, or when no
 * slot is set. After firing, the button stays disabled for the delay plus one more second.
 */
using UnityEngine;

public class UiStoreSlotBuyPress : MonoBehaviour
{
    public string uiButtonName;
    public AnimationClip pressAnimation;
    public Animation animationChild;
    public AudioClip sfx;
    public UiStoreSlot slot;
    public float delay = 0.5f;

    private bool mIsEnabled = true;

    private void OnMouseUp()
    {
        if (mIsEnabled && !UiTouchScroll.sDidScroll && slot) {
            if (sfx) {
                So.und.playSound(sfx);
            }

            if (pressAnimation && animationChild) {

                animationChild.Play(pressAnimation.name);
            }
            
            mIsEnabled = false;
            Invoke("Execute", delay);
        }
    }

    private void Execute()
    {
        slot.OnPress(uiButtonName);
        Invoke("Enable", 1.0f);
    }

    private void Enable()
    {
        mIsEnabled = true;
    }
}
