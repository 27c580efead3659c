/*
 * Reacts to three kinds of hit (player, explosion, mount), each gated by its own flag. A hit plays
 * the flagged effects, picks mForce from the matching force field and passes to OnHit. OnHit plays
 * sfx and records stats. It then removes the part, sends Hit, or releases the rigidbody and knocks
 * it away on the Broken layer. OnCreate undoes the layer, collider and heavy-mount changes, and
 * OnDestroy clears the body's motion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErDestructable")]
public class ErDestructable : MonoBehaviour
{
	public bool isBallPop;
	public bool isBloody;
	public bool isLittleBloody;
	public bool isClownBloody;
	public bool isShakeOnExplode;
	public bool isDestroyOnExplode;
	public bool isDestroyOnPlayerHit;
	public bool isDestroyOnMountHit;
	public bool blocksHeavyMount;
	public bool blocksLightMount = true;
	public bool blocksArielMount = true;
	public bool isBreakOnExplode;
	public bool isBreakOnMountHit;
	public bool isBreakOnPlayerHit;
	public AudioClip sfx;
	public float explodeForce;
	public float playerForce;
	public float mountForce;
	public Vector3 overrideForceDir = Vector3.zero;
	public float randomRotation = 1f;
	public string[] brokenParts;
	public float[] forceXPerPart;
	public bool dontDestroy;
	public List<int> brokenPartId;
	private float mForce;
	private bool mIsBull;
	private int mOrigLayer;
	private int mBrokenLayer;
	public bool forceBrokenLayer = true;
	private Vector3 mWorkVec = new Vector3(1f, 1f, 2f);

	private void Awake()
	{
		// The body is kept kinematic so it stays put until OnHit releases it or an explosion
		// shakes it.
		if (base.rigidbody)
		{
			base.rigidbody.isKinematic = true;
		}

		if (forceBrokenLayer)
		{
			// mOrigLayer is recorded only when forceBrokenLayer is set, and OnCreate and OnHit use
			// both layers only under that same flag.
			mBrokenLayer = LayerMask.NameToLayer("Broken");
			mOrigLayer = gameObject.layer;
		}
	}

	/// <summary>
	/// Restores the original layer on this object and its direct children, re-enables the
	/// collider the explosion path turns off and forgets a heavy-mount hit.
	/// </summary>
	private void OnCreate(float inTime)
	{
		// Clearing the heavy-mount mark stops the next hit from counting toward bull stats.
		mIsBull = false;
		if (forceBrokenLayer)
		{
			base.gameObject.layer = mOrigLayer;
			foreach (Transform transform in base.gameObject.transform)
			{
				transform.gameObject.layer = mOrigLayer;
			}
		}
		if (base.collider != null)
		{
			base.collider.enabled = true;
		}
	}

	private void OnDestroy()
	{
		if (base.rigidbody)
		{
			// Motion is cleared and the body is made kinematic again, matching the state Awake
			// sets.
			base.rigidbody.isKinematic = false;
			base.rigidbody.velocity = Vector3.zero;
			base.rigidbody.angularVelocity = Vector3.zero;
			base.rigidbody.isKinematic = true;
		}
	}

	public void OnPlayerHit(Vector3 hitPos)
	{
		if (this.isDestroyOnPlayerHit)
		{
			if (this.isBallPop)
			{
				ErController.sInstance.BallPopVfx(base.transform.position);
			}
			if (this.isBloody)
			{
				ErController.sInstance.BloodVfx(base.transform.position);
			}
			if (this.isLittleBloody)
			{
				ErController.sInstance.LittleBloodVfx(base.transform.position);
			}
			if (this.isClownBloody)
			{
				ErController.sInstance.ClownBloodVfx(base.transform.position);
			}
			this.mForce = this.playerForce;
			this.OnHit(this.isBreakOnPlayerHit, hitPos);
		}
	}

	public void OnExplode(Vector3 hitPos, float force, float radius)
	{
		if (this.isDestroyOnExplode)
		{
			if (this.isBallPop)
			{
				ErController.sInstance.BallPopVfx(base.transform.position);
			}
			if (this.isBloody)
			{
				ErController.sInstance.BloodVfx(base.transform.position);
			}
			if (this.isLittleBloody)
			{
				ErController.sInstance.LittleBloodVfx(base.transform.position);
			}
			if (this.isClownBloody)
			{
				ErController.sInstance.ClownBloodVfx(base.transform.position);
			}
			base.gameObject.SendMessage("Exploded", SendMessageOptions.DontRequireReceiver);
			// Explosion force scales with the caller's force: explodeForce 2 and force 100 give
			// 200.
			this.mForce = this.explodeForce * force;
			if (base.tag == "insect" && User.sInstance != null)
			{
				User.sInstance.GetGameStats().IncrementInsects();
			}
			if (base.collider != null)
			{
				// With the collider off, a later explosion's overlap pass skips this object;
				// OnCreate turns it back on.
				base.collider.enabled = false;
			}
			this.OnHit(this.isBreakOnExplode, hitPos);
		}
		else if (this.isShakeOnExplode && base.rigidbody.isKinematic)
		{
			// Objects that are not destroyed only get a one-time push. Int Random.Range(-1, 1)
			// returns -1 or 0, so the x force is -8000 or 0 while y and z get 8000. The kinematic
			// check prevents repeats.
			base.rigidbody.isKinematic = false;
			base.rigidbody.AddForce(new Vector3((float)UnityEngine.Random.Range(-1, 1), 1f, 1f) * 8000f);
			base.rigidbody.AddTorque(new Vector3((float)UnityEngine.Random.Range(-1, 1), 1f, 1f) * 2000f);
		}
	}

	public void OnMountHit(Vector3 hitPos, ErController.MountType mountType)
	{
		if (this.isDestroyOnMountHit)
		{
			if (this.isBallPop)
			{
				ErController.sInstance.BallPopVfx(base.transform.position);
			}
			if (this.isBloody)
			{
				ErController.sInstance.BloodVfx(base.transform.position);
			}
			if (this.isLittleBloody)
			{
				ErController.sInstance.LittleBloodVfx(base.transform.position);
			}
			if (this.isClownBloody)
			{
				ErController.sInstance.ClownBloodVfx(base.transform.position);
			}
			if (mountType == ErController.MountType.kHeavy)
			{
				// The heavy-mount mark persists until OnCreate, so any later hit also counts
				// toward bull stats.
				this.mIsBull = true;
			}
			base.gameObject.SendMessage("MountHit", mountType, SendMessageOptions.DontRequireReceiver);
			this.mForce = this.mountForce;
			if (base.tag == "insect" && User.sInstance != null)
			{
				User.sInstance.GetGameStats().IncrementInsects();
			}
			// An object that blocks this mount type knocks the player off that mount.
			if ((mountType == ErController.MountType.kHeavy && this.blocksHeavyMount) || (mountType == ErController.MountType.kLight && this.blocksLightMount) || (mountType == ErController.MountType.kAiriel && this.blocksArielMount))
			{
				ErController.sInstance.SetMount(false, mountType, 0f, true);
			}
			OnHit(this.isBreakOnMountHit, hitPos);
		}
	}

	/// <summary>
	/// Shared end of all three hit paths. The outcome is chosen from mForce first, then isBreak.
	/// </summary>
	private void OnHit(bool isBreak, Vector3 hitPos)
	{
		if (this.sfx)
		{
			So.und.playSound(this.sfx);
		}
		if (User.sInstance != null)
		{
			if (this.mIsBull)
			{
				User.sInstance.GetGameStats().IncrementBullDestroyed();
			}
			if (base.tag != "Untagged")
			{
				if (base.tag == "barrel")
				{
					User.sInstance.GetGameStats().IncrementBarrels();
				}
				else if (base.tag == "jug" && this.mIsBull)
				{
					User.sInstance.GetGameStats().IncrementBullJugs();
				}
			}
		}

		// Zero force means no physics: the part is removed, or with dontDestroy it receives a Hit
		// message and stays.
		if (this.mForce == 0f)
		{
			if (!this.dontDestroy)
				ErChunkManager.sInstance.RemovePart(base.gameObject);
			else base.gameObject.SendMessage("Hit", SendMessageOptions.DontRequireReceiver);
		}
		else if (isBreak)
		{
			// Breaking removes the part only when brokenParts is non-empty; otherwise only the
			// sound and stats take effect.
			if (this.brokenParts != null && this.brokenParts.Length != 0)
			{
				ErChunkManager.sInstance.RemovePart(base.gameObject);
			}
		}
		else
		{
			if (forceBrokenLayer)
			{
				// The object and its direct children move to the Broken layer before the body is
				// released.
				base.gameObject.layer = mBrokenLayer;
				foreach (Transform transform in base.gameObject.transform)
				{
					transform.gameObject.layer = mBrokenLayer;
				}
			}
			base.rigidbody.isKinematic = false;
			if (this.overrideForceDir != Vector3.zero)
			{
				base.rigidbody.AddForce(this.overrideForceDir * this.mForce);
			}
			else
			{
				// The push points away from x 0, with a coin flip at exactly 0. At x -3 and force
				// 500, mWorkVec (-1, 1, 2) gives a force of (-500, 500, 1000).
				if (base.transform.position.x == 0f)
				{
					if (UnityEngine.Random.value > 0.5f)
					{
						this.mWorkVec.x = 1f;
					}
					else
					{
						this.mWorkVec.x = -1f;
					}
				}
				else if (base.transform.position.x > 0f)
				{
					this.mWorkVec.x = 1f;
				}
				else
				{
					this.mWorkVec.x = -1f;
				}
				base.rigidbody.AddForce(this.mWorkVec * this.mForce);
				// Torque has a random axis and a magnitude equal to the force.
				base.rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * this.mForce);
			}
		}
	}
}
