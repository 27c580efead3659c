/*
 * Records which lanes a chunk blocks, at its start and at its end, as combinable bit flags.
 */
using UnityEngine;

[AddComponentMenu("EndlessRunner/ErChunk")]
public class ErChunk : MonoBehaviour {
	/// <summary>
	/// Each lane has its own bit value (1, 2, 4), so kLeft | kCenter is 5.
	/// </summary>
	public enum LaneAccess {
		kLeft   = 1,
		kRight  = 2,
		kCenter = 4
	};

	[HideInInspector] public LaneAccess blockedLanes = 0;
	[HideInInspector] public LaneAccess endBlockedLanes = 0;
}
