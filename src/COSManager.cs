using System;

/// <summary>
/// Loads and uploads the players' files (pictures) through the cloud file storage. Each operation
/// ends by calling one of its two callbacks: success, or error with the operation's name (a
/// COS.OPType) as the error type and the storage's message.
/// </summary>
public static class COSManager
{
    /// <summary>
    /// The kind of a stored file; each kind has its own folder in the storage.
    /// </summary>
    public enum FileType
    {
        Photo = 0,
    }

    /// <summary>
    /// Fetches the stored file with that id (else at that URL); onLoaded gets the path of the file
    /// on this device. A file the storage does not hold fails.
    /// </summary>
    public static void loadFile(string fileId, string fileUrl, Action<string> onLoaded, Action<string, string> onError)
    {
        CloudStorage.Download(fileId, fileUrl,
            path =>
            {
                if (onLoaded != null)
                {
                    onLoaded(path);
                }
            },
            message => Fail(COS.OPType.load, message, onError));
    }

    /// <summary>
    /// Stores the file at filePath on this device as a file of that FileType; onUploaded gets its
    /// new file id and its URL.
    /// </summary>
    public static void uploadFile(int fileType, string filePath, Action<string, string> onUploaded, Action<string, string> onError)
    {
        string folder = Enum.IsDefined(typeof(FileType), fileType) ? ((FileType)fileType).ToString() : "File" + fileType;
        CloudStorage.Upload(folder, filePath,
            (fileId, url) =>
            {
                if (onUploaded != null)
                {
                    onUploaded(fileId, url);
                }
            },
            message => Fail(COS.OPType.upload, message, onError));
    }

    static void Fail(COS.OPType type, string message, Action<string, string> onError)
    {
        sdolib.DebugerLog.LogWarning("COSManager: " + type + " failed: " + message);
        if (onError != null)
        {
            onError(type.ToString(), message);
        }
    }
}
