using UnityEngine;

/// <summary>
/// The saved flags, over PlayerPrefs; each change is saved at once.
/// </summary>
public class DataLoader : SingletonBehavior<DataLoader>
{
    public bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
}
