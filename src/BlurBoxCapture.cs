/*
 * Blurs the camera image into a small buffer and, when Once is set, copies that buffer into image,
 * raises OnCapturedEvent and then disables itself. Start swaps in the shader found by name, and it
 * disables the component if image effects or that shader are not supported. Each OnRenderImage
 * downsamples into a temporary texture and runs two FourTapCone passes that hand temporaries
 * along. It then blits the result out and releases the last temporary. The material is built
 * lazily by the material property and destroyed in OnDisable.
 */
using UnityEngine;//  Unity引擎
using System;
using System.Collections;//  C#集合
using System.Collections.Generic;//  C#字典与列表
using sdolib;

//——————————————————————————
//  功能：模糊效果的盒子 带截图 回调OnCapturedEvent 
//——————————————————————————
[ExecuteInEditMode]
[AddComponentMenu("Effects/BlurBoxCapture")]
public class BlurBoxCapture : PostEffectsBase
{
    public delegate void CapturedHandler();

    /// <summary>
    /// Raised from inside OnRenderImage after image holds the new pixels, and before the component
    /// disables itself.
    /// </summary>
    public event CapturedHandler OnCapturedEvent;


    //Shader
    public Shader BlurBoxShader;//模糊盒子
    private Material BlurBoxMaterial;//模糊材质


    /// <summary>
    /// 颜色
    /// </summary>
    public Color BlurColor = Color.white;


    /// <summary>
    /// 模糊强度
    /// </summary>
    [Range(0.0f, 1f)]
    public float BlurSize = 0.5f;


    /// <summary>
    /// Created on the first capture at the buffer size and reused afterwards; a later capture with
    /// different dimensions does not resize it.
    /// </summary>
    public Texture2D image;//截图

    public bool Once = false;//是否只运行一次

    /// <summary>
    /// HideAndDontSave keeps the material out of the scene and hierarchy, so OnDisable has to
    /// destroy it by hand. The next access then builds a fresh one from the current shader.
    /// </summary>
    Material material
    {
        get
        {
            if (BlurBoxMaterial == null)
            {
                BlurBoxMaterial = new Material(BlurBoxShader);
                BlurBoxMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return BlurBoxMaterial;
        }
    }

    public override void Start()
    {
        // The name lookup replaces any shader assigned in the inspector before the support checks
        // run.
        BlurBoxShader = Shader.Find("Hidden/BlurBoxShader");
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!BlurBoxShader || !BlurBoxShader.isSupported)
        {
            enabled = false;
            return;
        }
    }

    // Performs one blur iteration.
    public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
    {
        // The offset grows with the pass index. With BlurSize 0.5, pass 0 gives 0.5 and pass 1
        // gives 1.0, so the second pass samples its four diagonal taps further out.
        float off = BlurSize * iteration + 0.5f;
        Graphics.BlitMultiTap(source, dest, material,
                           new Vector2(-off, -off),
                           new Vector2(-off, off),
                           new Vector2(off, off),
                           new Vector2(off, -off)
            );
    }

    // Downsamples the texture to a quarter resolution.
    private void DownSample4x(RenderTexture source, RenderTexture dest)
    {
        // The fixed 1.0 offset averages four diagonal taps; the size reduction itself comes from
        // dest's dimensions, which OnRenderImage chooses.
        float off = 1.0f;
        Graphics.BlitMultiTap(source, dest, material,
                           new Vector2(-off, -off),
                           new Vector2(-off, off),
                           new Vector2(off, off),
                           new Vector2(off, -off)
            );
    }

    // Called by the camera to apply the image effect
    void OnRenderImage(RenderTexture source, RenderTexture dest)
    {
        // In this pass-through case no capture happens, and Once does not disable the component.
        if (BlurSize == 0f || BlurBoxShader == null)
        {
            Graphics.Blit(source, dest);
            return;
        }
        material.SetColor("_Color", BlurColor);

        int rtW = source.width;
        int rtH = source.height;

        // The source size is overwritten, so the buffer size follows UIManager's fixed resolution
        // rather than the actual screen.
        rtW = UIManager.HighResolutionWidth;
        rtH = UIManager.HighResolutionHeight;

        // Integer division: a 1920x1080 setting gives a 240x135 buffer.
        int rtW2 = rtW / 8;
        int rtH2 = rtH / 8;

        RenderTexture buffer = RenderTexture.GetTemporary(rtW2, rtH2, 0);
        DownSample4x(source, buffer);

        // Each pass allocates a new temporary and then releases the old one, so buffer always
        // names the single live texture.
        for (int i = 0; i < 2; i++)     // 做二次模糊
        {
            RenderTexture buffer2 = RenderTexture.GetTemporary(rtW2, rtH2, 0);
            FourTapCone(buffer, buffer2, i);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer2;
        }
        Graphics.Blit(buffer, dest);

        if (Once)//截屏只运行一次
        {
            if (image == null)
            { image = new Texture2D(rtW2, rtH2, TextureFormat.ARGB32, false); }
            // ReadPixels copies from the active render texture, so buffer must be made active
            // first.
            RenderTexture.active = buffer;
            image.ReadPixels(new Rect(0, 0, rtW2, rtH2), 0, 0);
            image.Apply();

            RenderTexture.active = null;

            //截图只生成一次完成后发消息
            if (OnCapturedEvent != null)
                OnCapturedEvent();
        }

        // Released only after the read, since the captured pixels come from this texture.
        RenderTexture.ReleaseTemporary(buffer);

        if (Once)//截屏只运行一次
        {
            enabled = false;
        }
    }

    void Update()
    {

    }

    public  void OnDisable()
    {
        if (BlurBoxMaterial)
        {
            DestroyImmediate(BlurBoxMaterial);
            BlurBoxMaterial = null;
        }
    }


}
