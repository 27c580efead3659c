/*
 * A spinning pickup that tells the player controller to attract gems for a time set by the user's
 * upgrade level, then hands itself back to the chunk manager. It is also removed once the player
 * is more than five units past it on z.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/PowerUps/ErGemGravity")]
public class ErGemGravity : MonoBehaviour {
	/// <summary>
	/// Seconds of attraction, indexed by the Gem Gravity upgrade level: level 0 gives 10 and level
	/// 5 gives 22.5.
	/// </summary>
	public float[] duration = { 10.0f, 12.5f, 15.0f, 17.5f, 20.0f, 22.5f };
    public float attractZ = 100.0f;
    public float rotateSpeed = 3.0f;
    public AudioClip sound = null;
	private ErController mPlayer;

    // Use this for initialization
    void Start() {
        Collider col = GetComponent<Collider>();
        if (col) {
            col.isTrigger = true;
        }
        mPlayer = FindObjectOfType(typeof(ErController)) as ErController;
    }

    void OnCreate(float inTime) {
        // Looks the player up again by object name whenever the chunk manager spawns this part.
        mPlayer = GameObject.Find("Igor").GetComponent<ErController>();
    }

    void OnDestroy() {
        gameObject.SetActive(false);
        transform.parent = null;
    }

    // Update is called once per frame
    void Update() {
        if (rotateSpeed != 0) transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime);
        if (mPlayer.transform.position.z > transform.position.z + 5.0f) {
            ErChunkManager.sInstance.RemovePart(gameObject);
        }
    }

    void OnTriggerEnter(Collider col) {
        if (col.tag == "Player") {
            User user = User.sInstance;
            // Used only when no user exists, so there is no upgrade level to index with.
            float duration = 10.0f;
            if (user) {
                duration = this.duration[user.GetItemUpgrade("Gem Gravity")];
                User.sInstance.GetGameStats().IncremementGravityGemPickup();
            }
			mPlayer.SetGemAttractZ(attractZ, duration);
			if (sound) So.und.playSound(sound);
			ErChunkManager.sInstance.RemovePart(gameObject);
        }
    }
}
