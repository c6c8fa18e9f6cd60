using SDO;

/// <summary>
/// The gift code page (ActMode.ACT_MODE_CDKEY, on CdkGift): a code typed there is sent to the
/// server, and the prizes it gives are shown.
/// </summary>
public class CdkGiftProxy : Singleton<CdkGiftProxy>
{
    readonly ActPages m_Pages = new ActPages(ActMode.ACT_MODE_CDKEY, UIPath.CdkGift_prefabName, (pages, key) =>
    {
        CdkGift view = pages.FindView<CdkGift>(key);
        if (view != null)
        {
            view.clearChar();
        }
    });

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_CDKEY with the proxy of the panel
    /// that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        CdkGift.Action_Conform -= CDKey;
        CdkGift.Action_Conform += CDKey;
        m_Pages.RegisterEvent();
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
        foreach (ActivityAllInfokey key in m_Pages.Registered)
        {
            CdkGift panel = m_Pages.FindView<CdkGift>(key);
            if (panel != null)
            {
                panel.clearChar();
            }
        }
    }
}
