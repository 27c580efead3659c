using UnityEngine;
/**
* 
* <summary>
* Handle portal down behavior.
* </summary>
*
*/
[AddComponentMenu("EndlessRunner/ErPortalDown")]
public class ErPortalDown: MonoBehaviour
{
	public float playerX; ///< The x-position of the ground to play at underground game.
	
	/**
	 * 
	 * <summary>
	 * MonoBehaviour callback event handler.
	 * </summary>
	 *
	 */
	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player") {
			// The underground stage is started before the player rolls down into it.
			ErChunkManager.sInstance.BeginUnderGround();
			GameObject.Find ("Main Camera").SendMessage ("Shake", true);
			ErController.sInstance.RollUnderground(playerX);
			// Disabled so the trigger fires only once.
			gameObject.SetActive(false);
		}
	}
}
