/*
 * Flies a thrown projectile down the lanes and blows up enemies in its path. Awake clones the
 * explosion prefab, one per allowed victim, and picks speed, range and strafe bonus from the
 * weapon level. Throw places the item at the player, launches its rigidbody and raycasts ahead for
 * a first target in mCol. Update then animates the laser, enforces range and, when the item
 * reaches the target's front face, plays an explosion and looks for the next target. Cancel
 * freezes and hides it, and the rigidbody's kinematic flag is the shared state that marks it as
 * not in flight.
 */
using UnityEngine;
/**
* Handling grenade behavior.
*/
[AddComponentMenu("EndlessRunner/ErGrenade")]
public class ErGrenade : MonoBehaviour
{
	/// <summary>
	/// Lane to throw from: kLeft and kRight aim from 11 units to that side, kCenter straight ahead.
	/// </summary>
	public enum Dir {  
		kLeft,
		kRight,
		kCenter
	}
	/// <summary>
	/// Per-second growth of the laser's z scale while flying; Update wraps it back to 0 once it
	/// passes 1.
	/// </summary>
	public float lazerSpeed = 0.5f;
	public LineRenderer lazerLine;
	/// <summary>
	/// World z where Throw places the laser line.
	/// </summary>
	public float lazerStart;
	public GameObject explosion; ///< Reference to explosion effect.
	public Vector3 positionOffset; ///< Offset where the grenade should be placed.
	public AudioClip throwSound;
	
	public float throwSpeed = 20f; ///< How fast should itempush forward.
	/// <summary>
	/// Like maxDistances and playerStrafeSpeeds, indexed by weapon level in Awake; a level at or
	/// past the array length keeps the inspector value.
	/// </summary>
	public float[] throwSpeeds = new float[]{100f, 250, 500f};
	public float rotateSpeed = 3f; ///< How fast should we rotate item [wheel attached to motorbike].
	public float angle = -10f; ///< What angle should grenade travel relative to player.
	public float maxDistance = 0f; ///< Max distance the grenade can travel. Zero or less for infinite.
	public float[] maxDistances = new float[]{100f, 250f, 500f};
	public int maxVictims = 1; ///< Max enemies to hit.
	public float playerStrafeSpeed = 0f; ///< Player strafe speed bonus.
	public float[] playerStrafeSpeeds = new float[]{1.2f, 1.3f, 1.4f};
	public float minDistance = 10f; ///< Min distance before detecting colliders. [for massive vehicle].
	public Rigidbody[] fakeAmmo; ///< Fake ammos. [for shotgun effect]
	private bool mIsPaused;
	private ErWorldBender mWorldBend;
	private Vector3 mPos;
	private Vector3 mStartPos;
	public LayerMask layerMask = 0; ///< Layers that considered as enemy. [assigned automatically].
	public bool isCollideAll = false; ///< Does grenade collide with all objects. [for massive vehicle]
	public GameObject spreadAmmoLeft; ///< Left spread rocket. [for spread rocket].
	public GameObject spreadAmmoRight; ///< Right spread rocket. [for spread rocket].
	private Collider mCol;
	private GameObject player;
	private ErController playerController;
	private int mVictims;
	private GameObject[] extraExplosion;
	
	private void Awake()
	{
		// Kinematic means not in flight, so Update does nothing until Throw clears it.
		rigidbody.isKinematic = true;
		explosion = Instantiate(explosion) as GameObject;
		// The first victim uses explosion itself, so only maxVictims-1 clones are needed; victim
		// n, counting from 1, uses extraExplosion[n-1].
		extraExplosion = new GameObject[maxVictims-1];
		for (int i=0; i<maxVictims-1; i++) {
			extraExplosion[i] = Instantiate(explosion) as GameObject;
		}
		Cancel ();
		collider.enabled = false;
		mWorldBend = FindObjectOfType(typeof(ErWorldBender)) as ErWorldBender;
		player = GameObject.Find ("Igor");
		playerController = player.GetComponent<ErController>();
		int weaponId = User.sInstance ? User.sInstance.GetWeaponId() : 0;
		// With no User instance, level 1 is used, so the defaults give throwSpeed 250, maxDistance
		// 250 and strafe 1.3.
		int weaponLevel = User.sInstance ? User.sInstance.GetItemUpgrade("Weapon"+weaponId) : 1;
		if (throwSpeeds.Length > weaponLevel) {
			throwSpeed = throwSpeeds[weaponLevel];
		}
		if (maxDistances.Length > weaponLevel) {
			maxDistance = maxDistances[weaponLevel];
		}
		if (playerStrafeSpeeds.Length > weaponLevel) {
			playerStrafeSpeed = playerStrafeSpeeds[weaponLevel];
		}
		// The strafe bonus is written onto the player controller only when positive.
		if (playerStrafeSpeed > 0f) {
			playerController.strafeSpeedX = playerStrafeSpeed;
		}
	}

