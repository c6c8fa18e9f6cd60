// Stand-in for the Standard Assets image effects: SunShafts, light shafts from a sun position.
// It keeps its settings and checks its shaders (asking its camera for a depth texture when it
// uses one); nothing is drawn.
using UnityEngine;

public enum SunShaftsResolution
{
    Low = 0,
    Normal = 1,
    High = 2,
}

public enum ShaftsScreenBlendMode
{
    Screen = 0,
    Add = 1,
}

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class SunShafts : PostEffectsBase
{
    public SunShaftsResolution resolution = SunShaftsResolution.Normal;
    public ShaftsScreenBlendMode screenBlendMode = ShaftsScreenBlendMode.Screen;
    public Transform sunTransform;
    public int radialBlurIterations = 2;
    public Color sunColor = Color.white;
    public float sunShaftBlurRadius = 2.5f;
    public float sunShaftIntensity = 1.15f;
    public float useSkyBoxAlpha = 0.75f;
    public float maxRadius = 0.75f;
    public bool useDepthTexture = true;
    public Shader sunShaftsShader;
    public Shader simpleClearShader;

    Material sunShaftsMaterial;
    Material simpleClearMaterial;

    public override bool CheckResources()
    {
        CheckSupport(useDepthTexture);
        sunShaftsMaterial = CheckShaderAndCreateMaterial(sunShaftsShader, sunShaftsMaterial);
        simpleClearMaterial = CheckShaderAndCreateMaterial(simpleClearShader, simpleClearMaterial);
        if (!isSupported)
            ReportAutoDisable();
        return isSupported;
    }
}
