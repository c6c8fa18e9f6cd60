/*
 * Shows the end-of-level result: a success or failure page, a score label that counts up to the
 * final score, up to three stars, gold and experience amounts and one slot per other reward item.
 * Content comes either from a match-end notice that InitData stores and Start reads, or from an
 * outside call to SetGift. SetGift fills rewards through SetReward, SetGoodsShow and SetGoodsInfo,
 * picks the page and calls StartScore, which arms the count that Update advances each frame
 * through SetScore. If no content has arrived by Start, an error Continue button appears after a
 * delay. The buttons close the panel or open the share or settlement views.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SDO;


public class PlayerListPanel : BaseDialogPanel
{
    public UIButton ErrorContinueBtn;
    public UIButton ContinueBtn;
    public UIButton ShareBtn;
    public UIButton FailedShareBtn;

    public GameObject goodsItemPrefab;
    public GameObject btnlist;
    public GameObject btndata;
    public GameObject listdata;
    public GameObject StartRoot;

    public GameObject successPage;
    public LevelFailedPage failedPage;

    /// <summary>
    /// Widget handles for one reward slot cloned from goodsItemPrefab; CreatGoods fills Item, Bg,
    /// Icon and num.
    /// </summary>
    public class Goods
    {
        public GameObject Item;
        public UISprite Bg;
        public UILabel name;
        public GameObject Icon;
        public UILabel num;
    }         

    /// <summary>
    /// Count-up state: StartValue is the number on screen, EndValue the target, and EndValueTo a
    /// fallback target that StartScore uses while EndValue is still zero. isStart lets Update run
    /// the count and isAdd chooses counting up or down.
    /// </summary>
    UILabel m_ScoreLabel;
    uint StartValue;
    uint EndValue;
    uint EndValueTo;
    /// <summary>
    /// Filled-star count for PlayStart, taken from SetGift's start argument; PlayStart compares it
    /// with slots 1 to 3.
    /// </summary>
    int star = 0;
    bool isAdd = true;
    bool isStart = false;

    SDO.GASMatchEndNoti endNoti;
    List<SDO.ItemBase> m_giftlist;

    /// <summary>
    /// True when SetGift received succse 0; it chooses the page, the score label, the sound and the
    /// flag that Continuex reports.
    /// </summary>
    bool mPass = false;
    /// <summary>
    /// Count speed in score units per second; StartScore sets it to half the target, so a count
    /// from zero takes about two seconds.
    /// </summary>
    int Speed;
    int accuracy;
    int levelId;
    bool m_StepAvatar=false;

    protected override void Awake()
    {
        base.Awake();

        // The template slot stays inactive, and CreatGoods clones it, so only the clones show.
        goodsItemPrefab.SetActive(false);
        UIEventListener.Get(ErrorContinueBtn.gameObject).onClick    = ErrorContinuex;
        UIEventListener.Get(ContinueBtn.gameObject).onClick         = Continuex;

        // The share buttons get a handler only while sharing is open; otherwise they are hidden
        // and keep no handler.
        if (ShareBtn != null)
        {
            if (ShareProxy.IsOpen())
            {
                Utility.Show(ShareBtn.gameObject);
                UIEventListener.Get(ShareBtn.gameObject).onClick = BtnList;
            }
            else
            {
                Utility.Hide(ShareBtn.gameObject);
            }
        }

        if (FailedShareBtn != null)
        {
            if (ShareProxy.IsOpen())
            {
                Utility.Show(FailedShareBtn.gameObject);
                UIEventListener.Get(FailedShareBtn.gameObject).onClick = BtnList;
            }
            else
            {
                Utility.Hide(FailedShareBtn.gameObject);
            }
        }

        UIEventListener.Get(btndata).onClick        = BtnList;

        ContinueBtn.isEnabled = true;

        // These are static, so the panel that woke most recently receives the failed page's
        // Continue and Again clicks.
        LevelFailedPage.Action_Continue = Continuex;
        LevelFailedPage.Action_Again = Againx;

        // Both pages and the error button stay hidden until SetGift or ShowErrorContinue shows one
        // of them.
        successPage.gameObject.SetActive(false);
        failedPage.gameObject.SetActive(false);
        ErrorContinueBtn.gameObject.SetActive(false);
    }
	
	void Start()
	{
        // mPass is reset here, so the SetTime lock at the end runs only when the notice path below
        // calls SetGift with a pass.
        mPass = false;
		
        ContinueBtn.isEnabled = true;

        if (endNoti != null)
        {
            btndata.SetActive(true);
            listdata.SetActive(false);
            // Because of the break, only the first balance result is read. Accuracy is taken from
            // it only when its role id is the local player's, while the score and rewards come
            // from PlayerListProxy.
            if (endNoti.stMatchEndInfo.arrBalanceResult != null)
            {
                foreach (SDO.BalanceResult fb in endNoti.stMatchEndInfo.arrBalanceResult)
                {
                    if (fb.nRoleID == RoleManager.instance.myPlayerData.publicInfo.RoleID)
                    {
                        accuracy = fb.nAccuracy;
                    }
                    EndValue = (uint)Singleton<PlayerListProxy>.instance.score;
                    // For example, a score of 1000 gives a Speed of 500.
                    Speed = (int)EndValue / 2;

                    SetGift(Singleton<PlayerListProxy>.instance.curLevelId,
                        Singleton<PlayerListProxy>.instance.start,
                        Singleton<PlayerListProxy>.instance.succse,
                        Singleton<PlayerListProxy>.instance.gift,
                        Singleton<PlayerListProxy>.instance.score);
                    break;
                }
            }
        }
        else
        {
            btndata.SetActive(false);
            listdata.SetActive(true);
            // m_HasSettedContent is true once SetGift has run; otherwise the error Continue is
            // scheduled for 2 seconds later.
            if (!m_HasSettedContent)
            {
                m_ErrorCoroutine = StartCoroutine(ShowErrorContinue(2.0f));
            }
        }

        // After a pass, SetTime relabels Continue and blocks it for 3 seconds.
        if (mPass)
        {
            StartCoroutine(SetTime());    
        }
	}

    protected override void OnEnable()
    {
        ContinueBtn.isEnabled = true;
    }

    /// <summary>
    /// Start reads endNoti, so the notice has to arrive before Start to take the notice path.
    /// </summary>
    void InitData(UIData<GASMatchEndNoti> data)
    {
        endNoti = data.data;
    }
    bool m_HasSettedContent=false;
    Coroutine m_ErrorCoroutine;
    /// <summary>
    /// The button appears after the delay in a disabled state and becomes clickable 2 seconds
    /// later; started from Start, it shows at 2 s and can be clicked at 4 s. SetGift stops this
    /// coroutine and hides the button.
    /// </summary>
    IEnumerator ShowErrorContinue(float delay)
    {
        yield return new WaitForSeconds(delay);
        ErrorContinueBtn.gameObject.SetActive(true);
        ErrorContinueBtn.isEnabled = false;
        yield return new WaitForSeconds(2.0f);
        ErrorContinueBtn.isEnabled = true;
    }

    IEnumerator SetTime()
    {
        UILabel label = ContinueBtn.transform.Find("Label").GetComponent<UILabel>();
        label.text = Singleton<StringTableReader>.instance.GetItem("ContinueTo");
        ContinueBtn.isEnabled = false;
        yield return new WaitForSeconds(3.0f);
        ContinueBtn.isEnabled = true;
    }

    void Update()
    {
        if (isStart)
        {
            if (isAdd)
            {
                // The step is converted to a whole number every frame and kept at least 1, so a
                // low Speed at a high frame rate still reaches the end. Convert.ToUInt32 throws if
                // the product is negative.
                StartValue += Math.Max(1u, Convert.ToUInt32(Speed * Time.deltaTime));
                // Worked case: EndValue 1000 gives Speed 500, and at 60 fps 500 × 0.0167 ≈ 8.33
                // rounds to 8 per frame, so about 125 frames (≈2.1 s). The last step may pass the
                // target; SetScore clamps the label to EndValue.
                if (StartValue >= EndValue) isStart = false;
            }
            else
            {
                // This branch has no minimum step, so a product that rounds to 0 leaves the value
                // unchanged for that frame.
                StartValue -= Convert.ToUInt32(Speed * Time.deltaTime);
                if (StartValue < EndValue) isStart = false;
            }

            SetScore(StartValue);
        }
    }

    /// <summary>
    /// Each clone is parented next to the template so it joins the same layout, and it copies the
    /// template's inactive state, so callers must activate it. The children "Sprite", "icon" and
    /// "Label" must exist.
    /// </summary>
    Goods CreatGoods()
    {
        Goods Goods = new Goods();

		Goods.Item	= NGUITools.AddChild(goodsItemPrefab.transform.parent.gameObject,goodsItemPrefab);
		Goods.Bg	= Goods.Item.transform.Find("Sprite").GetComponent<UISprite>();
        Goods.Icon = Goods.Item.transform.Find("icon").gameObject;
        Goods.num = Goods.Item.transform.Find("Label").GetComponent<UILabel>();

        return Goods;
    }
    /// <summary>
    /// Write-only; SetGift passes the value to the failed page once, then clears it.
    /// </summary>
    public bool stepAvatar
    {
        set { m_StepAvatar = value; }
    }

	/// <summary>
	/// The score label is looked up under "success" or "fail" according to mPass, so mPass must be
	/// set before this call, as SetGift does. The star animation starts only when star is above
	/// zero.
	/// </summary>
	public void StartScore()
    {      
        //做一个修正        
        if(EndValue == 0)
            EndValue = EndValueTo;
        Speed = (int)EndValue / 2;
        isStart = true;
       
        //去掉parent控制 update player list需要对success/score/value赋值
        if (mPass)
            m_ScoreLabel = transform.FindChild("success/score/value").GetComponent<UILabel>();
        else
            m_ScoreLabel = transform.FindChild("fail/score/value").GetComponent<UILabel>();

        if (star > 0)
            StartCoroutine(PlayStart());
    }

    /// <summary>
    /// Slots "1" to "3" under StartRoot are shown one every 0.2 s, with the inner "star" filled
    /// only when star ≥ slot index. For example, star 2 fills slots 1 and 2 and leaves 3 empty. A
    /// missing slot is skipped without the wait.
    /// </summary>
    IEnumerator PlayStart()
    {
        if (star <= 0)
            yield break;

        for (int i = 1; i <= 3; i++)
        {
            Transform starObj = StartRoot.transform.FindChild(i.ToString());
            if (starObj == null)
                continue;
            Transform starValue = starObj.transform.FindChild("star");
            if (starValue == null)
                continue;
            starObj.gameObject.SetActive(true);
            starValue.gameObject.SetActive(star >= i);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// A zero argument leaves EndValue unchanged. StartScore later recomputes Speed from EndValue,
    /// so the Speed set here is overwritten.
    /// </summary>
    public void SetSuccseInfo(int _EndValue)
    {
        Speed = _EndValue / 2;
        if (_EndValue != 0) EndValue = Convert.ToUInt32(_EndValue);
    }
    /// <summary>
    /// This overload sets only the fallback target; Update passes a uint, so the per-frame calls go
    /// to the label-writing overload below.
    /// </summary>
    public void SetScore(int score)
    {
        EndValueTo = (uint)score;
    }

    public void SetGift(int level, int start, int succse, List<ItemBase> gift, int score)
    {
        // Marking content as set and stopping the error coroutine keeps the error Continue from
        // appearing once real results exist.
        m_HasSettedContent = true;
        ErrorContinueBtn.gameObject.SetActive(false);
        if (m_ErrorCoroutine != null)
        {
            StopCoroutine(m_ErrorCoroutine);
        }

        // A score of zero or less keeps any earlier fallback target.
        if (score > 0)
            EndValueTo = (uint)score;
        m_giftlist = gift;
        levelId = level;
        star = start;
        uint goldReward = 0;
        uint experienceReward = 0;
        if (gift != null)
        {
            // The loop records the gold (184) and experience (183) amounts and fills the fixed
            // icon and number pairs under both "listdata" and "btndata". If the same id appears
            // twice, the later quantity replaces the earlier one.
            foreach (ItemBase data in gift)
            {
                if (data.nItemID == 184 /*GOLD_ID*/ )//金币
                {
                    goldReward = data.nQuantity;
                    
                    ItemData item1 = ItemReader.instance.GetItem(184u);
                    // The quantity is already recorded before this check, so SetReward still shows
                    // it when the item definition is missing; only the icons are skipped.
                    if (item1 == null)
                        continue;
                    GameObject obj1 = btnlist.transform.Find("listdata/icon1").gameObject;
                    string path1 = StoreProxy.GetItemIconPath(item1);
                    // The collider, sized to the texture, and the ItemTipsBridge are added only on
                    // first use, so calling SetGift again does not stack components. UserData on
                    // the icon holds the item id for the tooltip.
                    if (obj1.GetComponent<ItemTipsBridge>() == null)
                    {
                        obj1.AddComponent<BoxCollider>().size = new Vector3(obj1.GetComponent<UITexture>().width, obj1.GetComponent<UITexture>().height, 1);
                        obj1.AddComponent<ItemTipsBridge>();
                        btnlist.transform.Find("listdata/icon1").GetComponent<ItemTipsBridge>().m_RegardObject = obj1;
                    }
                    UserData.Get(btnlist.transform.Find("listdata/icon1").GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(data.nItemID);
                    btnlist.transform.Find("listdata/num1").GetComponent<UILabel>().text = data.nQuantity.ToString();
                    NGUIUtil.SetUITexturePath(obj1.GetComponent<UITexture>(), path1);

                    GameObject obj2 = btnlist.transform.Find("btndata/icon1").gameObject;
                    string path2 = StoreProxy.GetItemIconPath(item1);
                    if (obj2.GetComponent<ItemTipsBridge>() == null)
                    {
                        obj2.AddComponent<BoxCollider>().size = new Vector3(obj2.GetComponent<UITexture>().width, obj2.GetComponent<UITexture>().height, 1);
                        obj2.AddComponent<ItemTipsBridge>();
                        btnlist.transform.Find("btndata/icon1").GetComponent<ItemTipsBridge>().m_RegardObject = obj2;
                    }
                    UserData.Get(btnlist.transform.Find("btndata/icon1").GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(data.nItemID);
                    btnlist.transform.Find("btndata/num1").GetComponent<UILabel>().text = data.nQuantity.ToString();
                    NGUIUtil.SetUITexturePath(obj2.GetComponent<UITexture>(), path2);                  
                }
                if (data.nItemID == 183 /*EXP_ID*/)//经验
                {
                    experienceReward = data.nQuantity;

                    ItemData item1 = ItemReader.instance.GetItem(183u);
                    if (item1 == null)
                        continue;
                    GameObject obj1 = btnlist.transform.Find("listdata/icon2").gameObject;
                    string path1 = StoreProxy.GetItemIconPath(item1);
                    if (obj1.GetComponent<ItemTipsBridge>() == null)
                    {
                        obj1.AddComponent<BoxCollider>().size = new Vector3(obj1.GetComponent<UITexture>().width, obj1.GetComponent<UITexture>().height, 1);
                        obj1.AddComponent<ItemTipsBridge>();
                        btnlist.transform.Find("listdata/icon2").GetComponent<ItemTipsBridge>().m_RegardObject = obj1;
                    }
                    UserData.Get(btnlist.transform.Find("listdata/icon2").GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(data.nItemID);
                    btnlist.transform.Find("listdata/num2").GetComponent<UILabel>().text = data.nQuantity.ToString();
                    NGUIUtil.SetUITexturePath(obj1.GetComponent<UITexture>(), path1);

                    GameObject obj2 = btnlist.transform.Find("btndata/icon2").gameObject;
                    string path2 = StoreProxy.GetItemIconPath(item1);
                    if (obj2.GetComponent<ItemTipsBridge>() == null)
                    {
                        obj2.AddComponent<BoxCollider>().size = new Vector3(obj2.GetComponent<UITexture>().width, obj2.GetComponent<UITexture>().height, 1);
                        obj2.AddComponent<ItemTipsBridge>();
                        btnlist.transform.Find("btndata/icon2").GetComponent<ItemTipsBridge>().m_RegardObject = obj2;
                    }
                    UserData.Get(btnlist.transform.Find("btndata/icon2").GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(data.nItemID);
                    btnlist.transform.Find("btndata/num2").GetComponent<UILabel>().text = data.nQuantity.ToString();
                    NGUIUtil.SetUITexturePath(obj2.GetComponent<UITexture>(), path2);           
                }

            }
        }
        // SetReward rewrites the number labels filled above with the final totals, then builds the
        // other reward slots.
        SetReward(goldReward,experienceReward);

		// For example, succse 0 shows the success page and plays the success sound, and any other
		// value shows the failed page.
		mPass = succse==0;

        successPage.gameObject.SetActive(mPass);
        failedPage.gameObject.SetActive(!mPass);
        if (!mPass)
        {
            // Integer division: an accuracy of 9876 is passed as 98.
            failedPage.InitFaile(levelId, accuracy / 100, m_StepAvatar);
            m_StepAvatar = false;
        }
        AudioManager.instance.Play(mPass?"effect/fraction":"effect/loser");
		StartScore();        
    }

    /// <summary>
    /// When both amounts are zero, all four labels are blanked. Otherwise both are written even if
    /// one is zero, so gold 50 with experience 0 shows "50" and "0".
    /// </summary>
    public void SetReward(uint gold, uint experience)
    {
        if (gold == 0 && experience == 0)
        {
            btnlist.transform.Find("btndata/num1").GetComponent<UILabel>().text = string.Empty;
            btnlist.transform.Find("listdata/num1").GetComponent<UILabel>().text = string.Empty;

            btnlist.transform.Find("btndata/num2").GetComponent<UILabel>().text = string.Empty;
            btnlist.transform.Find("listdata/num2").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            btnlist.transform.Find("listdata/num1").GetComponent<UILabel>().text = gold.ToString();
            btnlist.transform.Find("listdata/num2").GetComponent<UILabel>().text = experience.ToString();

            btnlist.transform.Find("btndata/num1").GetComponent<UILabel>().text = gold.ToString();
            btnlist.transform.Find("btndata/num2").GetComponent<UILabel>().text = experience.ToString();
        }

        SetGoodsShow();
    }

    /// <summary>
    /// Reveals the reward block and the Continue label once the slots are built.
    /// </summary>
    public void SetViewShow()
    {
        btnlist.gameObject.SetActive(true);
        ContinueBtn.transform.Find("Label").gameObject.SetActive(true);
    }

    public void SetGoodsShow() 
   	{
        SetGoodsInfo();
		return;
    }
    
    public void SetGoodsInfo()
   	{
        // With no gift list, the count still starts and four empty slots are shown so the layout
        // is filled.
        if (m_giftlist == null)
        {
            sdolib.DebugerLog.LogError("获得物品为空！");
            if (EndValue >= 0)
            {
                StartScore();
            }

            for (int i = 0; i < 4; ++i)
            {
                Goods Goods = CreatGoods();
                Goods.num.text = string.Empty;
                Goods.Item.SetActive(true);
            }
            SetViewShow();
            return;
        }  


        // Gold and experience are skipped because they use the fixed slots; each other item clones
        // a new slot. Slots are only added here, so each call adds more. A slot is activated
        // before the lookup, so an unknown id leaves a visible slot with the template's icon and
        // label.
        foreach (ItemBase data in m_giftlist)
        {
            if (data.nItemID == 183 /*EXP_ID*/ || data.nItemID == 184 /*GOLD_ID*/)
                continue ;
          
            Goods Goods = CreatGoods();
            Goods.Item.SetActive(true);
            ItemData item = ItemReader.instance.GetItem(Convert.ToUInt32(data.nItemID));

            if (item == null)
                continue;

            string path = StoreProxy.GetItemIconPath(item);
            if (Goods.Icon.GetComponent<ItemTipsBridge>() == null)
            {
                Goods.Icon.AddComponent<BoxCollider>().size = new Vector3(Goods.Icon.GetComponent<UITexture>().width, Goods.Icon.GetComponent<UITexture>().height, 1);
                // Unlike the gold and experience icons, these tips are flagged with m_AvatarView.
                Goods.Icon.AddComponent<ItemTipsBridge>().m_AvatarView = true;
                Goods.Icon.GetComponent<ItemTipsBridge>().m_RegardObject = Goods.Icon;
            }

            UserData.Get(Goods.Icon.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(data.nItemID);
            Goods.num.text = "x" + ItemProxy.GetItemQuantityDesc((uint)data.nItemID, (int)data.nQuantity);
            NGUIUtil.SetUITexturePath(Goods.Icon.GetComponent<UITexture>(), path);        
        }
        SetViewShow();
		return;
    }

    /// <summary>
    /// The label never shows more than EndValue. When the count reaches it, the level panel notice
    /// is queued 0.5 s later on CoroutineProvider, and the unlock notice is queued too when
    /// CanShowNotice allows it. For example, StartValue 1003 with EndValue 1000 shows "1000".
    /// </summary>
    public void SetScore(uint scroe)
    {
        if (scroe >= EndValue)
        {
            scroe = EndValue;
            if (HintProxy.instance.CanShowNotice)
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(HintProxy.instance.TriggerShow(NoticType.ShowUnLockPanel, 0.5f));
           
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(HintProxy.instance.TriggerShow(NoticType.ShowLevelPanel, 0.5f));
        }
        m_ScoreLabel.text = scroe.ToString();
    }
	/// <summary>
	/// Reached when no result arrived; it reports the mission as not passed and clears the current
	/// level to -1.
	/// </summary>
	void ErrorContinuex(GameObject go)
	{
		Close();
		MissionCreator.instance.OnMissionPass(false);
		Singleton<MissionProxy>.instance.curLevel = -1;
	}
	
	/// <summary>
	/// Also used as the failed page's continue action, reporting mPass to MissionProxy.
	/// </summary>
	void Continuex(GameObject go)
	{
		Close();
        Singleton<MissionProxy>.instance.ContinueFromResult(mPass, 0);
	}

    /// <summary>
    /// The panel closes first, and the follow-up runs on CoroutineProvider, so it keeps going after
    /// this panel is gone. Off the world map, AgainCoroutine waits for the world map state before
    /// requesting the task again.
    /// </summary>
    void Againx(GameObject go)
    {
        Close();
        if (GameManager.instance.state != GameState.WorldMap)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(AgainCoroutine());
        }
        else
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<MissionProxy>.instance.Req_ReceiveTask(levelId));
        }
    }

    IEnumerator AgainCoroutine()
    {
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GameManager.instance.WaitForSetState(GameState.WorldMap));
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<MissionProxy>.instance.Req_ReceiveTask(levelId));
    }

    /// <summary>
    /// Builds the win share text from the level's stage and name, falling back to 0 and an empty
    /// name when the level is unknown, then marks a guide point for two specific level ids.
    /// </summary>
    void ShareFail(GameObject go)
    {
		int level = 0;
		string levelName = string.Empty;
		MissionReader.Level lv = MissionReader.instance.GetLevel(levelId);
		if(lv != null)
		{
			level = lv.stage;
			levelName = lv.name;
		}
		string share = Singleton<StringTableReader>.instance.GetItem("sharecontent_mission_win", new object[] { level, levelName });
        ShareProxy.ShowScreenshotView(RoleManager.instance.RoleGender, RoleManager.instance.RoleAvatars, share, 1.0f);
        if(levelId == 10100001)
        {
            RoleManager.instance.SetGuidePoint(GuideStage.GUIDE11502, true);
        }
        else if(levelId == 10100002)
        {
            RoleManager.instance.SetGuidePoint(GuideStage.GUIDE12702, true);
        }
    }
    /// <summary>
    /// Routes clicks by GameObject name, so the button objects must be named exactly "ShareBtn",
    /// "FailedShareBtn" or "btndata"; any other name does nothing.
    /// </summary>
    void BtnList(GameObject go)
    {
        switch (go.name)
        {
            case "ShareBtn":
                {
		            int level = 0;
		            string levelName = string.Empty;
		            MissionReader.Level lv = MissionReader.instance.GetLevel(levelId);
		            if(lv != null)
		            {
			            level = lv.stage;
			            levelName = lv.name;
		            }
		            string share = Singleton<StringTableReader>.instance.GetItem("sharecontent_mission_win", new object[] { level, levelName });
                    ShareProxy.ShowScreenshotView(RoleManager.instance.RoleGender, RoleManager.instance.RoleAvatars, share, 1.0f);
                    if(levelId == 10100001)
                    {
                        RoleManager.instance.SetGuidePoint(GuideStage.GUIDE11502, true);
                    }
                    else if(levelId == 10100002)
                    {
                        RoleManager.instance.SetGuidePoint(GuideStage.GUIDE12702, true);
                    }
                }
                break;
            case "FailedShareBtn":
                {
		            int level = 0;
		            string levelName = string.Empty;
		            MissionReader.Level lv = MissionReader.instance.GetLevel(levelId);
		            if(lv != null)
		            {
			            level = lv.stage;
			            levelName = lv.name;
		            }
		            string share = Singleton<StringTableReader>.instance.GetItem("sharecontent_mission_lose", new object[] { level, levelName });
                    ShareProxy.ShowScreenshotView(RoleManager.instance.RoleGender, RoleManager.instance.RoleAvatars, share, 1.0f);
                }
                break;
            case "btndata": //查看排行榜（结算）
                // Opens the settlement panel with the same notice and hides this panel instead of
                // closing it.
                UIManager.instance.AddPanelAsync(UIPath.SettlementPanel, new UIData<GASMatchEndNoti>(endNoti));
                Utility.Hide(gameObject);
                break;
            default:
                break;
        }
    }
}
