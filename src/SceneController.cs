/*
 * Applies a scene's rendering state when the object is enabled: it restores lightmaps and each
 * renderer's lightmap slot, sets up post-processing components on the resolved camera, and parents
 * a copy of a light to that camera. Bloom, sun shafts and glow are enabled only when both the
 * graphics-setting property and this scene's own flag are on. Whether bloom ends up enabled then
 * decides the ambient light and the `_Color` tint written into child materials. Graphics-level
 * events feed the config properties, whose setters reapply their effect at once. SceneDarken on
 * the same object fades those tint colors toward darker values and back through UpdateMaterials.
 */
using sdolib;
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class SceneController : MonoBehaviour
{
    public MeshInfo[] sceneMeshInfo;
    public LightMapConfig lightMapConfig = new LightMapConfig();
    public Color ambientLightColor = Color.white;
    public Color ambientLightNormalColor = Color.white;

    /// <summary>
    /// Static, so shared by every SceneController; once CheckResources reports false it stays
    /// false, because SetBloom skips the check when it is already false.
    /// </summary>
    public static bool supportBloom = true;
    public bool enableSunShafts;
    public bool enableGlow;
    public bool enableBloom = true;
    public bool enableHdr;
    public Color bloomColor = Color.white;
    public Color normalColor = Color.white;

    public Camera theCamera;
    public BloomData bloomData = new BloomData();
    public SunShaftsData sunShaftsData = new SunShaftsData();
    public GlowData glowData = new GlowData();
    public TonemappingData tonemappingData = new TonemappingData();

    public GameObject theLight;
    public GameObject theFollowLight;

    /// <summary>
    /// Each config setter reapplies its effect immediately, so assigning these in Awake already
    /// adds components to the camera.
    /// </summary>
    private bool configBloom = true;
    public bool ConfigBloom
    {
        get { return configBloom; }
        set
        {
            configBloom = value;
            SetBloom();
        }
    }
    private bool configSunShafts = true;
    public bool ConfigSunShafts
    {
        get { return configSunShafts; }
        set
        {
            configSunShafts = value;
            SetSunShafts();
        }
    }
    private bool configGlow = true;
    public bool ConfigGlow
    {
        get { return configGlow; }
        set
        {
            configGlow = value;
            SetGlow();
        }
    }

    /// <summary>
    /// Sun shafts are forced off whatever the level; glow and bloom follow the game settings.
    /// </summary>
    private void OnGraphicsLevelChanged(int nLevel)
    {
        ConfigGlow = GameSetting.IsOn(GameSetting.SettingType.Setting_Glow);
        ConfigSunShafts = false;
        ConfigBloom = GameSetting.IsOn(GameSetting.SettingType.Setting_Bloom);
    }

    private void Awake()
    {
        // Applies the current level right after subscribing, so the config flags are set before
        // OnEnable runs OpenCameraEffect.
        WeakAction.Add<int>(GameSetting.OnGraphicsLevelChanged, OnGraphicsLevelChanged);
        OnGraphicsLevelChanged(GameSetting.GetGraphicsLevel());
    }

    [ContextMenu("ScreenShot")]
    public void ScreenShot()
    {
        // Files are named after this object plus a timestamp with one-second resolution, so two
        // shots in the same second share a name; the folder is created if missing.
        string path = Application.dataPath + "/" + "screenshots/";
        string fileName = this.gameObject.name + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";

        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        Application.CaptureScreenshot(path + fileName);
        DebugerLog.Log("SCREEN SHOT:" + path + fileName);
    }

    void OnEnable()
    {
        // Lightmaps come first, then camera effects, then the camera-parented light copy.
        SetLightMap();
        OpenCameraEffect();
        SetFollowLight();
    }

    void OnDisable()
    {
        // OnDisable and OnDestroy both call this; it clears the field, so a second call does
        // nothing.
        RemoveFollowLight();
    }

    void OnDestroy()
    {
        RemoveFollowLight();
    }

    /// <summary>
    /// lightmap
    /// </summary>
    public void SetLightMap()
    {
        // With no config, global lightmap state is cleared rather than left from a previous scene.
        if (lightMapConfig == null)
        {
            LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
            LightmapSettings.lightmaps = null;
            LightmapSettings.lightProbes = null;
        }
        else
        {
            LightmapSettings.lightmapsMode = lightMapConfig.mode;
            LightMapTexture texture = null;
            if (lightMapConfig.textures != null)
            {
                int lightMapSize = lightMapConfig.textures.Length;
                LightmapData[] lightMaps = new LightmapData[lightMapSize];
                // A null texture entry leaves a null slot instead of shifting later entries,
                // keeping array positions aligned with the lightMapIndex values stored per
                // renderer.
                for (int i = 0; i < lightMapSize; i++)
                {
                    texture = lightMapConfig.textures[i];
                    if (texture != null)
                    {
                        lightMaps[i] = new LightmapData();
                        lightMaps[i].lightmapFar = texture.Far;
                        lightMaps[i].lightmapNear = texture.Near;
                    }
                }
                LightmapSettings.lightmaps = lightMaps;
            }
            else
            {
                LightmapSettings.lightmaps = null;
            }
            LightmapSettings.lightProbes = lightMapConfig.probes;
            // Renderer indices are reapplied only after the global lightmap array has been
            // assigned.
            this.SetLightmapInfo();
        }
    }

    public void SetAmbientLight(bool bloomEnable)
    {
        //AmbientLight
        if (bloomEnable)
        {
            RenderSettings.ambientLight = ambientLightColor;
        }
        else
        {
            RenderSettings.ambientLight = ambientLightNormalColor;
        }
    }

    [ContextMenu("Generate Light Map Info")]
    public void GenerateLightMapInfo()
    {
        this.GetLightmapInfo();
    }

    public void SetLightmapInfo()
    {
        if (sceneMeshInfo == null)
        {
            return;
        }

        // Pairs renderers with sceneMeshInfo by position, including inactive ones, so it relies on
        // the same child order as when GetLightmapInfo captured them; if the counts differ, the
        // extra entries on the longer side are ignored.
        MeshRenderer[] meshList = this.gameObject.GetComponentsInChildren<MeshRenderer>(true);
        if ((meshList != null) && (sceneMeshInfo != null))
        {
            for (int i = 0; i < meshList.Length && i < sceneMeshInfo.Length; i++)
            {
                meshList[i].gameObject.isStatic = sceneMeshInfo[i].isStatic;
                // Non-static entries only get their static flag set; their lightmap index and
                // offset are left untouched.
                if (sceneMeshInfo[i].isStatic)
                {
                    meshList[i].lightmapIndex = sceneMeshInfo[i].lightMapIndex;
                    meshList[i].lightmapScaleOffset = sceneMeshInfo[i].LightMapTilingOffset;
                }
            }
        }
    }

    /// <summary>
    /// Replaces sceneMeshInfo entirely with the current flags, indices and offsets of every child
    /// renderer, inactive ones included.
    /// </summary>
    public void GetLightmapInfo()
    {
        MeshRenderer[] meshList = this.gameObject.GetComponentsInChildren<MeshRenderer>(true);
        if (meshList != null)
        {
            sceneMeshInfo = new MeshInfo[meshList.Length];
            for (int i = 0; i < meshList.Length; i++)
            {
                MeshInfo meshInfo = new MeshInfo();
                meshInfo.isStatic = meshList[i].gameObject.isStatic;
                meshInfo.lightMapIndex = meshList[i].lightmapIndex;
                meshInfo.LightMapTilingOffset = meshList[i].lightmapScaleOffset;

                sceneMeshInfo[i] = meshInfo;
            }
        }
    }

    public void UpdateMaterials()
    {
        SetBloom();
    }

    private void SetBloom()
    {
        Camera camera = this.GetCamera();
        if (camera == null)
            return;

        // The component is added even when bloom will end up disabled, so the camera always
        // carries it after this call.
        FastBloom ppe = camera.GetComponent<FastBloom>();
        if (ppe == null)
        {
            ppe = camera.gameObject.AddComponent<FastBloom>();
        }
        if (ppe != null)
        {
            if (supportBloom)
                supportBloom = ppe.CheckResources();
            // Example: supportBloom and ConfigBloom true but enableBloom false gives a disabled
            // bloom, so materials get normalColor and ambient light gets ambientLightNormalColor.
            ppe.enabled = supportBloom && ConfigBloom && this.enableBloom;
            if (ppe.enabled)
            {
                this.bloomData.SetDataTo(ppe);
            }

            SetColor(this.gameObject, ppe.enabled);

            SetAmbientLight(ppe.enabled);
        }
    }

    private void SetColor(GameObject go, bool bloom)
    {
        if (go == null)
            return;

        // Only RGB is replaced: alpha is copied from each material's current `_Color` before
        // writing.
        Color col = bloom ? this.bloomColor : this.normalColor;
        // Without the includeInactive argument, renderers on inactive children are skipped.
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            // A BloomColor component overrides the tint for that renderer, and its ignore flag
            // leaves the renderer's materials unchanged.
            BloomColor cc = r.gameObject.GetComponent<BloomColor>();
            if (cc == null)
            {
                // Writing to sharedMaterials changes the material assets themselves, so every
                // renderer using them anywhere is affected.
                foreach (Material m in r.sharedMaterials)
                {
                    if (m != null && m.HasProperty("_Color"))
                    {
                        Color _col = m.GetColor("_Color");
                        col.a = _col.a;
                        m.SetColor("_Color", col);
                    }
                }
            }
            else
            {
                if (!cc.ignore)
                {
                    Color _col = bloom ? cc.bloomColor : cc.normalColor;
                    foreach (Material m in r.sharedMaterials)
                    {
                        if (m != null && m.HasProperty("_Color"))
                        {
                            _col.a = m.GetColor("_Color").a;
                            m.SetColor("_Color", _col);
                        }
                    }
                }
            }
        } 
    }

    private void SetSunShafts()
    {
        Camera camera = this.GetCamera();
        if (camera == null)
            return;

        SunShafts ssc = camera.GetComponent<SunShafts>();
        if (ssc == null)
        {
            ssc = camera.gameObject.AddComponent<SunShafts>();
        }
        if (ssc != null)
        {
            ssc.enabled = ConfigSunShafts && this.enableSunShafts;
            if (ssc.enabled)
            {
                this.sunShaftsData.SetDataTo(ssc);
            }
            else
            {
                // Turning shafts off resets the camera's depth texture mode to None, regardless of
                // which component had requested it.
                camera.depthTextureMode = DepthTextureMode.None;
            }
        }
    }

    private void SetGlow()
    {
        Camera camera = this.GetCamera();
        if (camera == null)
            return;

        GlowEffect gec = camera.GetComponent<GlowEffect>();
        if (gec == null)
        {
            gec = camera.gameObject.AddComponent<GlowEffect>();
        }

        if (gec != null)
        {
            gec.enabled = ConfigGlow && this.enableGlow;
            if (gec.enabled)
            {
                this.glowData.SetDataTo(gec);
            }
        }
    }

    /// <summary>
    /// HDR has no graphics-setting property; only enableHdr drives both camera.hdr and tonemapping.
    /// </summary>
    private void SetHDR()
    {
        Camera camera = this.GetCamera();
        if (camera == null)
            return;

        Tonemapping tonemapping = camera.GetComponent<Tonemapping>();
        if (tonemapping == null)
        {
            tonemapping = camera.gameObject.AddComponent<Tonemapping>();
        }
        if (tonemapping != null)
        {
            camera.hdr = this.enableHdr;
            tonemapping.enabled = this.enableHdr;

            if (enableHdr)
            {
                this.tonemappingData.SetDataTo(tonemapping);
            }
        }
    }

    public void OpenCameraEffect()
    {
        // Each setter also checks the camera itself; this early return just skips all four.
        if (this.GetCamera() == null)
        {
            return;
        }

        this.SetBloom();
        this.SetSunShafts();
        this.SetGlow();
        this.SetHDR();
    }

    /// <summary>
    /// Only disables components already present; it adds or removes none and leaves material tints
    /// and ambient light as they are.
    /// </summary>
    public void CloseCameraEffect()
    {
        Camera camera = this.GetCamera();
        if (camera == null)
        {
            DebugerLog.LogError("Main camera is null!");
            return;
        }

        FastBloom ppe = camera.GetComponent<FastBloom>();
        if (ppe != null)
        {
            ppe.enabled = false;
        }
        SunShafts ssc = camera.GetComponent<SunShafts>();
        if (ssc != null)
        {
            ssc.enabled = false;
        }
        GlowEffect gec = camera.GetComponent<GlowEffect>();
        if (gec != null)
        {
            gec.enabled = false;
        }
        Tonemapping tonemapping = camera.GetComponent<Tonemapping>();
        if (tonemapping != null)
        {
            tonemapping.enabled = false;
        }
    }

    public GameObject GetFollowLight()
    {
        // Returns the original light, not the copy parented to the camera.
        return theLight;
    }

    public void SetFollowLight()
    {
        if (theLight == null)
            return;

        Camera camera = this.GetCamera();
        if (camera == null)
            return;

        // Local values are read before reparenting and written back afterwards, so the copy keeps
        // the original's local offset, now relative to the camera.
        Vector3 localPos = theLight.transform.localPosition;
        Quaternion localRot = theLight.transform.localRotation;
        Vector3 localScale = theLight.transform.localScale;

        theFollowLight = GameObject.Instantiate(theLight) as GameObject;
        // The original is hidden while the copy is used, and RemoveFollowLight does not show it
        // again. A later SetFollowLight therefore clones an inactive object, which is why the copy
        // is activated explicitly.
        theLight.SetActive(false);
        theFollowLight.SetActive(true);
        theFollowLight.transform.SetParent(camera.transform);

        theFollowLight.transform.localPosition = localPos;
        theFollowLight.transform.localRotation = localRot;
        theFollowLight.transform.localScale = localScale;
    }

    public void RemoveFollowLight()
    {
        if (theFollowLight != null)
        {
            GameObject.Destroy(theFollowLight);
            theFollowLight = null;
        }
    }

    public Camera GetCamera()
    {
        // Lookup order: the assigned camera, then CameraManager's MainCamera, even if that is
        // null, then Camera.main.
        if (theCamera == null)
        {
            if (SingletonBehaviour<CameraManager>.instance != null)
            {
                return SingletonBehaviour<CameraManager>.instance.MainCamera;
            }
            return Camera.main;
        }
        else
        {
            return theCamera;
        }
    }

    public void Darken(float stayTime, float fadeInTime, float fadeOutTime)
    {
        // SceneDarken is added on first use; its RequireComponent is met because it lives on this
        // same object.
        SceneDarken sceneDarken = this.GetComponent<SceneDarken>();
        if (sceneDarken == null)
        {
            sceneDarken = this.gameObject.AddComponent<SceneDarken>();
        }
        sceneDarken.Darken(stayTime, fadeInTime, fadeOutTime);
    }
}

