// Stand-in for the GCloudVoice plug-in: the engine behind GCloudVoice.GetEngine, a voice service
// that runs on this machine alone.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace gcloud_voice
{
    /// <summary>
    /// Keeps the state a voice engine keeps (app info, mode, the joined room and role, message
    /// key, recording and playback) and accepts or refuses each call as the engine does. Accepted
    /// requests complete with their success code at the next Poll. No one else is ever in a room,
    /// so OnMemberVoice never fires; there is no microphone, so a recording holds silence of the
    /// length it was recorded for, and speech to text finds no words in it. The voice-message
    /// store is a folder under the system's temp folder: an uploaded file gets a new file ID there,
    /// and a download of an ID it lacks fails with GV_ON_DOWNLOAD_RECORD_ERROR. Times are Unity's
    /// real time.
    /// </summary>
    class GCloudVoiceEngine : IGCloudVoice
    {
        /// <summary>Start of every recording file this engine writes, before its length in ms.</summary>
        const string RecordingMagic = "GVSR";
        /// <summary>Size of one second of recorded silence, in bytes, after the header.</summary>
        const int BytesPerSecond = 1000;

        public override event JoinRoomCompleteHandler OnJoinRoomComplete;
        public override event QuitRoomCompleteHandler OnQuitRoomComplete;
#pragma warning disable 0067
        public override event MemberVoiceHandler OnMemberVoice;
#pragma warning restore 0067
        public override event ApplyMessageKeyCompleteHandler OnApplyMessageKeyComplete;
        public override event UploadReccordFileCompleteHandler OnUploadReccordFileComplete;
        public override event DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
        public override event PlayRecordFilCompleteHandler OnPlayRecordFilComplete;
        public override event SpeechToTextHandler OnSpeechToText;

        string m_AppID;
        bool m_AppInfoSet;
        bool m_Inited;
        GCloudVoiceMode m_Mode = GCloudVoiceMode.RealTime;
        bool m_Paused;
        float m_PausedAt;

        // Completions waiting for the next Poll, in the order they were requested.
        List<Action> m_Pending = new List<Action>();

        string m_Room;              // the joined room, or null
        string m_RoomRequested;     // a room being joined or quit, until Poll completes it
        GCloudVoiceRole m_Role;
        bool m_NationalRoom;
        int m_NextMemberID = 1;

        bool m_KeyApplied;
        string m_RecordPath;        // the file being recorded, or null
        float m_RecordStart;
        string m_PlayPath;          // the file being played, or null
        float m_PlayEnd;

        static string StorePath
        {
            get { return Path.Combine(Path.GetTempPath(), "gcloudvoice-standin"); }
        }

        static float Now
        {
            get { return Time.realtimeSinceStartup; }
        }

        bool InMessageMode
        {
            get { return m_Mode == GCloudVoiceMode.Messages || m_Mode == GCloudVoiceMode.Translation; }
        }

        public override int SetAppInfo(string appID, string appKey, string openID)
        {
            if (appID == null || appKey == null || openID == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_NULL;
            }
            m_AppID = appID;
            m_AppInfoSet = true;
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        public override int Init()
        {
            if (!m_AppInfoSet)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_SETAPPINFO;
            }
            m_Inited = true;
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        public override int SetMode(GCloudVoiceMode mode)
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (!Enum.IsDefined(typeof(GCloudVoiceMode), mode))
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_INVALID;
            }
            m_Mode = mode;
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Delivers the completions requested before this call, then a playback that has reached
        /// its end. Nothing is delivered while paused.
        /// </summary>
        public override int Poll()
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (m_Paused)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
            }

            List<Action> due = m_Pending;
            m_Pending = new List<Action>();
            foreach (Action complete in due)
            {
                complete();
            }

            if (m_PlayPath != null && Now >= m_PlayEnd)
            {
                string played = m_PlayPath;
                m_PlayPath = null;
                if (OnPlayRecordFilComplete != null)
                {
                    OnPlayRecordFilComplete(GCloudVoiceCompleteCode.GV_ON_PLAYFILE_DONE, played);
                }
            }
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Holds back every completion until Resume; a recording or playback does not advance
        /// meanwhile.
        /// </summary>
        public override int Pause()
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (!m_Paused)
            {
                m_Paused = true;
                m_PausedAt = Now;
            }
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        public override int Resume()
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (m_Paused)
            {
                m_Paused = false;
                float pausedFor = Now - m_PausedAt;
                m_RecordStart += pausedFor;
                m_PlayEnd += pausedFor;
            }
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        #region Rooms
        public override int JoinTeamRoom(string roomName, int msTimeout = 10000)
        {
            return Join(roomName, false, GCloudVoiceRole.ANCHOR, msTimeout);
        }

        public override int JoinNationalRoom(string roomName, GCloudVoiceRole role, int msTimeout = 10000)
        {
            if (!Enum.IsDefined(typeof(GCloudVoiceRole), role))
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_INVALID;
            }
            return Join(roomName, true, role, msTimeout);
        }

        int Join(string roomName, bool national, GCloudVoiceRole role, int msTimeout)
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (roomName == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_NULL;
            }
            if (!IsValidRoomName(roomName) || msTimeout <= 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_INVALID;
            }
            if (m_Mode != GCloudVoiceMode.RealTime)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_MODE_STATE_ERR;
            }
            // One room at a time: the current one has to be quit first.
            if (m_Room != null || m_RoomRequested != null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_REALTIME_STATE_ERR;
            }

            m_RoomRequested = roomName;
            m_Pending.Add(() =>
            {
                m_RoomRequested = null;
                m_Room = roomName;
                m_NationalRoom = national;
                m_Role = role;
                int memberID = m_NextMemberID++;
                if (OnJoinRoomComplete != null)
                {
                    OnJoinRoomComplete(GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC, roomName, memberID);
                }
            });
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Room names are up to 127 letters, digits, '_', '-' and '.'.
        /// </summary>
        static bool IsValidRoomName(string roomName)
        {
            if (roomName.Length == 0 || roomName.Length > 127)
            {
                return false;
            }
            foreach (char c in roomName)
            {
                bool ok = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_' || c == '-' || c == '.';
                if (!ok)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Leaves the joined room; its name must be given. The mic and speaker go off with it.
        /// </summary>
        public override int QuitRoom(string roomName, int msTimeout = 10000)
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (roomName == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_NULL;
            }
            if (m_Room == null || m_RoomRequested != null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_REALTIME_STATE_ERR;
            }
            if (roomName != m_Room)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_QUIT_ROOMNAME_ERR;
            }

            m_RoomRequested = roomName;
            m_Pending.Add(() =>
            {
                m_RoomRequested = null;
                m_Room = null;
                if (OnQuitRoomComplete != null)
                {
                    OnQuitRoomComplete(GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC, roomName, 0);
                }
            });
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Only in a room, and in a national room only for an anchor. With no one else in the
        /// room, an open mic or speaker carries nothing, so only the checks are kept.
        /// </summary>
        public override int OpenMic()
        {
            int res = CheckInRoom();
            if (res == (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC && m_NationalRoom && m_Role != GCloudVoiceRole.ANCHOR)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_OPENMIC_NOTANCHOR_ERR;
            }
            return res;
        }

        public override int CloseMic()
        {
            return CheckInRoom();
        }

        public override int OpenSpeaker()
        {
            return CheckInRoom();
        }

        public override int CloseSpeaker()
        {
            return CheckInRoom();
        }

        int CheckInRoom()
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (m_Room == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_REALTIME_STATE_ERR;
            }
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        public override int SetSpeakerVolume(int vol)
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (vol < 0 || vol > 800)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_INVALID;
            }
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }
        #endregion

        #region Voice messages
        /// <summary>
        /// The key that every other voice-message call needs; asked for in Messages or
        /// Translation mode.
        /// </summary>
        public override int ApplyMessageKey(int msTimeout = 10000)
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (!InMessageMode)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_MODE_STATE_ERR;
            }
            if (msTimeout <= 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_INVALID;
            }
            m_Pending.Add(() =>
            {
                m_KeyApplied = true;
                if (OnApplyMessageKeyComplete != null)
                {
                    OnApplyMessageKeyComplete(GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC);
                }
            });
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        int CheckMessageCall()
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (!InMessageMode)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_MODE_STATE_ERR;
            }
            if (!m_KeyApplied)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_AUTHKEY;
            }
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Starts recording into the file (made, or emptied, at once); StopRecording finishes it.
        /// </summary>
        public override int StartRecording(string filePath)
        {
            int res = CheckMessageCall();
            if (res != (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC)
            {
                return res;
            }
            if (filePath == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_NULL;
            }
            if (m_RecordPath != null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_RECORDING_ERR;
            }
            try
            {
                File.WriteAllBytes(filePath, new byte[0]);
            }
            catch (Exception)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PATH_ACCESS_ERR;
            }
            m_RecordPath = filePath;
            m_RecordStart = Now;
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Ends the recording and writes it: the header, its length in ms, then its silence.
        /// </summary>
        public override int StopRecording()
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (m_RecordPath == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_RECORDING_ERR;
            }
            string path = m_RecordPath;
            m_RecordPath = null;
            float end = m_Paused ? m_PausedAt : Now;
            int ms = Math.Max(0, (int)Math.Round((end - m_RecordStart) * 1000f));
            try
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
                {
                    writer.Write(System.Text.Encoding.ASCII.GetBytes(RecordingMagic));
                    writer.Write(ms);
                    writer.Write(new byte[(long)ms * BytesPerSecond / 1000]);
                }
            }
            catch (Exception)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PATH_ACCESS_ERR;
            }
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Reads a recording's length in ms; -1 when the file is missing or not a recording.
        /// </summary>
        static int ReadRecordingLength(string path)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    byte[] magic = reader.ReadBytes(RecordingMagic.Length);
                    if (System.Text.Encoding.ASCII.GetString(magic) != RecordingMagic)
                    {
                        return -1;
                    }
                    return reader.ReadInt32();
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public override int UploadRecordedFile(string filePath, int msTimeout = 60000)
        {
            int res = CheckMessageCall();
            if (res != (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC)
            {
                return res;
            }
            if (filePath == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_NULL;
            }
            if (msTimeout <= 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_INVALID;
            }
            if (!File.Exists(filePath))
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PATH_ACCESS_ERR;
            }
            m_Pending.Add(() =>
            {
                GCloudVoiceCompleteCode code = GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE;
                string fileID = Guid.NewGuid().ToString("N");
                try
                {
                    Directory.CreateDirectory(StoreFolder());
                    File.Copy(filePath, StoreFile(fileID));
                }
                catch (Exception)
                {
                    code = GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_ERROR;
                    fileID = string.Empty;
                }
                if (OnUploadReccordFileComplete != null)
                {
                    OnUploadReccordFileComplete(code, filePath, fileID);
                }
            });
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Fetches an uploaded file into downloadFilePath (its folder is made when missing).
        /// </summary>
        public override int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout = 60000)
        {
            int res = CheckMessageCall();
            if (res != (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC)
            {
                return res;
            }
            if (fileID == null || downloadFilePath == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_NULL;
            }
            if (msTimeout <= 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_INVALID;
            }
            m_Pending.Add(() =>
            {
                GCloudVoiceCompleteCode code = GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_ERROR;
                if (IsStoredFile(fileID))
                {
                    try
                    {
                        string folder = Path.GetDirectoryName(Path.GetFullPath(downloadFilePath));
                        Directory.CreateDirectory(folder);
                        File.Copy(StoreFile(fileID), downloadFilePath, true);
                        code = GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE;
                    }
                    catch (Exception)
                    {
                    }
                }
                if (OnDownloadRecordFileComplete != null)
                {
                    OnDownloadRecordFileComplete(code, downloadFilePath, fileID);
                }
            });
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Plays a recording; GV_ON_PLAYFILE_DONE comes from the first Poll after its length has
        /// passed. A new playback replaces the one still playing, which then reports nothing.
        /// </summary>
        public override int PlayRecordedFile(string downloadFilePath)
        {
            int res = CheckMessageCall();
            if (res != (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC)
            {
                return res;
            }
            if (downloadFilePath == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_NULL;
            }
            if (!File.Exists(downloadFilePath))
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PATH_ACCESS_ERR;
            }
            int ms = ReadRecordingLength(downloadFilePath);
            if (ms < 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_OPENFILE_ERR;
            }
            m_PlayPath = downloadFilePath;
            m_PlayEnd = (m_Paused ? m_PausedAt : Now) + ms / 1000f;
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// Turns an uploaded recording into text, in Translation mode. The stand-in's recordings
        /// hold silence, so the text is empty; an unknown file ID gives GV_ON_STT_APIERR.
        /// </summary>
        public override int SpeechToText(string fileID, int language = 0, int msTimeout = 6000)
        {
            int res = CheckMessageCall();
            if (res != (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC)
            {
                return res;
            }
            if (m_Mode != GCloudVoiceMode.Translation)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_MODE_STATE_ERR;
            }
            if (fileID == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_NULL;
            }
            if (msTimeout <= 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_INVALID;
            }
            m_Pending.Add(() =>
            {
                GCloudVoiceCompleteCode code = IsStoredFile(fileID) ? GCloudVoiceCompleteCode.GV_ON_STT_SUCC : GCloudVoiceCompleteCode.GV_ON_STT_APIERR;
                if (OnSpeechToText != null)
                {
                    OnSpeechToText(code, fileID, string.Empty);
                }
            });
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        public override int GetFileParam(string filepath, int[] bytes, float[] seconds)
        {
            if (!m_Inited)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_NEED_INIT;
            }
            if (filepath == null || bytes == null || seconds == null)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_NULL;
            }
            if (bytes.Length == 0 || seconds.Length == 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_PARAM_INVALID;
            }
            int ms = ReadRecordingLength(filepath);
            if (ms < 0)
            {
                return (int)GCloudVoiceErr.GCLOUD_VOICE_OPENFILE_ERR;
            }
            bytes[0] = (int)new FileInfo(filepath).Length;
            seconds[0] = ms / 1000f;
            return (int)GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        }

        /// <summary>
        /// The store folder of this app; file IDs are the names of the files in it.
        /// </summary>
        string StoreFolder()
        {
            string app = string.IsNullOrEmpty(m_AppID) ? "default" : m_AppID;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                app = app.Replace(c, '_');
            }
            return Path.Combine(StorePath, app);
        }

        string StoreFile(string fileID)
        {
            return Path.Combine(StoreFolder(), fileID);
        }

        bool IsStoredFile(string fileID)
        {
            // File IDs are the 32 hex digits this engine gives out, so no ID can name a path
            // outside the store.
            if (fileID.Length != 32)
            {
                return false;
            }
            foreach (char c in fileID)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }
            return File.Exists(StoreFile(fileID));
        }
        #endregion
    }
}
