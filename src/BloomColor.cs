using UnityEngine;

/// <summary>
/// The material colour of this renderer when the scene's bloom is on and when it is off, in place
/// of the scene-wide colours of SceneController; with ignore its materials are left as they are.
/// </summary>
public class BloomColor : MonoBehaviour
{
    public bool ignore;
    public Color bloomColor = Color.white;
    public Color normalColor = Color.white;
}