[RequireComponent(typeof(SceneController))]
public class SceneDarken : MonoBehaviour
{
    public Color bloomDarkenColor = new Color(0.25f, 0.25f, 0.25f);
    public Color normalDarkenColor = new Color(0.25f, 0.25f, 0.25f);

    private Color defaultNormalColor;
    private Color defaultBloomColor;
    private bool setDefaultColor;
    private Coroutine playingCoroutine;
    private SceneController sceneControl;

    public void Darken(float stayTime, float fadeInTime, float fadeOutTime)
    {
        // Default colors are captured only on the first call, so later darkens always return to
        // the colors from before the first darken.
        if (sceneControl == null)
        {
            sceneControl = this.GetComponent<SceneController>();

            this.defaultNormalColor = sceneControl.normalColor;
            this.defaultBloomColor = sceneControl.bloomColor;
            this.setDefaultColor = true;
        }

        if (this.playingCoroutine != null)
        {
            // A running darken is stopped and the colors are restored, so a new darken starts from
            // the defaults rather than from a half-faded state.
            SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(this.playingCoroutine);
        }
        this.ResetColor();

        // The coroutine runs on the CoroutineProvider instance, so it is stopped through that same
        // instance.
        this.playingCoroutine = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(this.DarkenCoroutine(stayTime, fadeInTime, fadeOutTime));
    }

