/*
 * Plays the bird mount's sounds. Activated plays the mount sound, enables the animation and starts
 * a repeating loop sound, which Warning stops before it plays the crash sound. The animation
 * follows the pause event while the component is enabled.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErBirdController")]
public class ErBirdController : MonoBehaviour
{
    public AudioClip sfxMount;
    public AudioClip sfxCrash;
    public AudioClip sfxLoop;

    void Awake()
    {
    }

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

    void StrafeLeft()
    {
    }

    void StrafeRight()
    {
    }

    void StrafeUp()
    {
    }

    void StrafeDown()
    {
    }
    
    void Activated()
    {
        So.und.playSound(sfxMount);
        animation.enabled = true;
        // The first loop sound plays after one second, then one each second until Warning cancels
        // it.
        InvokeRepeating("PlaySfxLoop", 1f, 1f);
    }

    void Warning()
    {
        CancelInvoke("PlaySfxLoop");
        So.und.playSound(sfxCrash);
    }

    void PlaySfxLoop()
    {
        So.und.playSound(sfxLoop);
    }
    
    void Deactivate()
    {
        this.transform.position = Vector3.zero;
    }
}
