/*
 * Plays a short treasure-chest opening effect after a lucky draw or prayer, then closes itself.
 * Init stores the draw type and hides the background; SetGiftPlay shows it and calls UpdateGift,
 * which picks the single or ten-draw chest, loads its two textures and plays a sound. SetGiftPlay
 * then waits 3.1 plus 1.2 seconds before destroying the panel. IconLoader waits for each texture
 * load and assigns the result to the chest renderer's shared material.
 */
using System.Collections.Generic;
using UnityEngine;
using SDO;
using System.Collections;

public class LuckyDrawGift : BaseDialogPanel
{
    /// <summary>
    /// Set by Init; UpdateGift picks the chest, the textures and the sound from it.
    /// </summary>
    private SpecialActType type;
    public UISprite bg;
    public GameObject one;
    public GameObject ten;

    /// <summary>
    /// Extra effect objects, hidden for every type and shown only for the top and god-prayer
    /// ten-draw types.
    /// </summary>
    public GameObject[] Effect;

    /// <summary>
    /// Hides both chests until UpdateGift shows one; base.Awake is not called here.
    /// </summary>
    protected override void Awake()
    {
        one.SetActive(false);
        ten.SetActive(false);

    }

    /// <summary>
    /// Must be called before SetGiftPlay, because UpdateGift reads the stored type.
    /// </summary>
    public void Init(SpecialActType type)
    {

        bg.gameObject.SetActive(false);
        this.type = type;  
    }

    public void SetGiftPlay()
    {
        bg.gameObject.SetActive(true);
        UpdateGift();
        // PlayBk waits 3.1 s and then another 1.2 s, so the panel closes about 4.3 s after play
        // starts.
        StartCoroutine(PlayBk(3.1f));
    }


    /// <summary>
    /// Plays the named sound after the given delay in seconds.
    /// </summary>
    System.Collections.IEnumerator PlaySound(string name,float wait)
    {
        yield return new WaitForSeconds(wait);
        SingletonBehaviour<AudioManager>.instance.Play(name);
    }
    System.Collections.IEnumerator PlayBk(float wait)
    {
        yield return new WaitForSeconds(wait);
        yield return new WaitForSeconds(1.2f);
        Close();
    }

    System.Collections.IEnumerator WaiteForClose(float wait)
    {
        yield return new WaitForSeconds(wait);
        Close();
    }
    public override void Close()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.LuckyDrawGift_prefabName);
    }
    void UpdateGift()
    {
        // Every effect is hidden first, so only the ten-draw top and god-prayer branches end with
        // them visible.
        foreach (var v in Effect)
            v.SetActive(false);
        // Single-draw types use the one chest under fx_baoxiang_02 and ten-draw types use the ten
        // chest under fx_baoxiang_01. Shake types use the baoxiangputong textures, while top and
        // god-prayer types use baoxiangdingji. Any other type leaves both chests hidden and plays
        // no sound.
        if (type == SpecialActType.SAT_LUCKY_SHAKE)
        {

            one.SetActive(true);
            ten.SetActive(false);
            Renderer render1 = one.transform.Find("fx_baoxiang_02/baoxiang_rotate/baoxiang_01").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render1, "Icon/lucky/baoxiangputong1"));
            Renderer render2 = one.transform.Find("fx_baoxiang_02/baoxiang_rotate/baoxiang_02").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render2, "Icon/lucky/baoxiangputong2"));
            // Single-draw branches pass 0.6 as the second argument to Play and ten-draw branches
            // pass 0.2.
            SingletonBehaviour<AudioManager>.instance.Play("effect/draw_1",0.6f);
                
        }
        else if (type == SpecialActType.SAT_LUCKY_SHAKE_10)
        {
               
            one.SetActive(false);
            ten.SetActive(true);
            Renderer render1 = ten.transform.Find("fx_baoxiang_01/baoxiang_rotate/baoxiang_01").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render1, "Icon/lucky/baoxiangputong1"));
            Renderer render2 = ten.transform.Find("fx_baoxiang_01/baoxiang_rotate/baoxiang_02").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render2, "Icon/lucky/baoxiangputong2"));
            SingletonBehaviour<AudioManager>.instance.Play("effect/draw_10",0.2f);
         
        }
        else if (type == SpecialActType.SAT_LUCKY_TOP)
        {
            one.SetActive(true);
            ten.SetActive(false);
            Renderer render1 = one.transform.Find("fx_baoxiang_02/baoxiang_rotate/baoxiang_01").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render1, "Icon/lucky/baoxiangdingji1"));
            Renderer render2 = one.transform.Find("fx_baoxiang_02/baoxiang_rotate/baoxiang_02").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render2, "Icon/lucky/baoxiangdingji2"));
            SingletonBehaviour<AudioManager>.instance.Play("effect/draw_1", 0.6f);
        }
        else if (type == SpecialActType.SAT_LUCKY_TOP_10)
        {
            foreach (var v in Effect)
                v.SetActive(true);
            one.SetActive(false);
            ten.SetActive(true);
            Renderer render1 = ten.transform.Find("fx_baoxiang_01/baoxiang_rotate/baoxiang_01").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render1, "Icon/lucky/baoxiangdingji1"));
            Renderer render2 = ten.transform.Find("fx_baoxiang_01/baoxiang_rotate/baoxiang_02").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render2, "Icon/lucky/baoxiangdingji2"));
            SingletonBehaviour<AudioManager>.instance.Play("effect/draw_10", 0.2f);
        }
        else if (type == SpecialActType.SAT_GOD_PRAY)
        {
            one.SetActive(true);
            ten.SetActive(false);
            Renderer render1 = one.transform.Find("fx_baoxiang_02/baoxiang_rotate/baoxiang_01").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render1, "Icon/lucky/baoxiangdingji1"));
            Renderer render2 = one.transform.Find("fx_baoxiang_02/baoxiang_rotate/baoxiang_02").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render2, "Icon/lucky/baoxiangdingji2"));
            SingletonBehaviour<AudioManager>.instance.Play("effect/draw_1", 0.6f);
        }
        else if (type == SpecialActType.SAT_GOD_PRAY_10)
        {
            foreach (var v in Effect)
                v.SetActive(true);
            one.SetActive(false);
            ten.SetActive(true);
            Renderer render1 = ten.transform.Find("fx_baoxiang_01/baoxiang_rotate/baoxiang_01").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render1, "Icon/lucky/baoxiangdingji1"));
            Renderer render2 = ten.transform.Find("fx_baoxiang_01/baoxiang_rotate/baoxiang_02").GetComponent<Renderer>();
            StartCoroutine(IconLoader(render2, "Icon/lucky/baoxiangdingji2"));
            SingletonBehaviour<AudioManager>.instance.Play("effect/draw_10", 0.2f);
        }
    }
    /// <summary>
    /// Runs the load wait on CoroutineProvider's coroutine, then reads the texture from
    /// TextureLoader's cache.
    /// </summary>
    IEnumerator IconLoader(Renderer render, string iconPath)
    {
        if (render == null)
            yield break;
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(SingletonMonoBehaviour<TextureLoader>.instance.WaitForLoadIcon(iconPath));
        // Checked again because the renderer can be destroyed while the load is pending; Unity's
        // null comparison is true for destroyed objects.
        if (render == null)
            yield break;
        Texture tex = SingletonMonoBehaviour<TextureLoader>.instance.GetAssetFromCache(iconPath);
        if (tex != null)
        {
            // sharedMaterial is assigned, so the texture appears on every renderer that shares
            // that material.
            render.sharedMaterial.mainTexture = tex;
        }

    }
}