    private void UpdateColor(Color normalColor, Color bloomColor)
    {
        this.sceneControl.normalColor = normalColor;
        this.sceneControl.bloomColor = bloomColor;
        // UpdateMaterials runs SetBloom, which retints every material and resets ambient light at
        // each step of the fade.
        this.sceneControl.UpdateMaterials();
    }

    private void ResetColor()
    {
        if (this.setDefaultColor)
        {
            this.UpdateColor(this.defaultNormalColor, this.defaultBloomColor);
        }
    }

    private IEnumerator DarkenCoroutine(float stayTime, float fadeInTime, float fadeOutTime)
    {
        // A zero or negative fade-in time jumps straight to the dark colors.
        if (fadeInTime <= 0)
        {
            this.UpdateColor(this.normalDarkenColor, this.bloomDarkenColor);
        }
        else
        {
            float startTime = Time.time;
            while (Time.time - startTime <= fadeInTime)
            {
                // Each frame lerps from the already-moved current color, so the fade front-loads.
                // Example: with fadeInTime 1, a frame at 0.5s covers half of what remains. The
                // loop ends once elapsed time passes fadeInTime, without a final exact assignment.
                this.UpdateColor(
                    Color.Lerp(this.sceneControl.normalColor, this.normalDarkenColor, (Time.time - startTime) / fadeInTime),
                    Color.Lerp(this.sceneControl.bloomColor, this.bloomDarkenColor, (Time.time - startTime) / fadeInTime)
                    );
                yield return null;
            }
        }

        // Holds the darkened colors for stayTime seconds before fading back.
        yield return new WaitForSeconds(stayTime);

        if (fadeOutTime <= 0)
        {
            // A zero or negative fade-out time restores the captured default colors at once.
            this.ResetColor();
        }
        else
        {
            float startTime = Time.time;
            while (Time.time - startTime <= fadeOutTime)
            {
                // Fades back toward the captured defaults using the same frame-by-frame lerp from
                // the current color as the fade-in.
                this.UpdateColor(
                    Color.Lerp(this.sceneControl.normalColor, this.defaultNormalColor, (Time.time - startTime) / fadeOutTime),
                    Color.Lerp(this.sceneControl.bloomColor, this.defaultBloomColor, (Time.time - startTime) / fadeOutTime)
                    );
                yield return null;
            }
        }
    }
}
