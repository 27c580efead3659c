using UnityEngine;

/*
 * Holder a piece of chunk. To make a bag, we need two holders
 */
[AddComponentMenu("EndlessRunner/ErChunkHolder")]
public class ErChunkHolder : MonoBehaviour {
	public ErChunkHolder other;

	private GameObject mChunk = null;
	private GameObject mAirChunk = null;
	private ErController mPlayerController = null;
	private float mLength;
	private bool mHasAirChunk = false;

	public float GetLength() {
		return mLength;
	}

	public void SetLength(float len) {
		mLength = len;
	}

	public void SetAirChunk(bool inIsAir) {
		mHasAirChunk = inIsAir;
	}

	private void OnEnable() {
		ErController.onMountE += this.OnMount;
	}
	
	private void OnDisable() {
		ErController.onMountE -= this.OnMount;
	}

	// Use this for initialization
	void Start() {
		mPlayerController = FindObjectOfType(typeof(ErController)) as ErController;
		if (ErChunkManager.sInstance) {
			// Only the nearer holder runs setup, so both holders get chunks exactly once and in
			// order.
			if (transform.position.z < other.transform.position.z) {
				// Force this holder to be at index one
				Vector3 pos = transform.position;
				// Chunks are built at the origin and then moved back to keep their local layout
				// consistent.
				transform.position = Vector3.zero;
				ErChunkManager.sInstance.NextChunk(gameObject, mPlayerController, true);
				transform.position = pos;
				
				// Setup the other holder
				pos = other.transform.position;
				other.transform.position = Vector3.zero;
				ErChunkManager.sInstance.NextChunk(other.gameObject, mPlayerController, true);
				other.transform.position = pos;
			}
		}
	}

	// Update is called once per frame
	void Update() {
		if (ErChunkManager.sInstance) {
			// A holder recycles once it is fully behind the player, more than its own length below
			// zero.
			if (transform.position.z < -mLength) {
				// We save the position of the chunk...
				Vector3 pos = transform.position;
				transform.position = Vector3.zero;
				
				//... make sure we have a valid position (like 0,0,0)...
				mHasAirChunk = false;
				ErChunkManager.sInstance.NextChunk(gameObject, mPlayerController, false);
				//... and restore the position (at the end of the world)
				pos.z = other.transform.position.z + other.mLength;
				transform.position = pos;
			}
		}
	}

	void OnMount(ErController.MountType inType, bool isMount) {
		if (isMount) {
			// Adds an air chunk only once per holder while mounted on an aerial mount.
			if ((inType == ErController.MountType.kAiriel) && !mHasAirChunk) {
				ErChunkManager.sInstance.CreateAirChunk(gameObject, mPlayerController, true);
			}
		}
	}
}
