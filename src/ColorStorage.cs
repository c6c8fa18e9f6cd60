using UnityEngine;

/// <summary>
/// Colours kept on an object for its scripts to pick by index, e.g. a state label's colour for
/// each state, as Color or as Color32. The three defaults stand for the usual three states.
/// </summary>
public class ColorStorage : MonoBehaviour
{
    public Color[] colors = { Color.white, Color.white, Color.white };
    public Color32[] color32s = { Color.white, Color.white, Color.white };
}
