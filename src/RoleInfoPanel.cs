/*
 * Drives a role-info dialog that shows a queried player's properties, basic info and lover page,
 * plus a 3D model of either the player alone or the pair in an idle lover pose. SetRoleInfo pushes
 * the public info to the three child panels, starts two network coroutines and asks the proxy for
 * the avatar. The avatar reply comes back through SetAvatar, which builds the solo model and the
 * second copy of the player used in the pair. Lover data from GetLoverInfo and every tab change
 * both lead to CheckLover, which picks which models to show. The partner model is dressed by
 * GetLoverAvatar on the first load, after which needLoadLoverAvatar lets ShowLover reuse the
 * cached pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SDO;

public class RoleInfoPanel : BaseDialogPanel,ILoverProxy,IAvatarShowProxy,IRoleInfoProxy
{
	/// <summary>
	/// Created on the first SetAvatar call and re-dressed on every later one; hidden whenever the
	/// lover view is shown.
	/// </summary>
	private Player player;                                                              //用于显示角色
    /// <summary>
    /// Dressed with the same avatar list as player but only on its first creation, and kept hidden
    /// until ShowLover pairs it with loverPlayer.
    /// </summary>
    private Player loverMyPlayer;                                                       //用于显示恋人爱情之舟形象StandIdle
    /// <summary>
    /// Created in ShowLover with the gender from the friendship record, and dressed only once
    /// GetLoverAvatar receives the partner's public info.
    /// </summary>
    private Player loverPlayer;                                                         //用于显示恋人爱情之舟形象StandLove
    private PlayerPublicInfo playerInfo;
    private UIShow3D show3d;
    private RoleInfoProxy proxy;

    /// <summary>
    /// Stays null when no lover was ever received; null makes CheckLover show the solo model
    /// whichever tab is selected.
    /// </summary>
    private LoverVO lover;                                                              //恋人信息

	public UIToggleGroup toggleGroup;

    /// <summary>
    /// Set by GetLoverAvatar; ShowLover only starts the idle pose once this and playerInfo are both
    /// known.
    /// </summary>
    private PlayerPublicInfo loverRoleInfo;
    private LoverIdleBridge loverIdle;                                                  //用于处理待机动画

    /// <summary>
    /// Cleared after the first successful partner load; while true, ShowLover fetches the partner's
    /// looks instead of showing the pair.
    /// </summary>
    private bool needLoadLoverAvatar = true;                                            //第一次打开时需要加载玩家配置
    //为了隐藏人物加载时的表现，隐藏瞬间不加载
    private bool firstShowLover = true;

    RolePropertyPanel rolePropertyPanel;
    BaseRoleInfoPanel baseRoleInfoPanel;
    RoleLoverInfoPanel roleLoverInfoPanel;

	/// <summary>
	/// The components are added here so loverIdle and proxy already exist when Start and later
	/// calls use them.
	/// </summary>
	protected override void Awake ()
	{
        base.Awake();
        loverIdle       = gameObject.AddComponent<LoverIdleBridge>();
        proxy           = gameObject.AddComponent< RoleInfoProxy>();
        gameObject.AddComponent<LoverProxy>();                              //绑定恋人相关协议熵
	}
	
	private void Start ()
	{
		// Each tab change re-runs CheckLover, which decides by the selected toggle's name.
		EventDelegate.Add (toggleGroup.OnToggleChange, ToggleChangeHandler);

        // Child panels are found by GameObject name, so renaming those objects breaks the lookups;
        // the base panel is looked up under the name BaseOtherRoleInfoPanel.
        rolePropertyPanel       = GameUtils.GetComponentInChildrenByName<RolePropertyPanel>(gameObject, "RolePropertyPanel");
        baseRoleInfoPanel       = GameUtils.GetComponentInChildrenByName<BaseRoleInfoPanel>(gameObject, "BaseOtherRoleInfoPanel");
        roleLoverInfoPanel      = GameUtils.GetComponentInChildrenByName<RoleLoverInfoPanel>(gameObject, "RoleLoverInfoPanel");

        // show3d supplies the layer and target transform that each created model is spawned under.
        show3d = transform.GetComponentInChildren<UIShow3D>();
	}
    
    /// <summary>
    /// 清理当前显示模型
    /// </summary>
    public void Clear()
    {
        // Destroys all three model GameObjects and nulls the fields, so the next SetAvatar and
        // ShowLover create fresh models.
        if (player != null)
        {
            GameObject.Destroy(player.gameObject);
            player = null;
        }
        if (loverMyPlayer != null)
        {
            GameObject.Destroy(loverMyPlayer.gameObject);
            loverMyPlayer = null;
        }
        if (loverPlayer != null)
        {
            GameObject.Destroy(loverPlayer.gameObject);
            loverPlayer = null;
        }
    }

    /// <summary>
    /// 设置被查询角色的信息
    /// </summary>
    /// <param name="info"></param>
    public void SetRoleInfo(PlayerPublicInfo info)
    {
        // playerInfo must be set before the coroutines start, because both read playerInfo.RoleID
        // and SetAvatar returns early while it is null. The three requests run independently, so
        // their replies can arrive in any order.
        playerInfo = info;
        rolePropertyPanel.SetRole(playerInfo);
        baseRoleInfoPanel.SetRole(playerInfo);
        roleLoverInfoPanel.SetRole(playerInfo);

        StartCoroutine(GetLoverInfo());
        StartCoroutine(GetRolePrivateInfo());
        proxy.GetAvatarInfo();
    }

    /// <summary>
    /// 设置当前显示玩家爱情之舟信息
    /// </summary>
    private IEnumerator GetLoverInfo()
    {
        // Requests the lover record for the queried role and yields until a reply or an error
        // arrives.
        WaitForResp<RLSGetLoverInfoReq, RLSGetLoverInfoResp> net = new WaitForResp<RLSGetLoverInfoReq, RLSGetLoverInfoResp>(new RLSGetLoverInfoReq() { roleID = playerInfo.RoleID });
        yield return StartCoroutine(net);

		// A lover is stored only when there is no error and both loverInfo and its friendship
		// exist; otherwise lover keeps its previous value, and CheckLover runs either way.
		if (net.error == null && net.resp.loverInfo != null && net.resp.loverInfo.loverFrindship != null)
        {
            lover = new LoverVO();
            lover.friendShip = net.resp.loverInfo.loverFrindship;
            lover.RoleId = net.resp.loverInfo.loverID;
            lover.loverInfo = net.resp.loverInfo;

            CheckLover();
        }
        else
        {
            CheckLover();
        }
    }

    /// <summary>
    /// 切换角色信息和恋人信息
    /// </summary>
    private void ToggleChangeHandler()
    {
        CheckLover();
    }

    /*显示和恋人信息时会涉及到恋人信息显示和恋人模型显示两个相同*/
    /// <summary>
    /// 直接显示恋人信息和恋人模型
    /// </summary>
    private void CheckLover()
    {
        // Both panels are refreshed on every call, including with a null lover, before the models
        // are chosen.
        roleLoverInfoPanel.SetLoverInfo(lover);
        baseRoleInfoPanel.SetLoverInfo(lover);
        //当没有恋人时，直接显示角色模型
        if (lover == null)
        {
            HideLover();
            ShowPlayer();
            return;
        }

        // The lover view depends on the selected toggle's GameObject being named exactly Lover;
        // any other tab shows the solo model.
        if (toggleGroup.selected.name == "Lover")           //当显示恋人时，直接显示
        {
            HidePlayer();

            ShowLover();
        }
        else                                                //当未显示恋人时，不直接显示
        {
            HideLover();
            ShowPlayer();
        }
    }

    /// <summary>
    /// Creates the partner model on demand and hides the pair, then either re-shows the cached pair
    /// or starts GetLoverAvatar, which calls CheckLover again and re-enters here with
    /// needLoadLoverAvatar cleared.
    /// </summary>
    private void ShowLover()
    {
        baseRoleInfoPanel.SetLoverInfo(lover);
        if (lover != null)                                                              //是否有恋人
        {
            if (loverPlayer == null)
            {
                loverPlayer = SingletonBehaviour<EntityManager>.instance.CreatePlayer((uint)lover.friendShip.gender, show3d.layer, show3d.target);
                loverPlayer.AutoSetHeight = false;
            }
            
            // Hiding first also stops the idle effect, so the pair starts from a hidden state
            // before being re-shown below.
            HideLover();
            
            // loverMyPlayer exists only after SetAvatar; while it is missing, the else branch
            // starts another partner fetch.
            if (loverMyPlayer != null && loverPlayer != null && !needLoadLoverAvatar)
            {
				// With nKeepsakeSEID 0 the lookup is skipped and loverTokenEffectId keeps its
				// earlier value, as it also does when no effect matches the id and level.
				if (lover != null && lover.loverInfo != null && lover.loverInfo.nKeepsakeSEID != 0) {
					LoverInfo curInfo = lover.loverInfo;
					LoveToken.EffectInfo tmp = Singleton<LoveToken>.instance.getEffectByTypeIdAndLevel(curInfo.nKeepsakeSEID, curInfo.nKeepsakeLevel);
					if (tmp != null) {
						loverIdle.loverTokenEffectId = tmp.effectId;
					}

				}

                Utility.Show(loverMyPlayer.gameObject, true);
                Utility.Show(loverPlayer.gameObject, true);

                loverIdle.player1 = loverMyPlayer;
                loverIdle.player2 = loverPlayer;

                // The pose plays only once both the partner's and the queried role's public info
                // are known.
                if (loverRoleInfo != null && playerInfo != null)
                {
                    loverIdle.Play();
                }
            }
            else
            {
                StartCoroutine(GetLoverAvatar(lover));
            }
        }
    }

    /// <summary>
    /// 获取恋人形象
    /// </summary>
    /// <param name="lover"></param>
    private IEnumerator GetLoverAvatar(LoverVO lover)
    {
        //获取恋人形象
        RefData<PlayerPublicInfo> refData = new RefData<PlayerPublicInfo>();
        // Fills refData with the partner's public info. If it comes back null, nothing else
        // happens and needLoadLoverAvatar stays true, so the next ShowLover fetches again.
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRolePublicInfo(lover.loverInfo.loverID, refData));

        if (refData.data != null)
        {
            // If Clear ran during the wait, the field is null and the result is dropped.
            if (loverPlayer != null)
            {
                player.Hide();
                loverPlayer.Wear(refData.data.avatarList, true);
                loverRoleInfo = refData.data;

                if (firstShowLover == true)
                {
                    firstShowLover = false;
                    yield return new WaitForSeconds(0.5f);
                }
                needLoadLoverAvatar = false;
                // Re-entering CheckLover shows the pair only if the Lover tab is still selected;
                // DelayShow then reveals the 3D view after 0.3 seconds.
                CheckLover();   //加载完后 显示模型
                show3d.DelayShow(0.3f);
            }
        }
    }

    /// <summary>
    /// 隐藏恋人模型
    /// </summary>
    private void HideLover()
    {
        // The null checks let this run before any model is created; the idle effect is stopped
        // every time.
        if (loverPlayer != null)
        {
            loverPlayer.Hide();
        }
        if (loverMyPlayer != null)
        {
            loverMyPlayer.Hide();
        }
        loverIdle.StopEffect();
    }

    /// <summary>
    /// 显示角色模型
    /// </summary>
    private void ShowPlayer()
    {
        if (player != null)
        {
            player.Show();
        }
    }

    /// <summary>
    /// 隐藏角色模型
    /// </summary>
    private void HidePlayer()
    {
        if (player != null)
        {
            player.Hide();
        }
    }

    /// <summary>
    /// 获取角色其他信息
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetRolePrivateInfo()
    {
        // Asks for the private-scope info of exactly one role, the queried one.
        PDBGetRoleInfoReq req = new PDBGetRoleInfoReq();
        req.nRoleType = (int)RoleInfoScope.RoleInfoScope_Private;
        req.arrRoleID.Add(playerInfo.RoleID);

        WaitForResp<PDBGetRoleInfoReq, PDBGetRoleInfoResp> net = new WaitForResp<PDBGetRoleInfoReq, PDBGetRoleInfoResp>(req);
        yield return StartCoroutine(net);

		// Only element 0 is parsed, matching the single id sent; on an error the base panel is
		// left unchanged.
		if (net.error == null)
        {
            PlayerPrivateInfo privateInfo = new PlayerPrivateInfo();
            PlayerData.ParsePrivateInfo(net.resp.arrRolePrivateInfo[0], ref privateInfo);
            baseRoleInfoPanel.SetPrivateRole(privateInfo);
        }
    }

    /// <summary>
    /// Does nothing until SetRoleInfo has set playerInfo. The solo model is re-dressed with each
    /// new list, but loverMyPlayer is dressed only when first created, so later lists don't reach
    /// the pair copy.
    /// </summary>
    public void SetAvatar(List<uint> avaList)
    {

        if (playerInfo == null)
        {
            return;
        }
        //初始化角色形象
        if (player == null)
        {
            player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(playerInfo.Gender, show3d.layer, show3d.target);
            player.AutoSetHeight = false;
        }
        player.Wear(avaList, true);
        rolePropertyPanel.SetRole(playerInfo);

        VipPlayerBridge.Get(player.gameObject).BindRoleId(playerInfo.RoleID);

        if (loverMyPlayer == null)
        {
            loverMyPlayer = SingletonBehaviour<EntityManager>.instance.CreatePlayer(playerInfo.Gender, show3d.layer, show3d.target);
            VipPlayerBridge.Get(loverMyPlayer.gameObject).BindRoleId(playerInfo.RoleID);
            loverMyPlayer.AutoSetHeight = false;
            loverMyPlayer.Wear(avaList, true);
            loverMyPlayer.Hide();

            loverIdle.Play();
        }
    }

    /// <summary>
    /// Fills the chart named chartProgress with five Random.value numbers, each between 0 and 1.
    /// </summary>
    public void TestClick()
    {
        float[] progress = new float[5];

        for (int i = 0; i < progress.Length; ++i)
        {
            progress[i] = Random.value;
        }

        UIPolygonProress pg = GameUtils.GetComponentInChildrenByName<UIPolygonProress>(this.gameObject, "chartProgress");
        pg.progresses = progress;
    }

    /// <summary>
    /// StopEffect is skipped once the EffectManager singleton is gone, as can happen during
    /// teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (SingletonMonoBehaviour<EffectManager>.instance != null)
        {
            loverIdle.StopEffect();
        }
    }
}
