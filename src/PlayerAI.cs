/*
 * Moves the player over the A* graph from a direction input taken relative to the camera. Move
 * turns the player, projects one frame's step ahead, and moves only where the nearest node is
 * walkable. It then falls back to a walkability-constrained search and finally to a stuck check.
 * The player walks when it moves and idles otherwise, and the result reports whether it moved.
 */
using UnityEngine;

// 玩家控制.继承自自动寻路类,用来控制玩家移动.
[RequireComponent(typeof(HighController))]
public class PlayerAI : AStarMoveAI {
	public Camera useCamera;
    public Camera theCamera{
        get
        {
            if (useCamera != null)
                return useCamera;
            if (SingletonBehaviour<CameraManager>.instance != null)
                return SingletonBehaviour<CameraManager>.instance.GetMainCamera();
            return null;
        }
    }
	[Range(0,2)]
	public float stuckError = 1;
	//返回 False 阻挡有问题
	public bool Move(Vector3 dir) {
        // Riding another's mount or sitting blocks input. Otherwise any seat is left and automatic
        // movement is cancelled before the step.
        if (HasMount && !isSelfMount)
            return false;

        if (isSeating)
            return false;

        bool findPath = false;
		LeaveSeat ();
        StopAutoMove();
        if (AstarPath.active == null)
        {
            Idle();
            return false;
        }
         

        // Atan2(x, z) gives the input heading in degrees, for example 90 for dir (1,0,0). Adding
        // the camera's yaw makes the input relative to the view.
        float angle = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
		float yea = 0;
		if (theCamera)
			yea = theCamera.transform.eulerAngles.y;
        transform.rotation = Quaternion.Euler(0, angle + yea, 0);
        // The probe point is one frame's step ahead in world space. It is taken after the rotation
        // so that it lies along the new heading.
        Vector3 delta = transform.TransformPoint(Vector3.forward* Time.smoothDeltaTime * speed);
        Pathfinding.NNInfo info = AstarPath.active.GetNearest(delta);
        if (info.node != null && info.node.Walkable)
        {
            transform.position = delta;
            Walk();
            findPath = true;
        }
        else
        {
            Pathfinding.NNConstraint con = new Pathfinding.NNConstraint();
            con.constrainWalkability = true;
            con.constrainArea = false;
            con.constrainTags = false;
            con.constrainDistance = false;
            con.graphMask = -1;
            // Only walkability constrains this search, across all graphs, and a hit snaps the
            // player to the clamped position on that node.
            info = AstarPath.active.GetNearest(delta, con);
            if (info.node != null && info.node.Walkable)
            {
                transform.position = info.clampedPosition;
                Walk();
                findPath = true;
            }
            else
            {
                Pathfinding.NNInfo nodeInfo = AstarPath.active.GetNearest(transform.position);
                // This branch runs when nothing walkable was found ahead. If the player's own node
                // is unwalkable and a node stuckError units ahead is walkable, the one-frame step
                // is taken anyway.
                if (nodeInfo.node != null && !nodeInfo.node.Walkable)
                {
                    sdolib.DebugerLog.Log("卡死");
                    Vector3 newdelta = transform.TransformPoint(Vector3.forward * stuckError);
                    info = AstarPath.active.GetNearest(newdelta);
                    if (info.node != null && info.node.Walkable)
                    {
                        transform.position = delta;
                        Walk();
                        findPath = true;
                    }
                    else
                    {
                        Idle();
                    }
                }
                else {
                    Idle();
                }
            }
        }
		return findPath;
	}
}
