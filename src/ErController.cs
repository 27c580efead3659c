/*
 * Drives the runner player every frame. Touch or mouse swipes go into a queue of directions,
 * ProccessInput turns the front one into a lane strafe, jump or roll, and Update applies run
 * speed, gravity and lane motion through the CharacterController while keeping the player at z 0.
 * Trigger and controller hits go to Bump or Crash, which, depending on mount, helmet and
 * invincibility, smash the obstacle, stun and slow the player, or stop the run and lead through
 * CrashEnd to Fail or, via Continue, back to Go. Mounts, invincibility, gem attraction and grenade
 * cooldown are timed with Invoke, so Pause turns their remaining time into durations and sets the
 * timers again on resume. Most behaviour is gated on mIsRunning, and the static sTimeScale,
 * sInstance and events let other code slow, reach or observe the player.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ErAnimation))]
[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("EndlessRunner/ErController")]
public class ErController : MonoBehaviour
{
	/// <summary>
	/// Swipe directions stored in mInputQueue; kInvalid means the pointer has not moved past either
	/// swipe threshold.
	/// </summary>
	private enum Direction
	{
		kInvalid,
		kLeft,
		kRight,
		kUp,
		kDown
	}
	
	/// <summary>
	/// Values double as indices into mMounts: kLight 0, kHeavy 1, kAiriel 2, with kMax (3) as the
	/// array length; kNone is -1 and is only a marker, never an index.
	/// </summary>
	public enum MountType
	{
		kNone = -1,
		kLight,
		kHeavy,
		kAiriel,
		kMax
	}
	
	public delegate void GoHandler(bool isResume);
	public delegate void CrashHandler();
	public delegate void CrashEndHandler();
	public delegate void BumpHandler(GameObject go = null);
	public delegate void ContinueHandler();
	public delegate void MountHandler(MountType type, bool isMount);
	public delegate void JumpHandler();
	public delegate void RollHandler();
	public delegate void PauseHandler(bool InIsPause);
	
	/// <summary>
	/// Static events raised by this controller; onGoE gets true when Go runs while a run speed is
	/// already set, as after a continue.
	/// </summary>
	public static event GoHandler onGoE;
	public static event CrashHandler onCrashE;
	public static event CrashEndHandler onCrashEndE;
	public static event ContinueHandler onContinueE;
	public static event BumpHandler onBumpE;
	public static event MountHandler onMountE;
	public static event JumpHandler onJumpE;
	public static event RollHandler onRollE;
	public static event PauseHandler onPauseE;
	
	/// <summary>
	/// Assigned in Awake; the static PlayVoice calls Invoke through it, so voices can only be
	/// played after a controller has woken.
	/// </summary>
	public static ErController sInstance;
	
	public bool autoRun = true;
	
	public float gravity = 30;
	
	public float startRunSpeed = 50;
	public float maxRunSpeed = 75;
	/// <summary>
	/// Added to mRunSpeed per scaled second while mRunSpeed is below mTargetRunSpeed; with 10, a
	/// speed of 50 reaches 60 after one second.
	/// </summary>
	public float runAcceleration = 10; //seconds to reach max run speed
	
	/// <summary>
	/// These values are multiplied by 50 to give the takeoff velocity in units per second: 0.33
	/// gives 16.5 against gravity 30, a mount jump gives 100, and a crash dismount gives 200.
	/// </summary>
	public float jumpSpeed = 0.33f; //in seconds
	public float jumpMountSpeed = 2; //in seconds
	public float jumpDismountSpeed = 4; //in seconds
	
	/// <summary>
	/// During a roll the controller takes rollCollideHeight and rollCollideCenter; RollDone and
	/// ContinueOk restore the standing shape saved in Start.
	/// </summary>
	public float rollDuration = 1.0f;
	public float rollCollideHeight = 1.0f;
	public Vector3 rollCollideCenter = new Vector3(0, 1.5f, 0);
	
	/// <summary>
	/// Lanes sit at -strafeDistance, 0 and +strafeDistance, and a strafe past either edge becomes a
	/// Bump; strafeSpeedX and flyAccelY are also multiplied by 50, so 1.8 moves 90 units per second
	/// sideways.
	/// </summary>
	public float strafeDistance = 4;
	public float strafeSpeedX = 1.8f; //in seconds
	public float flyAccelY = 0.5f; //in seconds
	
	public float delayFail = 3.0f;
	/// <summary>
	/// bumpStunTime both throttles Bump, which ignores hits until this many seconds have passed,
	/// and sets how long before RestoreSpeed runs.
	/// </summary>
	public float bumpStunTime = 1.0f; //in seconds	
	/// <summary>
	/// A bump multiplies mRunSpeed by this; Update clamps anything above mTargetRunSpeed back down
	/// on the next frame, so only factors below 1 leave a slowdown for acceleration and
	/// RestoreSpeed to undo.
	/// </summary>
	public float bumpStunSpeed = 10; //0 slow down to max slow down, 1 - normal, >1 speed up
	/// <summary>
	/// When true, a bump while unmounted and chased ends the run as a bump crash instead of a stun.
	/// </summary>
	public bool isCrashOnSlowBump = true;
	
	/// <summary>
	/// Number of grenade objects pooled in Start; Grenade throws whichever one is idle.
	/// </summary>
	public int ammoCount = 5;
	
	/// <summary>
	/// Flying climbs until transform y reaches ceiling, then vertical speed is held at 0;
	/// mountCollisionOffsetZ shifts the controller center forward while mounted.
	/// </summary>
	public float ceiling = 25;
	public float mountCollisionOffsetZ = 4;
	
	public float flySpeedMultiplier = 1.5f;
	
	/// <summary>
	/// In a head-on hit, being more than headOnBumpDistanceX from the lane being left, or hitting
	/// something whose top is less than headOnBumpDistanceY above the player, gives a bump instead
	/// of a crash.
	/// </summary>
	public float headOnBumpDistanceX = 2;
	public float headOnBumpDistanceY = 2;
	public float rotYawSpeed = 0.1f;
	
	/// <summary>
	/// Seconds each SetInvinsible(true) lasts before DisableInvincibility runs.
	/// </summary>
	public float invincibleDuaration = 4;
	
	public GameObject mountPrefab;
	public Transform weaponLocator;
	
	/// <summary>
	/// Physics layer numbers compared against hit objects in the collision callbacks; BlinkMount
	/// also uses kFloorLayer's value, 10, as its blink count.
	/// </summary>
	public const int kFloorLayer = 10;
	public const int kCrashLayer = 12;
	public const int kDuckLayer = 15;
	public const int kBumpLayer = 11;
	public const int kCollectLayer = 13;
	
	public GameObject uiFly;
	public GameObject uiBullMount;
	public GameObject[] ammo;
	public GameObject[] weapon;
	public AudioClip[] crashSfx;
	public AudioClip[] jumpSfx;
	public AudioClip[] strafeSfx;
	public AudioClip[] rollSfx;
	public AudioClip[] bumpSfx;
	
	public GameObject gemGravityEffect;
	
	/// <summary>
	/// Each effect below is a prefab plus a count; Start creates that many copies in the matching
	/// private ErExplosion array, and the play methods reuse the first copy whose particle system
	/// is stopped.
	/// </summary>
	public GameObject bullVfx;
	private ErExplosion[] mBullVfx;
	public int bullVfxCount = 4;
	public Vector3 bullVfxOffset = new Vector3();
	
	public float debugRunSpeed;
	
	/// <summary>
	/// Minimum pointer travel in pixels for a swipe; Start rescales both values to the screen
	/// width.
	/// </summary>
	public float swipeMinDistanceX = 40;
	public float swipeMinDistanceY = 30;
	
	public GameObject coinVfx;
	private ErExplosion[] mCoinVfx;
	public GameObject crownVfx;
	private ErExplosion[] mCrownVfx;
	public int coinVfxCount = 10;
	public int crownVfxCount = 4;
	public Vector3 coinVfxOffset = new Vector3(0, 5, 3);

	public Transform spine;

	public GameObject bloodVfx;
	public GameObject lowBloodVfx;
	public GameObject littleBloodVfx;
	public GameObject lowLittleBloodVfx;
	public AudioClip sfxReload;
	public AudioClip[] sfxMount;
	public AudioClip[] sfxLightMount;
	private ErExplosion[] mAmmoRefillVfx;
	private ErExplosion[] mShotgunVfx;
	private ErExplosion[] mLazerVfx;
	private ErExplosion[] mBloodVfx;
	private ErExplosion[] mLowBloodVfx;
	private ErExplosion[] mLittleBloodVfx;
	private ErExplosion[] mLowLittleBloodVfx;
	private ErExplosion[] mBallPopVfx;
	private ErExplosion[] mEpicLazerVfx;
	
	public GameObject shotgunVfx;
	public int bloodVfxCount = 8;
	public int littleBloodVfxCount = 8;
	public int shotgunVfxCount = 4;
	public int lazerVfxCount = 12;
	public int epicLazerVfxCount = 12;
	public GameObject lazerVfx;
	public int ammoRefillVfxCount = 1;
	public GameObject epicLazerVfx;
	public GameObject ammoRefillVfx;
	public Transform muzzleLocator;
	public GameObject crashVfx;
	public GameObject noBombsUI;
	public GameObject bloodClownVfx;
	private ErExplosion[] mClownBloodVfx;
	public int bloodClownVfxCount = 4;
	public GameObject ballPopVfx;
	public int ballPopVfxCount = 4;
	
	/// <summary>
	/// Upgrade flags: isWinged gives a gravity-free glide of wingDuration seconds when a fall
	/// starts, isHelmut lets the player smash obstacles tagged "insect", and isRaptorBoots destroys
	/// zombies whose head trigger is entered.
	/// </summary>
	public bool isWinged;
	public bool isHelmut;
	public bool isRaptorBoots;
	public float wingDuration = 10;
	/// <summary>
	/// When true, the next Go skips the one-second grenade lockout and then clears the flag;
	/// isPendingContinuePurchase stays set while a medpack purchase for Continue is in progress.
	/// </summary>
	public bool bIsAfterPause;
	public bool isPendingContinuePurchase;
	
	/// <summary>
	/// Set when a roll ends in the air, so the next landing plays Land even though the roll flags
	/// are already cleared.
	/// </summary>
	private bool mIsRunAfterRollLand;
	private GameObject[] mMounts;
	private CharacterController mController;
	/// <summary>
	/// FIFO of swipes; each ProccessInput call looks only at the front entry and leaves it queued
	/// if it can't be used yet.
	/// </summary>
	private List<Direction> mInputQueue;
	private ErAnimation mAnimation;
	private GameObject[] mAmmos;
	/// <summary>
	/// Last grenade thrown, kept so CancelGrenade can stop it.
	/// </summary>
	private GameObject mLastAmmo;
	private Vector3 mVelocity;
	/// <summary>
	/// Scratch vectors reused by many methods; any call may overwrite them, so they hold nothing
	/// between steps.
	/// </summary>
	private Vector3 mPos;
	private Vector3 mRot;
	/// <summary>
	/// Standing controller center and height captured in Start and restored after rolls and
	/// dismounts.
	/// </summary>
	private Vector3 mColliderOffset;
	private float mGroundedTime;
	private float mCollideHeight;
	/// <summary>
	/// mTargetX is the lane x being moved to and mLastX the lane being left; they are equal when
	/// the player is settled in a lane.
	/// </summary>
	private float mTargetX;
	private float mLastX;
	private float mRunSpeed;
	/// <summary>
	/// Target speed saved by Bump and put back by RestoreSpeed.
	/// </summary>
	private float mLastRunSpeed;
	private float mTimeSinceBump;
	/// <summary>
	/// mVelocityZ is the forward distance for this frame, not per second, while mVelocityY is
	/// vertical speed per second.
	/// </summary>
	private float mVelocityZ;
	private float mVelocityY;
	private float mGemMultiplier;
	private float mTargetRunSpeed;
	/// <summary>
	/// Time the mount timer was last set and the seconds it had left from then; -1 means the mount
	/// never expires.
	/// </summary>
	private float mMountTime;
	private float mMountDuration;
	private float mTotalDistance;
	/// <summary>
	/// Positive while a timed roll runs and exactly 0 otherwise; ProccessInput starts a new roll
	/// only at 0.
	/// </summary>
	private float mRollTimeLeft;
	private MountType mMountType;
	/// <summary>
	/// Counts mount blink toggles; non-zero means the mount is already in its final blinking phase.
	/// </summary>
	private int mBlinkMountCount;
	private bool mWasGrounded;
	private bool mIsRunning;
	private bool mIsCrashed;
	private bool mIsGroundCrash;
	private bool mIsChased;
	private bool mIsSwiping;
	private Direction mLastDirection;
	/// <summary>
	/// True while inside a duck-layer trigger; the roll is then kept going past its timer until the
	/// trigger is left.
	/// </summary>
	private bool mIsStuckUnder;
	private bool mIsInvinsible;
	private bool mIsForceRoll;
	private bool mIsUnderground;
	private GameObject mGemGravityEffect;
	private bool mIsRolling;
	private bool mCanGrenade;
	private Vector2 mTouchPos;
	private ErWorldBender mWorldBender;
	private float mGemAttractDuration;
	private float mGemAttractTime;
	/// <summary>
	/// Bumps taken on the light mount; the second one throws the rider off.
	/// </summary>
	private int mTimesBumpOnMount;
	private bool bMinSystemSpec;
	/// <summary>
	/// -1 after any grounded frame means a glide may start on the next fall; above 0 is a running
	/// glide; the initial 0 and the 0 set by a roll block gliding until the player touches ground.
	/// </summary>
	private float mWingTime;
	/// <summary>
	/// 1 normally, 0 while gliding, 10 during a roll so the player drops fast.
	/// </summary>
	private float mGravityMultiplier = 1;
	/// <summary>
	/// Z used by gem attraction; -1 means attraction is off.
	/// </summary>
	private float mGemAttractZ = -1;
	
	public static Sound sCurrentVoice;
	/// <summary>
	/// An override stops any playing voice and starts the new clip; otherwise the clip plays only
	/// if no voice reference is held or its source has stopped.
	/// </summary>
	public static void PlayVoice(AudioClip inClip, bool inIsOverride = false)
	{
		if (inIsOverride)
		{
			if (sCurrentVoice != null && sCurrentVoice.m_AudioSource != null && sCurrentVoice.m_AudioSource.isPlaying)
			{
				sCurrentVoice.stop();
				sCurrentVoice = null;
			}
			sCurrentVoice = So.und.playSound(inClip);
			// VoiceDone clears the reference 0.5 s later, so the non-override check blocks new
			// voices only for half a second after a play, even if the clip runs longer.
			sInstance.CancelInvoke("VoiceDone");
			sInstance.Invoke("VoiceDone", 0.5f);
		}
		else if (sCurrentVoice == null || sCurrentVoice.m_AudioSource == null || !sCurrentVoice.m_AudioSource.isPlaying)
		{
			sCurrentVoice = So.und.playSound(inClip);
			sInstance.CancelInvoke("VoiceDone");
			sInstance.Invoke("VoiceDone", 0.5f);
		}
	}
	
	void VoiceDone()
	{
		sCurrentVoice = null;
	}
	
	/// <summary>
	/// Also drops a reference whose source has finished, so later checks skip the audio query.
	/// </summary>
	public static bool IsVoicePlaying()
	{
		if (sCurrentVoice == null || sCurrentVoice.m_AudioSource == null)
			return false;
		if (sCurrentVoice.m_AudioSource.isPlaying == false)
		{
			sCurrentVoice = null;
			return false;
		}
		return true;
	}
		
	/// <summary>
	/// Clears the voice reference when the app pauses, so after resuming a stale sound does not
	/// block new voices.
	/// </summary>
	void OnApplicationPause(bool inIsPaused)
	{
		sCurrentVoice = null;
	}
	
	/// <summary>
	/// Registers the singleton, caps the frame rate, swaps the menu screens for the in-game screen
	/// when a UI manager exists, and restarts the chunk manager with this player.
	/// </summary>
	void Awake()
	{
		sInstance = this;		
		mInputQueue = new List<Direction>();
		
		Application.targetFrameRate = 60;

		if (UiManager.sInstance != null)
		{
			UiManager.HideLoading();
			UiManager.RemoveScreen("GuiHome", true);
			UiManager.RemoveScreen("GuiWeapons", true);
			UiManager.RemoveScreen("GuiOptions", true);
			UiManager.AddScreen("GuiInGame", string.Empty, true, false);
		}
		
		foreach (Camera camera in Camera.allCameras)
			if (camera.tag == "3DUICamera") //Dirty Hack to fix 3D UI Buttons not being able to get touches
				camera.clearFlags = CameraClearFlags.Depth;
		
		//initialize chunks
		ErChunkManager.sInstance.Restart(this);
	}
	
	/// <summary>
	/// 0 while paused and 1 while running; it scales deltaTime for speed, gravity and the bump and
	/// roll timers, though the wing timer, strafing and flight climb use raw deltaTime.
	/// </summary>
	public static float sTimeScale = 1;
	
	/// <summary>
	/// Callers must pass a real mount type; kNone (-1) is not a valid index.
	/// </summary>
	public GameObject GetMount(MountType inType)
	{
		return mMounts[(int)inType];
	}
	
	/// <summary>
	/// Runs the crash fall or the running frame: input, vertical state, forward sweep, lane motion,
	/// distance stats and the roll timer, in that order.
	/// </summary>
	void Update()
	{
		// After a crash only gravity acts, so an airborne crash keeps falling until
		// OnControllerColliderHit touches the floor and calls CrashEnd.
		if (mIsCrashed)
		{			
			mVelocityZ = 0;
			mVelocity = Vector3.zero;
			mVelocityY -= gravity * mGravityMultiplier * (Time.deltaTime * sTimeScale);
			mVelocity.y = mVelocityY * (Time.deltaTime * sTimeScale);
			mController.Move(mVelocity);
		}
		else if (mIsRunning)
		{
			// While a glide runs, gravity and vertical speed are zeroed; gravity returns to 1 the
			// frame the timer runs out.
			if (mWingTime > 0)
			{
				mGravityMultiplier = 0;
				mVelocityY = 0;
				mWingTime -= Time.deltaTime;
				if (mWingTime <= 0)
					mGravityMultiplier = 1;
			}
			
			// Falling below -200 forces a death crash even when mounted, because isForceDeath
			// skips every survival branch in Crash.
			if (transform.position.y < -200)
			{
				transform.position = Vector3.zero;
				Crash(transform.position, null, false, true);
				return;
			}
			
			// Keeps the gem attraction effect level with the player sideways, shifted by the world
			// bend.
			if (mGemGravityEffect && mWorldBender)
			{
				mPos = mGemGravityEffect.transform.position;
				mPos.x = transform.position.x + mWorldBender.horizBend * 1000;
				mGemGravityEffect.transform.position = mPos;				
			}
			
			// Only the first touch is read; Began records the start point, and mIsSwiping makes
			// each touch produce at most one swipe.
			if (Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				if (touch.phase == TouchPhase.Began)
				{
					mIsSwiping = false;
					mTouchPos = touch.position;
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					// A release that produced no swipe goes to OnTouchUp1, which can still detect
					// a swipe from the end point or else throws a grenade.
					if (mIsSwiping == false)
						OnTouchUp1(touch.position);
				}
				else if (mIsForceRoll == false && mIsSwiping == false)
				{
					Direction dir = GetSwipeDir(touch.position);
					if (dir != Direction.kInvalid)
					{
						mIsSwiping = true;
						mInputQueue.Add(dir);
					}
				}
			}
			else if (Input.GetMouseButtonDown(0))
			{
				mIsSwiping = false;
				mTouchPos = Input.mousePosition;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				if (mIsSwiping == false)
					OnTouchUp1(Input.mousePosition);
			}
			else if (Input.GetMouseButton(0) && mIsForceRoll == false && mIsSwiping == false)
			{
				Direction dir = GetSwipeDir(Input.mousePosition);
				if (dir != Direction.kInvalid)
				{
					mIsSwiping = true;
					mInputQueue.Add(dir);
				}
			}
			
			ProccessInput();
			
			// Read before this frame's Move, so it reflects the contact from the previous frame.
			bool isGrounded = mController.isGrounded;
			
			mTimeSinceBump += Time.deltaTime * sTimeScale;
			
			// Speed only ever increases toward the target; if it is already above, one step is
			// added and then clamped, snapping it down to mTargetRunSpeed.
			if (mTargetRunSpeed != mRunSpeed)
			{
				mRunSpeed += runAcceleration * (Time.deltaTime * sTimeScale);
				if (mRunSpeed > mTargetRunSpeed)
					mRunSpeed = mTargetRunSpeed;
			}
			
			// Flying keeps mWasGrounded false and climbs by flyAccelY × 50 per second until the
			// ceiling.
			if (mMountType == MountType.kAiriel)
			{
				mWasGrounded = false;
				
				if (transform.position.y < ceiling)
				{
					mVelocityY += flyAccelY * 50 * Time.deltaTime;
				}
				else
				{
					mVelocityY = 0;
				}
			}
			else if (isGrounded)
			{
				mWingTime = -1;
				mGroundedTime += Time.deltaTime * sTimeScale;
				mGravityMultiplier = 1;
				// A small downward speed instead of 0 keeps the controller pressed onto the
				// ground, so isGrounded stays true.
				if (mVelocityY < 0)
					mVelocityY = -0.01f;
				
				// Landing animations play once, on the first grounded frame after being airborne.
				if (mWasGrounded == false)
				{
					mWasGrounded = true;
					
					if (GetIsMounted() && !mIsRolling)
					{
						mMounts[(int)mMountType].SendMessage("Land");
						if (mMountType == MountType.kLight)
							mAnimation.MountLightLand();
					}
					else if (mIsRunAfterRollLand || !mIsRolling)
						mAnimation.Land();
					mIsRunAfterRollLand = false;
				}
			}
			else
			{
				// The fall animation starts once vertical speed drops below -0.01, and that moment
				// also starts a winged glide if one is allowed.
				if (mIsRolling == false && GetIsMounted() == false && mIsCrashed == false)
				{
					if (mVelocityY < -0.01f)
					{
						if (mAnimation.IsFalling() == false && !mAnimation.IsJump2())
						{
							if (mWingTime == -1 && isWinged)
								mWingTime = wingDuration;
							mAnimation.Fall();
						}
					}
				}
				
				mVelocityY -= gravity * mGravityMultiplier * (Time.deltaTime * sTimeScale);
				
				mWasGrounded = false;
			}
			
			if (mIsCrashed)
			{
				mVelocityZ = 0;
			}
			else if (mMountType == MountType.kAiriel)
			{
				mVelocityZ = mRunSpeed * (Time.deltaTime * sTimeScale) * flySpeedMultiplier;
			}
			else
			{
				mVelocityZ = mRunSpeed * (Time.deltaTime * sTimeScale);
			}
			
			// Moves toward the target lane at strafeSpeedX × 50 × deltaTime per frame: 1.8 at 60
			// fps gives 1.5 units, so a 4-unit strafe takes about three frames.
			if (mLastX != mTargetX)
			{
				if (transform.position.x < mTargetX)
				{
					mVelocity.x = strafeSpeedX * 50 * Time.deltaTime;
				}
				else if (transform.position.x > mTargetX)
				{
					mVelocity.x = -strafeSpeedX * 50 * Time.deltaTime;
				}
				else
				{
					mVelocity.x = 0;
				}
			}
			else
				mVelocity.x = 0;
			
			// The player is put behind z 0 by six times this frame's distance (three when
			// airborne) and Move carries it the same amount forward, so the controller sweeps the
			// span where obstacles arrive; at speed 50 and 60 fps that is about 5 units grounded.
			mPos = transform.position;
			if (mController.isGrounded)
				mPos.z = -mVelocityZ * 6;
			else
				mPos.z = -mVelocityZ * 3;
			transform.position = mPos;
			
			mVelocity.z = -mPos.z;
			
			mVelocity.y = mVelocityY * (Time.deltaTime * sTimeScale);			
			
			mController.Move(mVelocity);
			
			mPos = transform.position;
			// Z is snapped back to 0 after the sweep; forward progress is only counted in
			// mTotalDistance and the stats.
			mPos.z = 0;
			
			// Once the lane is settled, x is held exactly on it and any airborne strafe tilt eases
			// back to 0.
			if (mLastX == mTargetX)
			{
				mPos.x = mTargetX;
				
				if (transform.eulerAngles.z != 0)
				{
					mRot = transform.eulerAngles;
					mRot.z = Mathf.LerpAngle(transform.rotation.eulerAngles.z, 0, Time.deltaTime * 10);
					transform.eulerAngles = mRot;
				}
			}
			else if (mVelocity.x == 0 || 
				(mVelocity.x > 0 && mPos.x >= mTargetX) || 
				(mVelocity.x < 0 && mPos.x <= mTargetX))
			{
				mPos.x = mLastX = mTargetX;
			}
			
			transform.position = mPos;
		
			mTotalDistance += mVelocityZ;
			if (User.sInstance != null)
				User.sInstance.GetGameStats().IncrementDistance(mVelocityZ);
	
			// The roll ends when its timer expires unless the player is still under a duck
			// obstacle; OnTriggerExit then ends it instead.
			if (mRollTimeLeft > 0)
			{
				mRollTimeLeft -= Time.deltaTime * sTimeScale;
				if (mRollTimeLeft <= 0 && mIsStuckUnder == false)
				{
					RollDone();
				}
			}
		}
	}

	/// <summary>
	/// Counts zombie heads for stats; with raptor boots the head's parent destructable is smashed
	/// as if hit by a light mount.
	/// </summary>
	void OnTriggerEnter(Collider hit)
	{
		if (mIsRunning)
		{
			if (hit.gameObject.tag == "ZombieHead" || hit.gameObject.tag == "ZombieHeadClown")
			{
				if (User.sInstance)
				{
					if (hit.gameObject.tag == "ZombieHead")
						User.sInstance.GetGameStats().IncrementZombieHeads();
					else
						User.sInstance.GetGameStats().IncrementClownZombieHeads();					
				}
				if (isRaptorBoots)
				{
					ErDestructable edestruct = hit.gameObject.transform.parent.GetComponent<ErDestructable>();
					if (edestruct != null)
					{
						BullVfx();
						edestruct.OnMountHit(edestruct.transform.position, MountType.kLight);
					}
				}
			}
			// Bump-layer triggers stun the player; duck-layer triggers mark the player as stuck
			// under, keeping the roll alive.
			if (!mIsInvinsible)
			{
		        switch (hit.gameObject.layer)
		        {
		            case kBumpLayer:
		            	Bump(0, 0, hit.gameObject, hit.transform.position);
		                break;
					case kDuckLayer:
						mIsStuckUnder = true;
						break;
		        }
			}
		}
	}
	
	/// <summary>
	/// Leaving a duck obstacle ends the roll at once and counts a roll-under.
	/// </summary>
	void OnTriggerExit(Collider hit)
	{
		if (mIsRunning)
		{
			switch (hit.gameObject.layer)
			{
				case kDuckLayer:
					if (mIsStuckUnder == true)
					{
						mIsStuckUnder = false;
						RollDone();
						if (User.sInstance != null)
							User.sInstance.GetGameStats().IncrementRollUnders();
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// Ends the crash state, set either on a timer from Crash or by floor contact, so it cancels
	/// any pending timed call first.
	/// </summary>
	void CrashEnd()
	{
		CancelInvoke("CrashEnd");
		if (animation.IsPlaying("Run_Fall") == false)
			mAnimation.CrashEnd();
		
		if (onCrashEndE != null)
			onCrashEndE();
		
		mIsCrashed = false;
		mIsGroundCrash = false;
			
		// Unless the PlayerPrefs key saw_tutorial1 is 1, Fail is scheduled three seconds later.
		if (PlayerPrefs.GetInt("saw_tutorial1") != 1)
			Invoke("Fail", 3);
	
		//reset chunks
		if (UiManager.sInstance == null)
		{
			ErChunkManager.sInstance.Clear();
			Application.LoadLevel(Application.loadedLevel);
		}   
	}

	/// <summary>
	/// Handles crash-layer contacts while running and not invincible; while in an airborne crash it
	/// waits for floor contact to end the crash.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (mIsRunning && mIsInvinsible == false)
		{
	        switch (hit.gameObject.layer)
	        {
	            case kCrashLayer:
					// A mostly sideways normal (|x| ≥ 0.8) is a side hit, so the player is bumped
					// back toward the lane it came from.
					if (hit.normal.x >= 0.8f || hit.normal.x <= -0.8f)
					{
						Bump(hit.normal.x, hit.normal.y, hit.gameObject, hit.point);
					}
					else if (hit.normal.z <= -0.85f && hit.gameObject.tag != "ramp")
	                {
	                   	// Far from the lane being left means the player clipped the obstacle
	                   	// mid-strafe, so it is only a bump.
	                   	if (Mathf.Abs(transform.position.x - mLastX) > headOnBumpDistanceX)
	                   	{
	                   		Bump(0, 0, hit.gameObject, hit.point);
	                   	}
						else if (mAnimation.IsFalling() == false && 
							hit.gameObject.collider.bounds.max.y - transform.position.y < headOnBumpDistanceY) //allow bump
						{
							Bump(0, 0, hit.gameObject, hit.point);
						}
		                else
		                {
                       		Crash(hit.point, hit.gameObject, false);
		                }
	                }
					else if (hit.gameObject.tag == "spike")
					{
						Bump(0, 0, hit.gameObject, hit.point);
					}
	                break;
	        }
		}
		else if (mIsCrashed == true && mIsGroundCrash == false)
		{
			if (hit.gameObject.layer == kFloorLayer || hit.normal.y == 1.0f)
			{
				CrashEnd();
			}
		}
	}	
		
	/// <summary>
	/// Builds everything the run needs: grenade count, swipe thresholds, mounts, weapon and ammo,
	/// effect pools and the standing collider shape; it starts the run itself only when nothing
	/// else manages the UI.
	/// </summary>
	void Start()
	{
		sCurrentVoice = null;
		if (User.sInstance)
			User.sInstance.runAmmo = Mathf.Max(50, User.sInstance.GetItemCount("Grenade"));

		noBombsUI = Instantiate(noBombsUI) as GameObject;
		noBombsUI.SetActive(false);
		
		if (User.sInstance)
			User.sInstance.ResetGameStats();
		
		// Thresholds are scaled from a 640-wide base: at 640 pixels X stays 40 and Y becomes 30 ×
		// 1.5 = 45; at 1080 with the 9:16 camera X becomes about 23.7 and is then multiplied by 4
		// to about 94.8.
		IosCameraSelector iosCameraSelector = GameObject.Find("GUI").GetComponent<IosCameraSelector>();
		if (iosCameraSelector != null && iosCameraSelector.cam_3X5.enabled && Screen.width <= 480)
		{
			swipeMinDistanceX -= 20;
			swipeMinDistanceY -= 10;
		}		
		swipeMinDistanceX *= 640f / Screen.width;
		swipeMinDistanceY *= 960f / Screen.width;
		if (iosCameraSelector != null && iosCameraSelector.cam_9X16.enabled && Screen.width == 1080)
		{
			swipeMinDistanceX *= 4;
			swipeMinDistanceY *= 4;
		}
		
		mWorldBender = FindObjectOfType(typeof(ErWorldBender)) as ErWorldBender;
		
		mCanGrenade = true;
		
		// Mount slots follow MountType: the light mount is created from the prefab, while the
		// heavy and flying mounts are existing scene objects found by name; all start inactive.
		mMounts = new GameObject[(int)MountType.kMax];
		GameObject go = Instantiate(mountPrefab) as GameObject;
		mMounts[(int)MountType.kLight] = go;
		mMounts[(int)MountType.kHeavy] = GameObject.Find("Bull");
		mMounts[(int)MountType.kAiriel] = GameObject.Find("Bird");
		
		foreach (GameObject mount in mMounts)
		{
			mount.SetActive(false);
		}
		mMountType = MountType.kNone;
		mPos = new Vector3();
		
		//instantiate ammo
		mAmmos = new GameObject[ammoCount];
		int weaponId = User.sInstance ? User.sInstance.GetWeaponId() : 0;
		var weaponGO = Instantiate(weapon[weaponId]) as GameObject;
		weaponGO.transform.position = weaponLocator.position;
		weaponGO.transform.parent = weaponLocator;
		for (int i = 0; i < ammoCount; ++i)
		{
			mAmmos[i] = Instantiate(ammo[weaponId]) as GameObject;			
		}

		mBullVfx = new ErExplosion[bullVfxCount];
		for (int i = 0; i < bullVfxCount; ++i)
		{
			go = Instantiate(bullVfx) as GameObject;
			mBullVfx[i] = go.GetComponent<ErExplosion>();
		}

		mCoinVfx = new ErExplosion[coinVfxCount];
		for (int i = 0; i < coinVfxCount; ++i)
		{
			go = Instantiate(coinVfx) as GameObject;
			mCoinVfx[i] = go.GetComponent<ErExplosion>();
		}
		
		mCrownVfx = new ErExplosion[crownVfxCount];
		for (int i = 0; i < crownVfxCount; ++i)
		{
			go = Instantiate(crownVfx) as GameObject;
			mCrownVfx[i] = go.GetComponent<ErExplosion>();
		}

		mBloodVfx = new ErExplosion[bloodVfxCount];
		for (int i = 0; i < bloodVfxCount; ++i)
		{
			go = Instantiate(bloodVfx) as GameObject;
			mBloodVfx[i] = go.GetComponent<ErExplosion>();
		}

		mClownBloodVfx = new ErExplosion[bloodClownVfxCount];
		for (int i = 0; i < bloodClownVfxCount; ++i)
		{
			go = Instantiate(bloodClownVfx) as GameObject;
			mClownBloodVfx[i] = go.GetComponent<ErExplosion>();
		}
		
		mBallPopVfx = new ErExplosion[ballPopVfxCount];
		for (int i = 0; i < ballPopVfxCount; ++i)
		{
			go = Instantiate(ballPopVfx) as GameObject;
			mBallPopVfx[i] = go.GetComponent<ErExplosion>();
		}
		
		mLittleBloodVfx = new ErExplosion[littleBloodVfxCount];
		for (int i = 0; i < littleBloodVfxCount; ++i)
		{
			go = Instantiate(littleBloodVfx) as GameObject;
			mLittleBloodVfx[i] = go.GetComponent<ErExplosion>();
		}
		
		mLowBloodVfx = new ErExplosion[bloodVfxCount];
		for (int i = 0; i < bloodVfxCount; ++i)
		{
			go = Instantiate(lowBloodVfx) as GameObject;
			mLowBloodVfx[i] = go.GetComponent<ErExplosion>();
		}

		mLowLittleBloodVfx = new ErExplosion[littleBloodVfxCount];
		for (int i = 0; i < littleBloodVfxCount; ++i)
		{
			go = Instantiate(lowLittleBloodVfx) as GameObject;
			mLowLittleBloodVfx[i] = go.GetComponent<ErExplosion>();
		}

		mShotgunVfx = new ErExplosion[shotgunVfxCount];
		for (int i = 0; i < shotgunVfxCount; ++i)
		{
			go = Instantiate(shotgunVfx) as GameObject;
			mShotgunVfx[i] = go.GetComponent<ErExplosion>();
		}

		mLazerVfx = new ErExplosion[lazerVfxCount];
		for (int i = 0; i < lazerVfxCount; ++i)
		{
			go = Instantiate(lazerVfx) as GameObject;
			mLazerVfx[i] = go.GetComponent<ErExplosion>();
		}
		
		mEpicLazerVfx = new ErExplosion[epicLazerVfxCount];
		for (int i = 0; i < epicLazerVfxCount; ++i)
		{
			go = Instantiate(epicLazerVfx) as GameObject;
			mEpicLazerVfx[i] = go.GetComponent<ErExplosion>();
		}
		
		mAmmoRefillVfx = new ErExplosion[ammoRefillVfxCount];
		for (int i = 0; i < ammoRefillVfxCount; ++i)
		{
			go = Instantiate(ammoRefillVfx) as GameObject;
			mAmmoRefillVfx[i] = go.GetComponent<ErExplosion>();
		}
		
		mVelocity = new Vector3();
		mController = GetComponent<CharacterController>();
		mCollideHeight = mController.height;
		mColliderOffset = mController.center;
		
		mAnimation = GetComponent<ErAnimation>();
		
		mLastX = mTargetX = 0;
		mGemMultiplier = 1;
		
		bIsAfterPause = false;
		
		//begin game
		if (autoRun && UiManager.sInstance == null)
			Go();
	}
	
	public float GetVelocityZ()
	{
		return mVelocityZ;
	}
	
	public Vector3 GetVelocity()
	{
		return mVelocity;
	}
	
	public float GetGemAttractZ()
	{
		return mGemAttractZ;
	}
	
	public bool GetIsMounted()
	{
		return mMountType != MountType.kNone;
	}
	
	public MountType GetMountType()
	{
		return mMountType;
	}
	
	public float GetGemMultiplier()
	{
		return mGemMultiplier;
	}
	
	public float GetRunSpeed()
	{
		return mRunSpeed;
	}

	public bool GetIsRunning()
	{
		return mIsRunning;
	}
	
	public bool GetIsUnderground()
	{
		return mIsUnderground;
	}
	
	public bool GetIsFlying()
	{
		return mMountType == MountType.kAiriel;
	}
	
	public float GetTargetX()
	{
		return mTargetX;
	}
	
	/// <summary>
	/// Adds time to a limited mount: with 10 s set, 4 s passed and 5 added, the timer restarts from
	/// now with 11 s and any blinking is reset.
	/// </summary>
	public void IncrementMountDuration(float duration)
	{
		if (mMountType != MountType.kNone && mMountDuration != -1)
		{
			CancelInvoke("BlinkMount");
			float elapse = Time.time - mMountTime;
			elapse = mMountDuration - elapse;
			mMountTime = Time.time;
			mMountDuration = elapse + duration;
			mBlinkMountCount = 0;
			
			Invoke("BlinkMount", mMountDuration);			
		}
	}
	
	/// <summary>
	/// Remaining seconds plus 0.6, close to the blink phase that runs 11 toggles 0.06 s apart
	/// before the dismount.
	/// </summary>
	public float GetMountTimeLeft()
	{
		return mMountDuration + 0.6f - (Time.time - mMountTime);
	}
	
	public void EnableGrenade(bool enable)
	{
		mCanGrenade = enable;
	}
	
	/// <summary>
	/// Cancels the last thrown grenade and forgets it.
	/// </summary>
	public void CancelGrenade()
	{
		if (mLastAmmo != null)
		{
			mLastAmmo.GetComponent<ErGrenade>().Cancel();
			mLastAmmo = null;
		}
	}	

	/// <summary>
	/// Pausing freezes every timed effect by turning its elapsed time into a remaining duration;
	/// resuming sets the timers again from that value, and running and sTimeScale follow the pause
	/// state.
	/// </summary>
	public void Pause(bool isPause)
	{
		if (onPauseE != null)
			onPauseE(isPause);
		
		SendMessage("OnPause", isPause);
		
		mIsRunning = !isPause;
		
		if (isPause)
		{
			// Stores the mount's remaining time, unless it is unlimited.
			if (GetIsMounted())
			{
				CancelInvoke("BlinkMount");
				if (mMountDuration != -1)
				{
					float elapse = Time.time - mMountTime;
					mMountDuration = mMountDuration - elapse;
				}
			}
			
			if (mGemGravityEffect)
			{
				CancelInvoke("CancelGemAttract");
				float elapse = Time.time - mGemAttractTime;
				mGemAttractDuration = mGemAttractDuration - elapse;
			}
			
			CancelGrenade();
			// The run's grenade count is written to the saved item count while paused and read
			// back on resume; both sides need User.sInstance.
			User.sInstance.SetItemCount("Grenade", User.sInstance.runAmmo);
		}
		else
		{
			if (GetIsMounted())
			{
				// A mount already blinking resumes the blink at once rather than waiting out a
				// duration.
				if (mBlinkMountCount > 0)
				{
					Invoke("BlinkMount", 0.06f);
				}
				else if (mMountDuration != -1)
				{
					mMountTime = Time.time;
					Invoke("BlinkMount", mMountDuration);
				}			
			}
			
			if (mGemGravityEffect)
			{
				mGemAttractTime = Time.time;
				Invoke("CancelGemAttract", mGemAttractDuration);
			}			
			
			User.sInstance.runAmmo = User.sInstance.GetItemCount("Grenade");
		}
		
		if (!mIsRunning)
		{
			mVelocityZ = 0;
			sTimeScale = 0;
		}
		else
		{
			sTimeScale = 1;
		}
	}
	
	/// <summary>
	/// Turns on gem attraction at the given z for duration seconds; the effect object is created
	/// once, 2 units below the spine, and a repeated call only resets the timer.
	/// </summary>
	public void SetGemAttractZ(float attractZ, float duration)
	{
		mGemAttractZ = attractZ;
		CancelInvoke("CancelGemAttract");
		if (mGemGravityEffect == null && gemGravityEffect)
		{
			mGemGravityEffect = Instantiate(gemGravityEffect) as GameObject;
			mGemGravityEffect.transform.parent = spine;
			mPos = spine.position;
			mPos.y -= 2;
			mGemGravityEffect.transform.position = mPos;
		}
		mGemAttractTime = Time.time;
		mGemAttractDuration = duration;
		Invoke("CancelGemAttract", duration);
	}
	
	/// <summary>
	/// Sets the gem multiplier; CancelGemMultiplier returns it to 1 after duration, and a new call
	/// restarts that countdown.
	/// </summary>
	public void SetGemMultiplier(float val, float duration)
	{
		mGemMultiplier = val;
		CancelInvoke("CancelGemMultiplier");
		Invoke("CancelGemMultiplier", duration);
	}
	
	/// <summary>
	/// Ending a chase while unmounted returns to the normal run animation; the state is mirrored to
	/// the user.
	/// </summary>
	public void SetIsChased(bool chase)
	{
		mIsChased = chase;
		if (chase == false && GetIsMounted() == false)
			mAnimation.NormalRun();
		if (User.sInstance)
			User.sInstance.SetIsChased(chase);
	}
	
	/// <summary>
	/// Mounting works only when no mount is active, and dismounting only when one is; any other
	/// call does nothing.
	/// </summary>
	public void SetMount(bool isMount, MountType type = MountType.kNone, float duration = 0, bool isCrash = false)
	{
		if (isMount && type != MountType.kNone && mMountType == MountType.kNone)
		{
			mMounts[(int)type].SetActive(true);
			mMounts[(int)type].transform.parent = transform;
			mMounts[(int)type].SendMessage("Activated", SendMessageOptions.DontRequireReceiver);

			mTimesBumpOnMount = 0;
			
			if (sfxMount != null && sfxMount.Length > 0)
				PlayVoice(sfxMount[Random.Range(0, sfxMount.Length)]);
			
			Vector3 v;
			// The flying mount grants invincibility without blinking and moves the collider
			// forward.
			if (type == MountType.kAiriel)
			{
				SetInvinsible(true);
				mAnimation.Fly();
				
				v = transform.position;
				
				if (User.sInstance != null)
					User.sInstance.GetGameStats().IncrementStorks();
					
				v = mColliderOffset;
				v.z += mountCollisionOffsetZ;
				mController.center = v;
				
				if (uiFly != null)
				{
					GameObject obj = Instantiate(uiFly) as GameObject;
					Destroy(obj, 3);
				}
			}
			else if (type == MountType.kHeavy)
			{
				if (uiBullMount != null)
				{
					GameObject obj = Instantiate(uiBullMount) as GameObject;
					Destroy(obj, 3);
				}
				
				mPos = transform.position;
				mPos.y += 4;
				transform.position = mPos;
				
				mController.height = 12;	
				v = mColliderOffset;
				v.z += mountCollisionOffsetZ;
				v.y = 6;
				mController.center = v;
				mAnimation.MountHeavy();
								
				if (User.sInstance != null)
					User.sInstance.GetGameStats().IncrementBulls();
			}
			else
			{
				if (sfxLightMount != null && sfxLightMount.Length > 0)
					PlayVoice(sfxLightMount[Random.Range(0, sfxLightMount.Length)]);
				
				mAnimation.MountLight();
				if (User.sInstance != null)
					User.sInstance.GetGameStats().IncrementDonkies();
					
				PlayerPrefs.SetInt("used_donkey", 1);
				
				v = mColliderOffset;
				v.z += mountCollisionOffsetZ;
				mController.center = v;
			}
			
			// The heavy mount is placed 2 units ahead of the player; other mounts take the
			// player's x and add the player's y to their own, and the player is lifted 4 units.
			if (type == MountType.kHeavy)
			{
				v = transform.position;
				v.z += 2;
				mMounts[(int)type].transform.position = v;
			}
			else
			{
				v = mMounts[(int)type].transform.position;
				v.x = transform.position.x;
				v.y += transform.position.y;
				mMounts[(int)type].transform.position = v;
				
				mPos = transform.position;
				mPos.y += 4;
				transform.position = mPos;
			}
			
			CancelInvoke("BlinkMount");
			mBlinkMountCount = 0;
			
			mMountType = type;
			mMountDuration = duration;
			mMountTime = Time.time;
			
			// Duration -1 means the mount never expires; otherwise BlinkMount starts the blink and
			// dismount when time runs out.
			if (mMountDuration != -1)
			{
				Invoke("BlinkMount", duration);
			}
			
			if (onMountE != null)
				onMountE(mMountType, true);
		}
		else if (isMount == false && mMountType != MountType.kNone)
		{
			CancelInvoke("BlinkMount");
			
			mMounts[(int)mMountType].transform.parent = null;
			mMounts[(int)mMountType].SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
			mMounts[(int)mMountType].SetActive(false);
			if (mMountType == MountType.kAiriel)
			{
				mVelocityY = 0;
				mController.center = mColliderOffset;
			}
			else
			{
				mController.height = mCollideHeight;
				mController.center = mColliderOffset;
			}
			if (mMountType == MountType.kLight || mMountType == MountType.kHeavy)
			{
				// A crash off a light or heavy mount shakes the camera and throws the player
				// upward instead of resuming the run.
				if (isCrash)
				{
					GameObject.Find("Main Camera").SendMessage("Shake", false);
					
					mVelocityY = jumpDismountSpeed * 50;
					mAnimation.Jump();
				}
				else
				{
					mAnimation.Run();
				}
			}
			else
				mAnimation.Run();
			
			// The event reports the mount being left before the type is cleared, then a blinking
			// invincibility window follows.
			if (onMountE != null)
				onMountE(mMountType, false);
				
			mMountType = MountType.kNone;
				
			SetInvinsible(true, true);
		}
	}
	
	public bool IsInvinsible()
	{
		return mIsInvinsible;
	}
	
	/// <summary>
	/// Each enable schedules DisableInvincibility after invincibleDuaration, with optional 0.1 s
	/// renderer blinking.
	/// </summary>
	void SetInvinsible(bool isInv, bool isBlink = false)
	{
		mIsInvinsible = isInv;
		if (mIsInvinsible)
		{
			if (isBlink)
				InvokeRepeating("BlinkInvincibility", 0.1f, 0.1f);
			Invoke("DisableInvincibility", invincibleDuaration);
		}
		else
		{
			// Disabling cancels both timers and turns every child renderer back on, so a blink
			// never leaves the player hidden.
			CancelInvoke("BlinkInvincibility");
			CancelInvoke("DisableInvincibility");
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
				r.enabled = true;
		}
	}
	
	void DisableInvincibility()
	{
		SetInvinsible(false);
	}

	void BlinkInvincibility()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = !r.enabled;
	}
	
	/// <summary>
	/// Stuns, slows or smashes depending on mount; a hit within bumpStunTime of the last one is
	/// ignored.
	/// </summary>
	void Bump(float x, float y, GameObject go, Vector3 inPos) //x in normal vector
	{
		if (mIsRunning)
		{
			if (mTimeSinceBump > bumpStunTime)
			{
				mTimeSinceBump = 0;
				
				// On the heavy mount any bump just smashes the object.
				if (mMountType != MountType.kHeavy)
				{
					// An unmounted player who is already chased crashes on the next bump; a second
					// bump on the light mount throws the rider off.
					if (mMountType == MountType.kNone && mIsChased && isCrashOnSlowBump)
					{
						Crash(inPos, go, true);
					}
					else if (mMountType == MountType.kLight && mTimesBumpOnMount > 0)
					{
						SetMount(false, mMountType, 0, true);
					}
					else
					{				
						// A side hit (x non-zero) cancels the strafe by aiming back at the lane
						// being left.
						if (x != 0)
							mTargetX = mLastX;
							
						if (mMountType == MountType.kNone)
						{
							if (mLastDirection == Direction.kLeft)
							{
								mAnimation.BumpLeft();
							}
							else if (mLastDirection == Direction.kRight)
							{
								mAnimation.BumpRight();
							}
							else
							{
								mAnimation.Bump();
							}
						}
						else if (mMountType == MountType.kLight)
						{
							mTimesBumpOnMount++;
						}
						
						PlayVoice(bumpSfx[Random.Range(0, bumpSfx.Length)]);
						
						if (onBumpE != null)
							onBumpE();
						
						// The speed drop lasts bumpStunTime; restarting RestoreSpeed keeps only
						// the latest one.
						mLastRunSpeed = mTargetRunSpeed;
						mRunSpeed = bumpStunSpeed * mRunSpeed;
						CancelInvoke("RestoreSpeed");
				        Invoke("RestoreSpeed", bumpStunTime);
						GameObject.Find("Main Camera").SendMessage("SlightShake");
				        // Lifts the player one unit, off the obstacle.
				        transform.position += Vector3.up;
						
						// The destructable is looked up on the hit object or its parent, and is
						// told it was hit by the player or by the mount.
						if (mMountType == MountType.kNone)
						{
							if (go)
							{
								ErDestructable edestruct = go.GetComponent<ErDestructable>();
								if (edestruct == null && go.transform.parent)
									edestruct = go.transform.parent.GetComponent<ErDestructable>();
								if (edestruct != null)
								{
									edestruct.OnPlayerHit(inPos);
								}
							}
						}
						else if (go)
						{
							ErDestructable edestruct = go.GetComponent<ErDestructable>();
							if (edestruct == null && go.transform.parent)
								edestruct = go.transform.parent.GetComponent<ErDestructable>();
							if (edestruct != null)
							{
								BullVfx();
								edestruct.OnMountHit(inPos, mMountType);
							}
						}
					}
				}
				else if (go)
				{
					ErDestructable edestruct = go.GetComponent<ErDestructable>();
					if (edestruct == null && go.transform.parent)
						edestruct = go.transform.parent.GetComponent<ErDestructable>();
					if (edestruct != null)
					{
						BullVfx();
						edestruct.OnMountHit(inPos, mMountType);
					}	
				}
			}
		}
	}
	
	void RestoreSpeed()
	{
		mRunSpeed = mLastRunSpeed;
	}
	
	void CancelGemAttract()
	{
		if (mGemGravityEffect)
		{
			Destroy(mGemGravityEffect);
			mGemGravityEffect = null;
		}
		CancelInvoke("CancelGemAttract");
		mGemAttractZ = -1;
	}
	
	void CancelGemMultiplier()
	{
		CancelInvoke("CancelGemMultiplier");
		mGemMultiplier = 1;
	}
	
	/// <summary>
	/// Toggles the mount renderer every 0.06 s: calls with counts 0 to 10 toggle, a Warning message
	/// goes out when the count reaches 10, and the next call shows the renderer again and
	/// dismounts.
	/// </summary>
	void BlinkMount()
	{
		if (mBlinkMountCount > kFloorLayer)
		{ 
			Renderer r = mMounts[(int)mMountType].renderer;
			if (!r)
				r = mMounts[(int)mMountType].GetComponentInChildren<Renderer>();
			r.enabled = true;
			mBlinkMountCount = 0;
			SetMount(false);
		}
		else
		{
			Renderer r = mMounts[(int)mMountType].renderer;
			if (!r)
				r = mMounts[(int)mMountType].GetComponentInChildren<Renderer>();
			r.enabled = !r.enabled;
			Invoke("BlinkMount", 0.06f);
			mBlinkMountCount++;
			if (mBlinkMountCount == kFloorLayer)
			{
				mMounts[(int)mMountType].SendMessage("Warning", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Only a run ends here; mounted, or helmeted against an insect, the player survives and the
	/// obstacle is smashed, unless isForceDeath is set.
	/// </summary>
	void Crash(Vector3 inPos, GameObject go, bool isBump, bool isForceDeath = false)
	{
		if (mIsRunning)
		{
			if (!isForceDeath && mMountType == MountType.kHeavy)
			{
				ErDestructable edestruct = go.GetComponent<ErDestructable>();
				if (edestruct == null && go.transform.parent)
					edestruct = go.transform.parent.GetComponent<ErDestructable>();
				if (edestruct != null)
				{
					BullVfx();
					edestruct.OnMountHit(inPos, mMountType);
				}
			}
			else if (!isForceDeath && mMountType != MountType.kNone)
			{
				ErDestructable edestruct = go.GetComponent<ErDestructable>();
				if (edestruct == null && go.transform.parent)
					edestruct = go.transform.parent.GetComponent<ErDestructable>();
				if (edestruct != null)
				{
					BullVfx();
					edestruct.OnMountHit(inPos, mMountType);
				}
				if (mTargetX != transform.position.x)
					mTargetX = mLastX;
				PlayVoice(bumpSfx[Random.Range(0, bumpSfx.Length)]);
				if (onBumpE != null)
					onBumpE();
			}
			else if (!isForceDeath && isHelmut && go != null && go.tag == "insect")
			{
				ErDestructable edestruct = go.GetComponent<ErDestructable>();
				if (edestruct == null && go.transform.parent)
					edestruct = go.transform.parent.GetComponent<ErDestructable>();
				if (edestruct != null)
				{
					BullVfx();
					edestruct.OnMountHit(inPos, MountType.kNone);
				}
				if (mTargetX != transform.position.x)
					mTargetX = mLastX;
				SetInvinsible(true);
				PlayVoice(bumpSfx[Random.Range(0, bumpSfx.Length)]);
				if (onBumpE != null)
					onBumpE(go);
			}
			else
			{
				mVelocityZ = 0;
				mVelocity = Vector3.zero;
				mIsRunning = false;
				if (User.sInstance)
					User.sInstance.GetGameStats().Stop();
				if (isBump)
				{
					PlayVoice(bumpSfx[Random.Range(0, bumpSfx.Length)]);
					mAnimation.BumpCrash();
					Invoke("CrashEnd", 3);
				}
				else
				{
					PlayVoice(crashSfx[Random.Range(0, crashSfx.Length)]);
					// A grounded crash ends after 0.5 s; an airborne one ends on floor contact or
					// after 3 s.
					if (mController.isGrounded)
					{
						mIsGroundCrash = true;
						Invoke("CrashEnd", 0.5f);
					}
					else
						Invoke("CrashEnd", 3);
						
					mAnimation.Crash();
					if (crashVfx != null)
					{
						go = Instantiate(crashVfx) as GameObject;
						go.transform.position = transform.position + Vector3.up * 2;
					}
				}
				mIsCrashed = true;
				if (onCrashE != null)
					onCrashE();
			}
		}
	}

	/// <summary>
	/// Prices a continue by bags collected: under 10 costs 1 medpack, under 20 costs 2, under 30
	/// costs 3, otherwise 5, so 25 bags cost 3.
	/// </summary>
	public void Continue()
	{
		if (isPendingContinuePurchase)
			return;
		
		int price;
		if (ErChunkManager.sInstance.GetTotalBags() < 10)
			price = 1;
		else if (ErChunkManager.sInstance.GetTotalBags() < 20)
			price = 2;
		else if (ErChunkManager.sInstance.GetTotalBags() < 30)
			price = 3;
		else
			price = 5;

		isPendingContinuePurchase = false;
		// Too few medpacks starts a purchase outside the editor; in the editor it goes straight to
		// ContinueOk.
		if (User.sInstance.GetItemCount("Medpack") < price && !Application.isEditor)
		{
			Dictionary<string, string> param = new Dictionary<string, string>();
			GemProduct product = GemProductManager.sInstance.GetProductByID("medpack_01");
			if (product == null || product.isAvailable == false)
			{
				AndroidBridge.ShowAlert("Store Error", "Medpack not available", "Continue");
				Fail();
			}
			else
			{
				param["name"] = product.ID;
				FlurryAnalyticsManager.sInstance.TrackEvent("Buy IAP Click", false, param);
				// The pending flag makes OnItemCount finish the continue once the medpack count
				// changes, and blocks repeat calls meanwhile.
				isPendingContinuePurchase = true;
				GemProductManager.sInstance.Purchase(product);
			}
		}
		else
		{
			ContinueOk();
		}
	}
	
	void OnItemCount(string inName, int inAmount)
	{
		if (inName == "Medpack" && isPendingContinuePurchase)
		{
			ContinueOk();
		}
	}
	
	/// <summary>
	/// Pays the same price as Continue, clears both named chunks, undoes any roll and restarts the
	/// run through Go.
	/// </summary>
	void ContinueOk()
	{
		// Stops a pending CrashEnd, so it can't fire after the player has continued.
		CancelInvoke("CrashEnd");
		
		int price;
		if (ErChunkManager.sInstance.GetTotalBags() < 10)
			price = 1;
		else if (ErChunkManager.sInstance.GetTotalBags() < 20)
			price = 2;
		else if (ErChunkManager.sInstance.GetTotalBags() < 30)
			price = 3;
		else
			price = 5;

		isPendingContinuePurchase = false;
		User.sInstance.GetGameStats().Resume();
		mIsCrashed = false;
		mIsGroundCrash = false;
		User.sInstance.GetGameStats().IncrementMedpacks();
		User.sInstance.SetItemCount("Medpack", User.sInstance.GetItemCount("Medpack") - price);
		User.sInstance.ParseSync();
		
		ErChunkManager.sInstance.ClearChunk(GameObject.Find("Chunk_A"));
		ErChunkManager.sInstance.ClearChunk(GameObject.Find("Chunk_B"));		
		
		if (mIsRolling)
		{
			mPos = transform.position;
			mPos.y += (mCollideHeight - mController.height) / 2;
			transform.position = mPos;
			mController.center = mColliderOffset;
			mController.height = mCollideHeight;
			if (mMountType != MountType.kNone)
			{
				if (mMountType == MountType.kLight)
				{
					mAnimation.MountAfterRoll();
					mMounts[(int)mMountType].SendMessage("StopRoll");
				}
			}
			mIsForceRoll = false;
			mRollTimeLeft = 0;
			mIsStuckUnder = false;
			mIsRolling = false;
		}
		
		mAnimation.Restart();
		Go();

		if (onContinueE != null)
			onContinueE();
	}

	void UpdateGrenadeFiring()
	{
		mCanGrenade = true;
	}
	
	/// <summary>
	/// Ends the run: reports final stats, clears crash flags, saves the grenade count and shows the
	/// results screen; it needs User.sInstance.
	/// </summary>
	public void Fail()
	{
		// End Run-Flurry Event
		Dictionary<string, string> ParamDictionary = new Dictionary<string, string>();
		ParamDictionary["ammoUsed"] = User.sInstance.GetGameStats().GetShotsFired().ToString();
		ParamDictionary["coinsEarned"] = User.sInstance.GetGameStats().GetGems().ToString();
		ParamDictionary["zombiesKilled"] = User.sInstance.GetGameStats().GetInsects().ToString();
		ParamDictionary["characterId"] = User.sInstance.GetCharacterId().ToString();
		ParamDictionary["continues"] = User.sInstance.GetGameStats().GetMedpacks().ToString();
		ParamDictionary["isRestart"] = "false";
		FlurryAnalyticsManager.sInstance.EndEvent("Run", ParamDictionary);
		
		mIsCrashed = false;
		mIsGroundCrash = false;
		User.sInstance.SetItemCount("Grenade", User.sInstance.runAmmo);
		UiManager.RemoveScreen("GuiInGame", true);
		UiManager.AddScreen("GuiResults", string.Empty, true, false);
	}
	
	/// <summary>
	/// Raises the target speed, capped at maxRunSpeed: a target of 70 plus 10 becomes 75; nothing
	/// happens before the run has a speed.
	/// </summary>
	public void IncrementRunSpeed(float speed)
	{
		if (mRunSpeed > 0)
		{
			float target = Mathf.Min(maxRunSpeed, mTargetRunSpeed + speed);
			mTargetRunSpeed = target;
		}
	}
	
	/// <summary>
	/// Starts or resumes the run; speed is set from startRunSpeed only when it is 0, so a continue
	/// keeps its earlier speed.
	/// </summary>
	public void Go()
	{
		sCurrentVoice = null;
		sTimeScale = 1;
		
		if (onGoE != null)
			onGoE(mRunSpeed != 0);
		
		if (mRunSpeed == 0)
		{
			mTargetRunSpeed = mRunSpeed = startRunSpeed + debugRunSpeed;
		}
		
		if (!GetIsMounted())
		{
			mAnimation.Run();
		}
		
		mIsRunning = true;
		
		if (User.sInstance != null)
		{
			// Start Run-Flurry Event
			Dictionary<string, string> ParamDictionary = new Dictionary<string, string>();
			ParamDictionary["ammoUsed"] = "-";
			ParamDictionary["coinsEarned"] = "-";
			ParamDictionary["zombiesKilled"] = "-";
			ParamDictionary["characterId"] = User.sInstance.GetCharacterId().ToString();
			FlurryAnalyticsManager.sInstance.TrackEvent("Run", true, ParamDictionary);
		}
		
		// Except right after a pause, grenades are locked for one second so the starting tap does
		// not throw one.
		if (!bIsAfterPause)
		{
			EnableGrenade(false);
			Invoke("UpdateGrenadeFiring", 1);
		}
		
		bIsAfterPause = false;
	}

	void TurnOffNoBombsUi()
	{
		if (noBombsUI != null)
		{
			noBombsUI.SetActive(false);
		}
	}

	/// <summary>
	/// Throws the first idle grenade, one whose rigidbody is kinematic; if none is idle nothing
	/// happens, and without a user the count is always 1.
	/// </summary>
	void Grenade()
	{
		if (mIsRunning && mCanGrenade)
		{
			int ammounition = User.sInstance ? User.sInstance.runAmmo : 1;
			if (ammounition > 0)
			{
				int index = 0;
				foreach (GameObject ammo in mAmmos)
				{
					if (ammo.rigidbody.isKinematic)
					{
						ErGrenade grenade = ammo.GetComponent<ErGrenade>();
						grenade.Throw(ErGrenade.Dir.kCenter);
						if (User.sInstance)
						{
							User.sInstance.runAmmo--;
							// Using the last grenade shows the empty notice for one second; the
							// reload sound plays a second after the latest throw.
							if (ammounition - 1 <= 0)
							{
								noBombsUI.SetActive(true);
								Invoke("TurnOffNoBombsUi", 1f);
							}
						}
						CancelInvoke("PlayReloadSfx");
						Invoke("PlayReloadSfx", 1);
						mLastAmmo = ammo;
						mAnimation.Throw(ErAnimation.Throwdir.kCenter);
						if (User.sInstance != null)
							User.sInstance.GetGameStats().IncrementShotsFired();
		
						// The muzzle effect depends on the grenade: a lazer line with one child
						// gives the lazer flash, more children the epic one, none the shotgun.
						if (grenade.lazerLine != null)
						{
							if (grenade.transform.childCount == 1)
								LazerVfx();
							else				
								EpicLazerVfx();
						}
						else
						{
							ShotgunVfx();
						}
						break;
					}
					index++;
				}
			}
			else
			{
				PlayReloadSfx();
				noBombsUI.SetActive(true);
				Invoke("TurnOffNoBombsUi", 1f);
			}
		}
	}
	
	void PlayReloadSfx()
	{
		if (sfxReload != null)
			So.und.playSound(sfxReload);
	}

	/// <summary>
	/// Plays the first stopped coin effect at the player plus coinVfxOffset, bent like the world;
	/// when every copy is busy nothing plays.
	/// </summary>
	public void CoinVfx()
	{
		if (mIsRunning)
		{
			foreach (ErExplosion coin in mCoinVfx)
			{
				if (coin.GetPtxSystem() == null || coin.GetPtxSystem().isStopped)
				{
					mPos = transform.position;
					mPos += coinVfxOffset;	
					coin.Play();		
					coin.transform.position = mWorldBender.GetPositionWithBend(mPos);					
					break;
				}
			}
		}
	}
	
	public void CrownVfx()
	{
		if (mIsRunning)
		{
			foreach (ErExplosion coin in mCrownVfx)
			{
				if (coin.GetPtxSystem() == null || coin.GetPtxSystem().isStopped)
				{
					// Pool effects are parented to the far chunk holder, so they are carried by
					// that object after they spawn.
					coin.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
					mPos = transform.position;
					mPos += coinVfxOffset;	
					coin.Play();		
					coin.transform.position = mWorldBender.GetPositionWithBend(mPos);					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the low-spec pools when bMinSystemSpec is set, otherwise the full ones; placement is
	/// bent like the world.
	/// </summary>
	public void BloodVfx(Vector3 pos)
	{
		if (mIsRunning)
		{
			if (bMinSystemSpec)
			{
				foreach (ErExplosion vfx in mLowBloodVfx)
				{
					if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
					{
						vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						vfx.Play();		
						vfx.transform.position = mWorldBender.GetPositionWithBend(pos);					
						break;
					}
				}
			}
			else
			{
				foreach (ErExplosion vfx in mBloodVfx)
				{
					if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
					{
						vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						vfx.Play();		
						vfx.transform.position = mWorldBender.GetPositionWithBend(pos);					
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Raised 5 units; both spec settings draw from the clown pool.
	/// </summary>
	public void ClownBloodVfx(Vector3 pos)
	{
		if (mIsRunning)
		{	
			pos.y += 5f;
			
			if (bMinSystemSpec)
			{
				foreach (ErExplosion vfx in mClownBloodVfx)
				{
					if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
					{
						vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						vfx.Play();		
						vfx.transform.position = mWorldBender.GetPositionWithBend(pos);					
						break;
					}
				}
			}
			else
			{
				foreach (ErExplosion vfx in mClownBloodVfx)
				{
					if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
					{
						vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						vfx.Play();		
						vfx.transform.position = mWorldBender.GetPositionWithBend(pos);					
						break;
					}
				}
			}
		}
	}
	
	public void LittleBloodVfx(Vector3 pos)
	{
		if (mIsRunning)
		{
			if (bMinSystemSpec)
			{
				foreach (ErExplosion vfx in mLowLittleBloodVfx)
				{
					if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
					{
						vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						vfx.Play();		
						vfx.transform.position = mWorldBender.GetPositionWithBend(pos);					
						break;
					}
				}
			}
			else
			{
				foreach (ErExplosion vfx in mLittleBloodVfx)
				{
					if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
					{
						vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						vfx.Play();		
						vfx.transform.position = mWorldBender.GetPositionWithBend(pos);					
						break;
					}
				}
			}
		}
	}

	public void BallPopVfx(Vector3 pos)
	{
		if (mIsRunning)
		{
			if (bMinSystemSpec)
			{
				foreach (ErExplosion vfx in mBallPopVfx)
				{
					if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
					{
						vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						vfx.Play();		
						vfx.transform.position = mWorldBender.GetPositionWithBend(pos);					
						break;
					}
				}
			}
			else
			{
				foreach (ErExplosion vfx in mBallPopVfx)
				{
					if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
					{
						vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						vfx.Play();		
						vfx.transform.position = mWorldBender.GetPositionWithBend(pos);					
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Weapon flashes are placed at the muzzle without world bending.
	/// </summary>
	public void ShotgunVfx()
	{
		if (mIsRunning)
		{
			foreach (ErExplosion vfx in mShotgunVfx)
			{
				if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
				{
					vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
					vfx.Play();		
					vfx.transform.position = muzzleLocator.position;					
					break;
				}
			}
		}
	}
	
	public void LazerVfx()
	{
		if (mIsRunning)
		{
			foreach (ErExplosion vfx in mLazerVfx)
			{
				if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
				{
					vfx.Play();		
					vfx.transform.position = muzzleLocator.position;					
					break;
				}
			}
		}
	}
	
	public void EpicLazerVfx()
	{
		if (mIsRunning)
		{
			foreach (ErExplosion vfx in mEpicLazerVfx)
			{
				if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
				{
					vfx.Play();		
					vfx.transform.position = muzzleLocator.position;					
					break;
				}
			}
		}
	}
	
	public void AmmoRefillVfx()
	{
		if (mIsRunning)
		{
			foreach (ErExplosion vfx in mAmmoRefillVfx)
			{
				if (vfx.GetPtxSystem() == null || vfx.GetPtxSystem().isStopped)
				{
					vfx.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
					vfx.Play();		
					vfx.transform.position = transform.position;					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Places the effect at the player plus bullVfxOffset, plays it, then moves it to the bent
	/// position.
	/// </summary>
	void BullVfx()
	{
		if (mIsRunning)
		{
			foreach (ErExplosion bull in mBullVfx)
			{
				if (bull.GetPtxSystem() == null || bull.GetPtxSystem().isStopped)
				{
					bull.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
					mPos = transform.position;
					mPos += bullVfxOffset;
					bull.transform.position = mPos;
					bull.Play();
					bull.transform.position = mWorldBender.GetPositionWithBend(mPos);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Consumes at most one queued direction per call; an entry that can't be used yet stays at the
	/// front and is tried again next frame, holding back all later ones.
	/// </summary>
	void ProccessInput()
	{
		if (mInputQueue.Count > 0)
		{
			mLastDirection = mInputQueue[0];
			
			// Mid-strafe only an opposite swipe is used, sending the player back to the lane it
			// left; all other input waits until the lane is reached.
			if (mLastX != mTargetX)
			{
				switch (mLastDirection)
				{
					case Direction.kLeft:
						if (mTargetX > transform.position.x)
						{
							mTargetX = mLastX;
							
							if (mMountType != MountType.kNone)
							{
								mMounts[(int)mMountType].SendMessage("StrafeLeft");
								if (mMountType == MountType.kLight)
								{
									mAnimation.MountLightStrafeLeft();
								}
							}
							else if (mController.isGrounded)
							{
								mAnimation.StrafeLeft();
							}
							
							PlayVoice(strafeSfx[Random.Range(0, strafeSfx.Length)]);
							mInputQueue.RemoveAt(0);
						}
						break;
					case Direction.kRight:
						if (mTargetX < transform.position.x)
						{
							mTargetX = mLastX;
							
							if (mMountType != MountType.kNone)
							{
								mMounts[(int)mMountType].SendMessage("StrafeRight");
								if (mMountType == MountType.kLight)
								{
									mAnimation.MountLightStrafeRight();
								}
							}
							else if (mController.isGrounded)
							{
								mAnimation.StrafeRight();
							}
							
							PlayVoice(strafeSfx[Random.Range(0, strafeSfx.Length)]);
							mInputQueue.RemoveAt(0);
						}
						break;
				}
			}
			else
			{
				switch (mLastDirection)
				{
					case Direction.kUp:
						if (mMountType == MountType.kAiriel)
						{
							mInputQueue.RemoveAt(0);
						}
						else if (mController.isGrounded && mGroundedTime >= 0.01f)					
						{					
							mVelocityY = jumpSpeed * 50;
							
							if (mRollTimeLeft > 0)
							{
								RollDone();
							}
							
							mGroundedTime = 0;
							if (mMountType != MountType.kNone)
							{
								mVelocityY = jumpMountSpeed * 50;
								mMounts[(int)mMountType].SendMessage("Jump");
								if (mMountType == MountType.kLight)
									mAnimation.MountLightJump();
							}
							else if (Random.value > 0.5f)
								mAnimation.Jump();
							else
								mAnimation.Jump2();
							
							if (onJumpE != null)
								onJumpE();
							if (User.sInstance != null)
								User.sInstance.GetGameStats().IncrementJumps();
							
							PlayVoice(jumpSfx[Random.Range(0, jumpSfx.Length)]);
							mInputQueue.RemoveAt(0);
						}
						else if (mVelocityY > 0)
							mInputQueue.RemoveAt(0);
						break;
					case Direction.kDown:
						if (mMountType == MountType.kHeavy)
						{
							mInputQueue.RemoveAt(0);
						}
						else if (mMountType == MountType.kAiriel)
						{
							mInputQueue.RemoveAt(0);
						}
						else if (mRollTimeLeft == 0)
						{
							mWingTime = 0;
							mGravityMultiplier = 10;
							mController.height = rollCollideHeight;
							mController.center = rollCollideCenter;
							
							if (mMountType == MountType.kLight)
							{
								mAnimation.RollLightMount();
								mMounts[(int)mMountType].SendMessage("StartRoll");
							}
							else
								mAnimation.Roll();
							mIsRolling = true;	
							
							mRollTimeLeft = rollDuration;
							
							if (onRollE != null)
								onRollE();
							if (User.sInstance != null)
								User.sInstance.GetGameStats().IncrementRolls();
							
							PlayVoice(rollSfx[Random.Range(0, rollSfx.Length)]);
							mInputQueue.RemoveAt(0);
						}
						else if (mRollTimeLeft > rollDuration * 0.5f)
						{
							mInputQueue.RemoveAt(0);
						}
						break;
					case Direction.kLeft:
						
						// Any strafe ends a roll first; at the outer lane it becomes a bump,
						// unless flying.
						RollDone();
						
						if (mTargetX == -strafeDistance)
						{
							if (mMountType != MountType.kAiriel)
								Bump(0, 0, null, transform.position);
						}
						else
						{
							if (mMountType != MountType.kNone)
							{
								mMounts[(int)mMountType].SendMessage("StrafeLeft");
								if (mMountType == MountType.kLight)
								{
									mAnimation.MountLightStrafeLeft();
								}
							}
							else if (mController.isGrounded)
							{
								mAnimation.StrafeLeft();
							}
							else if (mAnimation.IsFalling() || !mAnimation.IsJump2())
							{
								transform.rotation = Quaternion.AngleAxis(23, Vector3.forward);
							}
							
							PlayVoice(strafeSfx[Random.Range(0, strafeSfx.Length)]);
							mTargetX -= strafeDistance;
						}
						mInputQueue.RemoveAt(0);
						
						break;
					case Direction.kRight:
						
						RollDone();
						
						if (mTargetX == strafeDistance)
						{
							if (mMountType != MountType.kAiriel)
								Bump(0, 0, null, transform.position);
						}
						else
						{
							if (mMountType != MountType.kNone)
							{
								mMounts[(int)mMountType].SendMessage("StrafeRight");
								if (mMountType == MountType.kLight)
								{
									mAnimation.MountLightStrafeRight();
								}
							}
							else if (mController.isGrounded)
							{
								mAnimation.StrafeRight();
							}
							else if (mAnimation.IsFalling() || !mAnimation.IsJump2())
							{
								transform.rotation = Quaternion.AngleAxis(-23, Vector3.forward);
							}
							
							PlayVoice(strafeSfx[Random.Range(0, strafeSfx.Length)]);
							mTargetX += strafeDistance;
						}
						mInputQueue.RemoveAt(0);
						break;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Forces a roll into the given x: input is cleared and swipes blocked for rollDuration, and
	/// the underground flag is set after 0.5 s until ExitUnderground clears it.
	/// </summary>
	public void RollUnderground(float x)
	{
		mPos = transform.position;
		mTargetX = mPos.x = x;
		transform.position = mPos;
		
		mGravityMultiplier = 10;
		mController.height = rollCollideHeight;
		mController.center = rollCollideCenter;
		
		if (mMountType == MountType.kLight)
		{
			mAnimation.RollLightMount();
			mMounts[(int)mMountType].SendMessage("StartRoll");
		}
		else if (mMountType != MountType.kHeavy)
			mAnimation.Roll();
		
		PlayVoice(rollSfx[Random.Range(0, rollSfx.Length)]);
		mRollTimeLeft = rollDuration;
		mIsForceRoll = true;
		Invoke("TurnOffForceRoll", rollDuration);
		mIsRolling = true;
		mInputQueue.Clear();
		Invoke("EnterUnderground", 0.5f);
	}
	
	void EnterUnderground()
	{
		mIsUnderground = true;
	}
	
	public void ExitUnderground()
	{
		mIsUnderground = false;
	}
	
	/// <summary>
	/// Horizontal travel is tested first, so with thresholds 40 and 30 a drag of (50, 40) counts as
	/// right.
	/// </summary>
	Direction GetSwipeDir(Vector2 inPos)
	{
			Direction dir = Direction.kInvalid;
		
			mPos = inPos - mTouchPos;
			if (mPos.x >= swipeMinDistanceX)
				dir = Direction.kRight;
			else if (mPos.x <= -swipeMinDistanceX)
				dir = Direction.kLeft;
			else if (mPos.y >= swipeMinDistanceY)
				dir = Direction.kUp;
			else if (mPos.y <= -swipeMinDistanceY)
				dir = Direction.kDown;
			
			return dir;
		
	}
	
	/// <summary>
	/// On release a movement under both thresholds is a tap and throws a grenade; a swipe is queued
	/// and handled at once; neither happens during a forced roll or flight.
	/// </summary>
	void OnTouchUp1(Vector2 inPos)
	{
		if (!mIsForceRoll && 
			mMountType != MountType.kAiriel)
		{
			Direction dir = GetSwipeDir(inPos);				
			if (dir == Direction.kInvalid)
			{
				Grenade();
			}
			else
			{
				mIsSwiping = true;
				mInputQueue.Add(dir);
				ProccessInput();
			}
		}
	}
	
	/// <summary>
	/// Subscribed only while enabled, so purchase callbacks reach OnItemCount only for an active
	/// controller.
	/// </summary>
	void OnDisable()
	{
		User.onItemCount -= OnItemCount;
	}
	
	void OnEnable()
	{
		User.onItemCount += OnItemCount;
	}	
	
	/// <summary>
	/// Tap handler that throws a grenade only while running, not swiping, not in a forced roll and
	/// not flying.
	/// </summary>
	void OnTouchUp(Vector2 inPos)
	{
		if (mIsRunning && !mIsForceRoll && !mIsSwiping && mMountType != MountType.kAiriel)
		{
			Grenade();
		}
	}

	public bool IsForceRoll()
	{
		return mIsForceRoll;
	}
	
	void TurnOffForceRoll()
	{
		mIsForceRoll = false;
	}
	
	/// <summary>
	/// Ends an active roll, which needs mIsRunning; a grounded player runs on, an airborne one
	/// plays Land on touchdown.
	/// </summary>
	void RollDone()
	{
		if (mIsRunning)
		{
		if (mIsRolling)
		{
			mPos = transform.position;
			// Raises the player by half the height gained so the collider's bottom stays put: from
			// a roll height of 1 to a standing height of 6 lifts 2.5 units.
			mPos.y += (mCollideHeight - mController.height) / 2;
			transform.position = mPos;
			mController.center = mColliderOffset;
			mController.height = mCollideHeight;
			if (mMountType != MountType.kNone)
			{
				if (mMountType == MountType.kLight)
				{
					mAnimation.MountAfterRoll();
					mMounts[(int)mMountType].SendMessage("StopRoll");
				}
			}
			else if (mController.isGrounded)
				mAnimation.RunAfterRoll();
			else
				mIsRunAfterRollLand = true;
			
			mIsForceRoll = false;
			mRollTimeLeft = 0;
			mIsStuckUnder = false;
			mIsRolling = false;
		}
		}
	}
	
	public bool IsMinSpecSystem()
	{
		return bMinSystemSpec;
	}
}
