using System.IO;

/// <summary>
/// Files and folders on the device.
/// </summary>
public static class FileUtils
{
    /// <summary>
    /// True when a file or a folder is at the path.
    /// </summary>
    public static bool isExists(string path)
    {
        return !string.IsNullOrEmpty(path) && (File.Exists(path) || Directory.Exists(path));
    }

    /// <summary>
    /// Makes the folder, and the folders above it, where missing.
    /// </summary>
    public static void createDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    /// <summary>
    /// Deletes the file, or the folder with all it holds; nothing at the path is no error.
    /// </summary>
    public static void deleteFile(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        else if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
    }
}
