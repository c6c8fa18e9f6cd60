/*
 * Registers the guild donation activity page with ActProxy and, when that page is shown, requests
 * the guild's donation data from the server to fill its panel. RegisterEvent must run first,
 * because it stores the activity key and info list that the later coroutine reads; it returns
 * without registering when no activity info exists. After the request succeeds, the coroutine
 * gathers config, activity and frame data for the same key and passes them to GuildDonatActPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SDO;

public class GuildDonatActProxy : Singleton<GuildDonatActProxy>
{
    List<ActivityAllInfo> info;
    ActivityAllInfokey curKey;

    public GuildDonatActProxy()
    {
    }

    public void RegisterEvent()
    {
        ActivityAllInfokey ke = new ActivityAllInfokey();
        ke.type = 18;
        ke.bigtype = ActBigtype.EActivity;
        // curKey is kept so GetGuildActInfoReq later reads config and activity data for this same
        // key.
        curKey = ke;

        info = Singleton<ActProxy>.instance.GetListActivityAllInfo(ke, true);
        if (info == null || info.Count == 0)
        {
            return;
        }
        ActPageInfo pageInfo = new ActPageInfo();
        pageInfo.eType = ke;
        pageInfo.path = UIPath.GuildDonatActPanel;
        pageInfo.ShowPanel = ShowPanel;
        Singleton<ActProxy>.instance.RegisterPage(pageInfo);

        if (info[0].act.Option_7 != 0 && info[0].Frameinfo.Open == 1)
        {
            //获取当前活动的条目数
            int count = PlayerPrefs.GetInt("act_" + info[0].act.Option_7, 1);
            // The red-point id combines both key parts, e.g. type 18 with a big type value of 1
            // gives 118; count falls back to 1 when nothing was saved under the "act_" key.
            Singleton<RedpointProxy>.instance.SetPointInfo(ke.type + (int)ke.bigtype * 100, count, (int)info[0].act.TypePage);
        }
    }

    bool getPoint()
    {
        return false;
    }

    void ShowPanel(ActivityAllInfokey key)
    {
        // This class is not a MonoBehaviour, so the coroutine is run through the
        // CoroutineProvider.
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<GuildDonatActProxy>.instance.GetGuildActInfoReq());
    }

    public IEnumerator GetGuildActInfoReq()
    {
        ACSGetGuildActInfoReq req = new ACSGetGuildActInfoReq();
        req.guildActType = GuildActType.eGuildDonat;
        if (Singleton<GuildProxy>.instance.myGuildInfo != null)
            req.guildID = (int)Singleton<GuildProxy>.instance.myGuildInfo.guildID;
        else
            req.guildID = 0;
        WaitForResp<ACSGetGuildActInfoReq, ACSGetGuildActInfoResp> net = new WaitForResp<ACSGetGuildActInfoReq, ACSGetGuildActInfoResp>(req, true);
        
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (!net.error.HasValue && net.resp.nErrorCode == 0)
        {
            List<ActVo> lactvo = Singleton<ActConfigTable>.instance.GetItemList((uint)(int)curKey.bigtype, (uint)curKey.type);
            List<ActivityInfo> actInfos = Singleton<ActProxy>.instance.GetItemList(curKey.bigtype, curKey.type, true);
            ActivityFrameInfo frameInfo = Singleton<ActProxy>.instance.GetActivityFrameInfo(curKey);
            List<GuildInfo> guildInfo = net.resp.arrGuildInfo;
            Transform t= Singleton<ActProxy>.instance.GetPanelComp(UIPath.GuildDonatActPanel);
            // If the panel is no longer open when the response arrives, nothing is filled.
            if(t==null)
            {
                yield break;
            }
            GuildDonatActPanel panel = t.GetComponent<GuildDonatActPanel>();
            if (panel != null)
            {
                panel.initview(actInfos, frameInfo, lactvo, guildInfo,net.resp.State==(int)GuildRewardState.eGuildRewardState_Close,true);
                panel.SetActInfo(frameInfo.EndTime, frameInfo.StartTime, lactvo[0].Mainttl, lactvo[0].Subttl, info[0].act.SubTypeDesc);
                // E.g. a self donation of 30 and a limit of 100 display as "30/100".
                string donate = net.resp.nSelfDonate.ToString() + "/" + net.resp.nPrizeLimit;
                panel.SetActSelfDonate(donate);
            }
        }

        
    }

}
