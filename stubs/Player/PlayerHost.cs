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
    /// The active objects on screen, one path a line.
    /// </summary>
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject root in EngineStandIn.RootObjects)
        {
            if (root.activeSelf)
            {
                Show(root.transform, root.name, text);
            }
        }
        return text.ToString();
    }

    static void Show(Transform node, string path, StringBuilder text)
    {
        text.AppendLine(path);
        foreach (Transform child in node)
        {
            if (child.gameObject.activeSelf)
            {
                Show(child, path + "/" + child.name, text);
            }
        }
    }
}
