/*
 * Shows one collection item in detail: a 3D player model wearing it, attribute labels, style bars,
 * descriptions and a collect toggle. Start looks up the header row by path and wires the collect
 * and source buttons. setDetailItem records the item id those buttons later pass to
 * action_CollectionFun and ItemDropProxy. collectType is the action the next click will request,
 * and onCollection and updateCollectUI keep it and the label in step.
 */
using System;
using UnityEngine;

public class PokedexDetailPanel : BaseDialogPanel {

    public static Action<uint, CollectionType> action_CollectionFun;
    public UILabel[] poke_attributesArr;
    public UISlider[] poke_styleBarsArr;
    public UILabel[] poke_styleDescsArr;
    public UIShow3D m_show3d;
    public GameObject m_accessitem;
    public CollectionType collectType;
    public GameObject m_collectRoot;
    public UILabel m_collect_text;
    private uint m_eGender;
    public UIWrapContentEx m_detailItemList;
    public GameObject m_detailItemObj;
    /// <summary>
    /// Created on the first SetGender call. Wear hands it to StoreProxy.Wear, so SetGender must run
    /// before Wear.
    /// </summary>
    private Player player = null;
    public DetailItem detailitem = new DetailItem();
    public WrapContentImpl<PokedexDetailItem> m_detailItem = new WrapContentImpl<PokedexDetailItem>();

    //初始化gameobject查找引用
    // Use this for initialization
    void Start() {
        initDetailItem();
        collectType = CollectionType.CollectionTypeAdd;
        m_show3d = GetComponentInChildren<UIShow3D>();
        EventDelegate.Add(GameUtils.GetComponentInChildrenByName<UIButton>("collection", this).onClick, onCollectionHandle);
        UIEventListener.Get(m_accessitem).onClick = TipsPanelGain;
        m_detailItem.Init(6, m_detailItemObj, m_detailItemList, null, false);
    }
    public void SetGender(uint eGender)
    {
        // The first call builds the model and then returns at the gender check below. Example:
        // SetGender(1) then SetGender(2). The first call builds a gender-1 model. The second
        // destroys it, builds a gender-2 model, and dresses it in the role's avatar list only if
        // the role's own gender is 2.
        if (player == null)
        {
            m_eGender = eGender;
            player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(m_eGender, m_show3d.layer, m_show3d.target);
            VipPlayerBridge.Get(player.gameObject);

            player.PutonFailed.Add(Singleton<StoreProxy>.instance.PlayerAvatarPutFailed);
        }


        if (eGender == m_eGender)
            return;

        m_eGender = eGender;

        Destroy(player.gameObject);
        player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(m_eGender, m_show3d.layer, m_show3d.target);
        VipPlayerBridge.Get(player.gameObject);

        PlayerData data = RoleManager.instance.myPlayerData;
        if (data.publicInfo.Gender == eGender)
            player.Wear(data.publicInfo.avatarList, true);
    }

    public void Wear(uint iItemId, bool tryOnAnim = true)
    {
        StoreProxy.Wear(player, iItemId, tryOnAnim);
    }
    //查找此界面所有gameobject
    private void initDetailItem()
    {
        // The paths must match the prefab hierarchy. The children are found relative to
        // root/detailpanel.
        detailitem.root = transform.Find("root/detailpanel");
        detailitem.root_item = detailitem.root.transform.FindChild("namerow/PokedexDetailItem").gameObject;
        detailitem.poke_icon = detailitem.root.transform.FindChild("namerow/PokedexDetailItem/icon").GetComponent<UITexture>();
        detailitem.poke_name = detailitem.root.transform.FindChild("namerow/nametext").GetComponent<UILabel>();
        detailitem.poke_timeline = detailitem.root.transform.FindChild("namerow/dateLinetext").GetComponent<UILabel>();
        detailitem.poke_icon_bg = detailitem.root.transform.FindChild("namerow/PokedexDetailItem/bg").GetComponent<UISprite>();
    }

