using UnityEngine;

/**
*
* <summary>
* Handle any obstables that need to move along the z-axis in the world.
* </summary>
*
*/
[AddComponentMenu("EndlessRunner/ErMover")]
public class ErMover : MonoBehaviour
{
    public AudioClip sfxLoop; ///< Sound effect loops.
    public AudioClip sfxNearPlayer; ///< Sound effect when near the player.
    public float rotateSpeed; ///< Rotation speed on x-axis.
	/// <summary>
	/// A multiplier on the player's z velocity, not an absolute speed.
	/// </summary>
	public float speed = 1f; ///< Movement speed and it being clamped against the run speed of the player.
    public Transform rotateObject; ///< Reference to the object that rotates.
    public bool isWorldSpace; ///< Whether the y value is within a worldspace. [true] for moving sky and ground. [false] for local obstacle.
    public float nearZ = 60f; ///< Distance from player when to play nearPlayer sound effect.
	public bool hasWheels; ///< Whether this mover is a car.
	public GameObject[] wheels; ///< Reference to its wheels.

	private bool mIsCrashed;
	private bool mHasPlayeyedSfx;
	private float mSpeed;
    private Vector3 mVel;
    private bool mIsPaused; ///< Pause state game.
    private Sound mLoopSfx;

    public void SetSpeed(float inSpeed)
    {
        mSpeed = inSpeed;
    }
    
    ///
    /// <summary>
    /// MonoBehaviour callback event handler.
    /// </summary>
    /// 

    private void OnEnable()
    {
        ErController.onCrashE += OnPlayerCrash;
        ErController.onPauseE += OnPause;
    }

    ///
    /// <summary>
    /// MonoBehaviour callback event handler.
    /// </summary>
    /// 

    private void OnDisable()
    {
        ErController.onCrashE -= OnPlayerCrash;
        ErController.onPauseE -= OnPause;
    }

    ///
	/// <summary>
	/// Player has crashed. Stop any game loop sfx.
	/// </summary>
    ///

    private void OnPlayerCrash()
    {
        // m_IsAvailable is checked before a stop on crash; pause stops it without that check.
        if (mLoopSfx != null && mLoopSfx.m_IsAvailable)
        {
            mLoopSfx.stop();
        }
        mIsCrashed = true;
        CancelInvoke("PlaySfxLoop");
    }
    
    ///
    /// <summary>
    /// Player has paused the game.
    /// </summary>
    ///

    private void OnPause(bool isPause)
    {
        mIsPaused = isPause;
		if (isPause) {
			if (mLoopSfx != null) {
				mLoopSfx.stop();
			}
			 CancelInvoke("PlaySfxLoop");
		}
		else {
			if (sfxLoop) {
				// On resume the loop restarts after one second and then repeats every two.
				InvokeRepeating("PlaySfxLoop", 1f, 2f);
			}
		}
    }

	private void Start()
    {
        mVel = default(Vector3);
        mSpeed = speed;
    }

	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	/// 

	private void Update()
	{
		if (!mIsPaused && ErController.sInstance.GetIsRunning()) {
			// When the player stops, the last velocity keeps being applied.
			if (ErController.sInstance.GetVelocityZ() > 0f) {
				// Moves toward the player at speed times the player's velocity, e.g. 1.5 makes it
				// close in 1.5 times faster.
				mVel.z = ErController.sInstance.GetVelocityZ() * -mSpeed;
			}
			if (isWorldSpace) {
				transform.Translate(mVel, Space.World);
			}
			else {
				transform.Translate(mVel, Space.Self);
			}
			
			if (rotateSpeed != 0f && rotateObject != null) {
				rotateObject.transform.Rotate(Vector3.right, rotateSpeed*Time.deltaTime);
			}
			
			if (!mIsCrashed && hasWheels) {
				for (int i=0; i<wheels.Length; i++) {
					// Wheel spin follows the mover's speed and facing; it stops after a crash.
					wheels[i].transform.Rotate(Vector3.right * Time.deltaTime * mSpeed * -300f * transform.forward.z);
				}
			}

            if (sfxNearPlayer != null && !mHasPlayeyedSfx)
            {
                // Plays once per spawn when within nearZ ahead of the player.
                if (transform.position.z <= nearZ)
                {
                    mHasPlayeyedSfx = true;
                    So.und.playSound(sfxNearPlayer);
                }
            }
		}
	}
    
    /**
     *
     * <summary>
     * Unregister events.
     * </summary>
     *
     */    
    private void OnDestroy()
    {
        // Paired with the subscribe in OnCreate, since parts are recycled rather than freshly
        // enabled.
        ErController.onPauseE -= OnPause;
        CancelInvoke("PlaySfxLoop");
        mVel = Vector3.zero;
        mHasPlayeyedSfx = false;
        CancelInvoke("PlayStartSfx");
    }
    
    private void OnCreate(float inTime)
    {
        // OnEnable has just subscribed too; one subscription is kept.
        ErController.onPauseE -= OnPause;
        ErController.onPauseE += OnPause;
        mHasPlayeyedSfx = false;
        mIsPaused = false;
		mSpeed = speed;
        mVel = default(Vector3);
        if (sfxLoop) {
			InvokeRepeating("PlaySfxLoop", 1f, 2f);
		}
		mIsCrashed = false;
        // inTime is time since spawn; the part is moved forward by how far the world has already
        // scrolled.
        if (inTime > 0f)
        {
            if (ErController.sInstance.GetIsFlying()) {
                // While flying, the scroll includes the fly multiplier.
                mVel.z = ErController.sInstance.GetRunSpeed() * (inTime * ErController.sTimeScale) * ErController.sInstance.flySpeedMultiplier * -speed;
            }
            else {
                mVel.z = ErController.sInstance.GetRunSpeed() * (inTime * ErController.sTimeScale) * -speed;
            }
            transform.Translate(mVel, Space.Self);
        }
		if (rigidbody) {
			rigidbody.isKinematic = true;
		}
    }

    private void PlaySfxLoop()
    {
        // Volume 0.5 unless muted; rolloff is linear from this position.
        mLoopSfx = So.und.playSound(sfxLoop, AudioRolloffMode.Linear, So.und.IsMute() ? 0f : 0.5f, transform.position);
    }
}
