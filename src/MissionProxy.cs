/*
 * Keeps the player's mission progress and runs the stage list, stage map, level challenge, sweep,
 * reset and auto-accepted task flows. Server replies and notices update three tables:
 * m_CompleteTasks, mainTaskDic and achieveDic. The panel callbacks read those tables to work out
 * lock states, star totals, remaining daily attempts and reward boxes. Panels call back into this
 * class through static actions wired in RegisterEvent, so RegisterEvent has to run before those
 * panels fire. m_iCurLevel, m_iCurStage and m_iCurStageIndex hold the current selection shared
 * between callbacks. reqing_Receive marks a receive-task request in flight, which blocks new
 * challenges and makes the complete-task request wait.
 */
using UnityEngine;
using sdolib;
using SDO;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Reached through Singleton&lt;MissionProxy&gt;. The constructor subscribes to role-level and
/// guide events; network and panel handlers are hooked up only when RegisterEvent is called.
/// </summary>
public class MissionProxy : Singleton<MissionProxy>
{
	/// <summary>
	/// Stored as an int in TaskInfo.state. A value of 1 marks a finished task whose prize has not
	/// been claimed yet; ParseTask ignores any state other than 0 and 1.
	/// </summary>
	public enum TaskInfoState
	{
		 NotFinish = 0,
		 CanGetPrize = 1,
	}

	/// <summary>
	/// Callbacks for the mission message box. ShowMissionAcceptBox stores them once the panel has
	/// loaded, and both button handlers null them after use, so each one runs at most once.
	/// </summary>
	private Action m_Ok;
	private Action m_Cancel;
	private bool m_NeedRestorePanel;
	/// <summary>
	/// Holds -1 when no level is selected. ShowChallengeLevelPanel, BeginLevel and
	/// DoAutoPendingLevel set it; exiting the challenge, the message box cancel, Clear and a
	/// completion notice for this level reset it.
	/// </summary>
	private int m_iCurLevel = -1;
	/// <summary>
	/// Position of the current stage in StageInfoReader.listStageIds, not the stage id. Stays -1
	/// until SetCurrentStage succeeds, and MoveStagePage steps from this index.
	/// </summary>
	private int m_iCurStageIndex = -1;
	/// <summary>
	/// Stage id (MissionReader stage key) of the current selection. BeginLevel passes it to
	/// CreateMission, and the full-star box code uses it minus 1 as the chapter index.
	/// </summary>
	private int m_iCurStage;
	/// <summary>
	/// Stage and level picked by CheckAutoAccept for automatic acceptance; -1 when nothing is
	/// pending. Noti_CompleteTask clears both when the pending level's notice arrives.
	/// </summary>
	private int m_iPendingStage = -1;
	private int m_iAutoPendingLevel = -1;
	/// <summary>
	/// True while Req_ReceiveTask waits for its reply. ChallengeLevel refuses to start while it is
	/// set, and Req_GetCompleteTask polls it before reporting success.
	/// </summary>
	private bool reqing_Receive;
	/// <summary>
	/// Level ids of the current stage, in the enumeration order of the stage's levels dictionary.
	/// ClickedLevel turns a panel index into a level id through this list, so the panel must lay
	/// levels out in the same order.
	/// </summary>
	List<int> m_ListLevelIds = new List<int>();
	// list of completed tasks. 
	 Dictionary<int, TaskInfo> m_CompleteTasks = new Dictionary<int, TaskInfo>();
	/// <summary>
	/// Keyed by task id. Having an entry is what counts as "completed" everywhere in this class,
	/// and it also unlocks any level that names this one as its preLevel. Entries carry stars and
	/// today's completion and reset counts.
	/// </summary>
	public Dictionary<int, TaskInfo> CompleteTasks
	{
		get
		{
			return m_CompleteTasks;
		}
	}
	/// <summary>
	/// mainTaskDic holds TYPE_SINGLE tasks and achieveDic holds TYPE_PASS tasks, each in state 0 or
	/// 1. Resp_GetPrize removes an entry once its prize is claimed.
	/// </summary>
	public Dictionary<int, TaskInfo> mainTaskDic = new Dictionary<int, TaskInfo>();
	public Dictionary<int, TaskInfo> achieveDic = new Dictionary<int, TaskInfo>();
    /// <summary>
    /// Both lists are rebuilt each time the challenge panel is filled. DoShowLevelAwards reads them
    /// by index, with the fix flag choosing the list.
    /// </summary>
    public List<Award> m_LevelRanAwards = new List<Award>();
    public List<Award> m_LevelFixAwards = new List<Award>();
	/// <summary>
	/// Sum of per-level stars, each capped at 3, for the current stage, recomputed in
	/// RefreshStageAward. Box i needs (i + 1) * 10 stars: 10, 20 or 30.
	/// </summary>
	private int m_totalStar;
	/// <summary>
	/// Friends' records for the selected level, sorted by first-task score from highest to lowest,
	/// so list position doubles as rank.
	/// </summary>
	List<PlayerMissionList> m_FriendRecords = new List<PlayerMissionList>();
	/// <summary>
	/// Gem cost of each reset, indexed by how many resets the player has already used today.
	/// </summary>
	List<int> m_ResetUses = new List<int>();
	public Action Action_TaskChange;
	/// <summary>
	/// Task id of the last main task completed for the first time, -1 otherwise. BeginLevel resets
	/// it, and RestoreMission compares it with guide trigger values.
	/// </summary>
	int m_iNewCompleteStage = -1;
	/// <summary>
	/// Set by a main-task completion notice and consumed once by ShowStage to choose the cat
	/// animation, then reset to None.
	/// </summary>
	CompleteMission m_eNewCompleteMissionRightNow = CompleteMission.None;
	/// <summary>
	/// Per-chapter box states from the full-star reply. The index is stage id minus 1, so stage 1
	/// reads entry 0.
	/// </summary>
	List<ChapterStar> m_StageAwards = new List<ChapterStar>();
    public enum CompleteMission
	{
		None,
		Victory,
		Defeat,
	}
    /// <summary>
    /// Restores the last stage the player entered from PlayerPrefs key "FightStage", defaulting to
    /// stage 1, so the stage list highlights it across sessions.
    /// </summary>
    public MissionProxy()
	{
		SingletonMonoBehaviour<RoleManager>.instance.OnRoleLevelChange.Add(NoticLevelChange);
		Singleton<GuideProxy>.instance.m_GuideBegin += GuideBegin;
		Singleton<GuideProxy>.instance.m_GuideOver += GuideOver;
        m_LastFightStage = PlayerPrefs.GetInt("FightStage", 1);
	}
	
	public bool isNeedRestorePanel
	{
		get { return m_NeedRestorePanel; }
		set { m_NeedRestorePanel = value; }
	}
	
	public int curLevel
	{
		get { return m_iCurLevel; }
		set { m_iCurLevel = value; }
	}
	
	public int autoPendingLevel
	{
		get { return m_iAutoPendingLevel; }
	}
	
	/// <summary>
	/// Removes only the role-level handler; the guide event handlers added in the constructor stay
	/// attached.
	/// </summary>
	~MissionProxy()
	{
		SingletonMonoBehaviour<RoleManager>.instance.OnRoleLevelChange.Remove(NoticLevelChange);
	}	

	
	/// <summary>
	/// Uses += on static actions. A second call would attach every handler again, so each panel
	/// event would then run twice. Call it once per instance.
	/// </summary>
	public void RegisterEvent()
	{
        SingletonBehaviour<NetworkManager>.instance.Register(Convert.ToUInt16(MSGID_TASKSERVER.MSGID_TSK_COMPLETE_TASK_NOTI), Noti_CompleteTask);
        SingletonBehaviour<NetworkManager>.instance.Register(Convert.ToUInt16(MSGID_TASKSERVER.MSGID_TSK_GET_PRIZE_RESP), Resp_GetPrize);
		SingletonBehaviour<NetworkManager>.instance.Register(Convert.ToUInt16(MSGID_TASKSERVER.MSGID_TSK_PLAYER_ACTION_RESP), Resp_PlayerAction);
		
		MessageMissionBoxPanel.Action_OK += MissionBoxOK;
		MessageMissionBoxPanel.Action_Cancel += MissionBoxCancel;		
		
		MissionLevel.Action_ClickLevel += ClickedLevel;
		
		MissionPanel.Action_StagePage += MoveStagePage;
		MissionPanel.Action_StarAward += ClickStarAward;
		
		MissionChallengePanel.Action_Exit += MissionChallengePanelExit;
		MissionChallengePanel.Action_Sweep += SweepLevel;
		MissionChallengePanel.Action_MultiSweep += MultiSweepLevel;
		MissionChallengePanel.Action_Challenge += ChallengeLevel;
		MissionChallengePanel.Action_NpcTips += ChallengeNpcTips;

		NewProcess.Action_NewProcSelect += NewProcSelect;
		
		MissionLobbyPanel.Action_Job += ActionJob;
		
		RegisterMonitor();
	}

	/// <summary>
	/// Hooks OnGameStateChanged into the game manager's state change event through WeakAction.
	/// </summary>
	public void RegisterMonitor()
	{
		WeakAction.Add<GameState, GameState>(SingletonBehaviour<GameManager>.instance.GameStateChangeAction, OnGameStateChanged);
	}
    
    /// <summary>
    /// When the world map panel opens, any superior guide panel still showing is destroyed so it
    /// does not stay over the map. The hall and waiting room branches do nothing.
    /// </summary>
    private void OnPanelAddHandler(string panelName)
    {
        if (panelName == UIPath.WorldMapPanel)
        {
            SuperiorGuidePanel guide = SingletonBehaviour<UIManager>.instance.GetPanelComp<SuperiorGuidePanel>(UIPath.SuperiorGuidePanel, false);
            if (guide != null)
            {
                SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.SuperiorGuidePanel, false, true);
            }
        }
        
        if (panelName == UIPath.HallPanel)
        {
            
        }
        
