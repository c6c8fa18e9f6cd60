/*
 * Shows the wedding hall: a scrollable list of wedding rooms, a scrollable marriage leaderboard,
 * and buttons to create, find or rejoin a room, open the store and open one's own wedding record.
 * Start wires both lists' row callbacks and loads the room list from WaitingRoomManager. It
 * re-reads that list whenever the manager signals a room-list update, enters the wedding channel,
 * then awaits the leaderboard request. Rows are filled on demand by RankListItemChange and
 * ListItemChange from the cached ranks list and infos array, and each list is padded to at least
 * four rows, the extra ones blank. Row clicks carry their record through UIEventListener.parameter
 * to the click handlers, which join a room or replay a wedding through the managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDO;

public class WeddingHallPanel : BaseDialogPanel
{
	/// <summary>
	/// Recycled room-list rows; UpdateRoomInfos sets the row count and ListItemChange draws each
	/// row.
	/// </summary>
	public UIWrapContentEx wrap;
	public UIWrapContentEx rankWrap;

	private List<SDO.WeddingRankInfo> ranks = new List<WeddingRankInfo>(); 
	/// <summary>
	/// Wedding rooms last read from WaitingRoomManager, replaced rather than merged on each update.
	/// ListItemChange indexes into it, so it must be set before the room list draws rows.
	/// </summary>
	private SDO.RoomListInfo[] infos;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	IEnumerator Start()
	{
		// Row callbacks are attached before any ResetContent call below, so rows laid out by those
		// calls get filled.
		rankWrap.onInitializeItem += RankListItemChange;
        wrap.onInitializeItem += ListItemChange;
        // Re-reads and redraws the room list each time the manager raises its room-list update.
        observer.Add(SingletonMonoBehaviour<WaitingRoomManager>.instance.UpDateRoomList, UpdateRoomInfos);

        UpdateRoomInfos();

        // Channel entry runs as its own coroutine and is not awaited; the rank request below
        // starts at once.
        StartCoroutine(SingletonMonoBehaviour<WaitingRoomManager>.instance.EnterChannel(RealmType.Wedding));
        
		#region 结婚排行榜
		// Empties the leaderboard while the request is in flight; if the request fails, it stays
		// empty.
		rankWrap.ResetContent(0, true);
		GASGetWeddingRankReq req = new GASGetWeddingRankReq();
		var net = new WaitForResp<GASGetWeddingRankReq, GASGetWeddingRankResp>(req);
        yield return StartCoroutine(net);

        // On success the list is padded: 2 entries give 4 rows, with rows 2 and 3 drawn blank,
        // while 7 entries give 7 rows.
        if (net.error == null)
        {
        	ranks.Clear();
        	ranks.AddRange(net.resp.arrWeddingInfo);
        	
        	// 如果不够4行, 强制4行
        	if(ranks.Count < 4)
        		rankWrap.ResetContent(4, true);
        	else
        		rankWrap.ResetContent(ranks.Count, true);
        }
		#endregion
	}
	
	/// <summary>
	/// Draws one leaderboard row. A realIndex below zero clears the row's UserData, and an index
	/// past the data shows the blank padding child. Otherwise the display child is filled from
	/// ranks[realIndex]. Both children are hidden first so a recycled row never shows both.
	/// </summary>
	private void RankListItemChange(GameObject go, int realIndex, int rowIndex)
	{
		GameObject blank = GameUtils.FindGameObjectInChildrenByName(go, "blank");
		GameObject display = GameUtils.FindGameObjectInChildrenByName(go, "display");
		Utility.Hide(blank);
		Utility.Hide(display);

		if(realIndex < 0)
		{
			UserData.Get(go).obj = null;
		}
		else if(realIndex >= ranks.Count)
		{
			Utility.Show(blank, true);
		}
		else
		{
			Utility.Show(display, true);
			
			// 数据显示
			SDO.WeddingRankInfo info = ranks[realIndex];

			GameObject normal = GameUtils.FindGameObjectInChildrenByName (go, "normal");
			GameObject selected = GameUtils.FindGameObjectInChildrenByName (go, "selected");
			UILabel LuxuryLabel = GameUtils.GetComponentInChildrenByName<UILabel> (go, "LuxuryLabel");
			UILabel BrideNameLabel = GameUtils.GetComponentInChildrenByName<UILabel> (go, "BrideNameLabel");
			UILabel GroomNameLabel = GameUtils.GetComponentInChildrenByName<UILabel> (go, "GroomNameLabel");
			UILabel RankLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "RankLabel");
			UISprite RankSprite = GameUtils.GetComponentInChildrenByName<UISprite>(go, "RankSprite");
			UITexture hostPhoto = GameUtils.GetComponentInChildrenByName<UITexture>(go, "hostPhoto");
			UITexture loverPhoto = GameUtils.GetComponentInChildrenByName<UITexture>(go, "loverPhoto");
			
			GroomNameLabel.text = info.szGroomName;
			BrideNameLabel.text = info.szBrideName;
			NGUIUtil.SetRolePhotoIcon (hostPhoto, info.nGroomID);
			NGUIUtil.SetRolePhotoIcon (loverPhoto, info.nBrideID);
			LuxuryLabel.text = info.nLuxury.ToString();
			
			// Ranks 1 to 3 use a sprite named by the rank number, so rank 2 shows sprite "2"; rank
			// 4 and beyond show the number as text instead.
			if (info.nRank <= 3)
			{
				RankSprite.spriteName = info.nRank.ToString();
				Utility.Show(RankSprite.gameObject, true);
				Utility.Hide(RankLabel.gameObject);
			}
			else
			{
				RankLabel.text = info.nRank.ToString();
				Utility.Hide(RankSprite.gameObject);
				Utility.Show(RankLabel.gameObject, true);
			}

			GameObject playRecordBtn = GameUtils.FindGameObjectInChildrenByName(go, "playRecordBtn");
			// Only entries with nState 1 get the replay button. The entry is stored as the click
			// parameter, overwriting whatever an earlier use of this recycled row left.
			if (info.nState == 1)
			{
				Utility.Show(playRecordBtn, true);
				UIEventListener.Get(playRecordBtn).onClick = PlayWeddingRecordHandler;
				UIEventListener.Get(playRecordBtn).parameter = info;
			}
			else
			{
				Utility.Hide(playRecordBtn);
			}
		}
	}

	/// <summary>
	/// Reads the rank entry attached in RankListItemChange and asks for confirmation. On Yes it
	/// loads the wedding video by nWeddingID; any other answer does nothing.
	/// </summary>
	private void PlayWeddingRecordHandler(GameObject go)
	{
		SDO.WeddingRankInfo rankInfo = UIEventListener.Get(go).parameter as SDO.WeddingRankInfo;
		if (rankInfo == null) return;

		Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("playWeddingRecordConfirm"),
		(result) =>
		{
			if (result == MessageBoxManager.Result.Yes)
			{
				SingletonMonoBehaviour<FriendManager>.instance.LoadWeddingVideo(rankInfo.nWeddingID);
			}
		}, true);
	}

    /// <summary>
    /// Draws one room row the same way RankListItemChange does, but also sets or clears the row's
    /// own click handler so that only rows holding a room respond to clicks.
    /// </summary>
    private void ListItemChange(GameObject go, int realIndex, int rowIndex)
    {
        GameObject blank = GameUtils.FindGameObjectInChildrenByName(go, "blank");
        GameObject display = GameUtils.FindGameObjectInChildrenByName(go, "display");
        Utility.Hide(blank);
        Utility.Hide(display);

        if (realIndex < 0)
        {
            UserData.Get(go).obj = null;
        }
        else if (realIndex >= infos.Length)
        {
            Utility.Show(blank, true);
            // A recycled row that once held a room would otherwise still join that room when
            // clicked.
            UIEventListener.Get(go).onClick = null;
        }
        else
        {
            Utility.Show(display, true);

            SDO.RoomListInfo info = infos[realIndex];
            UIEventListener.Get(go).onClick = ListItemClick;
            UIEventListener.Get(go).parameter = info;

            UILabel indexLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "RoomIndex");
            indexLabel.text = WaitingRoomManager.GetRoomIdString(info.nRoomID);
            
            UILabel nameLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "RoomName");
            nameLabel.text = string.Format("{0}:{1}", Singleton<StringTableReader>.instance.GetItem("luxury_value"), info.nLuxury);
            
            UITexture hostPhoto = GameUtils.GetComponentInChildrenByName<UITexture>(go, "hostPhoto");
            NGUIUtil.SetRolePhotoIcon(hostPhoto, info.nHostID);

            UITexture loverPhoto = GameUtils.GetComponentInChildrenByName<UITexture>(go, "loverPhoto");
            NGUIUtil.SetRolePhotoIcon(loverPhoto, info.nHostLoverID);

            UILabel hostNameLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "hostRoleNameLabel");
            NGUIUtil.SetRoleName(hostNameLabel, info.nHostID, string.Empty, false);
            UILabel loverNameLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "loverRoleNameLabel");
            NGUIUtil.SetRoleName(loverNameLabel, info.nHostLoverID, string.Empty, false);

            //锁标志
            GameObject lockSprite = GameUtils.FindGameObjectInChildrenByName(go, "lockState");
            if (info.bLocked == true)
            {
                Utility.Show(lockSprite, true);
            }
            else
            {
                Utility.Hide(lockSprite);
            }
            //game状态
            UILabel stateLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "stateLabel");
            // Any state other than the three listed shows an empty label.
            switch (info.roomState)
            {
                case RoomState.AfterMovie:
                    stateLabel.text = Singleton<StringTableReader>.instance.GetItem("WeddingRoomState_AfterMovie");
                    break;
                case RoomState.Game:
                    stateLabel.text = Singleton<StringTableReader>.instance.GetItem("WeddingRoomState_Game");
                    break;
                case RoomState.Waiting:
                    stateLabel.text = Singleton<StringTableReader>.instance.GetItem("WeddingRoomState_Waiting");
                    break;
                default:
                    stateLabel.text = string.Empty;
                    break;
            }

            UILabel playerNumLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "PlayerCount");
            // The shown count includes observers: 3 players and 5 observers show "8".
            playerNumLabel.text = (info.nCurPlayerCount + info.nCurObserverCount).ToString();
        }
    }

    /// <summary>
    /// Joins the clicked room unless it is in the Game state, in which case a message is shown
    /// instead. The current role joins as a player when it is the room's host or the host's lover,
    /// and as an observer otherwise; the room's lock flag is passed through.
    /// </summary>
    void ListItemClick(GameObject go)
    {
        SDO.RoomListInfo info = UIEventListener.Get(go).parameter as SDO.RoomListInfo;
        if (info == null) return;
        
        if (info.roomState == RoomState.Game)
        {
        	Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("JoinWeddingInGame"));
        	return;
        }
        
        bool asWeder = false;
        if ((info.nHostID == SingletonMonoBehaviour<RoleManager>.instance.RoleId) ||
        	(info.nHostLoverID == SingletonMonoBehaviour<RoleManager>.instance.RoleId))
        {
        	// 婚礼主持人
        	asWeder = true;
        }
        SingletonMonoBehaviour<WaitingRoomManager>.instance.JoinRoom(info.nRoomIndex, JoinMeans.ByMyself, info.bLocked, (asWeder == true ) ? GameMeans.ASPlayer : GameMeans.ASObserver);
    }

    private void Update()
    {
    }

    #region 
    /// <summary>
    /// Opens the room creation panel after three checks in order: the role must have a lover, the
    /// lover level must reach FriendManager.WeddingLoveLevel, and a room the role already holds
    /// prompts before opening. A low level instead offers to use items that add lover value, and
    /// that call never opens the panel.
    /// </summary>
    public void OpenCreateRoomHandler()
    {
 		if (SingletonMonoBehaviour<FriendManager>.instance.lover == null)
 		{
 			// 没有情侣
 			Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_lover"));
			return;
 		}

		if (SingletonMonoBehaviour<FriendManager>.instance.lover.loverInfo.loverLevel < FriendManager.WeddingLoveLevel)
		{
			Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("love_level_NotEnoughToWedding"),
			                                                     (result) =>
			                                                     {
			                                                     	if (result == MessageBoxManager.Result.Yes)
			                                                     	{
			                                                     		SingletonMonoBehaviour<FriendManager>.instance.UseAddLoverValueItems();
			                                                     		return;
			                                                     	}
			                                                     });
			return;
		}
		
        // 创建房间，限制1个, 先判断否存在
        SDO.RoomListInfo existInfo = null;
		// Searches the list returned with no room-type argument, whereas UpdateRoomInfos asks only
		// for wedding rooms. The first room where the role is host or lover ends the search.
		SDO.RoomListInfo[] _infos = SingletonMonoBehaviour<WaitingRoomManager>.instance.GetAllRoomInfos();
		foreach(SDO.RoomListInfo info in _infos)
		{
			if ((info.nHostID == SingletonMonoBehaviour<RoleManager>.instance.RoleId) ||
				(info.nHostLoverID == SingletonMonoBehaviour<RoleManager>.instance.RoleId))
			{
				// 自己的主持人房间(一个人只能有一个主持人)
				if (existInfo == null) existInfo = info;
     			break;
			}
		}

		if (existInfo == null)
		{
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.CreateWeddingRoomPanel);
		}
		else
		{
			// With an existing room the player may still choose Yes and open the creation panel;
			// No leaves things unchanged.
			Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("ExistWeddingRoom"),
			(result) =>
			{
                if (result == MessageBoxManager.Result.Yes)
                {
                    SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.CreateWeddingRoomPanel);
                    return;
                }
			});
		}
    }
	
    public void OpenStoreHandler()
    {
        Singleton<StoreLobbyProxy>.instance.ShowStoreLobbyPanel();
    }

    /// <summary>
    /// Joins, as a player, the role's own room from infos, preferring one not in AfterMovie. The
    /// last non-AfterMovie match wins, and the first match is kept only if every match is
    /// AfterMovie. For example, own rooms A (AfterMovie), B (Waiting) and C (Game) pick C, while A
    /// alone picks A.
    /// </summary>
    public void JoinMyRoomHandler()
    {
        // 找“我创建的房间”
        SDO.RoomListInfo info = null;
        foreach(SDO.RoomListInfo currInfo in infos)
        {
        	if ((currInfo.nHostID == SingletonMonoBehaviour<RoleManager>.instance.RoleId) ||
        		(currInfo.nHostLoverID == SingletonMonoBehaviour<RoleManager>.instance.RoleId))
        	{
        		// 自己的房间
        		if (info == null) info = currInfo;   // 第一个房间
        		if (currInfo.roomState != RoomState.AfterMovie)
        		{
        			info = currInfo;
        		}
        	}
        }
        
        if (info == null)
        {
        	Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("NotWeddingRoom"));
        	return;
        }
        
        // Passes false for the lock flag, whereas row clicks and search pass the room's bLocked.
        SingletonMonoBehaviour<WaitingRoomManager>.instance.JoinRoom(info.nRoomIndex, JoinMeans.ByMyself, false, GameMeans.ASPlayer);
    }
    #endregion

	/// <summary>
	/// Opens the wedding record panel only when the "Wedding" module toggle is on; otherwise it
	/// shows the "YetOpen" message.
	/// </summary>
	public void OpenMyWeddingRecord() {
		bool wedding = Singleton<ModuleToggleReader>.instance.GetItem("Wedding");
		if(wedding == false) { // 没开放
			Singleton<MessageBoxManager>.instance.ShowStringTableMessage("YetOpen");
			return;
		}
		
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.MyWeddingRecordPanel);
		
	}

    public void FindRoomHandler()
    {
        Singleton<MessageBoxManager>.instance.ShowNumberInputBox(Singleton<StringTableReader>.instance.GetItem("add_room"), Singleton<StringTableReader>.instance.GetItem("enter_roomid"),
                                                       (str) =>
                                                       {
                                                           int roomId;
                                                           SDO.RoomListInfo info = null;
                                                           if (int.TryParse(str, out roomId))
                                                           {
                                                               // The typed number is one greater than the id looked
                                                               // up, so entering 12 looks up 11. Input that does
                                                               // not parse, or an id with no room, shows the
                                                               // not-found message.
                                                               roomId -= 1;
                                                               info = SingletonMonoBehaviour<WaitingRoomManager>.instance.GetRoomInfoByRoomId(roomId);
                                                           }
                                                           if (info == null)
                                                           {
                                                               Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_find_room"));
                                                           }
                                                           else
                                                           {
                                                               // Search joins pass JoinMeans.BySearch and always
                                                               // join as an observer, even for the role's own room.
                                                               SingletonMonoBehaviour<WaitingRoomManager>.instance.JoinRoom(info.nRoomIndex, JoinMeans.BySearch, info.bLocked, GameMeans.ASObserver);
                                                           }
                                                       });
    }
    #region 模块处理
    private void UpdateRoomInfos()
    {
        UpdateRoomInfos(SingletonMonoBehaviour<WaitingRoomManager>.instance.GetAllRoomInfos(RoomType.RT_WEDDING));
    }

    /// <summary>
    /// Replaces infos and resizes the room list, padding it to four rows: 0 rooms give 4 blank
    /// rows, and 6 rooms give 6.
    /// </summary>
    void UpdateRoomInfos(SDO.RoomListInfo[] info)
    {
        infos = info;
        if (infos.Length < 4)
            wrap.ResetContent(4, false);
        else
            wrap.ResetContent(info.Length, false);
    }
    #endregion

}
