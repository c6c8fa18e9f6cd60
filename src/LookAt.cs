/*
 * Each LateUpdate turns a bone toward a target, easing its rotation toward the look direction
 * instead of snapping to it.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    public Transform target;
    public Transform bone;
    public bool ingnoreY;
    Vector3 targetPosition = new Vector3();
    float cameraSmoothing = 10;
    Vector3 currentFocusOffset = Vector3.zero;

    void LateUpdate()
    {
        if (target == null || bone == null)
            return;
        // With ingnoreY set, the target point takes the bone's height instead of the target's.
        targetPosition = new Vector3(target.position.x, ingnoreY ? bone.position.y : target.position.y, target.position.z);
        // The direction is measured from this object's position, not from the bone's.
        Vector3 lookDir = targetPosition + currentFocusOffset - transform.position;
        Quaternion targetRotation = Quaternion.LookRotation(lookDir);
        // At 60 fps the blend factor is about 0.17; it passes 1 below 10 fps.
        bone.rotation = Quaternion.Lerp(bone.rotation, targetRotation, Time.deltaTime * cameraSmoothing);
    }
}
