/*
 * A spinning pickup that adds a fixed number of grenades to the user's run ammo when the player
 * touches it. It plays a sound, shows a short-lived notification, triggers the controller's refill
 * effect and counts the pickup in the game stats. OnCreate and OnDestroy switch it on and off, so
 * it only spins and checks whether the player has passed it while placed.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////////////
///
/// Collectible: Grenade refill
///
/////////////////////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("EndlessRunner/PowerUps/ErGrenadeRefill")]
public class ErGrenadeRefill : MonoBehaviour {
    public int count = 5;
    public float rotateSpeed = 3.0f;
    public GameObject visualNotification = null;
    public AudioClip sound = null;
    /// <summary>
    /// While false, Update does nothing, so an idle pooled copy neither rotates nor removes itself.
    /// </summary>
    private bool isActive = false;

    // Use this for initialization
    void Start() {
        Collider col = GetComponent<Collider>();
        if (!col) {
            return;
        }
        col.isTrigger = true;
    }

    void OnCreate(float inTime) {
        isActive = true;
    }

    void OnDestroy() {
        isActive = false;
    }

    // Update is called once per frame
    void Update () {
		if (isActive) {
			if (rotateSpeed != 0) transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime);
            // Removal happens 20 units behind the player; for example, a pickup at z 100 goes once
            // the player passes z 120.
            if (ErController.sInstance.transform.position.z > transform.position.z + 20.0f) {
                ErChunkManager.sInstance.RemovePart(gameObject);
            }
		}
	}
	
	void OnTriggerEnter(Collider col) {
		if (col.tag == "Player") {
            if (User.sInstance != null) {
                // With the default count, each pickup adds 5 to the ammo.
                User.sInstance.runAmmo += count;
            }

            if (sound) So.und.playSound(sound);

            if (visualNotification) {
                var viz = Instantiate(visualNotification) as GameObject;
                // The notification copy destroys itself three seconds later.
                Destroy(viz, 3.0f);
            }

            // The part is handed back before the effect and the stats update, which still run
            // afterwards in the same call.
            ErChunkManager.sInstance.RemovePart(gameObject);

            ErController.sInstance.AmmoRefillVfx();
            if (User.sInstance) {
                User.sInstance.GetGameStats().IncrementAmmoPickups();
            }
        }
	}
}
