using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The gift code page (ActMode.ACT_MODE_CDKEY, on CdkGift): a code typed there is sent to the
/// server, and the prizes it gives are shown.
/// </summary>
public class CdkGiftProxy : Singleton<CdkGiftProxy>
{
    readonly HashSet<ActivityAllInfokey> m_Registered = new HashSet<ActivityAllInfokey>();

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_CDKEY with the proxy of the panel
    /// that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        CdkGift.Action_Conform -= CDKey;
        CdkGift.Action_Conform += CDKey;
        foreach (KeyValuePair<ActivityAllInfokey, List<ActivityAllInfo>> kv in Singleton<ActProxy>.instance.GetActivityAllInfo())
        {
            if (kv.Value.Count == 0 || kv.Value[0].act == null || !IsMine(kv.Key, kv.Value[0].act))
            {
                continue;
            }
            UpdateRedPoint(kv.Key);
            if (!m_Registered.Add(kv.Key))
            {
                continue;
            }
            ActPageInfo page = new ActPageInfo();
            page.eType = kv.Key;
            page.path = PagePath(kv.Value[0].act);
            page.ShowPanel = ShowPanel;
            page.UpdateInfo = UpdatePanel;
            if (kv.Value[0].act.TypePage == (uint)ActPageType.CUSTOM)
            {
                Singleton<ActOpenProxy>.instance.RegisterPage(page);
            }
            else if (kv.Value[0].act.TypePage == (uint)ActPageType.RECHANGEPAGE)
            {
                Singleton<ActRechangeProxy>.instance.RegisterPage(page);
            }
            else
            {
                Singleton<ActProxy>.instance.RegisterPage(page);
            }
        }
    }

    string PagePath(ActVo act)
    {
        return UIPath.CdkGift_prefabName;
    }

    bool IsMine(ActivityAllInfokey key, ActVo act)
    {
        return act.Mode == (uint)ActMode.ACT_MODE_CDKEY;
    }

    /// <summary>
    /// The page's object under the panel that lists it; null while that panel or page is not open.
    /// </summary>
    Transform FindPage(ActivityAllInfokey key)
    {
        List<ActivityAllInfo> list = Singleton<ActProxy>.instance.GetListActivityAllInfo(key, true);
        if (list == null || list.Count == 0)
        {
            return null;
        }
        if (list[0].act.TypePage == (uint)ActPageType.CUSTOM)
        {
            return Singleton<ActOpenProxy>.instance.GetPanelComp(PagePath(list[0].act));
        }
        if (list[0].act.TypePage == (uint)ActPageType.RECHANGEPAGE)
        {
            return Singleton<ActRechangeProxy>.instance.GetPanelComp(PagePath(list[0].act));
        }
        return Singleton<ActProxy>.instance.GetPanelComp(PagePath(list[0].act));
    }

    void UpdateRedPoint(ActivityAllInfokey key)
    {
        List<ActivityAllInfo> list = Singleton<ActProxy>.instance.GetListActivityAllInfo(key, true);
        if (list == null || list.Count == 0)
        {
            return;
        }
        int count = 0;
        foreach (ActivityAllInfo info in list)
        {
            if (info.ActInfo.State == ActivityState.ActivityState_CanReceive && info.Frameinfo.Open == 1)
            {
                count++;
            }
        }
        Singleton<RedpointProxy>.instance.SetPointInfo(key.type + (int)key.bigtype * 100, count, (int)list[0].act.TypePage);
    }

    void ShowPanel(ActivityAllInfokey key)
    {
        Transform page = FindPage(key);
        if (page == null)
        {
            return;
        }
        CdkGift view = page.GetComponent<CdkGift>();
        if (view == null)
        {
            return;
        }
        view.clearChar();
    }

    void UpdatePanel(ActivityAllInfokey key)
    {
        if (!m_Registered.Contains(key))
        {
            return;
        }
        UpdateRedPoint(key);
        ShowPanel(key);
    }

    void CDKey(string code)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(CDKeyReq(code));
    }

    /// <summary>
    /// Sends the code; on success shows its prizes and clears the code typed. An error code in
    /// the reply is shown, and the code stays.
    /// </summary>
    System.Collections.IEnumerator CDKeyReq(string code)
    {
        ACSCDKeyReq req = new ACSCDKeyReq();
        req.type = CDKeyType.CDKey_Normal;
        req.szCDKey = code;
        WaitForResp<ACSCDKeyReq, ACSCDKeyResp> net = new WaitForResp<ACSCDKeyReq, ACSCDKeyResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error.HasValue || net.resp.nErrorCode != 0)
        {
            yield break;
        }
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardRaffView(net.resp.arrItem));
        foreach (ActivityAllInfokey key in m_Registered)
        {
            Transform page = FindPage(key);
            CdkGift panel = page != null ? page.GetComponent<CdkGift>() : null;
            if (panel != null)
            {
                panel.clearChar();
            }
        }
    }
}
