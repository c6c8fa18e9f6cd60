/*
 * Holds the data and the view for one row of the clothing collection list. SetItem stores the item
 * ID on the detail and preview buttons and the row index on main. It then sets the name, icon,
 * ownership text, graying and the New tag. Start wires both buttons to raise static events with
 * those stored values. Clicking the preview also marks the item as seen in stored settings, which
 * keeps its New tag hidden on later SetItem calls.
 */
using UnityEngine;

public class PokedexItemVO : WrapVo
{
    public string icon; //衣服头像 路径 固定大小
    public string name; //名字(主服装名字 乐园限定/通版/男/女)
    public string bgSprite; //背景框
    public HaveClothType haveType; //拥有类型
    public bool isnewtag;       //是否显示New标签
    public string displayname;      //乐园限定/通版(非中文显示对应服装名字)
    public uint nitem;       //衣服id
    public bool bSelected;
}

public class PokedexItem : WrapItem 
{
    public GameObject checkview;
    public UILabel name;
    public UILabel labeltime;
    public UITexture icon;
    public UISprite curtitle;
    public UISprite bgSprite;
    public GameObject detail; //详情
    public GameObject newtag; //新版本new标签
    public GameObject go_root; //服装更换
    public GameObject main;   //服装更换预览图

    public bool isHave;

    /// <summary>
    /// Passed to the icon loader as its load delay each time SetItem runs.
    /// </summary>
    public float LoadTextureDelayTime = 0;
    public bool LoadTextureIsTemp = false;

    public static event System.Action<uint> Action_detailHandler; //详情事件 回调
    public static event System.Action<int, uint, GameObject> Action_selectItem; //预览替换

    private void Start()
    {
        UIEventListener.Get(detail).onClick = delegate(GameObject go)
        {
            // The ID is read back from the object that SetItem wrote to, so a click refers to the
            // item the row currently shows, even after the row has been reused.
            uint itemid = (uint)UserData.Get(detail).obj;
            Action_detailHandler(itemid);
        };
        UIEventListener.Get(go_root).onClick = delegate(GameObject go)
        {
            int index = (int)UserData.Get(main).obj;
            uint itemid = (uint)UserData.Get(detail).obj;
            //标记已阅读 不再显示new标签
            GameSetting.SetBooleanSetting(GameSetting.SettingType.Setting_Pokedex_OpenTime, true, itemid.ToString());
            newtag.SetActive(false);
            Action_selectItem(index, itemid, go);
        };
    }
    /// <summary>
    /// 挂载数据
    /// </summary>
    public override void SetItem(WrapVo vo_)
    {
        PokedexItemVO vo = (PokedexItemVO)vo_;
        UserData.Get(detail).obj = vo.nitem;
        UserData.Get(go_root).obj = vo.nitem;
        // The row index goes on main, while the item ID goes on detail and go_root; Start reads
        // the values back from exactly these objects.
        UserData.Get(main).obj = vo.index;
        name.text = vo.name;
        //设置头像
        UISetUITexturePath path = NGUIUtil.SetUITexturePath(icon, vo.icon);
        if (path != null)
        {
            path.delayLoadTime = LoadTextureDelayTime;
        }

        bgSprite.spriteName = vo.bgSprite;
        setName( labeltime, vo.haveType);
        //灰掉背景已保证等级标签一直。
        UIGrayWidget snairWidget = UIGrayWidget.Get(bgSprite.gameObject);
        //初始灰度设置 不然有灰度污染
        if (snairWidget.Gray)
        {
            // Background gray is reset before setGrayItem so that a reused row does not keep the
            // gray of its previous item.
            snairWidget.Gray = false;
        }
        setGrayItem(vo.haveType);

        // New shows only when the item is flagged new and its per-item seen setting is not yet
        // true.
        newtag.SetActive( vo.isnewtag && GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Pokedex_OpenTime, vo.nitem.ToString()) == false );
        SelectX(vo.bSelected);
    }

    void setName( UILabel name, HaveClothType haveType )
    {
        if ( haveType == HaveClothType.HaveClothTypeNotHave )
        {

            name.text = Singleton<StringTableReader>.instance.GetItem("have_no_owned");
        }
        else
        {

            name.text = Singleton<StringTableReader>.instance.GetItem("have_owned");
        }
    }

    void setGrayItem(HaveClothType type)
    {
            // Owned items show the icon and background in colour. Aging items show the icon in
            // colour with a gray background. Any other type shows both gray.
            if (type == HaveClothType.HaveClothTypeHave)
            {
                UIGrayWidget widget = UIGrayWidget.Get(main);
                widget.Gray = false;
                UIGrayWidget bwidget = UIGrayWidget.Get(bgSprite.gameObject);
                bwidget.Gray = false;
            }
            else if (type == HaveClothType.haveClothTypeAging)
            {
                UIGrayWidget widget = UIGrayWidget.Get(main);
                widget.Gray = false;
                UIGrayWidget bwidget = UIGrayWidget.Get(bgSprite.gameObject);
                bwidget.Gray = true;
            }
            else
            {
                UIGrayWidget sWidget = UIGrayWidget.Get(main);
                sWidget.Gray = true; 
                UIGrayWidget bwidget = UIGrayWidget.Get(bgSprite.gameObject);
                bwidget.Gray = true;
            }
    }

    void setGrayType( GameObject obj , HaveClothType haveType)
    {
        // obj is used only for the null check; the gray change applies to main, whose collider
        // stays enabled. A type outside the three listed leaves the gray state unchanged.
        if (obj == null) return;
        UIGrayWidget sWidget = UIGrayWidget.Get(main);
        sWidget.colliderDisable = false;

        if (haveType == HaveClothType.HaveClothTypeHave)
        {
            sWidget.Gray = false;
        }
        else if (haveType == HaveClothType.haveClothTypeAging)
        {
            sWidget.Gray = false;
        }
        else if (haveType == HaveClothType.HaveClothTypeNotHave)
        {
            sWidget.Gray = true;
        }
    }


    public override void SelectX(bool selected)
    {
        checkview.SetActive(selected);
    }



}
