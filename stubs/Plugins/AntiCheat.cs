// Stands in for CodeStage Anti-Cheat Toolkit: the obscured types simply hold their value and
// PlayerPrefsObscured hands everything on to PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int mValue;

		public static implicit operator ObscuredInt(int value) { ObscuredInt o; o.mValue = value; return o; }
		public static implicit operator int(ObscuredInt value) { return value.mValue; }
		public static ObscuredInt operator ++(ObscuredInt input) { return input.mValue + 1; }
		public override string ToString() { return mValue.ToString(); }
	}

	public struct ObscuredFloat
	{
		float mValue;

		public static implicit operator ObscuredFloat(float value) { ObscuredFloat o; o.mValue = value; return o; }
		public static implicit operator float(ObscuredFloat value) { return value.mValue; }
		public override string ToString() { return mValue.ToString(); }
	}
}

namespace CodeStage.AntiCheat
{
	public static class PlayerPrefsObscured
	{
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
		public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
		public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
		public static void Save() { PlayerPrefs.Save(); }
	}
}
