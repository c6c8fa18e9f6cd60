/*
 * Client-side controller for the garden feature. It holds the pots of whichever garden is being
 * viewed, the player's own or another role's, and wires the GardenPanel, SeedItem, PotItem and
 * GardenListPanel callbacks to its handlers. Those handlers turn clicks into sow, water, reap,
 * grub-up, add-pot and speed-up requests, each run as a coroutine on CoroutineProvider. Pot data
 * arrives three ways: the Fresh poll through GetBaseInfo replaces m_Pots whole, the pushed
 * RLSGardenInfoNoti patches single pots, and GetHostInfo reads the player's own garden only to set
 * a red point. The watertime list turns each pot's relative water countdown into an absolute
 * server second, which the drawing, one-key and water checks all compare against. The later half
 * builds the friend and idle-player lists for GardenListPanel and marks the visited host there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using SDO;

public class GardenProxy : Singleton<GardenProxy>
{
    /// <summary>
    /// Pots of the garden now shown. Handlers index this list by PotInfo.id, so position i is
    /// expected to hold the pot whose id is i.
    /// </summary>
    public List<PotInfo> m_Pots = new List<PotInfo>();
    public List<PotInfo> m_GardenInfos = new List<PotInfo>();
    /// <summary>
    /// Pot ids with a Water request in flight. Water adds the id before sending and removes it
    /// after the reply, and ActionWaterAll skips ids found here.
    /// </summary>
    public List<uint> m_Watering = new List<uint>();
    /// <summary>
    /// Pot ids with a GardenReap request in flight, kept the same way by GardenReap and read by
    /// ActionReapAll.
    /// </summary>
    public List<uint> m_Reaping = new List<uint>();

    /// <summary>
    /// Every seed id from GardenReader's data table, filled once in Init and never filtered.
    /// </summary>
    private List<uint> m_Seeds = new List<uint>();
    /// <summary>
    /// Seeds offered in the seed pickers: those the player holds or that the goods table lists.
    /// OpenSeedList and the empty-pot branch of ActionClickPot rebuild it.
    /// </summary>
    private List<uint> m_ShowSeeds = new List<uint>();
    /// <summary>
    /// One-based page of the paged seed picker; Action_Page advances it and wraps back to 1.
    /// </summary>
    private int m_SeedPage = 1;
    /// <summary>
    /// Last stage GetStage computed for each pot, with 12 slots created in Init.
    /// </summary>
    private List<int> m_Stage = new List<int>();
    /// <summary>
    /// Card id to card time from GardenReader's card table. Dictionary.Add throws if two cards
    /// share an id.
    /// </summary>
    private Dictionary<uint, int> m_Cards = new Dictionary<uint, int>();
    /// <summary>
    /// Page count of the paged seed picker, the ceiling of m_ShowSeeds.Count divided by
    /// GardenPanel.ms_SeedPageCount.
    /// </summary>
    private int m_SeedSumPage = 0;
    private List<int> seedtime = new List<int>();
    /// <summary>
    /// Host role ids of other gardens watered so far. A tenth entry blocks further watering in new
    /// gardens, and a repeat host is refused.
    /// </summary>
    private List<long> m_WaterIds = new List<long>();
    /// <summary>
    /// Host role ids of other gardens reaped so far, capped at 100 and refused on repeat, like
    /// m_WaterIds.
    /// </summary>
    private List<long> m_GatherIds = new List<long>();

    /// <summary>
    /// Absolute server second at which each pot may be watered again, indexed by pot id. Init
    /// creates 12 slots, so a pot id of 12 or more makes the indexing throw.
    /// </summary>
    private List<int> watertime = new List<int>();
    /// <summary>
    /// Seed chosen in the seed popup. The buy-confirm callback in AcionSelectSeed reads it again
    /// when the player answers.
    /// </summary>
    private uint m_SelectSeedId;
    /// <summary>
    /// Pot whose operation menu is open, or null when none is. Water, reap, root-out and speed-up
    /// act on it, and RefreshPotReapTime loops while it is set.
    /// </summary>
    private PotInfo m_CurOpPot;
    /// <summary>
    /// Handles kept for the poll, the per-pot countdown and the one-key loop. Each is stopped
    /// before being restarted so only one instance of each runs.
    /// </summary>
    private UnityEngine.Coroutine m_RefreshCoroutine;
    private UnityEngine.Coroutine m_RefreshPotReapTime;
    private UnityEngine.Coroutine m_RefreshOneKey;
    /// <summary>
    /// Seconds between Fresh polls of the shown garden.
    /// </summary>
    private float m_refreshDuration = 60f;

    /// <summary>
    /// Wait between FreshOneKey rounds. OneKeyOP only ever assigns it a smaller value: the nearest
    /// upcoming water deadline or ripe time.
    /// </summary>
    private int m_OneKeyTime = 3600;          //one key refresh car time
    /// <summary>
    /// Wait used by FreshRedPoint. RedPointResp only ever lowers it, to the nearest water countdown
    /// or ripe time among the player's pots.
    /// </summary>
    private int m_RedPointTime = 3600;        //red point refresh time

    //garden list info
    public long m_GardenHostId = 0;      //current garden
    /// <summary>
    /// Local player's role id, re-read from RoleManager in Init, Clear, start and
    /// CaculateGardenCount.
    /// </summary>
    public long m_RoleId = 0;

    /// <summary>
    /// Friends at level 15 or higher, built by GetGardenListInfo. FreeTimePlayers removes these
    /// roles from the idle list.
    /// </summary>
    private List<GardenItemVo> m_FriendVos = new List<GardenItemVo>();
    /// <summary>
    /// Idle players at level 15 or higher with friends and the player removed, plus any strangers
    /// added by GetStrangerById.
    /// </summary>
    private List<GardenItemVo> m_FreeTimeVos = new List<GardenItemVo>();
    /// <summary>
    /// Entries the garden list panel shows now. ShowGardenItem reads from it, and SelectGardenList
    /// sets their selected flags.
    /// </summary>
    private List<GardenItemVo> m_GardenVos = new List<GardenItemVo>();
    /// <summary>
    /// Raw friend array from FriendManager, with no level filter. Action_FriendList and
    /// InteractInGarden read it.
    /// </summary>
    private FriendVO[] gardenlist;
    private UnityEngine.Coroutine m_RedPointCoroutine;
    /// <summary>
    /// Set by Action_UpdateFriend so that FreeTimePlayers reapplies the host selection once the
    /// reloaded lists arrive.
    /// </summary>
    private bool ResetListFlag = false;
    /// <summary>
    /// Scratch list reused by FreeTimePlayers while it filters m_FreeTimeVos.
    /// </summary>
    private List<GardenItemVo> temp = new List<GardenItemVo>();
    /// <summary>
    /// Role ids in m_FriendVos and in the idle list. FreeTimePlayers uses them to pick which tab
    /// matches the current host.
    /// </summary>
    private List<long> friendIds = new List<long>();
    private List<long> strangerIds = new List<long>();

    /// <summary>
    /// Garden panel, created on the first start call. Most handlers return early while it is null,
    /// so data can update with no UI.
    /// </summary>
    private GardenPanel m_GardenPanel;

    /// <summary>
    /// Runs once: if the garden lock is open, it points the host at the player's own garden and
    /// starts FreshRedPoint for the red point. It then yields a single time and ends.
    /// </summary>
    public IEnumerator CaculateGardenCount()
    {
        if (Singleton<NoticProxy>.instance.IsUnLockForLockIndex(LockIndex.Garden))
        {
            m_RoleId = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
            m_GardenHostId = m_RoleId;
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(FreshRedPoint());
        }
        yield return 1;
    }
    /// <summary>
    /// Handlers are registered first so the panel callbacks exist, then Init loads the seed and
    /// card tables.
    /// </summary>
    public GardenProxy()
    {
        RegisterEvent();
        Init();
    }

    /// <summary>
    /// Each static delegate is assigned with =, so it replaces any earlier handler. Note that the
    /// panel's Action_SeedAll opens the seed list, while SeedItem.Action_SeedAll sows into every
    /// empty pot. The last line subscribes to the pushed garden notification.
    /// </summary>
    public void RegisterEvent()
    {
        GardenPanel.Action_Water = ActionWater;
        GardenPanel.Action_Gather = ActionGather;
        GardenPanel.Action_Out = ActionRootOut;
        GardenPanel.Action_SpeedUp = ActionSpeedUp;
        GardenPanel.Action_RuleInfo = AcionRuleInfo;
        GardenPanel.Action_ClearAll = ActionClearAll;
        GardenPanel.Action_SeedAll = OpenSeedList;
        GardenPanel.Action_WaterAll = ActionWaterAll;
        GardenPanel.Action_ReapAll = ActionReapAll;

        GardenPanel.Action_ExitOpRoot = ActionExitOpRoot;
        GardenPanel.Action_ShowBag = Action_ShowBag;
        GardenPanel.Action_Page = Action_Page;
        GardenPanel.Action_Exit = ActionExit;
        GardenPanel.Action_ClearGarden = Action_ClearGarden;

        SeedItem.Action_SelectSeed = AcionSelectSeed;
        SeedItem.Action_SeedAll = SeedAll;

        PotItem.Action_ClickPot = ActionClickPot;

        GardenListPanel.Action_GardenSelect = Action_GardenSelect;
        GardenPanel.Action_GardenUpdateFriend = Action_UpdateFriend;

        NetworkManager.instance.Register(Convert.ToUInt16(MSGID_RELATIONSERVER.RLSGARDENINFONOTI_ID), Noti_RLSGardenInfo);
    }

    /// <summary>
    /// Re-reads the role id so later requests and the red-point check use the current role.
    /// </summary>
    public void Clear()
    {
        m_RoleId = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(FreshRedPoint());
    }

    /// <summary>
    /// Fills the seed lists from the keys of GardenReader.instance.datas and the card map from its
    /// cards. It then makes 12 slots in m_Stage and watertime and snapshots the friend array.
    /// </summary>
    public void Init()
    {
        foreach (var item in GardenReader.instance.datas)
        {
            uint id = item.Key.id;
            m_Seeds.Add(id);
            m_ShowSeeds.Add(id);
        }
        List<uint> cardList = new List<uint>();
        cardList.Clear();
        foreach (var item in GardenReader.instance.cards)
        {
            m_Cards.Add(item.Value.cardid, item.Value.time);
            cardList.Add(item.Value.cardid);
        }
        // These 12 slots are the most pots the client can track; watertime and m_Stage are indexed
        // by pot id.
        for (int i = 0; i < 12; i++)
        {
            m_Stage.Add(0);
            watertime.Add(0);
        }
        m_RoleId = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        gardenlist = SingletonMonoBehaviour<FriendManager>.instance.GetAllFriends();
    }

    /// <summary>
    /// Applies pushed pot changes one pot at a time. Example: with 4 pots held, a pushed pot with
    /// id 4 is appended at index 4, so m_Pots[id] then finds it; an existing id is overwritten in
    /// place.
    /// </summary>
    private void Noti_RLSGardenInfo(object noti_)
    {
        RLSGardenInfoNoti noti = noti_ as RLSGardenInfoNoti;
        for (int i = 0; i < noti.arrPotInfo.Count; i++)
        {
            if (noti.arrPotInfo[i].id >= m_Pots.Count)
            {
                m_Pots.Add(noti.arrPotInfo[i]);
            }
            PotInfo notiPot = noti.arrPotInfo[i];
            if (notiPot != null)
            {
                // The selected pot takes the new data only when the push is about that pot.
                if (m_CurOpPot != null && m_CurOpPot.id == notiPot.id)
                {
                    m_CurOpPot = notiPot;
                }
                // Converts the relative countdown to an absolute deadline. Example: a countdown of
                // 300 at server second 1000 stores 1300.
                watertime[(int)notiPot.id] = (int)notiPot.waterCountdownTime + TimeManager.instance.GetServerSeconds();
            }

            // UpdateFlower stores the pot and redraws it; the assignment after it stores the same
            // object again.
            UpdateFlower(noti.arrPotInfo[i]);
            m_Pots[(int)notiPot.id] = noti.arrPotInfo[i];
        }

        // Without a panel the pot data is kept, but the one-key and red-point refreshes below are
        // skipped.
        if (m_GardenPanel == null)
        {
            return;
        }
        m_GardenPanel.ShowUnPlanted(m_Pots.Count);
        // Restarting FreshOneKey makes the one-key buttons reflect the pushed data at once rather
        // than after the old wait.
        if (m_RefreshOneKey != null)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_RefreshOneKey);
        }
        m_RefreshOneKey = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(FreshOneKey());
        // The red-point request always targets the player's own role id, even while another garden
        // is shown.
        if (m_RedPointCoroutine != null)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(GetHostInfo(m_RoleId));
        }
        m_RedPointCoroutine = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GetHostInfo(m_RoleId));
    }

    /// <summary>
    /// Entry point for opening the garden. If the UI package is not loaded it starts loading and
    /// returns, so the caller must call again after loading. firstIn starts the garden guide, and a
    /// locked feature shows a message.
    /// </summary>
    public void ShowGardenPanel(bool firstIn = false)
    {

        if (!SingletonMonoBehaviour<PreLoadManager>.instance.HasPackage(MultiExternalPackage.UI))
        {
            SingletonMonoBehaviour<PreLoadManager>.instance.LoadPackage(MultiExternalPackage.UI);
            return;
        }
        if (Singleton<NoticProxy>.instance.IsUnLockForLockIndex(LockIndex.Garden))
        {
            Singleton<GardenProxy>.instance.start();
            if (firstIn)
            {
                Singleton<GuideProxy>.instance.BeginGuide(GuideType.GardenGuide);
            }
        }
        else
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("Garder_NoOpen"));
        }

    }

    /// <summary>
    /// Sows one seed type into as many empty pots as the player holds seeds for. Example: 3 seeds
    /// and empty pots with ids 1, 2, 4, 6 and 7 start Sow for pots 1, 2 and 4, each as its own
    /// concurrent request.
    /// </summary>
    private void SeedAll(uint id)
    {
        List<uint> posPotIds = new List<uint>();
        for (int i = 0; i < m_Pots.Count; i++)
        {
            if (m_Pots[i].seedId == 0)
            {
                posPotIds.Add(m_Pots[i].id);
            }
        }
        int count = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)id);
        if (count > 0 && posPotIds.Count > 0)
        {
            int seedAllCount = Math.Min(count, posPotIds.Count);
            for (int i = 0; i < seedAllCount; i++)
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Sow(posPotIds[i], id));
            }
        }

        // The seed list panel is closed even when nothing was sown.
        if (m_GardenPanel == null)
        {
            return;
        }
        m_GardenPanel.ShowSeedListPanel(false);
    }

    /// <summary>
    /// Waters the current pot. Empty pots are ignored. A pot with no shortage whose deadline has
    /// not come shows "non_watering". In the player's own garden it waters directly. In another
    /// garden the host is recorded before the single request, and a repeat host or a tenth host
    /// shows an error.
    /// </summary>
    private void ActionWater()
    {
        if (m_CurOpPot.seedId <= 0)
        {
            return;
        }
        if (m_CurOpPot.shortageNum <= 0)
        {
            if (watertime[(int)m_CurOpPot.id] > TimeManager.instance.GetServerSeconds())
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("non_watering"));
                return;
            }
        }

        if (m_CurOpPot != null)
        {
            // At most 10 other gardens can be watered before the lists are cleared by
            // ReSetFriendIds.
            if (m_WaterIds.Count >= 10)
            {
                uint errorCode_ = 2249195585u;
                Singleton<MessageBoxManager>.instance.ShowMessage(ErrorReader.GetErrorMessage((int)errorCode_));
                return;
            }
            if (!m_WaterIds.Contains(m_GardenHostId))
            {
                // The host is recorded only for other players' gardens; in the own garden the
                // method falls through to the plain Water call below.
                if (m_GardenHostId != m_RoleId)
                {
                    m_WaterIds.Add(m_GardenHostId);
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Water(m_CurOpPot.id));
                    return;
                }
            }
            else
            {
                uint errorCode_ = 2249195584u;
                Singleton<MessageBoxManager>.instance.ShowMessage(ErrorReader.GetErrorMessage((int)errorCode_));
                return;
            }
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Water(m_CurOpPot.id));
        }
    }
    /// <summary>
    /// Reaps the current pot only when it is ripe and has no water shortage. The player's own
    /// garden reaps at once. Another garden asks for confirmation first, then requires item 5287
    /// and passes the per-host checks before recording the host and sending the reap.
    /// </summary>
    private void ActionGather()
    {
        if (m_CurOpPot.ripeTimestamp > TimeManager.instance.GetServerSeconds())
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("non_ripe"));
            return;
        }
        if (m_CurOpPot.shortageNum > 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("water_first"));
            return;
        }
        if (m_CurOpPot != null)
        {
            if (m_GardenPanel == null)
            {
                return;
            }
            if (m_GardenHostId != m_RoleId)
            {
                // Everything after this runs later, when the player answers the confirm box, so
                // m_CurOpPot and the counts are read at answer time.
                Singleton<MessageBoxManager>.instance.ShowConfirmBox(string.Format(Singleton<StringTableReader>.instance.GetItem("reap_need"), Singleton<StringTableReader>.instance.GetItem("reap_tool")), (result) =>
                {
                    if (result == MessageBoxManager.Result.OK)
                    {
                        int count = Singleton<ItemProxy>.instance.GetItemCountByItemID(5287);
                        // With none of item 5287, it opens the buy panel if the goods table sells
                        // it, or shows a not-enough message, and does not reap.
                        if (count == 0)
                        {
                            GoodsData goodTable = Singleton<GoodsReader>.instance.GetItem(5287u);
                            if (goodTable != null && goodTable.CanBuy())
                            {
                                Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel(5287u);
                            }
                            else
                            {
                                Singleton<MessageBoxManager>.instance.ShowMessage(string.Format("{0}{1}",Singleton<StringTableReader>.instance.GetItem("reap_tool"), Singleton<StringTableReader>.instance.GetItem("not_enough")));
                            }
                            return;
                        }
                        // At most 100 other gardens can be reaped; reaping the same host twice
                        // shows the error below.
                        if (m_GatherIds.Count >= 100)
                        {
                            uint errorCode_ = 2249195587u;
                            Singleton<MessageBoxManager>.instance.ShowMessage(ErrorReader.GetErrorMessage((int)errorCode_));
                            return;
                        }
                        if (!m_GatherIds.Contains(m_GardenHostId))
                        {
                            if (m_GardenHostId != m_RoleId)
                            {
                                m_GatherIds.Add(m_GardenHostId);
                                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GardenReap(m_CurOpPot.id));
                            }
                        }
                        else
                        {
                            uint errorCode_ = 2249195586u;
                            Singleton<MessageBoxManager>.instance.ShowMessage(ErrorReader.GetErrorMessage((int)errorCode_));
                            return;
                        }
                    }
                }, true);
            }
            else
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GardenReap(m_CurOpPot.id));
            }

        }
    }

    /// <summary>
    /// Asks for confirmation, then clears the pot on the panel and sends the grub-up request. The
    /// panel is cleared before the reply, and success only adds a message.
    /// </summary>
    private void ActionRootOut()
    {
        Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("rootout_choice"), (result) =>
        {
            if (result == MessageBoxManager.Result.OK)
            {
                if (m_CurOpPot != null)
                {
                    if (m_GardenPanel == null)
                    {
                        return;
                    }
                    m_GardenPanel.ClearShow((int)m_CurOpPot.id);
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Clear(m_CurOpPot.id));
                }
            }
        }, true);
    }

    /// <summary>
    /// Speed-up uses card 3524 whether or not the garden guide is active. The card table supplies
    /// the time shown in the prompt, and the item table supplies the name.
    /// </summary>
    private void ActionSpeedUp()
    {
        int tempSpeedCard = 3524;
        if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
        {
            tempSpeedCard = 3524;
        }
        GardenReader.Card cardTable = Singleton<GardenReader>.instance.GetCard((uint)tempSpeedCard);
        if (cardTable == null)
        {
            return;
        }
        ItemData itemTable = Singleton<ItemReader>.instance.GetItem((uint)tempSpeedCard);
        if (itemTable == null)
        {
            return;
        }
        string countDownStr = DateTimeUtils.TimeFormat3(cardTable.time);
        // On OK with no card held, it opens the buy panel or shows not-enough. Otherwise it shows
        // the count minus one on the panel before the reply and sends SpeedUP for the current pot.
        Singleton<MessageBoxManager>.instance.ShowConfirmBox(string.Format(Singleton<StringTableReader>.instance.GetItem("to_speedup"), countDownStr, itemTable.Name), (result) =>
        {
            if (result == MessageBoxManager.Result.OK)
            {
                int count = Singleton<ItemProxy>.instance.GetItemCountByItemID(tempSpeedCard);
                if (count <= 0)
                {
                    GoodsData goodTable = Singleton<GoodsReader>.instance.GetItem((uint)tempSpeedCard);
                    if (goodTable != null && goodTable.CanBuy())
                    {
                        Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel((uint)tempSpeedCard);
                    }
                    else
                    {
                        Singleton<MessageBoxManager>.instance.ShowMessage(string.Format("{0}{1}", itemTable.Name, Singleton<StringTableReader>.instance.GetItem("not_enough")));
                    }
                    return;
                }
                if (m_GardenPanel == null)
                {
                    return;
                }
                m_GardenPanel.SetSpeedContent(--count);
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(SpeedUP(m_CurOpPot.id, (uint)tempSpeedCard));
            }
        }, true);
        // The speed-up menu is closed as soon as the prompt is shown, whatever the answer.
        m_GardenPanel.ShowSpeedUpRoot(false);
    }

    /// <summary>
    /// Starts one grub-up request per planted pot, all at once and with no confirmation; each
    /// success shows its own message.
    /// </summary>
    private void ActionClearAll()       //clear all plant
    {
        List<uint> posMaturePotIds = new List<uint>();
        for (int i = 0; i < m_Pots.Count; i++)
        {
            if (m_Pots[i].seedId > 0)
            {
                posMaturePotIds.Add(m_Pots[i].id);
            }
        }
        for (int i = 0; i < posMaturePotIds.Count; i++)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Clear(posMaturePotIds[i]));
        }

    }

    /// <summary>
    /// Binds ShowSeed as the scroll list's item callback, then rebuilds m_ShowSeeds from seeds the
    /// player holds or the goods table lists. It resizes the list to that count and shows the
    /// panel.
    /// </summary>
    private void OpenSeedList()
    {
        if (m_GardenPanel == null)
        {
            return;
        }
        m_GardenPanel.m_SeedPanel.m_Srcs.Action_ShowItems = ShowSeed;
        m_ShowSeeds.Clear();
        for (int i = 0; i < m_Seeds.Count; i++)
        {
            int count = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)m_Seeds[i]);
            GoodsData goodTable = Singleton<GoodsReader>.instance.GetItem(m_Seeds[i]);
            if (count <= 0 && goodTable == null)
            {
                continue;
            }
            m_ShowSeeds.Add(m_Seeds[i]);
        }
        m_GardenPanel.m_SeedPanel.m_SrcList.ResetContent(m_ShowSeeds.Count);
        m_GardenPanel.ShowSeedListPanel(true);

    }

    /// <summary>
    /// Fills one scroll-list row. The label reads held/empty pots; for example, 2 seeds held and 5
    /// empty pots give "2/5". Held seeds are green and clickable, while others are grey and not
    /// clickable.
    /// </summary>
    private void ShowSeed(WrapContentImpl<SeedItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_ShowSeeds.Count)
        {
            return;
        }
        SeedItemVo svo = new SeedItemVo();
        ItemData itemTable = Singleton<ItemReader>.instance.GetItem(m_ShowSeeds[index]);
        if (itemTable == null)
        {
            return;
        }
        svo.seedid = itemTable.Id;                  //seedid = id
        svo.seedIcon = StoreProxy.GetItemIconPath(itemTable);
        int count = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)m_ShowSeeds[index]);
        int potEmptyCount = 0;
        for (int i = 0; i < m_Pots.Count; i++)
        {
            if (m_Pots[i].seedId == 0)
            {
                potEmptyCount++;
            }
        }
        svo.seedname = string.Format("{0}/{1}", count, potEmptyCount);
        if (count > 0)
        {
            svo.seedColor = new UnityEngine.Color(0x7d / 255f, 0xf6 / 255f, 0x20 / 255f);
            svo.click = true;
        }
        else
        {
            svo.seedColor = new UnityEngine.Color(0xb9 / 255f, 0xb9 / 255f, 0xb9 / 255f);
            svo.click = false;
        }
        impl.SetItem(index, svo);
    }

    /// <summary>
    /// Lists planted pots that need water: either they have a shortage, or they have none, their
    /// deadline has passed and they are not ripe. The two cases exclude each other, so no pot is
    /// listed twice.
    /// </summary>
    private void ActionWaterAll()
    {
        List<uint> list = new List<uint>();
        for (int i = 0; i < m_Pots.Count; i++)
        {
            if (m_Pots[i].seedId > 0)
            {
                if (m_Pots[i].shortageNum > 0)
                {
                    list.Add(m_Pots[i].id);
                }
                int iServerTick = TimeManager.instance.GetServerSeconds();
                if (watertime[i] <= iServerTick)
                {
                    if (m_Pots[i].shortageNum == 0 && m_Pots[i].ripeTimestamp > iServerTick)
                    {
                        list.Add(m_Pots[i].id);
                    }
                }
            }
        }
        if (m_WaterIds.Count >= 10)
        {
            uint errorCode_ = 2249195585u;
            Singleton<MessageBoxManager>.instance.ShowMessage(ErrorReader.GetErrorMessage((int)errorCode_));
            return;
        }
        // In another garden only the first listed pot is watered, and the host is recorded. With
        // nothing to water the host is not recorded.
        if (!m_WaterIds.Contains(m_GardenHostId))
        {
            if (m_GardenHostId != m_RoleId)
            {
                if (list.Count == 0)
                {
                    return;
                }
                m_WaterIds.Add(m_GardenHostId);
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Water(list[0]));
                return;
            }
        }
        else
        {
            uint errorCode_ = 2249195584u;
            Singleton<MessageBoxManager>.instance.ShowMessage(ErrorReader.GetErrorMessage((int)errorCode_));
            return;
        }
        // In the own garden every listed pot is watered, skipping pots whose Water request is
        // still in flight.
        for (int i = 0; i < list.Count; i++)
        {
            if (!m_Watering.Contains(list[i]))
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Water(list[i]));
            }
        }
    }
    /// <summary>
    /// Lists planted pots that are ripe and have no water shortage. In the player's own garden all
    /// of them are reaped except those already being reaped.
    /// </summary>
    private void ActionReapAll()
    {
        List<uint> reaprpot = new List<uint>();
        for (int i = 0; i < m_Pots.Count; i++)
        {
            if (m_Pots[i].ripeTimestamp <= TimeManager.instance.GetServerSeconds())
            {
                if (m_Pots[i].shortageNum == 0 && m_Pots[i].seedId > 0)
                {
                    reaprpot.Add(m_Pots[i].id);
                }
            }
        }

        if (m_GatherIds.Count >= 100)
        {
            uint errorCode_ = 2249195587u;
            Singleton<MessageBoxManager>.instance.ShowMessage(ErrorReader.GetErrorMessage((int)errorCode_));
            return;
        }
        if (!m_GatherIds.Contains(m_GardenHostId))
        {
            if (m_GardenHostId != m_RoleId)
            {
                // In another garden, after confirmation and the item 5287 check, only the first
                // ripe pot is reaped and the host recorded; an empty list records nothing.
                Singleton<MessageBoxManager>.instance.ShowConfirmBox(string.Format(Singleton<StringTableReader>.instance.GetItem("reap_need"), Singleton<StringTableReader>.instance.GetItem("reap_tool")), (result) =>
                {
                    if (result == MessageBoxManager.Result.OK)
                    {
                        int count = Singleton<ItemProxy>.instance.GetItemCountByItemID(5287);
                        if (count == 0)
                        {
                            GoodsData goodTable = Singleton<GoodsReader>.instance.GetItem(5287u);
                            if (goodTable != null && goodTable.CanBuy())
                            {
                                Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel(5287u);
                            }
                            else
                            {
                                Singleton<MessageBoxManager>.instance.ShowMessage(string.Format("{0}{1}",Singleton<StringTableReader>.instance.GetItem("reap_tool"), Singleton<StringTableReader>.instance.GetItem("not_enough")));
                            }
                            return;
                        }
                        if (reaprpot.Count == 0)
                        {
                            return;
                        }
                        m_GatherIds.Add(m_GardenHostId);
                        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GardenReap(reaprpot[0]));
                    }
                }, true);
                return;
            }
        }
        else
        {
            uint errorCode_ = 2249195586u;
            Singleton<MessageBoxManager>.instance.ShowMessage(ErrorReader.GetErrorMessage((int)errorCode_));
            return;
        }

        for (int i = 0; i < reaprpot.Count; i++)
        {
            if (!m_Reaping.Contains(reaprpot[i]))
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GardenReap(reaprpot[i]));
            }
        }
    }

    /// <summary>
    /// Sows the chosen seed into the open pot when the player holds it. Otherwise it offers to buy;
    /// on OK it re-counts and either opens the buy panel, shows not-enough, or sows if the seed has
    /// arrived meanwhile.
    /// </summary>
    private void AcionSelectSeed(uint id, UnityEngine.Vector3 pos)
    {
        int count = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)id);
        m_SelectSeedId = id;
        if (m_CurOpPot != null && count > 0)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Sow(m_CurOpPot.id, m_SelectSeedId));
        }
        else if (count <= 0)
        {
            ItemData itemTable = Singleton<ItemReader>.instance.GetItem(m_SelectSeedId);
            if (itemTable == null)
            {
                return;
            }
            string countDownStr = DateTimeUtils.TimeFormat3((int)m_SelectSeedId);
            Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("buy_seed"), (result) =>
            {
                if (result == MessageBoxManager.Result.OK)
                {
                    int count2 = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)m_SelectSeedId);
                    if (count2 <= 0)
                    {
                        GoodsData goodTable = Singleton<GoodsReader>.instance.GetItem((uint)m_SelectSeedId);
                        if (goodTable != null && goodTable.CanBuy())
                        {
                            Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel((uint)m_SelectSeedId);
                        }
                        else
                        {
                            Singleton<MessageBoxManager>.instance.ShowMessage(string.Format("{0}{1}", itemTable.Name, Singleton<StringTableReader>.instance.GetItem("not_enough")));
                        }
                        return;
                    }
                    else
                    {
                        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Sow(m_CurOpPot.id, m_SelectSeedId));
                    }
                }
            }, true);
        }
        // The seed popup is closed on every path except when the seed has no item table entry.
        if (m_GardenPanel == null)
        {
            return;
        }
        m_GardenPanel.ShowSeedRoot(false, UnityEngine.Vector3.zero);
    }

    /// <summary>
    /// Handles a click on pot slot id. In another garden only existing planted pots open the
    /// operation menu. In the own garden, a slot past the pots is a purchase, a planted pot opens
    /// the operation menu with its countdown, and an empty pot opens the paged seed picker.
    /// </summary>
    private void ActionClickPot(uint id, UnityEngine.Vector3 pos)
    {
        if (m_GardenPanel == null)
        {
            return;
        }
        if (m_GardenHostId != m_RoleId)
        {
            // The slot id is checked against the pot count before m_Pots is indexed.
            if (id >= m_Pots.Count)
            {
                return;
            }
            m_CurOpPot = m_Pots[(int)id];
            if (id < m_Pots.Count && m_Pots[(int)id].seedId > 0)
            {
                int count2 = Singleton<ItemProxy>.instance.GetItemCountByItemID(3524);
                m_GardenPanel.ShowOpRoot(true, pos, true, true, false, true);
                m_GardenPanel.SetSpeedContent(count2);
                if (m_RefreshPotReapTime != null)
                {
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_RefreshPotReapTime);
                }
                m_RefreshPotReapTime = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(RefreshPotReapTime());
            }
            return;
        }
        // Example: with pots 0 to 3, clicking slot 4 offers to buy it with cost row 5, while
        // clicking slot 5 shows "add_order", since slots must be bought in order.
        if (id >= m_Pots.Count)
        {
            if (id > m_Pots.Count)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("add_order"));
                return;
            }
            // The cost table is keyed by slot id plus one. A missing row or an empty cost list
            // silently ends the click.
            GardenReader.PotCost potCostTable = Singleton<GardenReader>.instance.GetItem(id + 1);
            if (potCostTable == null)
            {
                return;
            }
            if (potCostTable.cost.Count == 0)
            {
                return;
            }
            int vipLevelReq = potCostTable.viplevel;
            int roleVipLevel = SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel;
            // The prompt shows the VIP level needed and the first cost entry's quantity; a lower
            // VIP level offers the pay panel instead.
            if (roleVipLevel >= vipLevelReq)
            {
                Singleton<MessageBoxManager>.instance.ShowConfirmBox(string.Format(Singleton<StringTableReader>.instance.GetItem("add_cost"), vipLevelReq, potCostTable.cost[0].quantity), (result) =>
                {
                    if (result == MessageBoxManager.Result.OK)
                    {
                        var assetAndCount = new Dictionary<SDO.AssetType, int>();
                        // Maps cost items 189 and 188 to their asset types and logs an error for
                        // any other item. CheckEnoughAsset_AndAction runs the Add request only
                        // when the assets suffice.
                        for (int i = 0; i < potCostTable.cost.Count; i++)
                        {
                            if (potCostTable.cost[i].item == 189)
                            {
                                assetAndCount.Add(SDO.AssetType.GIFT_GOLD_COIN_COUNT, potCostTable.cost[i].quantity);
                            }
                            else if (potCostTable.cost[i].item == 188)
                            {
                                assetAndCount.Add(SDO.AssetType.FUND_COIN_COUNT, potCostTable.cost[i].quantity);
                            }
                            else
                            {
                                sdolib.DebugerLog.LogError(Singleton<StringTableReader>.instance.GetItem("unknowed_cost"));
                            }
                        }
                        if (!StoreProxy.CheckEnoughAsset_AndAction(assetAndCount, () =>
                        {
                            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Add(id));
                        }))
                            return;
                    }
                }, true);
            }
            else
            {
                Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("viplevel_need"), (result) =>
                {
                    if (result == MessageBoxManager.Result.OK)
                    {
                        Singleton<VipPayProxy>.instance.ShowPayPanel(true);
                    }
                }, true);
                return;
            }
        }
        else
        {
            // The pot is remembered as current before either branch, so the later seed choice or
            // operation acts on this slot.
            m_CurOpPot = m_Pots[(int)id];
            if (m_CurOpPot.seedId > 0)
            {
                int count2 = Singleton<ItemProxy>.instance.GetItemCountByItemID(3524);
                m_GardenPanel.ShowOpRoot(true, pos, true, true, true, true);
                m_GardenPanel.SetSpeedContent(count2);
                if (m_RefreshPotReapTime != null)
                {
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_RefreshPotReapTime);
                }
                m_RefreshPotReapTime = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(RefreshPotReapTime());
            }
            else if (m_CurOpPot.seedId == 0)
            {
                m_GardenPanel.ShowSeedRoot(true, pos);
                m_GardenPanel.ResetSeedInfos();
                m_ShowSeeds.Clear();
                for (int i = 0; i < m_Seeds.Count; i++)
                {
                    int count = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)m_Seeds[i]);
                    GoodsData goodTable = Singleton<GoodsReader>.instance.GetItem(m_Seeds[i]);
                    if (count <= 0 && goodTable == null)
                    {
                        continue;
                    }
                    m_ShowSeeds.Add(m_Seeds[i]);
                }
                if (m_ShowSeeds.Count == 0)
                {
                    return;
                }
                // Ceiling division for the page count. For instance, if ms_SeedPageCount were 4, 7
                // seeds would give 7 / 4 + 1 = 2 pages and 8 seeds exactly 2.
                if (m_ShowSeeds.Count % GardenPanel.ms_SeedPageCount != 0)
                {
                    m_SeedSumPage = m_ShowSeeds.Count / GardenPanel.ms_SeedPageCount + 1;   //update page num
                }
                else
                {
                    m_SeedSumPage = m_ShowSeeds.Count / GardenPanel.ms_SeedPageCount;
                }
                ShowPage(1);
                m_SeedPage = 1;
            }
        }
        // During the garden guide, a click that reaches here advances the guide one step.
        if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
        {
            Singleton<GuideProxy>.instance.Next(true);
        }
    }

    /// <summary>
    /// Fills every slot of one-based page `page`. Slot i shows m_ShowSeeds[ms_SeedPageCount * (page
    /// - 1) + i]. Slots past the end get a null value with v false, and a seed with no item entry
    /// leaves its slot untouched.
    /// </summary>
    public void ShowPage(int page)
    {
        if (m_GardenPanel == null)
        {
            return;
        }
        for (int i = 0; i < GardenPanel.ms_SeedPageCount; i++)
        {
            bool v = true;
            int index = GardenPanel.ms_SeedPageCount * (page - 1) + i;
            SeedItemVo svo = new SeedItemVo();
            if (index < 0 || index >= m_ShowSeeds.Count)
            {
                v = false;
                svo = null;
            }
            else
            {
                ItemData itemTalbe = Singleton<ItemReader>.instance.GetItem(m_ShowSeeds[index]);
                if (itemTalbe == null)
                {
                    continue;
                }
                else
                {
                    v = true;
                    svo.seedid = m_ShowSeeds[index];
                    svo.seedname = itemTalbe.Name;
                    svo.seedIcon = StoreProxy.GetItemIconPath(itemTalbe);
                }
            }
            m_GardenPanel.SetSeedInfo(i, page, m_SeedSumPage, svo, v);
        }
    }
    /// <summary>
    /// Example: with 3 pages, pressing from page 3 shows page 1 again.
    /// </summary>
    private void Action_Page()
    {
        m_SeedPage++;
        if (m_SeedPage > m_SeedSumPage)
        {
            m_SeedPage = 1;
        }
        ShowPage(m_SeedPage);
    }

    /// <summary>
    /// Stops the countdown and clears the current pot. The null also ends any RefreshPotReapTime
    /// loop still running.
    /// </summary>
    private void ActionExitOpRoot()
    {
        if (m_RefreshPotReapTime != null)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_RefreshPotReapTime);
        }
        m_CurOpPot = null;
    }

    private void Action_ShowBag()
    {
        Singleton<ItemProxy>.instance.PendingShowBagPanel();
    }

    /// <summary>
    /// Every second while a pot is selected, it redraws the reap countdown and the water state from
    /// m_CurOpPot. Pushes replace that field, so the loop sees fresh data. The panel is checked
    /// only once, at the start.
    /// </summary>
    IEnumerator RefreshPotReapTime()
    {
        if (m_GardenPanel != null)
        {
            while (m_CurOpPot != null)
            {
                bool speedFlag = true;
                int iServerTick = TimeManager.instance.GetServerSeconds();
                // Unripe pots show the time left and hide the speed card. Ripe pots show no time
                // and show the card, with speedFlag false only when no water is owed.
                if (m_CurOpPot.ripeTimestamp > iServerTick)
                {
                    string time = DateTimeUtils.TimeFormat3((int)(m_CurOpPot.ripeTimestamp) - iServerTick);
                    m_GardenPanel.SetReapTime(time, speedFlag);
                    m_GardenPanel.SetSpeedCard(false);
                }
                else
                {
                    if (m_CurOpPot.shortageNum == 0)
                    {
                        speedFlag = false;
                    }
                    m_GardenPanel.SetReapTime("", speedFlag);
                    m_GardenPanel.SetSpeedCard(true);
                }
                if (m_CurOpPot.seedId == 0)
                {
                    m_GardenPanel.SetWater(true, "");
                }
                else
                {
                    if (m_CurOpPot.shortageNum == 0)
                    {
                        if (m_CurOpPot.ripeTimestamp <= iServerTick)
                        {
                            m_GardenPanel.SetWater(true, "");
                        }
                        else
                        {
                            
                            // Example: a deadline of 1300 at second 1250 shows 50 seconds to wait;
                            // at or after 1300 the water state turns false.
                            int lastTick = watertime[(int)m_CurOpPot.id] - iServerTick;
                            if (lastTick > 0)
                            {
                                string time = DateTimeUtils.TimeFormat3(lastTick);
                                m_GardenPanel.SetWater(true, time);
                            }
                            else
                            {
                                m_GardenPanel.SetWater(false, "");
                            }
                        }
                    }
                    else
                    {
                        m_GardenPanel.SetWater(false, "");
                    }
                    
                }
                yield return new UnityEngine.WaitForSeconds(1);
            }
        }
    }
   
    /// <summary>
    /// Shows the common rule panel with the "garden_desc" text.
    /// </summary>
    private void AcionRuleInfo()
    {
        Singleton<SystemProxy>.instance.ShowCommonRule("garden_desc");
    }

    //start garden init
    public void start(long friendId = 0)
    {
        m_RoleId = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        if (friendId == 0)
        {
            m_GardenHostId = m_RoleId;
            GetGardenListInfo();
        }
        else
        {
            m_GardenHostId = friendId;
        }
        if (m_GardenPanel == null)
        {
            // The panel is added asynchronously and then looked up at once; the lines after this
            // dereference the result directly.
            SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<GardenPanel>(UIPath.GardenPanel, panel =>
                {
                });
            m_GardenPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenPanel>(UIPath.GardenPanel, blockMainPanel: false);
        }
        m_GardenPanel.SetGardenName(m_GardenHostId);
        m_GardenPanel.GardenChange(friendId != 0);
        //if not garden list panel,open it,else,ignore
        if (SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenListPanel>(UIPath.GardenListPanel, blockMainPanel: false) == null)
        {
            //open it
            SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<GardenListPanel>(UIPath.GardenListPanel, panel =>
            {
                panel.m_GardenList.ResetContent();
            });
        }
        if (m_RefreshCoroutine != null)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_RefreshCoroutine);
        }
        m_RefreshCoroutine = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Fresh());
    }

    /// <summary>
    /// Stops the poll and the one-key loop and closes the operation menu. Clearing m_Watering lets
    /// the next visit start without in-flight marks.
    /// </summary>
    public void ActionExit()
    {
        if (m_RefreshCoroutine != null)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_RefreshCoroutine);
        }
        if (m_RefreshOneKey != null)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_RefreshOneKey);
        }
        ActionExitOpRoot();
        m_Watering.Clear();
    }

    /// <summary>
    /// Starts one request for the player's own garden info for the red point, then waits
    /// m_RedPointTime seconds before ending.
    /// </summary>
    IEnumerator FreshRedPoint()
    {
        if (m_RedPointCoroutine != null)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(GetHostInfo(m_RoleId));
        }
        m_RedPointCoroutine = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GetHostInfo(m_RoleId));
        yield return new UnityEngine.WaitForSeconds(m_RedPointTime);
    }

    /// <summary>
    /// Polls the shown garden every m_refreshDuration seconds without end. Each round starts its
    /// own request coroutine, so a slow reply does not delay the next round. Only stopping
    /// m_RefreshCoroutine ends it.
    /// </summary>
    IEnumerator Fresh()
    {
        while (true)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GetBaseInfo(m_GardenHostId));
            yield return new UnityEngine.WaitForSeconds(m_refreshDuration);
        }
    }
    /// <summary>
    /// Recomputes pot stages and the one-key buttons, then waits m_OneKeyTime seconds. It ends once
    /// the panel is null.
    /// </summary>
    IEnumerator FreshOneKey()
    {
        while (true)
        {
            if (m_GardenPanel != null)
            {
                FreshPot();
            }
            OneKeyOP();
            if (m_GardenPanel != null)
            {
                yield return new UnityEngine.WaitForSeconds(m_OneKeyTime);
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Requests garden info for the given role. Only a reply with no error and a non-null response
    /// reaches RedPointResp; failures change nothing.
    /// </summary>
    IEnumerator GetHostInfo(long hostid)
    {
        RLSGardenInfoReq req = new RLSGardenInfoReq();
        req.nRoleID = hostid;
        WaitForResp<RLSGardenInfoReq, RLSGardenInfoResp> net = new WaitForResp<RLSGardenInfoReq, RLSGardenInfoResp>(req);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null && net.resp != null)
        {
            RedPointResp(net.resp);
        }
    }

    /// <summary>
    /// Sets red point 39 to 1 at the first planted pot that owes water or is ripe, and to 0 if none
    /// does. Example: with m_RedPointTime at 3600, a pot ripe in 900 seconds with a water countdown
    /// of 1200 lowers it to 900.
    /// </summary>
    void RedPointResp(RLSGardenInfoResp resp)
    {
        int iServerTick = TimeManager.instance.GetServerSeconds();
        List<PotInfo> potinfos = new List<PotInfo>();
        potinfos = resp.arrPotInfo;
        for (int i = 0; i < potinfos.Count; i++)
        {
            //show red
            if (potinfos[i].seedId > 0)
            {
                if (potinfos[i].shortageNum > 0 || potinfos[i].ripeTimestamp <= iServerTick)
                {
                    Singleton<RedpointProxy>.instance.SetPointInfo(39, 1);
                    // Returning here skips the pots after the first one that needs attention, so
                    // they do not shorten the timer.
                    return;
                }
                else
                {
                    if (potinfos[i].waterCountdownTime < m_RedPointTime)
                    {
                        m_RedPointTime = (int)potinfos[i].waterCountdownTime;
                    }
                    int reaptime = (int)(potinfos[i].ripeTimestamp) - iServerTick;
                    if (reaptime > 0 && reaptime < m_RedPointTime)
                    {
                        m_RedPointTime = reaptime;
                    }
                }
            }
        }
        Singleton<RedpointProxy>.instance.SetPointInfo(39, 0);
    }

    /// <summary>
    /// Same request as GetHostInfo, but for the shown garden, and the reply replaces the local pot
    /// list.
    /// </summary>
    IEnumerator GetBaseInfo(long hostid)
    {
        RLSGardenInfoReq req = new RLSGardenInfoReq();
        req.nRoleID = hostid;
        WaitForResp<RLSGardenInfoReq, RLSGardenInfoResp> net = new WaitForResp<RLSGardenInfoReq, RLSGardenInfoResp>(req);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null && net.resp != null)
        {
            RLSGardenInfoResp(net.resp);
        }
    }

    /// <summary>
    /// Takes the response's pot list as m_Pots and recomputes every water deadline by index. This
    /// assumes pot i has id i. It then redraws all pots if the panel exists and restarts the
    /// one-key loop.
    /// </summary>
    void RLSGardenInfoResp(RLSGardenInfoResp resp)
    {
        m_Pots = resp.arrPotInfo;
        int iServerTick = TimeManager.instance.GetServerSeconds();
        for (int i = 0; i < m_Pots.Count; i++)
        {
            watertime[i] = (int)m_Pots[i].waterCountdownTime + iServerTick;
        }

        if (m_GardenPanel != null)
        {
            m_GardenPanel.ShowUnPlanted(m_Pots.Count);
            RefreshFlowers();
        }
        if (m_RefreshOneKey != null)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_RefreshOneKey);
        }
        m_RefreshOneKey = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(FreshOneKey());
    }

    /// <summary>
    /// Stage boundaries are ts1 = ripe - grow_time2, ts2 = ts1 + grow_time1 and ts3 = ripe.
    /// Example: ripe 10000, grow_time2 600 and grow_time1 200 give 9400, 9600 and 10000. Equality
    /// tests mean stage 2 or 3 only at exactly 9600 or 10000, otherwise 1.
    /// </summary>
    private int GetStage(PotInfo pot)
    {
        GardenReader.TKey _key;
        _key = new GardenReader.TKey();
        _key.id = pot.seedId;
        GardenReader.TInfo table = Singleton<GardenReader>.instance.GetItem(_key);
        int stage = 1;
        int ts1 = (int)pot.ripeTimestamp - table.grow_time2;
        int ts2 = (int)pot.ripeTimestamp - table.grow_time2 + table.grow_time1;
        int ts3 = (int)pot.ripeTimestamp;
        int iServerTick = TimeManager.instance.GetServerSeconds();
        if (iServerTick == ts3)
        {
            stage = 3;
        }
        else
        {
            if (iServerTick == ts2)
            {
                stage = 2;
            }
            else
            {
                if (iServerTick == ts1)
                {
                    stage = 1;
                }
            }
        }
        // Stage 4 overrides the others whenever the water deadline has passed, no water is owed
        // and the pot is not yet ripe.
        if (iServerTick >= watertime[(int)pot.id] && pot.shortageNum == 0 && iServerTick < pot.ripeTimestamp)
        {
            stage = 4;
        }
        return stage;
    }
    /// <summary>
    /// FreshOneKey calls this each round. A planted pot whose stage comes out above 1 is stored and
    /// redrawn through UpdateFlower.
    /// </summary>
    private void FreshPot()
    {
        for (int i = 0; i < m_Pots.Count; i++)
        {
            if (m_Pots[i].seedId > 0)
            {
                m_Stage[i] = GetStage(m_Pots[i]);
                if (m_Stage[i] > 1)
                {
                    UpdateFlower(m_Pots[i]);
                }
            }

        }
    }

    /// <summary>
    /// waterFlag becomes false at the first planted pot that owes water or is due and unripe.
    /// reapFlag becomes false at the first ripe pot owing nothing. Both loops also shorten
    /// m_OneKeyTime to the nearest future deadline seen before their break.
    /// </summary>
    private void OneKeyOP()
    {
        bool waterFlag = true;
        bool reapFlag = true;
        int iServerTick = TimeManager.instance.GetServerSeconds();
        for (int i = 0; i < m_Pots.Count; i++)
        {
            if (m_Pots[i].seedId > 0)
            {
                // Example: with m_OneKeyTime at 3600 and a deadline 120 seconds ahead, the next
                // FreshOneKey round waits 120 seconds.
                if (watertime[i] > iServerTick && watertime[i] - iServerTick < m_OneKeyTime)
                {
                    m_OneKeyTime = watertime[i] - iServerTick;
                }
                if (m_Pots[i].shortageNum > 0)
                {
                    waterFlag = false;
                    break;
                }
                else
                {
                    if (watertime[i] <= iServerTick)
                    {
                        if (m_Pots[i].shortageNum == 0 && m_Pots[i].ripeTimestamp > iServerTick)
                        {
                            waterFlag = false;
                            break;
                        }
                    }
                }
            }
        }
        for (int i = 0; i < m_Pots.Count; i++)
        {
            if (m_Pots[i].seedId > 0)
            {
                if (m_Pots[i].ripeTimestamp > iServerTick && m_Pots[i].ripeTimestamp - iServerTick < m_OneKeyTime)
                {
                    m_OneKeyTime = (int)(m_Pots[i].ripeTimestamp) - iServerTick;
                }
                if (m_Pots[i].shortageNum == 0)
                {
                    if (m_Pots[i].ripeTimestamp <= iServerTick)
                    {
                        reapFlag = false;
                        break;
                    }
                }
            }
        }
        if (m_GardenPanel == null)
        {
            return;
        }
        m_GardenPanel.SetOneKeyWater(waterFlag);
        m_GardenPanel.SetOneKeyReap(reapFlag);
    }

    /// <summary>
    /// Redraws every pot in m_Pots through SetFlower.
    /// </summary>
    private void RefreshFlowers()
    {
        for (int i = 0; i < m_Pots.Count; i++)
        {
            SetFlower(m_Pots[i]);
        }
    }

    /// <summary>
    /// Returns null for an id outside m_Pots rather than throwing.
    /// </summary>
    private PotInfo GetPot(int id)
    {
        if (id < 0 || id >= m_Pots.Count)
        {
            return null;
        }
        return m_Pots[id];

    }

    /// <summary>
    /// Builds the view data for one pot and hands it to the panel. Pot ids outside m_Pots, a
    /// missing panel, or a planted seed with no table row leave the pot undrawn.
    /// </summary>
    private void SetFlower(PotInfo pot)
    {
        if (pot.id < 0 || pot.id >= m_Pots.Count)
        {
            return;
        }
        if (m_GardenPanel == null)
        {
            return;
        }

        int stage = 1;
        PotItemVo item = new PotItemVo();
        item.isTreasure = pot.isTreasure;
        item.reapTime = (int)(pot.ripeTimestamp);
        item.planted = pot.seedId == 0 ? false : true;
        if (pot.seedId != 0)
        {
            GardenReader.TKey _key;
            _key.id = pot.seedId;
            GardenReader.TInfo table = Singleton<GardenReader>.instance.GetItem(_key);
            if (table == null)
            {
                return;
            }
            // Same boundaries as GetStage, but compared with >=. Using that example, second 9700
            // gives stage 2, 10000 or later gives 3, and anything before 9600 stays 1.
            int ts1 = (int)pot.ripeTimestamp - table.grow_time2;
            int ts2 = (int)pot.ripeTimestamp - table.grow_time2 + table.grow_time1;
            int ts3 = (int)pot.ripeTimestamp;
            int iServerTick = TimeManager.instance.GetServerSeconds();
            if (iServerTick >= ts3)
            {
                stage = 3;

            }
            else
            {
                if (iServerTick >= ts2)
                {
                    stage = 2;
                }
                else
                {
                    if (iServerTick >= ts1)
                    {
                        stage = 1;
                    }
                }
            }

        }


        item.pot = "flowerpot_1";
        item.watering = (int)pot.shortageNum;
        item.treasure = pot.isTreasure;
        item.ripe = stage == 3;

        // towater is true when water is owed, or when none is owed and the deadline has passed
        // before ripening. It is false for ripe pots and for pots still waiting on the deadline.
        if (pot.shortageNum == 0)
        {
            if (pot.ripeTimestamp <= TimeManager.instance.GetServerSeconds())
            {
                item.towater = false;
            }
            else
            {
                if (watertime[(int)pot.id] <= TimeManager.instance.GetServerSeconds())
                {
                    item.towater = true;
                }
                else
                {
                    item.towater = false;
                }
            }
        }
        else if (pot.shortageNum > 0)
        {
            item.towater = true;
        }
        else
        {
            item.towater = false;
        }

        //  spritename = SeedId_Stage
        item.spritename = string.Format("{0}_{1}", pot.seedId, stage.ToString());
        item.reapTime = (int)(pot.ripeTimestamp);

        m_GardenPanel.SetFlower((int)pot.id, item);
    }

    /// <summary>
    /// Stores the pot at its id and redraws it; ids outside m_Pots are ignored.
    /// </summary>
    private void UpdateFlower(PotInfo pot)
    {
        if (pot.id < 0 || pot.id >= m_Pots.Count)
        {
            return;
        }
        m_Pots[(int)pot.id] = pot;
        SetFlower(pot);
    }

    /// <summary>
    /// Sends the sow request. On success it plays the sound, shows the seed on the panel and
    /// advances the garden guide; on failure it cancels the guide. The local pot record is not
    /// changed here, only by a later push or poll.
    /// </summary>
    IEnumerator Sow(uint potid, uint seedid)
    {
        RLSGardenSowReq req = new RLSGardenSowReq();
        req.nPotID = potid;
        req.nSeedID = seedid;
        WaitForResp<RLSGardenSowReq, RLSGardenSowResp> net = new WaitForResp<RLSGardenSowReq, RLSGardenSowResp>(req, false);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            SingletonBehaviour<AudioManager>.instance.Play("effect/garden/bozhong");
            if (m_GardenPanel == null)
            {
                yield break;
            }
            m_GardenPanel.SeedShow((int)potid, seedid);
            if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
            {
                Singleton<GuideProxy>.instance.Next(true);
            }
        }
        else
        {
            if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
            {
                Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
            }
        }
    }
    /// <summary>
    /// Reaps pot id in the garden of m_GardenHostId. The id is marked in m_Reaping before sending.
    /// On success it shows the fruit icon from the locally held pot's fruitId.
    /// </summary>
    IEnumerator GardenReap(uint id)
    {
        RLSGardenReapReq req = new RLSGardenReapReq();
        req.nRoleID = m_GardenHostId;
        req.nPotID = id;
        m_Reaping.Add(id);
        WaitForResp<RLSGardenReapReq, RLSGardenReapResp> net = new WaitForResp<RLSGardenReapReq, RLSGardenReapResp>(req, false);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
        {
            SingletonBehaviour<AudioManager>.instance.Play("effect/garden/shouhuo");
            PotInfo pot = GetPot((int)id);
            if (pot == null)
            {
                yield break;
            }
            ItemData itemTable = Singleton<ItemReader>.instance.GetItem(pot.fruitId);
            if (itemTable == null)
            {
                yield break;
            }
            if (m_GardenPanel == null)
            {
                yield break;
            }
            var ii = StoreProxy.GetItemIconPath(itemTable);
            m_GardenPanel.ReapShow((int)id, ii);
            if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
            {
                Singleton<GuideProxy>.instance.Next(true);
            }
        }
        else
        {
            if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
            {
                Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
            }
        }
        // Removing the mark lets ActionReapAll choose this pot again.
        m_Reaping.Remove(id);
    }

    /// <summary>
    /// Waters pot id in the garden of m_GardenHostId. The id is in m_Watering while the request is
    /// pending, so ActionWaterAll does not send it twice.
    /// </summary>
    IEnumerator Water(uint id)
    {
        RLSGardenWaterReq req = new RLSGardenWaterReq();
        req.nRoleID = m_GardenHostId;
        req.nPotID = id;
        m_Watering.Add(id);
        WaitForResp<RLSGardenWaterReq, RLSGardenWaterResp> net = new WaitForResp<RLSGardenWaterReq, RLSGardenWaterResp>(req, false);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            SingletonBehaviour<AudioManager>.instance.Play("effect/garden/jiaoshui");
            if (m_GardenPanel == null)
            {
                yield break;
            }
            m_GardenPanel.WaterShow((int)id);
            if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
            {
                Singleton<GuideProxy>.instance.Next(true);
            }
        }
        else
        {
            if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
            {
                Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
            }
        }
        m_Watering.Remove(id);
    }

    /// <summary>
    /// Sends the grub-up request for pot id and shows a success message when no error comes back.
    /// </summary>
    IEnumerator Clear(uint id)
    {
        RLSGardenGrubUpReq req = new RLSGardenGrubUpReq();
        req.nPotID = id;
        WaitForResp<RLSGardenGrubUpReq, RLSGardenGrubUpResp> net = new WaitForResp<RLSGardenGrubUpReq, RLSGardenGrubUpResp>(req, false);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("succeded_op"));
        }
    }
    /// <summary>
    /// Requests purchase of pot slot id; ActionClickPot starts this only after the asset check
    /// passes.
    /// </summary>
    IEnumerator Add(uint id)
    {
        RLSGardenAddPotReq req = new RLSGardenAddPotReq();
        req.nPotID = id;
        WaitForResp<RLSGardenAddPotReq, RLSGardenAddPotResp> net = new WaitForResp<RLSGardenAddPotReq, RLSGardenAddPotResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("succeded_op"));
        }
    }

    /// <summary>
    /// Sends the speed-up card for pot id in the shown garden. Success shows a message and advances
    /// the garden guide, while failure cancels the guide.
    /// </summary>
    IEnumerator SpeedUP(uint id, uint cardId)
    {
        RLSGardenSpeedUpReq req = new RLSGardenSpeedUpReq();
        req.nRoleID = m_GardenHostId;
        req.nPotID = id;
        req.nCardID = cardId;
        WaitForResp<RLSGardenSpeedUpReq, RLSGardenSpeedUpResp> net = new WaitForResp<RLSGardenSpeedUpReq, RLSGardenSpeedUpResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("succeded_op"));
            if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
            {
                Singleton<GuideProxy>.instance.Next(true);
            }
        }
        else
        {
            if (Singleton<GuideProxy>.instance.curType == GuideType.GardenGuide)
            {
                Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
            }
        }
    }
    //------------garden list------------
    private void Action_GardenSelect(int index, bool flag)
    {
        if (flag)
        {
            if (index == 1)
            {
                Action_FriendList();
            }
            else if (index == 2)
            {
                Action_FreeTimeList();
            }
        }
    }

    /// <summary>
    /// Rebuilds the visible list from the raw friend array with role id and gender only. It then
    /// selects tab 1, binds the item callback and marks the current host.
    /// </summary>
    private void Action_FriendList(bool interactFlag = false)
    {
        m_GardenVos.Clear();
        for (int i = 0; i < gardenlist.Length; i++)
        {
            GardenItemVo vo = new GardenItemVo();
            vo.roleId = gardenlist[i].RoleId;
            vo.gender = gardenlist[i].gender;
            m_GardenVos.Add(vo);
        }
        GardenListPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenListPanel>(UIPath.GardenListPanel, blockMainPanel: false);
        if (panel == null)
        {
            return;
        }
        panel.SetTabOption(index: 1);
        panel.m_impl.Action_ShowItems = ShowGardenItem;
        SelectGardenList(m_GardenHostId, interactFlag);
    }

    /// <summary>
    /// Copies the idle list into the visible list and selects tab 2. The item callback is bound
    /// only if none is set yet.
    /// </summary>
    private void Action_FreeTimeList(bool interactFlag = false)
    {
        m_GardenVos.Clear();
        for (int i = 0; i < m_FreeTimeVos.Count; i++)
        {
            m_GardenVos.Add(m_FreeTimeVos[i]);
        }
        GardenListPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenListPanel>(UIPath.GardenListPanel, blockMainPanel: false);
        if (panel == null)
        {
            return;
        }
        panel.SetTabOption(index: 2);
        if (panel.m_impl.Action_ShowItems == null)
        {
            panel.m_impl.Action_ShowItems = ShowGardenItem;
        }
        SelectGardenList(m_GardenHostId, interactFlag);
    }

    /// <summary>
    /// Scroll-list callback that hands entry index of m_GardenVos to the row; indexes out of range
    /// are ignored.
    /// </summary>
    private void ShowGardenItem(WrapContentImpl<GardenItem> impl, int index, int deindex)
    {
        if (index < 0 || index >= m_GardenVos.Count)
        {
            return;
        }
        impl.SetItem(index, m_GardenVos[index]);
    }

    //get players in free time
    private void GetFreeTimePlayers()
    {
        m_FreeTimeVos.Clear();
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(FreeTimePlayers());
    }

    /// <summary>
    /// Keeps idle players at level 15 or higher, skipping repeats through strangerIds. It drops
    /// anyone in m_FriendVos and removes the player's own entry (the first match only). It then
    /// fills the visible list with whichever group holds the current host.
    /// </summary>
    IEnumerator FreeTimePlayers()
    {
        strangerIds.Clear();
        COSGetChannelIdlePlayersReq req = new COSGetChannelIdlePlayersReq();
        req.nRoleID = m_RoleId;
        WaitForResp<COSGetChannelIdlePlayersReq, COSGetChannelIdlePlayersResp> net = new WaitForResp<COSGetChannelIdlePlayersReq, COSGetChannelIdlePlayersResp>(req);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null && net.resp != null)
        {
            COSGetChannelIdlePlayersResp resp = net.resp;
            for (int i = 0; i < resp.arrRoleChannelIdleInfo.Count; i++)
            {
                if (resp.arrRoleChannelIdleInfo[i].nLevel >= 15 && !strangerIds.Contains(resp.arrRoleChannelIdleInfo[i].nRoleID))
                {
                    GardenItemVo vo = new GardenItemVo();
                    vo.roleId = resp.arrRoleChannelIdleInfo[i].nRoleID;
                    vo.gender = (uint)(resp.arrRoleChannelIdleInfo[i].gender);
                    vo.level = resp.arrRoleChannelIdleInfo[i].nLevel;
                    m_FreeTimeVos.Add(vo);
                    strangerIds.Add(resp.arrRoleChannelIdleInfo[i].nRoleID);
                }
            }

        }
        //get friend and freetime unique
        Hashtable datas = new Hashtable();
        //data lists
        for (int i = 0; i < m_FreeTimeVos.Count; i++)
        {
            datas.Add(m_FreeTimeVos[i].roleId, 1);
        }
        for (int i = 0; i < m_FriendVos.Count; i++)
        {
            if (datas.ContainsKey(m_FriendVos[i].roleId))
            {
                datas[m_FriendVos[i].roleId] = 0;
            }
        }
        int length = m_FreeTimeVos.Count;
        temp.Clear();
        for (int i = 0; i < length; i++)
        {
            if ((int)datas[m_FreeTimeVos[i].roleId] == 1)
            {
                temp.Add(m_FreeTimeVos[i]);
            }
        }
        m_FreeTimeVos.Clear();
        for (int i = 0; i < temp.Count; i++)
        {
            m_FreeTimeVos.Add(temp[i]);
        }
        int count2 = m_FreeTimeVos.Count;
        for (int i = 0; i < count2; i++)
        {
            if (m_FreeTimeVos[i].roleId == m_RoleId)
            {
                m_FreeTimeVos.RemoveAt(i);
                break;
            }
        }
        m_GardenVos.Clear();
        GardenListPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenListPanel>(UIPath.GardenListPanel, blockMainPanel: false);
        // If the host is in neither group, as in the player's own garden, the visible list stays
        // empty.
        if (friendIds.Contains(m_GardenHostId))
        {
            for (int i = 0; i < m_FriendVos.Count; i++)
            {
                m_GardenVos.Add(m_FriendVos[i]);
            }
            panel.SetTabOption(1);
        }
        else if (strangerIds.Contains(m_GardenHostId))
        {
            for (int i = 0; i < m_FreeTimeVos.Count; i++)
            {
                m_GardenVos.Add(m_FreeTimeVos[i]);
            }
            panel.SetTabOption(2);
        }
        //reset select state
        if (ResetListFlag)
        {
            SelectGardenList(m_GardenHostId, false);
            ResetListFlag = false;
        }
    }

    /// <summary>
    /// Sets the panel's flag and then destroys the garden list panel.
    /// </summary>
    private void Action_ClearGarden()
    {
        GardenListPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenListPanel>(UIPath.GardenListPanel, blockMainPanel: false);
        panel.SetFlagTrue();
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GardenListPanel, false);
    }

    /// <summary>
    /// Closes the operation menu on the panel, if the panel exists.
    /// </summary>
    public void CloseOperatePot()
    {
        if (m_GardenPanel != null)
        {
            m_GardenPanel.CloseOperatePot();
        }
    }

    //choose garden by click item
    public void SelectGardenList(long id, bool turned = false)
    {
        float tempY = 0f;
        bool leftFlag = false;   //whether nee to turn to other place
        for (int i = 0; i < m_GardenVos.Count; i++)
        {
            if (m_GardenVos[i].roleId == id)
            {
                m_GardenVos[i].selected = true;
                tempY = (i + 1f) / m_GardenVos.Count;
                if (i > 3)
                {
                    leftFlag = true;
                }
            }
            else
            {
                m_GardenVos[i].selected = false;
            }
        }
        GardenListPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenListPanel>(UIPath.GardenListPanel, blockMainPanel: false);
        if (panel == null)
        {
            return;
        }
        panel.m_GardenList.ResetContent(m_GardenVos.Count, false);
        // The list scrolls to the selection only when turned is true.
        if (turned)
        {
            panel.SetSelectPosition(tempY, leftFlag);
        }   
    }

    /// <summary>
    /// Clears every selection and redraws the list panel in its normal state.
    /// </summary>
    public void ResetGardenList()
    {
        for (int i = 0; i < m_GardenVos.Count; i++)
        {
            m_GardenVos[i].selected = false;
        }
        GardenListPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenListPanel>(UIPath.GardenListPanel, blockMainPanel: false);
        if (panel == null)
        {
            return;
        }
        panel.SetFlagTrue();
        panel.m_GardenList.ResetContent(m_GardenVos.Count);
        panel.NormalGarden();
    }

    /// <summary>
    /// Rebuilds the friend entries (level 15 and up) before the idle fetch starts, because
    /// FreeTimePlayers removes those friends from the idle list when its reply arrives.
    /// </summary>
    private void GetGardenListInfo()
    {
        m_FriendVos.Clear();          //empty vo list
        m_FreeTimeVos.Clear();
        friendIds.Clear();
        //friend
        gardenlist = SingletonMonoBehaviour<FriendManager>.instance.GetAllFriends();
        for (int i = 0; i < gardenlist.Length; i++)
        {
            if (gardenlist[i].level >= 15)
            {
                GardenItemVo vo = new GardenItemVo();
                vo.roleId = gardenlist[i].RoleId;
                vo.gender = gardenlist[i].gender;
                vo.level = (uint)gardenlist[i].level;
                m_FriendVos.Add(vo);
                friendIds.Add(gardenlist[i].RoleId);
            }
        }
        //free time Friend
        GetFreeTimePlayers();
    }

    //garden interact
    public void InteractInGarden(long inter_id)
    {
        Singleton<GardenEventProxy>.instance.Action_Exit();
        GardenListPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenListPanel>(UIPath.GardenListPanel, blockMainPanel: false);
        if (panel != null)
        {
            panel.ChangedGarden();
            panel.SetFlagFalse();
        }
        for (int i = 0; i < gardenlist.Length; i++)
        {
            if (gardenlist[i].RoleId == inter_id)
            {
                Action_FriendList(true);
                return;
            }
        }
        for (int i = 0; i < m_FreeTimeVos.Count; i++)
        {
            if (m_FreeTimeVos[i].roleId == inter_id)
            {
                Action_FreeTimeList(true);
                return;
            }
        }
        //stranger
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GetStrangerById(inter_id));
    }

    /// <summary>
    /// Loads the role's public info and appends it to the idle list already selected, then shows
    /// that tab. A null result adds nothing.
    /// </summary>
    IEnumerator GetStrangerById(long inter_id)
    {
        RefData<PlayerPublicInfo> refData = new RefData<PlayerPublicInfo>();
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetSimpleRolePublic(inter_id, refData));
        if (refData.data != null)
        {
            GardenItemVo vo = new GardenItemVo();
            vo.roleId = inter_id;
            vo.gender = refData.data.Gender;
            vo.level = (uint)refData.data.Level;
            vo.selected = true;
            m_FreeTimeVos.Add(vo);
            Action_FreeTimeList(true);
        }
    }

    /// <summary>
    /// On a friend change it rebinds the list callback and reloads both lists. ResetListFlag
    /// restores the host selection once the idle reply arrives.
    /// </summary>
    private void Action_UpdateFriend(RelationVO friend)
    {
        if (friend != null)
        {
            GardenListPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GardenListPanel>(UIPath.GardenListPanel, blockMainPanel: false);
            if (panel == null)
            {
                return;
            }
            panel.m_impl.Action_ShowItems = ShowGardenItem;
            panel.m_GardenList.ResetContent();
            ResetListFlag = true;
            GetGardenListInfo();
        }
    }

    /// <summary>
    /// Empties both per-host lists, so watering and reaping in other gardens start again from zero.
    /// </summary>
    public void ReSetFriendIds()
    {
        m_WaterIds.Clear();
        m_GatherIds.Clear();

    }
}
