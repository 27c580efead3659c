using UnityEngine;
/**
 * 
 * <summary>
 * Pulling bull behavior.
 * </summary>
 * 
 */
public class ErPullingBull : MonoBehaviour
{
	public string idleAnim = "bull_Idle1"; ///< What animation clip to play when the player crashed.

	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	///

	private void OnEnable()
	{
		ErController.onPauseE += OnPause;
		ErController.onCrashE += OnPlayerCrash;
	}

	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	///
	
	private void OnDisable()
	{
		ErController.onPauseE -= OnPause;
		ErController.onCrashE -= OnPlayerCrash;
	}

	///
	/// <summary>
	/// Player has paused the game.
	/// </summary>
	///

	private void OnPause(bool isPause)
	{
		animation.enabled = !isPause;
	}

	///
	/// <summary>
	/// Player has crashed.
	/// </summary>
	///

	private void OnPlayerCrash()
	{
		// An empty name stops the animation instead of crossfading.
		if (idleAnim.Length > 0) {
			animation.CrossFade(idleAnim, 0.3f);
		}
		else {
			animation.Stop();
		}
	}
}
