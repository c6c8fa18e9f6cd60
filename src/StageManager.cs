using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The players on the stage (a room or a match): one per RoleKey, made by EntityManager under the
/// stage root on the Entity layer, in the order they came. It tells its listeners when one comes
/// and, before it goes, when one leaves, and keeps which players and whose effects are shown.
/// </summary>
public class StageManager : SingletonMonoBehaviour<StageManager>
{
    public const string EntityLayerName = "Entity";

    public List<Action<RoleKey>> OnPlayerCreatedAction = new List<Action<RoleKey>>();
    public List<Action<RoleKey>> OnPlayerRemovedAction = new List<Action<RoleKey>>();

    /// <summary>
    /// A player is asked to walk to a point of the world.
    /// </summary>
    public List<Action<RoleKey, Vector3>> MovePlayerToPostionAction = new List<Action<RoleKey, Vector3>>();

    readonly List<RoleKey> m_Keys = new List<RoleKey>();
    readonly Dictionary<RoleKey, Player> m_Players = new Dictionary<RoleKey, Player>();
    GameObject m_Root;

    bool m_PlayersShown = true;
    long[] m_AlwaysShown = new long[0];
    bool m_EffectsShown = true;

    /// <summary>
    /// What the stage's players stand under (their local positions are on the stage).
    /// </summary>
    public GameObject StageRoot
    {
        get
        {
            if (m_Root == null)
            {
                m_Root = new GameObject("Stage");
                m_Root.transform.parent = SingletonBehaviour<EntityManager>.instance.EntityRoot;
                CSTransform.Reset(m_Root.transform);
            }
            return m_Root;
        }
    }

    /// <summary>
    /// The player of the role, made and put on the stage if it is not there, and with wear put in
    /// the role's outfit.
    /// </summary>
    public Player CreatePlayer(PlayerPublicInfo info, bool wear)
    {
        if (info == null)
        {
            return null;
        }
        RoleKey key = info.roleKey;
        Player player = GetPlayer(key);
        if (player == null)
        {
            Forget(key);
            player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(info.Gender, LayerMask.NameToLayer(EntityLayerName), StageRoot);
            player.gameObject.name = "Player_" + info.RoleID;
            m_Keys.Add(key);
            m_Players[key] = player;
        }
        if (wear)
        {
            player.Wear(info.avatarList);
        }
        Apply(key, player);
        WeakAction.Execute(OnPlayerCreatedAction, key);
        return player;
    }

    public Player GetPlayer(RoleKey key)
    {
        Player player;
        if (key != null && m_Players.TryGetValue(key, out player) && player != null)
        {
            return player;
        }
        return null;
    }

