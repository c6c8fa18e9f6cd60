// Stand-in for the Unity player: the program that loads the game's first scene and runs its
// frames. It creates GameManager as the first scene would and hands it the server stand-in as its
// connection. The tests start the game the same way.
using System.Text;
using UnityEngine;

public static class PlayerHost
{
    /// <summary>
    /// Loads the first scene: its GameManager, linked to the server.
    /// </summary>
    public static GameManager StartGame(GameServer server)
    {
        GameObject go = new GameObject("GameManager");
        GameManager gameManager = go.AddComponent<GameManager>();
        gameManager.connection = server;
        return gameManager;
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
