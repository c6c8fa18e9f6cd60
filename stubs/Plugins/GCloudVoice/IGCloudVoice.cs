// Stand-in for the GCloudVoice plug-in: IGCloudVoice, the engine's interface as the game calls it.
namespace gcloud_voice
{
    /// <summary>
    /// The voice engine. Each call returns a GCloudVoiceErr as an int at once; the requests that
    /// take time (joining, quitting, applying the message key, uploading, downloading, speech to
    /// text, playing a file) report their outcome through the events below, which fire only from
    /// Poll, on the caller's thread.
    /// </summary>
    public abstract class IGCloudVoice
    {
        public enum GCloudVoiceCompleteCode
        {
            GV_ON_JOINROOM_SUCC = 1,
            GV_ON_JOINROOM_TIMEOUT,
            GV_ON_JOINROOM_SVR_ERR,
            GV_ON_JOINROOM_UNKNOWN,
            GV_ON_NET_ERR,
            GV_ON_QUITROOM_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_TIMEOUT,
            GV_ON_MESSAGE_KEY_APPLIED_SVR_ERR,
            GV_ON_MESSAGE_KEY_APPLIED_UNKNOWN,
            GV_ON_UPLOAD_RECORD_DONE,
            GV_ON_UPLOAD_RECORD_ERROR,
            GV_ON_DOWNLOAD_RECORD_DONE,
            GV_ON_DOWNLOAD_RECORD_ERROR,
            GV_ON_STT_SUCC,
            GV_ON_STT_TIMEOUT,
            GV_ON_STT_APIERR,
            GV_ON_PLAYFILE_DONE,
        }

        public delegate void JoinRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void QuitRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        /// <summary>members holds count pairs laid out flat: member ID, then how long it has spoken (ms).</summary>
        public delegate void MemberVoiceHandler(int[] members, int count);
        public delegate void ApplyMessageKeyCompleteHandler(GCloudVoiceCompleteCode code);
        public delegate void UploadReccordFileCompleteHandler(GCloudVoiceCompleteCode code, string filepath, string fileid);
        public delegate void DownloadRecordFileCompleteHandler(GCloudVoiceCompleteCode code, string filepath, string fileid);
        public delegate void PlayRecordFilCompleteHandler(GCloudVoiceCompleteCode code, string filepath);
        public delegate void SpeechToTextHandler(GCloudVoiceCompleteCode code, string fileID, string result);

        public abstract event JoinRoomCompleteHandler OnJoinRoomComplete;
        public abstract event QuitRoomCompleteHandler OnQuitRoomComplete;
        public abstract event MemberVoiceHandler OnMemberVoice;
        public abstract event ApplyMessageKeyCompleteHandler OnApplyMessageKeyComplete;
        public abstract event UploadReccordFileCompleteHandler OnUploadReccordFileComplete;
        public abstract event DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
        public abstract event PlayRecordFilCompleteHandler OnPlayRecordFilComplete;
        public abstract event SpeechToTextHandler OnSpeechToText;

        public abstract int SetAppInfo(string appID, string appKey, string openID);
        public abstract int Init();
        public abstract int SetMode(GCloudVoiceMode mode);
        public abstract int Poll();
        public abstract int Pause();
        public abstract int Resume();

        public abstract int JoinTeamRoom(string roomName, int msTimeout = 10000);
        public abstract int JoinNationalRoom(string roomName, GCloudVoiceRole role, int msTimeout = 10000);
        public abstract int QuitRoom(string roomName, int msTimeout = 10000);
        public abstract int OpenMic();
        public abstract int CloseMic();
        public abstract int OpenSpeaker();
        public abstract int CloseSpeaker();
        /// <summary>Volume from 0 to 800 (100 is the recording's own level).</summary>
        public abstract int SetSpeakerVolume(int vol);

        public abstract int ApplyMessageKey(int msTimeout = 10000);
        public abstract int StartRecording(string filePath);
        public abstract int StopRecording();
        public abstract int UploadRecordedFile(string filePath, int msTimeout = 60000);
        public abstract int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout = 60000);
        public abstract int PlayRecordedFile(string downloadFilePath);
        public abstract int SpeechToText(string fileID, int language = 0, int msTimeout = 6000);
        /// <summary>Fills bytes[0] with the recording's size and seconds[0] with its length.</summary>
        public abstract int GetFileParam(string filepath, int[] bytes, float[] seconds);
    }
}
