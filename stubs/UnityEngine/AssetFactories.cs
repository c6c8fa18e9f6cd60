// Stand-in for the Unity engine: the blank assets Resources.Load gives for the rendering and
// animation types that cannot simply be constructed, standing for missing art: a texture of
// 64x64, a material on the standard shader, the shader of the path, and an animation clip of
// one second (so that what plays it plays for a while, as the real clip would).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Resources
    {
        internal const int BlankTextureSize = 64;
        internal const float BlankClipLength = 1f;

        static partial void RegisterAssetFactories(Dictionary<Type, Func<string, Object>> factories)
        {
            factories[typeof(Texture)] = path => new Texture2D(BlankTextureSize, BlankTextureSize, TextureFormat.RGBA32, false);
            factories[typeof(Texture2D)] = path => new Texture2D(BlankTextureSize, BlankTextureSize, TextureFormat.RGBA32, false);
            factories[typeof(Material)] = path => new Material(Shader.Find(Shader.DefaultName));
            factories[typeof(Shader)] = path => new Shader(path);
            factories[typeof(AnimationClip)] = path => new AnimationClip { m_length = BlankClipLength, m_frameRate = 30f, legacy = true };
        }
    }
}
