using System;
using UnityEngine;

/// <summary>
/// One lightmap of a scene: its far and near textures.
/// </summary>
[Serializable]
public class LightMapTexture
{
    public Texture2D Far;
    public Texture2D Near;
}
