using UnityEngine;
/**
 * 
 * <summary>
 * Plays a sound effect when near a player.
 * </summary>
 * 
 */
[AddComponentMenu("EndlessRunner/ErPlaySoundRange")]
public class ErPlaySoundRange: MonoBehaviour {
	public AudioClip[] sfx; ///< Sound effects.
	public float radius = 5f; ///< Distance when should it start playing.
	
	private ErController mPlayer; ///< Reference to player.
	
	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	///
	
	private void OnDestroy()
	{
		mPlayer = null;
	}
	
	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	///
	
	private void OnCreate(float inTime)
	{
		// The target is found on each spawn; it is set to null after the first play.
		mPlayer = GameObject.Find ("Igor").GetComponent<ErController>();
	}
	
	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	///
	
	private void Update() {
		if (mPlayer) {
			if (Vector3.Distance (transform.position, mPlayer.transform.position) <= radius) {
				// Plays one random clip, only once per spawn; the array must not be empty.
				So.und.playSound (sfx[Random.Range (0, sfx.Length)]);
				mPlayer = null;
			}
		}
	}
}
