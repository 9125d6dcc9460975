// Stand-in for the SecurePlayerPrefs plug-in: its values live in the same store as
// UnityEngine.PlayerPrefs, without encryption; a long is stored as its decimal string.
using System.Globalization;
using UnityEngine;

public static class SecurePlayerPrefs
{
    public static bool HasKey(string key) => PlayerPrefs.HasKey(key);

    public static long GetLong(string key, long defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? long.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));

    public static void Save() => PlayerPrefs.Save();
}
