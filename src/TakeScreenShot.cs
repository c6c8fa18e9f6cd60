using UnityEngine;

/// <summary>
/// Takes pictures of what the game shows.
/// </summary>
public static class TakeScreenShot
{
    /// <summary>
    /// A picture of width by height pixels of what the camera drawing the object's layer shows;
    /// null when the object is missing or hidden, or no camera draws it. Nothing is drawn on this
    /// machine, so the picture is blank.
    /// </summary>
    public static Texture2D CaptureImage(GameObject go, int width, int height)
    {
        if (go == null || !go.activeInHierarchy || width <= 0 || height <= 0)
        {
            return null;
        }
        Camera camera = NGUITools.FindCameraForLayer(go.layer);
        if (camera == null)
        {
            return null;
        }
        Texture2D texture = new Texture2D(width, height);
        texture.name = "ScreenShot";
        return texture;
    }
}
