/*
 * Runs the chaser that pursues the player as a state machine driven by player events. It waits in
 * kStopped, parked 40 units behind its start. A fresh start or an unprotected bump puts it in
 * kRunning: it tracks the player's x, hops when the player rises and flags the player as chased.
 * After chaseDuration seconds it drops back 10 units and stops. A player crash instead turns it
 * round and starts a timed capture in which the crew appears, blood follows and the capture loop
 * plays. A continue cancels those timers and restarts the chase.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErChaser")]
public class ErChaser : MonoBehaviour
{
    public ErShadow         shadow;

    public GameObject       crew;
    public Animation        animationNode;
    public AnimationClip    runAnim;
    public AnimationClip    idleAnim;
    public AnimationClip    captureStartAnim;
    public AnimationClip    captureLoopAnim;

    public AudioClip        sfxRoar;
    public AudioClip        sfxAttack;

    /// <summary>
    /// Seconds of running before SlowDown is invoked.
    /// </summary>
    public float            chaseDuration = 5;
    public float            gravity = 30f;

    public GameObject		VFXblood;
	GameObject				mVFXblood;

    CharacterController     mController;
    Vector3                 mVel;
    Vector3                 mPos;
    float                   mZ;
    /// <summary>
    /// Captured in Start as the player's x minus the chaser's x; while running, the chaser steers
    /// toward the player's x minus this value.
    /// </summary>
    float                   mOffsetX;
    float                   mOrgY;

    enum State
    {
        kRunning,
        kSlowDown,
        kStopped,
        kCatchPlayer,
        kCaughtPlayer,
    };
    /// <summary>
    /// Start sets kStopped without calling SetState, so the parking position is applied only when
    /// kStopped is entered through SetState.
    /// </summary>
    State                   mState;
    
    void OnEnable()
    {
        ErController.onBumpE += OnPlayerBump;
        ErController.onCrashE += OnPlayerCrash;
        ErController.onGoE += OnPlayerGo;
        ErController.onPauseE += OnPause;
        ErController.onContinueE += OnContinue;
    }
    
    void OnDisable()
    {
        ErController.onBumpE -= OnPlayerBump;
        ErController.onCrashE -= OnPlayerCrash;
        ErController.onGoE -= OnPlayerGo;
        ErController.onPauseE -= OnPause;
        ErController.onContinueE -= OnContinue;
    }

    void OnPause( bool isPause )
    {
        if ( isPause )
        {
            // Setting speeds to zero leaves every clip at its current time; unpausing sets every
            // state back to speed 1.
            foreach ( AnimationState anim in animationNode )
            {
                anim.speed = 0f;
            }
        }
        else
        {
            foreach ( AnimationState anim in animationNode )
            {
                anim.speed = 1f;
            }            
        }
    }
    
    void OnContinue()
    {
        // Clears capture steps still pending from the crash so they cannot fire during the new
        // chase.
        CancelInvoke("ShowTheCrew");
        CancelInvoke("CaughtPlayer");
        CancelInvoke("Blood");
        SetState(State.kRunning);
    }
    
    void Start()
    {
        mController = GetComponent<CharacterController>();
        mOffsetX = ErController.sInstance.transform.position.x - transform.position.x;
        mVel = new Vector3();
        mZ = transform.position.z;
        mOrgY = transform.position.y;
        mState = State.kStopped;
        crew.SetActive(false);
    }
    
    void Update()
    {
        switch ( mState )
        {
            case State.kRunning :
                // mVel goes straight into Move, so it is a per-frame displacement. On the ground,
                // the chaser hops at 0.8 of the player's jump speed whenever the player's vertical
                // velocity is upward.
                if (mController.isGrounded)
                {
                    mVel.y = 0;
                    if ( ErController.sInstance.GetVelocity().y > 0 )
                    {
                        mVel.y = ErController.sInstance.jumpSpeed*0.8f;
                    }
                }
                else
                {
                    // Gravity times the squared scaled frame time changes that displacement each
                    // frame. With gravity 30, a 1/60 s frame and time scale 1, y drops by about
                    // 0.0083 more each frame, which matches 30 units per second squared.
                    mVel.y -= gravity * (Time.deltaTime * ErController.sTimeScale) * (Time.deltaTime * ErController.sTimeScale);
                }

                if ( ErController.sInstance.transform.position.x > transform.position.x + mOffsetX )
                {
                    // Steps toward the player's x minus mOffsetX, at most half the player's strafe
                    // speed per frame. With strafeSpeedX 4, a gap of 3 gives a step of 2 and a gap
                    // of 1 gives a step of 1.
                    mVel.x = Mathf.Min(ErController.sInstance.strafeSpeedX*0.5f, ErController.sInstance.transform.position.x - (transform.position.x+mOffsetX) );
                }
                else if ( ErController.sInstance.transform.position.x < transform.position.x + mOffsetX )
                {
                    mVel.x = -Mathf.Min(ErController.sInstance.strafeSpeedX*0.5f, (transform.position.x+mOffsetX) - ErController.sInstance.transform.position.x );
                }
                else
                {
                    mVel.x = 0;
                }
                // z is pinned before and after Move, so the forward component of 3 is discarded
                // each frame and only x and y change.
                mPos            = transform.position;
                mPos.z          = mZ;
                transform.position    = mPos;

                mVel.z = 3.0f;
                mController.Move(mVel);
                mPos            = transform.position;
                mPos.z          = mZ;
                transform.position    = mPos;
                break;

            case State.kSlowDown :
                if (mController.isGrounded)
                {
                    mVel.y = 0;
                }
                else
                {
                    mVel.y -= gravity * (Time.deltaTime * ErController.sTimeScale) * (Time.deltaTime * ErController.sTimeScale);
                }
                // Moves opposite to the player's z velocity at 30 percent of it, with no x motion,
                // until 10 units behind mZ, and then parks.
                mVel.z = -ErController.sInstance.GetVelocityZ()*0.3f;
                mController.Move( mVel );
                if ( transform.position.z <= mZ-10f ) 
                {
                    SetState(State.kStopped);
                }
                break;

            case State.kCatchPlayer :
                if (mController.isGrounded)
                {
                    mVel.y = 0;
                }
                else
                {
                    mVel.y -= gravity * (Time.deltaTime * ErController.sTimeScale) * (Time.deltaTime * ErController.sTimeScale);
                }

                // Only vertical settling applies; the chaser holds its place while the capture
                // plays.
                mVel.z = 0;
                mController.Move( mVel );
                break;

            case State.kStopped :
                break;

            case State.kCaughtPlayer :
                if (mController.isGrounded)
                {
                    mVel.y = 0;
                }
                else
                {
                    mVel.y -= gravity * (Time.deltaTime * ErController.sTimeScale) * (Time.deltaTime * ErController.sTimeScale);
                }
                mVel.z = 0;

                mController.Move( mVel );
                break;
        }
    }

    void CaughtPlayer()
    {
        SetState(State.kCaughtPlayer);
    }

    void OnPlayerBump(GameObject go)
    {
        // A bump while mounted or invincible does not start a chase. Raising the chaser 20 units
        // above the player lets it drop in under gravity, since SetState keeps this height.
        if (!ErController.sInstance.GetIsMounted() && !ErController.sInstance.IsInvinsible())
        {
            mPos            = transform.position;
            mPos.y          = ErController.sInstance.transform.position.y + 20f;
            transform.position    = mPos;
            SetState(State.kRunning);
        }
    }

    void OnPlayerCrash()
    {
        // The chase's pending end would turn the catch into a slow down.
        CancelInvoke("SlowDown");
        gameObject.SetActive(true);
        SetState(State.kCatchPlayer);
    }

    void OnPlayerGo( bool isResume )
    {
        // A resume keeps whatever state the chaser already has; only a fresh start begins a chase.
        if (!isResume)
        {
            SetState(State.kRunning);
        }
    }

    void SetState( State state )
    {
        mState = state;
        switch ( mState )
        {
            case State.kRunning :
                shadow.enabled  = true;

				// Removes blood left from an earlier capture and undoes the 180-degree turn made
				// on entering kCatchPlayer.
				if (mVFXblood != null)
				{
					GameObject.Destroy(mVFXblood);
					mVFXblood = null;
				}

                if(transform.eulerAngles.y != 0)
                {
                    transform.eulerAngles      = Vector3.zero;
                }
                So.und.playSound( sfxRoar );
                ErController.sInstance.SetIsChased(true);
                mVel.x          = 0;
                mPos            = transform.position;
                mPos.z          = mZ;
                // x is snapped to the offset position beside the player and z to mZ, while y is
                // kept from the current transform.
                mPos.x          = ErController.sInstance.transform.position.x - mOffsetX;
                transform.position    = mPos;
                animationNode.Play(runAnim.name);
                Invoke("SlowDown", chaseDuration);
                crew.SetActive(false);
                break;

            case State.kSlowDown :
                mVel.x          = 0;
                mPos.x          = ErController.sInstance.transform.position.x - mOffsetX;
                break;

            case State.kStopped :
                shadow.enabled  = false;
                mPos            = transform.position;
                mPos.y          = mOrgY;
                // Parks 40 units behind the start z at the original height, clears the chased flag
                // and stops all clips.
                mPos.z          = mZ - 40;
                transform.position    = mPos;
                ErController.sInstance.SetIsChased(false);
                mVel.x          = 0;
                animationNode.Stop();
                break;

            case State.kCaughtPlayer :
                crew.animation.Play(captureLoopAnim.name);
                break;

            case State.kCatchPlayer :
                shadow.enabled  = true;
                mPos = transform.position;
                mPos.y = ErController.sInstance.transform.position.y;
                transform.position = mPos;
                // Unparented so that ShowTheCrew can place the crew in world space without it
                // following the turn below.
                crew.transform.parent = null;
                // ShowTheCrew fires 0.5 seconds after the crash, then blood appears at 1.5 seconds
                // and the capture loop starts at 2.5 seconds.
                Invoke("ShowTheCrew", 0.5f);
                transform.Rotate(0f, 180f, 0f);
                animationNode.Play(idleAnim.name);
                break;
        }
    }

    void SlowDown()
    {
        SetState(State.kSlowDown);
    }

    void ShowTheCrew()
    {
        mVel.x          = 0;
        // mPos is rebuilt with z 0 and is not reset after this call, because Blood reuses its x
        // and y.
        mPos            = Vector3.zero;
        mPos.x          = ErController.sInstance.transform.position.x;
        mPos.y          = ErController.sInstance.transform.position.y;
        crew.SetActive(true);
        crew.transform.position   = mPos;
        crew.animation.Play(captureStartAnim.name);
        Invoke("CaughtPlayer", 2f);
        So.und.playSound(sfxAttack);
        Invoke("Blood", 1f);
    }

	void Blood()
	{
		// Spawns the blood at the player's x and y stored by ShowTheCrew, at z -1, tilted 270
		// degrees about x.
		mPos.z = -1f;
		mVFXblood = Instantiate(VFXblood, mPos, Quaternion.identity) as GameObject;
		mVFXblood.transform.eulerAngles = new Vector3(270f, 0f, 0f);
	}
}
