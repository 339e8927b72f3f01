// Stand-in for the PlayerPrefsX plug-in (not served by any registry): booleans and boolean arrays
// kept in PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBool(string name, bool value) => PlayerPrefs.SetInt(name, value ? 1 : 0);

    public static bool GetBool(string name) => PlayerPrefs.GetInt(name) == 1;

    /// <summary>One character a value, so the array comes back with its length.</summary>
    public static bool SetBoolArray(string key, bool[] boolArray)
    {
        var testo = new char[boolArray.Length];
        for (int i = 0; i < boolArray.Length; i++) testo[i] = boolArray[i] ? '1' : '0';
        PlayerPrefs.SetString(key, new string(testo));
        return true;
    }

    public static bool[] GetBoolArray(string key)
    {
        string testo = PlayerPrefs.GetString(key);
        var valori = new bool[testo.Length];
        for (int i = 0; i < testo.Length; i++) valori[i] = testo[i] == '1';
        return valori;
    }
}
