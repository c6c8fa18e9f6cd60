using System;
using UnityEngine;

/// <summary>
/// A scene's glow settings, copied onto the camera's GlowEffect when the scene turns glow on.
/// </summary>
[Serializable]
public class GlowData
{
    public float glowIntensity = 1.5f;
    public int blurIterations = 3;
    public float blurSpread = 0.7f;
    public Color glowTint = new Color(1f, 1f, 1f, 0f);
    /// <summary>
    /// The shaders the effect draws with; an effect added at run time has none of its own.
    /// </summary>
    public Shader compositeShader;
    public Shader blurShader;
    public Shader downsampleShader;

    public void SetDataTo(GlowEffect glow)
    {
        glow.glowIntensity = glowIntensity;
        glow.blurIterations = blurIterations;
        glow.blurSpread = blurSpread;
        glow.glowTint = glowTint;
        if (compositeShader != null)
        {
            glow.compositeShader = compositeShader;
        }
        if (blurShader != null)
        {
            glow.blurShader = blurShader;
        }
        if (downsampleShader != null)
        {
            glow.downsampleShader = downsampleShader;
        }
    }
}
