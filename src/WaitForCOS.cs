/*
 * Lets a coroutine yield until a storage load or upload finishes. The constructor starts the
 * operation through COSManager with this object's handlers, and MoveNext keeps returning true
 * until a success or error handler marks the wait complete. Success handlers write the returned id
 * or path back into the shared COSData, and the error handler stores the type and message in Error
 * and ErrorMsg.
 */
using UnityEngine;
using System.Collections;

public class WaitForCOS : IEnumerator
{
	private string mError;
	private string mErrorMsg;
	private bool completed = false;
	private COSData customData;
	/**
	 * 	初始化
	 * 	@param		data		操作数据
	 */
	public WaitForCOS(COSData data){
		customData = data;
		// A null data completes the wait at once, with error type data and an empty message.
		if (customData == null) {
			ErrorHandler("data",string.Empty);
			return;
		}
		// Only load and upload start an operation. For any other type no handler is registered, so
		// MoveNext keeps returning true.
		if (customData.type == COS.OPType.load) {
			COSManager.loadFile(customData.fileId,customData.fileUrl,LoadCompletedHandler,ErrorHandler);
		}
		else if (customData.type == COS.OPType.upload) {
			COSManager.uploadFile((int)customData.fileType,customData.fileUrl,UploadCompletedHandler,ErrorHandler);
		}
    }

	public string Error
	{
		get { return this.mError; }
	}

	public string ErrorMsg
	{
		get { return this.mErrorMsg; }
	}

	public string FileId {
		get {
			if (customData != null) {
				return customData.fileId;
			}
			return string.Empty;
		}
	}

	public string FilePath {
		get {
			if (customData != null) {
				return customData.fileUrl;
			}
			return string.Empty;
		}
	}

	public COSData Data {
		get { return customData; }
	}
	
    #region Event Handler
	/// <summary> 成功下载一个文件的事件处理</summary>
	private void LoadCompletedHandler (string filePath){
		if (customData != null) {
			customData.fileUrl = filePath;
		}
		Complete ();
	}
	
	/// <summary> 成功删除一个文件的事件处理</summary>
	private void DeleteCompletedHandler (string fileId){
		if (customData != null) {
			customData.fileId = fileId;
		}
		Complete();
	} 

	/** 文件上传完成回调函数
	 *  @param      fileid      文件标识
	 *  @param      filePath      文件访问URL      
	 */ 
	private void UploadCompletedHandler(string fileId, string filePath){
		if (customData != null) {
			customData.fileId = fileId;
		}
		if (customData != null) {
			customData.fileUrl = filePath;
		}
		Complete();
	}
	#endregion

	#region Error Handler
	
	/** 文件操作错误回调函数
	 *  @param      errorType      操作类型      
	 *  @param      errorMessage   错误消息      
	 */ 
	private void ErrorHandler(string errorType, string errorMessage)
	{
		// Errors also complete the wait, so callers must check Error afterwards to tell a failure
		// from a success.
		this.mError = errorType;
		this.mErrorMsg = errorMessage;
		Complete();
	}
	#endregion
	
	public object Current
	{
		get
		{
			return null;
		}
	}

	private void Complete(){
		this.completed = true;
	}

	public bool MoveNext()
    {
        return !this.completed;
    }


    public void Reset()
    {
    }
}
