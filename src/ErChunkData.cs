/*
 * A serializable record of one chunk: its name, lane flags, parts, id and mirror flag. IsFit
 * accepts the candidate but also resets its mirror flag at random as a side effect.
 */
using UnityEngine;

[System.Serializable]
public class ErChunkData {
	public string name = null;
	public ErChunk.LaneAccess blockedLanes = 0;
	public ErChunk.LaneAccess endBlockedLanes = 0;
	public ErChunkPart[] parts = null;
	public int id = 0;
	public bool isMirror = false;

	public bool IsFit(ErChunkData nextChunk) {
		bool fit = true;
		// The candidate's flag is overwritten on every check, even when it is rejected.
		nextChunk.isMirror = false;

		if (JALTEVELRandom.Range(0, 10) > 5) {	// Try to avoid tricky spot
			nextChunk.isMirror = true;
		}
		else {
			nextChunk.isMirror = false;
		}

		return (fit);
	}

	bool IsMirrorFit(int blockedLanes) {
		return true;
	}
}