	void Update ()
	{
		if (!rigidbody.isKinematic && !mIsPaused) {
	
			if (lazerLine) {
				Vector3 vec = lazerLine.transform.localScale;
				vec.z += Time.deltaTime * lazerSpeed;
				// At lazerSpeed 0.5 the scale goes from 0 to 1 in 2 seconds, then restarts.
				if (vec.z > 1) vec.z = 0;
				lazerLine.transform.localScale = vec;
			}
	
	
			// Range is measured from mStartPos, which for side throws is the side lane's origin,
			// not the launch point.
			if (maxDistance > 0f && Vector3.Distance(transform.position, mStartPos) >= maxDistance) {
				Cancel();
				return;
			}
			if (rotateSpeed != 0f) {
				transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime); 
			}

			// Falling far below the track also ends the flight.
			if (transform.position.y <= -50f) {
				Cancel();
			}
		
			//show grendae only if * above * building.
			if (renderer && !renderer.enabled) {
				if (transform.position.z >= 3f) {
					renderer.enabled = true;
				}
			}
		
			//explode
			if (mCol != null) {
				// Fires once this item's front meets the target's front face: a target at z 50
				// with half-depth 2 and own half-depth 0.5 triggers at z 47.5, and the item is
				// pinned there so it does not pass through.
				if (transform.position.z >= mCol.transform.position.z - mCol.bounds.extents.z - collider.bounds.extents.z) {
					Vector3 vec = transform.position;
					vec.z = mCol.transform.position.z - mCol.bounds.extents.z - collider.bounds.extents.z;
					transform.position = vec;
					if (mVictims == 0) {
						explosion.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						mPos = transform.position;
						// x snaps to a lane, so 4 becomes 0, 7 becomes 11 and -8 becomes -11,
						// before the world bender adjusts the position.
						mPos.x = Mathf.Abs(mPos.x) <= 5.5f ? 0 : (mPos.x > 0 ? 11 : -11);
						explosion.transform.position = mWorldBend.GetPositionWithBend(mPos);
						explosion.SendMessage("Play", mCol);
					} else if (extraExplosion.Length > mVictims-1) {
						extraExplosion[mVictims-1].transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
						mPos = transform.position;
						mPos.x = Mathf.Abs(mPos.x) <= 5.5f ? 0 : (mPos.x > 0 ? 11 : -11);
						extraExplosion[mVictims-1].transform.position = mWorldBend.GetPositionWithBend(mPos);
						extraExplosion[mVictims-1].SendMessage("Play", mCol);
					}
					// Clearing mCol stops this block from firing again until a new target is
					// found.
					mCol = null;
					mVictims++;
					if (mVictims >= maxVictims) {
						Cancel();
					}
					else {
						RaycastHit hit;
						// The search is limited to the range still left before the maxDistance
						// cutoff.
						if (Physics.Raycast(transform.position, Vector3.forward, out hit, maxDistance-Vector3.Distance(transform.position, mStartPos), layerMask.value)) {
							mCol = hit.collider;
						}
					}
				}
			}
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		
		// Only a collide-all item gets its collider enabled, by Throw, so only it explodes on any
		// contact and ends its flight at once.
		if (isCollideAll) {
			explosion.transform.parent = ErChunkManager.sInstance.GetFarChunkHolder().transform;
			mPos = transform.position;
			// Snaps to the nearest lane, as Update does.
			mPos.x = Mathf.Abs(mPos.x) <= 5.5f ? 0 : (mPos.x > 0 ? 11 : -11);
			explosion.transform.position = mWorldBend.GetPositionWithBend(mPos);
			explosion.SendMessage("Play", collision.collider, SendMessageOptions.DontRequireReceiver);
			Cancel();
		}
	}
	///
	/// MonoBehaviour callback event handler.
	///

	private void OnEnable()
	{
		ErController.onPauseE += OnPause;
	}

	///
	/// MonoBehaviour callback event handler.
	///

	private void OnDisable()
	{
		ErController.onPauseE -= OnPause;
	}

	///
	/// Player has paused the game.
	///

