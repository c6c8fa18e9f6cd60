// Stand-in for the Standard Assets image effects: GlowEffect, a camera glow. It keeps its
// settings; on Start it disables itself when image effects or its shaders are missing, as the
// original does; nothing is drawn.
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class GlowEffect : MonoBehaviour
{
    /// <summary>Glow intensity.</summary>
    public float glowIntensity = 1.5f;
    /// <summary>Blur passes (more: smoother glow).</summary>
    public int blurIterations = 3;
    /// <summary>Blur distance per pass.</summary>
    public float blurSpread = 0.7f;
    /// <summary>Tint of the glow; its alpha is the strength.</summary>
    public Color glowTint = new Color(1f, 1f, 1f, 0f);
    public Shader compositeShader;
    public Shader blurShader;
    public Shader downsampleShader;

    protected void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
        if (downsampleShader == null)
        {
            Debug.Log("No downsample shader assigned! Disabling glow.");
            enabled = false;
            return;
        }
        if (blurShader == null || !blurShader.isSupported || compositeShader == null || !compositeShader.isSupported || !downsampleShader.isSupported)
            enabled = false;
    }
}
