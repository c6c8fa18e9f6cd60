/*
 * Moves an avatar along A* paths through a BaseAIPath component added in Init, sits it on seats,
 * and picks its idle look from the current scene area. AutoMove turns path search on and calls
 * Walk, which first leaves any seat. Reaching the target calls OnTargetReached, which turns search
 * off and idles. While moving, Update raises speed after a delay, and Idle sets it back to 1.
 * Seat, area and optimize state all feed ResetIdle, which chooses what to show and then fires
 * OnIdleChangedAction.
 */
using UnityEngine;
using Pathfinding;
using System;

[RequireComponent(typeof(HighController))]
public class AStarMoveAI : AvatarCharacterControl {
	#region field
	/// <summary>
	/// 开始跑步的时间
	/// </summary>
	protected float startTime;
	/// <summary>
	/// 是否正在跑
	/// </summary>
	protected bool moving;
	#endregion

	#region AIPath移动

	#region field
	/// <summary>
	/// 最大速度
	/// </summary>
	public float maxSpeed = 3;
	/// <summary>
	/// 多少秒后达到最大速度
	/// </summary>
	public float changeSpeedTime = 3;
	public Action OnIdleChangedAction;
	protected bool mIsSeating;
	private GameObject aim;
	protected BaseAIPath aiPath;
	private SeatData mSeat;
	private int mSitSeatID = SeatData.Invalid_ID;
	private int effectIndex;
	#endregion

	#region property

	public bool isSeating { get { return mIsSeating; } }

	public int SeatId
	{
		get
		{
			if (mSeat != null)
				return mSeat.nID;
			return SeatData.Invalid_ID;
		}
	}

	/// <summary>
	/// Only the setter is overridden; each new value is also pushed to the path component so both
	/// keep the same speed.
	/// </summary>
	public override float speed {
		set{
			base.speed = value;
			if(aiPath != null){
				aiPath.speed = speed;
			}
		}
	}

	public bool canMove
	{
		get
		{
			if (aiPath != null)
				return aiPath.canMove;
			return false;
		}
	}
	#endregion struct

	#region function
	private HighController highController;
	/// <summary>
	/// Subscribes OnTargetReached to the path's reached list, then turns movement and search off so
	/// the avatar stays put until AutoMove is called.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		highController = gameObject.GetComponent<HighController>();
		aiPath = gameObject.AddComponent<BaseAIPath>(); 

