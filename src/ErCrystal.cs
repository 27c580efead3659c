/*
 * Handles a collectible that spins in place, homes in on the player once inside the attract
 * distance, and is collected when close enough. Update does nothing beyond z 240. Otherwise it
 * first tests for pickup, then either steers a tracking crystal toward ErController.sInstance or
 * decides whether to start tracking. Collection updates User stats, plays the sound, raises
 * onCollectedE and hands the object to ErChunkManager.RemovePart.
 */
using System;
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErCrystal")]
public class ErCrystal : MonoBehaviour
{
	public delegate void CollectedHandler();

	public AudioClip sound;
	public int amount = 1;
	public float radius = 2f;
	public float accel = 30f;
	public float rotateSpeed = 0.05f;
	public bool isCrown;
	private Vector3 mDir = Vector3.zero;
	private float mSpeed;
	private bool mIsTracking;
	private float mAngleY;
	private float mRadiusSqrd;
	public static event ErCrystal.CollectedHandler onCollectedE;

	private void Start()
	{
		if (this.rotateSpeed != 0f && base.gameObject.GetComponent<ErMover>() == null)
		{
			// Yaw comes from depth, so neighbouring crystals face different ways: at z 30 the yaw
			// is 120 degrees.
			base.transform.rotation = Quaternion.Euler(0f, base.transform.position.z * 4f, 0f);
		}
		// Cached only here, so later changes to radius do not affect the pickup test.
		this.mRadiusSqrd = this.radius * this.radius;
	}

	private void OnDestroy()
	{
		this.mIsTracking = false;
	}

	private void OnCreate(float inTime)
	{
		// Clears tracking and re-applies the depth-based yaw; mSpeed is reset when tracking next
		// starts.
		this.mIsTracking = false;
		if (this.rotateSpeed != 0f && base.gameObject.GetComponent<ErMover>() == null)
		{
			base.transform.rotation = Quaternion.Euler(0f, base.transform.position.z * 4f, 0f);
		}
	}

	private void Update()
	{
		if (base.transform.position.z > 240)
			return;

		ErController sInstance = ErController.sInstance;
		if (base.transform.position.z <= this.radius)
		{
			this.mDir = sInstance.transform.position - base.transform.position;
			if (this.mDir.sqrMagnitude <= this.mRadiusSqrd)
			{
				// The gem count is truncated to int: amount 1 with a multiplier of 2.5 gives 2.
				int num = (int)((float)this.amount * sInstance.GetGemMultiplier());
				if (User.sInstance != null)
				{
					// An amount of 1 counts as a crystal and any other amount as a ruby; exactly
					// 30 also counts a hexa coin.
					if (this.amount == 1)
					{
						sInstance.CoinVfx();
						User.sInstance.GetGameStats().IncrementCrystals(1);
					}
					else
					{
						sInstance.CrownVfx();
						User.sInstance.GetGameStats().IncrementRubies(1);
						if ((float)this.amount == 30f)
						{
							User.sInstance.GetGameStats().IncrementHexaCoins();
						}
					}
					User.sInstance.GetGameStats().IncrementGems(num);
				}
				if (this.sound)
				{
					So.und.playSound(this.sound);
				}
				if (ErCrystal.onCollectedE != null)
				{
					ErCrystal.onCollectedE.Invoke();
				}
				ErChunkManager.sInstance.RemovePart(base.gameObject);
				return;
			}
		}
		if (this.mIsTracking)
		{
			this.mDir = sInstance.transform.position - base.transform.position;
			this.mDir.Normalize();
			float runSpeed = sInstance.GetRunSpeed();
			// Speed grows every frame in proportion to run speed, so a tracking crystal keeps
			// accelerating until it is picked up.
			this.mSpeed += this.accel * runSpeed * (Time.deltaTime * ErController.sTimeScale);
			base.transform.position += this.mDir * this.mSpeed * (Time.deltaTime * ErController.sTimeScale);
		}
		else
		{
			// Tracking may start only when player and crystal share a height band: both at or
			// above ceiling, both at or above -2 while the player is below ceiling, or both below
			// -2.
			bool flag = false;
			if (sInstance.transform.position.y >= sInstance.ceiling)
			{
				if (base.transform.position.y >= sInstance.ceiling)
				{
					flag = true;
				}
			}
			else if (sInstance.transform.position.y >= -2f)
			{
				if (base.transform.position.y >= -2f)
				{
					flag = true;
				}
			}
			else if (base.transform.position.y < -2f)
			{
				flag = true;
			}
			if (flag)
			{
				float gemAttractZ = sInstance.GetGemAttractZ();
				base.transform.Rotate(Vector3.up, this.rotateSpeed);
				// Crowns never home in, and a zero attract distance disables homing.
				if (!this.isCrown && gemAttractZ > 0f && base.transform.position.z <= gemAttractZ)
				{
					this.mIsTracking = true;
					this.mSpeed = 0f;
				}
			}
		}
	}
}
