using UnityEngine;

/**
* 
* <summary>
* Handling motorbike animation behavior.
* </summary>
*
*/
[AddComponentMenu("EndlessRunner/ErMotobikeController")]
public class ErMotobikeController : MonoBehaviour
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
    public AudioClip sfxLoop;
	private Vector3 mOrigPos;

    ///
    /// <summary>
    /// MonoBehaviour callback event handler.
    /// </summary>
	/// 

	private void OnEnable()
	{
		ErController.onPauseE += OnPause;
	}
	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	/// 
	
	private void OnDisable()
	{
		ErController.onPauseE -= OnPause;
	}
	
	///
	/// <summary>
	/// Player has paused the game.
	/// </summary>
	///
	
	private void OnPause(bool isPause)
	{
		animation.enabled = !isPause;
	}

    private void Awake()
    {
		// The spawn position is stored so that Activated can put the bike back there.
		mOrigPos = transform.position;
    }
    
    /**
     *
     * <summary>
     * Jump.
     * </summary> 
     *
     */    
    private void Jump()
    {
        animation.Play(jump.name);
    }
    
    /**
     *
     * <summary>
     * Landing.
     * </summary> 
     *
     */    
    private void Land()
    {
        animation.CrossFade(land.name, 0.1f);
        // The queued run clip plays after land, returning to the running loop.
        animation.CrossFadeQueued(run.name, 0.1f);
    }
    
    /**
     *
     * <summary>
     * Start rolling.
     * </summary>
     *
     */
    private void StartRoll()
    {
        animation.CrossFade(rollStart.name, 0.1f);
        animation.CrossFadeQueued(rolling.name, 0.1f);
    }
    
    /**
     *
     * <summary>
     * Stop rolling.
     * </summary>
     *
     */
    private void StopRoll()
    {
        animation.CrossFade(rollStop.name, 0.1f);
        animation.CrossFadeQueued(run.name, 0.1f);
    }
    
    /**
     *
     * <summary>
     * Player strafe left.
     * </summary>
     *
     */
    private void StrafeLeft()
    {
        animation.CrossFade(strafeLeft.name, 0.1f);
        animation.CrossFadeQueued(run.name, 0.1f);
    }

    /**
     *
     * <summary>
     * Player strafe right.
     * </summary>
     *
     */
	private void StrafeRight()
	{
		animation.CrossFade(strafeRight.name, 0.1f);
		animation.CrossFadeQueued(run.name, 0.1f);
	}

    /**
     *
     * <summary>
     * Calls when player pick this item and called from ErCar behavior.
     * </summary>
     *
     */
    private void Activated()
    {     	
		// Starts a mount sound and an engine loop every second until Deactivate or Warning.
		So.und.playSound(sfxMount);
		transform.position = mOrigPos;
        animation.enabled = true;
        animation.Play(run.name);
        InvokeRepeating("PlaySfxLoop", 1f, 1f);
    }
    
    /**
     *
     * <summary>
     * Deactivates this item. Reset all animations.
     * </summary>
     *
     */    
    private void Deactivate()
    {       
        // Deactivate and Warning both stop the loop and play the crash sound.
        CancelInvoke("PlaySfxLoop");
        So.und.playSound(sfxCrash);
    }

    /**
     *
     * <summary>
     * Called when there is warning before the player exit this item because low health.
     * </summary>
     *
     */
    private void Warning()
    {
        CancelInvoke("PlaySfxLoop");
        So.und.playSound(sfxCrash);
    }
    
    private void PlaySfxLoop()
    {
        So.und.playSound(sfxLoop);
    }
}