		if (aim != null)
		{
			aiPath.target = aim.transform;
		}
		aiPath.speed = mSpeed;
		observer.Add(aiPath.OnTargetReachedAction, OnTargetReached);
		StopAutoMove();
	}

	public void SetAim(GameObject a)
	{
		aim = a;
		if(aiPath != null){
			aiPath.target = aim.transform;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (aim != null)
		{
			Destroy(aim);
			aim = null;
		}
	}

	//为了优化需求加的模拟玩家
	protected OptimizeActor optimizeActor;
	private bool optimized;
	public void ShowOptimizeActor()
	{
	}

	public void ShowNormalActor()
	{
		if(!optimized)
			return;

		if(optimizeActor != null)
		{
			optimized = false;
			ResetIdle();
		}
	}

	/// <summary>
	/// Writes dest into the position of the target transform already given to the path, so SetAim
	/// must have supplied a target before this can move anything.
	/// </summary>
	public void AutoMove(Vector3 dest)
	{
		if (aiPath != null)
		{
			aiPath.canMove = true;
			aiPath.canSearch = true;
			aiPath.target.position = dest;
		}
		Walk();
	}

	SceneArea mArea;
	/// <summary>
	/// Entering the area already held does nothing. A different held area is left first, so
	/// ResetIdle runs once on exit and again for the new area.
	/// </summary>
	public void EnterArea(SceneArea area)
	{
		if(mArea == area)
			return;
		
		if(mArea != null)
		{
			ExitArea(mArea);
		}
		mArea = area;
		ResetIdle();
	}

	#region sitdown
	protected override ActorCharacterControl.IdleData GetDefaultIdleData()
	{
		if(mArea != null)
		{
			return mArea.idleData;
		}
		return base.GetDefaultIdleData();
	}
	/// <summary>
	/// The height controller is off while seated or riding another's mount. With an optimize actor
	/// present, the optimized flag picks that actor or the normal body. Otherwise a seat shows the
	/// seat pose and hides the avatar's own mount, and any other case falls back to the base idle.
	/// </summary>
	protected override void ResetIdle()
	{
		if(highController != null)
		{
			if(mSeat != null || OnOtherMount)
			{
				highController.enabled = false;
			}
			else
			{
				highController.enabled = true;
			}
		}

		if(optimizeActor != null) //模拟玩家设定
		{
			if(optimized)
			{
				Utility.Show(optimizeActor.gameObject, true);
				actor.HideEntityRoot();
				SetCharacter(optimizeActor);
				CheckActorDisplayState();
			}
			else
			{
				Utility.Hide(optimizeActor.gameObject);
				actor.ShowEntityRoot();
				base.ResetIdle();
			}
		}
		else
		{
			if(mSeat != null)
			{
				if (isSelfMount)
				{
					HideSelfMount();
				}
				SetCharacter(mSeat);
				CheckActorDisplayState();
			}
			else
			{
				base.ResetIdle();
			}
		}
		DispatchIdleChangeAction();
	}
	protected override void CheckActorHalo()
	{
		if (mSeat != null)
		{
			actor.ShowHalo(false);
		}
		else
		{
			base.CheckActorHalo();
		}
	}
	protected override void CheckActorShadow()
	{
		if (mSeat != null)
		{
			actor.ShowShadow(false);
		}
		else
		{
			base.CheckActorShadow();
		}
	}
	#endregion

	public void ExitArea(SceneArea area)
	{
		if(mArea == area)
		{
			mArea = null;
		}
		ResetIdle();
	}

	public void StopAutoMove()
	{
		if (aiPath != null)
		{
			aiPath.canMove = false;
			aiPath.canSearch = false;
		}
	}

	public void StopMove()
	{
		Idle();
	}

	public Action OnAction_TargetReached;
	public void OnTargetReached()
	{
		StopAutoMove();
		StopMove();
		if (OnAction_TargetReached != null)
		{
			OnAction_TargetReached();
		}
	}

	public override void Idle()
	{
		base.Idle();
		if (moving)
		{
			// Resets the ramp so the next walk starts again from speed 1.
			speed = 1;
			moving = false;
		}
	}

	public override void Walk()
	{
		LeaveSeat();
		base.Walk();
		if (!moving)
		{
			startTime = Time.time;
			moving = true;
		}
	}

	protected override void Update()
	{
		// Example: with changeSpeedTime 3 and maxSpeed 3, a walk from speed 1 keeps that speed for
		// 3 seconds, then gains about 1 per second for about 2 more seconds. The check comes
		// before the add, so the last step can end a little above maxSpeed.
		if (moving && speed < maxSpeed)
		{
			if (Time.time - startTime >= changeSpeedTime)
			{
				speed = speed + Time.deltaTime;
			}
		}
		base.Update();
	}
	#endregion
	#endregion

	public void doSit( SeatData seat, int index = 0 )
	{
		if(seat == null)
		{
			Idle();
			return;
		}

		if(HasMount)
			return;


		StopAutoMove();
		StopMove();
		// ORs in whether the index is valid, so an invalid index leaves the flag as it was.
		mIsSeating |= seat.IsValidIndex(index);
		EnterSeat(seat, index);
	}

	protected void EnterSeat(SeatData seat, int index = 0)
	{
		if (seat == null) return;
		if(!seat.IsValidIndex(index))
			return;
		
		// A seat still held is given up first, as LeaveSeat does.
		if (mSeat != null && actor != null)
			mSeat.LeaveSeat(actor);
		// The seat fields are stored even without an actor; only when there is an actor is the
		// idle rebuilt and the seat taken.
		mSitSeatID = seat.nID;
		mSeat = seat;
		
		if (actor != null) {
			ResetIdle();
			seat.Seat(actor, index);
		}
	}
	
	public void LeaveSeat()
	{	
		// If no seat id is recorded there is nothing to leave. Otherwise the id and flag are
		// cleared and the idle look is rebuilt.
		if (mSitSeatID == SeatData.Invalid_ID)
			return;
		
		if (actor != null) {
			mSeat.LeaveSeat(actor);
			mSeat = null;
		}
		
		mSitSeatID = SeatData.Invalid_ID;
		mIsSeating = false;
		ResetIdle();
	}

	private void DispatchIdleChangeAction()
	{
		if (OnIdleChangedAction != null)
		{
			OnIdleChangedAction();
		}
	}
	
	public  bool IsIn( int seatID )
	{
		// With no seat this returns false, even when seatID equals SeatData.Invalid_ID.
		if (mSitSeatID == SeatData.Invalid_ID)
			return false;
		
		return mSitSeatID == seatID;	
	}

	//工作状态不能自动走
	public override void Work()
	{
		StopAutoMove();
		base.Work();
	}
}
