// Stand-in for the GCloudVoice plug-in: its modes, room roles and call results.
namespace gcloud_voice
{
    /// <summary>
    /// What the engine is set up for: real-time rooms, or recorded voice messages (Translation also
    /// turns messages into text).
    /// </summary>
    public enum GCloudVoiceMode
    {
        RealTime = 0,
        Messages = 1,
        Translation = 2,
    }

    /// <summary>
    /// A member's role in a national room: an anchor may speak, an audience member only listens.
    /// </summary>
    public enum GCloudVoiceRole
    {
        ANCHOR = 1,
        AUDIENCE = 2,
    }

    /// <summary>
    /// What an engine call returns (as an int): whether the request was accepted. The outcome of
    /// an accepted request arrives later as a completion event from Poll.
    /// </summary>
    public enum GCloudVoiceErr
    {
        GCLOUD_VOICE_SUCC = 0,

        GCLOUD_VOICE_PARAM_NULL = 0x1001,
        GCLOUD_VOICE_NEED_SETAPPINFO = 0x1002,
        GCLOUD_VOICE_INIT_ERR = 0x1003,
        GCLOUD_VOICE_RECORDING_ERR = 0x1004,
        GCLOUD_VOICE_MODE_STATE_ERR = 0x1006,
        GCLOUD_VOICE_PARAM_INVALID = 0x1007,
        GCLOUD_VOICE_OPENFILE_ERR = 0x1008,
        GCLOUD_VOICE_NEED_INIT = 0x1009,

        GCLOUD_VOICE_REALTIME_STATE_ERR = 0x2001,
        GCLOUD_VOICE_JOIN_ERR = 0x2002,
        GCLOUD_VOICE_QUIT_ROOMNAME_ERR = 0x2003,
        GCLOUD_VOICE_OPENMIC_NOTANCHOR_ERR = 0x2004,

        GCLOUD_VOICE_PATH_ACCESS_ERR = 0x3002,
        GCLOUD_VOICE_NEED_AUTHKEY = 0x3004,
        GCLOUD_VOICE_HTTP_BUSY = 0x3006,
        GCLOUD_VOICE_SPEAKER_ERR = 0x3008,
    }
}
