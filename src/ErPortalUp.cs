using UnityEngine;
/**
* 
* <summary>
* Handle portal up behavior.
* </summary>
*
*/
[AddComponentMenu("EndlessRunner/ErPortalUp")]
public class ErPortalUp: MonoBehaviour
{
	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	/// 

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player") {
			ErController.sInstance.ExitUnderground();
			// Disabled so the exit fires only once.
			gameObject.SetActive(false);
		}
	}
}
