/*
 * Moves the camera toward a target position and rotation chosen each LateUpdate from the player's
 * state: underground, flying, above the middle height, or on the ground. Every branch sets the x
 * target to the player's x. Each axis then eases toward the target at its own speed, scaled by
 * ErController.sTimeScale. Mode changes can raise the Y or Z speed for a few seconds, and
 * YTransDone restores both. Shake and SlightShake replace the smooth rotation with decaying random
 * jitter.
 */
using System;
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErFollowCamera")]
public class ErFollowCamera : MonoBehaviour
{
	public Transform lowAngle;
	public Transform highAngle;
	public float speedRot = 1f;
	public float speedX = 1f;
	public float speedY = 1f;
	public float speedZ = 1f;
	public float middle = 15f;
	public float shakePower = 0.3f;
	public float shakeDapen = 0.017f;
	public float slightShakePower = 0.3f;

	private ErController mPlayerController;
	private Vector3 mOrigPos;
	private Quaternion mOrigRot;
	private Quaternion mRot;
	private Quaternion mWorkRot = default(Quaternion);
	private Vector3 mPos;
	private Vector3 mWorkPos;

	private float mXSpeed;
	private float mYSpeed;
	private float mZSpeed;
	private bool mIsMiddle;
	private bool mIsFly;
	private float mShakePower;
	private bool mIsUnderGround;
	/// <summary>
	/// float.MinValue means no override; any other value pins the target height.
	/// </summary>
	private float mOverrideY = float.MinValue;

	private void Start()
	{
		mOrigPos = base.transform.position;
		mOrigRot = base.transform.rotation;
		mXSpeed = speedX;
		mYSpeed = speedY;
		mZSpeed = speedZ;
		mPos = mOrigPos;
		mPos.x = ErController.sInstance.transform.position.x;
		mRot = mOrigRot;
	}

	private void Shake(bool isunder = false)
	{
		// Jitter is applied around the current rotation. The underground flag set here clears only
		// once the player is neither force-rolling nor underground.
		mRot = base.transform.rotation;
		mShakePower = shakePower;
		if (isunder)
		{
			mIsUnderGround = isunder;
		}
	}

	private void SlightShake()
	{
		mRot = base.transform.rotation;
		mShakePower = slightShakePower;
	}

	private void UpAirCam()
	{
		mPos = highAngle.position;
		mRot = highAngle.rotation;
		mYSpeed = 1f;
		mZSpeed = 4f;
		// Y speed 1 and Z speed 4 hold for 6 seconds before YTransDone restores the inspector
		// speeds.
		Invoke("YTransDone", 6.0f);
	}

	public void SetOverrideY(float y = float.MinValue)
	{
		mOverrideY = y;
	}

	private void LateUpdate()
	{
		if (mIsUnderGround)
		{
			if (!ErController.sInstance.IsForceRoll() && !ErController.sInstance.GetIsUnderground())
			{
				mIsUnderGround = false;
			}
			// The stat and the faster Y move trigger on entering, because afterwards mPos.y equals
			// the low angle height.
			if (mPos.y != lowAngle.position.y)
			{
				mIsFly = false;
				mIsMiddle = false;
				mPos = lowAngle.position;
				mRot = lowAngle.rotation;
				if (User.sInstance != null)
				{
					User.sInstance.GetGameStats().IncrementUndergrounds();
				}
				mYSpeed = speedY * 2f;
				base.Invoke("YTransDone", 2f);
			}
			mPos.x = ErController.sInstance.transform.position.x;
		}
		else if (ErController.sInstance.GetIsFlying())
		{
			if (!mIsFly)
			{
				mIsFly = true;
				mIsMiddle = false;
				UpAirCam();
			}
			mPos.x = ErController.sInstance.transform.position.x;
		}
		else if (ErController.sInstance.transform.position.y > middle && !mIsFly)
		{
			if (!mIsMiddle)
			{
				mIsFly = false;
				mIsMiddle = true;
				// The height is raised once on entering this mode, and later frames keep it.
				mPos.y = mOrigPos.y + 10f;
				mRot = mOrigRot;
			}
			mPos.x = ErController.sInstance.transform.position.x;
		}
		else
		{
			if (mPos.y != mOrigPos.y)
			{
				mPos = mOrigPos;
				mRot = mOrigRot;
				// A return from flying or underground moves Y at double speed for 2 seconds; a
				// return from the middle height keeps normal speed.
				if (!mIsMiddle)
				{
					mYSpeed = speedY * 2f;
					base.Invoke("YTransDone", 2f);
				}
				mIsFly = false;
				mIsMiddle = false;
			}
			mPos.x = ErController.sInstance.transform.position.x;
		}

		if (mOverrideY != float.MinValue)
		{
			mPos.y = mOverrideY;
		}

		mWorkPos = base.transform.position;
		// Each axis closes a fraction of the gap per frame: with deltaTime 0.02, time scale 1 and
		// speed 1, that is 2% of the distance.
		mWorkPos.x = Mathf.Lerp(mWorkPos.x, mPos.x, Time.deltaTime * ErController.sTimeScale * mXSpeed);
		mWorkPos.y = Mathf.Lerp(mWorkPos.y, mPos.y, Time.deltaTime * ErController.sTimeScale * mYSpeed);
		mWorkPos.z = Mathf.Lerp(mWorkPos.z, mPos.z, Time.deltaTime * ErController.sTimeScale * mZSpeed);
		base.transform.position = mWorkPos;
		if (mShakePower > 0f)
		{
			mWorkRot.Set(mRot.x + UnityEngine.Random.Range(-mShakePower, mShakePower) * 0.2f, mRot.y + UnityEngine.Random.Range(-mShakePower, mShakePower) * 0.2f, mRot.z + UnityEngine.Random.Range(-mShakePower, mShakePower) * 0.2f, mRot.w + UnityEngine.Random.Range(-mShakePower, mShakePower) * 0.2f);
			base.transform.rotation = mWorkRot;
			// Power drops by shakeDapen each frame, so 0.3 with 0.017 lasts 18 frames before
			// smooth rotation resumes.
			mShakePower -= shakeDapen;
		}
		else
		{
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, mRot, Time.deltaTime * ErController.sTimeScale * speedRot);
		}
	}

	private void YTransDone()
	{
		mYSpeed = speedY;
		mZSpeed = speedZ;
	}
}
