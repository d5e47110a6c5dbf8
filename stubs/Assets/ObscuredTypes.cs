// Stand-in for the anti-cheat asset's CodeStage.AntiCheat.ObscuredTypes, not the real thing: a plain
// store through PlayerPrefs under the same keys (bools as 1/0), with no obfuscation.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static void Save() { PlayerPrefs.Save(); }
	}

	public struct ObscuredInt
	{
		int value;

		public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
		public static implicit operator int(ObscuredInt o) { return o.value; }
		public static ObscuredInt operator ++(ObscuredInt o) { return o.value + 1; }
		public static ObscuredInt operator --(ObscuredInt o) { return o.value - 1; }
		public override string ToString() { return value.ToString(); }
	}
}
