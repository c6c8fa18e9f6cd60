/*
 * Applies a downsampled separable blur to the camera image. When Once is set, it also copies the
 * result into a newly created image texture, raises OnCapturedEvent and disables itself. Each
 * frame, CheckResources obtains the material through the base class; on failure the frame passes
 * through unchanged and the component turns off. OnEnable destroys any earlier capture, so
 * re-enabling is the way to take another, and OnDisable destroys the material.
 */
using UnityEngine;//  Unity引擎
using System;
using System.Collections;//  C#集合
using System.Collections.Generic;//  C#字典与列表

using sdolib;

//——————————————————————————
//  功能：图片模糊及截图
//——————————————————————————

public class BlurCapture : PostEffectsBase {

    /// <summary>
    /// Picks the shader passes through passOffs: StandardGauss uses passes 1 and 2, and SgxGauss
    /// uses passes 3 and 4.
    /// </summary>
    public enum BlurType {
        StandardGauss = 0,
        SgxGauss = 1,
    }

    //回调
    public delegate void CapturedHandler();

    public event CapturedHandler OnCapturedEvent;

    /// <summary>
    /// 模糊类型
    /// </summary>
    public BlurType blurType = BlurType.StandardGauss;

    /// <summary>
    /// Used as a bit shift on both sides: 0 keeps full size, 1 halves them, 2 quarters them.
    /// </summary>
    [Range(0, 2)]
    public int downsample = 1;

    [Range(0.0f, 10.0f)]
    public float blurSize = 3.0f;
    //迭代次数
    [Range(1, 4)]
    public int blurIterations = 2;

    public Shader blurShader = null;

	private Material blurMaterial = null;

	/// <summary>
	/// A new texture is allocated on every capture; OnEnable destroys the previous one.
	/// </summary>
	public Texture2D image;//截图

    public bool Once = false;//是否只运行一次

	/// <summary>
	/// 是否支持模糊
	/// </summary>
	/// <returns></returns>
    public override bool CheckResources ()
    {
		CheckSupport (false);

		blurMaterial = CheckShaderAndCreateMaterial (blurShader, blurMaterial);

		if (!isSupported)
			ReportAutoDisable ();
		return isSupported;
	}

    public override void OnEnable()
    {
        // This cleanup must run before the next capture, because OnRenderImage replaces the image
        // reference without destroying the old texture.
        if (image != null)//如果截图已经存在 则先删除
		{
            GameObject.DestroyImmediate(image);
            image = null;
		}
	}

    void OnDisable() 
    {
        if (!!blurMaterial) 
        {
            DestroyImmediate(blurMaterial);
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {

            // On failure the frame is copied through unchanged and the component turns itself off,
            // so no capture or event happens.
            if (CheckResources() == false)
            {
                DebugerLog.LogError("BlurCapture.OnRenderImage: nonsurport");
                Graphics.Blit(source, destination);
                enabled = false;
                return;
            }

            // With downsample 1, widthMod is 0.5, so blurSize 3 sends (1.5, -1.5, 0, 0) to
            // _Parameter.
            float widthMod = 1.0f / (1.0f * (1 << downsample));
            blurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod, -blurSize * widthMod, 0.0f, 0.0f));

            source.filterMode = FilterMode.Bilinear;

            // For example, a 1920x1080 source with downsample 1 gives 960x540.
            int rtW = source.width >> downsample;
            int rtH = source.height >> downsample;

            // downsample
            RenderTexture rt = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
            rt.filterMode = FilterMode.Bilinear;
            // Pass 0 performs the downsample using the spread set just above.
            Graphics.Blit(source, rt, blurMaterial, 0);

            var passOffs = blurType == BlurType.StandardGauss ? 0 : 2;

            for (int i = 0; i < blurIterations; i++)
            {
                float iterationOffs = (i * 1.0f);
                // The spread grows with the pass index: with blurSize 3 and downsample 1, pass i=1
                // sends (2.5, -2.5, 0, 0).
                blurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0.0f, 0.0f));

                // vertical blur
                RenderTexture rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
                rt2.filterMode = FilterMode.Bilinear;
                // Each blit writes into a fresh temporary and releases the previous one, so rt
                // always names the one live texture.
                Graphics.Blit(rt, rt2, blurMaterial, 1 + passOffs);
                RenderTexture.ReleaseTemporary(rt);
                rt = rt2;

                // horizontal blur
                rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
                rt2.filterMode = FilterMode.Bilinear;
                Graphics.Blit(rt, rt2, blurMaterial, 2 + passOffs);
                RenderTexture.ReleaseTemporary(rt);
                rt = rt2;
            }

            Graphics.Blit(rt, destination);

                if (Once)//截屏只运行一次
                {
                    //需要时才生成截图
                    image = new Texture2D(rtW, rtH, TextureFormat.ARGB32, false);
                    // ReadPixels copies from the active render texture, at the downsampled size
                    // rtW by rtH.
                    RenderTexture.active = rt;
                    image.ReadPixels(new Rect(0, 0, rtW , rtH ), 0, 0);
                    image.Apply();

                    RenderTexture.active = null;

                    //截图只生成一次完成后发消息
                    if (OnCapturedEvent != null)
                        OnCapturedEvent();
                }
            


            // Released only after the read, since the capture copies from it.
            RenderTexture.ReleaseTemporary(rt);

        // Disabling stops further frames; re-enabling runs OnEnable's cleanup before the next
        // capture.
        if (Once)//截屏只运行一次
        {
            enabled = false;
        }
    }
}
