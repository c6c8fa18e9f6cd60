/*
 * Binds each settings toggle to a GameSetting type and the two sliders to the AudioManager
 * volumes, and saves every change as it happens. Awake builds the toggle-to-type map and hooks the
 * change events. InitView then writes the saved values into the widgets with m_Filling set, so the
 * handlers ignore those writes instead of saving them back. UserIdOf picks the user id for both
 * loading and saving, so a setting is always read and written under the same id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings: the graphics effects (for the device), the prompts and the ready-at-once
/// switch (for the player), and the music and sound volumes. Each switch saves its setting as it
/// changes.
/// </summary>
public class GameSetPanel : BaseDialogPanel
{
    public UIToggle m_Mirror;
    public UIToggle m_Glow;
    public UIToggle m_Bloom;
    public UIToggle m_SeeIsShowChat;
    public UIToggle m_Moneyprompt;
    public UIToggle m_Demand;
    public UIToggle m_Marrypromp;
    public UIToggle m_Roomprompt;
    public UIToggle m_Autopreparation;
    public UISlider m_Music;
    public UISlider m_Sound;
    public GameObject m_Close;

    /// <summary>
    /// Lets the single shared toggle handler find the setting behind whichever toggle changed, and
    /// lets InitView fill every bound toggle in one loop.
    /// </summary>
    readonly Dictionary<UIToggle, GameSetting.SettingType> m_Toggles = new Dictionary<UIToggle, GameSetting.SettingType>();
    /// <summary>
    /// True only while InitView writes values into the widgets; every change handler returns early
    /// while it is set.
    /// </summary>
    bool m_Filling;

    /// <summary>
    /// The path the panel opens by, for a panel whose prefab did not name its script.
    /// </summary>
    protected virtual string defaultPath
    {
        get { return UIPath.GameSet_prefabName; }
    }

    protected override void Awake()
    {
        base.Awake();
        // A panelPath already set on the instance is kept. defaultPath fills only an empty one,
        // and a subclass can override defaultPath.
        if (string.IsNullOrEmpty(panelPath))
        {
            panelPath = defaultPath;
        }
        Bind(m_Mirror, GameSetting.SettingType.Setting_Mirror);
        Bind(m_Glow, GameSetting.SettingType.Setting_Glow);
        Bind(m_Bloom, GameSetting.SettingType.Setting_Bloom);
        Bind(m_SeeIsShowChat, GameSetting.SettingType.Setting_Game_SeeIsShowChat);
        Bind(m_Moneyprompt, GameSetting.SettingType.Setting_Game_Moneyprompt);
        Bind(m_Demand, GameSetting.SettingType.Setting_Game_demand);
        Bind(m_Marrypromp, GameSetting.SettingType.Setting_Game_Marrypromp);
        Bind(m_Roomprompt, GameSetting.SettingType.Setting_Game_Roomprompt);
        Bind(m_Autopreparation, GameSetting.SettingType.Setting_Game_Autopreparation);
        EventDelegate.Add(m_Music.onChange, OnMusicChanged);
        EventDelegate.Add(m_Sound.onChange, OnSoundChanged);
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    void Bind(UIToggle toggle, GameSetting.SettingType type)
    {
        // A toggle left unassigned in the prefab is skipped, so the panel still works with fewer
        // switches and InitView never touches a null key.
        if (toggle == null)
        {
            return;
        }
        m_Toggles[toggle] = type;
        EventDelegate.Add(toggle.onChange, OnToggleChanged);
    }

    /// <summary>
    /// Shows the saved settings and the volumes.
    /// </summary>
    public void InitView()
    {
        // Set before any widget is written, so that any onChange raised by these writes is ignored
        // instead of saved.
        m_Filling = true;
        foreach (KeyValuePair<UIToggle, GameSetting.SettingType> kv in m_Toggles)
        {
            kv.Key.value = GameSetting.GetBooleanSetting(kv.Value, UserIdOf(kv.Value));
        }
        m_Music.value = SingletonBehaviour<AudioManager>.instance.BgVolume;
        m_Sound.value = SingletonBehaviour<AudioManager>.instance.SeVolume;
        m_Filling = false;
    }

    /// <summary>
    /// The graphics effects are the device's, the others the player's.
    /// </summary>
    static string UserIdOf(GameSetting.SettingType type)
    {
        // Mirror, Glow and Bloom return string.Empty, and every other type falls to Const.UserId.
        switch (type)
        {
            case GameSetting.SettingType.Setting_Mirror:
            case GameSetting.SettingType.Setting_Glow:
            case GameSetting.SettingType.Setting_Bloom:
                return string.Empty;
            default:
                return Const.UserId;
        }
    }

    void OnToggleChanged()
    {
        // All toggles share this one handler, and UIToggle.current is the toggle whose onChange is
        // firing. The map lookup below tells them apart.
        UIToggle toggle = UIToggle.current;
        GameSetting.SettingType type;
        // Changes made during InitView are ignored, and so are toggles that are not in the map.
        if (m_Filling || toggle == null || !m_Toggles.TryGetValue(toggle, out type))
        {
            return;
        }
        GameSetting.SetBooleanSetting(type, toggle.value, UserIdOf(type));
    }

    void OnMusicChanged()
    {
        if (m_Filling)
        {
            return;
        }
        // The volume is stored on the AudioManager first and ResetBGVolume is called after it. The
        // sound slider below follows the same order with SeVolume and ResetSEVolume.
        SingletonBehaviour<AudioManager>.instance.BgVolume = m_Music.value;
        SingletonBehaviour<AudioManager>.instance.ResetBGVolume();
    }

    void OnSoundChanged()
    {
        if (m_Filling)
        {
            return;
        }
        SingletonBehaviour<AudioManager>.instance.SeVolume = m_Sound.value;
        SingletonBehaviour<AudioManager>.instance.ResetSEVolume();
    }
}
