using System;
using UnityEngine;

/// <summary>
/// A scene's bloom settings, copied onto the camera's FastBloom when the scene turns bloom on.
/// </summary>
[Serializable]
public class BloomData
{
    public float threshold = 0.25f;
    public float intensity = 0.75f;
    public float blurSize = 1.0f;
    public FastBloom.Resolution resolution = FastBloom.Resolution.Low;
    public int blurIterations = 1;
    public FastBloom.BlurType blurType = FastBloom.BlurType.Standard;
    /// <summary>
    /// The shader the effect draws with; an effect added at run time has none of its own.
    /// </summary>
    public Shader fastBloomShader;

    public void SetDataTo(FastBloom bloom)
    {
        bloom.threshold = threshold;
        bloom.intensity = intensity;
        bloom.blurSize = blurSize;
        bloom.resolution = resolution;
        bloom.blurIterations = blurIterations;
        bloom.blurType = blurType;
        if (fastBloomShader != null)
        {
            bloom.fastBloomShader = fastBloomShader;
        }
    }
}
