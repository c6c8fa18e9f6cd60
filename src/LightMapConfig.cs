using System;
using UnityEngine;

/// <summary>
/// A scene's baked lighting: the lightmaps mode, the lightmaps in index order and the light probes.
/// </summary>
[Serializable]
public class LightMapConfig
{
    public LightmapsMode mode = LightmapsMode.NonDirectional;
    public LightMapTexture[] textures;
    public LightProbes probes;
}
