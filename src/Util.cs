using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers: dictionary adds, random numbers, values kept on the device (PlayerPrefs, per
/// user when a user id is given), text byte counts, memory clean-up and the local data paths.
/// </summary>
public static class Util
{
    /// <summary>
    /// The folder for files the game writes or downloads, ending in '/'.
    /// </summary>
    public static string DataPath
    {
        get { return Application.persistentDataPath + "/"; }
    }

    /// <summary>
    /// The platform's folder name in the game's packages.
    /// </summary>
    public static string PlatformName
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "OSX";
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                default:
                    return "Linux";
            }
        }
    }

    /// <summary>
    /// Adds the value, or replaces the one already under the key.
    /// </summary>
    public static void TryAddValue<TKey, TValue>(this IDictionary<TKey, TValue> dic, TKey key, TValue value)
    {
        if (dic.ContainsKey(key))
        {
            dic[key] = value;
        }
        else
        {
            dic.Add(key, value);
        }
    }

    /// <summary>
    /// A random integer from min up to, but not including, max.
    /// </summary>
    public static int Random(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// The device-kept key of a value: the key alone, or the key and the user id.
    /// </summary>
    public static string GetKey(string key, string userId)
    {
        return string.IsNullOrEmpty(userId) ? key : key + "_" + userId;
    }

    /// <summary>
    /// The string kept on the device under the key (for the user), "" when there is none.
    /// </summary>
    public static string GetString(string key, string userId = "")
    {
        return PlayerPrefs.GetString(GetKey(key, userId), string.Empty);
    }

    public static void SetString(string key, string value, string userId = "")
    {
        PlayerPrefs.SetString(GetKey(key, userId), value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Deletes the value kept on the device under the key for the user.
    /// </summary>
    public static void RemoveData(string key, string userId)
    {
        PlayerPrefs.DeleteKey(GetKey(key, userId));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The length of the text in UTF-8 bytes (a Chinese character counts 3).
    /// </summary>
    public static int GetStringByteCount(string text)
    {
        return string.IsNullOrEmpty(text) ? 0 : Encoding.UTF8.GetByteCount(text);
    }

    /// <summary>
    /// Unloads the assets nothing uses any more and collects garbage, after a large panel closes.
    /// </summary>
    public static void ClearMemory()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