    private void Update()
    {
    }
    public void SetAttribute(int[] values)
    {
        // A null array blanks every attribute label. A shorter array updates only the first labels
        // and leaves the rest as they were.
        if (values == null)
        {
            for (int i = 0; i < poke_attributesArr.Length; ++i)
            {
                poke_attributesArr[i].text = string.Empty;
            }
        }
        else
        {
            for (int i = 0; i < values.Length && i < poke_attributesArr.Length; ++i)
            {
                poke_attributesArr[i].text = values[i].ToString();
            }
        }

    }

    public void SetBarValue(float[] values)
    {
        // Stops at the shorter of the two arrays, so extra values or extra bars are left
        // untouched.
        for (int i = 0; i < values.Length && i < poke_styleBarsArr.Length; ++i)
        {
            poke_styleBarsArr[i].value = values[i];
        }
    }

    public void SetDescValue(string[] values)
    {
        for (int i = 0; i < values.Length && i < poke_styleDescsArr.Length; ++i)
        {
            poke_styleDescsArr[i].text = values[i];
        }
    }

    public void setDetailItem(string icon, string name, string icon_bg, string timeline,uint itemid)
    {
        detailitem.poke_id = itemid;
        NGUIUtil.SetUITexturePath(detailitem.poke_icon, icon);
        detailitem.poke_name.text = name;
        detailitem.poke_timeline.text = timeline;
        detailitem.poke_icon_bg.spriteName = icon_bg;
        UserData.Get(detailitem.root_item).obj = itemid;
    }

    void TipsPanelGain(GameObject go)
    {
        Singleton<ItemDropProxy>.instance.ClothDrop(detailitem.poke_id);
    }
    void onCollectionHandle()
    {
        action_CollectionFun(detailitem.poke_id, collectType);
    }

    /// <summary>
    /// Called with the action that was just carried out. After an add, the next click will delete,
    /// the label offers uncollecting, and a message confirms the add. The delete case mirrors this.
    /// Any other type leaves collectType alone but blanks the label.
    /// </summary>
    public void onCollection(CollectionType type)
    {
        string lablestr = string.Empty;
        switch (type)
        {
            case CollectionType.CollectionTypeAdd:
                collectType = CollectionType.CollectionTypeDelete;
                lablestr = StringTableReader.instance.GetItem("discollection");
                MessageBoxManager.instance.ShowMessage(StringTableReader.instance.GetItem("collection"));
                break;
            case CollectionType.CollectionTypeDelete:
                collectType = CollectionType.CollectionTypeAdd;
                lablestr = StringTableReader.instance.GetItem("collection");
                MessageBoxManager.instance.ShowMessage(StringTableReader.instance.GetItem("discollection"));
                break;
            default:
                break;
        }
        m_collect_text.text = lablestr;
    }

    /// <summary>
    /// Sets the same state and label as onCollection from a known flag, but shows no message.
    /// </summary>
    public void updateCollectUI(bool isCollect)
    {
        string lablestr = null;
        if (isCollect)
        {
            collectType = CollectionType.CollectionTypeDelete;
            lablestr = StringTableReader.instance.GetItem("discollection");
        }
        else
        {
            collectType = CollectionType.CollectionTypeAdd;
            lablestr = StringTableReader.instance.GetItem("collection");
        }
        m_collect_text.text = lablestr;
    }

    public void SetCollectVisible(bool active)
    {
        m_collectRoot.SetActive(active);
    }
    /// <summary>
    /// Holds the header row widgets found by initDetailItem, plus the id of the item currently
    /// shown.
    /// </summary>
    public class DetailItem
    {
        public uint poke_id;
        public Transform root;
        public GameObject root_item;
        public UITexture poke_icon;
        public UILabel poke_name;
        public UILabel poke_timeline;
        public UISprite poke_icon_bg;

    }
}
