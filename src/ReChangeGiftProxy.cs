/*
 * Holds data for a recharge-gift activity and has helpers to claim a sub-activity prize, buy
 * through ActivityProxy, and show the prize list of a reply. actsubinfo is indexed by position,
 * using the type or actSubType values passed in.
 */
using System.Collections.Generic;
using SDO;
using UnityEngine;

public class ReChangeGiftProxy : Singleton<ReChangeGiftProxy>
{
    public ActivityVo m_activty;
    public List<SDO.ItemBase> m_prizeList;
    private List<ActSubInfo> actsubinfo;
    private ActValueInfo valueInfo;//价值币  
    public void RegisterEvent()
    {
    }
    /// <summary>
    /// Only a sub-activity whose status is ACT_STATUS_DONE sends a claim, and the message is sent
    /// without waiting for a reply.
    /// </summary>
    void receive(SDO.ActivityType act, int type)
    {
        if (actsubinfo[type].actStatus == ActStatus.ACT_STATUS_DONE)
        {
            ACSRecvPrizeReq req = new ACSRecvPrizeReq();
            req.actType = act;
            req.actSubType = actsubinfo[type].actSubType;
            NetworkManager.instance.sendOneMsg(req);
        }
        else
        {
            return;
        }
    }
    /// <summary>
    /// Uses the actSubType of the reply as a list index, so it only works when sub-types match
    /// positions in actsubinfo.
    /// </summary>
    void CallBackReawd(ACSActionResp _resp)
    {
        CoroutineProvider.instance.StartCoroutine(LuckyDrawMngProxy.instance.ShowRewardView(actsubinfo[_resp.actSubType].prizeList, 0.0f, null, null, string.Empty));
    }
    void Buy(SDO.ActivityType act, int type)
    {
        ActivityProxy.instance.Req_Action(act, type);
    }

    void RefreshPage(Dictionary<SDO.ActivityType, SDO.RoleActInfo> info, bool isShow)
    {
    }
}
