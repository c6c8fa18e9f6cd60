/*
 * Runs the game's voice chat on the IGCloudVoice engine. It covers real-time rooms (join, quit,
 * mic and speaker) and voice messages (key, record, upload, speech-to-text, download, play). The
 * engine is created only by InitVoice, reached through OnPreGameStateChanged once RegisterEvent
 * has hooked the game state events, and Update polls it every frame. Room changes go through
 * VoiceTypeChanged, which builds a room name and starts the DoJoinRoom or DoQuitRoom coroutine.
 * The coroutine handle fields act as busy flags, so only one join, quit, record or play runs at a
 * time. Engine completion handlers pass results to the callback stored by the latest request, and
 * the joined-room name, type and role are shared by all of these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using gcloud_voice;
using UnityEngine;
using Random = UnityEngine.Random;
using SDO;

public class GVoiceManager : SingletonBehaviour<GVoiceManager> {

    /// <summary>
    /// Null until InitVoice gets an engine, and set back to null by Reset. While it is null, nearly
    /// every public method returns false or does nothing, so calls made before the first WorldMap
    /// entry have no effect.
    /// </summary>
    private IGCloudVoice m_Engine;
    /// <summary>
    /// Overwritten in InitVoice from the table reader before SetAppInfo is called; m_AppKey below
    /// is handled the same way.
    /// </summary>
    private string m_AppID = "YOUR_APP_ID";                             //AppID        
    private string m_AppKey = "YOUR_APP_KEY";       //AppKey
    /// <summary>
    /// Passed to SpeechToText. Nothing in this class assigns it, so it keeps the int default 0.
    /// </summary>
    private int m_Language;                            //直播模式默认为中文

    /// <summary>
    /// Becomes true on a successful key apply and is never set back to false here; exposed through
    /// appledKey.
    /// </summary>
    private bool m_ApplyedKey;

    //此下属性为记录当前是否已加入RealTime房间,及房间的名称,便于SetMode之前作检测.
    private string m_JoinedRoomName = string.Empty;                //当前加入的房间名称
    /// <summary>
    /// Timeout in milliseconds for join, quit, key apply and speech-to-text. Upload and download
    /// pass their own literal 60000 instead.
    /// </summary>
    private int m_msTimeout = 10000;               //10秒的等待时间.

    //对应点击按钮时的回调
    private Action<bool> m_JoinRoomCallback;
    /// <summary>
    /// Each of these fields holds the callback of only the latest request of its kind. A second
    /// request made before the first completes replaces it, so the first caller's callback is not
    /// invoked.
    /// </summary>
    private Action<bool> m_QuitRoomCallback;
    private Action<bool> m_ApplyMessageKeyCallabck;
    private Action<bool, ChatType, long> m_StopRecordCallback;
    private Action<bool, string, string> m_UpLoadRecordCallBack;
    private Action<bool, string, string> m_TranslateRecordCallBack;
    private Action<bool, string, string> m_DownLoadRecordCallabck;
    private Action<bool> m_PlayRecordCallabck;

    /// <summary>
    /// The user's mic preference. SwitchMic applies it to the engine only while a room is joined,
    /// and JoinRoomCompleteHandler applies it when a join succeeds.
    /// </summary>
    private bool m_MicOpen = true;
    public List<Action<bool>> m_MicStateChanged = new List<Action<bool>>();

    /// <summary>
    /// Invoked through WeakAction.Execute with the new type and role after Clear, after a
    /// successful join and after a successful quit.
    /// </summary>
    public List<Action<VoiceRoomType, GCloudVoiceRole>> m_VoiceTypeChanged = new List<Action<VoiceRoomType, GCloudVoiceRole>>();

    /// <summary>
    /// Set from the Req_GetAnchor response and from Noti_AnchorWork. AnchorWorking reports it only
    /// while the anchor ID list is non-empty.
    /// </summary>
    bool m_AnchorWork;                           // 开播
    GCloudVoiceRole m_CurrentVoiceRole = GCloudVoiceRole.AUDIENCE;       //当前语音角色

    /// <summary>
    /// Filled by Req_GetAnchor. Its first entry names the room that AnchorRoom builds.
    /// </summary>
    public List<long> m_arrAnchorIDs = new List<long>();    //主播ID
    VoiceRoomType m_CurrentVoiceType;       //当前语音类型

    /// <summary>
    /// A non-null handle means that coroutine is still running, and each coroutine sets its own
    /// handle back to null when it ends. HasPendingCoroutine, StartRecord and TryPlayMesaageFile
    /// check these four handles before starting more work.
    /// </summary>
    Coroutine m_QuitRoomCoroutine = null;          //退出房间Coroutine            
    Coroutine m_JoinRoomCoroutine = null;          //加入房间Coroutine
    Coroutine m_RecordAndSendCortinue = null;      //录制并上传Coroutine
    Coroutine m_PlayVoiceCoroutine = null;
    /// <summary>
    /// Kept so that CancelRecord can stop the record task directly.
    /// </summary>
    RecordAndSend_VoiceMessageTask m_RecordTask;

    public bool appledKey
    {
        get { return m_ApplyedKey; }
    }

    public bool micOpen
    {
        get { return m_MicOpen; }
    }

    public VoiceRoomType curVoiceType
    {
        get { return m_CurrentVoiceType; }
    }

    public GCloudVoiceRole curVoiceRole
    {
        get { return m_CurrentVoiceRole; }
    }

	// 是否在开播状态
	public bool AnchorWorking(){
		// With no anchor IDs this reports false whatever m_AnchorWork holds.
		if(m_arrAnchorIDs.Count==0){
			return false;
		}
		return m_AnchorWork;
	}

	// 主播房间名称
	public string AnchorRoom(){
		string room = string.Empty;
		if(m_arrAnchorIDs.Count>0){
			// For example, a first anchor ID of 1001 gives "anchor_1001_". VoiceTypeChanged builds
			// the same pattern from the player's own role ID, and DoJoinRoom replaces that name
			// with this one.
			room =string.Format("anchor_{0}_",m_arrAnchorIDs[0]);
		}
		return room;
	}

    void Start()
    {
    }

    //Enter or Quit game to clear voice
    public void Clear()
    {
        // The quit runs on a coroutine whose handle is not stored, so HasPendingCoroutine does not
        // see it. The room name is cleared at once instead of waiting for the quit result.
        if (m_JoinedRoomName != string.Empty)
        {
            StartCoroutine(DoQuitRoom(m_JoinedRoomName, m_CurrentVoiceType, false));

            m_JoinedRoomName = string.Empty;
        }

        //数据结构清理为只有背景音乐
        m_JoinRoomCoroutine = null;
        // Setting the handles to null only forgets them. The coroutines are not stopped, and each
        // sets its handle to null again when it finishes.
        m_QuitRoomCoroutine = null;
        m_PlayVoiceCoroutine = null;
        m_RecordAndSendCortinue = null;
        // Voice state is reset to background music with the AUDIENCE role, and listeners are told
        // before the cached voice files are removed.
        m_CurrentVoiceType = VoiceRoomType.BackMusic;
        m_CurrentVoiceRole = GCloudVoiceRole.AUDIENCE;
        WeakAction.Execute(m_VoiceTypeChanged, m_CurrentVoiceType, m_CurrentVoiceRole);

        //delete file
        ClearVoiceFileCache();
    }

    public void RegisterEvent()
    {
        // InitVoice is reached only through OnPreGameStateChanged, so the engine is never created
        // unless this method has run.
        SingletonBehaviour<GameManager>.instance.PreGameStateChangeAction.Add(OnPreGameStateChanged);
        SingletonBehaviour<GameManager>.instance.GameStateChangeAction.Add(OnGameStateChanged);

        Singleton<GuildProxy>.instance.m_ResetGuild += OnResetGuild;

        // Routes the server's switch-voice and anchor on/off notices to Noti_SwitchVoice and
        // Noti_AnchorWork.
        SingletonBehaviour<NetworkManager>.instance.Register(Convert.ToUInt16(MSGID_CONTROLSERVER.NOTI_SWITCHVOICE), Noti_SwitchVoice);
        SingletonBehaviour<NetworkManager>.instance.Register(Convert.ToUInt16(MSGID_CONTROLSERVER.NOTI_ANCHOR_WORK), Noti_AnchorWork);
    }

    public void AddLog2(string msg, params object[] strs)
    {
        // The placeholders in msg must match strs; for example, AddLog2("room {0}", "a") logs
        // "room a".
        msg = string.Format(msg, strs);
        sdolib.DebugerLog.LogWarning(msg);
    }

    /// <summary>
    ///  键时候调用
    /// </summary>
    /// <returns>返回当前的Mic开关状态</returns>
    public bool SwitchMic()
    {
        //状态归反
        m_MicOpen = !m_MicOpen;

        //继续通知相关的委托
        WeakAction.Execute(m_MicStateChanged, m_MicOpen);

        //限制引擎来处理, 只有在加入房间时才需要处理.
        if (m_Engine != null && m_JoinedRoomName != string.Empty)
        {
            // Outside a room, the toggle only changes the flag and notifies listeners; the next
            // successful join opens the mic if the flag is true. The method returns the new state,
            // so open becomes closed and returns false.
            if (m_MicOpen)
            {
                m_Engine.OpenMic();
            }
            else
            {
                m_Engine.CloseMic();
            }
        }

        return m_MicOpen;
    }

    private void InitVoice()
    {
        // With the "GVoice" module toggle off, this returns with m_Engine still null, and
        // OnPreGameStateChanged tries again on every later entry to WorldMap.
        if (!Singleton<ModuleToggleReader>.instance.GetItem("GVoice")) return;

        try
        {
            m_AppID = Singleton<OtherTableReader>.instance.GetItem("voice_id");
            m_AppKey = Singleton<OtherTableReader>.instance.GetItem("voice_key");
            // m_Engine is kept as soon as GetEngine returns it. The codes returned by SetAppInfo
            // and Init are stored in res but no decision is based on them. An exception is logged
            // by its message only.
            m_Engine = GCloudVoice.GetEngine();

            if (m_Engine != null)
            {
                // The engine identifies the user by the current role ID, so initialisation needs a
                // known role.
                string openId = SingletonMonoBehaviour<RoleManager>.instance.RoleId.ToString();
                GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.SetAppInfo(m_AppID, m_AppKey, openId);
                res = (GCloudVoiceErr)m_Engine.Init();
            }
        }
        catch (Exception e)
        {
            sdolib.DebugerLog.LogError(e.Message);
        }
    }

    /// <summary>
    /// 切换模式
    /// </summary>
    /// <param name="mode"></param>
    /// <returns></returns>
    public bool SwitchMode(GCloudVoiceMode mode)
    {
        // Returns false when there is no engine or SetMode fails, and true otherwise. Only
        // Messages and Translation attach handlers here; RealTime attaches nothing, because the
        // join and quit methods attach their own.
        if (m_Engine == null)
        {

            return false;
        }

        GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.SetMode(mode);
        if (res != GCloudVoiceErr.GCLOUD_VOICE_SUCC)
        {

            return false;
        }

        switch (mode)
        {
            //中译英, 普通消息不需要语音转文字, skip it.
            case GCloudVoiceMode.Translation:
            //普通语音消息
            case GCloudVoiceMode.Messages:

                //管理Key 完成之后的事件, skip it.
                m_Engine.OnApplyMessageKeyComplete -= OnApplyMessageKeyComplete;
                // Removing a handler before adding it leaves exactly one subscription, however
                // often SwitchMode is called with a message mode. The same pattern is used for
                // every handler in this case. These handlers, including the key-apply one, are
                // attached only here.
                m_Engine.OnApplyMessageKeyComplete += OnApplyMessageKeyComplete;

                //语音上传完成之后的事件
                m_Engine.OnUploadReccordFileComplete -= OnUploadReccordFileComplete;
                m_Engine.OnUploadReccordFileComplete += OnUploadReccordFileComplete;

                // 语音下载完成之后的事件
                m_Engine.OnDownloadRecordFileComplete -= OnDownloadRecordFileComplete;
                m_Engine.OnDownloadRecordFileComplete += OnDownloadRecordFileComplete;

                //语音文件播放结束之后的事件
                m_Engine.OnPlayRecordFilComplete -= OnPlayRecordFilComplete;
                m_Engine.OnPlayRecordFilComplete += OnPlayRecordFilComplete;


                //语音转换文字的事件
                m_Engine.OnSpeechToText -= OnSpeechToTextComplete;
                m_Engine.OnSpeechToText += OnSpeechToTextComplete;

                break;

            default:
                break;
        }

        return true;
    }

    #region String Voice
    /// <summary>
    /// 加入房间
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="roomID"></param>
    /// <returns></returns>
    public bool JoinTeamRoom(Action<bool> callback, string roomID)
    {
        //1. 如果未加入房间, 则SetMode
        if (m_Engine == null)
        {
            return false;
        }

        // The callback is stored before the join request. The result of SwitchMode is ignored, so
        // the join is tried even if SetMode failed.
        m_JoinRoomCallback = callback;

        //房间模式只用加入一次
        SwitchMode(GCloudVoiceMode.RealTime);

        //2. 加入房间, 需要房间名称, 和房间内房间号.
        GCloudVoiceErr res = GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        // The return value covers only whether the request was accepted. The real outcome arrives
        // later through JoinRoomCompleteHandler and the stored callback.
        res = (GCloudVoiceErr)m_Engine.JoinTeamRoom(roomID, m_msTimeout);

        m_Engine.OnJoinRoomComplete -= JoinRoomCompleteHandler;
        m_Engine.OnJoinRoomComplete += JoinRoomCompleteHandler;
        return res == GCloudVoiceErr.GCLOUD_VOICE_SUCC;
    }
    /// <summary>
    /// Same flow as JoinTeamRoom, but it passes a voice role to the engine; the role defaults to
    /// AUDIENCE.
    /// </summary>
    public bool JoinNationalRoom(Action<bool> callback, string roomID, GCloudVoiceRole eVoiceRole= GCloudVoiceRole.AUDIENCE)
    {
        //1. 如果未加入房间, 则SetMode
        if (m_Engine == null)
        {
            return false;
        }

        m_JoinRoomCallback = callback;

        //房间模式只用加入一次
        SwitchMode(GCloudVoiceMode.RealTime);

        //2. 加入房间, 需要房间名称, 和房间内房间号.
        GCloudVoiceErr res = GCloudVoiceErr.GCLOUD_VOICE_SUCC;
        res = (GCloudVoiceErr)m_Engine.JoinNationalRoom(roomID, eVoiceRole, m_msTimeout);

        m_Engine.OnJoinRoomComplete -= JoinRoomCompleteHandler;
        m_Engine.OnJoinRoomComplete += JoinRoomCompleteHandler;

        return res == GCloudVoiceErr.GCLOUD_VOICE_SUCC;
    }
    /// <summary>
    /// On success, the mic opens only if the user's preference is on, and the speaker always opens.
    /// Speaker volume and the member-voice handler are set whatever the completion code.
    /// </summary>
    public void JoinRoomCompleteHandler(IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
    {
        if (m_Engine == null)
        {
            return;
        }

        if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC)
        {
            GCloudVoiceErr res = GCloudVoiceErr.GCLOUD_VOICE_SUCC;
            //强制性要求不麦, 但也需要开启扬声器
            if (m_MicOpen)
            {
                res = (GCloudVoiceErr)m_Engine.OpenMic();
            }
            res = (GCloudVoiceErr)m_Engine.OpenSpeaker();
        }

        // The same volume value is used in PlayRecord.
        m_Engine.SetSpeakerVolume(450);
        // This is added without a prior removal, so each join completion adds one more
        // subscription, and QuitRoomCompleteHandler removes one.
        m_Engine.OnMemberVoice += OnMemberVoice;
        if (m_JoinRoomCallback != null)
        {
            // The callback receives true only for GV_ON_JOINROOM_SUCC.
            m_JoinRoomCallback(code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC);
        }
    }

    /// <summary>
    /// 退出房间
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public bool QuitRoom(Action<bool> callback, string toQuitRoom)
    {
        if (m_Engine == null)
        {
            return false;
        }

        //包括对方的数据异常。
        if (toQuitRoom == string.Empty)
        {
            // An empty name returns before the callback is stored, so that callback is never
            // invoked.
            return false;
        }

        m_QuitRoomCallback = callback;

        GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.QuitRoom(toQuitRoom, m_msTimeout);

        m_Engine.OnQuitRoomComplete -= QuitRoomCompleteHandler;
        m_Engine.OnQuitRoomComplete += QuitRoomCompleteHandler;

        return res == GCloudVoiceErr.GCLOUD_VOICE_SUCC;
    }

    /// <summary>
    /// Mic and speaker close and the room name is cleared whatever the code, so even a failed quit
    /// leaves the manager marked as not joined. Only the callback gets the success flag.
    /// </summary>
    public void QuitRoomCompleteHandler(IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
    {
        if (m_Engine == null)
        {
            return;
        }

        m_Engine.CloseMic();
        m_Engine.CloseSpeaker();

        m_JoinedRoomName = string.Empty;
        m_Engine.OnQuitRoomComplete -= QuitRoomCompleteHandler;
        m_Engine.OnMemberVoice -= OnMemberVoice;
        if (m_QuitRoomCallback != null)
        {
            m_QuitRoomCallback(code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC);
        }
    }
    #endregion

    #region Message Voice
    /// <summary>
    /// The array is packed in pairs, with a member ID at index 2i and that member's speaking time
    /// at 2i+1. With count 2, indices 0 to 3 are read. The values are read but not used.
    /// </summary>
    public void OnMemberVoice(int[] members, int count)
    {
        for (int iIdx = 0; iIdx < count; ++iIdx)
        {
            int memberID = members[iIdx * 2];        //成员ID
            int msTime = members[iIdx * 2 + 1];     //成员当前讲话时长
            //暂时无逻辑处理

        }
    }

    /// <summary>
    /// 语音信息: 申请Key
    /// </summary>
    /// <param name="callbk"></param>
    /// <returns></returns>
    public bool ApplyMessageKey(Action<bool> callbk = null)
    {
        // Returns true whenever an engine exists, whatever code ApplyMessageKey returns. The
        // outcome reaches the caller only through the callback, and only if SwitchMode has already
        // attached OnApplyMessageKeyComplete for a message mode.
        if (m_Engine == null)
        {
            return false;
        }

        m_ApplyMessageKeyCallabck = callbk;
        GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.ApplyMessageKey(m_msTimeout);

        return true;
    }

    /// <summary>
    /// 语音信息: 申请Key 结果
    /// </summary>
    /// <param name="code"></param>
    private void OnApplyMessageKeyComplete(IGCloudVoice.GCloudVoiceCompleteCode code)
    {
        // Only success sets the flag; a later failure does not clear it.
        if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC)
        {
            m_ApplyedKey = true;
        }

        if (m_ApplyMessageKeyCallabck != null)
        {
            m_ApplyMessageKeyCallabck(code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC);
        }
    }

    /// <summary>
    /// 开始录制
    /// </summary>
    /// <returns></returns>
    public bool BeginRecord(Action<bool, ChatType, long> callback, string path)
    {
        if (m_Engine == null)
        {
            return false;
        }

        // This callback doubles as the "recording in progress" flag that StopRecord and
        // CancelRecord test.
        m_StopRecordCallback = callback;

        //手动录制,需要传递路径参数, 开始录制
        GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.StartRecording(path);

        return res == GCloudVoiceErr.GCLOUD_VOICE_SUCC;
    }

    /// <summary>
    /// 停止录制
    /// </summary>
    /// <returns></returns>
    public void StopRecord(ChatType chatType, long roleId)
    {
        if (m_Engine == null)
        {
            return;
        }

        // When BeginRecord's callback is pending, the engine stops recording, the callback gets
        // the result with chatType and roleId, and it is cleared. Otherwise, if the
        // record-and-send coroutine is still running, it is stopped and the key callback is
        // dropped, so a late key result reaches no one.
        if (m_StopRecordCallback != null)
        {
            //开始停止录制语音消息
            GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.StopRecording();

            m_StopRecordCallback(res == GCloudVoiceErr.GCLOUD_VOICE_SUCC,chatType,roleId);
            m_StopRecordCallback = null;
        }
        else if (m_RecordAndSendCortinue != null)
        {
            StopCoroutine(m_RecordAndSendCortinue);
            m_ApplyMessageKeyCallabck = null;
            m_RecordAndSendCortinue = null;
        }

        // Runs on every path that has an engine, so the record tip panel always closes.
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.MicroPhoneRecordTipPanel, false, true);
    }

    /// <summary>
    /// Stops a recording unsent (a hold too short to send): its task ends, the record tip panel
    /// closes and the game's volume comes back.
    /// </summary>
    public void CancelRecord()
    {
        // Does nothing unless a BeginRecord callback is pending.
        if (m_StopRecordCallback == null)
        {
            return;
        }
        m_Engine.StopRecording();
        // Clearing the callback first makes the nested StopRecord skip its first branch. For
        // example, with the record-and-send coroutine running, StopRecord stops it, sets its
        // handle to null and closes the panel, and the original callback is never invoked.
        m_StopRecordCallback = null;
        StopCoroutine(m_RecordTask);
        StopRecord(ChatType.Current, 0);
        // Stopping the coroutine skips the CheckRealTimeRoom at the end of DoRecordAndSend, so
        // mode and volume are restored here instead.
        CheckRealTimeRoom();
    }

    /// <summary>
    /// 上传录制语音文件
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="recordPath"></param>
    /// <returns></returns>
    public bool UpLoadRecord(Action<bool, string, string> callback, string recordPath)
    {
        if (m_Engine == null)
        {
            return false;
        }

        m_UpLoadRecordCallBack = callback;
        //上传录制文件
        GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.UploadRecordedFile(recordPath, 60000);

        return res == GCloudVoiceErr.GCLOUD_VOICE_SUCC;
    }

    private void OnUploadReccordFileComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
    {
        if (m_UpLoadRecordCallBack != null)
        {
            m_UpLoadRecordCallBack(code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE, filepath, fileid);
        }
    }

    /// <summary>
    /// 语音转文字
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="fileId"></param>
    /// <returns></returns>
    public bool TranslateRecord(Action<bool, string, string> callback, string fileId)
    {
        if (m_Engine == null)
        {
            return false;
        }

        m_TranslateRecordCallBack = callback;
        // 只在这个接口进行了转换
        GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.SpeechToText(fileId, m_Language, m_msTimeout);

        return res == GCloudVoiceErr.GCLOUD_VOICE_SUCC;
    }

    private void OnSpeechToTextComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string fileID, string result)
    {
        if (m_TranslateRecordCallBack != null)
        {
            m_TranslateRecordCallBack(code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_STT_SUCC, fileID, result);
        }
    }

    /// <summary>
    /// 下载语音消息.
    /// </summary>
    /// <param name="fileId"></param>
    /// <param name="callabck"></param>
    /// <returns></returns>
    public bool DownLoadRecord(string fileId, Action<bool, string, string> callabck = null)
    {
        // Unlike most requests here, the callback is stored even when there is no engine.
        m_DownLoadRecordCallabck = callabck;

        if (m_Engine == null)
        {
            return false;
        }

        // GetVoiceFilePath creates the folder if it is missing and ends with a slash, so fileId
        // "abc" becomes DataPath + "GVoice/abc".
        string filepath = GetVoiceFilePath() + fileId;
        GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.DownloadRecordedFile(fileId, filepath, 60000);

        return res == GCloudVoiceErr.GCLOUD_VOICE_SUCC;
    }

    private void OnDownloadRecordFileComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
    {
        if (m_DownLoadRecordCallabck != null)
        {
            // The argument order is success, file ID, then path, which differs from the upload
            // callback's path-then-ID order.
            m_DownLoadRecordCallabck(code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE, fileid, filepath);
        }
    }

    public bool PlayRecord(string file, Action<bool> callback = null)
    {
        m_PlayRecordCallabck = callback;

        if (m_Engine == null)
        {
            return false;
        }

        // Volume is set after the play request whatever that request returns.
        GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.PlayRecordedFile(file);

        m_Engine.SetSpeakerVolume(450);
        return res == GCloudVoiceErr.GCLOUD_VOICE_SUCC;
    }

    private void OnPlayRecordFilComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath)
    {
        if (m_PlayRecordCallabck != null)
        {
            m_PlayRecordCallabck(code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_PLAYFILE_DONE);
        }
    }
    #endregion

    public bool GetFileParam(string filepath, int[] bytes, float[] seconds)
    {
        if (m_Engine == null)
        {

            return false;
        }

        // The caller's arrays are passed straight through to the engine; the return value reports
        // only the engine's result code.
        GCloudVoiceErr res = (GCloudVoiceErr)m_Engine.GetFileParam(filepath, bytes, seconds);

        return res == GCloudVoiceErr.GCLOUD_VOICE_SUCC;
    }


    void Update()
    {
        if (m_Engine != null)
        {
            // Runs every frame while an engine exists.
            m_Engine.Poll();
        }
    }

    void Reset()
    {
        // After Reset, the next WorldMap entry runs InitVoice again.
        m_Engine = null;
    }

    //Gcloud上建议暂停和切换的操作
    public void OnApplicationPause(bool pauseStatus)
    {
        if (m_Engine == null)
        {
            return;
        }

        if (pauseStatus)
        {
            // Pauses the engine when the application pauses and resumes it when the application
            // resumes.
            m_Engine.Pause();
        }
        else
        {
            m_Engine.Resume();
        }
    }



    //////////////////////////////  真实需求整合处理  /////////////////////////////////////////
    private IEnumerator DoQuitRoom(string oldRoom, VoiceRoomType eOldType, bool showMessage)
    {
        var quitRoomTask = new QuitVoiceRoomTask(oldRoom, eOldType, showMessage);
        yield return StartCoroutine(quitRoomTask);

        // On failure nothing is reset, so the room name and type stay as they were and the manager
        // still counts as joined.
        if (quitRoomTask.success)
        {
            m_JoinedRoomName = string.Empty;
            m_CurrentVoiceType = VoiceRoomType.BackMusic;
            m_CurrentVoiceRole = GCloudVoiceRole.AUDIENCE;
            SingletonBehaviour<AudioManager>.instance.ResetBGVolume();
            SingletonBehaviour<AudioManager>.instance.ResetSEVolume();
            WeakAction.Execute(m_VoiceTypeChanged, m_CurrentVoiceType, m_CurrentVoiceRole);
        }

        // Cleared on both outcomes, including when Clear or DoJoinRoom started this coroutine
        // without storing a handle.
        m_QuitRoomCoroutine = null;
    }

    private IEnumerator DoJoinRoom(string oldRoom, VoiceRoomType eOldType, string newRoom, VoiceRoomType eNewType)
    {
        if (eNewType == VoiceRoomType.Anchor)
        {
            //主播通讯获主播ID
            yield return StartCoroutine(Req_GetAnchor());

            // With no anchors, the join is abandoned with a message. The handle is cleared here
            // because the normal end of the method is not reached.
            if (m_arrAnchorIDs.Count == 0)
            {
                //message.
                Singleton<MessageBoxManager>.instance.ShowStringTableMessage("current_no_anchor");
                m_JoinRoomCoroutine = null;
                yield break;
            }

            // Any name passed in is replaced by the room of the first anchor in the list.
            newRoom = AnchorRoom();

            for (int iIdx = 0; iIdx < m_arrAnchorIDs.Count; ++iIdx)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(string.Format("ID:{0},正在激情直播中", m_arrAnchorIDs[iIdx].ToString()));
            }


        }

        //(1)切换Room之前离开当前旧的Room
        if (oldRoom != string.Empty)
        {
            yield return StartCoroutine(DoQuitRoom(oldRoom, eOldType, false));
            // The join goes ahead after this wait whether or not the quit succeeded.
            yield return new WaitForSeconds(1f);
        }

        // A speaking role is the default. In an Anchor room, a player whose role ID is not in the
        // anchor list becomes AUDIENCE. In a Guild room, a player lacking GPT_ALLOW_ENTER_VOICE
        // becomes AUDIENCE. A Room-type room always keeps ANCHOR.
        GCloudVoiceRole eVoiceRoleType = GCloudVoiceRole.ANCHOR;
        if (eNewType == VoiceRoomType.Anchor)
        {
            if (!m_arrAnchorIDs.Contains(SingletonMonoBehaviour<RoleManager>.instance.RoleId))
            {
                eVoiceRoleType = GCloudVoiceRole.AUDIENCE;
            }
        }
        else if (eNewType == VoiceRoomType.Guild && !Singleton<GuildProxy>.instance.IsHavePower(GuildPowerType.GPT_ALLOW_ENTER_VOICE, false))
        {
            eVoiceRoleType = GCloudVoiceRole.AUDIENCE;
        }

        // The role is recorded before the join result is known, so it stays changed even when the
        // join fails and the type does not.
        m_CurrentVoiceRole = eVoiceRoleType;


        var joinRoomTask = new JoinVoiceRoomTask(newRoom, eNewType, eVoiceRoleType);
        yield return StartCoroutine(joinRoomTask);

        if (joinRoomTask.success)
        {
            m_CurrentVoiceType = eNewType;
            m_JoinedRoomName = newRoom;
            // These are the same reductions CheckRealTimeRoom applies while a room is joined.
            SingletonBehaviour<AudioManager>.instance.ReduceBGVolume(0.2f);
            SingletonBehaviour<AudioManager>.instance.ReduceSEVolume(0.1f);
            WeakAction.Execute(m_VoiceTypeChanged, m_CurrentVoiceType, m_CurrentVoiceRole);
        }
        else
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("join_voice_error_try_again");
        }

        m_JoinRoomCoroutine = null;

        yield return null;
    }

    /// <summary>
    /// True if any of the four tracked coroutines is running.
    /// </summary>
    private bool HasPendingCoroutine()
    {
        if (m_RecordAndSendCortinue != null)
        {
            return true;
        }

        if (m_QuitRoomCoroutine != null)
        {
            return true;
        }

        if (m_PlayVoiceCoroutine != null)
        {
            return true;
        }

        if (m_JoinRoomCoroutine != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true only when a join or quit coroutine was started. It returns false when there is
    /// no engine, when the type is already current, when work is pending, when the room or guild is
    /// missing, or when there is nothing to quit. The current type changes only after a join
    /// succeeds, so repeat calls during a join are stopped by the pending check.
    /// </summary>
    public bool VoiceTypeChanged(VoiceRoomType eType)
    {
        if (m_Engine == null)
        {
            return false;
        }

        if (m_CurrentVoiceType == eType)
        {
            return false;
        }

        if (HasPendingCoroutine())
        {
            return false;
        }

        //查找新的Room
        string newRoom = string.Empty;
        switch (eType)
        {
            case VoiceRoomType.Anchor:
                // This placeholder only makes newRoom non-empty; DoJoinRoom replaces it with
                // AnchorRoom.
                newRoom = string.Format("anchor_{0}_", SingletonMonoBehaviour<RoleManager>.instance.RoleId);
                break;
            case VoiceRoomType.Room:
                if (SingletonBehaviour<GameManager>.instance.state != GameState.WaitingRoom || SingletonMonoBehaviour<WaitingRoomManager>.instance.roomInfo == null)
                {
                    Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_join_room");
                    return false;
                }
                // For example, zone 3 and room index 12 give "server3_room12".
                newRoom = string.Format("server{0}_room{1}", SingletonMonoBehaviour<RoleManager>.instance.mZoneId, SingletonMonoBehaviour<WaitingRoomManager>.instance.roomInfo.nRoomIndex);
                break;
            case VoiceRoomType.Guild:
                if (Singleton<GuildProxy>.instance.myGuildInfo == null)
                {
                    Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_join_guild");
                    return false;
                }
                // For example, zone 3, channel 5 and guild 77 give "server3_channel5_guild77".
                newRoom = string.Format("server{0}_channel{1}_guild{2}", SingletonMonoBehaviour<RoleManager>.instance.mZoneId, SingletonMonoBehaviour<RoleManager>.instance.mChannelId, Singleton<GuildProxy>.instance.myGuildInfo.guildID);
                break;
            case VoiceRoomType.BackMusic:
                //退出..
                if (m_JoinedRoomName != string.Empty)
                {
                    // The quit is shown to the user (showMessage true). When no room is joined
                    // there is nothing to quit, and the method returns false.
                    m_QuitRoomCoroutine = StartCoroutine(DoQuitRoom(m_JoinedRoomName, m_CurrentVoiceType, true));
                    return true;
                }
                return false;
        }

        // A type not listed in the switch leaves newRoom empty, so the method returns false.
        if (newRoom != string.Empty)
        {
            m_JoinRoomCoroutine = StartCoroutine(DoJoinRoom(m_JoinedRoomName, m_CurrentVoiceType, newRoom, eType));
            return true;
        }

        return false;
    }

    public void OnResetGuild()
    {
        // Leaves voice only when the current voice type is the guild one.
        if (m_CurrentVoiceType == VoiceRoomType.Guild)
        {
            VoiceTypeChanged(VoiceRoomType.BackMusic);
        }
    }

    public void OnResetRoom()
    {
        // Does the same as OnResetGuild, for the Room voice type.
        if (m_CurrentVoiceType == VoiceRoomType.Room)
        {
            VoiceTypeChanged(VoiceRoomType.BackMusic);
        }
    }

    public void OnPreGameStateChanged(GameState oldState, GameState newState)
    {
        // Leaving the waiting room while in Room voice quits that room before the state change.
        if (oldState == GameState.WaitingRoom &&
            m_CurrentVoiceType == VoiceRoomType.Room)
        {
            VoiceTypeChanged(VoiceRoomType.BackMusic);
        }

        // This is the only place that calls InitVoice, and it runs only while no engine exists.
        if (newState == GameState.WorldMap && m_Engine == null)
        {
            InitVoice();
        }
    }
    public bool IsAnchor()
    {
        // ANCHOR is also the speaking role given in Room and Guild rooms, so this is true for any
        // joined speaker, not only live anchors.
        return m_JoinedRoomName != string.Empty && m_CurrentVoiceRole == GCloudVoiceRole.ANCHOR;
    }

    public bool JoinedVoiceRoom()
    {
        return m_JoinedRoomName != string.Empty;
    }

    public void OnGameStateChanged(GameState oldState, GameState newState)
    {
        // Every branch is empty, so state changes have no effect here.
        switch (newState)
        {
            case GameState.WaitingRoom:
                break;

            default:
                break;
        }
    }

    private void CheckRealTimeRoom()
    {
        //通用, 如果已加入,则回到RealTime实时会话里.
        if (m_JoinedRoomName != string.Empty)
        {
            // After a message is played or recorded, a still-joined room gets the engine back in
            // RealTime mode with game audio kept lowered. Otherwise game audio returns to normal.
            SwitchMode(GCloudVoiceMode.RealTime);
            SingletonBehaviour<AudioManager>.instance.ReduceBGVolume(0.2f);
            SingletonBehaviour<AudioManager>.instance.ReduceSEVolume(0.1f);
        }
        else
        {
            SingletonBehaviour<AudioManager>.instance.ResetBGVolume();
            SingletonBehaviour<AudioManager>.instance.ResetSEVolume();
        }
    }

    /// <summary>
    /// 录音
    /// </summary>
    public void StartRecord()
    {
        // Returns quietly if any of the four tracked coroutines is running; these are the same
        // checks as HasPendingCoroutine.
        if (m_JoinRoomCoroutine != null)
        {
            return;
        }

        if (m_QuitRoomCoroutine != null)
        {
            return;
        }

        if (m_PlayVoiceCoroutine != null)
        {
            return;
        }

        if (m_RecordAndSendCortinue != null)
        {
            return;
        }

        m_RecordAndSendCortinue = StartCoroutine(DoRecordAndSend());
    }

    private IEnumerator DoRecordAndSend()
    {
        m_RecordTask = new RecordAndSend_VoiceMessageTask();
        yield return StartCoroutine(m_RecordTask);

        // These lines run only when the task finishes. When StopRecord stops this coroutine they
        // are skipped, and StopRecord sets the handle to null itself.
        CheckRealTimeRoom();

        m_RecordAndSendCortinue = null;
    }

    /// <summary>
    /// 播放语音
    /// </summary>
    public void TryPlayMesaageFile(string fileId = "")
    {
        //如果在录制.
        //如果在播放.
        if (m_RecordAndSendCortinue != null)
        {
            return;
        }

        if (m_QuitRoomCoroutine != null)
        {
            return;
        }

        if (m_JoinRoomCoroutine != null)
        {
            return;
        }

        if (m_PlayVoiceCoroutine != null)
        {
            StopCoroutine(m_PlayVoiceCoroutine);
        }

        m_PlayVoiceCoroutine = StartCoroutine(DoPlayMessageFile(fileId));
    }

    private IEnumerator DoPlayMessageFile(string fileId)
    {
        var task = new PlayVoiceMessageTask(fileId);
        yield return StartCoroutine(task);

        // When a newer play stops this coroutine, this call is skipped and the newer coroutine's
        // call runs instead.
        CheckRealTimeRoom();
        m_PlayVoiceCoroutine = null;
    }

    /// <summary>
    /// 获取主播
    /// </summary>
    /// <returns></returns>
    public IEnumerator Req_GetAnchor()
    {
        // Clearing first means a failed request leaves the list empty, which DoJoinRoom treats as
        // "no anchor". m_AnchorWork is left unchanged in that case.
        m_arrAnchorIDs.Clear();

        WaitForResp<SDO.COSGetAnchorReq,SDO.COSGetAnchorResp> net = new WaitForResp<SDO.COSGetAnchorReq,SDO.COSGetAnchorResp>(
            new SDO.COSGetAnchorReq{
				nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId
            }
        );

        // The request runs on CoroutineProvider's behaviour rather than this one.
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if(net.error == null)
        {
            m_arrAnchorIDs.Clear();
            m_arrAnchorIDs.AddRange(net.resp.arrAnchorID);
			m_AnchorWork = net.resp.bOnWork;
        }       
    }

	// 返回语音文件的路径
	public string GetVoiceFilePath()
	{
		// Creates the folder on first use. The returned path ends with a slash, ready for a file
		// ID to be appended.
		string fileID = Util.DataPath + "GVoice/" ;
		if(!FileUtils.isExists(fileID)){
			FileUtils.createDirectory(fileID);
		}
		return fileID;
	}
	///清除文件
	public void ClearVoiceFileCache()
	{
		// This is the same folder GetVoiceFilePath returns, but the folder is not created here.
		string fileID = Util.DataPath + "GVoice/";
		FileUtils.deleteFile(fileID);
	}

    /// <summary>
    /// 切换语音通知
    /// </summary>
    /// <param name="noti_"></param>
    public void Noti_SwitchVoice(object noti_)
    {
        var noti = noti_ as SDO.COSSwitchVoiceNoti;
        // A server notice follows the same rules as a local request (no engine, same type, pending
        // work), and the result is discarded.
        VoiceTypeChanged(noti.voice);
    }

    /// <summary>
    /// 主播开关播回调处理
    /// </summary>
    /// <param name="noti_"></param>
    public void Noti_AnchorWork(object noti_)
    {
        var noti = noti_ as SDO.COSAnchorWorkNoti;
        // Only the on-work flag changes; the anchor ID list is refreshed only by Req_GetAnchor.
        this.m_AnchorWork = noti.bOnWork;
    }


}
