/*
 * Drives a guild task dialog that lists up to MAX_COUNT tasks on the left and shows the selected
 * task's details, progress, rewards and action buttons on the right. Task data comes in through
 * the three Updatedata overloads, which store or patch the shared taskInfo list and then always
 * call UpdateTaskList followed by UpDateinfo. SelectIndex holds the selected task's nTaskID, and
 * GetCurItem and the GuildTaskTable lookups both key on that ID. Button handlers wired in Awake
 * check limits and cost, then start coroutines on GuildTaskPanelProxy or raise the static events
 * Action_GuildRefresh and Action_GuildTaskGoto.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using sdolib;
using SDO;

public class GuildTaskPanel : BaseDialogPanel
{
    public UILabel lblgiveup;
    public UILabel pro;
    public UILabel desc;
    public UILabel day_pro;
    public UILabel time;
    public UITexture icon1;
    public UITexture icon2;
    public UIProgressBar bar;
    public GameObject Info;
    public GameObject list;
    public GameObject close;
    public GameObject time_gameobj;
    public GameObject btntip;
    /// <summary>
    /// Number of row widgets built in Awake; each needs a child of list named by its index ("0",
    /// "1", ...).
    /// </summary>
    public int MAX_COUNT = 3;
    /// <summary>
    /// Holds a task ID (nTaskID), not a row number; OnClick turns the clicked row into the ID
    /// stored here.
    /// </summary>
    private int SelectIndex;
    private List<TaskInfoUI> m_TaskInfoUI = new List<TaskInfoUI>();
    /// <summary>
    /// Null until the first Updatedata(List) call; the button handlers, GetCurItem and the
    /// single-task Updatedata read it without a null check.
    /// </summary>
    List<SDO.GuildMemberTask> taskInfo;
    public static event Action<GuildMemberTask> Action_GuildTaskGoto;
    /// <summary>
    /// Wraps the child widgets of one list row; Init must run before SetInfo.
    /// </summary>
    private class TaskInfoUI
    {
        public UISprite bg;
        public UISprite icon;
        public GameObject sprite;
        public UIButton btn;
        public UILabel label;
        public UILabel state;

        public void Init(GameObject list ,int index)
        {
            // Every path is relative to the row child named by index, so the prefab needs "0/bg",
            // "0/Sprite" and so on for each row.
            bg = list.transform.Find(index + "/bg").GetComponent<UISprite>();
            sprite = list.transform.Find(index + "/Sprite").gameObject;
            icon = list.transform.Find(index + "/icon").GetComponent<UISprite>();
            label = list.transform.Find(index + "/Label").GetComponent<UILabel>();
            state = list.transform.Find(index + "/state").GetComponent<UILabel>();
            btn = list.transform.Find(index.ToString()).GetComponent<UIButton>();
        }

        /// <summary>
        /// SelectIndex here is the selected task ID, compared against info.nTaskID to highlight the
        /// row.
        /// </summary>
        public void SetInfo(GuildMemberTask info,int SelectIndex)
        {
            sprite.SetActive(true);
            icon.spriteName = info.nTaskType.ToString();
            label.text = Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(info.nTaskID)).Name;
			label.effectStyle = UILabel.Effect.Outline;
			label.effectColor = GameUtils.IntToColor(Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(info.nTaskID)).color);
            // State 0 shows the table's option text and hides the Sprite child, which every other
            // state leaves active; the other branches wrap string-table text in NGUI color markup
            // closed by "[-]".
            if (info.nState == 0)
            {
                state.text = Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(info.nTaskID)).OptionDesc;
                sprite.SetActive(false);
            }
            else if (info.nState == 1)
            {
                state.text = "[D5912CFF]" + Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_8") + "[-]";
            }
            else if (info.nState == 2)
            {
                state.text = "[BD0541FF]" + Singleton<StringTableReader>.instance.GetItem("Linktaskpanel_10") + "[-]";
            }
            else
            {
                state.text = "[D5912CFF]" + Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_6") + "[-]";
            }
            // The selected row gets the wider background and a disabled button, so clicking it
            // again does nothing; all other rows are re-enabled on each refresh.
            if (SelectIndex == info.nTaskID)
            {
                bg.spriteName = "icon (10)";
                bg.width = 315;
                btn.isEnabled = false;
            }
            else
            {
                bg.spriteName = "icon (6)";
                bg.width = 300;
                btn.isEnabled = true;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Clear keeps the row list at MAX_COUNT entries if Awake runs again on the same instance.
        m_TaskInfoUI.Clear();

        for (int i = 0; i < MAX_COUNT; i++)
        {
            TaskInfoUI infoUI = new TaskInfoUI();
            infoUI.Init(list,i);
            m_TaskInfoUI.Add(infoUI);
        }

        // The complete button's label shows the lowest VIP level that unlocks instant completion;
        // UpDateinfo later picks whether this label or the cost texture is visible.
        VIPReader.TInfo vipInfo = VIPReader.GetVipLowestTable(VIPConfigType.kGuildTask);
        if (vipInfo != null)
        {
            transform.Find("complete/Label").GetComponent<UILabel>().text = string.Format(Singleton<StringTableReader>.instance.GetItem("vip_open"), vipInfo.key.level);
        }

        // Hooks clicks on rows "0" to "2"; OnClick reads the clicked object's name as the row
        // number.
        for (int i = 0; i < 3; i++)
        {
            UIEventListener.Get(list.transform.Find(i.ToString()).gameObject).onClick += OnClick;
        }
        
        //刷新任务
        UIEventListener.Get(transform.Find("btnRefresh").gameObject).onClick += delegate(GameObject go)
        {
            // Refreshing is blocked once the daily count reaches its total, the same check the
            // receive branch uses.
            if (Singleton<GuildTaskPanelProxy>.instance.nCurCount >= Singleton<GuildTaskPanelProxy>.instance.nTotalCount)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("Linktaskpanel_11"));
                return;
            }
            Dictionary<AssetType, int> resources = new Dictionary<AssetType, int> {
                {SDO.AssetType.kDiamond,20}
            };
            // The refresh costs a fixed 20 diamonds; the check helper is given the event raise as
            // its action and returns false when the player lacks the asset.
            if (!StoreProxy.CheckEnoughAsset_AndAction(resources, () =>
            {
                Action_GuildRefresh();
            }))
            {
                return;
            }
        };
        //任务完成
        UIEventListener.Get(transform.Find("complete").gameObject).onClick += delegate(GameObject go)
        {
            // The diamond cost is the useMoney of the selected task's table row, looked up by task
            // ID.
            Dictionary<AssetType, int> resources = new Dictionary<AssetType, int> {
            {SDO.AssetType.kDiamond,(int)Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(SelectIndex)).useMoney}
            };

            if (!StoreProxy.CheckEnoughAsset_AndAction(resources, () =>
            {
                StartCoroutine(Singleton<GuildTaskPanelProxy>.instance.Guildcomplete(GetCurItem().nTaskID));
            }))
            {
                return;
            }
        };
        //任务按钮
        UIEventListener.Get(transform.Find("giveup").gameObject).onClick += delegate(GameObject go)
        {
            // The button's action depends on the current task's state: 0 calls GuildReceiveTask, 1
            // asks for confirmation and then calls GuildGiveUp, and 2 calls GuildReceiveGift.
            if (GetCurItem().nState == 0)
            {
                if (Singleton<GuildTaskPanelProxy>.instance.nCurCount >= Singleton<GuildTaskPanelProxy>.instance.nTotalCount)
                {
                    Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("Linktaskpanel_11"));
                    return;
                }

                // Receiving is refused while any task in the list is in state 1, so at most one
                // task is held at a time.
                for (int i = 0; i < taskInfo.Count; i++)
                {
                    if (taskInfo[i].nState == 1)
                    {
                        Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_1"));//请先完成之前领取的任务
                        return;
                    }
                }
                StartCoroutine(Singleton<GuildTaskPanelProxy>.instance.GuildReceiveTask(GetCurItem().nTaskID));
            }
            else if (GetCurItem().nState == 1)
            {
                // The callback calls GetCurItem again when the player answers, so it acts on
                // whatever task is selected at that moment.
                Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_2"),
                  delegate(MessageBoxManager.Result result)
                  {
                      if (result == MessageBoxManager.Result.Yes)
                          StartCoroutine(Singleton<GuildTaskPanelProxy>.instance.GuildGiveUp(GetCurItem().nTaskID));
                  }, true);
            }
            else if (GetCurItem().nState == 2)
            {
                StartCoroutine(Singleton<GuildTaskPanelProxy>.instance.GuildReceiveGift(GetCurItem().nTaskID));
            }
        };
        //前往
        UIEventListener.Get(transform.Find("goto").gameObject).onClick += delegate(GameObject go)
        {
            // Hands the selected task to whoever subscribed to the static event.
            GuildTaskPanel.Action_GuildTaskGoto(GetCurItem());
        };
        UIEventListener.Get(close).onClick += (GameObject go) =>
        {
            Close();
        };

        // Assigned with = rather than +=, so this handler replaces any earlier tooltip handler on
        // btntip.
        UIEventListener.Get(btntip).onTooltip = delegate(GameObject go, bool state)
        {
            if (state)
            {
                SimpleTipsBox tip = (SimpleTipsBox)SingletonMonoBehaviour<TooltipsManager>.instance.GetOrCreate(ToolTipType.CommonSimple);
                if (tip == null)
                    return;
                // Tooltip text is the tip field of the selected task's table row.
                tip.SetItem(string.Empty, Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(SelectIndex)).tip);
                tip.Show(string.Empty);
                SingletonMonoBehaviour<TooltipsManager>.instance.AutoPosition(tip, go.transform, go.transform, UIWidget.Pivot.Center);//进行位置调整
            }
            else
            {
                SingletonMonoBehaviour<TooltipsManager>.instance.Hide(ToolTipType.CommonSimple);
            }
        };
        // Both reward icons show the same item's icon, resolved from ItemQuick.score.
        NGUIUtil.SetUITexturePath(icon1, Singleton<ItemProxy>.instance.GetItemIconByItemID(ItemQuick.score));
        NGUIUtil.SetUITexturePath(icon2, Singleton<ItemProxy>.instance.GetItemIconByItemID(ItemQuick.score));
    }

    /// <summary>
    /// Raised only from the refresh button after the diamond check passes.
    /// </summary>
    public static event Action Action_GuildRefresh;

    public override void Close()
    {
        base.Close();
    }
    /// <summary>
    /// 更新刷新信息
    /// </summary>
    public void UpDateinfo()
    {
        //设置数据
        GuildTaskVo GuildTask = Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(SelectIndex));
        GuildMemberTask info = GetCurItem();

        // Returning here leaves the detail widgets showing the previous task.
        if (info == null || GuildTask == null)
            return;
        
        (transform.Find("goto")).gameObject.GetComponent<UIGrayWidget>().Gray = true;
        (transform.Find("complete")).gameObject.GetComponent<UIGrayWidget>().Gray = true;

        if (Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(SelectIndex)) == null)
        {
            DebugerLog.LogError(SelectIndex.ToString());
            return; ;
        }

        // With the VIP privilege the complete button shows its diamond cost; without it, the
        // unlock-level label set in Awake.
        if (VipPayProxy.CheckVip_Privilege(VIPConfigType.kGuildTask, SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.VipLevel, false))
        {
            transform.Find("complete/Texture").gameObject.SetActive(true);
            transform.Find("complete/Label").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("complete/Texture").gameObject.SetActive(false);
            transform.Find("complete/Label").gameObject.SetActive(true);
        }

        day_pro.text = Singleton<StringTableReader>.instance.GetItem("LoveTaskPanelProxy_3") + Singleton<GuildTaskPanelProxy>.instance.nCurCount + "/" + Singleton<GuildTaskPanelProxy>.instance.nTotalCount;

        // Clamping writes into the shared task object, so progress above the target stays capped
        // for later redraws; for example, nTaskArgv 700 with nStdValue 600 becomes 600, giving
        // text "600/600" and a full bar.
        if (info.nTaskArgv > info.nStdValue)
        {
            info.nTaskArgv = info.nStdValue;
        }
        pro.text = info.nTaskArgv + "/" + info.nStdValue;
        // With nTaskArgv 150 and nStdValue 600 the bar value is 150 / 600 = 0.25; the float cast
        // keeps the division from truncating to 0.
        bar.value = info.nTaskArgv / (float)info.nStdValue;
        transform.Find("complete/Texture/Label").GetComponent<UILabel>().text = GuildTask.useMoney.ToString();

        // The remaining amount is formatted as a time; with 150 of 600 done, TimeFormat4 gets 450,
        // and a finished task shows an empty label.
        if (info.nStdValue - info.nTaskArgv > 0)
        {
            time.text = DateTimeUtils.TimeFormat4((int)(info.nStdValue - info.nTaskArgv));
        }
        else
        {
            time.text = string.Empty;
        }

        // Type 4 tasks show the time row and move the bar up to sit beside it.
        if (info.nTaskType == 4)
        {
            time_gameobj.SetActive(true);
            bar.transform.localPosition = new Vector3(273, -74.2f, 0);
        }
        else
        {
            time_gameobj.SetActive(false);
            bar.transform.localPosition = new Vector3(273, -83f, 0);
        }

        // The two buttons were grayed above; only state 1 brings back goto, and it brings back
        // complete only when the VIP check passes.
        if (info.nState == 0)
        {
            lblgiveup.text = Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_3");
        }
        else if (info.nState == 1)
        {
            lblgiveup.text = Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_4");
            if (VipPayProxy.CheckVip_Privilege(VIPConfigType.kGuildTask, SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.VipLevel, false))
            {
                (transform.Find("complete")).gameObject.GetComponent<UIGrayWidget>().Gray = false;
            }
            (transform.Find("goto")).gameObject.GetComponent<UIGrayWidget>().Gray = false;
        }
        else if (info.nState == 2)
        {
            lblgiveup.text = Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_5");
        }
        else
        {
            lblgiveup.text = Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_6");
        }

        string des = Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(SelectIndex)).Desc;
        // For type 3 tasks the description's "musicName" and "musicPlayMode" placeholders are
        // filled from the theme music whose nIndex equals the row's SubType; if none matches, both
        // become empty.
        if (Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(SelectIndex)).Type == 3)
        {
            GuildThemeMusic themeMusic = null;
            // No break, so if several entries share the index the last one wins.
            foreach (GuildThemeMusic music in Singleton<GuildTaskPanelProxy>.instance.MusicThemeInfo)
            {
                if (music.nIndex == Convert.ToInt32(Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(SelectIndex)).SubType))
                    themeMusic = music;
            }
            string songName = string.Empty;
            string playMode = string.Empty;
            if (themeMusic != null && Singleton<MusicInfoManager>.instance.GetSongInfo(themeMusic.nMusicID) != null)
            {
                songName = Singleton<MusicInfoManager>.instance.GetSongInfo(themeMusic.nMusicID).songName;
                playMode = Singleton<StringTableReader>.instance.GetItem(SingletonMonoBehaviour<WaitingRoomManager>.instance.allPlayMode[(int)Singleton<MusicInfoManager>.instance.GetSongInfo(themeMusic.nMusicID).playType]);
            }
            des = des.Replace("musicName", songName);
            des = des.Replace("musicPlayMode", playMode);
        }
        // Type 4 tasks keep goto grayed even in state 1, since this runs after the state branch.
        if (Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(SelectIndex)).Type == 4)
        {
            transform.Find("goto").gameObject.GetComponent<UIGrayWidget>().Gray = true;
        }
        desc.text = des;

        List<ItemBase> itemlist = GetGiftItemList();
        // Only two reward slots exist; slots past the parsed reward count are hidden, and any
        // rewards past the second are not shown.
        for (int i = 0; i < 2; i++)
        {
            if (i > itemlist.Count - 1)
            {
                Info.transform.Find("item_" + i).gameObject.SetActive(false);
            }
            else
            {
                Info.transform.Find("item_" + i).gameObject.SetActive(true);
                ItemBase item = itemlist[i];
                ItemData itemInfo = Singleton<ItemReader>.instance.GetItem(Convert.ToUInt32(item.nItemID));
                if (itemInfo == null)
                    return;

                string texturepath = StoreProxy.GetItemIconPath(itemInfo);

                // The collider, ItemTipsBridge and drag script are added once per slot, with the
                // bridge as the marker, so repeated redraws do not stack components.
                if (Info.transform.Find("item_" + i + "/Texture").gameObject.GetComponent<ItemTipsBridge>() == null)
                {
                    Info.transform.Find("item_" + i + "/Texture").gameObject.AddComponent<BoxCollider>().size = new Vector3(Info.transform.Find("item_" + i + "/Texture").GetComponent<UITexture>().width, Info.transform.Find("item_" + i + "/Texture").GetComponent<UITexture>().height, 1);
                    Info.transform.Find("item_" + i + "/Texture").gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
                    Info.transform.Find("item_" + i + "/Texture").gameObject.AddComponent<UIDragScrollView>();
                    Info.transform.Find("item_" + i + "/Texture").gameObject.GetComponent<ItemTipsBridge>().m_RegardObject = Info.transform.Find("item_" + i + "/Texture").gameObject;
                }

                // The item ID is stored on the slot so the tip bridge can look up which item to
                // show.
                UserData.Get(Info.transform.Find("item_" + i + "/Texture").gameObject.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(item.nItemID);
                NGUIUtil.SetUITexturePath(Info.transform.Find("item_" + i + "/Texture").GetComponent<UITexture>(), texturepath);
                Info.transform.Find("item_" + i + "/Label").GetComponent<UILabel>().text = item.nQuantity.ToString();
            }
        }
    }

    /// <summary>
    /// Object names are row numbers, so "1" selects taskInfo[1]; clicks on rows with no task are
    /// ignored.
    /// </summary>
    void OnClick(GameObject go)
    {
        int row = Convert.ToInt32(go.name);
        if (taskInfo == null || row >= taskInfo.Count)
            return;
        SelectIndex = taskInfo[row].nTaskID;

        // The row list is redrawn first so the highlight moves before the details change.
        UpdateTaskList();

        UpDateinfo();
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="info"></param>
    public void Updatedata(List<GuildMemberTask> info)
    {
        if (info == null)
            return;

        // The list is kept by reference, and later patches and the progress clamp change its
        // entries directly.
        taskInfo = info;

        bool find = false;

        // Without a break, the last task in state 1 is selected; if none is in state 1, the first
        // task is selected.
        for (int i = 0; i < taskInfo.Count; i++)
        {
            if (taskInfo[i].nState == 1)
            {
                SelectIndex = taskInfo[i].nTaskID;
                find = true;
            }
        }

        if (find == false && taskInfo.Count > 0)
        {
            SelectIndex = taskInfo[0].nTaskID;
        }
        UpdateTaskList();
        UpDateinfo();
    }

    /// <summary>
    /// 放弃 接受 更新
    /// </summary>
    /// <param name="info"></param>
    public void Updatedata(GuildMemberTask info)
    {
        if (info == null)
            return;
        // Replaces the entry with the same task ID; an incoming task whose ID is not in the list
        // is dropped.
        for (int i = 0; i < taskInfo.Count; i++)
        {
            if (info.nTaskID == taskInfo[i].nTaskID)
            {
                taskInfo[i] = info;
                break;
            }
        }
        // If the selected ID is no longer in the list, selection falls back to the first task.
        bool find = false;
        for (int i = 0; i < taskInfo.Count; i++)
        {
            if (SelectIndex == taskInfo[i].nTaskID)
                find = true;
        }
        if (!find)
        {
            if (taskInfo.Count > 0)
                SelectIndex = taskInfo[0].nTaskID;
        }

        UpdateTaskList();
        UpDateinfo();
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void Updatedata(int id, int state)
    {
        if (taskInfo == null)
            return;
        // Only the matching task's state changes; other fields keep their values.
        for (int i = 0; i < taskInfo.Count; i++)
        {
            if (id == taskInfo[i].nTaskID)
            {
                taskInfo[i].nState = state;
                break;
            }
        }

        UpdateTaskList();
        UpDateinfo();
    }

    /// <summary>
    /// Linear search by task ID; returns null when taskInfo holds no task with the selected ID.
    /// </summary>
    GuildMemberTask GetCurItem()
    {
        foreach (GuildMemberTask item in taskInfo)
        {
            if (SelectIndex == item.nTaskID)
            {
                return item;
            }
        }
        return null;
    }

    List<ItemBase> GetGiftItemList()
    {
        List<ItemBase> rList = new List<ItemBase>();
        // Prize holds "id-quantity" pairs joined by '|'; for example "1001-2|1002-5" gives item
        // 1001 ×2 and item 1002 ×5.
        string p = Singleton<GuildTaskTable>.instance.GetItem(Convert.ToUInt32(SelectIndex)).Prize;
        string[] ptemp = p.Split('|');
        foreach (string t in ptemp)
        {
            string[] temp = t.Split('-');
            ItemBase pb = new ItemBase();
            pb.nItemID = Convert.ToInt32(temp[0]);
            pb.nQuantity = Convert.ToUInt32(temp[1]);
            rList.Add(pb);
        }
        return rList;
    }

    void UpdateTaskList()
    {
        // Rows with no matching task are left as they were.
        for (int i = 0; i < m_TaskInfoUI.Count; ++i)
        {
            if (taskInfo != null && taskInfo.Count > i)
            {
                m_TaskInfoUI[i].SetInfo(taskInfo[i], SelectIndex);
            }
        }
    }
}
