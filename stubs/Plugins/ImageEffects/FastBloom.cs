// Stand-in for the Standard Assets image effects: FastBloom, a camera bloom. It keeps its
// settings and checks its shader; nothing is drawn.
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class FastBloom : PostEffectsBase
{
    public enum Resolution
    {
        Low = 0,
        High = 1,
    }

    public enum BlurType
    {
        Standard = 0,
        Sgx = 1,
    }

    [Range(0.0f, 1.5f)]
    public float threshold = 0.25f;
    [Range(0.0f, 2.5f)]
    public float intensity = 0.75f;
    [Range(0.25f, 5.5f)]
    public float blurSize = 1.0f;
    public Resolution resolution = Resolution.Low;
    [Range(1, 4)]
    public int blurIterations = 1;
    public BlurType blurType = BlurType.Standard;
    public Shader fastBloomShader = null;

    Material fastBloomMaterial = null;

    public override bool CheckResources()
    {
        CheckSupport(false);
        fastBloomMaterial = CheckShaderAndCreateMaterial(fastBloomShader, fastBloomMaterial);
        if (!isSupported)
            ReportAutoDisable();
        return isSupported;
    }

    void OnDisable()
    {
        if (fastBloomMaterial)
            DestroyImmediate(fastBloomMaterial);
    }
}
