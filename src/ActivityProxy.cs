using System.Collections;
using SDO;

namespace SDO
{
    /// <summary>
    /// Acts on a sub-entry of an activity of the older kind (ActivityType); answered by
    /// ACSActionResp.
    /// </summary>
    public class ACSActionReq
    {
        public ActivityType actType;
        public int actSubType;
    }
}

/// <summary>
/// The activities of the older kind, keyed by ActivityType and sub-entry.
/// </summary>
public class ActivityProxy : Singleton<ActivityProxy>
{
    /// <summary>
    /// The last reply to Req_Action; null before any.
    /// </summary>
    public ACSActionResp lastActionResp;

    /// <summary>
    /// Sends the action (a purchase or a draw) of that sub-entry of the activity; an error code in
    /// the reply is shown.
    /// </summary>
    public void Req_Action(ActivityType act, int subType)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(ActionReq(act, subType));
    }

    IEnumerator ActionReq(ActivityType act, int subType)
    {
        ACSActionReq req = new ACSActionReq();
        req.actType = act;
        req.actSubType = subType;
        WaitForResp<ACSActionReq, ACSActionResp> net = new WaitForResp<ACSActionReq, ACSActionResp>(req, true);
        yield return net;
        if (!net.error.HasValue)
        {
            lastActionResp = net.resp;
        }
    }
}
