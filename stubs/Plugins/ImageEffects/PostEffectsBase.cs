// Stand-in for the Standard Assets image effects: PostEffectsBase, the base of the camera image
// effects. Nothing is drawn here; what is kept is the support check (shaders run, image effects
// are supported) and the making of the effect's material from its shader: an effect whose shader
// is missing logs it and disables itself, as in Unity.
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class PostEffectsBase : MonoBehaviour
{
    protected bool supportHDRTextures = true;
    protected bool supportDX11 = false;
    protected bool isSupported = true;

    /// <summary>The material for a shader: the one given when it already uses that shader, else a new one.</summary>
    protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (!s)
        {
            Debug.Log("Missing shader in " + ToString());
            enabled = false;
            return null;
        }
        if (s.isSupported && m2Create && m2Create.shader == s) return m2Create;
        if (!s.isSupported)
        {
            NotSupported();
            Debug.Log("The shader " + s.ToString() + " on effect " + ToString() + " is not supported on this platform!");
            return null;
        }
        m2Create = new Material(s);
        m2Create.hideFlags = HideFlags.DontSave;
        return m2Create;
    }

    public virtual void OnEnable()
    {
        isSupported = true;
    }

    protected bool CheckSupport()
    {
        return CheckSupport(false);
    }

    /// <summary>Checks the effect's resources; each effect overrides it.</summary>
    public virtual bool CheckResources()
    {
        Debug.LogWarning("CheckResources () for " + ToString() + " should be overwritten.");
        return isSupported;
    }

    public virtual void Start()
    {
        CheckResources();
    }

    /// <summary>Whether image effects run here; an effect needing depth makes its camera render a depth texture.</summary>
    protected bool CheckSupport(bool needDepth)
    {
        isSupported = true;
        supportHDRTextures = true;
        supportDX11 = false;
        if (!SystemInfo.supportsImageEffects)
        {
            NotSupported();
            return false;
        }
        if (needDepth)
        {
            Camera cam = GetComponent<Camera>();
            if (cam != null) cam.depthTextureMode |= DepthTextureMode.Depth;
        }
        return true;
    }

    protected bool CheckSupport(bool needDepth, bool needHdr)
    {
        if (!CheckSupport(needDepth)) return false;
        if (needHdr && !supportHDRTextures)
        {
            NotSupported();
            return false;
        }
        return true;
    }

    public bool Dx11Support()
    {
        return supportDX11;
    }

    protected void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }

    protected void NotSupported()
    {
        enabled = false;
        isSupported = false;
    }
}
