using System.Collections;
using System.Reflection;

/// <summary>
/// Sends a request when made, and, yielded from a coroutine, waits for its reply: resp holds the
/// reply; error is set only when no reply can come (the game runs standalone). The reply's own
/// error code is the caller's to read; with showError it is also shown.
/// </summary>
public class WaitForResp<Req, Resp> : IEnumerator where Resp : class
{
    public Resp resp;
    public RespErrorType? error;
    public bool showError;
    bool m_Done;

    public WaitForResp(Req req, bool showError = true)
    {
        this.showError = showError;
        NetworkManager net = NetworkManager.instance;
        if (!net.connected)
        {
            error = RespErrorType.Standalone;
            m_Done = true;
            return;
        }
        net.WaitFor(typeof(Resp), OnResp);
        net.sendOneMsg(req);
    }

    void OnResp(object msg)
    {
        resp = (Resp)msg;
        FieldInfo field = typeof(Resp).GetField("nErrorCode");
        int errorCode = field == null ? 0 : System.Convert.ToInt32(field.GetValue(msg));
        if (errorCode != (int)RespErrorType.RespOK && showError)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(NetworkManager.instance.GetErrorMessage(errorCode));
        }
        m_Done = true;
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        return !m_Done;
    }

    public void Reset()
    {
    }
}
