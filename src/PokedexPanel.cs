/*
 * Runs a collection dialog with a 3D preview player, a progress readout and a category or
 * effect-level popup filter. Start wires the reset, search and three right-side buttons, creates
 * the preview player wearing the current avatar list, fills the localized label lists and sets up
 * a wrapped list of 20 items. Clicking a right button highlights it, records it in btnType and
 * toggles a popup whose entries are labelled from sortArr or sortArr1. Picking an entry sets type
 * or typelevel and raises Action_SortBtn. Other code then calls setLeftColthCollect,
 * setAllColthCollect and setSortItemName to show results, and setSortItemName also hides the
 * popup.
 */
using sdolib;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PokedexPanel : BaseDialogPanel
{

    public GameObject m_pokedexitem;

    public GameObject m_rootRightView;

    public GameObject m_left_text;
    public GameObject m_right_text;
    public GameObject m_left_sprite;
    public GameObject m_right_sprite;
    public GameObject m_right_name;
    public GameObject m_reset_btn;
    public GameObject m_search_btn;

    public UIScrollView m_wrapView;



    public UIWrapContentEx m_wrapEx;
    public UITable m_popuptable;
    public UIPanel m_popupPanel;

    public UIShow3D m_Show3D;

    /// <summary>
    /// Built in Start with Count_Cloth entries from the m_pokedexitem prefab; SetSelectedItem looks
    /// entries up in it by index.
    /// </summary>
    public WrapContentImpl<PokedexItem> m_wrapImpl = new WrapContentImpl<PokedexItem>();


    //服饰数量
    int Count_Cloth = 20;

    List<uint> avatars = new List<uint>();
    /// <summary>
    /// Twelve localized cloth category names. Index i is the popup entry index, the switch case in
    /// onClickSortBtn and the flog value later passed back to the label setters.
    /// </summary>
    List<string> sortArr = new List<string>();
    /// <summary>
    /// "All" plus six level labels stored in the order 4, 1, 5, 2, 6, 3. onClickSortBtn uses the
    /// same order: index 1 shows "4" plus the level text and selects EffcetBtnLevel4.
    /// </summary>
    List<string> sortArr1 = new List<string>();
    List<string> sorteffectarr = new List<string>();
    public UILabel m_SearchStyle;

    /// <summary>
    /// Raised with the active right button, the current cloth filter and the clicked popup index.
    /// For the effect button, the filter argument is the last cloth filter chosen, or its default.
    /// </summary>
    public static event Action<RightViewBtn, ItemFilterType, int> Action_SortBtn;

    public static event Action<GameObject> Action_SearchBtn;

    public static event Action Action_Reset;


    uint m_eGender;

    Player player;
    /// <summary>
    /// True while the popup is placed on screen. showPopupView toggles it and setSortItemName
    /// clears it.
    /// </summary>
    bool isShow;

    RightViewBtn btnType;
    ItemFilterType type;
    EffectBtnType typelevel = EffectBtnType.EffcetBtnLevel1;
    static UIEventListener.VoidDelegate cmv;

    public RightViewBtn getBtnType
    {
        get { return btnType; }
    }

    public ItemFilterType getItemFileterType
    {
        get { return type; }
    }

    public EffectBtnType getEffectType
    {
        get { return typelevel; }
    }
    // Use this for initialization
    void Start()
    {
        // The search button forwards the clicked object to Action_SearchBtn subscribers.
        UIEventListener.Get(m_reset_btn).onClick += reSetCloth;
        UIEventListener.Get(m_search_btn).onClick += (obj) => { Action_SearchBtn(obj); };
        isShow = false;
        m_Show3D = GetComponentInChildren<UIShow3D>();
        // The right buttons are children named "1" to "3". Each stores its number in UserData so
        // onClickRightBtn can cast it to RightViewBtn, so the child names must match the enum's
        // integer values.
        for (int i = 1; i < 4; i++)
        {
            GameObject temp = (m_rootRightView.transform.Find(i.ToString())).gameObject;
            if (temp == null)
                break;
            UserData.Get(temp).obj = i;
            UIEventListener.Get(temp).onClick += onClickRightBtn;
        }

        PlayerData pd = RoleManager.instance.myPlayerData;
        m_eGender = pd.publicInfo.Gender;
        // The preview player is created only once; reSetCloth uses the same guard, so both paths
        // share one instance.
        if (player == null)
        {
            player = EntityManager.instance.CreatePlayer(m_eGender, m_Show3D.layer, m_Show3D.target);
            VipPlayerBridge.Get(player.gameObject);
            player.PutonFailed.Add(StoreProxy.instance.PlayerAvatarPutFailed);
        }
        player.Wear(pd.publicInfo.avatarList, true);
        // Fills sortArr and sortArr1, which must be ready before any popup is built or any label
        // setter indexes them.
        InitWidgets();
        m_wrapImpl.Init(Count_Cloth, m_pokedexitem, m_wrapEx, null, false);
    }
    void InitWidgets()
    {
        sortArr.Add(StringTableReader.instance.GetItem("All"));
        sortArr.Add(StringTableReader.instance.GetItem("Ornament"));
        sortArr.Add(StringTableReader.instance.GetItem("Hair"));
        sortArr.Add(StringTableReader.instance.GetItem("Wing"));
        sortArr.Add(StringTableReader.instance.GetItem("Jacket"));
        sortArr.Add(StringTableReader.instance.GetItem("Facing"));
        sortArr.Add(StringTableReader.instance.GetItem("Pants"));
        sortArr.Add(StringTableReader.instance.GetItem("Handy"));
        sortArr.Add(StringTableReader.instance.GetItem("Shoe"));
        sortArr.Add(StringTableReader.instance.GetItem("Sprite"));
        sortArr.Add(StringTableReader.instance.GetItem("Suit"));
        sortArr.Add(StringTableReader.instance.GetItem("Body"));
        sortArr1.Add(StringTableReader.instance.GetItem("All"));
        // Each entry is a level digit followed by the localized level text, so for example 4 gives
        // "4" plus that text.
        sortArr1.Add(4.ToString() + StringTableReader.instance.GetItem("level_1"));
        sortArr1.Add(1.ToString() + StringTableReader.instance.GetItem("level_1"));
        sortArr1.Add(5.ToString() + StringTableReader.instance.GetItem("level_1"));
        sortArr1.Add(2.ToString() + StringTableReader.instance.GetItem("level_1"));
        sortArr1.Add(6.ToString() + StringTableReader.instance.GetItem("level_1"));
        sortArr1.Add(3.ToString() + StringTableReader.instance.GetItem("level_1"));
    }
	// Update is called once per frame
    void Update()
    {

    }
    public void SetSearchStyle ( string style )
    {
        m_SearchStyle.text = style;
    }
    /// <summary>
    /// Writes the same ratio to both progress bars and both labels. For example, 5 of 20 gives
    /// fillAmount 0.25 and the text "5 / 20". With all equal to 0, the float division gives NaN or
    /// infinity instead of throwing.
    /// </summary>
    public void setAllColthCollect(int clothcount, int all)
    {
        UILabel label = m_left_text.GetComponent <UILabel>();
        UILabel label2 = m_right_text.GetComponent<UILabel>();
        UISprite sprite = m_left_sprite.GetComponent<UISprite>();
        UISprite sprite2 = m_right_sprite.GetComponent<UISprite>();
        sprite2.fillAmount = (float)clothcount / (float)all;
        sprite.fillAmount = (float)clothcount / (float)all;
        string temp = clothcount + " / " + all;
        label.text = temp;
        label2.text = temp;
    }
    /// <summary>
    /// Updates only the left bar and label, then names the current selection. flog indexes sortArr
    /// for the cloth button and sortArr1 for the effect button. Index 0 gets a suffix, except cloth
    /// in Vietnamese, which shows the bare "All" text. Other button types leave the name label
    /// unchanged.
    /// </summary>
    public void setLeftColthCollect(int clothcount, int all, RightViewBtn BtnType, ItemFilterType type, int flog)
    {

        UILabel label = m_left_text.GetComponent<UILabel>();
        UISprite sprite = m_left_sprite.GetComponent<UISprite>();
        sprite.fillAmount = (float)clothcount / (float)all;
        string temp = clothcount + " / " + all;
        label.text = temp;
        UILabel Rightlable = m_right_name.GetComponent<UILabel>();
        switch (BtnType)
        {
            case RightViewBtn.RightViewBtnCloth:
                if (flog == 0)
                {
                    if (LanguageManager.instance.Language == LanguageEnum.VN)
                    {
                        Rightlable.text = sortArr[flog];
                    }
                    else
                    {
                        Rightlable.text = sortArr[flog] + StringTableReader.instance.GetItem("AvatarCloth");
                    }
                    
                }
                else
                {
                    Rightlable.text = sortArr[flog];
                }
                break;
            case RightViewBtn.RightViewBtnEffce:
                if (flog == 0)
                {
                    Rightlable.text = sortArr1[flog] + StringTableReader.instance.GetItem("light_effect");
                }
                else
                {
                    Rightlable.text = sortArr1[flog];
                }
                   
                break;
        }
   }
    /// <summary>
    /// Turns any right button whose "bg" sprite is yellow back to red, so only the button clicked
    /// next stays highlighted.
    /// </summary>
    void reSetRightBtn()
    {
        for (int i = 1; i < 4; i++)
        {
            GameObject temp = (m_rootRightView.transform.Find(i.ToString())).gameObject;
           
            UISprite sprite = temp.transform.FindChild("bg").gameObject.GetComponent<UISprite>();
            if (string.Equals(sprite.spriteName, "btn_yellow_up"))
            {
                sprite.spriteName = "btn_red_up";
            }
        }
    }
    void onClickRightBtn(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        reSetRightBtn();
        // Recovers the number stored on the button in Start.
        RightViewBtn BtnType = (RightViewBtn)(int)UserData.Get(obj).obj;
        UISprite btnSprite = obj.transform.FindChild("bg").gameObject.GetComponent<UISprite>();
        btnSprite.spriteName = "btn_yellow_up";
        // Must be set before the popup is built, because CreatSortItem reads btnType to choose
        // between sortArr and sortArr1.
        btnType = BtnType;
        switch (BtnType)
        {
            case RightViewBtn.RightViewBtnCloth:
                onAllCloth(obj.transform.localPosition);
                break;
            case RightViewBtn.RightViewBtnEffce:
                onAlleffce(obj.transform.localPosition);
                break;
            // This button opens the collection box instead of the popup.
            case RightViewBtn.RightViewBtnMyCollection:
                onMycollection();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Puts the popup 50 units below the clicked button at a fixed x, with 12 entries to match
    /// sortArr.
    /// </summary>
    void onAllCloth(Vector3 pos)
    {
        showPopupView(new Vector3(-148, pos.y - 50, 0), 12);
    }
    /// <summary>
    /// Same as the cloth popup but with a different x and 7 entries to match sortArr1.
    /// </summary>
    void onAlleffce(Vector3 pos)
    {
        showPopupView(new Vector3(45, pos.y - 50, 0), 7);     
    }
    void onDefaultsort()
    {
        showPopupView(new Vector3(51, 34, 0), 7);
    }
    void onMycollection()
    {
        PokedexCollectProxy.instance.onHandleCollectionBox();
    }
    /// <summary>
    /// Rebuilds the entries on every call, then toggles visibility. When hidden, the popup is
    /// activated and placed at the given local position. When shown, it is moved far away in world
    /// space rather than deactivated. A click on either right button while the popup is open
    /// therefore closes it.
    /// </summary>
    void showPopupView(Vector3 tempposition, int sortcount)
    {

        CreatSortItem(sortcount);
        if (!isShow)
        {
            isShow = true;
            m_popupPanel.gameObject.SetActive(true);
            m_popupPanel.GetComponent<Transform>().localPosition = tempposition;
        }
        else
        {
            isShow = false;
            m_popupPanel.GetComponent<Transform>().position = new Vector3(50000, 50000, 0);
        }
    }
    /// <summary>
    /// Uses the fixed grid children "grid/0" to "grid/11". Entries at or beyond sortcount are
    /// hidden, and the rest are activated, tagged with their index and labelled from the list for
    /// btnType.
    /// </summary>
    void CreatSortItem(int sortcount)
    {
        for (int i = 0; i < 12; i++)
        {
            GameObject temp = m_popuptable.transform.Find("grid/" + i).gameObject;
            if (temp == null)
            {
                DebugerLog.Log("temp is null");
                break;
            }
            if (i >= sortcount )
            {
                temp.SetActive(false);
                continue;
            }
            temp.SetActive(true);
            // Removing the handler before adding it keeps repeated rebuilds from stacking
            // duplicate click handlers on the same entry.
            UIEventListener.Get(temp).onClick -= onClickSortBtn;
            UserData.Get(temp).obj = i;
            UIEventListener.Get(temp).onClick += onClickSortBtn;
            UILabel nameLable = temp.transform.Find("text").GetComponent<UILabel>();
            switch (btnType)
            {
                case RightViewBtn.RightViewBtnCloth:
                    nameLable.text = sortArr[i];
                    break;
                case RightViewBtn.RightViewBtnEffce:
                    nameLable.text = sortArr1[i];
                    break;
                default:
                    break;
            }

        }
        // Re-lays out the table after entries are shown or hidden.
        m_popuptable.Reposition();
    }

    void onClickSortBtn(GameObject obj)
    {
        // The index stored by CreatSortItem, which matches the position in sortArr or sortArr1.
        int i = (int)UserData.Get(obj).obj;

        if (btnType == RightViewBtn.RightViewBtnCloth)
        {

            // Follows the sortArr order, where entry 1 ("Ornament") maps to Beauty and entry 5
            // ("Facing") maps to Head.
            switch (i)
            {
                case 0: type = ItemFilterType.All;
                    break;
                case 1: type = ItemFilterType.Beauty;
                    break;
                case 2: type = ItemFilterType.Hair;
                    break;
                case 3: type = ItemFilterType.Wing;
                    break;
                case 4: type = ItemFilterType.Jacket;
                    break;
                case 5: type = ItemFilterType.Head;
                    break;
                case 6: type = ItemFilterType.Pants;
                    break;
                case 7: type = ItemFilterType.Handy;
                    break;
                case 8: type = ItemFilterType.Shoe;
                    break;
                case 9:
                    type = ItemFilterType.Sprite;
                    break;
                case 10:
                    type = ItemFilterType.Suit;
                    break;
                case 11:
                    type = ItemFilterType.Body;
                    break;
            }
        }
        else if (btnType == RightViewBtn.RightViewBtnEffce)
        {
            // Follows the interleaved sortArr1 order, so each index selects the level whose digit
            // its label shows.
            switch (i)
            {
                case 0: typelevel = EffectBtnType.EffcetBtnLevelAll;
                    break;
                case 1: typelevel = EffectBtnType.EffcetBtnLevel4;
                    break;
                case 2: typelevel = EffectBtnType.EffcetBtnLevel1;
                    break;
                case 3: typelevel = EffectBtnType.EffcetBtnLevel5;
                    break;
                case 4: typelevel = EffectBtnType.EffcetBtnLevel2;
                    break;
                case 5: typelevel = EffectBtnType.EffcetBtnLevel6;
                    break;
                case 6: typelevel = EffectBtnType.EffcetBtnLevel3;
                    break;
            }
        }


        Action_SortBtn(btnType, type, i);

    }


    /// <summary>
    /// Rereads the player data, recreates the preview player if needed and puts the current avatar
    /// list back on. It then tells Action_Reset subscribers, if there are any.
    /// </summary>
    void reSetCloth(GameObject go)
    {
        PlayerData pd = RoleManager.instance.myPlayerData;
        m_eGender = pd.publicInfo.Gender;
        if (player == null)
        {
            player = EntityManager.instance.CreatePlayer(m_eGender, m_Show3D.layer, m_Show3D.target);
            VipPlayerBridge.Get(player.gameObject);
            player.Wear(pd.publicInfo.avatarList, true);
            player.PutonFailed.Add(StoreProxy.instance.PlayerAvatarPutFailed);
        }
        player.Wear(pd.publicInfo.avatarList, true);
        if (Action_Reset != null)
            Action_Reset();

    }

    /// <summary>
    /// Delegates a try-on of one item to StoreProxy using this panel's preview player.
    /// </summary>
    public void Wear(uint iItemId, bool tryOnAnim = true)
    {
        StoreProxy.Wear(player, iItemId, tryOnAnim);
    }

    /// <summary>
    /// Writes the chosen name onto the right button's "text" child, found by the enum's integer
    /// value, with the same index-0 suffix rule as setLeftColthCollect. It then clears isShow and
    /// moves the popup away, so the next showPopupView call opens it again.
    /// </summary>
    public void setSortItemName(RightViewBtn BtnType, ItemFilterType type, int flog)
    {
        int i = (int)BtnType;
        GameObject temp = (m_rootRightView.transform.Find(i.ToString() + "/text")).gameObject;
        UILabel nameLable = temp.GetComponent<UILabel>();
        nameLable.text = sortArr[flog];
         switch (BtnType)
         {
             case RightViewBtn.RightViewBtnCloth:
                 if (flog == 0)
                 {
                     nameLable.text = sortArr[flog] + StringTableReader.instance.GetItem("AvatarCloth"); 
                 }
                 else
                 {
                     nameLable.text = sortArr[flog];
                 }
                break;
             case RightViewBtn.RightViewBtnEffce:
                 if (flog == 0)
                 {
                     nameLable.text = sortArr1[flog] + StringTableReader.instance.GetItem("light_effect");
                 }
                 else
                 {
                     nameLable.text = sortArr1[flog];
                 }
                break;
         }

        isShow = false;
        m_popupPanel.GetComponent<Transform>().position = new Vector3(5000, 0, 0);

    }
    /// <summary>
    /// Does nothing when the wrapped list has no item at that index.
    /// </summary>
    public void SetSelectedItem(int index, bool selected)
    {
        var target = m_wrapImpl.GetItem(index);
        if (target == null) return;
        target.SelectX(selected);
    }
}
