using System;

/// <summary>
/// Requests any part of the game may raise without knowing who carries them out: show a role's
/// information, show the leaderboards, move the game to another state. Each starts with the
/// handler that does it; more handlers may be added to it.
/// </summary>
public class EventManager : Singleton<EventManager>
{
    public Action<long> showRoleInfoPanel;
    public Action showRankPanel;
    public Action<GameState> gameStateChange;

    public EventManager()
    {
        showRoleInfoPanel = roleId => SingletonMonoBehaviour<RoleManager>.instance.ShowPlayerInfo(roleId);
        showRankPanel = () => SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.RankPanel);
        gameStateChange = state => SingletonBehaviour<GameManager>.instance.SetState(state);
    }

    public void DispatchEvent(Action e)
    {
        if (e != null)
        {
            e();
        }
    }

    public void DispatchEvent<T>(Action<T> e, T arg)
    {
        if (e != null)
        {
            e(arg);
        }
    }
}
