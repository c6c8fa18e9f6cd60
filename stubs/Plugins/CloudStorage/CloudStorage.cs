// Stand-in for the cloud file storage service's client. The files are kept in a folder on this
// machine (CloudStorage under Application.temporaryCachePath) instead of a remote bucket: an
// upload copies the file there under a new file id, and the stored copy's path is its URL; a
// download gives the stored copy's path. Each answer is given at once, through its callback.
using System;
using System.IO;
using UnityEngine;

public static class CloudStorage
{
    /// <summary>The folder that holds the stored files.</summary>
    public static string Root
    {
        get
        {
            string path = Path.Combine(Application.temporaryCachePath, "CloudStorage");
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>
    /// Stores a copy of the local file in the folder (a path under the store, such as "Photo");
    /// onDone gets the new file id ("folder/name") and the URL of the stored copy.
    /// </summary>
    public static void Upload(string folder, string localPath, Action<string, string> onDone, Action<string> onError)
    {
        if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
        {
            onError("no file to upload: " + localPath);
            return;
        }
        string fileId = folder + "/" + Guid.NewGuid().ToString("N") + Path.GetExtension(localPath);
        string stored = PathOf(fileId);
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(stored));
            File.Copy(localPath, stored, true);
        }
        catch (Exception e)
        {
            onError(e.Message);
            return;
        }
        onDone(fileId, stored.Replace('\\', '/'));
    }

    /// <summary>
    /// Finds a stored file by its id, else by its URL; onDone gets the path of the file on this
    /// machine. A file the store does not hold is an error.
    /// </summary>
    public static void Download(string fileId, string url, Action<string> onDone, Action<string> onError)
    {
        string path = Stored(fileId, true);
        if (path == null)
        {
            path = Stored(url, false);
        }
        if (path == null)
        {
            onError("no such file: " + (string.IsNullOrEmpty(fileId) ? url : fileId));
            return;
        }
        onDone(path.Replace('\\', '/'));
    }

    /// <summary>The stored file named by an id or a URL (a path); null when the store lacks it.</summary>
    static string Stored(string name, bool isId)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        try
        {
            string path = isId ? PathOf(name) : Path.GetFullPath(name);
            return IsInStore(path) && File.Exists(path) ? path : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    static string PathOf(string fileId)
    {
        return Path.GetFullPath(Path.Combine(Root, fileId));
    }

    static bool IsInStore(string fullPath)
    {
        string root = Path.GetFullPath(Root) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(root, StringComparison.Ordinal);
    }
}
