using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sharing a picture of the game with a text. ShowScreenshotView opens the view for what is to be
/// shared and keeps it here, where the view reads it.
/// </summary>
public class ShareProxy : Singleton<ShareProxy>
{
    /// <summary>
    /// The picture to share (ShareView); null when the view takes its own picture of the role.
    /// </summary>
    public Texture2D screenshot;
    public string content;
    /// <summary>
    /// The link shared with the picture; null for none.
    /// </summary>
    public string link;
    /// <summary>
    /// The role the ScreenshotView dresses and shows: its gender, the items it wears and its scale
    /// in the picture.
    /// </summary>
    public uint gender;
    public List<uint> avatars = new List<uint>();
    public float scale = 1f;

    /// <summary>
    /// True when sharing is switched on in this release (the "Share" module).
    /// </summary>
    public static bool IsOpen()
    {
        return Singleton<ModuleToggleReader>.instance.GetItem("Share");
    }

    /// <summary>
    /// Opens the preview of a taken picture, to be shared with the content text.
    /// </summary>
    public static void ShowScreenshotView(Texture2D screen, string content, string link = null)
    {
        ShareProxy proxy = instance;
        proxy.screenshot = screen;
        proxy.content = content;
        proxy.link = link;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.ShareView);
    }

    /// <summary>
    /// Opens the view that shows the role of that gender wearing the avatars, at the scale, so the
    /// player can take its picture and share it with the content text.
    /// </summary>
    public static void ShowScreenshotView(uint gender, List<uint> avatars, string content, float scale)
    {
        ShareProxy proxy = instance;
        proxy.screenshot = null;
        proxy.link = null;
        proxy.content = content;
        proxy.gender = gender;
        proxy.avatars = avatars != null ? new List<uint>(avatars) : new List<uint>();
        proxy.scale = scale;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.ScreenshotView);
    }
}
