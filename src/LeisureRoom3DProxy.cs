/*
 * Drives the local player and the other players in a 3D leisure room: seating, riding another
 * player's mount, passing through area gates, invitations and clicking on roles. Mouse clicks are
 * turned into picks in Update, and a confirmed click sends the player's PlayerAI along a path to a
 * seat or gate. When OnTargetReached fires, DelaySit or DelayEnterArea finishes the action. Server
 * broadcasts arrive in GASDoActionNoti and are replayed on other players' AStarMoveAI components.
 * While the local player moves, the position is sent once a second. bSendingNet and CanMove keep
 * input from overlapping a request still waiting for its reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using SDO;

public class LeisureRoom3DProxy : BaseProxy<IRoom3DProxy>
{

    /// <summary>
    /// Created in Awake, so it exists before any handler here uses it. It decides per role whether
    /// movement is allowed and can interrupt action cards.
    /// </summary>
    UseItemProxy useItemProxy;

    /// <summary>
    /// Sets the entity layer and seat table before subscribing to stage events. Seats must already
    /// be known when a created player's seated state is replayed through Sit.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        EntityLayer = LayerMask.NameToLayer("Entity");
        CollectSeatData(SingletonMonoBehaviour<SdoSceneManager>.instance.GetGameScene());
        RegistNet();

        useItemProxy = gameObject.AddComponent<UseItemProxy>();
        observer.Add<long>(useItemProxy.OnPlayerStopAction, PlayerStopActionHandler);

        gameObject.AddComponent<Room3DProxy.LoverTokenEffectProxy>();

        observer.Add<RoleKey>(SingletonMonoBehaviour<StageManager>.instance.OnPlayerCreatedAction, OnPlayerCreated);
        observer.Add<RoleKey>(SingletonMonoBehaviour<StageManager>.instance.OnPlayerRemovedAction, OnPlayerRemoved);

        observer.Add<RoleKey, Vector3>(SingletonMonoBehaviour<StageManager>.instance.MovePlayerToPostionAction, MovePlayerToPostionActionHandler);
    }

    /// <summary>
    /// Only handles requests for the local role, and only while CanMove allows it. Other roles are
    /// moved by server broadcasts instead.
    /// </summary>
    void MovePlayerToPostionActionHandler(RoleKey roleKey, Vector3 worldPostion){
        if (roleKey.roleId == SingletonMonoBehaviour<RoleManager>.instance.RoleId && CanMove()){
            MoveRole(roleKey.roleId, worldPostion); 
        }
    }

    void PlayerStopActionHandler(long roleId){
        if (IsMySelf(roleId)){
            MyRoleStop();
        }
    }

    /// <summary>
    /// Drops the leaving player's AI from the list used for actor display. The action card is
    /// interrupted even when no Player object is found for the key.
    /// </summary>
    public void OnPlayerRemoved(RoleKey key)
    {
        Player player = SingletonMonoBehaviour<StageManager>.instance.GetPlayer(key);
        if (player != null)
        {
            AStarMoveAI ai = player.GetComponent<AStarMoveAI>();
            if (ai != null && allPlayers.Contains(ai))
            {
                allPlayers.Remove(ai);
            }
        }
        useItemProxy.InterruptActionCard(key.roleId);
    }

    /// <summary>
    /// Both branches give the AI a fresh aim object and the same speed. For the local role GetMyAI
    /// also subscribes this proxy to its events. Players are added to allPlayers once; duplicates
    /// are skipped.
    /// </summary>
    void OnPlayerCreated(RoleKey key){
        Player player = SingletonMonoBehaviour<StageManager>.instance.GetPlayer(key);
        if (player == null) return;
        AStarMoveAI ai;
        if (IsMySelf(key.roleId))
        {
            ai = GetMyAI();
            ai.SetAim(new GameObject("target"));
            ai.speed = 1.4f; //根据目前的走跑动画修改速度
        }
        else
        {
            ai = GetMoveAI(key.roleId);
            ai.SetAim(new GameObject("target"));
            ai.speed = 1.4f;
        }
        // A role that joined while already seated or mounted has room detail. Its state is
        // replayed so it appears in the right pose.
        RoleRoomDetail roomDetail = SingletonMonoBehaviour<WaitingRoomManager>.instance.roomInfo.GetRoleRoomDetailByRoleId(key.roleId);
        if (roomDetail != null && roomDetail.detailInfo != null)
        {
            StartCoroutine(CheckRoleAct(roomDetail));
        }
        if (!allPlayers.Contains(ai))
            allPlayers.Add(ai);
    }

    /// <summary>
    /// Waits one frame, then replays the stored action state: a hidden-sit state seats the role at
    /// the stored position and index. A mount state puts it on the stored mount owner. Any other
    /// state does nothing.
    /// </summary>
    IEnumerator CheckRoleAct(RoleRoomDetail roleDetail)
    {
        //要等角色创建和摆放位置才可以计算
        yield return null;
        switch (roleDetail.generalInfo.acState)
        {
            case SDO.ActionState.AS_HIDSITDOWN:
                Sit(roleDetail.generalInfo.nRoleID, roleDetail.detailInfo.nPosID, roleDetail.detailInfo.nPosIdex);
                break;
            case SDO.ActionState.AS_MOUNT:
                SitOnMount(roleDetail.generalInfo.nRoleID, roleDetail.detailInfo.nPlaneRoleID);
                break;
        }
    }

    #region 给外部调用的角色操作
    /// <summary>
    /// Movement is cancelled by CanMove, by a missing AI, or when ai.Move rejects the direction.
    /// Position sync only starts after a move was accepted.
    /// </summary>
    public void MyRoleMove(Vector3 dir)
    {
        if(!CanMove())
        {
            return;
        }
        PlayerAI ai = GetMyAI();
        if (ai == null)
        {
            return;
        }
        if (!ai.Move(dir))
        {
            return;
        }

        StartSynchroPosition();
    }

    /// <summary>
    /// A seated player is left in place and sync is not stopped here. Otherwise pathing and
    /// movement stop, and StopSynchroPosition sends one final position.
    /// </summary>
    public void MyRoleStop()
    {
        if(!CanMove())
        {
            return;
        }
        PlayerAI ai = GetMyAI();
        if (ai != null)
        {
            if (ai.isSeating)
            {
                return;
            }
            ai.StopAutoMove();
            ai.StopMove();
        }
            
        StopSynchroPosition();
    }

    //坐下
    public void MyRoleSitSeat(long roleId)
    {

    }

    //座骑上
    public void MyRoleSitMount(long roleId)
    { 
    }

    //邀请
    static float LastInviteTime = 0;
    /// <summary>
    /// The invite cooldown lives in static fields, so it carries over to any later instance of this
    /// proxy. LastInviteTime of 0 means no invite has been confirmed yet.
    /// </summary>
    static float InviteCDTime = 30f;
    public void InvitationBtnHandler()
    {
        SelectFriendPanel.UIInitData uiData = new SelectFriendPanel.UIInitData();
        uiData.SingleSelectCallBack = InvitationRoleHandler;
        uiData.type = SelectFriendPanel.UIType.RoomPlayers;
        uiData.exceptList = new long[] { SingletonMonoBehaviour<RoleManager>.instance.RoleId };
        uiData.title = Singleton<StringTableReader>.instance.GetItem("@51BF");
        if (LastInviteTime != 0)
        {
            // Remaining cooldown in seconds. Example: last invite at 100 s, panel opened at 110 s,
            // gives 30 - 110 + 100 = 20 s. Once more than 30 s have passed the value goes
            // negative.
            uiData.CDTime = InviteCDTime - Time.realtimeSinceStartup + LastInviteTime;
        }
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.SelectFriendPanel, new UIData<SelectFriendPanel.UIInitData>(uiData));
    }

    void InvitationRoleHandler(long roleId)
    {
        StartCoroutine(InvitationRoleNet(roleId));
    }

    /// <summary>
    /// The invite type depends on the local player's state. Seated players invite to their seat and
    /// pass the seat id. Players on their own mount invite to the mount. In any other state nothing
    /// is sent and the cooldown is not started.
    /// </summary>
    IEnumerator InvitationRoleNet(long roleId)
    {
        GASDoActionReq req = new GASDoActionReq();
        if (myAI.isSeating){
            req.actionID = ActionID.AID_INVITATION_TO_SIT;
            req.arr32Params.Add(myAI.SeatId); 
        }else if (myAI.OnSelfMount){
            req.actionID = ActionID.AID_INVITATION_TO_MOUNT;
        }else{
            yield break;
        }
        req.arr64Params.Add(roleId);
        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        WaitForResp<GASDoActionReq, GASDoActionResp> net = new WaitForResp<GASDoActionReq, GASDoActionResp>(req);
        yield return StartCoroutine(net);

        // The cooldown starts only after a reply without error. A failed request leaves the player
        // free to invite again at once.
        if (net.error == null) //只有收到回复，才正确发送了邀请
        {
            LastInviteTime = Time.realtimeSinceStartup;
        }
    }

    //离开逗留地
    public void MyRoleLevel()
    {
        PlayerAI ai = GetMyAI();
        if (ai.isSeating)
        {
            if (ai != null)
            {
                ai.StopAutoMove();
                ai.StopMove();
                ai.LeaveSeat();
            }
            StopSynchroPosition();
        }
        else if (ai.OnMount)
        {
            if (ai.OnSelfMount){
                Singleton<MessageBoxManager>.instance.ShowMessage("自己的飞骑不能");
            }else{
                StartCoroutine(DelayComeDownMount());
            }
        }
    }

    //移动角色
    public void MoveRole(long roleId, Vector3 position)
    {
        if (!useItemProxy.CanMove(roleId))
        {
            return;
        }
        AStarMoveAI ai = GetMoveAI(roleId);
        if (ai != null)
        {
            ai.AutoMove(position);
        }
    }

    /// <summary>
    /// Sends gate id, area id and a direction flag: 0 when the player is already inside the area
    /// (exit), 1 otherwise (enter). bSendingNet blocks CanMove until the reply arrives, and the
    /// picked gate is cleared afterwards.
    /// </summary>
    IEnumerator SendEnterOrExitArea()
    {
        bSendingNet = true;
        PlayerAI ai = GetMyAI();
        GASDoActionReq req = new GASDoActionReq();
        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.actionID = ActionID.AID_ENTER_OR_EXIT_AREA;
        req.arr32Params.Add(pickAreaGate.Id);
        req.arr32Params.Add(pickAreaGate.area.Id);

        if (pickAreaGate.area.IsIn(ai.transform))
        {
            //退出
            req.arr32Params.Add(0);
        }
        else
        {
            //进入
            req.arr32Params.Add(1);
        }

        WaitForResp<GASDoActionReq, GASDoActionResp> net = new WaitForResp<GASDoActionReq, GASDoActionResp>(req);
        yield return StartCoroutine(net);
        bSendingNet = false;

        pickAreaGate = null;
    }

    /// <summary>
    /// Asks the server to seat the local role. Once the request finishes, the pending seat is
    /// cleared whatever the result, so the next target reach will not retry it.
    /// </summary>
    IEnumerator SendSit(int nSeatID)
    {
        bSendingNet = true;
        GASDoActionReq req = new GASDoActionReq();
        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.actionID = ActionID.AID_HIDSITDOWN;
        req.arr32Params.Add(nSeatID);

        WaitForResp<GASDoActionReq, GASDoActionResp> net = new WaitForResp<GASDoActionReq, GASDoActionResp>(req);
        yield return StartCoroutine(net);
        bSendingNet = false;

        mWantSeatID = SeatData.Invalid_ID;
    }

    
    #endregion

    #region 收到服务器广播
    /// <summary>
    /// Dispatches server broadcasts by action id. Echoes of the local role's own movement and stop
    /// are ignored because the local AI already moved.
    /// </summary>
    private void GASDoActionNoti(GASDoActionNoti noti)
    {
        switch (noti.actionID)
        {
            case ActionID.AID_DESTPOINT:
                //启动自动移动，首先判断是否是自己，如果是自己忽略掉
                if (IsMySelf(noti.nRoleID))
                {
                    return;
                }
                // Positions travel as integers scaled by 1000, matching SendPositionToServer. For
                // example, params 1500, 0, -2250 decode to (1.5, 0, -2.25).
                Vector3 pos = new Vector3(noti.arr32Params[0] / 1000f, noti.arr32Params[1] / 1000f, noti.arr32Params[2] / 1000f);
                MoveRole(noti.nRoleID, pos);
                break;
            case ActionID.AID_STOP:
                if (IsMySelf(noti.nRoleID))
                {
                    return;
                }
                break;
            case ActionID.AID_HIDSITDOWN:
                //坐下消息      
                Sit(noti.nRoleID, noti.arr32Params[0], noti.arr32Params[1]);
                break;
            case ActionID.AID_ENTER_OR_EXIT_AREA:
				long roleId = noti.nRoleID;
				int gateId = noti.arr32Params[0];
				int areaId = noti.arr32Params[1];
				bool enter = noti.arr32Params[2] == 1;
				
				// Only the gate id and the enter flag (1 means enter) are used. useGate is true,
				// so the gate's Enter/Exit is called rather than the area's.
				EnterArea(roleId, gateId, enter, true);
				break;
            
            //被邀请者『受邀』消息
            case ActionID.AID_INVITATION_TO_SIT:
                // The invitee gets a 5 second confirm box. Accepting sets the seat as pending and
                // calls OnTargetReached directly, which starts DelaySit and the sit request. A
                // pending gate would take priority over the seat.
                Singleton<MessageBoxManager>.instance.ShowTimeOutComfirmBox(Singleton<StringTableReader>.instance.GetItem("agree_invite"), 5, delegate(MessageBoxManager.Result result) {
                    if (result == MessageBoxManager.Result.OK)
                    {
                        mWantSeatID = noti.arr32Params[0];
                        OnTargetReached();
                    }
                }, MessageBoxManager.Style.CancleAndOK);
                break;
            case ActionID.AID_INVITATION_TO_MOUNT:
                Singleton<MessageBoxManager>.instance.ShowTimeOutComfirmBox(Singleton<StringTableReader>.instance.GetItem("agree_invite"), 5, delegate(MessageBoxManager.Result result) {
                    if (result == MessageBoxManager.Result.OK)
                    {
                        // The broadcast's role id is the inviter. DelaySitOnMount asks the server
                        // to mount that role's mount.
                        long newRoleId = noti.nRoleID;
                        StartCoroutine(DelaySitOnMount(newRoleId));
                    }
                }, MessageBoxManager.Style.CancleAndOK);
                break;
            case ActionID.AID_MOUNT:
                //骑坐骑
                if (noti.arr64Params.Count <= 0)
                {
                    ComeDownMount(noti.nRoleID);
                }
                else
                {
                    SitOnMount(noti.nRoleID, noti.arr64Params[0]);
                }
                break;
        }
    }
    #endregion

    #region 移动角色的方法

    //坐下
    void Sit(long roleId, int posId, int index)
    {
        SeatData seat = GetSeatData(posId);
        if (seat == null) return;

        AStarMoveAI ai = GetMoveAI(roleId);
        if (ai != null)
        {
            ai.doSit(seat, index);
        }
    }

    /// <summary>
    /// Nothing happens unless both AIs exist and the target player has a mount. The mount owner's
    /// AI receives the rider's transform.
    /// </summary>
    void SitOnMount(long roleId, long targetRoleId)
    {
        AStarMoveAI ai = GetMoveAI(roleId);
        AStarMoveAI targetAI = GetMoveAI(targetRoleId);
        Actor player = SingletonMonoBehaviour<StageManager>.instance.GetPlayer(targetRoleId);
        if (ai != null && targetAI != null && player != null && player.HasMount())
        {
            targetAI.SitOnMount(ai.transform);
        }
    }

    void ComeDownMount(long roleId)
    {
        AStarMoveAI ai = GetMoveAI(roleId);
        if (ai != null)
        {
            ai.ComeDownMount();
        }
    }

    /// <summary>
    /// useGate chooses between going through the gate object and moving straight into or out of its
    /// area.
    /// </summary>
    void EnterArea(long roleId, int gateId, bool enter, bool useGate)
    {
        CloseSceneAreaGate gate = CloseSceneAreaGate.Get(gateId);
        if (gate == null)
        {
            return;
        }

        AStarMoveAI ai = GetMoveAI(roleId);
        if (ai != null)
        {
            if (useGate)
            {
				if(enter)
				{
					gate.Enter(ai.transform);
				}
				else
				{
					gate.Exit(ai.transform);
				}
            }
            else
            {
                if(enter)
				{
					gate.area.Enter(ai.transform);
				}
				else
				{
					gate.area.Exit(ai.transform);
				}
            }
        }

    }

    #endregion

    #region 内部回调函数

    /// <summary>
    /// Removes the handlers that GetMyAI attached, so the player's AI does not call back into a
    /// destroyed proxy.
    /// </summary>
    protected override void OnDestroy()
    {
        if (myAI != null)
        {
            myAI.OnAction_TargetReached -= OnTargetReached;
            myAI.OnIdleChangedAction -= OnIdleChanged;
        }


        base.OnDestroy();
    }

    /// <summary>
    /// When false, StartSynchroPosition and StopSynchroPosition do nothing, so no positions are
    /// sent.
    /// </summary>
    public bool SynchroPosition = true;
    /// <summary>
    /// Runs click detection for the 3D scene. Frames where the pointer is over UI, the main camera
    /// is missing or inactive, or MainCameraHasLayer(0) is true are skipped entirely.
    /// </summary>
    void Update()
    {
        if (UICamera.isOverUI) return;
        if (UICamera.Raycast(Input.mousePosition)) return;

        if (SingletonBehaviour<CameraManager>.instance == null || SingletonBehaviour<CameraManager>.instance.MainCamera == null || !SingletonBehaviour<CameraManager>.instance.MainCamera.isActiveAndEnabled)
        {
            return;
        }

        if (SingletonBehaviour<CameraManager>.instance.MainCameraHasLayer(0))
        {
            return;
        }

        // The pick is made on press, and the press position and time are stored to validate the
        // release.
        bMouseDown = Input.GetMouseButtonDown(0);
        if (bMouseDown)
        {
            Pick();
            MousePosition = Input.mousePosition;
            mouseTime = Time.time;
        }
        bMouseHoldDown = Input.GetMouseButton(0);

        // Release is only examined while something was picked on press.
        if (mPickSeatID != SeatData.Invalid_ID || mPickRole != null || pickAreaGate != null)
        {
            bMouseUp = Input.GetMouseButtonUp(0);
            if (bMouseUp)
            {
                // The previous frame must have had the button down or held, so a release with no
                // matching press is ignored.
                if ((bMouseDownOld || bMouseHoldDownOld))
                {
                    // A click must be shorter than clickTime and move less than clickError pixels.
                    // Example: press at 2.0 s, release at 2.2 s after 3 px is a click. A 0.4 s
                    // hold or a 6 px drag is not.
                    if (Time.time - mouseTime < clickTime && (Input.mousePosition - MousePosition).magnitude < clickError)
                    {
                        //点击范围内
                        int seatID = mPickSeatID;
                        Transform tsRole = mPickRole;
                        CloseSceneAreaGate area = pickAreaGate;
                        // Picks again at release and acts only if the same target is still under
                        // the cursor. Seats are checked first, then roles, then gates.
                        Pick();
                        if (mPickSeatID != SeatData.Invalid_ID && mPickSeatID == seatID)
                        {
                            OnSeatClicked(mPickSeatID);
                        }
                        else if (mPickRole != null && mPickRole == tsRole)
                        {
                            OnRoleClicked(mPickRole);
                        }
                        else if (pickAreaGate != null && area == pickAreaGate)
                        {
                            OnAreaClicked(pickAreaGate);
                        }
                    }
                }
                //点击松开时，清除拾取标识
                {
                    // The gate pick is not cleared here. Pick replaces it on the next press.
                    mPickSeatID = SeatData.Invalid_ID;
                    mPickRole = null;
                }

            }
        }

        // Stored so the next frame can tell that this release follows a press.
        bMouseDownOld = bMouseDown;
        bMouseHoldDownOld = bMouseHoldDown;
    }

    float lastCheckOptimizeTime = 0;

    /// <summary>
    /// Runs at most once every 3 seconds. The comparer sorts players by descending distance from
    /// the local player, so the farthest comes first.
    /// </summary>
    private void CheckOptimizeActors()
    {
        if (Time.time - lastCheckOptimizeTime < 3f)
        {
            return;
        }
        lastCheckOptimizeTime = Time.time;
        AStarMoveAI myAi = GetMyAI();
        allPlayers.Sort(delegate(AStarMoveAI x, AStarMoveAI y)
            {
                float distX = Vector3.Distance(x.transform.position, myAi.transform.position);
                float distY = Vector3.Distance(y.transform.position, myAi.transform.position);
                if (distX > distY)
                {
                    return -1;
                }
                else if (distY > distX)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });
        for (int i = 0; i < allPlayers.Count; i++)
        {
            // Only index 0, the farthest player, gets the optimized actor unless it is the local
            // player. Every other player is shown normally.
            if (i < 1)
            {
                if (allPlayers[i] != myAi)
                {
                    allPlayers[i].ShowOptimizeActor();
                }
            }
            else
            {
                allPlayers[i].ShowNormalActor();
            }
        }
    }

    //射线Ray
    RaycastHit hit;
    float mouseTime;
    Vector3 MousePosition = Vector3.zero;
    /// <summary>
    /// Maximum press duration in seconds for a release to count as a click.
    /// </summary>
    public float clickTime = 0.3f;
    /// <summary>
    /// Maximum cursor travel in screen pixels between press and release for a click.
    /// </summary>
    public float clickError = 5f;
    //鼠标事件处理
    void Pick()
    {
        mPickSeatID = SeatData.Invalid_ID;
        mPickRole = null;
        pickAreaGate = null;

        if (theCamera == null)
        {
            return;
        }

        Ray ray = theCamera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit, 100f))
        {
            if (hit.transform.gameObject.tag == WalkableTag)
            {
                Debug.DrawLine(ray.origin, hit.point, Color.green);

                SeatData seat = hit.transform.GetComponent<SeatData>();
                if (seat != null && seat.Capacity > 0)
                {
                    mPickSeatID = seat.nID;
                }

                // Assigned even when the object has no gate component, so the gate pick becomes
                // null in that case.
                pickAreaGate = hit.transform.GetComponent<CloseSceneAreaGate>();
            }
            else if (hit.transform.gameObject.layer == EntityLayer)
            {
                mPickRole = hit.transform;
            }
        }
    }

    #endregion

    #region 处理拾取后的点击事件

    /// <summary>
    /// Ignored while movement is blocked, while a transform card or mount is active, for unknown
    /// seats, or when already in that seat. If the player is already pathfinding, the click only
    /// stops the path and a second click is needed to start a new one.
    /// </summary>
    void OnSeatClicked(int nID)
    {
        if (!CanMove()) { return; }
        PlayerAI ai = GetMyAI();
        if (ai.HasTransformCard)
        {
            return;
        }
        if (ai.HasMount)
        {
            return;
        }
        SeatData seat = GetSeatData(nID);
        if (seat == null)
        {
            return;
        }

        if (IsIn(seat.nID))
        {
            return;
        }

        if (IsPathFinding())
        {
            StopPathFinding();
            return;
        }

        // Walks to the path point of the seat's first location. Replays the seat's highlight
        // tweens from the start, records the seat as pending so OnTargetReached will sit, and
        // starts position sync.
        Transform tsTarget = seat.Locations[0].Path;
        if (tsTarget != null)
        {
            PathFinding(tsTarget.position);

            TweenScale tween = seat.gameObject.GetComponent<TweenScale>();
            if (tween != null)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
            TweenMaterialPower tmp = seat.gameObject.GetComponent<TweenMaterialPower>();
            if (tmp != null)
            {
                tmp.ResetToBeginning();
                tmp.PlayForward();
            }

            mWantSeatID = seat.nID;
            StartSynchroPosition();
        }
    }

    /// <summary>
    /// Uses the same checks as OnSeatClicked, plus ignoring clicks while this player is already
    /// passing through the gate.
    /// </summary>
    void OnAreaClicked(CloseSceneAreaGate area)
    {
        if (!CanMove()) { return; }
        if (area == null)
        {
            return;
        }
        PlayerAI ai = GetMyAI();
        if (ai.HasTransformCard)
        {
            return;
        }
        if (ai.HasMount)
        {
            return;
        }

        if (IsPathFinding())
        {
            StopPathFinding();
            return;
        }

        Transform tsTarget = null;
        if (ai != null)
        {
            if (area.IsPlaying(ai.transform))
            {
                //正在移动中，忽略本次操作
                return;
            }
            // Inside the area the player walks to the exit path point, outside to the entry path
            // point.
            if (area.area.IsIn(ai.transform))
            {
                tsTarget = area.exitPath;
            }
            else
            {
                tsTarget = area.enterPath;
            }
        }
        if (tsTarget != null)
        {
            PathFinding(tsTarget.position);

            TweenScale tween = area.GetComponent<TweenScale>();
            if (tween != null)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
            TweenMaterialPower tmp = area.GetComponent<TweenMaterialPower>();
            if (tmp != null)
            {
                tmp.ResetToBeginning();
                tmp.PlayForward();
            }

            // Records the gate as pending. OnTargetReached prefers it over a pending seat.
            mWantGateId = area.Id;
            StartSynchroPosition();
        }
    }

    /// <summary>
    /// The hit collider's Overlord host's parent must carry the Player. Any missing link ends the
    /// click silently.
    /// </summary>
    void OnRoleClicked(Transform role)
    {
        if (role == null)
        {
            return;
        }

        Overlord overlord = role.GetComponent<Overlord>();
        if (overlord == null || overlord.Host == null)
        {
            return;
        }

        Player player = overlord.Host.parent.GetComponent<Player>();
        if (player == null)
        {
            return;
        }

        SingletonMonoBehaviour<RoleManager>.instance.ShowRoomSimplePlayerInfo(SingletonMonoBehaviour<StageManager>.instance.GetRoleIdByPlayer(player));
    }

    /// <summary>
    /// Blocked when the item proxy forbids movement, while a request is waiting for its reply, or
    /// while the local player is seated. Returns true if myAI has not been resolved yet.
    /// </summary>
    public bool CanMove()
    {
        if (!useItemProxy.CanMove(SingletonMonoBehaviour<RoleManager>.instance.RoleId))
        {
            return false;
        }
        if (bSendingNet)
        {
            return false;
        }
        if (myAI != null && myAI.isSeating)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called by the local AI when a path ends and also after accepting a seat invite. The pending
    /// gate is handled before the pending seat.
    /// </summary>
    public void OnTargetReached()
    {
        //开启进入或离开区域
        if (mWantGateId != CloseSceneAreaGate.Invalid_ID)
        {
            StartCoroutine(DelayEnterArea());
        }
        //开启坐下
        else if (mWantSeatID != SeatData.Invalid_ID)
        {
            StartCoroutine(DelaySit());
        }
    }

    /// <summary>
    /// Keeps the view's sit-down state in line with the AI. GetMyAI also calls this once on first
    /// lookup.
    /// </summary>
    void OnIdleChanged()
    {
        view.SitDown(myAI.isSeating);
    }

    /// <summary>
    /// Waits for the frame to end, stops the player (which sends a final position), then passes the
    /// player through the pending gate and clears it.
    /// </summary>
    IEnumerator DelayEnterArea()
    {
        yield return new WaitForEndOfFrame();
        MyRoleStop();

        CloseSceneAreaGate gate = CloseSceneAreaGate.Get(mWantGateId);
        if (gate != null)
        {
            gate.EnterOrExit(myAI.transform);
        }
        mWantGateId = CloseSceneAreaGate.Invalid_ID;
    }

    /// <summary>
    /// Sends a mount request with no target role, which the broadcast handler treats as a dismount.
    /// bSendingNet blocks movement until the reply arrives.
    /// </summary>
    IEnumerator DelayComeDownMount()
    {
        yield return new WaitForEndOfFrame();
        MyRoleStop();

        bSendingNet = true;
        //请求下骑
        WaitForResp<GASDoActionReq, GASDoActionResp> net = new WaitForResp<GASDoActionReq, GASDoActionResp>(new GASDoActionReq()
        {
            nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId,
            actionID = ActionID.AID_MOUNT
        });
        yield return StartCoroutine(net);
        bSendingNet = false;
    }

    /// <summary>
    /// Stops the player first, then asks to mount the given role's mount. Movement is blocked until
    /// the reply.
    /// </summary>
    IEnumerator DelaySitOnMount(long roleId)
    {
        yield return new WaitForEndOfFrame();
        MyRoleStop();

        bSendingNet = true;
        GASDoActionReq req = new GASDoActionReq();
        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.actionID = ActionID.AID_MOUNT;
        req.arr64Params.Add(roleId);
        WaitForResp<GASDoActionReq, GASDoActionResp> net = new WaitForResp<GASDoActionReq, GASDoActionResp>(req);
        yield return StartCoroutine(net);
        bSendingNet = false;
    }

    /// <summary>
    /// Stops the player and sends the sit request for the pending seat. SendSit clears the seat
    /// when done.
    /// </summary>
    IEnumerator DelaySit()
    {
        yield return new WaitForEndOfFrame();
        MyRoleStop();
        StartCoroutine(SendSit(mWantSeatID));
    }

    #endregion

    #region 寻路
    public void PathFinding(Vector3 pos)
    {
        PlayerAI ai = GetMyAI();
        if (ai != null)
        {
            ai.AutoMove(pos);
        }
    }

    public void StopPathFinding()
    {
        PlayerAI ai = GetMyAI();
        if (ai != null)
        {
            ai.StopAutoMove();
            ai.StopMove();
        }
    }

    public bool IsPathFinding()
    {
        PlayerAI ai = GetMyAI();
        if (ai != null)
        {
            // The AI's canMove flag is read as 'a path is in progress'.
            return ai.canMove;
        }
        return false;
    }

    bool IsIn(int seatID)
    {
        PlayerAI ai = GetMyAI();
        if (ai == null)
        {
            return false;
        }
        return ai.IsIn(seatID);
    }
    #endregion

    #region 网络相关

    bool bSendingNet;

    /// <summary>
    /// InvokeRepeating starts sending at once and then every second. SendPosToServer keeps repeated
    /// calls from adding more schedules.
    /// </summary>
    protected void StartSynchroPosition()
    {
        if (!SynchroPosition)
        {
            return;
        }

        if (!SendPosToServer)
        {
            InvokeRepeating("SendPositionToServer", 0, 1);
            SendPosToServer = true;
        }
    }

    protected void StopSynchroPosition()
    {
        if (!SynchroPosition)
        {
            return;
        }

        // One last send before cancelling, so the server gets the stopping point.
        SendPositionToServer();
        CancelInvoke("SendPositionToServer");
        SendPosToServer = false;
    }

    bool SendPosToServer = false;
    /// <summary>
    /// Positions are local, multiplied by 1000 and truncated to int. Example: x = 1.2345 becomes
    /// 1234. Error display is turned off for these frequent requests. With no local player the flag
    /// is reset.
    /// </summary>
    private void SendPositionToServer()
    {
        Player player = SingletonMonoBehaviour<StageManager>.instance.MyPlayer;
        if (player != null)
        {
            Vector3 pos = player.transform.localPosition;
            GASDoActionReq req = new GASDoActionReq();
            req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
            req.actionID = ActionID.AID_DESTPOINT;
            req.arr32Params.Add((int)(pos.x * 1000f));
            req.arr32Params.Add((int)(pos.y * 1000f));
            req.arr32Params.Add((int)(pos.z * 1000f));
            WaitForResp<GASDoActionReq, GASDoActionResp> net = new WaitForResp<GASDoActionReq, GASDoActionResp>(req);
            net.showError = false;
        }
        else
        {
            SendPosToServer = false;
        }
    }
    #endregion

    #region 逻辑数据相关
    /// <summary>
    /// Rebuilds the seat table from every SeatData under the scene. A null scene leaves the table
    /// empty.
    /// </summary>
    public void CollectSeatData(GameObject scene)
    {
        ClearSeatData();
        if (scene == null)
        {
            return;
        }
        SeatData[] seatArray = scene.GetComponentsInChildren<SeatData>();
        if (seatArray == null)
        {
            return;
        }
        foreach (SeatData seat in seatArray)
        {
            AddSeatData(seat);
        }
    }

    /// <summary>
    /// The first seat with a given id wins; later duplicates are ignored.
    /// </summary>
    public void AddSeatData(SeatData info)
    {
        if (seats.ContainsKey(info.nID))
        {
            return;
        }
        seats.Add(info.nID, info);
    }

    /// <summary>
    /// Returns null for an id not in the table, and callers treat that as 'do nothing'.
    /// </summary>
    public SeatData GetSeatData(int nID)
    {
        if (seats.ContainsKey(nID))
        {
            return seats[nID];
        }
        return null;
    }

    public void ClearSeatData()
    {
        seats.Clear();
    }

	Player GetPlayer(PlayerPublicInfo playerData)
	{
		return GetPlayer(playerData.RoleID);
	}

	Player GetPlayer(long roleId)
	{
		return SingletonMonoBehaviour<StageManager>.instance.GetPlayer(roleId);
	}

    /// <summary>
    /// Returns null when the role has no Player. The local role gets the cached PlayerAI, so its
    /// event wiring stays in one place.
    /// </summary>
    AStarMoveAI GetMoveAI(long roleId)
    {
		Player player = GetPlayer(roleId);
		if(player == null)
		{
			return null;
		}
		
        if (roleId == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
        {
            return GetMyAI();
        }
		
        return CharacterControl.Get<AStarMoveAI>(player.gameObject);
    }

    /// <summary>
    /// Resolved lazily and cached. Handlers are attached only at the first successful lookup, and
    /// the view is synced at once. Until the local Player exists this returns null and tries again
    /// on the next call.
    /// </summary>
    PlayerAI GetMyAI()
    {
        if (myAI == null)
        {
            Player player = SingletonMonoBehaviour<StageManager>.instance.MyPlayer;
            if (player != null)
            {
                myAI = CharacterControl.Get<PlayerAI>(player.gameObject);
                if (myAI != null)
                {
                    myAI.EnableSound = true;
                    myAI.OnAction_TargetReached += OnTargetReached;
                    myAI.OnIdleChangedAction += OnIdleChanged;
                    OnIdleChanged();
                }
            }
        }
        return myAI;
    }

    /// <summary>
    /// AIs of created players, kept for CheckOptimizeActors and pruned in OnPlayerRemoved.
    /// </summary>
    List<AStarMoveAI> allPlayers = new List<AStarMoveAI>();
    int EntityLayer;
    PlayerAI myAI;
    #endregion

    Dictionary<int, SeatData> seats = new Dictionary<int,SeatData>();

    bool bMouseDown;
    bool bMouseHoldDown;
    bool bMouseUp, bMouseDownOld, bMouseHoldDownOld;
	
	/// <summary>
	/// Targets picked on press. Invalid_ID or null means nothing picked.
	/// </summary>
	int mPickSeatID = SeatData.Invalid_ID;
	CloseSceneAreaGate pickAreaGate;
    Transform mPickRole;
    

    /// <summary>
    /// Targets reached by walking, then acted on in OnTargetReached. Invalid_ID means none pending.
    /// </summary>
    int mWantSeatID = SeatData.Invalid_ID;
    int mWantGateId = CloseSceneAreaGate.Invalid_ID;

    /// <summary>
    /// These three properties report false until the local AI has been resolved.
    /// </summary>
    public bool MyPlayerOnSeat{ get { if(myAI != null){ return myAI.isSeating; } return false; } }
    public bool MyPlayerOnSelfMount{get{if (myAI != null){return myAI.OnSelfMount;}return false;}}
    public bool MyPlayerOnOtherMount{ get { if (myAI != null) { return myAI.OnOtherMount; } return false; } }


    /// <summary>
    /// Null when there is no CameraManager, in which case Pick picks nothing.
    /// </summary>
    private Camera theCamera
    {
        get
        {
            Camera camera = null;
            if (SingletonBehaviour<CameraManager>.instance != null)
            {
                camera = SingletonBehaviour<CameraManager>.instance.MainCamera;
            }
            return camera;
        }
    }
    /// <summary>
    /// The tag that marks clickable seat and gate objects for Pick.
    /// </summary>
    public static readonly string WalkableTag = "Workable";
}
