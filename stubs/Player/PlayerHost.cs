// Stand-in for the Unity player: the program that loads the game's first scene and runs its
// frames. It creates GameManager as the first scene would and hands it the server stand-in as its
// connection, the server holding the data of the role that logs in. The tests start the game the
// same way.
using System.Text;
using SDO;
using UnityEngine;

public static class PlayerHost
{
    /// <summary>
    /// Loads the first scene: its GameManager, linked to the server, which holds the data of the
    /// role that logs in.
    /// </summary>
    public static GameManager StartGame(GameServer server)
    {
        GiveRole(server);
        GameObject go = new GameObject("GameManager");
        GameManager gameManager = go.AddComponent<GameManager>();
        gameManager.connection = server;
        return gameManager;
    }

    /// <summary>
    /// The server's data of the role that logs in: its records and its currencies.
    /// </summary>
    static void GiveRole(GameServer server)
    {
        PDBGetRoleInfoResp role = new PDBGetRoleInfoResp();
        role.arrRolePublicInfo.Add(new RolePublicInfo { nRoleID = 10001, szRoleName = "Player", gender = 1, nLevel = 1 });
        role.arrRolePrivateInfo.Add(new RolePrivateInfo { nZoneID = 1, nChannelID = 1, nStamina = 100 });
        role.arrAvatarInfo.Add(new AvatarInfo());
        role.arrRoleSkillInfo.Add(new RoleSkillInfo());
        role.arrRoleAttrInfo.Add(new RoleAttrInfo { nRoleID = 10001 });
        server.SetReply<PDBGetRoleInfoReq>(role);

        PDBGetRoleAssetResp assets = new PDBGetRoleAssetResp();
        assets.arrAssetType.AddRange(new[] { AssetType.ASSET_MONEY, AssetType.ASSET_GAMECOIN, AssetType.ASSET_STAMINA });
        assets.arrAsset.AddRange(new[] { 100, 5000, 100 });
        server.SetReply<PDBGetRoleAssetReq>(assets);
    }

    /// <summary>
    /// A tap on the active object at that path; false when there is none.
    /// </summary>
    public static bool Click(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            return false;
        }
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }

    /// <summary>
    /// The open panels, each with the path and text of its active labels.
    /// </summary>
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        if (!UIManager.hasInstance())
        {
            return string.Empty;
        }
        foreach (string path in UIManager.instance.openPanels)
        {
            GameObject panel = UIManager.instance.GetPanel(path);
            if (panel == null || !panel.activeInHierarchy)
            {
                continue;
            }
            text.AppendLine(panel.name + " (" + path + ")");
            foreach (UILabel label in panel.GetComponentsInChildren<UILabel>())
            {
                text.AppendLine("  " + PathIn(panel.transform, label.transform) + ": " + label.text);
            }
        }
        return text.ToString();
    }

    static string PathIn(Transform panel, Transform node)
    {
        string path = node.name;
        for (Transform parent = node.parent; parent != panel.parent; parent = parent.parent)
        {
            path = parent.name + "/" + path;
        }
        return path;
    }
}