        if (panelName == UIPath.WaitingRoomPanel)
        {
        }
    }
    
    /// <summary>
    /// When the world map closes while main task 20100000 is held, the guide panel is opened. Its
    /// pointer goes to the task button's screen position; if that widget's position cannot be read,
    /// the guide opens with no pointer.
    /// </summary>
    private void OnPanelRemoveHandler(string panelName)
    {
        if (panelName == UIPath.WorldMapPanel && mainTaskDic.ContainsKey(20100000))     // 远超引导，因为第一个3阶任务才开，20100000是写死的
        {
            SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<SuperiorGuidePanel>(UIPath.SuperiorGuidePanel, (go) =>
            {
                WorldMapPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<WorldMapPanel>(UIPath.WorldMapPanel, false);
                if (panel != null)
                {
                    Vector2 temp = new Vector2();
                    Vector3 ppos = new Vector3();
                    if (panel.GetWidgetScreenPos("UI/LeftMenuComp/LeftMenuComp/TaskBtn", ref ppos, ref temp))
                    {
                        go.TriggerPointScreen(0, ppos, new Vector3(0, 0, 0), true, 0);
                    }
                }
            });
        }
        else
        {
        }
        
        if (panelName == UIPath.HallPanel)
        {
            
        }
        
        if (panelName == UIPath.WaitingRoomPanel)
        {
        }
    }


	/// <summary>
	/// MissionCreator reacts to the state change before the ten-draw guide check, so any mission it
	/// creates for the new state exists first.
	/// </summary>
	public void OnGameStateChanged(GameState oldState, GameState newState)
	{
		DebugerLog.Log("Change State:" + oldState.ToString() + " to " + newState.ToString());
		
		//根据gameState选择创建副本
		SingletonMonoBehaviour<MissionCreator>.instance.OnGameStateChanged(oldState, newState);

		CheckMainTaskGuide();
	}
	
	/// <summary>
	/// Clearing the selection here also makes ChallengeLevel, TrySweepLevel and the stage lookups
	/// ignore the old level.
	/// </summary>
	void MissionChallengePanelExit()
	{
		m_iCurLevel = -1;
	}

    /// <summary>
    /// Leaves m_CompleteTasks, achieveDic and the auto-pending fields untouched. MissionBoxCancel
    /// also runs any pending cancel callback of an open message box.
    /// </summary>
    public void Clear()
    {
        m_iCurLevel = -1;
        isNeedRestorePanel = false;
        mainTaskDic.Clear();
        SingletonMonoBehaviour<MissionCreator>.instance.ClearMission();
        MissionBoxCancel();
    }
	
	/// <summary>
	/// Single sweep button; MultiSweepLevel below requests up to 10 runs at once.
	/// </summary>
	void SweepLevel()
	{
		TrySweepLevel(1);
	}
	
	void MultiSweepLevel()
	{
		TrySweepLevel(10);
	}
	
	/// <summary>
	/// The count is capped by stamina first. For example, stamina 25 and cost 6 allow 4 runs, so a
	/// multi-sweep asks for min(10, 4) = 4. With stamina 5 the count is 0 and the stamina buy panel
	/// opens instead. The stamina == 0 guard keeps the division safe.
	/// </summary>
	void TrySweepLevel(int tryCount)
	{
		StageReader.TInfo item = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(m_iCurLevel));
		if (item == null || item.stamina == 0)
		{
			return;
		}
		
		// Integer division drops any remainder, so a partial run's stamina is never spent.
		int iStartCount = SingletonMonoBehaviour<RoleManager>.instance.RoleStamina / item.stamina;
		iStartCount = Math.Min(tryCount, iStartCount);
		if (iStartCount <= 0)
		{
            SingletonMonoBehaviour<PhysicalBuyProxy>.instance.ShowPanel(AssetType.ASSET_PHY);
		}
		else
		{
			SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(DoSweep(m_iCurLevel, iStartCount));
		}
	}

	/// <summary>
	/// Returns true when today's remaining attempts (times minus completed) cover iCount. For
	/// example, times 5, completed 3 and iCount 4 leave 2 &lt; 4, so it returns false. It then
	/// offers a paid reset if the VIP reset allowance exceeds resets used, suggests upgrading VIP
	/// if a higher VIP tier allows more, or says no attempts remain. The reset runs asynchronously
	/// and the player has to retry afterwards.
	/// </summary>
	bool CheckChallenge(int iLevel, int iCount)
	{
		StageReader.TInfo item = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(iLevel));
		if (item == null)
		{
			return false;
		}
		
		int nTodayCompletedCnt = 0;
		int nTodayResetCnt = 0;
		if (m_CompleteTasks.ContainsKey(iLevel))
		{
			nTodayCompletedCnt = m_CompleteTasks[iLevel].nTodayCompletedCnt;
			nTodayResetCnt = m_CompleteTasks[iLevel].nTodayResetCnt;
		}
        
         if ((item.times - nTodayCompletedCnt) < iCount)
		{
			// Despite the name, this is the number of daily resets the player's VIP level allows,
			// compared against resets already used.
			int nVipLevel = VIPReader.GetVipValue(VIPConfigType.PATHIND, SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel);
			if (nVipLevel > nTodayResetCnt)
			{
				int iCost = GetResetCost(nTodayResetCnt);
				// A cost of 0 comes from GetResetCost when the reset table has no entry for this
				// count. In that case no prompt is shown, and the check still fails.
				if (iCost != 0)
				{
                    Singleton<MessageBoxManager>.instance.ShowMessageBox(string.Empty, string.Format(Singleton<StringTableReader>.instance.GetItem("reset_challenge_times"), nVipLevel - nTodayResetCnt, iCost), UIPath.MessageBox, result =>
                    {
                        if (result == MessageBoxManager.Result.Ok)
                        {
							SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_ResetTaskCompleteCnt(iLevel));
						}
					}, MessageBoxManager.Style.OKAndCancle);          
				}
            }
			else
			{
				// Highest reset allowance over all VIP levels. If the player is below it, buying
				// VIP is offered; otherwise only the plain "no attempts" message is shown.
				int vipLevelLimit= VIPReader.VipMaxValue(VIPConfigType.PATHIND);
				if (vipLevelLimit > nVipLevel)
				{
                    Singleton<MessageBoxManager>.instance.ShowMessageBox(string.Empty, Singleton<StringTableReader>.instance.GetItem("CheckVip_Privilege_2"), UIPath.MessageBox, result =>
                    {
                        if (result == MessageBoxManager.Result.Ok)
                        {
							Singleton<VipPayProxy>.instance.ShowPayPanel(true);
						}
					}, MessageBoxManager.Style.OKAndCancle);
				}
				else
				{
					Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("no_challenge_times"));                
				}
			}
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Coroutine: repeats the daily-attempt check with the stamina-capped count, then waits for the
	/// sweep reply. A transport error ends it silently.
	/// </summary>
	IEnumerator DoSweep(int iLevel, int iCount)
	{
		if (!CheckChallenge(iLevel, iCount))
		{
			yield break;
		}
		

        var net = new WaitForResp<TSKSweepTaskReq, TSKSweepTaskResp>(new TSKSweepTaskReq() { nTaskID = iLevel, nTimes = iCount }, true);
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
            Resp_SweepTask(net.resp);
	}

	/// <summary>
	/// Any out-of-range count returns 0. CheckChallenge reads 0 as "no reset on offer", so a
	/// negative count or a missing table behaves like that too.
	/// </summary>
	int GetResetCost(int nTodayResetCnt)
	{
		if (nTodayResetCnt < 0 || nTodayResetCnt >= m_ResetUses.Count)
		{
			return 0;
		}
		
		return m_ResetUses[nTodayResetCnt];
	}
	
	/// <summary>
	/// On success, adds the swept runs to today's count and clamps it to the daily limit. For
	/// example, limit 5, done 4 and 3 runs reported give 7, stored as 5. Only levels already in
	/// m_CompleteTasks are updated. Negative error codes show nothing.
	/// </summary>
	void Resp_SweepTask(TSKSweepTaskResp resp)
	{
		if (resp.nErrorCode == 0)
		{
			Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("sweep_finish"));
			
			if (resp.arrPrizeList.Count > 0)
			{
				SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardView(resp.arrPrizeList, 1));
			}

            StageReader.TInfo item = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(resp.nTaskID));

            // With no stage row the reward view is still shown but counters and the panel are not
            // refreshed.
            if (item == null) return;
			
			if (m_CompleteTasks.ContainsKey(resp.nTaskID))
			{
				m_CompleteTasks[resp.nTaskID].nTodayCompletedCnt+= resp.nTimes;
                m_CompleteTasks[resp.nTaskID].nTodayCompletedCnt = Math.Min(item.times, m_CompleteTasks[resp.nTaskID].nTodayCompletedCnt);
				
				// update ui. 
				if (SingletonBehaviour<UIManager>.instance.IsPanelActive(UIPath.MissionChallengePanel))
				{
					// Re-fills the open challenge panel so its remaining-attempts text matches the
					// new count.
					ShowChallengeLevelPanel(m_iCurLevel);
				}
			}
		}
        else if (resp.nErrorCode > 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(SingletonBehaviour<NetworkManager>.instance.GetErrorMessage(resp.nErrorCode));
        }
	}
	
	/// <summary>
	/// Two hard-coded level ids each need a role data flag before they can be challenged. Without
	/// the flag a guide plays and the challenge is refused. The guide's completion callback is
	/// empty, so the player has to press challenge again.
	/// </summary>
	bool PrevCheckLevel(int iLevel)
	{
		if (iLevel == 10100006)
		{
			if (!SingletonMonoBehaviour<RoleManager>.instance.HasDataFlag(GameDataFlag.GDF_FILL_KIKI_EXP))
			{
                Singleton<NoticProxy>.instance.GuidePlay(PlayerActionDef.TSK_ACTION_AVATAR_GUIDE_1, true, () =>
                    {
                    });
				
				return false;
			}
		}
		else if (iLevel == 10100010)
		{
			if (!SingletonMonoBehaviour<RoleManager>.instance.HasDataFlag(GameDataFlag.GDF_FILL_KIKI_EXP_2))
			{
                Singleton<NoticProxy>.instance.GuidePlay(PlayerActionDef.TSK_ACTION_AVATAR_GUIDE_2, true, () =>
                    {
                    });
				
				return false;
			}
		}		
		
		return true;
	}
	
	/// <summary>
	/// Runs its gates in order: song package for level ids at or above 10100004, guide flags, stage
	/// open and role level, daily attempts, no receive in flight and no mission running, then
	/// stamina. Standalone mode starts the level at once. Otherwise a receive request is sent, and
	/// the level begins only when that reply succeeds (Resp_ReceiveTask).
	/// </summary>
	void ChallengeLevel()
	{
		if (m_iCurLevel >= 10100004)
		{
            if (!SingletonMonoBehaviour<PreLoadManager>.instance.CheckAndLoadPackage(MultiExternalPackage.Song))
            {
                return;
            }
		}

		if (!PrevCheckLevel(m_iCurLevel))
		{
			return;
		}
		
		MissionReader.Level item = Singleton<MissionReader>.instance.GetLevel(m_iCurLevel);
		if (item == null)
		{
			return;
		}

		StageInfoReader.TInfo stageInfo = Singleton<StageInfoReader>.instance.GetItem(item.stage);
		if (stageInfo == null || stageInfo.openState == 0 || (stageInfo.needLevel != 0 && stageInfo.needLevel > SingletonMonoBehaviour<RoleManager>.instance.RoleLevel))
		{
			Singleton<MessageBoxManager>.instance.ShowStringTableMessage("stage_lock");
			return;
		}		
		
		if (!CheckChallenge(m_iCurLevel, 1))
		{
			return;
		}
		
		// Blocks a second request while one is in flight or a mission already exists, so double
		// clicks cannot start two receives.
		if (reqing_Receive || SingletonMonoBehaviour<MissionCreator>.instance.HasMission())
		{
            return;
		}
		
		if (Const.standAlone)
		{
			BeginLevel(m_iCurLevel);				
		}
		else
		{
			StageReader.TInfo itemP = Singleton<StageReader>.instance.GetItem(m_iCurLevel);
			if (itemP != null)
			{
				if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nStamina < itemP.stamina)
				{
					Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_enough_stamina");
					return;
				}
			}
		
			// The guide point is recorded before the request is sent, whatever the server answers.
			LevelReceiveStagePoint(m_iCurLevel);
			SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_ReceiveTask(m_iCurLevel));
		}
	}
	
	/// <summary>
	/// The tooltip needs at least six attribute values, assigned in order to the six role
	/// attributes. Skills are paired with rarities by index, stopping at the shorter list. Passing
	/// state false hides the tooltip.
	/// </summary>
	void ChallengeNpcTips(Transform target, int npcId, bool state)
	{
		if (state)
		{
			NpcAttrReader.TInfo itemNA = Singleton<NpcAttrReader>.instance.GetItem(npcId);
			if (itemNA == null || itemNA.attrs.Count < 6)
			{
				return;
			}            
			
			NpcPropertyBox box = (NpcPropertyBox)SingletonMonoBehaviour<TooltipsManager>.instance.GetOrCreate(ToolTipType.NpcProperty);
			if (box == null)
            {
				return;
            }
			
			PlayerPublicInfo tPubInfo = new PlayerPublicInfo();
			tPubInfo.attrInfo = new RoleAttrInfo();
			tPubInfo.attrInfo.nMan = itemNA.attrs[0];
			tPubInfo.attrInfo.nInt = itemNA.attrs[1];
			tPubInfo.attrInfo.nDex = itemNA.attrs[2];
			tPubInfo.attrInfo.nPer = itemNA.attrs[3];
			tPubInfo.attrInfo.nCha = itemNA.attrs[4];
			tPubInfo.attrInfo.nFee = itemNA.attrs[5];
			tPubInfo.skillInfo = new RoleSkillInfo();
			for (int i = 0; i < itemNA.skills.Count && i < itemNA.skillRaritys.Count; ++i)
			{
				SkillInfo skillInfo = new SkillInfo();
				skillInfo.skillID = (GameSkillID)itemNA.skills[i];
				skillInfo.rarity = (SkillRarity)itemNA.skillRaritys[i];
				tPubInfo.skillInfo.arrSkillInfo.Add(skillInfo);
			}

			box.Show(string.Empty);

            box.SetRole(tPubInfo);
			SingletonMonoBehaviour<TooltipsManager>.instance.AutoPosition(box, target, target, UIWidget.Pivot.Center);
		}
		else
		{
			SingletonMonoBehaviour<TooltipsManager>.instance.Hide(ToolTipType.NpcProperty);
		}
	}

	/// <summary>
	/// Replaces the whole completion table. Entries with state 0 are skipped, and a duplicate task
	/// id keeps its first entry. Each stored task fires the lock trigger for its id. The
	/// auto-accept check then runs against the new table.
	/// </summary>
	void RefreshCompleteTasks(List<TaskInfo> completeTasks, bool req = true)
	{
		m_CompleteTasks.Clear();
		
		foreach (TaskInfo info in completeTasks)
		{           
			if(!m_CompleteTasks.ContainsKey(info.taskID) && info.state!=0)
			{
				m_CompleteTasks.Add(info.taskID, info);         
			
                Singleton<NoticProxy>.instance.RespTriggerLockEvent(info.taskID);
			}
		}

		CheckAutoAccept(req);
	}
	
	/// <summary>
	/// Acts on the level chosen by CheckAutoAccept. call 1 only arms the challenge guide for that
	/// stage and level, and only while on the world map. call 0 clears any mission and creates this
	/// one directly with the pending stage. Other call values do nothing, as do players with
	/// FreshType 1.
	/// </summary>
	void DoAutoPendingLevel()
	{
		if (SingletonMonoBehaviour<RoleManager>.instance.FreshType == 1)
		{
			return;
		}
		
		if (m_iAutoPendingLevel == -1)
		{
			return;
		}
		AutoAcceptTaskReader.TInfo item = Singleton<AutoAcceptTaskReader>.instance.GetItem(m_iAutoPendingLevel);
		if (item == null)
		{
			return;
		}
		
		MissionReader.Level missionItem = Singleton<MissionReader>.instance.GetLevel(m_iAutoPendingLevel);
		if (missionItem == null)
		{
			return;
		}
		
		if (item.call == 1)
		{
			// 显示任务
            if (SingletonBehaviour<GameManager>.instance.state == GameState.WorldMap)
            {
                MissionChallengeGuide.ms_Stage = missionItem.stage;
                MissionChallengeGuide.ms_Level = m_iAutoPendingLevel;
                Singleton<GuideProxy>.instance.curType = GuideType.MissionChallenge;					
            }
		}
		else if (item.call == 0)
		{
			SingletonMonoBehaviour<MissionCreator>.instance.ClearMission();
			
			m_iCurLevel = m_iAutoPendingLevel;
			// 直接开始挑战
            SingletonMonoBehaviour<MissionCreator>.instance.CreateMission(m_iPendingStage, m_iAutoPendingLevel, null, true);
		}
	}
	
	/// <summary>
	/// Walks the auto-accept table in dictionary order. The first level that is not completed and
	/// whose preLevel is 0 or completed becomes pending, and for call 0 its receive request starts
	/// at once. Returns that level id, or -1 when none qualify. A -1 result leaves any earlier
	/// pending values in place.
	/// </summary>
	int CheckAutoAccept(bool bReq = true)
	{
		if (SingletonMonoBehaviour<RoleManager>.instance.FreshType == 1)
		{
			return -1;
		}
		
		// 自动完成
		foreach (KeyValuePair<int, AutoAcceptTaskReader.TInfo> kv in Singleton<AutoAcceptTaskReader>.instance.datas)
		{
			if (!m_CompleteTasks.ContainsKey(kv.Key))
			{
				MissionReader.Level missionInfo = Singleton<MissionReader>.instance.GetLevel(kv.Key);
				if (missionInfo == null)
					continue;

				if (missionInfo.preLevel == 0 || m_CompleteTasks.ContainsKey(missionInfo.preLevel))
				{
					m_iPendingStage = missionInfo.stage;
					m_iAutoPendingLevel = kv.Key;
                    if (kv.Value.call == 0)
                    {
						SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_ReceiveTask(kv.Key));
                    }
					return m_iAutoPendingLevel;
				}
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Stage typex 3 or -3 take their own path: a pass calls OnAvatarMatchOK(1) instead of
	/// OnMissionPass, and a fail reports the failure, clears the mission and drops the selection.
	/// Without a stage row, or for any other typex, only OnMissionPass runs.
	/// </summary>
	public void ContinueFromResult(bool bPass, int taskId)
	{
		StageReader.TInfo stageInfo = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(m_iCurLevel));
		if (stageInfo == null)
		{
			SingletonMonoBehaviour<MissionCreator>.instance.OnMissionPass(bPass);
			return;
		}
		
		if (stageInfo.typex == 3 || stageInfo.typex == -3)		// 生物衣评测
		{
			if (bPass)
			{
				SingletonMonoBehaviour<MissionCreator>.instance.OnAvatarMatchOK(1);
			}
            else
            {
                SingletonMonoBehaviour<MissionCreator>.instance.OnMissionPass(bPass);
                SingletonMonoBehaviour<MissionCreator>.instance.ClearMission();

                m_iCurLevel = -1;
            }
		}
        else
        {			
			SingletonMonoBehaviour<MissionCreator>.instance.OnMissionPass(bPass);
		}
	}

	
	/// <summary>
	/// If the level is an auto-accept call 0 level and a game state change is pending, only the
	/// selection is recorded here. Otherwise the current mission is torn down, the challenge panel
	/// closed, and a new mission built from the stage row. m_iCurStage must already hold this
	/// level's stage, because it is passed to CreateMission.
	/// </summary>
	public void BeginLevel(int iLevel)
	{
        m_iNewCompleteStage = -1;
        AutoAcceptTaskReader.TInfo item = Singleton<AutoAcceptTaskReader>.instance.GetItem(iLevel);
        if (item != null && item.call == 0 && SingletonBehaviour<GameManager>.instance.statePending)
        {
            m_iCurLevel = iLevel;
        }
        else
        {
            Singleton<AvatarStyleProxy>.instance.Clear();
            SingletonMonoBehaviour<MissionCreator>.instance.ClearMission();
            m_iCurLevel = iLevel;

            TalkingDataAngent.OnMissionBegin(iLevel.ToString());
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.MissionChallengePanel, false, true);

            StageReader.TInfo stageTable = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(m_iCurLevel));
            if (stageTable == null)
            {
                // Leaving here skips the guide step below.
                return;
            }

            string templets = null;
            // For example, typex 2 gives template "templet2"; typex 0 or below gives a null
            // template.
            if (stageTable.typex > 0)
            {
                templets = "templet" + stageTable.typex.ToString();
            }

            GameObject missionObj = SingletonMonoBehaviour<MissionCreator>.instance.CreateMission(m_iCurStage, iLevel, templets, false);
            if (missionObj != null)
            {
                if(stageTable.typex > 0)
                {
                    LuaComponet lua = missionObj.GetComponent<LuaComponet>();
                    if(lua != null)
                    {
                        if (stageTable.bg != 0)
                        {  
                            lua.SetProperty("storyID", stageTable.bg);
                        }
                        if (!string.IsNullOrEmpty(stageTable.bgm))
                        {
                            lua.SetProperty("BGM", stageTable.bgm);
                        }
                        // Entry i becomes property "dialogID0" + (i + 1), so index 0 sets
                        // dialogID01. Zero entries are skipped.
                        for (int i = 0; i < stageTable.lua.Length; ++i)
                        {
                            if (stageTable.lua[i] != 0)
                            {
                                lua.SetProperty(string.Format("dialogID0{0}", (i + 1)), stageTable.lua[i]);
                            }
                        }
                    }
                }

                Mission mission = missionObj.GetComponent<Mission>();
                if (mission != null)
                {
                    mission.Play();
                }
            }

            Singleton<GuideProxy>.instance.Next(true);
        }
	}
	
	public void EndLevel()
	{

    }
	
	/// <summary>
	/// awardType 0 is an item: its icon and rarity come from the item table, with a quantity label
	/// only for items that are neither cloth nor beauty. awardType 1 is cast to PartAward and uses
	/// the drop-part icon and fixed background. Any other type, an unknown id or a closed panel
	/// shows nothing.
	/// </summary>
	void DoShowLevelAwards(int index, int deIndex, bool fix)
	{
		List<Award> levelAwards = fix ? m_LevelFixAwards : m_LevelRanAwards;
		
		if (index < 0 || index >= levelAwards.Count)
        {
			return;
        }
		
		MissionChallengePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionChallengePanel>(UIPath.MissionChallengePanel, false);
		if (panel == null)
        {
			return;
        }
		
		Award award = levelAwards[index];
		if (award.awardType == 0)
		{
			ItemData itemData = Singleton<ItemReader>.instance.GetItem((uint)award.itemId);
			if (itemData == null)
			{
				return;
			}
			
			ItemData item = Singleton<ItemReader>.instance.GetItem((uint)award.itemId);
			if (item == null)
			{
				return;
			}
			
			string icon = StoreProxy.GetItemIconPath(itemData);
			string rare = StoreProxy.GetItemRaritySprite((uint)award.itemId);
			string quantityStr = string.Empty;
            if (!item.isCloth && !item.isBeauty)
            {
                quantityStr = StoreProxy.GetItemQuantityString(item, (uint)award.quantity);
            }
			
			panel.SetAward(fix, index, (uint)award.itemId, icon, rare, quantityStr, true);
		}
		else if (award.awardType == 1)
		{
			PartAward partAward = (PartAward)award;
			ItemDropPartReader.TInfo item = Singleton<ItemDropPartReader>.instance.GetItem(partAward.part);
			if (item == null)
			{
				return;
			}
			
			string icon = "Icon/dropParts/" + item.icon;
			panel.SetAward(fix, index, partAward.part, icon, "droppart_bk", string.Empty, false);
		}
	
	}
	
	/// <summary>
	/// Fills one friend-ranking row. Because the list is sorted by score, positions 0 to 2 get the
	/// rank1 to rank3 badges. A record whose role is not in the friend manager, or one with no
	/// tasks, leaves its row unset.
	/// </summary>
	void ShowFriendRecord(WrapContentImpl<FriendItem> impl, int index, int deIndex)
	{
		if (index < 0 || index >= m_FriendRecords.Count)
        {
			return;
        }	
		
		string nickName = string.Empty;
		
		PlayerMissionList task = m_FriendRecords[index];
		if (task.roleid != SingletonMonoBehaviour<RoleManager>.instance.RoleId)
		{
			FriendVO info = SingletonMonoBehaviour<FriendManager>.instance.GetFriendVO(task.roleid);
			if (info == null || task.arrTask.Count == 0)
            {
				return;
            }
			
			nickName = info.NickName;		
		}
		else
		{
			if (task.arrTask.Count == 0)
			{
				return;
			}
			nickName = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Nick;
		}
		
		
		string rank = string.Empty;
		
		if (index == 0)
		{
			rank = "rank1";
		}
		else if (index == 1)
		{
			rank = "rank2";
		}
		else if (index == 2)
		{
			rank = "rank3";
		}
		
		FriendItemVo vo = new FriendItemVo();

		vo.rank = rank;
		vo.name = nickName;
		// The score shown is the first task entry's score.
		vo.score = task.arrTask[0].nTaskScore.ToString();
		
		impl.SetItem(index, vo);
		
	}
	
	/// <summary>
	/// Runs the OK callback before the panel is destroyed, then drops both callbacks so a later
	/// button press cannot run them again.
	/// </summary>
	void MissionBoxOK()
	{
		if (m_Ok != null)
        {
			m_Ok();
        }
		
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.MessageMissionBoxPanel, false, true);
		
		m_Ok = null;
		m_Cancel = null;
	}
	
	/// <summary>
	/// Public because Clear uses it as a reset. Besides closing the box, it also drops the current
	/// level selection.
	/// </summary>
	public void MissionBoxCancel()
	{
		if (m_Cancel != null)
        {
			m_Cancel();
        }
		
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.MessageMissionBoxPanel, false, true);
		
		m_Ok = null;
		m_Cancel = null;
		
		m_iCurLevel = -1;
	}
	
	/// <summary>
	/// Does nothing while any guide is running. For a call 2 auto task with FreshType 0 right after
	/// the hard-coded level 10100003 was first cleared, only the ten-draw guide check runs.
	/// Otherwise the lobby and current stage reopen unless a call 0 auto task for a FreshType 0
	/// player is about to start. The pending level then runs, followed by guides tied to the last
	/// completed task.
	/// </summary>
	public void RestoreMission()
	{
		if (Singleton<GuideProxy>.instance.curType != GuideType.TypeNull)
        { 
            return;
        }
		
		AutoAcceptTaskReader.TInfo item = Singleton<AutoAcceptTaskReader>.instance.GetItem(m_iAutoPendingLevel);
		if (item != null && item.call == 2 && SingletonMonoBehaviour<RoleManager>.instance.FreshType == 0 && m_iNewCompleteStage == 10100003)
		{
			CheckMainTaskGuide();
			return;
		}
		
		if (item == null || item.call != 0 || SingletonMonoBehaviour<RoleManager>.instance.FreshType != 0)
		{
			ShowMissionLobbyPanel();
			ShowStage(m_iCurStage);
		}
		DoAutoPendingLevel();

        if (m_iNewCompleteStage == CompositeGuide.ms_Stage)
        {
            Singleton<GuideProxy>.instance.BeginGuide(GuideType.CompositeGuide);
        }

        if (m_iNewCompleteStage == AvatarLevelUpGuide.ms_Stage)
        {
            Singleton<GuideProxy>.instance.BeginGuide(GuideType.AvatarLevelUpGuide);
        }
	}

	/// <summary>
	/// True for a held main task whose state is anything but 2; an absent task gives false.
	/// </summary>
	public bool GetTaskState(int id)
	{
		if(mainTaskDic.ContainsKey(id) && mainTaskDic[id].state != 2)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Checks main tasks first, then completed levels, and returns 0 when the id is in neither.
	/// </summary>
	public int GetMainTaskState(int id)
	{
		if(mainTaskDic.ContainsKey(id))
			return mainTaskDic[id].state;
		else if( m_CompleteTasks.ContainsKey(id))
			return m_CompleteTasks[id].state;
		else
			return 0;
	}

	public bool HasMainTask(int id)
	{
		if(mainTaskDic.ContainsKey(id))
			return true;
		else
			return false;
	}

	/// <summary>
	/// True only when the hard-coded task 20200001 is held with state 1 (prize claimable).
	/// </summary>
	public bool GetGuideTaskCreatroom()
	{
		if(mainTaskDic.ContainsKey(20200001) && mainTaskDic[20200001].state == 1)
			return true;
		else
			return false;
	}

	// 抽十连抽引导(流程引导, 引导点)
	public void CheckMainTaskGuide()
	{
        // Requires FreshType 0, the hard-coded level 10100003 completed, no running guide, and the
        // SPA_FIRST special activity open with free times left. The mission panels are closed and
        // the screen locked before the draw guide starts.
        if (SingletonMonoBehaviour<RoleManager>.instance.FreshType == 0)
        {
            if (m_CompleteTasks.ContainsKey(10100003) && Singleton<GuideProxy>.instance.curType == GuideType.TypeNull)
            {
                if (Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SPA_FIRST) && Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SPA_FIRST].freeTimes != 0 && Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SPA_FIRST].ifOpen == 1)
                {
                    SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.MissionLobbyPanel, false, true);
                    SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.MissionPanel, false, true);

                    Singleton<GuideProxy>.instance.TryLockAllScreen();
                    Singleton<GuideProxy>.instance.taskGuide(GuideType.RaffTenCion);
                }
            }
        }
	}

	/// <summary>
	/// The stage list is rescrolled and its tween played only when the lobby panel did not exist
	/// yet; an already open lobby keeps its scroll. The GotoMission1 to 3 guides resume at steps 1
	/// to 3 once the panel is ready.
	/// </summary>
	public void ShowMissionLobbyPanel()
	{
		isNeedRestorePanel = false;

		bool reposLobbyList = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionLobbyPanel>(UIPath.MissionLobbyPanel, false) == null;
		SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<MissionLobbyPanel>(UIPath.MissionLobbyPanel, (kPanel) =>
        {
			StageItem.Action_ClickStage = ClickStage;

			kPanel.m_Stages.Action_ShowItems = ShowStageItem;
			kPanel.m_StageList.ResetContent(Singleton<StageInfoReader>.instance.listStageIds.Count, reposLobbyList, false);
			
			if (reposLobbyList)
			{
				kPanel.PlayTween();
			}

            if (Singleton<GuideProxy>.instance.curType == GuideType.GotoMission1)
            {
                Singleton<GuideProxy>.instance.step = 1;
                Singleton<GuideProxy>.instance.Next(true);
            }
            else if (Singleton<GuideProxy>.instance.curType == GuideType.GotoMission2)
            {
                Singleton<GuideProxy>.instance.step = 2;
                Singleton<GuideProxy>.instance.Next(true);
            }
            else if (Singleton<GuideProxy>.instance.curType == GuideType.GotoMission3)
            {
                Singleton<GuideProxy>.instance.step = 3;
                Singleton<GuideProxy>.instance.Next(true);
            }
		});
	}

	/// <summary>
	/// Builds one row of the stage list. Missing or closed (openState 0) stages get a null item. A
	/// stage is locked if IsStageEnable fails or the role level is below needLevel. Star text is
	/// "cur/max", for example "7/12". openState 2 and 3 show "0/0". A non-empty openCondition
	/// replaces the lock text whenever the stage is locked.
	/// </summary>
	public void ShowStageItem(WrapContentImpl<StageItem> impl, int index, int deIndex)
	{
		if (index < 0 || index >= Singleton<StageInfoReader>.instance.listStageIds.Count)
        {
			return;
        }
		
		int stageId = Singleton<StageInfoReader>.instance.listStageIds[index];
		StageInfoReader.TInfo info = Singleton<StageInfoReader>.instance.GetItem(Singleton<StageInfoReader>.instance.listStageIds[index]);
		if (info == null || info.openState == 0)
		{
			impl.SetItem(index, null);
			return;
		}
		
		int curStar = 0;
		int maxStar = 0;
		GetStageStar(stageId, out curStar, out maxStar);
		
		StageItemVO vo = new StageItemVO();
		
		vo.name = info.name;
		vo.nameIndex = string.Format(Singleton<StringTableReader>.instance.GetItem("stage_index"), stageId);
		vo.locked = !IsStageEnable(stageId) || (info.needLevel > SingletonMonoBehaviour<RoleManager>.instance.RoleLevel);
		vo.icon = string.Format("Icon/mission/level_{0}", stageId);
		if (info.openState == 2)
		{
			vo.lockCondition = Singleton<StringTableReader>.instance.GetItem("YetOpen");
			vo.starValue = "0/0";
		}
        else if(info.openState == 3)
        {
            vo.starValue = "0/0";
        }
		else if (info.needLevel == 0 && stageId > 1)
		{
			// For a stage without a level requirement, the lock text names stageId - 1 as the
			// stage to pass, so this text assumes stage ids are consecutive.
			vo.lockCondition = vo.locked ? string.Format(Singleton<StringTableReader>.instance.GetItem("pass_mission"), stageId - 1) : string.Empty;		
			vo.starValue = string.Format("{0}/{1}", curStar, maxStar);
		}
		else
		{
			vo.lockCondition = vo.locked ? string.Format("Lv.{0}", info.needLevel) : string.Empty;	
			vo.starValue = string.Format("{0}/{1}", curStar, maxStar);
		}

		if (vo.locked && info.openCondition != string.Empty)
		{
			vo.lockCondition = info.openCondition;
		}
		
		vo.selected =m_LastFightStage == stageId;
		vo.stageId = stageId;
		
		impl.SetItem(index, vo);
	}
	/// <summary>
	/// Stage highlighted in the list; saved to PlayerPrefs on each stage click.
	/// </summary>
	int m_LastFightStage = 1;	
	/// <summary>
	/// Locked stages only show a message. A click ends any GotoMission guide, saves the stage,
	/// refreshes the list so the highlight moves, and opens the stage map.
	/// </summary>
	public void ClickStage(int stageId)
	{
		if (!IsStageEnable(stageId))
		{
			Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("unlock_stage"));
			return;
		}		
        
        if(Singleton<GuideProxy>.instance.curType == GuideType.GotoMission1 || Singleton<GuideProxy>.instance.curType == GuideType.GotoMission2|| Singleton<GuideProxy>.instance.curType == GuideType.GotoMission3)
        {   
            Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
        }
        m_LastFightStage = stageId;
        PlayerPrefs.SetInt("FightStage",m_LastFightStage);
		
		MissionLobbyPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionLobbyPanel>(UIPath.MissionLobbyPanel, false);
		if (panel != null)
		{
			panel.m_StageList.ResetContent(Singleton<StageInfoReader>.instance.listStageIds.Count, false, false);
		}
        ShowStage(stageId);
	}
	
	/// <summary>
	/// Looks up the stage's list index; an unknown stage opens nothing. Once the panel loads, the
	/// old stage slides out and the new one in almost at once (0.01 s and 0 s, against 0.3 s in
	/// MoveStagePage). The arrows and level states are then set, and a pending victory or defeat
	/// animation is played once.
	/// </summary>
	public void ShowStage(int iStage)
	{
		int iStageIndex = -1;
		for (int i = 0; i < Singleton<StageInfoReader>.instance.listStageIds.Count; ++i)
		{
			if (iStage == Singleton<StageInfoReader>.instance.listStageIds[i])
			{
				iStageIndex = i;
				break;
			}
		}
		if (iStageIndex == -1)
		{
			return;
		}
		
		SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.MissionPanel, (go) =>
        {
			MissionPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionPanel>(UIPath.MissionPanel, false);
			// Only slides the previous stage out when the index actually changed, so reopening the
			// same stage does not animate it away.
			if (m_iCurStageIndex != iStageIndex)
			{
				if (m_iCurStageIndex >= 0 && m_iCurStageIndex < Singleton<StageInfoReader>.instance.listStageIds.Count)
				{
					MissionReader.TInfo preStageItem = Singleton<MissionReader>.instance.GetStage(Singleton<StageInfoReader>.instance.listStageIds[m_iCurStageIndex]);
					if (preStageItem != null)
					{
						panel.MoveStageOut(preStageItem.key, -1, 0.01f);
					}
				}				
			}			
			
			if (SetCurrentStage(iStageIndex))
			{					
				panel.MoveStageIn(Singleton<StageInfoReader>.instance.listStageIds[iStageIndex], -1, 0f);
				bool enNext = false;
				if (iStageIndex + 1 < Singleton<StageInfoReader>.instance.listStageIds.Count)
				{
					int iNext = Singleton<StageInfoReader>.instance.listStageIds[iStageIndex + 1];
					enNext = IsStageEnable(iNext);
				}
				// The back arrow shows from the second stage on; the forward arrow only when the
				// next stage is already enabled.
				panel.SetQucikArrowVisiable(iStageIndex >= 1, enNext);
				RefreshLevelPanel();
			}

            Singleton<GuideProxy>.instance.Next(true);
            if (m_eNewCompleteMissionRightNow == MissionProxy.CompleteMission.Victory)
            {
                panel.PlayEntityAnimation(Util.Random(0, 100) % 2 == 0 ? "npc/npc_cat_kaixin" : "npc/npc_cat_zhuanquan");
            }
            else if (m_eNewCompleteMissionRightNow == MissionProxy.CompleteMission.Defeat)
            {
                panel.PlayEntityAnimation("npc/npc_cat_tiaopi");
            }
            m_eNewCompleteMissionRightNow = MissionProxy.CompleteMission.None;
		});
	}
	
	/// <summary>
	/// Maps the clicked position to a level id through m_ListLevelIds, which SetCurrentStage filled
	/// for this stage. Out-of-range positions are ignored.
	/// </summary>
	void ClickedLevel(int iLevelIndex)
	{
		MissionReader.TInfo stage = Singleton<MissionReader>.instance.GetStage(m_iCurStage);
		if (stage == null)
		{
			return;
		}
		
		if (iLevelIndex < 0 || iLevelIndex >= m_ListLevelIds.Count)
        {
			return;
        }
		
		int iLevel = m_ListLevelIds[iLevelIndex];
		
		ShowChallengeLevelPanel(iLevel);
        Singleton<GuideProxy>.instance.Next(true);
	}
	
	/// <summary>
	/// Guide points are recorded only for the hard-coded level 10100002, one when it is clicked and
	/// one when its receive request is sent.
	/// </summary>
	void LevelClickStagePoint(int iLevel)
	{
		if (iLevel == 10100002)
		{
            SingletonMonoBehaviour<RoleManager>.instance.SetGuidePoint(GuideStage.GS_MISSION_CLICK_1_4, true);
        }
	}
	
	void LevelReceiveStagePoint(int iLevel)
	{
		if (iLevel == 10100002)
		{
            SingletonMonoBehaviour<RoleManager>.instance.SetGuidePoint(GuideStage.GS_MISSION_RECEIVE_1_4, true);
		}
	}	
	
	/// <summary>
	/// Needs both a mission level row and a stage row. The receive flag is cleared, the click guide
	/// point is recorded even if the level is locked, and the current level and stage are set
	/// before the panel loads. Returns true as soon as loading is requested; the panel is filled
	/// later in the callback.
	/// </summary>
	public bool ShowChallengeLevelPanel(int iLevel)
	{
		MissionReader.Level levelTable = Singleton<MissionReader>.instance.GetLevel(iLevel);
		if (levelTable == null)
		{
			return false;
		}
		StageReader.TInfo levelStageeTable = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(iLevel));
		if (levelStageeTable == null)
		{
			return false;
		}

        reqing_Receive = false;
		
		LevelClickStagePoint(iLevel);
		if (!IsLevelEnable(levelTable.id))
		{
			Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("unlock_stage"));
			return false;
		}
		m_iCurLevel = levelTable.id;
		m_iCurStage = levelTable.stage;
		
		SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.MissionChallengePanel, (go) =>
		{           
			MissionChallengePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionChallengePanel>(UIPath.MissionChallengePanel, false);

			panel.m_FriendImpl.Action_ShowItems = ShowFriendRecord;
			
			int stamima = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.Stamina;

			string staminaStr = string.Format("{0}/{1}", levelStageeTable.stamina, stamima);

			int star = 0;
			int todayFinish = 0;
			if (m_CompleteTasks.ContainsKey(m_iCurLevel))
			{
				todayFinish = m_CompleteTasks[m_iCurLevel].nTodayCompletedCnt;
				star = m_CompleteTasks[m_iCurLevel].taskStar;
			}
            
            // Shows attempts left out of the daily limit. For example, a limit of 5 with 2 done
            // gives "3/5".
            string todayFinishStr = string.Format("{0}/{1}", levelStageeTable.times - todayFinish, levelStageeTable.times);
			
			
			panel.SetInfo(levelTable.name, staminaStr, todayFinishStr, levelStageeTable.stamina.ToString());

			List<string> listNpcNames = new List<string>();
			for (int i = 0; i < levelStageeTable.npcIds.Count; ++i)
			{
				NpcAttrReader.TInfo item = Singleton<NpcAttrReader>.instance.GetItem(levelStageeTable.npcIds[i]);
				if (item == null)
				{
					continue;
				}
				listNpcNames.Add(item.namex);
			}
			
			panel.SetNpcs(listNpcNames, levelStageeTable.npcIds);
			
			m_LevelFixAwards.Clear();
			m_LevelRanAwards.Clear();
			bool completed = IsLevelCompleted(iLevel);
			// After the first clear, the repeat reward list replaces the first-clear list.
			List<Award> prices = completed ? levelStageeTable.agPrices : levelStageeTable.prices;
			for (int i = 0; i < prices.Count; ++i)
			{
				Award award = prices[i];
				ItemData price = Singleton<ItemReader>.instance.GetItem((uint)award.itemId);
				if (price == null)
				{
					continue;
				}
				
				// Gender is a bit mask. For example, player gender 1 matches item gender 3 (1 & 3
				// = 1) but not item gender 2. Cloth and beauty items that pass go to the fixed
				// list. Chips are checked through the item they convert to and go to the random
				// list. Any other item is fixed.
				if (price.isCloth || price.isBeauty)
				{
					uint gender = price.Gender;
					if ((SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender & gender) != 0)
					{
						m_LevelFixAwards.Add(award);
					}
				}
                else if (price.isChip)
				{
					uint itemId =  Singleton<ItemReader>.instance.GetChipToItem((uint)award.itemId);
					ItemData itemData = Singleton<ItemReader>.instance.GetItem((uint)itemId);
					if (itemData == null)
					{
						continue;
					}
					uint genderP = itemData.Gender;
					if ((SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender & genderP) != 0)
					{
						m_LevelRanAwards.Add(award);
					}			
				}
                else
				{
					m_LevelFixAwards.Add(award);
				}
			}
			
			// Every cloth-list entry that passes the same gender filter goes to the random list,
			// whatever its item kind.
			for (int i = 0; i < levelStageeTable.clothList.Count; ++i)
            {
				Award award = levelStageeTable.clothList[i];
				ItemData price = Singleton<ItemReader>.instance.GetItem((uint)award.itemId);
				if (price == null)
				{
					continue;
				}
				
				if (price.isCloth || price.isBeauty)
				{
					uint gender = price.Gender;
					if ((SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender & gender) != 0)
					{
						m_LevelRanAwards.Add(award);
					}
				}
                else if (price.isChip)
				{
					uint itemId =  Singleton<ItemReader>.instance.GetChipToItem((uint)award.itemId);
					ItemData itemData = Singleton<ItemReader>.instance.GetItem((uint)itemId);
					if (itemData == null)
					{
						continue;
					}
					uint genderP = itemData.Gender;
					if ((SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender & genderP) != 0)
					{
						m_LevelRanAwards.Add(award);
					}			
				}
                else
				{
					m_LevelRanAwards.Add(award);
				}
            }
            // Drop parts become PartAward entries (awardType 1, quantity 1) so DoShowLevelAwards
            // can draw them beside items.
            for (int i = 0; i < levelStageeTable.DropParts.Count; ++i)
            {
                PartAward award = new PartAward();
                award.awardType = 1;
                award.part = levelStageeTable.DropParts[i];
                award.quantity = 1;
                m_LevelRanAwards.Add(award);
            }
			
			// Material prizes are appended without any gender or item check.
			m_LevelRanAwards.AddRange(levelStageeTable.matePrices);
			panel.ResetAward();
            for (int i = 0; i < m_LevelFixAwards.Count; ++i)
            {
                DoShowLevelAwards(i, 0, true);
            }
            for (int i = 0; i < m_LevelRanAwards.Count; ++i)
            {
                DoShowLevelAwards(i, 0, false);
            }
			panel.RepositionAward();
			// The friend list starts empty; Req_GetTaskRecord resizes it when friend scores
			// arrive.
			panel.m_FriendsList.ResetContent(0, true, false);
			bool completedP  = IsLevelCompleted(m_iCurLevel);
			bool itemEnough = stamima >= levelStageeTable.stamina;
			bool itemEnoughP = stamima >= (levelStageeTable.stamina * 10);
			// Both sweep buttons are configured from star < 3, where star is this level's stored
			// stars, or 0 if it was never completed.
			panel.SetMultiSweepAble(star < 3, 
					Singleton<StringTableReader>.instance.GetItem("full_star_open"));
			panel.SetSweepAble(star < 3, 
				Singleton<StringTableReader>.instance.GetItem("full_star_open"));
			SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_GetTaskRecord(m_iCurLevel));
			
            bool freshman = (SingletonMonoBehaviour<RoleManager>.instance.FreshType == 1);
            AutoAcceptTaskReader.TInfo item2 = Singleton<AutoAcceptTaskReader>.instance.GetItem(m_iCurLevel);
            bool special = item2 != null && (item2.call != 0 || item2.call != 1);
            if (freshman || !special || IsLevelCompleted(m_iCurLevel))
            {
                SingletonBehaviour<AudioManager>.instance.PlayCommonSoundEffect("voice/kiki_38", true, null);
            }
		});
		
		return true;
	}
	
	/// <summary>
	/// Asks the server for the box's contents and state. The reply, handled in Req_FullStarPrize,
	/// shows the confirm panel from which the box can be claimed.
	/// </summary>
	void ClickStarAward(int index)
	{
		MissionPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionPanel>(UIPath.MissionPanel, false);
		if (panel == null)
		{
			return;
		}

        bool enough = (index + 1) * 10 <= m_totalStar;
        bool gotted = GotFullStarPrize(m_iCurStage - 1, index);
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_FullStarPrize((int)SDO.FSBType.FST_ADVANCE_INFO, index, m_iCurStage - 1));
	}
	
	/// <summary>
	/// The target index is the current index minus the direction, clamped to the list. For example,
	/// index 2 with direction 1 gives 1, and with -1 gives 3. At index 0, direction 1 clamps back
	/// to 0 and nothing happens. A locked target shows a message and does not move.
	/// </summary>
	void MoveStagePage(int iDirection)
	{
		MissionPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionPanel>(UIPath.MissionPanel, false);
		if (panel == null)
		{
			return;
		}
		
		int iDestIndex = Mathf.Clamp(m_iCurStageIndex - iDirection, 0, Singleton<StageInfoReader>.instance.listStageIds.Count - 1);
		if (iDestIndex == m_iCurStageIndex)
		{
			return;
		}
		
		int iDestStageId = Singleton<StageInfoReader>.instance.listStageIds[iDestIndex];
		if (!IsStageEnable(iDestStageId))
		{
			Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("unlock_stage"));
			return;
		}
		
		if (m_iCurStageIndex >= 0 && m_iCurStageIndex < Singleton<StageInfoReader>.instance.listStageIds.Count)
		{
			MissionReader.TInfo preStageItem = Singleton<MissionReader>.instance.GetStage(Singleton<StageInfoReader>.instance.listStageIds[m_iCurStageIndex]);
			if (preStageItem != null)
			{
				panel.MoveStageOut(preStageItem.key, iDirection, 0.3f);
			}			
		}
		
		if (SetCurrentStage(iDestIndex))
		{			
			panel.MoveStageIn(Singleton<StageInfoReader>.instance.listStageIds[iDestIndex], iDirection, 0.3f);
			bool enNext = false;
			if (iDestIndex + 1 < Singleton<StageInfoReader>.instance.listStageIds.Count)
			{
				int iNext = Singleton<StageInfoReader>.instance.listStageIds[iDestIndex + 1];
				enNext = IsStageEnable(iNext);
			}
			panel.SetQucikArrowVisiable(iDestIndex >= 1, enNext);
			RefreshLevelPanel();
		}
	}
	
	/// <summary>
	/// Updates the index, stage id and level list together, and only when MissionReader has the
	/// stage. Otherwise it leaves all three unchanged and returns false.
	/// </summary>
	bool SetCurrentStage(int iStageIndex)
	{
		if (iStageIndex < 0 || iStageIndex >= Singleton<StageInfoReader>.instance.listStageIds.Count)
		{
			return false;
		}
		
		MissionReader.TInfo item = Singleton<MissionReader>.instance.GetStage(Singleton<StageInfoReader>.instance.listStageIds[iStageIndex]);
		if (item != null)
		{
			m_iCurStageIndex = iStageIndex;
			m_iCurStage = item.key;
			
			m_ListLevelIds.Clear();
			foreach (KeyValuePair<int, MissionReader.Level> kv in item.levels)
			{
				m_ListLevelIds.Add(kv.Key);
			}
			
			return true;
		}
		
		return false;
	}


	/// <summary>
	/// Having an entry in m_CompleteTasks is the only test; stars and daily counts are not checked.
	/// </summary>
	public bool IsLevelCompleted(int level)
	{
		if (m_CompleteTasks.ContainsKey(level))
        {
			return true;
        }
		return false;
	}

	/// <summary>
	/// A level is open if it is completed, or its preLevel is 0 or completed. Standalone mode opens
	/// every level, and a level missing from the table is closed.
	/// </summary>
	public bool IsLevelEnable(int level)
	{
        if (Const.standAlone)
        {
            return true;
        }
		
		bool ret = false;		
		if (m_CompleteTasks.ContainsKey(level))
		{
			ret = true;
		}
		else
		{
			MissionReader.Level levelTable = Singleton<MissionReader>.instance.GetLevel(level);
			if (levelTable == null)
			{
				return ret;
			}
			if (levelTable.preLevel == 0 || m_CompleteTasks.ContainsKey(levelTable.preLevel))
			{
				ret = true;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Each level is worth up to 3 stars. For example, 4 levels give max 12, and stored stars 3, 2
	/// and 5 (capped to 3) give 8. An unknown stage returns false with both values 0.
	/// </summary>
	bool GetStageStar(int stage, out int curStar, out int maxStar)
	{
		curStar = maxStar = 0;
		MissionReader.TInfo stageItem= Singleton<MissionReader>.instance.GetStage(stage);
		if (stageItem == null)
		{
			return false;
		}
		
		maxStar = 3 * stageItem.levels.Count;
		
		foreach (KeyValuePair<int, MissionReader.Level> kv in stageItem.levels)
		{	
			if (m_CompleteTasks.ContainsKey(kv.Key))
			{
				curStar += Math.Min(3, m_CompleteTasks[kv.Key].taskStar);
			}				
			MissionReader.Level levelItem = Singleton<MissionReader>.instance.GetLevel(kv.Key);
			if (levelItem == null)
			{
				continue;
			}
			
		}
		
		return true;
	}

	/// <summary>
	/// Needs the stage open and its level requirement met, plus at least one level that is
	/// completed or has its preLevel met (or none). Standalone mode enables every stage.
	/// </summary>
	public bool IsStageEnable(int stage)
	{
        if (Const.standAlone)
        {
            return true;
        }
		StageInfoReader.TInfo stageInfo = Singleton<StageInfoReader>.instance.GetItem(stage);
		if (stageInfo == null || stageInfo.openState == 0 || (stageInfo.needLevel != 0 && stageInfo.needLevel > SingletonMonoBehaviour<RoleManager>.instance.RoleLevel))
		{
			return false;
		}
		
		MissionReader.TInfo stageItem = Singleton<MissionReader>.instance.GetStage(stage);
		if (stageItem == null)
		{
			return false;
		}
		
		foreach (KeyValuePair<int, MissionReader.Level> kv in stageItem.levels)
		{			
			if (m_CompleteTasks.ContainsKey(kv.Key))
			{
				return true;
			}
				
			MissionReader.Level levelItem = Singleton<MissionReader>.instance.GetLevel(kv.Key);
			if (levelItem == null)
			{
				continue;
			}
			if (levelItem.preLevel == 0 || m_CompleteTasks.ContainsKey(levelItem.preLevel))
			{
				return true;
			}
		}	
		
		return false;
	}
	/// <summary>
	/// True only when every level of the stage is completed; a stage with no levels also counts as
	/// clear.
	/// </summary>
	bool IsStageClear(int stage)
	{
        if (Const.standAlone)
        {
            return true;
        }
		MissionReader.TInfo stageItem = Singleton<MissionReader>.instance.GetStage(stage);
		if (stageItem == null)
		{
			return false;
		}
		
		foreach (KeyValuePair<int, MissionReader.Level> kv in stageItem.levels)
		{			
			if (!m_CompleteTasks.ContainsKey(kv.Key))
			{
				return false;
			}
		}	
		
		return true;
	}

	/// <summary>
	/// Redraws the current stage's level buttons. An enabled level with 0 stars is "doing"; other
	/// enabled levels are "pass" and disabled ones "unlock". The last "doing" level in enumeration
	/// order sets the character position, and -1 when there is none. The star boxes are then
	/// refreshed.
	/// </summary>
	void RefreshLevelPanel()
	{
		MissionPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionPanel>(UIPath.MissionPanel, false);
		if (panel == null)
		{
			return;
		}
		
		MissionReader.TInfo item = Singleton<MissionReader>.instance.GetStage(m_iCurStage);
		if (item == null)
		{
			return;
		}
		
		panel.ResetLevels(m_iCurStage);		
		int showPosIndex = -1;		
		int index = 0;
		foreach (KeyValuePair<int, MissionReader.Level> kv in item.levels)
		{
			bool enable = IsLevelEnable(kv.Key);
			int itemState = 0;
			if (m_CompleteTasks.ContainsKey(kv.Key))
			{
				TaskInfo complete = m_CompleteTasks[kv.Key];
				itemState = Math.Min(3, complete.taskStar);
			}
			
			string sState = string.Empty;
			
			if (enable && itemState <= 0)
			{
				showPosIndex = index;
				sState = "doing";
			}
			else
			{
				sState = enable ? "pass" : "unlock";
			}
			
			panel.SetLevelState(m_iCurStage, index, itemState, enable, sState, kv.Key.ToString());
			++index;
		}


		panel.ShowEntityPosition(showPosIndex);
		
		RefreshStageAward();
	}
	
	/// <summary>
	/// Recounts the stage's capped stars. The bar fills against 30, so 18 stars give 0.6. Box i is
	/// claimable when (i + 1) * 10 stars are reached and it is not yet claimed. Box states come
	/// from m_StageAwards, which the full-star reply fills.
	/// </summary>
	void RefreshStageAward()
	{
		MissionPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionPanel>(UIPath.MissionPanel, false);
		if (panel == null)
		{
			return;
		}
		
		MissionReader.TInfo item = Singleton<MissionReader>.instance.GetStage(m_iCurStage);
		if (item == null)
		{
			return;
		}
		
		m_totalStar = 0;
		foreach (KeyValuePair<int, MissionReader.Level> kv in item.levels)
		{
			if (m_CompleteTasks.ContainsKey(kv.Key))
			{
				TaskInfo complete = m_CompleteTasks[kv.Key];
				int star = Math.Min(3, complete.taskStar);
				m_totalStar += star;
			}
		}
		
		panel.SetTotalStar(m_totalStar.ToString());
		panel.SetStarBar(m_totalStar / 30.0f);

		//获取完美奖励的情况
		for (int i = 0; i < 3; ++i)
		{
            bool enough = (i + 1) * 10 <= m_totalStar;
            bool gotted = GotFullStarPrize(m_iCurStage - 1, i);
			panel.SetTeasureInfo(i, enough && !gotted, gotted);
		}
	}


    /// <summary>
    /// Any chapter or box index outside the loaded data counts as not claimed. Callers pass stage
    /// id minus 1 as the chapter.
    /// </summary>
    bool GotFullStarPrize(int stage, int box)
    {
        if (stage < 0 || stage >= m_StageAwards.Count)
        {
            return false;
        }

        if (box < 0 || box >= m_StageAwards[stage].arrBoxState.Count)
        {
            return false;
        }

        return m_StageAwards[stage].arrBoxState[box] == (int)FSBState.FST_IF_GETTED;
    }

	/// <summary>
	/// Returns the position of the level within the stage's enumeration order, matching Level.id,
	/// or -1 when the stage or level is not found.
	/// </summary>
	public int GetLevelIndex(int iStage, int iLevel)
	{
		MissionReader.TInfo stage = Singleton<MissionReader>.instance.GetStage(iStage);
		if (stage == null)
		{
			return -1;
		}
		
		int index = 0;
		foreach (KeyValuePair<int, MissionReader.Level> kv in stage.levels)
		{
			if (iLevel == kv.Value.id)
			{
				return index;
			}
			index++;
		}
		return -1;
	}
	
	/// <summary>
	/// A level missing from the table shows an error box only in debug builds; release builds show
	/// nothing.
	/// </summary>
	public void ShowMissionAcceptBox(int stageId, int levelId, Action ok = null, Action cancel = null)
	{
		MissionReader.Level item = Singleton<MissionReader>.instance.GetLevel(levelId);
		if (item == null)
		{
            if (Debug.isDebugBuild)
            {
                ShowMissionAcceptBox("error stageId = " + stageId.ToString(), "error levelId = " + levelId.ToString(), ok, cancel);
            }
		}
		else
		{
			ShowMissionAcceptBox(item.name, item.desc, ok, cancel);
		}
	}
	
	/// <summary>
	/// The callbacks are stored only once the panel has loaded. A null cancel greys out the cancel
	/// button, and its handler then just closes the box.
	/// </summary>
	public void ShowMissionAcceptBox(string title, string target, Action ok = null, Action cancel = null)
	{	
		SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.MessageMissionBoxPanel, (go) =>
        {
			MessageMissionBoxPanel messageBox = SingletonBehaviour<UIManager>.instance.GetPanelComp<MessageMissionBoxPanel>(UIPath.MessageMissionBoxPanel, false);
			messageBox.SetMission(title, target);
			messageBox.SetCancelGray(cancel == null);
			m_Ok = ok;
			m_Cancel = cancel;
		});
	}
	#region packet request and response
	/// <summary>
	/// Coroutine for startup. After a transport success it handles the reply, then polls every 0.1
	/// s while a receive request started by the auto-accept check is in flight. It then yields 1. A
	/// transport error yields 0, while a server error code still yields 1.
	/// </summary>
	public IEnumerator Req_GetCompleteTask()
	{
        WaitForResp<TSKGetCompleteTaskReq, TSKGetCompleteTaskResp> net = new WaitForResp<TSKGetCompleteTaskReq, TSKGetCompleteTaskResp>(
            new TSKGetCompleteTaskReq() { nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId });        
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
        {
            Resp_GetCompleteTask(net.resp);
			
            while (reqing_Receive)
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return 1;
        }
        else
            yield return 0;
	}
	
	/// <summary>
	/// The same list feeds both the completion table (entries with non-zero state) and the task
	/// dictionaries (states 0 and 1). Passing false skips nothing in the shown CheckAutoAccept.
	/// </summary>
	void Resp_GetCompleteTask(object resp_)
	{
		TSKGetCompleteTaskResp resp = (TSKGetCompleteTaskResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_GetCompleteTask Success!!!");
            RefreshCompleteTasks(resp.arrTaskList, false);
			ParseTask(resp.arrTaskList);
		}
		else
		{
			Singleton<MessageBoxManager>.instance.ShowMessageBox(SingletonBehaviour<NetworkManager>.instance.GetErrorMessage(resp.nErrorCode));
		}
	}

	/// <summary>
	/// Replaces the reset cost table in full; a transport error keeps the old table and yields 0.
	/// </summary>
	public IEnumerator Req_GetResetTaskUse()
	{
        WaitForResp<TSKGetResetTaskUseReq, TSKGetResetTaskUseResp> net = new WaitForResp<TSKGetResetTaskUseReq, TSKGetResetTaskUseResp>(new TSKGetResetTaskUseReq()
            { nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId });
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
        {
            m_ResetUses.Clear();
            m_ResetUses.AddRange(net.resp.nResteUse);
            yield return 1;
        }
        else
            yield return 0;
	}
	
	/// <summary>
	/// On success the daily count is zeroed and one more reset recorded, but only for levels
	/// already in m_CompleteTasks. The challenge panel is re-filled only if it is still open on
	/// this level.
	/// </summary>
	public IEnumerator Req_ResetTaskCompleteCnt(int iLevel)
	{
        WaitForResp<TSKResetTaskCompleteCntReq, TSKResetTaskCompleteCntResp> net = new WaitForResp<TSKResetTaskCompleteCntReq, TSKResetTaskCompleteCntResp>(new TSKResetTaskCompleteCntReq()
		{ 
			nTaskID = iLevel ,
			nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId
        });
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null && net.resp.nErrorCode == 0)
        {
            if (m_CompleteTasks.ContainsKey(iLevel))
            {
                m_CompleteTasks[iLevel].nTodayCompletedCnt= 0;
                m_CompleteTasks[iLevel].nTodayResetCnt++;
            }

            if (iLevel == m_iCurLevel && SingletonBehaviour<UIManager>.instance.IsPanelActive(UIPath.MissionChallengePanel))
            {
                ShowChallengeLevelPanel(m_iCurLevel);
            }
        }
	}
	
	/// <summary>
	/// Upserts state 0 and 1 tasks into mainTaskDic (TYPE_SINGLE) or achieveDic (TYPE_PASS) and
	/// skips other types. Returns true if any entry was stored. It then calls the daily panel
	/// handler with false whenever main task 20100000 is not held, even if the list was empty.
	/// </summary>
	bool ParseTask(List<TaskInfo> info)
	{
		bool updated = false;
		foreach (TaskInfo i in info)
		{
            if(i.state != 0 && i.state !=1)
                continue;
            
			if (i.taskType == TaskType.TYPE_SINGLE)
			{
				if (mainTaskDic.ContainsKey(i.taskID))
					mainTaskDic[i.taskID] = i;
				else
					mainTaskDic.Add(i.taskID, i);
				
				updated = true;
                continue;
			}
			
			if (i.taskType == TaskType.TYPE_PASS)
			{
				if (achieveDic.ContainsKey(i.taskID))
					achieveDic[i.taskID] = i;
				else
					achieveDic.Add(i.taskID, i);
				
				updated = true;
			}			
		}
        if (!mainTaskDic.ContainsKey(20100000) && AddHandPanel.showDailyPanelCompleteHandler != null)
        {
            AddHandPanel.showDailyPanelCompleteHandler(false);
        }
		return updated;
	}

	/// <summary>
	/// Redraws the stage list in place without rescrolling, for example after a completion unlocks
	/// a stage.
	/// </summary>
	public void ResetMissionLobby()
	{
		MissionLobbyPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionLobbyPanel>(UIPath.MissionLobbyPanel, false);
		if (panel != null)
		{
			panel.m_StageList.ResetContent(Singleton<StageInfoReader>.instance.listStageIds.Count, false, false);
		}
	}

	/// <summary>
	/// Handles the server's completion notice for a win (MissionResult 0) or a loss. It updates the
	/// completion table and analytics, picks the next auto task, redraws the stage map, and then
	/// files the result by task type: main tasks queue the result panel and animation, while single
	/// and pass tasks become claimable entries.
	/// </summary>
	void Noti_CompleteTask(object noti_)
	{
        TSKCompleteTaskNoti noti = (TSKCompleteTaskNoti)noti_;
        if (m_iCurLevel == noti.nTaskID)
        {
            m_iCurLevel = -1;
        }
        bool bNewBox = false;
        bool bSuccess = false;
        bool bFailed = false;
        TaskInfo prev = null;
        // For a known level, a win raises stars only upward and adds one to today's count; a loss
        // leaves the entry unchanged.
        if(m_CompleteTasks.TryGetValue(noti.nTaskID, out prev))
        {
            if (noti.MissionResult == 0)
            {
                if (noti.nTaskStar > m_CompleteTasks[noti.nTaskID].taskStar)
                    m_CompleteTasks[noti.nTaskID].taskStar = noti.nTaskStar;
                ++m_CompleteTasks[noti.nTaskID].nTodayCompletedCnt;
            }
        }
        else
        {
            // An unknown level is added to the completion table only on a win. On a loss, prev
            // stays a detached record used only for the type handling below.
            prev = new TaskInfo();
            prev.taskStar = noti.nTaskStar;
            prev.taskID = noti.nTaskID;
            prev.taskGate = noti.nTaskGate;
            
            if (noti.MissionResult == 0)
            {
                prev.nTodayCompletedCnt = 1;
			    
                m_CompleteTasks.Add(noti.nTaskID, prev);
                if (Singleton<MissionReader>.instance.GetLevel(prev.taskID) == null)
                {
                    DebugerLog.LogError(prev.taskID.ToString());
                    // Leaving here skips analytics, pending-level cleanup and the panel refresh
                    // for this notice, although the level is already stored.
                    return;
                }
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("finish_mission") + ":" + Singleton<MissionReader>.instance.GetLevel(prev.taskID).desc);
                Singleton<NoticProxy>.instance.NoticUnLockChange("task", prev.taskID, true);
                Singleton<NoticProxy>.instance.NoticUnLockChange("guild", prev.taskID, true);
                if(Singleton<NoticProxy>.instance.NoticUnLock_TaskAndLevel(prev.taskID, 0))
                {
                    ResetMissionLobby();
                }
                bNewBox = true;
            }
        }
		
        if (noti.MissionResult == 0)
        {
            bSuccess = true;
        }
		else
        {
            bFailed = true;
        }

        if (bSuccess)
        {
            TalkingDataAngent.OnMissionCompleted(noti.nTaskID.ToString());
        }
		else
        {
            TalkingDataAngent.OnMissionFailed(noti.nTaskID.ToString(), string.Empty);
        }

		// Only a notice for the pending level frees the auto-accept slot. CheckAutoAccept then
		// looks for the next one, and the hint is shown when none qualify.
		if (m_iAutoPendingLevel == noti.nTaskID)
		{
			m_iPendingStage = -1;
			m_iAutoPendingLevel = -1;
		}
		MissionReader.Level missionItem = Singleton<MissionReader>.instance.GetLevel(noti.nTaskID);
		if (missionItem != null)
		{
            if (CheckAutoAccept() == -1)
            {
                Singleton<HintProxy>.instance.TriggerShow(0.5f);
            }
		}
		
		// Runs before the missionItem check, so the stage map is redrawn even for ids the level
		// table lacks.
		RefreshLevelPanel();
		
		
		if (missionItem == null)
        {
			return;
        }
		
		// When prev came from m_CompleteTasks, this updates the stored entry itself.
		prev.taskType = (TaskType)missionItem.type;
		prev.state = (int)TaskInfoState.CanGetPrize;
		
		// Separate copy used when the notice has to add a new entry to mainTaskDic or achieveDic.
		TaskInfo tBoxInfo = new TaskInfo();
		tBoxInfo.taskStar = noti.nTaskStar;
		tBoxInfo.taskID = noti.nTaskID;
		tBoxInfo.taskGate = noti.nTaskGate;
		tBoxInfo.state = (int)TaskInfoState.CanGetPrize;
		
        if (prev.taskType == TaskType.TYPE_MAIN)
		{
            if (bNewBox)
            {
                m_iNewCompleteStage = noti.nTaskID;
            }

            if (bSuccess)
            {
                m_eNewCompleteMissionRightNow = MissionProxy.CompleteMission.Victory;
            }
            else if (bFailed)
            {
                m_eNewCompleteMissionRightNow = MissionProxy.CompleteMission.Defeat;
            }

            // For every missionType except 65285 the result is handed to the style proxy and,
            // unless the stage rule below excludes it, to the player list panel. Missions of that
            // type only have their result saved in PlayerListProxy.
            if (missionItem.missionType != 65285)
            {
                StageReader.TInfo itemS = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(noti.nTaskID));

                Singleton<AvatarStyleProxy>.instance.SetMissionInfo(noti.nTaskStar, noti.MissionResult, noti.arrPrizeList, noti.nActionScore);

                // The hard-coded level 10100003 and stages with typex 2 skip the player list
                // panel.
                if (noti.nTaskID != 10100003 && itemS != null && itemS.typex != 2)
                {
                    SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.PlayerListPanel, (go) =>
                    {
                        PlayerListPanel playerListPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PlayerListPanel>(UIPath.PlayerListPanel, false);
                        playerListPanel.SetGift(noti.nTaskID, noti.nTaskStar, noti.MissionResult, noti.arrPrizeList, noti.nActionScore);
                    });
                }
            }
            else
            {
                Singleton<PlayerListProxy>.instance.SaveTaskGiftInfo(noti.nTaskID, noti.nTaskStar, noti.MissionResult, noti.arrPrizeList, noti.nActionScore);
            }
		}
		
		else if (prev.taskType == TaskType.TYPE_SINGLE)
		{
			if (mainTaskDic.ContainsKey(noti.nTaskID))
			{
				TaskInfo oldTaskInfo = mainTaskDic[noti.nTaskID];
				oldTaskInfo.state = (int)TaskInfoState.CanGetPrize;
			}
			else
			{
				mainTaskDic.Add(noti.nTaskID, tBoxInfo);
			}
		}
		
		else if (prev.taskType == TaskType.TYPE_PASS)
		{
			if(achieveDic.ContainsKey(noti.nTaskID))
				achieveDic[noti.nTaskID].state = (int)TaskInfoState.CanGetPrize;
			else
				achieveDic.Add(noti.nTaskID, tBoxInfo);		
		} 
		
		// Applies the task list sent with the notice, then tells listeners unconditionally.
		ParseTask(noti.arrTaskList);
		
		if (Action_TaskChange != null)
		{
			Action_TaskChange();
		}
	}
	
	/// <summary>
	/// The flag is set before the first yield, so callers see it at once. It is cleared after the
	/// reply whether or not the request failed.
	/// </summary>
	public IEnumerator Req_ReceiveTask(int taskId)
	{
        WaitForResp<TSKReceiveTaskReq, TSKReceiveTaskResp> net = new WaitForResp<TSKReceiveTaskReq, TSKReceiveTaskResp>(new TSKReceiveTaskReq() { nTaskID = taskId }, true);        
		reqing_Receive = true;
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
        {
            Resp_ReceiveTask(net.resp, taskId);
        }

		reqing_Receive = false;
	}
	
    
    /// <summary>
    /// Starts the level once a pre-dialog moves on, skipping the receive request.
    /// </summary>
    void PreDialogNext(int taskId)
	{
		BeginLevel(taskId);
	}
	
	/// <summary>
	/// A successful receive starts the level only after the player's guide point has reached
	/// GS_NEW_ONGIFT_EXPERENCE; before that, success only logs. An error code shows the server's
	/// message.
	/// </summary>
	void Resp_ReceiveTask(object resp_, int taskId)
	{
		TSKReceiveTaskResp resp = (TSKReceiveTaskResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_ReceiveTask Success!!!");
			if (GotExperienceMall())
			{
				BeginLevel(taskId);
			}
		}
		else
		{
			Singleton<MessageBoxManager>.instance.ShowMessageBox(SingletonBehaviour<NetworkManager>.instance.GetErrorMessage(resp.nErrorCode));
		}
	}
    
	/// <summary>
	/// Fire-and-forget: a param of 0 leaves nActionScore at its default, and the reply is only
	/// logged in Resp_PlayerAction.
	/// </summary>
	public void sendTaskAction(PlayerActionDef type, int param = 0)
	{
		if (!checkPlayerAction(type))
        {
            return;
        }
        if (SingletonBehaviour<NetworkManager>.instance == null)
        {
            return;
        }
		TSKPlayerActionReq req = new TSKPlayerActionReq();
		req.actionType = type;
		if (param != 0)
        {
            req.nActionScore = param;
        }
		SingletonBehaviour<NetworkManager>.instance.sendOneMsg(req);
	}
	
	bool checkPlayerAction(PlayerActionDef type)
	{
		return true;
	}

	void Resp_PlayerAction(object resp_)
	{
		TSKPlayerActionResp resp = (TSKPlayerActionResp)resp_; 
		if (resp.nErrorCode != (int)0)
        {
            DebugerLog.Log("TSKPlayerActionResp errorCode:" + resp.nErrorCode);
        }
	}
	
	/// <summary>
	/// On success shows the prizes, removes the task from both dictionaries, and applies the
	/// attached task list. Listeners are told only if something changed. Error replies are ignored.
	/// </summary>
	void Resp_GetPrize(object resp_)
	{
		DebugerLog.Log("Resp_GetPrize");
		TSKGetPrizeResp resp = (TSKGetPrizeResp)resp_;
		if (resp.nErrorCode == 0)
		{
			SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardView(resp.arrPrizeList, 1f));
			bool changed = false;
			if(mainTaskDic.ContainsKey(resp.nTaskID))
            {
                mainTaskDic.Remove(resp.nTaskID);
                changed = true;
            }
			if(achieveDic.ContainsKey(resp.nTaskID))
            {
                achieveDic.Remove(resp.nTaskID);
                changed = true;
            }
			
			bool updated = ParseTask(resp.arrTaskList);
			if (updated || changed)
			{
				if (Action_TaskChange != null)
				{
					Action_TaskChange.Invoke();
				}
			}
		}		
	}
	
	/// <summary>
	/// Orders records by first-task score, highest first. A null record, or one with no tasks,
	/// compares equal to anything, so it keeps no fixed place.
	/// </summary>
	int Sort_MissionRecord(PlayerMissionList a, PlayerMissionList b)
	{
		if (a == null || b == null)
			return 0;
		
		if (a.arrTask.Count == 0 || b.arrTask.Count == 0)
		{
			return 0;
		}
		
		if (a.arrTask[0].nTaskScore != b.arrTask[0].nTaskScore)
		{
			return a.arrTask[0].nTaskScore > b.arrTask[0].nTaskScore ? -1 : 1;
		}

		return 0;
	}
	
	/// <summary>
	/// Sends each friend id once. On reply, the records are replaced, sorted by score, and the open
	/// challenge panel's list is resized to match. The self-record branch in ShowFriendRecord
	/// covers replies that include the player.
	/// </summary>
	public IEnumerator Req_GetTaskRecord(int level)
	{
		TSKGetTaskRecordReq req = new TSKGetTaskRecordReq();
		req.nTaskID = level;
		
		FriendVO[] friendList = SingletonMonoBehaviour<FriendManager>.instance.GetAllFriends();
		foreach (FriendVO vo in friendList)
		{
			if (!req.arrRoleID.Contains(vo.RoleId))
			{
				req.arrRoleID.Add(vo.RoleId);
			}
		}
		
        var net = new WaitForResp<TSKGetTaskRecordReq, TSKGetTaskRecordResp>(req);
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
        {
            m_FriendRecords.Clear();
            m_FriendRecords.AddRange(net.resp.palyerTaskList);
            m_FriendRecords.Sort(Sort_MissionRecord);
            MissionChallengePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MissionChallengePanel>(UIPath.MissionChallengePanel, false);
            if (panel != null)
            {
                panel.m_FriendsList.ResetContent(m_FriendRecords.Count, true, false);
            }
        }
	}
	#endregion
	#region skip
	/// <summary>
	/// Shows the skip panel and gives it the description and the action to run on skip.
	/// </summary>
	public void ShowSkipPanel(string desc, Action skip)
	{
		SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.MissionSkipPanel, (go) =>
        {
			MissionSkipPanel skipPanel = go.GetComponent<MissionSkipPanel>();
			if (skipPanel != null)
			{
				skipPanel.SetSkipAction(desc, skip);
			}
		});
	}
	
	public void HideSkipPanel()
	{
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.MissionSkipPanel, false, true);
	}
	#endregion
	
	public void ShowNewProcess()
	{
		SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.NewProcess, (go) =>
        {
			NewProcess panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<NewProcess>(UIPath.NewProcess, false);
			string desc = string.Format(Singleton<StringTableReader>.instance.GetItem("Newprocess"), SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Nick);
			panel.SetDesc(desc);
		});
	}
	
	/// <summary>
	/// Switches to the world map before recording the choice. New and experienced players each get
	/// their own data flag and guide point, and other types only change state.
	/// </summary>
	public void NewProcSelect(NewProcType type)
	{
        SingletonBehaviour<GameManager>.instance.SetState(GameState.WorldMap);

		switch (type)
		{
		case NewProcType.newHand:
            SingletonMonoBehaviour<RoleManager>.instance.AddDataFlag(GameDataFlag.GDF_NEW_POCESS_1, false);
            SingletonMonoBehaviour<RoleManager>.instance.SetGuidePoint(GuideStage.GS_NEW_PROCESS_1, true);
            break;
		case NewProcType.oldHand:
            SingletonMonoBehaviour<RoleManager>.instance.AddDataFlag(GameDataFlag.GDF_NEW_POCESS_2, false);
            SingletonMonoBehaviour<RoleManager>.instance.SetGuidePoint(GuideStage.GS_NEW_PROCESS_2, true);
            break;
		default:
			break;
		}
	}

	/// <summary>
	/// Compares guide points by their integer values, so any point at or beyond
	/// GS_NEW_ONGIFT_EXPERENCE counts.
	/// </summary>
	public bool GotExperienceMall()
	{
		return (int)SingletonMonoBehaviour<RoleManager>.instance.guidePoint >= (int)GuideStage.GS_NEW_ONGIFT_EXPERENCE;
	}


	/// <summary>
	/// Runs only while the guide point is at or below GS_NEW_ONGIFT_EXPERENCE. FreshType 0 players
	/// return to missions, and FreshType 1 players get dialog 2006, whose OK handler is Ok_2006.
	/// </summary>
	public void End_ExperienceAvatar()
	{
        if ((int)SingletonMonoBehaviour<RoleManager>.instance.guidePoint > (int)GuideStage.GS_NEW_ONGIFT_EXPERENCE)
		{
			return;
		}
        if (SingletonMonoBehaviour<RoleManager>.instance.FreshType == 0)
        {
			RestoreMission();
		}
		else if (SingletonMonoBehaviour<RoleManager>.instance.FreshType == 1)
		{
            SingletonMonoBehaviour<DialogMananger>.instance.CreateDialog(2006, Ok_2006, null, true, false);
            SingletonMonoBehaviour<DialogMananger>.instance.Play(2006, null);
		}
	}

	/// <summary>
	/// Closes dialog 2006, moves the guide point to GS_NEW_PLAYER_MENU_9 and shows the next hint.
	/// </summary>
	void Ok_2006()
	{
        Singleton<MissionProxy>.instance.TriggerNewProcessPoint(true);
        SingletonMonoBehaviour<DialogMananger>.instance.DestroyDialog(2006);
        SingletonMonoBehaviour<RoleManager>.instance.SetGuidePoint(GuideStage.GS_NEW_PLAYER_MENU_9, true);
        Singleton<HintProxy>.instance.ShowNext(true);
	}
	
	void NoticLevelChange() {
	}
	
	/// <summary>
	/// Any guide start removes the superior guide panel so two guides do not overlap.
	/// </summary>
	void GuideBegin(GuideType eType)
	{
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.SuperiorGuidePanel, false, true);       
	}
	void GuideOver()
	{
	}
    public void TriggerNewProcessPoint(bool beginEffect)
    {
    }

    /// <summary>
    /// One request handles three modes. FST_SHOW_INFO replaces all box states. FST_ADVANCE_INFO
    /// opens the confirm panel, but only if the player is still on that chapter's stage. Any other
    /// type is treated as a claim: the box is marked claimed, the stars are redrawn if it is the
    /// current stage, and the prizes shown. Yields 1 on transport success and 0 on error.
    /// </summary>
    public IEnumerator Req_FullStarPrize(int type, int box, int chapter)
    {
        WaitForResp<TSKFullStarPrizeReq, TSKFullStarPrizeResp> net = new WaitForResp<TSKFullStarPrizeReq, TSKFullStarPrizeResp>(new TSKFullStarPrizeReq() { nType = type, nBox = box, nChapter = chapter });
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
        {
            if (type == (int)FSBType.FST_SHOW_INFO)
            {
                m_StageAwards = net.resp.arrChapterBox;
            }
            else if (type == (int)FSBType.FST_ADVANCE_INFO)
            {
                if (chapter + 1 == m_iCurStage)
                {
                    // The threshold is (box + 1) * 10 stars, so box 1 needs 20. The confirm button
                    // is active only when that is met and the box is unclaimed.
                    bool canGet = (box + 1) * 10 <= m_totalStar;
                    bool gotted = GotFullStarPrize(m_iCurStage - 1, box);

                    ConfirmGift INFO;
                    INFO = new ConfirmGift();
                    INFO.ttl = Singleton<StringTableReader>.instance.GetItem("n_star_award", (box + 1) * 10);
                    INFO.desc = gotted ? Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_6") : string.Empty;
                    INFO.ID = 0;
                    INFO.state = canGet && !gotted ? ActivityState.AA_READY : ActivityState.AS_WAITTING;
                    INFO.num = (box + 1) * 10;
                    INFO.type = 2;
                    INFO.list = net.resp.arrPrizeList;
                    INFO.CallBack = () =>
                    {
                        // Confirming sends FST_GET_BOX for the same box, which lands in the claim
                        // branch below.
                        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_FullStarPrize((int)SDO.FSBType.FST_GET_BOX, box, m_iCurStage - 1));
                    };
                    Singleton<DailyActiveProxy>.instance.showConfirmPanel(INFO);
                }
            }
            else
            {
                if (chapter >= 0 && chapter < m_StageAwards.Count
                    && box >= 0 && box < m_StageAwards[chapter].arrBoxState.Count)
                {
                    m_StageAwards[chapter].arrBoxState[box] = (int)FSBState.FST_IF_GETTED;
                }

                if (chapter + 1 == m_iCurStage)
                {
                    RefreshStageAward();
                }
                
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardView(Singleton<ActProxy>.instance.GetPrizeCount(net.resp.arrPrizeList), 0f));
            }
            yield return 1;
        }
        else
            yield return 0;
    }
	
	/// <summary>
	/// Shows the mission rules text when the lobby's job button is pressed.
	/// </summary>
	void ActionJob()
	{
		Singleton<SystemProxy>.instance.ShowCommonRule("Mission_Job_Desc");
	}
}
