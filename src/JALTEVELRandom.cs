using UnityEngine;

/// <summary>
/// Random ints for the chunk bags and chunk data; max is left out, since the results index arrays.
/// </summary>
public static class JALTEVELRandom 
{
	public static int Range(int min, int max)
	{
		return Random.Range(min, max);
	}
}
