/*
 * Moves an NPC character in two ways. Move steps it along a direction and clamps it inside
 * MoveBorder. MoveTo queues target points, and one Task-driven coroutine walks them in order, each
 * at its own speed, calling Walk at the start and Idle when the queue runs out. Stop clears the
 * queue and kills the task.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//NPC自动移动
public class MoveAI : AvatarCharacterControl
{
	public Transform watch;
	Task moveTask;
	public float speed = 1;
    public Rect MoveBorder = new Rect();

    List<Vector4> destPoss = new List<Vector4>();
    Vector3 destPos = Vector3.zero;
    /// <summary>
    /// The rotation looks along -dir, so the step of speed times the smoothed frame time moves the
    /// NPC opposite to dir. The result is false whenever any clamp was applied.
    /// </summary>
    public bool Move(Vector3 dir)
    {
        float distance = Time.smoothDeltaTime * speed;
        transform.rotation = Quaternion.LookRotation(-dir, Vector3.up);
        transform.Translate(Vector3.forward * distance);
        Vector3 pos = transform.position;
        bool horizontalIn = true;
        // The MoveBorder fields serve as bounds, not as a rectangle: x and y are the minimum and
        // maximum x, and width and height are the minimum and maximum z.
        if (pos.x < MoveBorder.x ){
            pos.x = MoveBorder.x;
            horizontalIn = false;
        }
        if (pos.x > MoveBorder.y)
        {
            pos.x = MoveBorder.y;
            horizontalIn = false;
        }

        if (pos.z < MoveBorder.width){
            pos.z = MoveBorder.width;
            horizontalIn = false;
        }

        if (pos.z > MoveBorder.height)
        {
            pos.z = MoveBorder.height;
            horizontalIn = false;
        }

        transform.position = pos;
        Walk();
        return horizontalIn;
    }

    /// <summary>
    /// Moves to.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="speed">Speed.</param>
	public void MoveTo(Vector3 position, float speed = 1)
    {
        // The speed rides in w; zero or negative becomes 0.03.
        Vector4 d = new Vector4(position.x, position.y, position.z, speed);
        if (d.w <= 0)
            d.w = 0.03f;
        destPoss.Add(d);

        // A new point joins the queue of a running task, a paused task is resumed, and a finished
        // one is replaced, so a single coroutine walks the queue.
        if (moveTask == null)
        {
            moveTask = new Task(MoveTo(), true);
        }
        else
        {
            if (moveTask.Paused)
            {
                moveTask.Unpause();
            }
            else
            {
                if (!moveTask.Running)
                {
                    moveTask = new Task(MoveTo(), true);
                }
            }
        }
    }
	IEnumerator MoveTo() {
        if (destPoss == null)
			yield break;
        if (destPoss.Count == 0)
        {
            Idle();
            yield break;
        }

        Walk();
        while (true)
        {
            // The NPC turns toward each target only once. The inner loop then moves it along its
            // local forward, so the heading is not corrected during the walk.
            destPos.Set(destPoss[0].x, destPoss[0].y, destPoss[0].z);
            Vector3 dirvec = destPos - this.transform.localPosition;
            transform.rotation = Quaternion.LookRotation(dirvec, Vector3.up);
            while (true)
            {
                // Stops once closer than one frame's step, e.g. 0.9 x 0.016 = 0.0144 units at 60
                // fps for a speed of 0.9, which avoids overshooting back and forth.
                Vector3 walkLength = Vector3.forward * Time.smoothDeltaTime * destPoss[0].w;
                if (Vector3.Distance(this.transform.localPosition, destPos) < walkLength.magnitude)
                {
                    break;
                }
                transform.Translate(walkLength);
                yield return null;
            }

            yield return null;
            if (destPoss == null)
                break;

            // Remove takes the first equal value, which is index 0 here because the search starts
            // from the front.
            destPoss.Remove(destPoss[0]);
            if (destPoss.Count == 0)
            {
                break;
            }
        }

        Idle();
	}

	public override void Stop () {
		base.Stop ();
		destPoss.Clear();
		if(moveTask != null) {
			moveTask.Stop();
			moveTask = null;
		}
	}
}
