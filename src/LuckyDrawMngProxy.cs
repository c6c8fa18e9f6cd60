/*
 * Runs the lucky-draw reward flow. It opens the draw gift panel in mode 0 or 1, sends the prize
 * claim request, and shows reward panels through the UI manager's async loading, filling each
 * panel in its load callback. ShowPanel first checks the LuckyDraw special activity, and otherwise
 * may move the running guide forward. ShowRewardView waits behind any open RewardGiftView by
 * polling, and advances the hint queue when nothing can be shown. GetGodInfo builds today's god
 * raffle entry from a table keyed by server date, and GodRafflePanel passes that entry to its
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SDO;
public class LuckyDrawMngProxy : Singleton<LuckyDrawMngProxy>
{
    LuckyDrawMng panel;
    private List<ItemBase> Rewardgift;

    /// <summary>
    /// Starts the reward list empty; ShowRewardRaffView later replaces it with the caller's list.
    /// </summary>
    public LuckyDrawMngProxy()
    {
        this.Rewardgift = new List<ItemBase>();
    }

    public void General()
    {
        SingletonMonoBehaviour<LuckyDrawGiftProxy>.instance.ShowPanel(0);
    }

    public void UpStage()
    {
        SingletonMonoBehaviour<LuckyDrawGiftProxy>.instance.ShowPanel(1);
    }

    /// <summary>
    /// The request carries only the activity type and subtype, and it is sent without waiting for a
    /// reply.
    /// </summary>
    public void ACSRecvPrizeReceive(ActivityType eType, int iActSubType, int[] options)
    {
        ACSRecvPrizeReq req = new ACSRecvPrizeReq();
        req.actType = eType;
        req.actSubType = iActSubType;
        SingletonBehaviour<NetworkManager>.instance.sendOneMsg(req);
    }


    public void ShowPanel()
    {
        // Returns early when the LuckyDraw entry is absent or its ifOpen flag is 0. The
        // ContainsKey test comes first, so the indexer never looks up an absent key.
        if (!Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SDO.SpecialActType.LuckyDraw) || Singleton<ActProxy>.instance.m_SpecialInfo[SDO.SpecialActType.LuckyDraw].ifOpen == 0)
        {
            return;
        }

        // A gift list of exactly 6 entries opens the gift panel in mode 1 and plays one of four
        // voice clips. Any other count only matters while the RaffTenCion guide runs.
        if (SingletonMonoBehaviour<LuckyDrawGiftProxy>.instance.list.Count == 6)
        {
            SingletonMonoBehaviour<LuckyDrawGiftProxy>.instance.ShowPanel(1);

            // The remainder mod 4 picks the clip: 37 % 4 = 1 gives kiki_37, and 38 gives
            // lucky_draw_1.
            int randomVoice = Util.Random(0, 100);
            string voicekey = randomVoice % 4 == 0 ? "kiki_36" :
               randomVoice % 4 == 1 ? "kiki_37" :
               randomVoice % 4 == 2 ? "lucky_draw_1" : "lucky_draw_2";
            SingletonBehaviour<AudioManager>.instance.PlayCommonSoundEffect(string.Format("voice/{0}", voicekey), true);
        }
        else if (Singleton<GuideProxy>.instance.curType == GuideType.RaffTenCion)
        {
            // The guide is set to step 6 before Next, so it continues from that step.
            Singleton<GuideProxy>.instance.step = 6;
            Singleton<GuideProxy>.instance.Next(true);
        }
    }

    public IEnumerator ShowExRewardPanel(SDO.ItemBase m_ExGift, string Conent = "", float wait = 1)
    {

        // The coroutine only starts the async load and yields one frame. The view is filled later
        // in the load callback, so it may not be ready when the coroutine ends.
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.RewardViewEx_prefabName, (go) =>
        {
            RewardViewEx comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<RewardViewEx>(UIPath.RewardViewEx_prefabName);
            comp.InitView(m_ExGift, Conent, wait);
        });
        yield return null;
    }

    public void GodRafflePanel(int m_GoodRaffle_1, int m_GoodRaffle_10)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GodRaffleMng, (go) =>
        {
            GodRaffleMng comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<GodRaffleMng>(UIPath.GodRaffleMng);

            // When no table row exists for today, the panel still opens but SetRaffInfo is
            // skipped.
            GodInfo vo = GetGodInfo();
            if(vo!=null)
            {
                comp.SetRaffInfo(vo, m_GoodRaffle_1, m_GoodRaffle_10);
            }
        });
    }

    public GodInfo GetGodInfo()
    {
        // Builds a yyyyMMdd key from server time, padding month and day below 10 with a zero, so
        // month 3 and day 5 end the key with 0305.
        string CurDate = TimeManager.ServerTime.Year.ToString() + (TimeManager.ServerTime.Month < 10 ? "0" + TimeManager.ServerTime.Month.ToString() : TimeManager.ServerTime.Month.ToString()) + (TimeManager.ServerTime.Day < 10 ? "0" + TimeManager.ServerTime.Day.ToString() : TimeManager.ServerTime.Day.ToString());
        GodInfoTabel tableInfo = Singleton<GodRaffleTable>.instance.GetItem(CurDate);
        if (tableInfo != null)
        {
            // RoleGender 2 selects column 1 of each item array; any other value selects column 0.
            int g = SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 2 ? 1 : 0;
            GodInfo info = new GodInfo();
            info.date = tableInfo.date;
            info.Desc = tableInfo.Desc;
            info.itemId = tableInfo.itemId;
            info.item1 = tableInfo.item1[g];
            info.item2 = tableInfo.item2[g];
            info.item3 = tableInfo.item3[g];
            info.item4 = tableInfo.item4[g];
            return info;
        }
        else
            return null;
    }

    #region 奖励看板
    /// <summary>
    /// 奖励看板
    /// </summary>
    /// <param name="gift">道具数组</param>
    /// <param name="waitsecond">如果服务器有协议隔开 则为0</param>
    public IEnumerator ShowRewardView(List<ItemBase> gift,float waitsecond = 0, System.Action close = null, List<SDO.ItemBase> Exgift = null ,string title="")
    {
        List<ItemBase> Rewardgift = null;
        Rewardgift = gift;
        // ActProxy adjusts the counts before display. The result is held in a local, not in the
        // field.
        Rewardgift = Singleton<ActProxy>.instance.GetPrizeCount(Rewardgift);


        // Polls every 0.2 seconds while a RewardGiftView is open, so successive rewards are shown
        // one after another instead of replacing each other.
        while (SingletonBehaviour<UIManager>.instance.IsPanelActive(UIPath.RewardGiftView))
        {
            yield return new WaitForSeconds(0.2f);
        }

        if (Rewardgift != null && Rewardgift.Count > 0 && CanShowReward())
        {
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.RewardGiftView, (go) => {
                RewardGiftView comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<RewardGiftView>(UIPath.RewardGiftView);
                comp.InitView(Rewardgift,title);
                comp.closeAction = close;
            });
        }
        else
        {
            // With nothing to show, or while the state is GamePlay or Login, the hint queue is
            // advanced so that it does not stall.
            Singleton<HintProxy>.instance.ShowNext(true);
        }

    }

    /// <summary>
    /// True in every game state except GamePlay and Login.
    /// </summary>
    private bool CanShowReward()
    {
        if (SingletonBehaviour<GameManager>.instance.state != GameState.GamePlay && SingletonBehaviour<GameManager>.instance.state != GameState.Login)
        {
            return true;
        }
        return false;
    }
    #endregion


    public IEnumerator ShowRewardRaffView(List<ItemBase> gift, float waitsecond = 0, System.Action close = null, List<SDO.ItemBase> Exgift = null,SpecialActType type = SpecialActType.None)
    {
        Rewardgift = null;
        Rewardgift = gift;
        // Waits the caller's delay before anything is shown.
        yield return new WaitForSeconds(waitsecond);
        // If a RewardView is found under the RewardGiftView path, waits one more frame before
        // going on.
        if (SingletonBehaviour<UIManager>.instance.GetPanelComp<RewardView>(UIPath.RewardGiftView) != null)
        {
            yield return null;
        }


        if (Rewardgift != null)
        {
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.RewardView_prefabName, (go) =>
            {
                RewardView comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<RewardView>(UIPath.RewardView_prefabName);
                comp.InitView(Rewardgift, Exgift, type);
                comp.closeAction = close;
            });

        }
    }
}
