using System;
using UnityEngine;

/// <summary>
/// A scene's sun shafts settings, copied onto the camera's SunShafts when the scene turns them on.
/// </summary>
[Serializable]
public class SunShaftsData
{
    public SunShaftsResolution resolution = SunShaftsResolution.Normal;
    public ShaftsScreenBlendMode screenBlendMode = ShaftsScreenBlendMode.Screen;
    /// <summary>
    /// Where the shafts come from (the scene's sun).
    /// </summary>
    public Transform sunTransform;
    public int radialBlurIterations = 2;
    public Color sunColor = Color.white;
    public float sunShaftBlurRadius = 2.5f;
    public float sunShaftIntensity = 1.15f;
    public float useSkyBoxAlpha = 0.75f;
    public float maxRadius = 0.75f;
    public bool useDepthTexture = true;
    /// <summary>
    /// The shaders the effect draws with; an effect added at run time has none of its own.
    /// </summary>
    public Shader sunShaftsShader;
    public Shader simpleClearShader;

    public void SetDataTo(SunShafts sunShafts)
    {
        sunShafts.resolution = resolution;
        sunShafts.screenBlendMode = screenBlendMode;
        sunShafts.sunTransform = sunTransform;
        sunShafts.radialBlurIterations = radialBlurIterations;
        sunShafts.sunColor = sunColor;
        sunShafts.sunShaftBlurRadius = sunShaftBlurRadius;
        sunShafts.sunShaftIntensity = sunShaftIntensity;
        sunShafts.useSkyBoxAlpha = useSkyBoxAlpha;
        sunShafts.maxRadius = maxRadius;
        sunShafts.useDepthTexture = useDepthTexture;
        if (sunShaftsShader != null)
        {
            sunShafts.sunShaftsShader = sunShaftsShader;
        }
        if (simpleClearShader != null)
        {
            sunShafts.simpleClearShader = simpleClearShader;
        }
    }
}
