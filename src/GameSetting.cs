using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's settings, kept on the device (PlayerPrefs) under the setting's name and, for a
/// per-user or per-item setting, the id given with it.
/// </summary>
public static class GameSetting
{
    public enum SettingType
    {
        /// <summary>Mirror reflections in the scenes (graphics).</summary>
        Setting_Mirror,
        /// <summary>Glow effect on the scene camera (graphics).</summary>
        Setting_Glow,
        /// <summary>Bloom effect on the scene camera (graphics).</summary>
        Setting_Bloom,
        /// <summary>Show the chat panel while watching a match.</summary>
        Setting_Game_SeeIsShowChat,
        /// <summary>Ask before spending money.</summary>
        Setting_Game_Moneyprompt,
        /// <summary>Show other players' requests for gifts.</summary>
        Setting_Game_demand,
        /// <summary>Show wedding invitations.</summary>
        Setting_Game_Marrypromp,
        /// <summary>Show invitations to dance and leisure rooms.</summary>
        Setting_Game_Roomprompt,
        /// <summary>Get ready at once on entering someone else's room.</summary>
        Setting_Game_Autopreparation,
        /// <summary>Pokedex entries (by item or suit id) the player has opened; off until opened.</summary>
        Setting_Pokedex_OpenTime,
    }

    public const int GraphicsLow = 0;
    public const int GraphicsMedium = 1;
    public const int GraphicsHigh = 2;

    const string GraphicsLevelKey = "GraphicsLevel";
    const string UserRuleKey = "UserRuleAgreed";

    /// <summary>
    /// Called with the new level when the graphics level changes.
    /// </summary>
    public static List<Action<int>> OnGraphicsLevelChanged = new List<Action<int>>();

    /// <summary>
    /// The setting's value for the user (or item) id; a setting never set has its default value.
    /// </summary>
    public static bool GetBooleanSetting(SettingType type, string userId)
    {
        string key = Util.GetKey(type.ToString(), userId);
        if (!PlayerPrefs.HasKey(key))
        {
            return GetDefault(type);
        }
        return PlayerPrefs.GetInt(key) != 0;
    }

    public static void SetBooleanSetting(SettingType type, bool value, string userId)
    {
        PlayerPrefs.SetInt(Util.GetKey(type.ToString(), userId), value ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Whether a device-wide setting (a graphics effect) is on: as the player set it, else as the
    /// graphics level gives it.
    /// </summary>
    public static bool IsOn(SettingType type)
    {
        return GetBooleanSetting(type, string.Empty);
    }

    /// <summary>
    /// The graphics level (GraphicsLow to GraphicsHigh): as the player set it, else as the
    /// device's memory allows.
    /// </summary>
    public static int GetGraphicsLevel()
    {
        if (PlayerPrefs.HasKey(GraphicsLevelKey))
        {
            return Mathf.Clamp(PlayerPrefs.GetInt(GraphicsLevelKey), GraphicsLow, GraphicsHigh);
        }
        if (SystemInfo.systemMemorySize >= 3072)
        {
            return GraphicsHigh;
        }
        return SystemInfo.systemMemorySize >= 2048 ? GraphicsMedium : GraphicsLow;
    }

    /// <summary>
    /// Records that the player agreed to the user rules on this device.
    /// </summary>
    public static void SetUserRule()
    {
        PlayerPrefs.SetInt(UserRuleKey, 1);
        PlayerPrefs.Save();
    }

    static bool GetDefault(SettingType type)
    {
        switch (type)
        {
            case SettingType.Setting_Mirror:
            case SettingType.Setting_Bloom:
                return GetGraphicsLevel() >= GraphicsHigh;
            case SettingType.Setting_Glow:
                return GetGraphicsLevel() >= GraphicsMedium;
            case SettingType.Setting_Game_Autopreparation:
            case SettingType.Setting_Pokedex_OpenTime:
                return false;
            default:
                return true;
        }
    }
}
