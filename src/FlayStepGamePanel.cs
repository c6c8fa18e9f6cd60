/*
 * Builds a tile grid from the child sprites under m_ListRoot, keyed by column and row. It shows
 * the tiles reported by FlayStepGameProxy and places a monster entity on the current point. Button
 * clicks are turned into KiKiMapOperate coroutines on the proxy. Paths that come back are drawn as
 * step markers, and clicking an end tile requests a MOVE. MoveKiKi then walks the entity tile by
 * tile, plays that tile's event and rewards, and draws any follow-up path. The proxy's
 * m_KKIsMoveing flag is the shared lock: it is set while a path or walk is active, and the buttons
 * and Close check it. Golist, m_Allstep, m_AllHand and m_AllBox track spawned objects so later
 * calls can disable or destroy them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SDO;
using System;

public class FlayStepGamePanel : BaseDialogPanel
{

    /// <summary>
    /// Holds children named "list (n)", each of which holds tiles named "Sprite (m)"; Awake reads
    /// these names to fill m_AllMapDic, so renaming them breaks the grid.
    /// </summary>
    public GameObject m_ListRoot;
    /// <summary>
    /// Shows endurance as a 0..1 fraction; only SetBriefInfo writes it.
    /// </summary>
    public UISlider bar;
    /// <summary>
    /// Enabled only while the entity walks; SetKKCamera toggles it together with the proxy's
    /// AutoCamera flag.
    /// </summary>
    public FlayStepMoveAuto m_FlayStepMoveAuto;

    /// <summary>
    /// Refreshed from the proxy by InitWorldMapKiKi and searched by GetEventType to find the
    /// attributes of the tile the entity stopped on.
    /// </summary>
    public List<KPointInfo> m_KPointInfo;


    /// <summary>
    /// Parent of the created monster; moving this transform is what moves the entity across the
    /// grid.
    /// </summary>
    public GameObject m_EntityRoot;

    /// <summary>
    /// The child named "Monster" under m_EntityRoot; it is rotated to face the walking direction,
    /// while the root keeps a fixed tilt.
    /// </summary>
    GameObject m_kkMonster;

    public GameObject m_ShowGift;

    public GameObject m_Rand;

    public GameObject m_ChangeMap;

    public GameObject m_Select_Rand;

    public GameObject m_Map;

    public GameObject m_Closemap;

    public GameObject m_ReSetKKPoint;

    public GameObject m_SelectRoot;

    public GameObject m_Info;

    public GameObject m_moveto;

    /// <summary>
    /// The running idle-cycle coroutine; it is stopped before another starts, so only one idle
    /// cycle drives the monster at a time.
    /// </summary>
    private Coroutine m_CoroutineCur;

    /// <summary>
    /// Template cloned by SetPath onto every tile of a drawn path; it copies the tile's sprite
    /// name.
    /// </summary>
    public GameObject m_moveStep;
    /// <summary>
    /// Template cloned only onto a path's end tile; it is destroyed by ClearStep along with the
    /// step markers.
    /// </summary>
    public GameObject m_endStep;

    /// <summary>
    /// Template cloned onto an end tile when several paths are offered; it is destroyed by
    /// ResetBoxCollider.
    /// </summary>
    public GameObject m_endHand;

    /// <summary>
    /// Overlay template that SetPointInfo clones onto SMALL_BOX tiles.
    /// </summary>
    public GameObject m_SmallBox;

    public GameObject m_BigBox;

    /// <summary>
    /// Render target of m_MapCamera, 850x510. Each SetMaxMapMove destroys the previous one before
    /// creating the next.
    /// </summary>
    RenderTexture m_Rendertexture;

    public Camera m_MapCamera;

    public GameObject m_BigMap;

    public GameObject m_SmallMap;

    public GameObject m_Mask;

    /// <summary>
    /// Seconds per frame at 30 fps. PalyFace.time counts frames, so a time of 15 starts a face
    /// after 0.5 s.
    /// </summary>
    float FpsTime = 1 / 30f;

    /// <summary>
    /// Tile objects keyed by (x, y), where x is the sprite index minus one and y counts rows from
    /// the last "list" child; every KPoint is looked up here.
    /// </summary>
    Dictionary<Vector2, GameObject> m_AllMapDic = new Dictionary<Vector2, GameObject>();

    /// <summary>
    /// Tiles that received a SetPath click handler; ResetBoxCollider disables their colliders and
    /// empties the list.
    /// </summary>
    private List<GameObject> Golist = new List<GameObject>();

    /// <summary>
    /// Box overlay per tile key. InitWorldMapKiKi destroys and clears all of them, and GetEventType
    /// removes one once its box is opened.
    /// </summary>
    private Dictionary<Vector2, GameObject> m_AllBox = new Dictionary<Vector2, GameObject>();

    /// <summary>
    /// Step and end markers from SetPath; ClearStep destroys them when a walk finishes.
    /// </summary>
    private List<GameObject> m_Allstep = new List<GameObject>();

    /// <summary>
    /// Hand markers from SetPath; ResetBoxCollider destroys them.
    /// </summary>
    private List<GameObject> m_AllHand = new List<GameObject>();

    public Animation m_Animation;

    private string[] m_Idles = { "npc/npc_cat_idle" };

    private string m_Run = "npc/npc_cat_walk_02";

    public string[] m_zhaunIdles = { "npc/KK_YDZQ" };

    Monster m_kMonster;

    /// <summary>
    /// Face animation names indexed by the numbers inside m_EventInfo entries.
    /// </summary>
    public string[] m_face;

    /// <summary>
    /// Body animation names indexed by the second field of m_EventInfo entries.
    /// </summary>
    public string[] m_SpecialIdles;

    /// <summary>
    /// Entries parsed by InitEventInfo in the form "id|idleIndex|face-frame'face-frame".
    /// </summary>
    public string[] m_EventInfo;

    /// <summary>
    /// Parsed form of m_EventInfo, keyed by the event id that FlayGameStepInfo.Action refers to.
    /// </summary>
    Dictionary<int, EventListInfo> m_playEvent = new Dictionary<int, EventListInfo>();



    /// <summary>
    /// One event: the body animation to play and the face animations timed against it.
    /// </summary>
    struct EventListInfo
    {
        public string idle;
        public List<PalyFace> palyface;
    }

    /// <summary>
    /// A face animation name and the frame offset (at 30 fps) after which it starts.
    /// </summary>
    struct PalyFace
    {
        public string face;
        public int time;
    }

    /// <summary>
    /// Resets input state, wires the buttons, then builds m_AllMapDic before InitWorldMapKiKi and
    /// SetEntity, because both look tiles up in it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Utility.Hide(m_SmallMap);
        Utility.Hide(m_SelectRoot);
        m_Animation.gameObject.SetActive(false);
        // The moving flag lives on the proxy rather than on the panel, so it is cleared here to
        // let the buttons work when the panel opens.
        Singleton<FlayStepGameProxy>.instance.m_KKIsMoveing = false;
        Singleton<FlayStepGameProxy>.instance.AutoCamera = false;

        UIEventListener.Get(m_ShowGift).onClick = (GameObject go) =>
        {
            Singleton<FlayStepGameProxy>.instance.ShowGiftview();
        };

        UIEventListener.Get(m_Info).onClick = (GameObject go) =>
        {
            Singleton<SystemProxy>.instance.ShowCommonRule("kiki_desc");
        };


        // The dice request is ignored while the entity is walking or a path is pending, so one
        // roll cannot overlap another.
        UIEventListener.Get(m_Rand).onClick = (GameObject go) =>
        {
            if (Singleton<FlayStepGameProxy>.instance.m_KKIsMoveing == false)
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapOperate(KiKiOperate.DICE, 0));
            }
        };
        UIEventListener.Get(m_ReSetKKPoint).onClick = (GameObject go) =>
        {
        };
        // Asks for confirmation first; the NEXT request is sent only when the message box returns
        // OK.
        UIEventListener.Get(m_ChangeMap).onClick = (GameObject go) =>
        {
            if (Singleton<FlayStepGameProxy>.instance.m_KKIsMoveing == false)
            {
                Singleton<MessageBoxManager>.instance.ShowMessageBox(Singleton<StringTableReader>.instance.GetItem("sign_buqian1"), Singleton<StringTableReader>.instance.GetItem("sign_buqian"), UIPath.MessageBox, (result =>
                {
                    if (result == MessageBoxManager.Result.OK)
                    {
                        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapOperate(KiKiOperate.NEXT, 0));
                    }

                }), MessageBoxManager.Style.CancleAndOK, 0U, false, Singleton<StringTableReader>.instance.GetItem("OK"), Singleton<StringTableReader>.instance.GetItem("Cancle"));
            }
        };

        UIEventListener.Get(m_Select_Rand).onClick = (GameObject go) =>
        {
            if (Singleton<FlayStepGameProxy>.instance.m_KKIsMoveing == false)
            {
                Utility.Show(m_SelectRoot, true);
            }
        };
        UIEventListener.Get(m_Map).onClick = (GameObject go) =>
        {
            Utility.Show(m_SmallMap, true);
        };
        UIEventListener.Get(m_SelectRoot).onClick = (GameObject go) =>
        {
            Utility.Hide(m_SelectRoot);
        };


        // m_SelectRoot must have children named "1" to "6". The clicked child's name is parsed
        // into the number sent with CHANGE, so a non-numeric name throws.
        for (int i = 1; i <= 6; i++)
        {
            GameObject go = this.m_SelectRoot.transform.Find(i.ToString()).gameObject;

            UIEventListener.Get(go).onClick = (GameObject gogo) =>
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapOperate(KiKiOperate.CHANGE, System.Convert.ToInt32(gogo.name)));
                Utility.Hide(m_SelectRoot);

            };

        }

        UIEventListener.Get(m_Closemap).onClick = (GameObject go) =>
        {
            Utility.Hide(m_SmallMap);
        };



        // Rows are read from the last child backwards. With 5 rows, "list (5)" becomes y=0 and
        // "list (1)" becomes y=4, and "Sprite (j)" becomes x=j-1.
        int m_listChildCount = m_ListRoot.transform.childCount;

        for (int i = 1; i <= m_listChildCount; i++)
        {
            Transform tr = m_ListRoot.transform.Find("list (" + (m_listChildCount - i + 1) + ")");

            int m_Child_Count = tr.transform.childCount;

            for (int j = 1; j <= m_Child_Count; j++)
            {
                Vector2 vec = new Vector2();

                vec.x = j - 1;
                vec.y = i - 1;

                GameObject go_Child = tr.transform.Find("Sprite (" + j + ")").gameObject;

                // The first tile for a key is kept. Its collider stays off until SetPath turns it
                // on for a clickable end tile.
                if (m_AllMapDic.ContainsKey(vec) == false)
                {
                    go_Child.GetComponent<BoxCollider>().enabled = false;

                    m_AllMapDic.Add(vec, go_Child);
                }

            }

        }

        // Starts with auto-follow off and the moving flag cleared, before the map is laid out.
        SetKKCamera(false);

        InitWorldMapKiKi();

        InitEventInfo();

    }

    /// <summary>
    /// Float division, so an endurance of 30 with a limit of 100 fills the bar to 0.3; a zero limit
    /// gives a non-finite value rather than an exception.
    /// </summary>
    public void SetBriefInfo()
    {
        KiKiMapBrief info = Singleton<FlayStepGameProxy>.instance.BriefInfo;

        int index = info.endurance;

        int Limit = info.enduranceLimit;

        bar.value = (float)index / (float)Limit;


    }

    /// <summary>
    /// Sets the moving flag directly from IsAuto. The auto-follow parts change only when
    /// m_FlayStepMoveAuto is assigned, and the big map's collider is on exactly when auto-follow is
    /// off.
    /// </summary>
    void SetKKCamera(bool IsAuto)
    {
        Singleton<FlayStepGameProxy>.instance.m_KKIsMoveing = IsAuto;
        if (m_FlayStepMoveAuto != null)
        {
            m_FlayStepMoveAuto.enabled = IsAuto;
            m_BigMap.GetComponent<BoxCollider>().enabled = !IsAuto;
            Singleton<FlayStepGameProxy>.instance.AutoCamera = IsAuto;
        }
    }

    /// <summary>
    /// Snaps m_kCamera onto the entity root, so it follows the entity after it is placed and before
    /// a dice path is drawn.
    /// </summary>
    void SetCameraPoint()
    {

        this.m_kCamera.transform.position = m_EntityRoot.transform.position;
    }


    /// <summary>
    /// For example, "3|1|0-10'2-25" gives event 3 with idle m_SpecialIdles[1], face m_face[0] at
    /// frame 10 and face m_face[2] at frame 25. Malformed entries or pairs are skipped, but a
    /// non-numeric field or an out-of-range index throws, and so does a repeated id in Add.
    /// </summary>
    void InitEventInfo()
    {

        m_playEvent.Clear();

        foreach (string str in m_EventInfo)
        {
            string[] strArray = str.Split('|');

            if (strArray.Length != 3)
            {
                continue;
            }
            int index = System.Convert.ToInt32(strArray[0]);

            EventListInfo info = new EventListInfo();

            info.idle = m_SpecialIdles[System.Convert.ToInt32(strArray[1])];

            info.palyface = new List<PalyFace>();

            string[] SubArray = strArray[2].Split('\'');

            foreach (string str_child in SubArray)
            {

                string[] FaceAngTime = str_child.Split('-');

                if (FaceAngTime.Length != 2)
                {
                    continue;
                }

                PalyFace palyface = new PalyFace();
                palyface.face = m_face[System.Convert.ToInt32(FaceAngTime[0])];
                palyface.time = System.Convert.ToInt32(FaceAngTime[1]);

                info.palyface.Add(palyface);
            }

            m_playEvent.Add(index, info);
        }
    }

    /// <summary>
    /// A point outside the grid is not drawn; instead the NEXT operation is requested, and the
    /// method returns.
    /// </summary>
    public void SetEntity(KPoint index)
    {
        Vector2 vevc = new Vector2();

        vevc.x = index.x;

        vevc.y = index.y;


        if (m_AllMapDic.ContainsKey(vevc) == false)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapOperate(KiKiOperate.NEXT, 0));
            return;
        }

        if (m_EntityRoot != null)
        {

            m_EntityRoot.transform.parent = m_ListRoot.transform.parent;

            m_EntityRoot.transform.localScale = new Vector3(1, 1, 1);
        }



        if (m_kMonster == null)
        {
            // The monster is created once and reused. If creation fails, placement is skipped and
            // PlayEntityAnimation stays a no-op.
            m_kMonster = SingletonBehaviour<EntityManager>.instance.CreateMonster(5, LayerMask.NameToLayer("UI"), m_EntityRoot);
        }
        if (m_kMonster == null)
        {
            return;
        }

        m_kkMonster = m_EntityRoot.transform.Find("Monster").gameObject;

        // Moves the monster from the UI layer it was created on to the "Map" layer.
        CSTransform.SetLayer(m_kkMonster, LayerMask.NameToLayer("Map"), true);

        m_EntityRoot.transform.position = m_AllMapDic[vevc].transform.position;

        m_moveto.transform.position = m_AllMapDic[vevc].transform.position;

        // The offset is added after the world position is set, so it is in parent-local units and
        // every tile gets the same lift. MoveToPosition keeps this offset because it moves by tile
        // differences.
        m_EntityRoot.transform.localPosition = new Vector3(0, 15, -10) + m_EntityRoot.transform.localPosition;

        m_kkMonster.transform.localScale = new Vector3(260, 260, 260);

        m_kkMonster.transform.localRotation = Quaternion.Euler(0, 180, 0);

        m_Animation.transform.localRotation = Quaternion.Euler(0, 180 + 12, 0);


        m_EntityRoot.transform.localRotation = Quaternion.Euler(-35, 12, 0);

        PlayEntityAnimation("npc/npc_cat_idle");

        SetCameraPoint();
    }

    /// <summary>
    /// Coroutines cannot start on an inactive object, so the call returns early in that case.
    /// Stopping m_CoroutineCur first keeps a single idle cycle running.
    /// </summary>
    public void PlayEntityAnimation(string anim)
    {
        if (m_kMonster == null)
        {
            return;
        }

        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (m_CoroutineCur != null)
        {
            StopCoroutine(m_CoroutineCur);
        }

        m_CoroutineCur = StartCoroutine(DelayPlayerAnimation(anim, 0.1f));
    }

    /// <summary>
    /// Turns the body toward the next tile; the dice Animation object gets the same yaw plus 12
    /// degrees.
    /// </summary>
    IEnumerator SetKKMonster(KPoint From, KPoint To)
    {
        m_kkMonster.transform.localRotation = Quaternion.Euler(0, GetEulerAnglesX(From, To), 0);

        m_Animation.transform.localRotation = Quaternion.Euler(0, GetEulerAnglesX(From, To) + 12, 0);

        yield return null;
    }

    /// <summary>
    /// Returns a yaw in degrees. Same x with From.y &gt; To.y gives 34, and other same-x cases
    /// (including From == To) give 214. Same y with From.x &gt; To.x gives -56, otherwise 124.
    /// Diagonal steps give 0.
    /// </summary>
    int GetEulerAnglesX(KPoint From, KPoint To)
    {
        if (From.x - To.x == 0)
        {
            if (From.y - To.y > 0)
            {
                return 34;
            }
            else
            {
                return 214;
            }
        }

        if (From.y - To.y == 0)
        {
            if (From.x - To.x > 0)
            {
                return -56;
            }
            else
            {
                return 124;
            }
        }

        return 0;
    }

    /// <summary>
    /// Null or empty input does nothing. Otherwise the moving flag is set before drawing, so the
    /// buttons stay blocked until MoveKiKiStep clears it.
    /// </summary>
    public void InitKiKiPath(List<KPath> path, bool IsDice = true)
    {
        if (path != null && path.Count > 0)
        {
            Singleton<FlayStepGameProxy>.instance.m_KKIsMoveing = true;
            if (IsDice)
            {
                StartCoroutine(EInitKiKiPath(path));
            }
            else
            {
                BackInitKiKiPath(path);
            }
        }
    }

    /// <summary>
    /// Plays the dice animation, marks the path tiles, and auto-moves when only one path exists.
    /// With several paths, the end tiles get hands and wait for a click.
    /// </summary>
    public IEnumerator EInitKiKiPath(List<KPath> path)
    {
        SetCameraPoint();

        ResetBoxCollider();

        if (path != null && path.Count != 0)
        {
            // The clip index is the first path's point count minus one. A path of 4 points, start
            // included, plays "TSZ3".
            yield return StartCoroutine(PlayDiceAnimation(path[0].points.Count - 1));

            foreach (KPath index in path)
            {
                foreach (KPoint pot in index.points)
                {
                    // Any point with the same coordinates as the path's first point (where the
                    // entity stands) gets no marker.
                    if (index.points[0].x == pot.x && index.points[0].y == pot.y)
                    {
                        continue;
                    }

                    Vector2 vec2 = new Vector2();
                    vec2.x = pot.x;
                    vec2.y = pot.y;

                    if (m_AllMapDic.ContainsKey(vec2))
                    {
                        // The end tile is the one equal to the path's last point. A hand is drawn
                        // only when more than one path is offered.
                        SetPath(m_AllMapDic[vec2], pot == index.points[index.points.Count - 1], index.points[index.points.Count - 1], !(path.Count == 1));

                    }
                }

            }

            // With a single path, MOVE to its end is requested at once, so the player never has to
            // click.
            if (path.Count == 1)
            {

                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapOperate(KiKiOperate.MOVE, 0, path[0].points[path[0].points.Count - 1]));

            }

        }

        yield return null;

    }

    /// <summary>
    /// Centers the map camera on the midpoint of the bounds. The orthographic size is the larger of
    /// width over texture width and height over texture height, plus 0.2. For a 1700-unit width on
    /// an 850-wide texture and a height at the 510 minimum on a 510-high texture, the ratios are
    /// 2.0 and 1.0, so the size is 2.2.
    /// </summary>
    void SetMaxMapMove(Vector3 m_MinPointX, Vector3 m_MinPointY, Vector3 m_MaxPointX, Vector3 m_MaxPointY)
    {
        UITexture m_TextureObj = m_SmallMap.transform.Find("Texture").GetComponent<UITexture>();
        this.m_MapCamera.transform.position = new Vector3((m_MinPointX.x + m_MaxPointX.x) / 2, (m_MinPointY.y + m_MaxPointY.y) / 2, this.m_MapCamera.transform.position.z);
        float MaxSize = ((float)GetMapSizeX(m_MinPointX, m_MaxPointX) / (float)m_TextureObj.width) > ((float)GetMapSizeY(m_MinPointY, m_MaxPointY) / (float)m_TextureObj.height) ? (float)GetMapSizeX(m_MinPointX, m_MaxPointX) / (float)m_TextureObj.width : (float)GetMapSizeY(m_MinPointY, m_MaxPointY) / (float)m_TextureObj.height;

        if (GetMapSizeX(m_MinPointX, m_MaxPointX) == 0 || GetMapSizeX(m_MinPointY, m_MaxPointY) == 0)
        {
            return;
        }
        if (m_Rendertexture != null)
        {
            UnityEngine.Object.Destroy(m_Rendertexture);
        }
        // The old texture is destroyed above before this one is made, so each call leaves exactly
        // one render texture in use.
        m_Rendertexture = new RenderTexture(850, 510, 0);
        m_TextureObj.mainTexture = m_Rendertexture;
        m_MapCamera.targetTexture = m_Rendertexture;
        m_MapCamera.orthographicSize = MaxSize + 0.2f;

        GetMapSizeXY(m_MinPointX, m_MinPointY, m_MaxPointX, m_MaxPointY);

    }

    /// <summary>
    /// Converts the extreme tiles into m_BigMap local space and passes the x of the left and right
    /// tiles and the y of the bottom and top tiles to the proxy as the map's bounds.
    /// </summary>
    void GetMapSizeXY(Vector3 m_MinPointX, Vector3 m_MinPointY, Vector3 m_MaxPointX, Vector3 m_MaxPointY)
    {
        Singleton<FlayStepGameProxy>.instance.SetMaxMapMove(m_BigMap.transform.InverseTransformPoint(m_MinPointX).x, this.m_BigMap.transform.InverseTransformPoint(m_MinPointY).y, this.m_BigMap.transform.InverseTransformPoint(m_MaxPointX).x, this.m_BigMap.transform.InverseTransformPoint(m_MaxPointY).y);
    }

    /// <summary>
    /// Absolute local x distance, truncated to int and clamped to 850..6082. For example, 300
    /// becomes 850, 2000 stays 2000 and 7000 becomes 6082.
    /// </summary>
    int GetMapSizeX(Vector3 v1, Vector3 v2)
    {
        int abs = 0;

        Vector3 tmp_v1 = m_BigMap.transform.InverseTransformPoint(v1);

        Vector3 tmp_v2 = m_BigMap.transform.InverseTransformPoint(v2);

        if (tmp_v1.x > tmp_v2.x)
        {
            abs = (int)(tmp_v1.x - tmp_v2.x);

        }
        else
        {
            abs = (int)(tmp_v2.x - tmp_v1.x);
        }

        if (abs < 850)
        {
            abs = 850;
        }

        if (abs > 6082)
        {
            abs = 6082;
        }
        return abs;
    }

    /// <summary>
    /// Same as GetMapSizeX on the y axis, clamped to 510..4070.
    /// </summary>
    int GetMapSizeY(Vector3 v1, Vector3 v2)
    {
        int abs = 0;

        Vector3 tmp_v1 = this.m_BigMap.transform.InverseTransformPoint(v1);

        Vector3 tmp_v2 = this.m_BigMap.transform.InverseTransformPoint(v2);

        if (tmp_v1.y > tmp_v2.y)
        {
            abs = (int)(tmp_v1.y - tmp_v2.y);

        }
        else
        {
            abs = (int)(tmp_v2.y - tmp_v1.y);
        }

        if (abs < 510)
        {
            abs = 510;
        }

        if (abs > 4070)
        {
            abs = 4070;
        }
        return abs;
    }


    /// <summary>
    /// Same marking as EInitKiKiPath but without the dice animation or camera snap, and with the
    /// start tile included. MoveKiKiStep uses it for the follow-up paths it receives.
    /// </summary>
    public void BackInitKiKiPath(List<KPath> path)
    {
        ResetBoxCollider();

        if (path != null && path.Count != 0)
        {
            foreach (KPath index in path)
            {
                foreach (KPoint pot in index.points)
                {
                    Vector2 vec2 = new Vector2();
                    vec2.x = pot.x;
                    vec2.y = pot.y;
                    if (m_AllMapDic.ContainsKey(vec2))
                    {
                        SetPath(m_AllMapDic[vec2], pot == index.points[index.points.Count - 1], index.points[index.points.Count - 1], !(path.Count == 1));
                    }
                }

            }

            if (path.Count == 1)
            {

                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapOperate(KiKiOperate.MOVE, 0, path[0].points[path[0].points.Count - 1]));


            }

        }


    }


    /// <summary>
    /// Shows the dice object, plays clip "TSZ"+ID alongside the body animation "npc/kk_TSZ", and
    /// waits the clip length plus 1 s of real time before hiding it again.
    /// </summary>
    IEnumerator PlayDiceAnimation(int ID)
    {

        m_Animation.gameObject.SetActive(true);

        m_Animation.Play("TSZ" + ID);

        this.StartCoroutine(PlayerAnimation("npc/kk_TSZ", 0.1f));

        yield return StartCoroutine(new WaitForRealSecends(m_Animation["TSZ" + ID].length + 1f));

        m_Animation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws the whole map from the proxy. With no current point it does nothing, and with no
    /// point infos it requests ALL map info instead of drawing.
    /// </summary>
    public void InitWorldMapKiKi()
    {
        if (Singleton<FlayStepGameProxy>.instance.GetKPointCur() == null)
        {
            return;
        }


        Vector3 m_MinPointX, m_MinPointY, m_MaxPointX, m_MaxPointY;

        m_MinPointX = m_MinPointY = m_MaxPointX = m_MaxPointY = Vector3.zero;

        // Old boxes are destroyed and every tile is hidden first, so only tiles present in the new
        // infos end up visible.
        ResetBoxCollider();

        foreach (KeyValuePair<Vector2, GameObject> index in m_AllBox)
        {
            if (index.Value != null)
            {
                UnityEngine.Object.Destroy(index.Value);
            }
        }

        m_AllBox.Clear();

        foreach (KeyValuePair<Vector2, GameObject> index in m_AllMapDic)
        {
            index.Value.SetActive(false);
        }

        m_KPointInfo = Singleton<FlayStepGameProxy>.instance.GetPointInfos();

        if (m_KPointInfo != null && m_KPointInfo.Count > 0)
        {

            // Depth starts at 10 and rises for every info, even ones not found in the grid, so
            // later entries draw above earlier ones.
            int depth = 10;
            foreach (KPointInfo pot in m_KPointInfo)
            {
                Vector2 vev2 = new Vector2();
                vev2.x = pot.point.x;
                vev2.y = pot.point.y;

                if (m_AllMapDic.ContainsKey(vev2))
                {
                    // The bounds start at zero, so a bound whose coordinate truncates to 0 counts
                    // as unset and the next tile replaces it.
                    if (m_AllMapDic[vev2].transform.position.x < m_MinPointX.x || (int)m_MinPointX.x == 0)
                    {
                        m_MinPointX = m_AllMapDic[vev2].transform.position;
                    }
                    if (m_AllMapDic[vev2].transform.position.x > m_MaxPointX.x || (int)m_MaxPointX.x == 0)
                    {
                        m_MaxPointX = m_AllMapDic[vev2].transform.position;
                    }

                    if (m_AllMapDic[vev2].transform.position.y < m_MinPointY.y || (int)m_MinPointY.y == 0)
                    {
                        m_MinPointY = m_AllMapDic[vev2].transform.position;
                    }
                    if (m_AllMapDic[vev2].transform.position.y > m_MaxPointY.y || (int)m_MaxPointY.y == 0)
                    {
                        m_MaxPointY = m_AllMapDic[vev2].transform.position;
                    }



                    SetPointInfo(vev2, pot.attrs, depth);
                }

                depth++;
            }

            SetMaxMapMove(m_MinPointX, m_MinPointY, m_MaxPointX, m_MaxPointY);
        }
        else
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapReq(KiKiMapInfoType.ALL));
        }

        SetEntity(Singleton<FlayStepGameProxy>.instance.GetKPointCur());
    }

    /// <summary>
    /// Reads the first attribute of the matching tile to choose a table id: ANIM uses its valueInt,
    /// SMALL_BOX uses -1, BIG_BOX uses -2 and NORMAL uses -3, and a tile without attributes stays
    /// at 0. The three box and NORMAL cases also load an item list from valueStr.
    /// </summary>
    IEnumerator GetEventType(KPoint pot)
    {
        m_Mask.SetActive(false);

        int animNewIndex = 0;

        List<ItemBase> listitem = null;

        foreach (KPointInfo index in m_KPointInfo)
        {
            if (pot.x == index.point.x && pot.y == index.point.y)
            {
                Vector2 vec2 = new Vector2((float)pot.x, (float)pot.y);
                if (index.attrs != null && index.attrs.Count > 0)
                {
                    if (index.attrs[0].key == KiKiMapStepAttr.ANIM)
                    {
                        animNewIndex = index.attrs[0].valueInt;

                        UnityEngine.Debug.LogError(KiKiMapStepAttr.ANIM.ToString());
                    }
                    else if (index.attrs[0].key == KiKiMapStepAttr.SMALL_BOX)
                    {
                        UnityEngine.Debug.LogError(KiKiMapStepAttr.SMALL_BOX.ToString());

                        listitem = Singleton<FlayStepGameProxy>.instance.GetItemListTry(index.attrs[0].valueStr);

                        // The box overlay is destroyed once the entity lands on the tile, so it no
                        // longer shows on later redraws until InitWorldMapKiKi draws it again.
                        if (m_AllBox.ContainsKey(vec2))
                        {
                            UnityEngine.Object.Destroy(m_AllBox[vec2]);
                            m_AllBox.Remove(vec2);
                        }

                        animNewIndex = -1;
                    }
                    else if (index.attrs[0].key == KiKiMapStepAttr.BIG_BOX)
                    {
                        UnityEngine.Debug.LogError(KiKiMapStepAttr.BIG_BOX.ToString());

                        listitem = Singleton<FlayStepGameProxy>.instance.GetItemListTry(index.attrs[0].valueStr);

                        if (m_AllBox.ContainsKey(vec2))
                        {
                            UnityEngine.Object.Destroy(m_AllBox[vec2]);

                            m_AllBox.Remove(vec2);
                        }

                        animNewIndex = -2;
                    }
                    else if (index.attrs[0].key == KiKiMapStepAttr.NORMAL)
                    {
                        listitem = Singleton<FlayStepGameProxy>.instance.GetItemListTry(index.attrs[0].valueStr);

                        animNewIndex = -3;
                    }
                }
                else
                {
                    if (m_AllBox.ContainsKey(vec2))
                    {
                        UnityEngine.Object.Destroy(m_AllBox[vec2]);

                        m_AllBox.Remove(vec2);
                    }
                }
            }
        }

        // When the table has an entry, the event panel is shown and its Action animation played
        // before any rewards appear.
        FlayGameStepInfo info = Singleton<FlayGameStepTable>.instance.GetItem(animNewIndex);

        if (info != null)
        {
            yield return Singleton<FlayStepGameProxy>.instance.ShowFlayStepEventPanel(info);

            yield return StartCoroutine(EventAnimation(info.Action));
        }

        if (listitem != null)
        {
            yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardView(listitem));
        }

        // Only NORMAL tiles send NOTTRIGGER, after the reward view closes.
        if (animNewIndex == -3)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapOperate(KiKiOperate.NOTTRIGGER, 0));
        }
    }

    /// <summary>
    /// Shows a tile with the default "bg3" sprite at the given depth. The first attribute can
    /// replace the icon from FlayGameStepTable and, for box types, adds an overlay.
    /// </summary>
    void SetPointInfo(Vector2 vec2, List<KAttr> kattr, int depth)
    {
        GameObject go = m_AllMapDic[vec2];
        go.SetActive(true);

        UISprite sprite = go.GetComponent<UISprite>();

        sprite.spriteName = "bg3";

        sprite.depth = depth;

        if (kattr != null && kattr.Count > 0)
        {
            KAttr info = kattr[0];
            if (info.key == KiKiMapStepAttr.ANIM)
            {
                if (Singleton<FlayGameStepTable>.instance.GetItem(info.valueInt) != null)
                {
                    sprite.spriteName = Singleton<FlayGameStepTable>.instance.GetItem(info.valueInt).ICON;
                }

            }
            else if (info.key == KiKiMapStepAttr.SMALL_BOX)
            {
                if (Singleton<FlayGameStepTable>.instance.GetItem(-2) != null)
                {
                    sprite.spriteName = Singleton<FlayGameStepTable>.instance.GetItem(-2).ICON;
                }


                if (m_SmallBox != null)
                {
                    GameObject smallBox = NGUITools.AddChild(sprite.gameObject, m_SmallBox);

                    if (smallBox != null)
                    {

                        Utility.Show(smallBox, true);
                        smallBox.transform.localPosition = new Vector3(22, 12, 0);
                        smallBox.transform.localScale = new Vector3(1, 1, 1);
                        smallBox.transform.localRotation = Quaternion.Euler(0, 0, -61);

                        // Overlay depth is +1200, which puts it above path markers (+1000) and
                        // below hands (+3000) on the same tile.
                        smallBox.GetComponent<UISprite>().depth = depth + 1200;

                        m_AllBox.Add(vec2, smallBox);
                    }
                }
            }
            else if (info.key == KiKiMapStepAttr.BIG_BOX)
            {
                if (Singleton<FlayGameStepTable>.instance.GetItem(-1) != null)
                {
                    sprite.spriteName = Singleton<FlayGameStepTable>.instance.GetItem(-1).ICON;
                }


                if (m_BigBox != null)
                {
                    GameObject Bigbox = NGUITools.AddChild(sprite.gameObject, m_BigBox);

                    if (Bigbox != null)
                    {

                        Utility.Show(Bigbox, true);
                        Bigbox.transform.localPosition = new Vector3(22, 12, 0);
                        Bigbox.transform.localScale = new Vector3(1, 1, 1);
                        Bigbox.transform.localRotation = Quaternion.Euler(0, 0, -61);

                        Bigbox.GetComponent<UISprite>().depth = depth + 1200;

                        // The big-box overlay is recorded only when the tile has none yet.
                        // InitWorldMapKiKi empties m_AllBox before redrawing.
                        if (m_AllBox.ContainsKey(vec2) == false)
                            m_AllBox.Add(vec2, Bigbox);
                    }
                }
            }

        }
        else
        {
        }
    }

    /// <summary>
    /// Draws a path marker on one tile and makes only end tiles clickable. pot is the path's last
    /// point, not this tile's point.
    /// </summary>
    void SetPath(GameObject go, bool move, KPoint pot, bool IsAuto = false)
    {
        UISprite m_Sprite = go.GetComponent<UISprite>();

        // The mask appears whenever a path is drawn; GetEventType and MoveKiKiStep hide it again.
        m_Mask.SetActive(true);

        if (move)
        {

            GameObject m_Path_Move = NGUITools.AddChild(go, m_moveStep);
            Utility.Show(m_Path_Move, true);
            m_Path_Move.transform.localPosition = new Vector3(0, 0, 0);
            m_Path_Move.transform.localScale = new Vector3(1, 1, 1);
            m_Path_Move.transform.localRotation = Quaternion.Euler(0, 0, 0);
            m_Path_Move.GetComponent<UISprite>().spriteName = m_Sprite.spriteName;
            m_Path_Move.GetComponent<UISprite>().depth = m_Sprite.depth + 1000;
            m_Allstep.Add(m_Path_Move);

            GameObject go_end = NGUITools.AddChild(go, m_endStep);
            Utility.Show(go_end, true);
            go_end.transform.localPosition = new Vector3(0, 0, 0);
            go_end.transform.localScale = new Vector3(1, 1, 1);
            go_end.transform.localRotation = Quaternion.Euler(0, 0, 0);
            go_end.GetComponent<UISprite>().depth = m_Sprite.depth + 1000;
            m_Allstep.Add(go_end);

            if (IsAuto)
            {
                GameObject go_end_hand = NGUITools.AddChild(go, m_endHand);
                Utility.Show(go_end_hand, true);
                go_end_hand.transform.localPosition = new Vector3(90, 20, 0);
                go_end_hand.transform.localScale = new Vector3(1, 1, 1);
                go_end_hand.transform.localRotation = Quaternion.Euler(0, 0, -68);
                go_end_hand.GetComponent<UISprite>().depth = m_Sprite.depth + 3000;
                m_AllHand.Add(go_end_hand);
            }

        }
        else
        {
            GameObject m_Path = NGUITools.AddChild(go, m_moveStep);
            Utility.Show(m_Path, true);
            m_Path.transform.localPosition = new Vector3(0, 0, 0);
            m_Path.transform.localScale = new Vector3(1, 1, 1);
            m_Path.transform.localRotation = Quaternion.Euler(0, 0, 0);
            m_Path.GetComponent<UISprite>().spriteName = m_Sprite.spriteName;
            m_Path.GetComponent<UISprite>().depth = m_Sprite.depth + 1000;
            m_Allstep.Add(m_Path);
        }

        // Only end tiles take clicks. Every tile is added to Golist so ResetBoxCollider can turn
        // their colliders off again.
        go.GetComponent<BoxCollider>().enabled = move;
        this.Golist.Add(go);
        UserData.Get(go).obj = pot;
        // A click sends MOVE to the stored end point and disables this collider at once, so a
        // second click cannot send the request twice.
        UIEventListener.Get(go).onClick = (goo) =>
        {
            KPoint p_KPoint =(KPoint) UserData.Get(goo).obj;
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapOperate(KiKiOperate.MOVE, 0, p_KPoint));
            goo.GetComponent<BoxCollider>().enabled = false;

        };


    }

    /// <summary>
    /// Disables every collider SetPath enabled and destroys the hands, but leaves step markers in
    /// place; ClearStep removes those after the walk.
    /// </summary>
    public void ResetBoxCollider()
    {
        foreach (GameObject index in this.Golist)
        {
            index.GetComponent<BoxCollider>().enabled = false;
        }

        for (int i = 0; i < m_AllHand.Count; i++)
        {
            if (m_AllHand[i] != null)
            {
                UnityEngine.Object.Destroy(m_AllHand[i]);
            }
        }

        m_AllHand.Clear();


        this.Golist.Clear();


    }

    /// <summary>
    /// Colliders are reset before walking so no other end tile can be clicked mid-walk.
    /// </summary>
    public void MoveKiKi(List<KPoint> path, List<KPath> pathAdd)
    {
        ResetBoxCollider();

        StartCoroutine(MoveKiKiStep(path, pathAdd));

    }

    void MoveTo()
    {

    }

    /// <summary>
    /// Auto-follow is on for the whole walk. After the event finishes, all flags are cleared before
    /// pathAdd is drawn, and that draw sets the moving flag again if pathAdd is not empty.
    /// </summary>
    IEnumerator MoveKiKiStep(List<KPoint> path, List<KPath> pathAdd)
    {
        SetKKCamera(true);
        // Fewer than two points means nothing to walk, so only the markers are cleared.
        if (path != null && path.Count >= 2)
        {
            // Stops the idle cycle so its random idles cannot override the run animation during
            // the walk.
            if (m_CoroutineCur != null)
            {
                StopCoroutine(m_CoroutineCur);
            }


            this.StartCoroutine(PlayerAnimation(m_Run, 0.1f));
            int i = 0;
            // Walks consecutive pairs, so 4 points make 3 segments, each finishing before the next
            // starts.
            foreach (KPoint pot in path)
            {
                if (i >= path.Count - 1)
                {
                    break;
                }

                yield return StartCoroutine(MoveToPosition(path[i], path[i + 1]));
                i++;
            }

            ClearStep();

            yield return StartCoroutine(GetEventType(path[path.Count - 1]));

            // The current point is cleared on the proxy only after the event and rewards have
            // finished.
            Singleton<FlayStepGameProxy>.instance.ClearCurPoint();

            m_CoroutineCur = StartCoroutine(DelayPlayerAnimation("npc/npc_cat_idle", 0.1f));

        }
        else
        {
            ClearStep();
        }

        Singleton<FlayStepGameProxy>.instance.m_KKIsMoveing = false;

        SetKKCamera(false);

        m_Mask.SetActive(false);
        InitKiKiPath(pathAdd, false);

    }

    void ClearStep()
    {
        for (int i = 0; i < m_Allstep.Count; i++)
        {
            if (m_Allstep[i] != null)
            {
                UnityEngine.Object.Destroy(m_Allstep[i]);
            }
        }
        m_Allstep.Clear();
    }


    /// <summary>
    /// The target is the current position plus the world difference between the two tiles, and the
    /// entity moves 3 local units per frame until it matches exactly. A 120-unit step takes 40
    /// frames; tiles missing from the grid give a zero step.
    /// </summary>
    IEnumerator MoveToPosition(KPoint From, KPoint To)
    {
        this.StartCoroutine(SetKKMonster(From, To));
        Vector3 v3 = GetPointRo(From, To);
        m_moveto.transform.position = m_EntityRoot.transform.position + v3;
        while (m_EntityRoot.transform.localPosition != m_moveto.transform.localPosition)
        {
            m_EntityRoot.transform.localPosition = Vector3.MoveTowards(m_EntityRoot.transform.localPosition, m_moveto.transform.localPosition, 3);
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Returns from-tile position minus to-tile position, or zero when either point is not in the
    /// grid.
    /// </summary>
    Vector3 GetPointEx(KPoint from, KPoint to)
    {

        Vector2 vec2_from = new Vector2();
        vec2_from.x = from.x;
        vec2_from.y = from.y;

        Vector2 vec2_to = new Vector2();
        vec2_to.x = to.x;
        vec2_to.y = to.y;

        if (m_AllMapDic.ContainsKey(vec2_from) && m_AllMapDic.ContainsKey(vec2_to))
        {
            return m_AllMapDic[vec2_from].transform.position - m_AllMapDic[vec2_to].transform.position;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Returns to-tile position minus from-tile position, or zero when either point is not in the
    /// grid.
    /// </summary>
    Vector3 GetPointRo(KPoint from, KPoint to)
    {

        Vector2 vec2_from = new Vector2();
        vec2_from.x = from.x;
        vec2_from.y = from.y;

        Vector2 vec2_to = new Vector2();
        vec2_to.x = to.x;
        vec2_to.y = to.y;

        if (m_AllMapDic.ContainsKey(vec2_from) && m_AllMapDic.ContainsKey(vec2_to))
        {
            return m_AllMapDic[vec2_to].transform.position - m_AllMapDic[vec2_from].transform.position;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Plays the animation and default face, then chains to the next idle. A missing clip waits 2
    /// s, then picks from m_Idles. A looping clip waits Util.Random(4, 10) seconds, then picks from
    /// m_zhaunIdles. Any other clip waits its length, then picks from m_Idles. Each chained call
    /// goes through PlayEntityAnimation, so the cycle continues until it is stopped.
    /// </summary>
    IEnumerator DelayPlayerAnimation(string anim, float delay)
    {
        yield return new WaitForEndOfFrame();

        if (m_kMonster != null)
        {
            m_kMonster.PlayAnimation(anim, 0, 0, 0.1f);
            StartCoroutine(Face("npc_cat_f01", 0));
            yield return new WaitForSeconds(0.2f);
            AnimationClip clip = SingletonMonoBehaviour<AnimationManager>.instance.GetOtherAnimationClip(anim);
            float delayPlay = 0;
            if (clip == null)
            {
                delayPlay = 2.0f;
            }
            else if (clip.wrapMode == WrapMode.Loop)
            {
                yield return new WaitForSeconds(Util.Random(4, 10));
                int animNewIndex = Util.Random(0, m_zhaunIdles.Length);
                PlayEntityAnimation(m_zhaunIdles[animNewIndex]);
            }
            else
            {
                delayPlay = clip.length;
            }

            if (delayPlay != 0)
            {
                yield return new WaitForSeconds(delayPlay);
                int animNewIndex = Util.Random(0, m_Idles.Length);
                PlayEntityAnimation(m_Idles[animNewIndex]);
            }
        }
    }

    /// <summary>
    /// The wait is in real seconds and is followed by a frame end before the face plays. A missing
    /// monster skips it.
    /// </summary>
    IEnumerator Face(string anim, float wait)
    {
        yield return StartCoroutine(new WaitForRealSecends(wait));
        yield return new WaitForEndOfFrame();
        if (m_kMonster != null)
        {
            m_kMonster.PlayFaceAnimation(anim, 0, 0.1f, 0.1f, 0);
        }
    }

    /// <summary>
    /// Waits for the end of the frame and plays the animation once; unlike DelayPlayerAnimation, it
    /// does not chain to another idle.
    /// </summary>
    IEnumerator PlayerAnimation(string anim, float delay)
    {
        yield return new WaitForEndOfFrame();
        if (m_kMonster != null)
        {
            m_kMonster.PlayAnimation(anim, 0, 0, 0.1f);
        }
    }

    /// <summary>
    /// Starts the body animation and every face in parallel, each delayed by frame count times
    /// FpsTime, then waits the body clip's length (3 s if the clip is missing) in real time so
    /// GetEventType resumes after the event.
    /// </summary>
    IEnumerator EventAnimation(int enevt)
    {
        if (m_playEvent.ContainsKey(enevt))
        {
            this.StartCoroutine(PlayerAnimation(m_playEvent[enevt].idle, 0.1f));

            foreach (PalyFace face in m_playEvent[enevt].palyface)
            {

                this.StartCoroutine(Face(face.face, FpsTime * face.time));
            }

            AnimationClip Clip = SingletonMonoBehaviour<AnimationManager>.instance.GetOtherAnimationClip(m_playEvent[enevt].idle);

            if (Clip != null)
            {
                yield return StartCoroutine(new WaitForRealSecends(Clip.length));
            }
            else
            {
                yield return StartCoroutine(new WaitForRealSecends(3));
            }
        }
        else
        {
            UnityEngine.Debug.LogError("errorkey" + enevt);
        }
    }

    /// <summary>
    /// Closing is ignored while the entity moves or a path is pending. After a close, the proxy's
    /// map bounds are reset to zero.
    /// </summary>
    public override void Close()
    {
        if (Singleton<FlayStepGameProxy>.instance.m_KKIsMoveing == false)
        {
            base.Close();

            Singleton<FlayStepGameProxy>.instance.SetMaxMapMove(0, 0, 0, 0);
        }
    }
}
