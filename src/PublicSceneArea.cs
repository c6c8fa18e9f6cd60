/*
 * Turns trigger entries and exits of colliders that carry an Overlord with a Host into Enter and
 * Exit calls, passing the host's parent transform.
 */
using UnityEngine;

public class PublicSceneArea : SceneArea {
    void OnTriggerEnter(Collider collider)
    {
        Overlord overLord = collider.GetComponent<Overlord>();
        if (overLord != null && overLord.Host != null)
        {
            Enter(overLord.Host.parent);
        }
    }

    void OnTriggerExit(Collider collider)
    {

        Overlord overLord = collider.GetComponent<Overlord>();
        if (overLord != null && overLord.Host != null)
        {
            Exit(overLord.Host.parent);
        }
    }
}
