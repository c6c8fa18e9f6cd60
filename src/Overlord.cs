using UnityEngine;

/// <summary>
/// The touchable body of a role: the collider that taps and scene areas find. Host is the entity
/// root of the actor it stands for (its parent is the actor's object); a stand-in body made by a
/// transform card points its Host at the actor it stands in for.
/// </summary>
public class Overlord : MonoBehaviour
{
    public Transform Host;
}
