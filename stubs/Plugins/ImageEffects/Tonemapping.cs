// Stand-in for the Standard Assets image effects: Tonemapping, the mapping of HDR colours to the
// screen. It keeps its settings and checks its shader; nothing is drawn.
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class Tonemapping : PostEffectsBase
{
    public enum TonemapperType
    {
        SimpleReinhard,
        UserCurve,
        Hable,
        Photographic,
        OptimizedHejiDawson,
        AdaptiveReinhard,
        AdaptiveReinhardAutoWhite,
    }

    public enum AdaptiveTexSize
    {
        Square16 = 16,
        Square32 = 32,
        Square64 = 64,
        Square128 = 128,
        Square256 = 256,
        Square512 = 512,
        Square1024 = 1024,
    }

    public TonemapperType type = TonemapperType.Photographic;
    public AdaptiveTexSize adaptiveTextureSize = AdaptiveTexSize.Square256;
    public float exposureAdjustment = 1.5f;
    public float middleGrey = 0.4f;
    public float white = 2.0f;
    public float adaptionSpeed = 1.5f;
    public Shader tonemapper = null;
    public bool validRenderTextureFormat = true;

    Material tonemapMaterial = null;

    public override bool CheckResources()
    {
        CheckSupport(false, true);
        tonemapMaterial = CheckShaderAndCreateMaterial(tonemapper, tonemapMaterial);
        if (!isSupported)
            ReportAutoDisable();
        return isSupported;
    }
}
