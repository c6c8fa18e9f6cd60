/// <summary>
/// A voice message: the recording (its voice-service file id, or the recorded data when no voice
/// service is on), its length in seconds and the text it was turned into (message).
/// </summary>
public class RecordChatVO : ChatVO
{
    public string fileId = string.Empty;
    public byte[] data;
    public int recordTime;
}
