/*
 * Drives the player character's legacy Animation component from gameplay calls. Each public action
 * (jump, roll, strafe, bump, mount, crash) cross-fades to its clip and often queues a follow-up
 * loop to return to. mCurrentRun remembers which run loop, plain or dazed, landing, rolling and
 * Run go back to. The bump methods set it to dazed and NormalRun restores the plain one.
 * mIsCrashed is set by Crash and cleared only by Restart, and it blocks the methods that would
 * resume running. Update plays an occasional head-turn glance while running; most actions clear
 * mLookbackAnim so the end of an interrupted glance does not replace their clip.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/Private/ErAnimation")]
public class ErAnimation : MonoBehaviour
{
	/// <summary>
	/// Selects which additive arm layer Throw enables; kCenter shares the right-hand layer.
	/// </summary>
	public enum Throwdir
	{
		kLeft,
		kRight,
		kCenter,
	}

	public AudioClip[] voxLookback;
    public AnimationClip run;
    public AnimationClip runHeadTurnL;
    public AnimationClip runHeadTurnR;
    public AnimationClip runDazed;
    public AnimationClip runDazedRecovery;
    public AnimationClip jumpPose;
    public AnimationClip jump2Pose;
    public AnimationClip falling;
    public AnimationClip rollStart;
    public AnimationClip rolling;
    public AnimationClip rollEnd;
    public AnimationClip strafeLeft;
    public AnimationClip strafeRight;
    public AnimationClip crashStart;
    public AnimationClip crashEnd;
    public AnimationClip bumpL;
    public AnimationClip bumpR;

    public AnimationClip mountLight;
    public AnimationClip mountLightStart;

    public AnimationClip mountHeavy;
    public AnimationClip mountHeavyStart;

    public AnimationClip mountLightJump;
    public AnimationClip mountLightStrafeLeft;
    public AnimationClip mountLightStrafeRight;
    public AnimationClip mountLightCrash;
    public AnimationClip fly;

    public AnimationClip bumpCrash;

    public AnimationClip rollMountStart;
    public AnimationClip rollingMount;
    public AnimationClip rollMountEnd;

	/// <summary>
	/// Seconds of running between head-turn glances; Restart and each glance reload the countdown
	/// from this value.
	/// </summary>
	public float lookbackSeconds = 10f;

    public float jumpPoseBlend;

    public float fallBlend;
    public float landToRunBlend;

    public float rollStartBlend;
    public float rollingBlend;
    public float rollEndBlend;
    public float rollToRunBlend;

    public float strafeLeftBlend;
    public float strafeRightBlend;
    public float strafeToRunBlend;

    public float bumpBlend;
    public float bumpToRunBlend;

    public float crashStartBlend;
    public float crashEndBlend;

    public float mountStartBlend;

    public float flyBlend;

    public AnimationClip leftThrowMixAnimation;
    public AnimationClip rightThrowMixAnimation;
    public Transform leftThrowMixTransform;
    public Transform rightThrowMixTransform;

    /// <summary>
    /// Cached states of the throw clips, set up by Restart. They stay null if the clip or its
    /// mixing transform is unassigned, and Throw and StopThrow then skip them.
    /// </summary>
    AnimationState mLThrowMixAnimation;
    AnimationState mRThrowMixAnimation;

    /// <summary>
    /// Run loop to resume after landing, rolling or Run: run normally, runDazed from a bump until
    /// NormalRun.
    /// </summary>
    AnimationClip mCurrentRun;

    float mLookbackTime;
    /// <summary>
    /// Glance clip currently playing; while it is non-null, Update waits for it to finish instead
    /// of counting down.
    /// </summary>
    AnimationClip mLookbackAnim;

    bool mIsCrashed;

    void Awake()
    {
        // Set here so Land and Run have a clip even before any bump or NormalRun call.
        mCurrentRun = run;
    }

    void Start()
    {
        Restart();
    }

    public void Restart()
    {
        if(leftThrowMixAnimation && leftThrowMixTransform)
        {
            // Layer 10 puts the throw above the base clips, and additive blending adds its motion
            // on top of whatever plays. The mixing transform limits it to that bone and its
            // children. It starts disabled so only Throw shows it.
            mLThrowMixAnimation                 = animation[leftThrowMixAnimation.name];
            mLThrowMixAnimation.wrapMode        = WrapMode.Loop;
            mLThrowMixAnimation.weight          = 1.0f;
            mLThrowMixAnimation.layer           = 10;
            mLThrowMixAnimation.blendMode       = AnimationBlendMode.Additive;
            mLThrowMixAnimation.AddMixingTransform(leftThrowMixTransform);
            mLThrowMixAnimation.enabled         = false;
        }

        if(rightThrowMixAnimation && rightThrowMixTransform)
        {
            mRThrowMixAnimation                 = animation[rightThrowMixAnimation.name];
            mRThrowMixAnimation.wrapMode        = WrapMode.Loop;
            mRThrowMixAnimation.weight          = 1.0f;
            mRThrowMixAnimation.layer           = 10;
            mRThrowMixAnimation.blendMode       = AnimationBlendMode.Additive;
            mRThrowMixAnimation.AddMixingTransform(rightThrowMixTransform);
            mRThrowMixAnimation.enabled         = false;
        }

        // Clears the crash lock so the running methods take effect again.
        mIsCrashed  = false;

		mLookbackTime = lookbackSeconds;
    }

    void Update()
    {
        if(!mIsCrashed)
        {
            if (runHeadTurnL && runHeadTurnR)
            {   
                if (mLookbackAnim != null)
                {
                    // Once the glance clip stops, return to the current run loop and resume the
                    // countdown.
                    if (!animation.IsPlaying(mLookbackAnim.name))
                    {
                        animation.Play( mCurrentRun.name );
                        mLookbackAnim = null;
                    }
                }
                else
                {
                    mLookbackTime -= Time.deltaTime;
                    // The glance only starts at the start of a loop of the plain run clip (its
                    // rising time wrapped past a loop end this frame), so a due glance can wait; it
                    // never fires while dazed.
                    if (mLookbackTime <= 0f && animation.IsPlaying(run.name) && Mathf.Repeat(animation[run.name].time, run.length) < Time.deltaTime)
                    {
                        // Random.Range with ints excludes 100, so 51 to 99 (49 of the 100 values)
                        // pick the left turn and 0 to 50 the right.
                        mLookbackAnim = ( Random.Range(0,100) > 50 ) ? runHeadTurnL : runHeadTurnR;
                        animation.Play( mLookbackAnim.name );
                        // The voice line is optional; an empty or unassigned array plays nothing.
                        if (voxLookback != null && voxLookback.Length > 0)
							ErController.PlayVoice(voxLookback[ Random.Range(0, voxLookback.Length) ], true);
                        mLookbackTime = lookbackSeconds;
                    }
                }
            }
        }
    }

    public void Throw( Throwdir dir )
    {
        // Clearing any active layer and any pending StopThrow lets a new throw replace the old one
        // and still run its full 0.3 seconds.
        StopThrow();
        CancelInvoke("StopThrow");

        if(dir == Throwdir.kCenter)
        {
            if(mRThrowMixAnimation)
            {
                mRThrowMixAnimation.enabled = true;
            }
        }
        else if(dir == Throwdir.kLeft)
        {
            if(mLThrowMixAnimation)
            {
                mLThrowMixAnimation.enabled = true;
            }
        }
        else if(dir == Throwdir.kRight)
        {   
            if(mRThrowMixAnimation)
            {
                mRThrowMixAnimation.enabled = true;
            }
        }

        // The arm layer loops, so this timed StopThrow is what ends it.
        Invoke("StopThrow", 0.3f);
    }

    public void NormalRun()
    {
        if (!mIsCrashed)
        {
            // Leaving the dazed loop plays the recovery clip before plain running. When the plain
            // run is already current, only mCurrentRun is set and no clip is restarted.
            if (mCurrentRun == runDazed)
            {
                animation.CrossFade(runDazedRecovery.name, 0.1f);
                animation.CrossFadeQueued(run.name, 0.1f);
            }
            mCurrentRun = run;
        }
    }

    void OnPause( bool isPause )
    {
        // Disabling the component halts every clip in place; re-enabling resumes them.
        animation.enabled = !isPause;
    }

    void StopThrow()
    {
        if(mRThrowMixAnimation != null)
        {
            mRThrowMixAnimation.enabled = false;
        }
    
        if(mLThrowMixAnimation != null)
        {
            mLThrowMixAnimation.enabled = false;
        }
    }

    public void Bump()
    {
        // Goes straight into the dazed loop, whereas BumpLeft and BumpRight play a side-hit clip
        // first and queue the dazed loop after it.
        mLookbackAnim = null;
        animation.CrossFade(runDazed.name, bumpBlend);
        mCurrentRun = runDazed;
    }


    public void BumpLeft()
    {
        mLookbackAnim = null;
        animation.CrossFade(bumpL.name, bumpBlend);
        mCurrentRun = runDazed;
        animation.CrossFadeQueued(runDazed.name, bumpToRunBlend);
    }

    public void BumpRight()
    {
        mLookbackAnim = null;
        animation.CrossFade(bumpR.name, bumpBlend);
        mCurrentRun = runDazed;
        animation.CrossFadeQueued(runDazed.name, bumpToRunBlend);
    }

    public void MountLight()
    {
        mLookbackAnim = null;
        // The start clip plays once, then the mount loop is queued; mCurrentRun is not changed by
        // mounting.
        animation.CrossFade(mountLightStart.name, mountStartBlend);
        animation.CrossFadeQueued(mountLight.name, mountStartBlend);
    }

    public void MountLightJump()
    {
        mLookbackAnim = null;
        animation.CrossFade(mountLightJump.name, jumpPoseBlend);
    }

    public void MountLightLand()
    {
        mLookbackAnim = null;
        // Returns to the mount loop rather than mCurrentRun, reusing the jump blend time.
        animation.CrossFade(mountLight.name, jumpPoseBlend);
    }

    public void MountLightStrafeLeft()
    {
        mLookbackAnim = null;
        animation.CrossFade(mountLightStrafeLeft.name, strafeLeftBlend);
        animation.CrossFadeQueued(mountLight.name, strafeToRunBlend);
    }

    public void MountLightStrafeRight()
    {
        mLookbackAnim = null;
        animation.CrossFade(mountLightStrafeRight.name, strafeRightBlend);
        animation.CrossFadeQueued(mountLight.name, strafeToRunBlend);
    }

    public void MountLightCrash()
    {
        mLookbackAnim = null;
        animation.CrossFade(mountLightCrash.name, crashStartBlend);
    }

    public void MountHeavy()
    {
        mLookbackAnim = null;
        animation.CrossFade(mountHeavyStart.name, mountStartBlend);
        animation.CrossFadeQueued(mountHeavy.name, mountStartBlend);
    }

    public void Fly()
    {
        mLookbackAnim = null;
        animation.CrossFade(fly.name, flyBlend);
    }

    public void Crash()
    {
        // Setting the flag makes NormalRun, Land, Run, RunAfterRoll and both strafes do nothing
        // until Restart.
        mIsCrashed      = true;
        mLookbackAnim   = null;
        animation.CrossFade(crashStart.name, crashStartBlend);
    }

    public void BumpCrash()
    {
        mLookbackAnim   = null;
        // Unlike Crash, this leaves mIsCrashed unchanged, so running methods still take effect
        // afterwards; CrashEnd likewise does not touch it.
        animation.CrossFade(bumpCrash.name, crashStartBlend);
    }

    public void CrashEnd()
    {
        mLookbackAnim   = null;
        animation.CrossFade(crashEnd.name, crashEndBlend);
    }

    public bool IsFalling()
    {
        // Reports from the clip state rather than from physics, so it is true only while the
        // falling clip is playing.
        return animation.IsPlaying( falling.name );
    }

    public bool IsJump2()
    {
        return animation.IsPlaying( jump2Pose.name );
    }

    public void Fall()
    {
        mLookbackAnim   = null;
        animation.CrossFade(falling.name, fallBlend);
    }

    public void Land()
    {
        if (!mIsCrashed)
        {
            mLookbackAnim   = null;
            // Landing resumes mCurrentRun, so a dazed runner lands back into the dazed loop.
            animation.CrossFade(mCurrentRun.name, landToRunBlend);
        }
    }

    public void Jump()
    {
        mLookbackAnim   = null;
        animation.CrossFade(jumpPose.name, jumpPoseBlend);
    }

    public void Jump2()
    {
        mLookbackAnim   = null;
        animation.CrossFade(jump2Pose.name, jumpPoseBlend);
    }

    public void Roll()
    {
        mLookbackAnim   = null;
        animation.CrossFade(rollStart.name, rollStartBlend);
        // rolling is queued to loop after the start clip until RunAfterRoll or MountAfterRoll ends
        // it.
        animation.CrossFadeQueued(rolling.name,rollingBlend);
    }

    public void RollLightMount()
    {
        mLookbackAnim   = null;
        animation.CrossFade(rollMountStart.name, rollStartBlend);
        animation.CrossFadeQueued(rollingMount.name, rollingBlend);
    }

    public void MountAfterRoll()
    {
        mLookbackAnim   = null;
        animation.CrossFade(rollMountEnd.name, rollEndBlend);
        animation.CrossFadeQueued(mountLight.name, mountStartBlend);
    }

    public void Run()
    {
        if (!mIsCrashed)
        {
            mLookbackAnim = null;
            // Play has no blend, so the run loop starts immediately.
            animation.Play(mCurrentRun.name);
        }
    }

    public void RunAfterRoll()
    {
        if (!mIsCrashed)
        {
            mLookbackAnim = null;
            animation.CrossFade(rollEnd.name, rollEndBlend);
            // The end clip plays once before the current run loop is queued.
            animation.CrossFadeQueued(mCurrentRun.name, rollToRunBlend);
        }
    }

    public void StrafeLeft()
    {
        if(!mIsCrashed)
        {
            mLookbackAnim   = null;
            mLookbackAnim   = null;
            animation.CrossFade(strafeLeft.name, strafeLeftBlend);
            // Strafes queue the plain run clip, not mCurrentRun, and leave mCurrentRun itself
            // unchanged.
            animation.CrossFadeQueued(run.name, strafeToRunBlend);
        }
    }

    public void StrafeRight()
    {
        if(!mIsCrashed)
        {
            mLookbackAnim   = null;
            animation.CrossFade(strafeRight.name, strafeRightBlend);
            animation.CrossFadeQueued(run.name, strafeToRunBlend);
        }
    }
}
