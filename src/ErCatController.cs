/*
 * Animates the cat mount with legacy clips. Each move cross-fades in 0.1 seconds and queues the
 * run loop behind it, except Jump, which plays at once and relies on Land to return. Awake records
 * the spawn position, and Activated moves the cat back there before it starts running. The
 * animation follows the pause event while the component is enabled.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErCatController")]
public class ErCatController : MonoBehaviour
{
    public AnimationClip run;
    public AnimationClip jump;
    public AnimationClip land;
    public AnimationClip rollStart;
    public AnimationClip rolling;
    public AnimationClip rollStop;
    public AnimationClip strafeLeft;
    public AnimationClip strafeRight;

    public AudioClip sfxMount;
    public AudioClip sfxCrash;

    // Initial position
    Vector3 mOrigPos;

    void OnEnable()
    {
        ErController.onPauseE += OnPause;
    }

    void OnDisable()
    {
        ErController.onPauseE -= OnPause;
    }

    void OnPause( bool isPause )
    {
        animation.enabled = !isPause;
    }

    void Awake()
    {
        mOrigPos = transform.position;
    }

    void Jump()
    {
        // Play has no blend and queues nothing, so the cat does not return to running until Land.
        animation.Play(jump.name);
    }
    
    void Land()
    {
        animation.CrossFade(land.name, 0.1f);
        animation.CrossFadeQueued(run.name, 0.1f);
    }

    void StartRoll()
    {
        animation.CrossFade(rollStart.name, 0.1f);
        // rolling loops after the start clip until StopRoll queues the run loop again.
        animation.CrossFadeQueued(rolling.name, 0.1f);
    }

    void StopRoll()
    {
        animation.CrossFade(rollStop.name, 0.1f);
        animation.CrossFadeQueued(run.name, 0.1f);
    }

    void StrafeLeft()
    {
        animation.CrossFade(strafeLeft.name, 0.1f);
        animation.CrossFadeQueued(run.name, 0.1f);
    }

    void StrafeRight()
    {
        animation.CrossFade(strafeRight.name, 0.1f);
        animation.CrossFadeQueued(run.name, 0.1f);
    }

    void Activated()
    {
        So.und.playSound(sfxMount);
        transform.position = mOrigPos;
        animation.enabled = true;
        animation.Play(run.name);
    }

    void Deactivate()
    {
        So.und.playSound(sfxCrash);
    }

}