	private void OnPause(bool isPause)
	{
		mIsPaused = isPause;
	}
	/// Put his item inside of the sky and disable it.
	public void Cancel()
	{
		rigidbody.isKinematic = true;
		if (renderer) {
			renderer.enabled = false;
		}
		if (fakeAmmo != null) {
			foreach (Rigidbody item in fakeAmmo) {
				item.transform.position = mStartPos;
				// Each fake round is briefly made non-kinematic so its velocities can be zeroed,
				// then frozen and hidden at mStartPos.
				item.isKinematic = false;
				item.rigidbody.velocity = Vector3.zero;
				item.rigidbody.angularVelocity = Vector3.zero;
				item.isKinematic = true;
				item.renderer.enabled = false;
			}
		}
		if (lazerLine) {
			// The laser is detached during flight and is reattached here, collapsed and disabled.
			lazerLine.transform.parent = this.transform;
			lazerLine.enabled = false;
			lazerLine.transform.localScale = Vector3.zero;
		}
	}

	/// Throw the item.
	public void Throw(Dir inDir = Dir.kCenter)
	{
		transform.position = player.transform.position + positionOffset;
		
		Vector3 vec;
		
		if (lazerLine) {
			lazerLine.enabled = true;
			// Unparented so it stays at lazerStart while the item flies on.
			lazerLine.transform.parent = null;
			vec = transform.position;
			vec.z = lazerStart;
			lazerLine.transform.position = vec;
			lazerLine.transform.localScale = Vector3.zero;
		}

		if (isCollideAll) {
			collider.enabled = true;
		}
		// Per-throw state is reset before any target is searched.
		mVictims = 0;
		mCol = null;
		rigidbody.isKinematic = false;
		if (renderer) {
			renderer.enabled = false;
		}
		if (throwSound) {
			So.und.playSound(throwSound);
		}
		// Throw speed is added to the player's run speed, so run speed 30 plus 250 gives 280.
		float throwVelocity = playerController.GetRunSpeed () + throwSpeed;
		
		vec = Vector3.zero;
		if (inDir == Dir.kCenter) {
			vec.z = 1f;
			mStartPos = transform.position;
			RaycastHit h;
			if (Physics.Raycast(transform.position, Vector3.forward, out h, maxDistance, layerMask.value)) {
				mCol = h.collider;
			}
		}
		else if (inDir == Dir.kLeft) {
			vec.z = 1f; vec.x = -0.5f;
			// mStartPos shifts one lane (11 units) left; a target found there makes the direction
			// point from the item straight at it, otherwise the unnormalized (-0.5, 0, 1) is used,
			// about 1.12 times the speed of a center throw.
			mStartPos = transform.position-(Vector3.right * 11f);
			RaycastHit h;
			if (Physics.Raycast(mStartPos, Vector3.forward, out h, maxDistance, layerMask.value)) {
				mCol = h.collider;
				vec = mCol.transform.position - transform.position;
				vec.Normalize();
			}
		} else {
			vec.z = 1f; vec.x = 0.5f;
			mStartPos = transform.position+(Vector3.right * 11f);
			RaycastHit h;
			if (Physics.Raycast(mStartPos, Vector3.forward, out h, maxDistance, layerMask.value)) {
				mCol = h.collider;
				vec = h.collider.transform.position - transform.position;
				vec.Normalize();
			}
		}
		// Spread rockets launch from this position as their own left and right throws.
		if (spreadAmmoLeft) {
			spreadAmmoLeft.transform.position = transform.position;
			spreadAmmoLeft.SendMessage("Throw", Dir.kLeft);
		}
		if (spreadAmmoRight) {
			spreadAmmoRight.transform.position = transform.position;
			spreadAmmoRight.SendMessage("Throw", Dir.kRight);
		}
		if (fakeAmmo!= null) {
			Vector3 fake = Vector3.forward;
			foreach (Rigidbody item in fakeAmmo) {
				item.transform.position = mStartPos;
				item.isKinematic = false;
				// Fake rounds get half the speed with a random sideways and slight upward spread.
				fake.x = Random.Range(-0.7f, 0.7f);
				fake.y = Random.Range(0.1f, 0.3f);
				item.velocity = fake * (throwVelocity/2);
				item.renderer.enabled = true;
			}
		}
		// Pitches the direction about x; the default -10 tilts it about 10 degrees upward before
		// it is scaled by throwVelocity.
		Quaternion rot = Quaternion.AngleAxis(angle, Vector3.right);
		vec = rot * vec;
		rigidbody.velocity = vec;
		rigidbody.velocity *= throwVelocity;
	}
}
