using System;
using UnityEngine;

/// <summary>
/// The baked lighting of one mesh of a scene, as SceneController saves and restores it.
/// </summary>
[Serializable]
public class MeshInfo
{
    public bool isStatic;
    public int lightMapIndex = -1;
    /// <summary>
    /// The mesh's tiling (x, y) and offset (z, w) in its lightmap.
    /// </summary>
    public Vector4 LightMapTilingOffset = new Vector4(1, 1, 0, 0);
}
