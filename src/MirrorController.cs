/*
 * Switches a mirror on or off from the mirror graphics setting. In ReplaceMaterial mode it enables
 * the Mirror component and swaps the renderer's material; in ReplaceObject mode it toggles between
 * the mirror object and a replacement object. Awake captures the components and the original
 * shared material, subscribes to graphics level changes and applies the current setting at once.
 * Every change goes through the ConfigMirror setter, which reapplies it.
 */
using UnityEngine;

public class MirrorController : MonoBehaviour
{
    public enum MirrorConfigType
    {
        ReplaceMaterial,
        ReplaceObject
    }
    public GameObject mirrorObject;
    public MirrorConfigType configType = MirrorConfigType.ReplaceMaterial;
    public GameObject objectReplace;
    public Material materialReplace;

    Renderer mirrorRenderer;
    Mirror mirror;
    Material materialMirror;

    /// <summary>
    /// Setting ConfigMirror always reapplies the mirror state, even when the value is unchanged.
    /// </summary>
    bool configMirror = true;
    public bool ConfigMirror
    {
        get { return configMirror; }
        set
        {
            configMirror = value;
            SetMirror();
        }
    }

    void Awake()
    {
        if (mirrorObject == null)
        {
            mirrorObject = gameObject;
        }

        if (configType == MirrorConfigType.ReplaceMaterial)
        {
            mirror = mirrorObject.GetComponent<Mirror>();
            mirrorRenderer = mirrorObject.GetComponent<Renderer>();
            if (mirrorRenderer != null)
            {
                // The original shared material is remembered so it can be put back when the mirror
                // is turned on again.
                materialMirror = mirrorRenderer.sharedMaterial;
            }
        }

        WeakAction.Add<int>(GameSetting.OnGraphicsLevelChanged, OnGraphicsLevelChanged);
        // Called once directly so the current setting applies without waiting for a change; the
        // level argument is not read.
        OnGraphicsLevelChanged(0);
    }

    void OnGraphicsLevelChanged(int nLevel)
    {
        ConfigMirror = GameSetting.IsOn(GameSetting.SettingType.Setting_Mirror);
    }

    void SetMirror()
    {
        if (configType == MirrorConfigType.ReplaceMaterial)
        {
            if (mirror != null)
            {
                mirror.enabled = ConfigMirror;
            }

            // The material is swapped only when both the original and the replacement exist;
            // otherwise only the Mirror component is toggled.
            if (mirrorRenderer != null && materialMirror != null && materialReplace != null)
            {
                if (ConfigMirror)
                {
                    mirrorRenderer.material = materialMirror;
                }
                else
                {
                    mirrorRenderer.material = materialReplace;
                }
            }
        }
        else
        {
            Utility.Show(mirrorObject, ConfigMirror);
            Utility.Show(objectReplace, !ConfigMirror);
        }
    }
}