    /// <summary>
    /// The role's player (RoleType.Role first), or else the first entity of that id.
    /// </summary>
    public Player GetPlayer(long roleId)
    {
        Player player = GetPlayer(new RoleKey(roleId, RoleType.Role));
        if (player != null)
        {
            return player;
        }
        foreach (RoleKey key in m_Keys)
        {
            if (key.roleId == roleId)
            {
                player = GetPlayer(key);
                if (player != null)
                {
                    return player;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The local role's player, or null when it is not on the stage (an observer).
    /// </summary>
    public Player MyPlayer
    {
        get { return GetPlayer(new RoleKey(SingletonMonoBehaviour<RoleManager>.instance.RoleId, RoleType.Role)); }
    }

    public Player[] AllPlayers
    {
        get
        {
            List<Player> players = new List<Player>();
            foreach (RoleKey key in m_Keys)
            {
                Player player = GetPlayer(key);
                if (player != null)
                {
                    players.Add(player);
                }
            }
            return players.ToArray();
        }
    }

    /// <summary>
    /// The key the player is on the stage under, or null.
    /// </summary>
    public RoleKey GetRoleKeyByPlayer(Player player)
    {
        if (player == null)
        {
            return null;
        }
        foreach (RoleKey key in m_Keys)
        {
            Player p;
            if (m_Players.TryGetValue(key, out p) && p == player)
            {
                return key;
            }
        }
        return null;
    }

    /// <summary>
    /// The role id of the player, or 0 when it is not on the stage.
    /// </summary>
    public long GetRoleIdByPlayer(Player player)
    {
        RoleKey key = GetRoleKeyByPlayer(player);
        return key != null ? key.roleId : 0;
    }

    /// <summary>
    /// Takes the player off the stage and destroys it; the listeners hear of it first, while it
    /// can still be looked up.
    /// </summary>
    public void RemovePlayer(Player player)
    {
        RoleKey key = GetRoleKeyByPlayer(player);
        if (key == null)
        {
            return;
        }
        WeakAction.Execute(OnPlayerRemovedAction, key);
        Forget(key);
        if (player != null)
        {
            Destroy(player.gameObject);
        }
    }

    public void RemoveAllPlayers()
    {
        foreach (Player player in AllPlayers)
        {
            RemovePlayer(player);
        }
        m_Keys.Clear();
        m_Players.Clear();
    }

    /// <summary>
    /// Shows or hides every player but those of the roles named (they are left as they are).
    /// Players that come later follow the same choice.
    /// </summary>
    public void ShowAllPlayers(long[] exceptRoleIds, bool show)
    {
        m_PlayersShown = show;
        m_AlwaysShown = exceptRoleIds ?? new long[0];
        foreach (RoleKey key in m_Keys)
        {
            Player player = GetPlayer(key);
            if (player != null && !IsExcepted(key))
            {
                ShowPlayer(player, show);
            }
        }
    }

    /// <summary>
    /// Shows or hides the effects on every player's body, and on those that come later.
    /// </summary>
    public void ShowAllPlayersEffect(bool show)
    {
        m_EffectsShown = show;
        foreach (Player player in AllPlayers)
        {
            ShowEffects(player, show);
        }
    }

    /// <summary>
    /// The entities have been shown (EntityManager.ShowEntity): the players and effects that
    /// ShowAllPlayers and ShowAllPlayersEffect hid, and the players made since, are hidden again.
    /// </summary>
    public void ShowEntityOver()
    {
        foreach (RoleKey key in m_Keys)
        {
            Player player = GetPlayer(key);
            if (player != null)
            {
                Apply(key, player);
            }
        }
    }

    /// <summary>
    /// Asks (the listeners) for the role's player to walk to the point.
    /// </summary>
    public void MovePlayerToPostion(RoleKey key, Vector3 worldPosition)
    {
        WeakAction.Execute(MovePlayerToPostionAction, key, worldPosition);
    }

    /// <summary>
    /// Hides what the choices hide; what they show is left as it is (a transform card may be
    /// hiding a body of its own).
    /// </summary>
    void Apply(RoleKey key, Player player)
    {
        if (!m_PlayersShown && !IsExcepted(key))
        {
            ShowPlayer(player, false);
        }
        if (!m_EffectsShown)
        {
            ShowEffects(player, false);
        }
    }

    bool IsExcepted(RoleKey key)
    {
        return Array.IndexOf(m_AlwaysShown, key.roleId) >= 0;
    }

    static void ShowPlayer(Player player, bool show)
    {
        if (show)
        {
            player.ShowEntityRoot();
        }
        else
        {
            player.HideEntityRoot();
        }
    }

    /// <summary>
    /// Hiding takes off the hand, ground and bonus effects; showing puts back the hand and ground
    /// ones.
    /// </summary>
    static void ShowEffects(Player player, bool show)
    {
        player.ShowHandEffect(show);
        player.ShowGroundEffect(show);
        if (!show)
        {
            player.ShowBonusEffect(false);
        }
    }

    void Forget(RoleKey key)
    {
        m_Keys.Remove(key);
        m_Players.Remove(key);
    }
}
