using UnityEngine;

/// <summary>
/// Bends the world sideways with distance, as the curved-world look of a run. While enabled the
/// bend sways from side to side (the world spin); disabled, it holds still (home and locker).
/// </summary>
[AddComponentMenu("EndlessRunner/ErWorldBender")]
public class ErWorldBender : MonoBehaviour 
{
	// Sideways offset per squared unit of depth; 0.001 moves a point 1000 units deep by 1.
	public float horizBend = 0f;
	public float maxHorizBend = 0.001f;
	// Radians per second of the sway.
	public float swaySpeed = 0.2f;
	
	void Update () 
	{
		horizBend = maxHorizBend * Mathf.Sin(Time.time * swaySpeed);
	}
	
	/// <summary>
	/// Where a point is seen once the world is bent: moved sideways by the bend times its depth squared.
	/// </summary>
	public Vector3 GetPositionWithBend(Vector3 pos)
	{
		pos.x += horizBend * pos.z * pos.z;
		return pos;
	}
}
