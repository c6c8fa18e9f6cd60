/*
 * Registers each enabled area by Id in a static table that Get looks up, and tracks which
 * transforms are inside the area. Enter and Exit update that list and notify any AStarMoveAI on
 * the transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneArea : MonoBehaviour {
    static Dictionary<int, SceneArea> AllAreas = new Dictionary<int, SceneArea>();
    public static SceneArea Get(int id)
    {
        if (AllAreas.ContainsKey(id))
            return AllAreas[id];
        return null;
    }

    public int Id;
    public ActorCharacterControl.IdleData idleData;
    protected List<Transform> targers = new List<Transform>();
    void OnEnable()
    {
        Util.TryAddValue(AllAreas, Id, this);
    }

    void OnDisable()
    {
        AllAreas.Remove(Id);
    }

    public bool IsIn(Transform trans)
    {
        return targers.Contains(trans);
    }
    public virtual void Enter(Transform trans)
    {
        // A duplicate entry is not added twice, but the AStarMoveAI is still notified on every
        // Enter call.
        if (!targers.Contains(trans))
            targers.Add(trans);

        AStarMoveAI mc = trans.GetComponent<AStarMoveAI>();
        if (mc != null)
        {
            mc.EnterArea(this);
        }
    }

    public virtual void Exit(Transform trans)
    {
        if (targers.Contains(trans))
            targers.Remove(trans);

        AStarMoveAI mc = trans.GetComponent<AStarMoveAI>();
        if (mc != null)
        {
            mc.ExitArea(this);
        }

    }
}
