using System;
using UnityEngine;

/// <summary>
/// A scene's tonemapping settings, copied onto the camera's Tonemapping when the scene turns HDR
/// on.
/// </summary>
[Serializable]
public class TonemappingData
{
    public Tonemapping.TonemapperType type = Tonemapping.TonemapperType.Photographic;
    public Tonemapping.AdaptiveTexSize adaptiveTextureSize = Tonemapping.AdaptiveTexSize.Square256;
    public float exposureAdjustment = 1.5f;
    public float middleGrey = 0.4f;
    public float white = 2.0f;
    public float adaptionSpeed = 1.5f;
    public bool validRenderTextureFormat = true;
    /// <summary>
    /// The shader the effect draws with; an effect added at run time has none of its own.
    /// </summary>
    public Shader tonemapper;

    public void SetDataTo(Tonemapping tonemapping)
    {
        tonemapping.type = type;
        tonemapping.adaptiveTextureSize = adaptiveTextureSize;
        tonemapping.exposureAdjustment = exposureAdjustment;
        tonemapping.middleGrey = middleGrey;
        tonemapping.white = white;
        tonemapping.adaptionSpeed = adaptionSpeed;
        tonemapping.validRenderTextureFormat = validRenderTextureFormat;
        if (tonemapper != null)
        {
            tonemapping.tonemapper = tonemapper;
        }
    }
}
