using System.IO;
using UnityEngine;

/// <summary>
/// Reads the files packed inside the game's package (the streaming assets).
/// </summary>
public static class AndroidAgent
{
    /// <summary>
    /// The bytes of the packed file at that path (relative to the package's assets); null when the
    /// package has no such file.
    /// </summary>
    public static byte[] LoadAB(string path)
    {
        string fullPath = Path.Combine(Application.streamingAssetsPath, path);
        if (!File.Exists(fullPath))
        {
            sdolib.DebugerLog.LogWarning("AndroidAgent: no packed file " + path);
            return null;
        }
        return File.ReadAllBytes(fullPath);
    }
}
