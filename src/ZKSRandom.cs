using UnityEngine;

/// <summary>
/// Random ints for the chunk manager's picks; max is left out, since the results index arrays.
/// </summary>
public static class ZKSRandom 
{
	public static int Range(int min, int max)
	{
		return Random.Range(min, max);
	}
}
