using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Shows a texture on the object's UITexture by path. SetPath loads from the game's resources, on
/// a later frame (after delayLoadTime more seconds when set) unless asked to load at once, so that
/// the caller can still set delayLoadTime and IsTemp; a newer request replaces one still waiting.
/// A path that gives no texture shows notFoundPath instead. SetAbsolutePath and SetPic show a
/// picture file (a player's photo) from this machine. A temporary texture is unloaded when it is
/// replaced or the object goes away.
/// </summary>
public class UISetUITexturePath : MonoBehaviour
{
    public string notFoundPath;
    public float delayLoadTime;
    public bool IsTemp;

    int mRequest;
    Texture mShown;
    bool mShownTemp;

    /// <summary>
    /// The object's UISetUITexturePath, added when it has none.
    /// </summary>
    public static UISetUITexturePath Get(GameObject go)
    {
        UISetUITexturePath setter = go.GetComponent<UISetUITexturePath>();
        if (setter == null)
        {
            setter = go.AddComponent<UISetUITexturePath>();
        }
        return setter;
    }

    /// <summary>
    /// Shows the texture at the resources path; an empty path clears the texture. pixelPerfect
    /// sizes the widget to the texture.
    /// </summary>
    public void SetPath(string path, bool immediate = false, bool pixelPerfect = false)
    {
        int request = ++mRequest;
        if (string.IsNullOrEmpty(path))
        {
            Show(null, false, IsTemp);
            return;
        }
        if (immediate)
        {
            Show(Load(path), pixelPerfect, IsTemp);
            return;
        }
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(LoadLater(request, path, pixelPerfect));
    }

    /// <summary>
    /// Shows the picture file at a full path on this machine; anything else shows notFoundPath.
    /// </summary>
    public void SetAbsolutePath(string location)
    {
        ++mRequest;
        Show(LoadFile(location), false, IsTemp);
    }

    /// <summary>
    /// Shows a stored picture, known by its file id and where its file is (fileUrl), and hands the
    /// texture to onLoaded. With store off the picture is not kept once it is replaced.
    /// </summary>
    public void SetPic(string fileId, string fileUrl, Action<Texture> onLoaded = null, bool store = true)
    {
        ++mRequest;
        Texture texture = LoadFile(fileUrl);
        Show(texture, false, IsTemp || !store);
        if (onLoaded != null)
        {
            onLoaded(texture);
        }
    }

    IEnumerator LoadLater(int request, string path, bool pixelPerfect)
    {
        yield return null;
        if (delayLoadTime > 0f)
        {
            yield return new WaitForSeconds(delayLoadTime);
        }
        if (this == null || request != mRequest)
        {
            yield break;
        }
        Show(Load(path), pixelPerfect, IsTemp);
    }

    Texture Load(string path)
    {
        Texture texture = Resources.Load<Texture>(path);
        if (texture == null && !string.IsNullOrEmpty(notFoundPath))
        {
            texture = Resources.Load<Texture>(notFoundPath);
        }
        return texture;
    }

    Texture LoadFile(string location)
    {
        if (!string.IsNullOrEmpty(location) && File.Exists(location))
        {
            Texture texture = new Texture();
            texture.name = Path.GetFileNameWithoutExtension(location);
            return texture;
        }
        return string.IsNullOrEmpty(notFoundPath) ? null : Resources.Load<Texture>(notFoundPath);
    }

    void Show(Texture texture, bool pixelPerfect, bool temp)
    {
        UITexture widget = GetComponent<UITexture>();
        if (widget == null)
        {
            return;
        }

        if (mShown != null && mShown != texture && mShownTemp)
        {
            Resources.UnloadAsset(mShown);
        }
        mShown = texture;
        mShownTemp = temp;

        widget.mainTexture = texture;
        if (pixelPerfect && texture != null && texture.width > 0 && texture.height > 0)
        {
            widget.MakePixelPerfect();
        }
    }

    void OnDestroy()
    {
        if (mShown != null && (mShownTemp || IsTemp))
        {
            Resources.UnloadAsset(mShown);
        }
    }
}
