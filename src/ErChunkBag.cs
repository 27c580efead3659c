/*
 * Hands out track chunks from a named list. Each chunk drawn moves from a free pool to a used
 * pool, and the pools are rebuilt from the names once the free pool empties. Random mode starts at
 * a random index and scans forward, wrapping, for a chunk the current one accepts. It falls back
 * to the used pool if none fits.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("EndlessRunner/ErChunkBag")]
public class ErChunkBag : MonoBehaviour {
	public string music = string.Empty;
	public float speedIncrement = 0;

	public string[] trackChunks = null;
	public bool isRandom = true;
	public float skyboxSaturation = 1;

	private List<ErChunkData> mFree;
	private List<ErChunkData> mUsed;

	/// <summary>
	/// Adds the first manager chunk whose name matches each entry; unmatched names are skipped,
	/// repeated names add that chunk again, and the used pool is emptied.
	/// </summary>
	public void Create() {
		mFree = new List<ErChunkData>();
		mUsed = new List<ErChunkData>();
		foreach (string name in trackChunks) {
			foreach (ErChunkData chunk in ErChunkManager.sInstance.chunks) {
				if (chunk.name == name) {
					mFree.Add(chunk);
					break;
				}
			}
		}
	}

	public ErChunkData GetNext(ErChunkData current) {
		ErChunkData next = null;
		if (mFree == null)
			Create();

		if (isRandom) {
			// Find next chunk
			int total = mFree.Count;
			int idx = JALTEVELRandom.Range(0, total);
			for (int i=0 ; i<total ; ++i) {
				if (current == null || current.IsFit(mFree[idx])) {
					next = mFree[idx];
					mUsed.Add(next);
					mFree.RemoveAt(idx);
					// Refill right away so the next call never finds an empty free pool.
					if (mFree.Count == 0) Create();
					break;
				}
				idx++;
				if (idx >= total) {
					idx = 0;
				}
			}

			// No valid chunk left: reuse from the used chunks
			if (next == null) {
				total = mUsed.Count;
				idx = JALTEVELRandom.Range(0, total);
				// Used chunks are not removed here, so they can be handed out again.
				for (int i=0 ; i<total ; ++i) {
					if (current == null || current.IsFit(mUsed[idx])) {
						next = mUsed[idx];
						break;
					}
					idx++;
					if (idx >= total) {
						idx = 0;
					}
				}
			}
		} else {
			// Sequential mode takes the chunks in list order, for example A, B, C, then A again
			// after the refill.
			next = mFree[0];
			mUsed.Add(next);
			mFree.RemoveAt(0);
			if (mFree.Count == 0) Create();
		}

		return (next);
	}
}

[System.Serializable]
public class ErBagInfo {
	public ErChunkBag bag = null;
	public int chunkCountMin = 1;
	public int chunkCountMax = 1;
	public int nextBagIndex = -1;
}
