// Stand-in for PlayerPrefsX, the array extension of PlayerPrefs (not its code): each array is kept
// in one PlayerPrefs string, and a missing key reads as an empty array.
using System;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    const char separator = '\n';

    static string[] Split(string key)
    {
        string s = PlayerPrefs.GetString(key, null);
        return string.IsNullOrEmpty(s) ? new string[0] : s.Split(separator);
    }

    static bool Set<T>(string key, T[] value)
    {
        PlayerPrefs.SetString(key, string.Join(separator, value));
        return true;
    }

    public static int[] GetIntArray(string key) { return Split(key).Select(int.Parse).ToArray(); }
    public static bool[] GetBoolArray(string key) { return Split(key).Select(bool.Parse).ToArray(); }
    public static string[] GetStringArray(string key) { return Split(key); }
    public static bool SetIntArray(string key, int[] value) { return Set(key, value); }
    public static bool SetBoolArray(string key, bool[] value) { return Set(key, value); }
    public static bool SetStringArray(string key, string[] value) { return Set(key, value); }
}
