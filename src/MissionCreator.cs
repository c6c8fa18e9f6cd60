using UnityEngine;

/// <summary>
/// Makes and holds the one mission being played: a GameObject with a Mission and the LuaComponet
/// that runs its script, Resources/Lua/Mission/ plus the template's name ("templet2" ...), or plus
/// the level id when the level has no template. The game's events reach the mission through it.
/// </summary>
public class MissionCreator : SingletonMonoBehaviour<MissionCreator>
{
    public const string ScriptFolder = "Lua/Mission/";

    GameObject m_MissionObj;
    Mission m_Mission;
    bool m_HasScript;

    /// <summary>
    /// Replaces any mission with a new one for the level and returns its object; with play true it
    /// starts at once. The script sees stageID, levelID and mission (its Mission) as globals.
    /// </summary>
    public GameObject CreateMission(int stage, int level, string templet, bool play)
    {
        ClearMission();

        m_MissionObj = new GameObject("Mission_" + level);
        m_MissionObj.transform.parent = transform;

        LuaComponet lua = m_MissionObj.AddComponent<LuaComponet>();
        m_Mission = m_MissionObj.AddComponent<Mission>();
        m_Mission.lua = lua;
        lua.SetProperty("stageID", stage);
        lua.SetProperty("levelID", level);
        lua.SetProperty("mission", m_Mission);

        string scriptName = string.IsNullOrEmpty(templet) ? level.ToString() : templet;
        TextAsset script = Resources.Load<TextAsset>(ScriptFolder + scriptName);
        m_HasScript = script != null;
        if (m_HasScript)
        {
            lua.SetLuaString(script.text);
        }
        else
        {
            sdolib.DebugerLog.LogWarning("Mission script not found: " + ScriptFolder + scriptName);
        }

        if (play)
        {
            m_Mission.Play();
        }
        return m_MissionObj;
    }

    /// <summary>
    /// Stops the mission and removes it; nothing happens when there is none.
    /// </summary>
    public void ClearMission()
    {
        if (m_MissionObj == null)
        {
            m_Mission = null;
            return;
        }
        if (m_Mission != null)
        {
            m_Mission.Stop();
        }
        Destroy(m_MissionObj);
        m_MissionObj = null;
        m_Mission = null;
        m_HasScript = false;
    }

    public bool HasMission()
    {
        return m_MissionObj != null;
    }

    /// <summary>
    /// True while a mission is waiting to play or playing.
    /// </summary>
    public bool IsOn()
    {
        return m_Mission != null && (m_Mission.WantPlay || m_Mission.IsPlaying);
    }

    public void OnGameStateChanged(GameState oldState, GameState newState)
    {
        if (m_Mission != null)
        {
            m_Mission.OnGameStateChanged(oldState, newState);
        }
    }

    /// <summary>
    /// Tells the mission its level was passed or failed. A mission without a script has nothing
    /// left to play then, so it ends here; a script ends its own mission.
    /// </summary>
    public void OnMissionPass(bool bPass)
    {
        if (m_Mission == null)
        {
            return;
        }
        m_Mission.Pass(bPass);
        if (!m_HasScript)
        {
            ClearMission();
        }
    }

    public void OnAvatarMatchOK(int result)
    {
        if (m_Mission != null)
        {
            m_Mission.OnAvatarMatchOK(result);
        }
    }
}
