/*
 * Lists game channels in a recycled wrap list, filtered by a two-tab toggle group: normal realm or
 * song realm. Start asks the server for realm info, collects every channel status, filters them
 * for the selected tab, shows the current channel name and scrolls to the current channel. Each
 * visible row is filled by OnChannelRenderHandler. Clicking a row enters that channel through
 * WaitingRoomManager and then closes the panel. A tab change refilters the list, and a channel
 * change in WaitingRoomManager updates the tabs.
 */
using UnityEngine;
using SDO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ChangeChannelPanel : BaseDialogPanel
{
    /// <summary>
    /// Holds channel statuses from every realm received, unfiltered. They are collected once in
    /// Start.
    /// </summary>
    public List<ChannelStatus> allChannelStates = new List<ChannelStatus>();

    public UIToggle FreshToggle;
    public UIToggle FreeToggle;
    public UIToggleGroup toggleGroup;
    public UIWrapContentEx channelWrap;
    public UILabel currentChanelLabel;

    protected override void Awake()
    {
        channelWrap.onInitializeItem += OnChannelRenderHandler;
        EventDelegate.Add(toggleGroup.OnToggleChange, OnToggleChangeHandler); 
        // Reacts to WaitingRoomManager's channel-change action.
        observer.Add(SingletonMonoBehaviour<WaitingRoomManager>.instance.ChannelChangeAciton, ChannelChangehandler);
    }

    void ChannelChangehandler()
    {
        // In the song realm the first tab is hidden and the second tab is selected. The grid is
        // repositioned so the remaining tabs lay out without a gap.
        if (SingletonMonoBehaviour<WaitingRoomManager>.instance.currentRealm == RealmType.SongRoomType)
        {
            Utility.Hide(FreshToggle.gameObject);
            toggleGroup.SelecedIndex = 1;
        }
        else
        {
            Utility.Show(FreshToggle.gameObject);
        }
        toggleGroup.GetComponent<UIGrid>().repositionNow = true;
        UpdateChannelStates();
    }

    void UpdateChannelStates()
    {
        // Resizes the wrap list to the filtered count. Visible rows are redrawn through
        // OnChannelRenderHandler.
        channelWrap.ResetContent(listChannelStatus.Count, false, false);
    }

    IEnumerator Start()
    {
        // The label is cleared so nothing is shown while the request is pending.
        currentChanelLabel.text = string.Empty;
        allChannelStates.Clear();
        ChannelChangehandler();
        COSGetRealmInfoReq req = new COSGetRealmInfoReq();
        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        // With the Song package present, only the song realm is requested; otherwise both realms
        // are.
        if (SingletonMonoBehaviour<PreLoadManager>.instance.HasPackage(MultiExternalPackage.Song))
        {
            req.arrRealmType.Add(RealmType.SongRoomType);
        }
        else
        {
            req.arrRealmType.Add(RealmType.NormalRoomType);
            req.arrRealmType.Add(RealmType.SongRoomType);
        }
        var net = new WaitForResp<COSGetRealmInfoReq, COSGetRealmInfoResp>(req);
        yield return StartCoroutine(net);
        // On error no statuses are added and the list stays empty. The label and scroll steps
        // below still run.
        if (!net.error.HasValue)
        {
            foreach (RealmInfo realmInfo in net.resp.arrRealmInfo)
            {
                allChannelStates.AddRange(realmInfo.arrChannelStatus);
            }
        }
        FilterRealmList();
        currentChanelLabel.text = SingletonMonoBehaviour<WaitingRoomManager>.instance.ChannelName;
        // Finds the current channel's position in the filtered list. When it is absent, the index
        // ends equal to the list count.
        int index = 0;
        foreach (ChannelStatus state in listChannelStatus)
        {
            if (state.nChannelID == SingletonMonoBehaviour<WaitingRoomManager>.instance.ChannelId)
            {
                break;
            }
            index++;
        }
        channelWrap.ScrollToIndex(index);
    }

    /// <summary>
    /// Holds the filtered view that OnChannelRenderHandler and the scroll index read from.
    /// </summary>
    List<ChannelStatus> listChannelStatus = new List<ChannelStatus>();
    /// <summary>
    /// The first tab keeps the normal realm's channels, the second the song realm's.
    /// </summary>
    void FilterRealmList()
    {
        listChannelStatus.Clear();   
        RealmInfo freshInfo = null;
        foreach (ChannelStatus state in allChannelStates)
        {
            if (toggleGroup.SelecedIndex == 0)
            {
                if (state.realmType == RealmType.NormalRoomType)
                {
                    listChannelStatus.Add(state);
                } 
            }
            else
            {
                if (state.realmType == RealmType.SongRoomType)
                {
                    listChannelStatus.Add(state);
                }
            }
        }
        if (freshInfo != null)
        {
            listChannelStatus.AddRange(freshInfo.arrChannelStatus);
        }
        UpdateChannelStates();
    }

    void OnChannelRenderHandler(GameObject go, int realIndex, int rowIndex)
    {
        // The wrap list may ask for rows past either end, and such rows are hidden.
        if (realIndex < 0 || realIndex >= listChannelStatus.Count)
        {
            Utility.Hide(go);
            return;
        }
        ChannelStatus info = listChannelStatus[realIndex];
        ChannelReader.TInfo channelInfo = Singleton<ChannelReader>.instance.GetItem(info.nChannelID);
        string channelName = string.Empty;
        float count = info.nMaxPlayerCount;
        // A maximum player count of zero or less is replaced by 1500, so the ratio below never
        // divides by zero.
        if (count <= 0)
        {
            count = 1500f;
        }
        if (channelInfo != null)
        {
            channelName = channelInfo.ChannelName;
        }
        else
        {
            // Channels missing from ChannelReader get a string-table name built from the id modulo
            // 100. For example, channel 1203 uses 3.
            channelName = Singleton<StringTableReader>.instance.GetItem("FreeChannelName", info.nChannelID % 100);
        }
        UIEventListener.Get(go).onClick = ChannelClickHandler; 
        // The row's status is stored so ChannelClickHandler can read it back.
        UIEventListener.Get(go).parameter = info;

        UILabel nameLabel = go.GetComponentInChildrenByName<UILabel>("NameLabel");
        nameLabel.text = channelName;

        // This is float division of the current count by the maximum. For example, 900 out of 1000
        // gives 0.9.
        float percent = info.nCurRoomCount / count;
        UIProgressBar bar = go.GetComponentInChildrenByName<UIProgressBar>("ProgressBar");
        UISprite progressForeground = bar.gameObject.GetComponentInChildrenByName<UISprite>("Sprite");

        bar.value = percent;

        UILabel stateLabel = go.GetComponentInChildrenByName<UILabel>("StateLabel");
        ColorStorage colorStorage = stateLabel.GetComponent<ColorStorage>();

        // A load of 0.75 or less shows blue, up to 0.9 shows yellow, and anything above shows red.
        // Each band uses the matching colorStorage entry, 0 to 2. For example, 0.9 falls in the
        // yellow band.
        if (percent <= 0.75f)
        {
            progressForeground.spriteName = "progress_blue";
            stateLabel.text = Singleton<StringTableReader>.instance.GetItem("zoneStateNormal");
            stateLabel.color = colorStorage.color32s[0];
        }
        else if (percent <= 0.9f)
        {
            progressForeground.spriteName = "progress_yellow";
            stateLabel.text = Singleton<StringTableReader>.instance.GetItem("zoneStateCrowd");
            stateLabel.color = colorStorage.color32s[1];
        }
        else
        {
            progressForeground.spriteName = "progress_red";
            stateLabel.text = Singleton<StringTableReader>.instance.GetItem("zoneStateFull");
            stateLabel.color = colorStorage.color32s[2];
        }

        GameObject selectedMark = go.FindGameObjectInChildrenByName("selected");
        // Marks the row of the channel the player is in now.
        if (SingletonMonoBehaviour<WaitingRoomManager>.instance.ChannelId == info.nChannelID)
        {
            Utility.Show(selectedMark);
        }
        else
        {
            Utility.Hide(selectedMark);
        }
    }

    void ChannelClickHandler(GameObject go)
    {
        ChannelStatus info = (ChannelStatus)UIEventListener.Get(go).parameter;
        StartCoroutine(EnterChannel(info));
    } 

    /// <summary>
    /// Waits for WaitingRoomManager to finish entering the channel before closing the panel.
    /// </summary>
    IEnumerator EnterChannel(ChannelStatus info)
    {
        yield return StartCoroutine(SingletonMonoBehaviour<WaitingRoomManager>.instance.EnterChannel(info.nChannelID));
        Close();
    }

    /// <summary>
    /// Switching tabs refilters the channel list for the new selection.
    /// </summary>
    void OnToggleChangeHandler()
    {
        FilterRealmList();
    }
}
