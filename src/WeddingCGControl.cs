/*
 * Runs the wedding cutscene mode. InitGameFlow reads the wedding game info and builds the cutscene
 * asset name from the chosen step-1 item and the two partners' genders. LoadAssets queues that
 * asset and every player's avatar items. ShowGame instantiates the cutscene, creates the bride,
 * groom and guests, and hands them to its CGDirector. The flow then runs Playing until the
 * director finishes, then Result, which swaps in the result panel; live barrages are timestamped
 * from the start of Playing, and during playback Update replays them at the same offsets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDO;

public class WeddingCGControl : BaseModeControl
{
    private CGDirector director;
    /// <summary>
    /// True in a playback session, set from the game info or by PlayBack; live barrage notices are
    /// ignored while it is set.
    /// </summary>
    private bool MPlayBack = false;
    private WeddingCgGameInfo gameInfo;
    /// <summary>
    /// realtimeSinceStartup at the start of Playing; every barrage time is an offset from it.
    /// </summary>
    private float startTime;
    private bool isPlaying = false;
    private PlayerPublicInfo groomInfo;
    private PlayerPublicInfo brideInfo;
    /// <summary>
    /// Every barrage of the session in arrival order: live ones added by AddBarrage, or those
    /// loaded from the game info for playback.
    /// </summary>
    private List<BarrageData> totalBarrages = new List<BarrageData>();
    /// <summary>
    /// Queue that Update consumes from the front during playback; it is refilled from totalBarrages
    /// each time playback starts.
    /// </summary>
    private List<BarrageData> currentPlayBackBarrages = new List<BarrageData>();
    private string currentCgUrl = string.Empty;
    private static readonly Color[] colors = new Color[] { Color.blue, Color.red, Color.green };

    private static readonly string cgUrl = "assets/weddingcg/";

    public WeddingCgGameInfo GameInfo
    {
        get
        {
            return gameInfo;
        }
    }

    public bool IsPlayBack
    {
        get { return MPlayBack; }
    }

    /// <summary>
    /// Returns the director's screenshot list, or a new empty list before any cutscene exists.
    /// </summary>
    public List<Texture2D> photos
    {
        get
        {
            if (director != null)
            {
                return director.TakeScreenShotPhotos;
            }
            else
            {
                return new List<Texture2D>();
            }
        }
    }

    public PlayerPublicInfo Groom
    {
        get
        {
            return groomInfo;
        }
    }

    public PlayerPublicInfo Bride
    {
        get
        {
            return brideInfo;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override string UIName
    {
        get { return string.Empty; }
    }

    public override string ResultUIName
    {
        get { return string.Empty; }
    }

    protected override void InitGameFlow()
    {
        gameInfo = (WeddingCgGameInfo)SingletonMonoBehaviour<GamePlayManager>.instance.baseGameInfo;
        string assetName = "cg_l";
        // The last step-1 item wins; with none, the default cg_l is kept.
        foreach (WeddingItemReader.TInfo item in gameInfo.weddingItems)
        {
            if (item.key.step == 1)
            {
                assetName = item.assetName;
            }
        }
        // Example: asset cg_l with a male groom and a female bride gives assets/weddingcg/cg_l_bg.
        currentCgUrl = cgUrl + assetName + "_";

        groomInfo = gameInfo.groom;
        brideInfo = gameInfo.bride;

        // A missing groom counts as b and a missing bride as g, so the suffix always has exactly
        // two letters.
        if (groomInfo != null)
        {
            if (groomInfo.Gender == GenderPolicy.FEMALE)
            {
                currentCgUrl += "g";
            }
            else
            {
                currentCgUrl += "b";
            }
        }
        else
        {
            currentCgUrl += "b";
        }

        if (brideInfo != null)
        {
            if (brideInfo.Gender == GenderPolicy.FEMALE)
            {
                currentCgUrl += "g";
            }
            else
            {
                currentCgUrl += "b";
            }
        }
        else
        {
            currentCgUrl += "g";
        }

        // For playback the stored barrages are copied in now, and ShowGame later starts the flow
        // itself.
        if (gameInfo.isPlayBack)
        {
            MPlayBack = true;
            if (gameInfo.Barrages != null)
            {
                totalBarrages.AddRange(gameInfo.Barrages);
            }
        }

        base.InitGameFlow();
    }

    protected override void AddFlows()
    {
        base.AddFlows();
        // Playing is added before Result, so the result panel appears only after the director
        // stops.
        AddFlow(Playing());
        AddFlow(Result());
    }

    public void TakePhoto()
    {
        if (director != null)
        {
            director.TakePhoto();
        }
    }
    protected override void Idle()
    {
    }

    protected override void InitStage()
    {
    }

    private void TakeOffNotNeedCloth(Player player)
    {

        // Puts the player on the CG layer and shows its body.
        player.SetLayer(LayerMask.NameToLayer("CG"));
        player.ShowBody();
    }

    public override void ShowGame()
    {
        SingletonMonoBehaviour<MusicBoxManager>.instance.TakeOverControl(true);
        // The asset is read once, then released from ResourceManager and its cache before it is
        // instantiated.
        UnityEngine.Object cgObj = Singleton<ResourceManager>.instance.GetAsset(currentCgUrl);

        Singleton<ResourceManager>.instance.RemoveAsset(currentCgUrl, true);
        Singleton<ResourceManager>.instance.RemoveCache(currentCgUrl);

        if (cgObj != null)
        {
            GameObject cgGo = (GameObject)GameObject.Instantiate(cgObj);
            // Every collider in the cutscene, including those on inactive objects, is disabled.
            Collider[] colliders = cgGo.GetComponentsInChildren<Collider>(true);
            AudioSource ad = cgGo.GetComponent<AudioSource>();
            if (ad != null)
            {
                // The cutscene's own audio plays at the current background volume.
                ad.volume = SingletonBehaviour<AudioManager>.instance.BgVolume;
            }
            foreach (Collider c in colliders)
            {
                if (c != null)
                {
                    c.enabled = false;
                }
            }
            director = cgGo.GetComponent<CGDirector>();
            // autoStart is turned off so the cutscene starts only when Playing calls
            // director.Play.
            director.autoStart = false;
            // The head text panel is given the director's main camera.
            SingletonBehaviour<UIManager>.instance.AddPanelAsync<Camera>(UIPath.WeddingHeadTextPanel, new UIData<Camera>(director.mainCamera));

            if (brideInfo != null)
            {
                Player bridePlayer = SingletonMonoBehaviour<StageManager>.instance.CreatePlayer(brideInfo, true);

                TakeOffNotNeedCloth(bridePlayer);
                director.AddActor("bride", bridePlayer.gameObject, brideInfo.Gender);
            }

            if (groomInfo != null)
            {
                Player groomPlayer = SingletonMonoBehaviour<StageManager>.instance.CreatePlayer(groomInfo, true);

                TakeOffNotNeedCloth(groomPlayer);
                director.AddActor("groom", groomPlayer.gameObject, groomInfo.Gender);
            }

            // Guest slots are numbered per gender from 1; for example, two male guests and one
            // female guest get npcb1, npcb2 and npcg1.
            int boy = 1;
            int girl = 1;

            foreach (PlayerPublicInfo guestInfo in gameInfo.guests)
            {
                // A guest who is neither MALE nor FEMALE is passed to the director with an empty
                // slot name.
                string guestSlot = string.Empty;
                if (guestInfo.Gender == GenderPolicy.MALE)
                {
                    guestSlot = "npcb" + boy;
                    ++boy;
                }

                if (guestInfo.Gender == GenderPolicy.FEMALE)
                {
                    guestSlot = "npcg" + girl;
                    ++girl;
                }

                Player guestPlayer = SingletonMonoBehaviour<StageManager>.instance.CreatePlayer(guestInfo, true);
                TakeOffNotNeedCloth(guestPlayer);
                director.AddActor(guestSlot, guestPlayer.gameObject, guestInfo.Gender);
            }
        }

        SingletonBehaviour<EntityManager>.instance.ShowEntity();
        // In playback the flow starts at once and the playback queue is filled from the stored
        // barrages.
        if (MPlayBack)
        {
            Play();
            currentPlayBackBarrages.AddRange(totalBarrages);
        }
    }

    private void Play()
    {
        StartGameFlow(0L);
    }

    private void GASBarrageNoti(GASBarrageNoti noti)
    {
        if (noti.stBarrageInfo != null && !MPlayBack)
        {
            BarrageData data = FriendManager.GetBarrageData(noti.stBarrageInfo);
            AddBarrage(data);
        }
    }

    private void AddBarrage(BarrageData data)
    {
        // Example: a barrage arriving 12.5 seconds after Playing began is stored with time 12.5
        // and replayed 12.5 seconds after playback starts.
        data.time = Time.realtimeSinceStartup - startTime;
        totalBarrages.Add(data);
        WeakAction.Execute<BarrageData>(SingletonMonoBehaviour<ChatManager>.instance.OnBarrageAction, data);
    }

    public void PlayBack()
    {
        // isPlaying is cleared so Update replays nothing until Playing sets it again, and the live
        // barrage panel is removed before the flow restarts.
        isPlaying = false;
        MPlayBack = true;
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.BarragePanel, false, true);
        Play();
        currentPlayBackBarrages.Clear();
        currentPlayBackBarrages.AddRange(totalBarrages);
    }

    private void Update()
    {
        if (isPlaying && MPlayBack)
        {
            // Relies on barrages being in time order: every due barrage is emitted from the front,
            // several per frame if needed, and the loop stops at the first one not yet due.
            while (currentPlayBackBarrages.Count > 0)
            {
                if (Time.realtimeSinceStartup - startTime >= currentPlayBackBarrages[0].time)
                {
                    WeakAction.Execute<BarrageData>(SingletonMonoBehaviour<ChatManager>.instance.OnBarrageAction, currentPlayBackBarrages[0]);
                    currentPlayBackBarrages.RemoveAt(0);
                }
                else
                {
                    break;
                }
            }
        }
    }

    private void CGOverActionHandler()
    {
    }

    protected IEnumerator Playing()
    {
        // The start time is taken here, so live timestamps and playback offsets both count from
        // the cutscene start.
        startTime = Time.realtimeSinceStartup;
        SingletonMonoBehaviour<GamePlayManager>.instance.CloseLoading();

        if (director != null)
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.WeddingResultPanel, false, true);
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.WeddingPanel);
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.BarragePanel);
            // The barrage panel is still created but hidden when barrages are turned off.
            if (!SingletonMonoBehaviour<FriendManager>.instance.WeddingBarrageIsShow)
            {
                SingletonBehaviour<UIManager>.instance.HideUI(UIPath.BarragePanel);
            }
            director.Play();
            isPlaying = true;

            // Waits frame by frame while the director plays; isPlaying stays true for that span so
            // Update can replay barrages.
            while (director.IsPlaying)
            {
                yield return null;
            }
            isPlaying = false;
        }

        // Without a director this step ends after one frame and Result follows.
        yield return null;
    }

    public void SkipCG()
    {
        if (director != null)
        {
            // Skipping asks the director to play its end camera, while Playing keeps waiting on
            // director.IsPlaying.
            director.PlayEndCamera();
        }
    }

    protected IEnumerator Result()
    {
        yield return null;
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.WeddingPanel, false, true);
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.WeddingResultPanel);
    }

    public override void StopGame()
    {
        // Music control is handed back and all stage players are removed before the cutscene
        // object is destroyed.
        SingletonMonoBehaviour<MusicBoxManager>.instance.TakeOverControl(false);
        SingletonMonoBehaviour<StageManager>.instance.RemoveAllPlayers();
        if (director != null)
        {
            UnityEngine.Object.DestroyImmediate(director.gameObject);
        }
    }

    public override void LoadAssets()
    {
        // Uses the name built in InitGameFlow, so that must run first; ShowGame later reads the
        // asset under the same name.
        Singleton<ResourceManager>.instance.LoadAsyncManualAssemble(currentCgUrl);
        foreach (PlayerPublicInfo info in gameInfo.playerInfos)
        {
            foreach (uint item in info.avatarList)
            {
                // Each avatar item of every player is queued, with the second argument true, ahead
                // of player creation in ShowGame.
                SingletonMonoBehaviour<AvatarLoader>.instance.AddPendingLoad(item, true);
            }
        }
    }
}
