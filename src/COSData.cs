/*
 * Carries one storage operation's kind, file type, file id and file URL.
 */
using UnityEngine;

//上传文件使用的数据格式
public class COSData {
	public COS.OPType type;
	public COSManager.FileType fileType;
	public string fileId;
	public string fileUrl;
}
