/*
 * Keeps the client-side record of a role's achievements and drives the achievement panel, prize
 * box and completion hints. The constructor groups every table entry by category and subscribes to
 * the server notification and the UI callbacks. AchievementInfoReq then loads one role's progress
 * into currentAchiData, keyed by type and the next level still to reach, and derives the
 * per-category lists from it. Notifications that arrive before that first response are queued,
 * then replayed once it lands. Prize claims report back to the server and refresh the box, the
 * list and the red points. Box views read from the same dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SDO;

public class AchievementProxy:Singleton<AchievementProxy> {

	/// <summary>
	/// Category to the current key of each type, rebuilt from currentAchiData by
	/// addAchievementCagetory; the panel reads it through m_achiSum.
	/// </summary>
	private Dictionary<AchievementType, List<TAchieID>> currentAchi = new Dictionary<AchievementType, List<TAchieID>>();
	/// <summary>
	/// One entry per tracked target, keyed by type and the next level still to reach (or the max
	/// level once done), holding server progress and claimed prize level.
	/// </summary>
	private Dictionary<TAchieID, TachieMsg> currentAchiData = new Dictionary<TAchieID, TachieMsg>();
	private List<TAchieID> achiArr = new List<TAchieID>();          //成就小红点的集合
	private long m_currentRoleID;
	private bool m_isSelfAchieve = true;			//是否为自己的成就
	/// <summary>
	/// Every table entry grouped by category, filled once in the constructor and never cleared, so
	/// the panel can show levels the role has no data for.
	/// </summary>
	private Dictionary<AchievementType, List<TAchieID>> AllCurrentAchi = new Dictionary<AchievementType, List<TAchieID>>();
	/// <summary>
	/// Stays false until the first successful info response, and until then Noti_AchievementInfo
	/// queues into m_pendingNotis instead of applying.
	/// </summary>
	private bool m_isResp;
	public Dictionary<TAchieID, TachieMsg> achi;
	/// <summary>
	/// Prize level and progress of the box last opened through setAchieveModel;
	/// setChangeAchieveModel pages relative to these.
	/// </summary>
	private long currentBoxLv;
	private long currentBoxPro;
	private int currentRedPointID;
	private List<ACSAchievementInfoNoti> m_pendingNotis = new List<ACSAchievementInfoNoti>();


	/// <summary>
	/// Achievements already raised as completion hints, matched by type and level, so
	/// AchieveLevelUP does not raise the same one twice; removeTachieve drops an entry once its
	/// prize is claimed.
	/// </summary>
	public List<TAchieID> existList = new List<TAchieID>();        //成就检查队列
	public List<TAchieID> m_achiArr
    {
        get
        {
            return achiArr;
        }
    }
    public Dictionary<TAchieID, TachieMsg> m_achiData
    {
        get
        {
            return currentAchiData;
        }
    }
    /// <summary>
    /// Rebuilds the stored key from the type's current level, so the caller's id level does not
    /// matter. The indexer throws KeyNotFoundException when no entry of that type exists, because
    /// GetLevel then yields 0.
    /// </summary>
    public void SetAchiData(TAchieID id,long prizeLV)
    {
        TAchieID m_id = new TAchieID(id.m_type, GetLevel(id.m_type));
        currentAchiData[m_id].prizelv = prizeLV;
    }
    public Dictionary<AchievementType, List<TAchieID>> m_achiSum
    {
        get
        {
            return currentAchi;
        }
    }
    /// <summary>
    /// Returns the level of the first stored key with this type, or 0 when the type is not tracked;
    /// callers compare against it to detect a level change.
    /// </summary>
    public int GetLevel(int type)
    {
        foreach(KeyValuePair<TAchieID, TachieMsg> kvp in currentAchiData)
        {
            if (kvp.Key.m_type == type)
                return kvp.Key.m_level;
        }
        return 0;
    }
	/// <summary>
	/// The event hooks are registered here, so they are set up once when the singleton is first
	/// built.
	/// </summary>
	public AchievementProxy()
	{
		RegisterEvent();
		GetAllAchie();
	}

	private void GetAllAchie()
	{
		foreach(KeyValuePair<AchievementTable.TKey,AchievementTable.TInfo> kvp in Singleton<AchievementTable>.instance.datas)
		{
			TAchieID m_id = new TAchieID(kvp.Key.type, kvp.Key.level);
			int m_tag = Singleton<AchievementTable>.instance.getTag(kvp.Key.type, kvp.Key.level);
			// A tag of -1 leaves the entry out of every category.
			if (m_tag == -1)
			{
				continue;
			}
			if (!AllCurrentAchi.ContainsKey((AchievementType)m_tag))
            {
                AllCurrentAchi[(AchievementType)m_tag] = new List<TAchieID>();
            }
            AllCurrentAchi[(AchievementType)m_tag].Add(m_id);

		}
	}


    public void RegisterEvent()
    {
        NetworkManager.instance.Register((UInt16)MSGID_ACTIVITYSERVER.MSGID_ACTIVITYSERVER_ACS_ACHIEVEMENT_INFO_NOTI, Noti_AchievementInfo);
        AchievementPanel.Action_achievement += handleAchievementBtn;
        AchievementBox.Action_GetPrize = handleGetPrize;
        AchievementBox.Action_ChangeBox = handleChangeBox;
        AchievementBox.Action_CloseBtn = handleCloseBtn;
        AchievementItem.Action_selectAchieveItem = handleAchieveItemBtn;
        AchieveFinsh.Action_FinshGetPrize = handleFinshPrize;
        AchieveFinsh.Action_Share = handleShare;
    }
    /// <summary>
    /// The asset request is started only after the panel exists, because AchievementRoleAssetReq
    /// writes into the open panel and does nothing if it is missing.
    /// </summary>
    public void showAchievementPanel()
    {
        UIManager.instance.AddPanelStartAsync<AchievementPanel>(UIPath.AchievementPanel, (panel) =>
        {
            if (panel == null)
            {
                return;
            }
            CoroutineProvider.instance.StartCoroutine(AchievementRoleAssetReq(m_currentRoleID));
            panel.UpdataUI(currentAchi, AllCurrentAchi);
        });
    }
    void handleAchievementBtn(AchievementType type)
    {
        AchievementListProxy.instance.showAchievementListPanel(type);
    }

    /// <summary>
    /// Only the three role-derived collections are emptied; m_isResp, the pending queue, existList
    /// and AllCurrentAchi keep their contents.
    /// </summary>
    public void Clear()
	{
		currentAchi.Clear();
		currentAchiData.Clear();
		achiArr.Clear();
	}
	

    /// <summary>
    /// With isReqestData false this is the "open the panel" path: it also requires the UI and
    /// Avatar packages and shows the panel after loading. Either path does nothing while the
    /// feature is locked.
    /// </summary>
    public IEnumerator AchievementInfoReq(long roleid,bool isReqestData = true)
    {
        if (!Singleton<NoticProxy>.instance.IsUnLockForLockIndex(LockIndex.chengjiu))
        {
            yield break;
        }
        if (!isReqestData)
        {
            if (!PreLoadManager.instance.CheckAndLoadPackage(MultiExternalPackage.UI))
            {
                yield break;
            }
            if (!PreLoadManager.instance.CheckAndLoadPackage(MultiExternalPackage.Avatar))
            {
                yield break;
            }  
        }
        var req = new ACSAchievementInfoReq();
        req.roleID = roleid;
        var net = new WaitForResp<ACSAchievementInfoReq, ACSAchievementInfoResp>(req, false);
                   
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.resp != null && net.resp.nErrorCode == 0)
        {
            Singleton<AchievementManger>.instance.Clear();
            // Viewing another role's achievements sets m_isSelfAchieve to false, which later
            // forces setButtonState to true in both box models.
            if (SingletonMonoBehaviour<RoleManager>.instance.RoleId == roleid)
            {
                m_isSelfAchieve = true;
            }
            else
            {
                m_isSelfAchieve = false;
            }
            m_currentRoleID = roleid;
            // State is cleared only after a successful response, so a failed request keeps the
            // previous role's data.
            currentAchi.Clear();
            currentAchiData.Clear();
            achiArr.Clear();
            Singleton<AchievementManger>.instance.redPoint(net.resp.infos, true);
            foreach (var info in net.resp.infos)
            {
                int type = info.type;
                int level;
                // The key points at the next level to earn unless the type is maxed. Example: max
                // level 5, server level 2 gives key level 3; server level 5 stays 5.
                if (info.level < Singleton<AchievementTable>.instance.GetMaxlevel(type))
                {
                    level = info.level + 1;
                }
                else
                {
                    level = info.level;
                }
                TAchieID tid = new TAchieID(type, level);
                TachieMsg tmsg = new TachieMsg();
                tmsg.progress = info.progress;
                tmsg.prizelv = info.prizeLv;
                // Dictionary.Add throws if two infos map to the same type and level.
                currentAchiData.Add(tid, tmsg);
            }
            // One-time entries must be added before m_isResp is set, so queued notifications see
            // the complete set.
            AddOnceData();
            m_isResp = true;
            // Queued notifications are replayed in arrival order against the fresh data.
            foreach (var noti in m_pendingNotis)
            {
                DealAchieveNoti(noti);
            }
            m_pendingNotis.Clear();
            if (!isReqestData)
            {
                showAchievementPanel();
            }           
        }
    }
    /// <summary>
    /// Gives table entries from getOnceData a zero-progress record when the server sent nothing for
    /// their type, then rebuilds the category lists.
    /// </summary>
    private void AddOnceData()
    {
        foreach (KeyValuePair<AchievementTable.TKey, AchievementTable.TInfo> kvp in Singleton<AchievementTable>.instance.getOnceData())
        {
            int type = kvp.Key.type;
            int level = kvp.Key.level;
            TAchieID m_tid = new TAchieID(type, level);
            TachieMsg m_tmsg = new TachieMsg();
            m_tmsg.progress = 0;
            m_tmsg.prizelv = 0;
            if (!isHaveCurrentData(m_tid))
            {
                currentAchiData.Add(m_tid, m_tmsg);
            }


        }
        addAchievementCagetory();
    }

    /// <summary>
    /// Matches on type only, so any stored level of that type counts as present.
    /// </summary>
    private bool isHaveCurrentData(TAchieID tid)
    {
        foreach (KeyValuePair<TAchieID, TachieMsg> s in currentAchiData)
        {
            TAchieID t = s.Key;
            if (t.m_type == tid.m_type)
            {
                return true;
            }
        }
        return false;
    }

    //按照类别分类
    private void addAchievementCagetory()
    {
        // Both derived lists are rebuilt from scratch, so they always mirror currentAchiData;
        // entries tagged -1 stay in the data but appear in neither.
        currentAchi.Clear();
        achiArr.Clear();
        foreach (KeyValuePair<TAchieID, TachieMsg> kvp in currentAchiData)
        {
            int type = kvp.Key.m_type;
            int level = kvp.Key.m_level;
            TAchieID aid = new TAchieID(type, level);
            int currenttype = Singleton<AchievementTable>.instance.getTag(type, level);
            if (currenttype == -1)
            {
                continue;
            }
            if (!currentAchi.ContainsKey((AchievementType)currenttype))
            {
                currentAchi[(AchievementType)currenttype] = new List<TAchieID>();
            }
            
            currentAchi[(AchievementType)currenttype].Add(new TAchieID(type, level));
            achiArr.Add(aid);
        }
    }
    /// <summary>
    /// Applies one server update: it raises completion hints and then stores the new progress. When
    /// the level moved, it replaces every older key of that type.
    /// </summary>
    private void DealAchieveNoti(ACSAchievementInfoNoti noti)
    {
        Singleton<AchievementManger>.instance.redPoint(noti.infos, true);
        foreach (var info in noti.infos)
        {
            int type = info.type;
            int level = info.level;
            int level2;
            if (info.level < Singleton<AchievementTable>.instance.GetMaxlevel(info.type))
            {
                level2 = info.level + 1;
            }
            else
            {
                level2 = info.level;
            }
            TAchieID tid = new TAchieID(type, level2);
            TachieMsg tmsg = new TachieMsg();
            tmsg.progress = info.progress;
            tmsg.prizelv = info.prizeLv;
            // A key level above the stored one means a level was completed, so the hint uses the
            // first unclaimed level. Example: stored level 3, update level 3 with prizeLv 2 gives
            // key 4 and hints level 3.
            if (tid.m_level > GetLevel(tid.m_type))
            {
                AchieveLevelUP(new TAchieID(tid.m_type, ((int)info.prizeLv + 1)));
            }

            // Single-level types never move their key level, so completion is detected from
            // progress reaching the table target while the level is still above prizeLv.
            if (Singleton<AchievementTable>.instance.GetMaxlevel(tid.m_type) == 1)
            {
                if (info.progress >= Singleton<AchievementTable>.instance.getData(tid.m_type, tid.m_level).progress)
                {
                    if (info.level > info.prizeLv)
                    {
                        AchieveLevelUP(new TAchieID(tid.m_type, tid.m_level));
                    }
                }
            }


            // Same key: only the message changes, and the category lists are left alone because
            // their keys are unchanged.
            if (currentAchiData.ContainsKey(tid))
            {

                currentAchiData[tid] = tmsg;
            }
            else
            {
                // Keys are collected first because the dictionary cannot be modified while it is
                // being enumerated.
                List<TAchieID> removeKeys = new List<TAchieID>();
                foreach (KeyValuePair<TAchieID, TachieMsg> kvp in currentAchiData)
                {
                    if (kvp.Key.m_type == tid.m_type)
                    {
                        removeKeys.Add(kvp.Key);
                    }
                }
                foreach (TAchieID t in removeKeys)
                {
                    currentAchiData.Remove(t);
                }
                currentAchiData.Add(tid, tmsg);

                addAchievementCagetory();
            }

        }
    }
    void Noti_AchievementInfo(object noti_)
    {
        // Notifications are dropped while the achievement feature is locked.
        if (!Singleton<NoticProxy>.instance.IsUnLockForLockIndex(LockIndex.chengjiu)) return;

        ACSAchievementInfoNoti noti = noti_ as ACSAchievementInfoNoti;
        if (m_isResp)
        {
            DealAchieveNoti(noti);
        }
        else
        {
            m_pendingNotis.Add(noti);
        }
    }

    /// <summary>
    /// Returns early when the UI package is absent, and skips achievements already in existList.
    /// Otherwise it records the achievement and registers a completion hint.
    /// </summary>
    public void AchieveLevelUP(TAchieID achieve)
    {
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.HasPackage(MultiExternalPackage.UI))
        {
            return;
        }
        AchieveFinshHint hint = new AchieveFinshHint();
        hint.id = achieve;
        // Level 0 is shown as level 1 in the hint.
        if (hint.id.m_level == 0)
            hint.id.m_level = 1;
        foreach (TAchieID a in existList)
        {
            if (a.m_type == achieve.m_type && a.m_level == achieve.m_level)
            {
                return;
            }
        }
        existList.Add(achieve);

        
        Singleton<HintProxy>.instance.Register(hint,false);

    }

    /// <summary>
    /// Claims the prize for the type's next unclaimed level. With isFinsh true the open box is
    /// refreshed. With false (from the completion hint) the box closes and the next completed
    /// level, if any, is hinted.
    /// </summary>
    public IEnumerator AchievementPrizeReq(TAchieID typeID,bool isFinsh = true)
    {
        var req = new ACSAchievementPrizeReq();
        req.type = typeID.m_type;
        var net = new WaitForResp<ACSAchievementPrizeReq, ACSAchievementPrizeResp>(req, true);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.resp != null && net.resp.nErrorCode == 0)
        {
            int t_type = net.resp.infos.type;
            int t_level;
            // Same next-level rule as the info response, but based on prizeLv: claimed level 2 of
            // max 5 gives 3, and a maxed type keeps prizeLv.
            if (net.resp.infos.level < Singleton<AchievementTable>.instance.GetMaxlevel(net.resp.infos.type))
            {
                t_level = (int)net.resp.infos.prizeLv + 1;
            }
            else
            {
                t_level = (int)net.resp.infos.prizeLv;
            }
            Singleton<AchievementManger>.instance.removeItem(new TAchieID(t_type,t_level));
            // The entry for the level just claimed leaves existList, so the dedup check no longer
            // blocks it.
            removeTachieve(new TAchieID(net.resp.infos.type, (int)net.resp.infos.prizeLv));
            // Rewards and all later UI updates run only when the table has a row for the claimed
            // level.
            AchievementTable.TInfo data = Singleton<AchievementTable>.instance.getData(net.resp.infos.type,(int)net.resp.infos.prizeLv);
            if (data != null)
            {
                List<ItemBase> award = new List<ItemBase>();
				ItemBase coin = new ItemBase();
				coin.nItemID = 302;
				// The reward amount is the table's points for the claimed level.
				coin.nQuantity = (uint)data.points;
				award.Add(coin);
					
                ItemBase title = new ItemBase();
				title.nItemID = data.award;
				award.Add(title);

				LuaOutputInterface.ShowRewardsView(award,3f,null,string.Empty);


				// Records the new claimed level on the type's stored key before any model is
				// built, so the refreshed box reads it.
				Singleton<AchievementProxy>.instance.SetAchiData(typeID, net.resp.infos.prizeLv);
                if (isFinsh)
                {
                    AchievementBox mPanel = UIManager.instance.GetPanelComp<AchievementBox>(UIPath.AchievementBox, false);
                    if (mPanel != null)
                    {
                        AchievemModel model = setAchieveModel(typeID);
                        if (model != null)
                        {
                            mPanel.UpdateModel(model);
                        }
                    }
                }
                else
                {
                    handleCloseBtn(typeID);
                    // Server level above prizeLv means more levels are complete but unclaimed, so
                    // the next one is hinted.
                    if (net.resp.infos.level > net.resp.infos.prizeLv)
                    {
                        AchieveLevelUP(new TAchieID(net.resp.infos.type, (int)net.resp.infos.prizeLv + 1));
                    }
                }

				List<AchievementInfo> tinfo = new List<AchievementInfo>();
				tinfo.Add(net.resp.infos);
				Singleton<AchievementManger>.instance.redPoint(tinfo,true);
			}
        }
    }

    private void removeTachieve(TAchieID tid)
    {
        List<TAchieID> removeTid = new List<TAchieID>();
        foreach (TAchieID a in existList)
        {
            if(a.m_type == tid.m_type && a.m_level == tid.m_level)
            {
                removeTid.Add(a);
            }
        }
        foreach(TAchieID t in removeTid)
        {
            existList.Remove(t);
        }
    }

    /// <summary>
    /// Fetches the role's achievement assets and passes each one to the achievement panel if it is
    /// still open when the response arrives.
    /// </summary>
    public IEnumerator AchievementRoleAssetReq(long roleid)
    {
        var req = new PDBGetRoleAssetReq();
        req.nRoleID = roleid;
        req.arrAssetType.Add(AssetType.ASSET_TYPE_ACHIEVEMENT);
        var net = new WaitForResp<PDBGetRoleAssetReq, PDBGetRoleAssetResp>(req, false);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.resp != null && net.resp.nErrorCode == 0)
        {
            AchievementPanel mPanel = UIManager.instance.GetPanelComp<AchievementPanel>(UIPath.AchievementPanel, false);
            if (mPanel != null)
            {
                foreach (var a in net.resp.arrAsset)
                {
                    mPanel.UpdataAchieveAsset(a);
                }
            }

        }
    }
   //弹出宝箱窗口
  void handleAchieveItemBtn(TAchieID id,int redPointID)
    {



        UIManager.instance.AddPanelStartAsync<AchievementBox>(UIPath.AchievementBox,(panel)=>
        {

            // The red point id is stored before building the model because setAchieveModel copies
            // currentRedPointID into it.
            currentRedPointID = redPointID;
            AchievemModel model = setAchieveModel(id);
            if (model != null)
            {
                panel.UpdateModel(model);
            }

        });


    }
    /// <summary>
    /// Builds the box view for one level. Data comes from this proxy when it holds the exact key,
    /// and otherwise from the list proxy's separate messages; null is returned when that source is
    /// empty. The indexer still throws if the chosen source lacks the key.
    /// </summary>
    AchievemModel setAchieveModel(TAchieID id)
    {
        Dictionary<TAchieID, TachieMsg> hostAchi = new Dictionary<TAchieID, TachieMsg>();
        if (Singleton<AchievementProxy>.instance.m_achiData.ContainsKey(id))
        {
            hostAchi = Singleton<AchievementProxy>.instance.m_achiData;
        }
        else
        {
            hostAchi = Singleton<AchievementListProxy>.instance.sparateAchiMsg;
        }
        if (hostAchi.Count == 0)
            return null;
        AchievementTable.TInfo achieInfo = Singleton<AchievementTable>.instance.getData(id.m_type, id.m_level);
        float m_barProgress = (float)hostAchi[id].progress;
        // These fields are kept so setChangeAchieveModel can page through levels against the same
        // progress and claim level.
        currentBoxPro = hostAchi[id].progress;
        long m_currentPrizelv = hostAchi[id].prizelv;
        currentBoxLv = hostAchi[id].prizelv;
        float totalProgress = (float)achieInfo.progress;
        float m_bar = m_barProgress / totalProgress;
        
        AchievemModel model = new AchievemModel();
        model.boxid = id;
        model.redPointID = currentRedPointID;
        model.m_detailtext = string.Format(achieInfo.desc, (long)Singleton<AchievementManger>.instance.currentAllProgress(id, m_currentPrizelv));
        model.m_name = Singleton<AchievementManger>.instance.displayName(id, m_currentPrizelv);
        model.m_bar_text = ((long)m_barProgress).ToString() + "/" + Singleton<AchievementManger>.instance.currentAllProgress(id, m_currentPrizelv).ToString();
        // Levels beyond the first unclaimed one show a full bar. Example: prizeLv 1 viewing level
        // 3 gives 2 < 3, so the bar is 1.
        model.m_bar = ((int)m_currentPrizelv + 1) < id.m_level ? 1 : m_bar;

        // Cases in order: earlier levels unclaimed gives false; this level claimed (prizeLv equals
        // level) gives true; progress reached target gives false; still in progress gives true.
        // Example: prizeLv 2, level 3, progress 50 of 100 gives true; progress 100 gives false.
        if ((int)m_currentPrizelv + 1 < id.m_level)
        {
            model.setButtonState = false;
        }
        else if (m_currentPrizelv == id.m_level)
        {
            model.setButtonState = true;
        }
        else if (m_barProgress >= totalProgress)
        {
            model.setButtonState = false;
            
        }
        else
        {
            model.setButtonState = true;
        }
        if (!m_isSelfAchieve)
        {
            model.setButtonState = true;
        }
        AchievementManger.AchiePrize achiPrize = Singleton<AchievementManger>.instance.currentAchiePrize(id, m_currentPrizelv);
        model.achieCoin = achiPrize.achieCoin;
        model.titleID = achiPrize.titleID;
        model.prizeLv = m_currentPrizelv;
        // Text GuildTaskPanel_6 is used when this level equals the claimed level; otherwise
        // GetPrize.
        model.ButtonText = (id.m_level == currentBoxLv) ? Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_6") : Singleton<StringTableReader>.instance.GetItem("GetPrize");
        return model;
    }
    
    //跳转宝箱
    AchievemModel setChangeAchieveModel(TAchieID id,ChangeBoxType type)
    {
        // Last jumps from above the claimed level straight down to it, and otherwise steps one
        // down. Example: claimed level 3, viewing 5 goes to 3; viewing 3 goes to 2. Next always
        // steps one up.
        if (type == ChangeBoxType.Last)
        {
            if (id.m_level <= currentBoxLv)
            {
                id.m_level = id.m_level - 1;
            }
            else
            {
                id.m_level = (int)currentBoxLv;
            }
        }
        else if(type == ChangeBoxType.Next)
        {
            id.m_level = id.m_level + 1;
        }
    
        
        AchievementTable.TInfo achieInfo = Singleton<AchievementTable>.instance.getData(id.m_type,id.m_level);
        float totalProgress = (float)achieInfo.progress;
        float m_bar = totalProgress / totalProgress;
        AchievemModel model = new AchievemModel();
        model.boxid = id;
        model.redPointID = currentRedPointID;
        model.m_detailtext = string.Format(achieInfo.desc, (long)totalProgress);
        model.m_name = achieInfo.type_name;
        // Progress comes from the box first opened, not from this level. Example: progress 120
        // against a level target of 100 reads "120/100" with a full bar.
        model.m_bar_text = currentBoxPro.ToString() + "/" + ((long)totalProgress).ToString();
        model.m_bar = currentBoxPro < totalProgress ? currentBoxPro / totalProgress : 1;

        // A level above the claimed one whose target is met gives false; claimed levels or unmet
        // targets give true.
        if (id.m_level > currentBoxLv && currentBoxPro >= totalProgress)
        {
            model.setButtonState = false;
        }
        else
        {
            model.setButtonState = true;
        }
        if (!m_isSelfAchieve)
        {
            model.setButtonState = true;
        }
        model.achieCoin = achieInfo.points;
        model.titleID = achieInfo.award;
        model.prizeLv = currentBoxLv;
        model.ButtonText = (id.m_level > currentBoxLv) ? Singleton<StringTableReader>.instance.GetItem("GetPrize") : Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_6");
        return model;
    }
    /// <summary>
    /// Uses the box panel that is already open, since paging happens from inside it.
    /// </summary>
    void handleChangeBox(ChangeBoxType type,TAchieID id)
    {
        AchievementBox mPanel = UIManager.instance.GetPanelComp<AchievementBox>(UIPath.AchievementBox, false);
        mPanel.UpdateModel(setChangeAchieveModel(id, type));
    }
    void handleGetPrize(TAchieID boxid)
    {
        CoroutineProvider.instance.StartCoroutine(AchievementPrizeReq(boxid));
    }
    void handleFinshPrize(TAchieID boxid)
    {
        CoroutineProvider.instance.StartCoroutine(AchievementPrizeReq(boxid,false));
    }
    /// <summary>
    /// Acts only while the list panel is open: it refreshes the list for its current category, then
    /// destroys the box panel if it exists.
    /// </summary>
    void handleCloseBtn(TAchieID boxid)
    {
        AchievementListPanel mPanel = UIManager.instance.GetPanelComp<AchievementListPanel>(UIPath.AchievementListPanel, false);
        if (mPanel != null)
        {
            AchievementListProxy.instance.upDateGrid(mPanel,AchievementListProxy.instance.m_currentType);
            AchievementBox mdisPanel = UIManager.instance.GetPanelComp<AchievementBox>(UIPath.AchievementBox, false);
            if (mdisPanel != null)
            {
                UIManager.instance.DestroyPanel(UIPath.AchievementBox, false, false);
            }
           
        }
    }
    /// <summary>
    /// Does the same refresh-and-close as handleCloseBtn.
    /// </summary>
    void handleShare(TAchieID boxid)
    {
		AchievementListPanel mPanel = UIManager.instance.GetPanelComp<AchievementListPanel>(UIPath.AchievementListPanel, false);
		if (mPanel != null)
		{
			AchievementListProxy.instance.upDateGrid(mPanel,AchievementListProxy.instance.m_currentType);
			AchievementBox mdisPanel = UIManager.instance.GetPanelComp<AchievementBox>(UIPath.AchievementBox, false);
			if (mdisPanel != null)
			{
				UIManager.instance.DestroyPanel(UIPath.AchievementBox, false, false);
			}

		}
	}
}
