/*
 * Runs the WeChat code activity: it registers the activity page and the handler for submitted
 * codes, and shows or hides the world-map menu entry by the activity's time window. It also sends
 * codes to the server and keeps red points in step with whether the prize has been claimed.
 * RegisterEvent fetches the activity list into info, and ShowPanel fetches it again; CDKeyPointReq
 * reads info[0], so it relies on a non-empty list from an earlier lookup. ActProxy calls ShowPanel
 * and UpdatePanel back to fill or clear the WeixinCDK panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDO;

public class WeixinCDkProxy : Singleton<WeixinCDkProxy>
{
    private List<ActivityAllInfo> info;
     

    public void RegisterEvent()
    {
        // Removing before adding keeps a single subscription when RegisterEvent runs more than
        // once.
        WeixinCDK.Action_Conform -= CDKey;
        WeixinCDK.Action_Conform += CDKey;

        ActivityAllInfokey key = new ActivityAllInfokey();
        key.type = (int)ActType.WeixinCDK;
        key.bigtype = ActBigtype.EActivity;
        info = Singleton<ActProxy>.instance.GetListActivityAllInfo(key);

        // Without an activity entry, no page is registered, the menu is not changed and no
        // red-point check runs, though the code subscription above stays.
        if (info == null || info.Count == 0)
            return;

        ActPageInfo tplInfo = new ActPageInfo();
        tplInfo.eType = key;
        tplInfo.path = UIPath.WeixinCDK;
        tplInfo.ShowPanel = ShowPanel;
        tplInfo.UpdateInfo = UpdatePanel;
        Singleton<ActProxy>.instance.RegisterPage(tplInfo);

        // The menu entry shows only while the activity is open and server time lies within
        // PreTime..PrizeTime inclusive. With PreTime 100 and PrizeTime 200, it shows from 100
        // through 200 and is removed at 99 or 201.
        if (info[0].Frameinfo.Open == 0 || info[0].Frameinfo.PrizeTime < Singleton<TimeManager>.instance.GetServerSeconds() || info[0].Frameinfo.PreTime > Singleton<TimeManager>.instance.GetServerSeconds())
        {
            SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.WeChat);
        }
        else
        {
            SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.WeChat);
        }

        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(CDKeyPointReq());
    }

    void CDKey(string cdk)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(CDKeyReq(cdk));
    }


    /// <summary>
    /// Sends the code; a transport error or a nonzero nErrorCode leads to nothing further. On
    /// success the rewards view is shown, the open panel's input is cleared and the claim state is
    /// queried again.
    /// </summary>
    IEnumerator CDKeyReq(string cdk)
    {
        ACSCDKeyReq req = new ACSCDKeyReq() { type = CDKeyType.CDKey_WeChat, szCDKey = (cdk) };
        WaitForResp<ACSCDKeyReq, ACSCDKeyResp> net = new WaitForResp<ACSCDKeyReq, ACSCDKeyResp>(req,true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null && net.resp.nErrorCode == 0)
        {

            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardRaffView(net.resp.arrItem));
            Transform trTemp = Singleton<ActProxy>.instance.GetPanelComp(UIPath.WeixinCDK);
            // When the panel is not found, the coroutine ends here and the red-point query below
            // does not run.
            if (trTemp == null)
                yield break;
            WeixinCDK panel = trTemp.GetComponent<WeixinCDK>();
            if (panel != null)
            {
                panel.clearChar();
            }
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(CDKeyPointReq());
        }       
    }

    public IEnumerator CDKeyPointReq()
    {
        ACSCheckWeiXinPrizeGotReq req = new ACSCheckWeiXinPrizeGotReq();
        WaitForResp<ACSCheckWeiXinPrizeGotReq, ACSCheckWeiXinPrizeGotResp> net = new WaitForResp<ACSCheckWeiXinPrizeGotReq, ACSCheckWeiXinPrizeGotResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null && net.resp.nErrorCode == 0)
        {
            // hasGot 1 sets both red points to 0, and any other value sets them to 1; the first
            // uses the activity's TypePage, the second -1.
            if (net.resp.hasGot == 1)
            {
                Singleton<RedpointProxy>.instance.SetPointInfo(317, 0, (int)info[0].act.TypePage);
                Singleton<RedpointProxy>.instance.SetPointInfo(34, 0, -1);
            }
            else
            {
                Singleton<RedpointProxy>.instance.SetPointInfo(317, 1, (int)info[0].act.TypePage);
                Singleton<RedpointProxy>.instance.SetPointInfo(34, 1, -1);
            }
        }
    }


    /// <summary>
    /// Re-reads the activity list and resets the PlayerPrefs value keyed by "act_" plus Option_7 to
    /// 0, then fills the open panel. OptionDesc is the description format and Mainttl is the ID
    /// shown in it and copied.
    /// </summary>
    void ShowPanel(ActivityAllInfokey key)
    {
        info = Singleton<ActProxy>.instance.GetListActivityAllInfo(key);

        if (info == null || info.Count == 0)
            return;             
        
        PlayerPrefs.SetInt("act_" + info[0].act.Option_7, (int)0);

        Transform trTemp = Singleton<ActProxy>.instance.GetPanelComp(UIPath.WeixinCDK);
        if (trTemp == null)
            return;
        WeixinCDK panel = trTemp.GetComponent<WeixinCDK>();
        if (panel == null)
            return;
        panel.SetItemdesc(info[0].act.OptionDesc, info[0].act.Mainttl);

        // GetPrizeCount rebuilds the filtered list at each use, and slot i takes the i-th kept
        // prize. Indexes past the panel's slots are dropped by SetItem, and a prize unknown to
        // ItemReader leaves its slot as it was.
        for (int i = 0; i < GetPrizeCount(info[0].act.PrizeList).Count; i++)
        {

            ItemData item = Singleton<ItemReader>.instance.GetItem((uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID);
            if (item == null)
            {
                continue;
            }
            string iconName = StoreProxy.GetItemIconPath(item);
            string contentlabel = string.Empty;
            // Counted and timed use means get an "x" before the quantity text.
            if (item.useMeans == GoodsUseMeans.EnmUseMeans_Count
                || item.useMeans == GoodsUseMeans.EnmUseMeans_Trigger
                || item.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps
                || item.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps
                || item.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
            {
                contentlabel = "x" + ItemProxy.GetItemQuantityDesc((uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID, (int)GetPrizeCount(info[0].act.PrizeList)[i].nQuantity);
            }
            else
            {
                contentlabel = ItemProxy.GetItemQuantityDesc((uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID, (int)GetPrizeCount(info[0].act.PrizeList)[i].nQuantity);
            }          
            
            panel.SetItem(i, contentlabel, (uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID, string.Empty,iconName);
        }
    }

    /// <summary>
    /// Keeps the prizes that fit the role's gender value and skips ids unknown to ItemReader. A
    /// role with gender 1 drops items of Gender 2, and any other role gender drops items of Gender
    /// 1; other Gender values are kept for all. For chips, the Gender checked is that of the item
    /// the chip maps to.
    /// </summary>
    List<ItemBase> GetPrizeCount(List<ItemBase> PrizeList)
    {
        List<ItemBase> huandai = new List<ItemBase>();

        for (int i = 0; i < PrizeList.Count; i++)
        {
            ItemBase itemdate = PrizeList[i];
            ItemData item = Singleton<ItemReader>.instance.GetItem((uint)itemdate.nItemID);
            
            if(item == null)
                continue;
                  
            if (item.isChip == true)
            {
                if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1)
                {
                    ItemData temp = Singleton<ItemReader>.instance.GetItem((uint)Singleton<ItemReader>.instance.GetChipToItem(item.Id));
                    if (temp.Gender != 2)
                    {
                        huandai.Add(itemdate);
                    }
                }
                else
                {
                    ItemData temp = Singleton<ItemReader>.instance.GetItem((uint)Singleton<ItemReader>.instance.GetChipToItem(item.Id));
                    if (temp.Gender != 1)
                    {
                        huandai.Add(itemdate);
                    }
                }
            }
            else
            {
                
                if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1)
                {
                    if (item.Gender != 2)
                    {
                        huandai.Add(itemdate);
                    }
                }
                else
                {
                    if (item.Gender != 1)
                    {
                        huandai.Add(itemdate);
                    }
                }
            }
        }

        return huandai;     
    }

    /// <summary>
    /// Clears the panel's input only for the WeChat code activity key and ignores other keys.
    /// </summary>
    void UpdatePanel(ActivityAllInfokey key)
    {
        if (key.type == (int)ActType.WeixinCDK && key.bigtype == ActBigtype.EActivity)
        {
            Transform trTemp = Singleton<ActProxy>.instance.GetPanelComp(UIPath.WeixinCDK);
            if (trTemp == null)
                return;
            WeixinCDK panel = trTemp.GetComponent<WeixinCDK>();
            if (panel != null)
            {
                panel.clearChar();
            }
        }       
    }
}
