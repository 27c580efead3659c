/*
 * Shows the far renderer until the object's z falls below rangeZ, then switches to near for good,
 * checking every 0.1 seconds after a random start delay.
 */
using UnityEngine;
public class ErLOD: MonoBehaviour
{    
	public Renderer near, far;
	public float rangeZ = 150f;
	
	static private Vector3 sWorkVec;
	
	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	///
	
	private void OnCreate(float inTime)
	{
		far.enabled = true;
		near.enabled = false;
		InvokeRepeating("DistanceCheck", Random.Range(0f,0.3f), 0.1f);
	}
	///
	/// <summary>
	/// MonoBehaviour callback event handler.
	/// </summary>
	///
	
	private void OnDestroy()
	{
		CancelInvoke("DistanceCheck");
	}
	
	private void DistanceCheck()
	{
		if (!near.enabled) {
			if (transform.position.z < rangeZ) {
				near.enabled = true;
				far.enabled = false;
				sWorkVec = transform.eulerAngles;
				sWorkVec.z = 0f;
				transform.eulerAngles = sWorkVec;
			}
			else {
				sWorkVec = transform.eulerAngles;
				// While far, the z rotation sways up to 15 degrees each way, one full cycle every
				// π seconds.
				sWorkVec.z = Mathf.Sin (Time.time * 2f) * 15f;
				transform.eulerAngles = sWorkVec;
			}
		}
	}
}
