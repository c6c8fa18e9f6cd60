/*
 * Extends the pathfinding AIPath so that, after the base target-reached handling, the callbacks
 * held in OnTargetReachedAction are run through WeakAction.Execute.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pathfinding;

public class BaseAIPath : AIPath {
	public List<Action> OnTargetReachedAction = new List<Action>();

	public override void OnTargetReached ()
	{
		base.OnTargetReached ();
		WeakAction.Execute (OnTargetReachedAction);
	}
}
