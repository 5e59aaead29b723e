// Stand-in for the Anti-Cheat Toolkit's obscured types (outside code that can't be had here):
// each value reads and writes like the plain type it stands for, and ObscuredPrefs stores
// through PlayerPrefs.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		int value;
		ObscuredInt(int v) { value = v; }
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
		public static implicit operator int(ObscuredInt v) { return v.value; }
		public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v.value + 1); }
		public static ObscuredInt operator --(ObscuredInt v) { return new ObscuredInt(v.value - 1); }
		/// <summary>
		/// Values compare by their plain contents; ObscuredShort, ObscuredByte and ObscuredBool
		/// below do the same.
		/// </summary>
		public bool Equals(ObscuredInt o) { return value == o.value; }
		public override bool Equals(object o) { return o is ObscuredInt && Equals((ObscuredInt)o); }
		public override int GetHashCode() { return value; }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format) { return value.ToString(format); }
	}

	[Serializable]
	public struct ObscuredShort : IEquatable<ObscuredShort>
	{
		short value;
		ObscuredShort(short v) { value = v; }
		public static implicit operator ObscuredShort(short v) { return new ObscuredShort(v); }
		public static implicit operator short(ObscuredShort v) { return v.value; }
		public static ObscuredShort operator ++(ObscuredShort v) { return new ObscuredShort((short)(v.value + 1)); }
		public static ObscuredShort operator --(ObscuredShort v) { return new ObscuredShort((short)(v.value - 1)); }
		public bool Equals(ObscuredShort o) { return value == o.value; }
		public override bool Equals(object o) { return o is ObscuredShort && Equals((ObscuredShort)o); }
		public override int GetHashCode() { return value; }
		public override string ToString() { return value.ToString(); }
	}

	[Serializable]
	public struct ObscuredByte : IEquatable<ObscuredByte>
	{
		byte value;
		ObscuredByte(byte v) { value = v; }
		public static implicit operator ObscuredByte(byte v) { return new ObscuredByte(v); }
		public static implicit operator byte(ObscuredByte v) { return v.value; }
		public bool Equals(ObscuredByte o) { return value == o.value; }
		public override bool Equals(object o) { return o is ObscuredByte && Equals((ObscuredByte)o); }
		public override int GetHashCode() { return value; }
		public override string ToString() { return value.ToString(); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		bool value;
		ObscuredBool(bool v) { value = v; }
		public static implicit operator ObscuredBool(bool v) { return new ObscuredBool(v); }
		public static implicit operator bool(ObscuredBool v) { return v.value; }
		public bool Equals(ObscuredBool o) { return value == o.value; }
		public override bool Equals(object o) { return o is ObscuredBool && Equals((ObscuredBool)o); }
		public override int GetHashCode() { return value ? 1 : 0; }
		public override string ToString() { return value.ToString(); }
	}

	public static class ObscuredPrefs
	{
		/// <summary>
		/// Each entry is kept in PlayerPrefs in plain form under the key as given, unlike the
		/// toolkit, which encrypts both keys and values. A long is written as its decimal text, and
		/// an entry that does not parse gives the default.
		/// </summary>
		public static void SetInt(string key, int v) { PlayerPrefs.SetInt(key, v); }
		public static int GetInt(string key, int def = 0) { return PlayerPrefs.GetInt(key, def); }
		public static void SetLong(string key, long v) { PlayerPrefs.SetString(key, v.ToString()); }
		public static long GetLong(string key, long def = 0) { long v; return long.TryParse(PlayerPrefs.GetString(key, ""), out v) ? v : def; }
		public static void SetFloat(string key, float v) { PlayerPrefs.SetFloat(key, v); }
		public static float GetFloat(string key, float def = 0) { return PlayerPrefs.GetFloat(key, def); }
		public static void SetString(string key, string v) { PlayerPrefs.SetString(key, v); }
		public static string GetString(string key, string def = "") { return PlayerPrefs.GetString(key, def); }
		public static void SetBool(string key, bool v) { PlayerPrefs.SetInt(key, v ? 1 : 0); }
		public static bool GetBool(string key, bool def = false) { return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0; }
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
		public static void Save() { PlayerPrefs.Save(); }
	}
}
