using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Gets a photo from the player, picked from the device's pictures or taken with its camera, and
/// uploads it to the file storage. Yield it from a coroutine to wait until it ends. An empty Error
/// means FileId and FilePath hold the uploaded photo; a player who backs out gives the Error
/// "cancel" and no ErrorMsg, so nothing needs to be shown.
/// </summary>
public class WaitForPhoto : IEnumerator
{
    public enum ControlType
    {
        /// <summary>From the device's pictures.</summary>
        Pick,
        /// <summary>With the camera.</summary>
        Take,
    }

    const string DefaultFileName = "photo.jpg";

    string mError;
    string mErrorMsg;
    string mFileId = string.Empty;
    string mFilePath = string.Empty;
    bool completed;

    /// <summary>
    /// fileName names the photo's file on the device until it is uploaded (null for the default);
    /// width and height are the size the photo is cut to.
    /// </summary>
    public WaitForPhoto(ControlType type, string fileName, int width, int height)
    {
        string savePath = Path.Combine(Application.temporaryCachePath, string.IsNullOrEmpty(fileName) ? DefaultFileName : fileName);
        if (type == ControlType.Take)
        {
            PlatformSdk.TakePhoto(width, height, savePath, PhotoHandler);
        }
        else
        {
            PlatformSdk.PickPhoto(width, height, savePath, PhotoHandler);
        }
    }

    public string Error
    {
        get { return mError; }
    }

    public string ErrorMsg
    {
        get { return mErrorMsg; }
    }

    public string FileId
    {
        get { return mFileId; }
    }

    /// <summary>
    /// The uploaded photo's URL.
    /// </summary>
    public string FilePath
    {
        get { return mFilePath; }
    }

    void PhotoHandler(int errorCode, string path)
    {
        if (errorCode == PlatformSdk.ErrorCancelled)
        {
            ErrorHandler("cancel", string.Empty);
            return;
        }
        if (errorCode != PlatformSdk.Ok)
        {
            ErrorHandler("photo", Singleton<StringTableReader>.instance.GetItem("photo_fail"));
            return;
        }
        COSManager.uploadFile((int)COSManager.FileType.Photo, path, UploadCompletedHandler, ErrorHandler);
    }

    void UploadCompletedHandler(string fileId, string url)
    {
        mFileId = fileId;
        mFilePath = url;
        completed = true;
    }

    void ErrorHandler(string errorType, string errorMessage)
    {
        mError = errorType;
        mErrorMsg = errorMessage;
        completed = true;
    }

    public object Current
    {
        get { return null; }
    }

    /// <summary>
    /// True while the photo is not yet uploaded nor failed, which keeps the coroutine waiting.
    /// </summary>
    public bool MoveNext()
    {
        return !completed;
    }

    public void Reset()
    {
    }
}
