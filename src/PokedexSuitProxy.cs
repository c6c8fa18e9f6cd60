/*
 * Builds and serves the suit collection view. At construction it groups suit item IDs per suit
 * type from the avatar gain table, keeping only suits whose contents fit the current role's
 * gender, and caches them in suitList with their counts in mainList. When the main suit panel
 * opens, it computes owned/total counts and red-point flags per type from that cache. Choosing a
 * type runs Action_SelectSuit, which fills showing2 with each suit's ownership state and opens the
 * detail panel. That panel's list then pulls its rows from showing2 through ShowPokedexSuit.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 套装
/// </summary>
public class PokedexSuitProxy : Singleton<PokedexSuitProxy>
{


    /// <summary>
    /// Rows of the detail list for the selected type: the suit item ID paired with its ownership
    /// state. Positions match the list indices that ShowPokedexSuit receives, and only
    /// Action_SelectSuit rebuilds it.
    /// </summary>
    private List<KeyValuePair<int, HaveClothType>> showing2 = new List<KeyValuePair<int, HaveClothType>>();

    /// <summary>
    /// Suit type key to the number of suits kept for that type; it has the same keys as suitList.
    /// </summary>
    public Dictionary<int, int> mainList = new Dictionary<int, int>();////map总数目
    /// <summary>
    /// Suit type key to the suit item IDs that passed the gender filter, in table order.
    /// </summary>
    public Dictionary<int, List<int>> suitList = new Dictionary<int, List<int>>();
    /// <summary>
    /// Stays at Suit_GJDZ until a type is selected or set through getSuitType.
    /// </summary>
    private SuitType m_suittype = SuitType.Suit_GJDZ;

    /// <summary>
    /// Runs once when the singleton is created, so the suit lists reflect the tables and the role
    /// gender at that moment and are not rebuilt later in this class.
    /// </summary>
    public PokedexSuitProxy()
    {

        this.initSuitData();

        RegisterEvent();

        Singleton<PokedexSuitDetailProxy>.instance.initData();

    }



    public void RegisterEvent()
    {


    }

    public SuitType getSuitType
    {
        get
        {
            return m_suittype;
        }

        set
        {
            m_suittype = value;
        }



    }





    /// <summary>
    /// For each suit type in the avatar gain table, collects each entry's suitBox ID, filters the
    /// IDs through SuitBoxGener, and records both the list and its count. Dictionary.Add throws on
    /// a repeated key, so this runs only once per instance.
    /// </summary>
    private void initSuitData()
    {

        foreach (var item in Singleton<AvatarGainTable>.instance.suitdatas)
        {

            if (Singleton<AvatarGainTable>.instance.suitdatas.ContainsKey(item.Key))
            {
                List<int> aid = new List<int>();
                for (var i = 0; i < item.Value.Count; i++)
                {
                    aid.Add(item.Value[i].suitBox);

                }

                List<int> suitlist = this.SuitBoxGener(aid);

                mainList.Add(item.Key, suitlist.Count);

                suitList.Add(item.Key, suitlist);

            }
        }


    }



    /// <summary>
    /// 计算单个的套装里面说包含有胸针或盒子，并且有装扮
    /// </summary>
    /// <param name="param">Parameter.</param>
    private bool SuitBoxManager(List<KeyValuePair<uint, int>> param)
    {

        // Returns true at the first content entry whose item is not both a chip and a box and
        // whose Gender bit mask shares a bit with the role's gender. It returns false when nothing
        // matches, including for an empty list.
        for (var i = 0; i < param.Count; i++)
        {
            ItemData item = Singleton<ItemReader>.instance.datas[param[i].Key];
            if (!(item.isChip && item.isBox))
            {
                if ((item.Gender & SingletonMonoBehaviour<RoleManager>.instance.RoleGender) != 0)
                {
                    return true;
                }
            }

        }
        return false;

    }

    /// <summary>
    /// 获取单个装扮的胸针和盒子
    /// </summary>
    /// <returns>The box gener.</returns>
    /// <param name="listArr">单个装扮套装列表.</param>
    private List<int> SuitBoxGener(List<int> listArr)
    {

        List<int> tempList = new List<int>();

        // Keeps, in input order, the suit IDs whose item exists and whose contents pass
        // SuitBoxManager. IDs missing from the item table are dropped.
        foreach (int sid in listArr)
        {

            ItemData item = Singleton<ItemReader>.instance.GetItem((uint)sid);
            if (item == null)
            {

                continue;
            }

            List<KeyValuePair<uint, int>> parml = item.paramss;
            if (this.SuitBoxManager(parml))
            {
                tempList.Add(sid);

            }



        }

        return tempList;



    }

    /// <summary>
    /// 单个套装胸针和盒子是否获得
    /// </summary>
    /// <returns>The box have.</returns>
    /// <param name="param">Parameter.</param>
    private HaveClothType SuitBoxHave(List<KeyValuePair<uint, int>> param)
    {

        // temp counts contents found in getForoverlist, temp2 those in getAginglist. Any aging
        // entry takes precedence: with 3 contents, 3 found and 1 aging gives aging, 3 found and
        // none aging gives Have, and 2 found gives None. An empty contents list gives Have because
        // 0 equals Count.
        int temp = 0;
        int temp2 = 0;
        for (var i = 0; i < param.Count; i++)
        {

            if (Singleton<PokedexProxy>.instance.getForoverlist.Contains(param[i].Key))
            {

                temp = temp + 1;
            }


            if (Singleton<PokedexProxy>.instance.getAginglist.Contains(param[i].Key))
            {
                temp2 = temp2 + 1;
            }
        }

        if (temp2 > 0)
        {

            return HaveClothType.haveClothTypeAging;
        }

        if (temp == param.Count)
        {
            return HaveClothType.HaveClothTypeHave;
        }



        return HaveClothType.HaveClothTypeNone;

    }

    /// <summary>
    /// 单个套装列表胸针和盒子是否获得
    /// </summary>
    /// <returns>The box.</returns>
    /// <param name="listArr">List arr.</param>
    private List<KeyValuePair<int, HaveClothType>> SuitBox(List<int> listArr)
    {

        List<KeyValuePair<int, HaveClothType>> tempList = new List<KeyValuePair<int, HaveClothType>>();


        // Pairs each existing suit ID with its SuitBoxHave state, keeping input order. IDs missing
        // from the item table are skipped, so the result can be shorter than the input.
        foreach (int sid in listArr)
        {

            ItemData item = Singleton<ItemReader>.instance.GetItem((uint)sid);

            if (item == null)
            {

                continue;
            }
            List<KeyValuePair<uint, int>> parml = item.paramss;
            KeyValuePair<int, HaveClothType> kp = new KeyValuePair<int, HaveClothType>(sid, SuitBoxHave(parml));
            tempList.Add(kp);



        }

        return tempList;



    }




    private void ShowPokedexSuit(WrapContentImpl<PokedexSuitItem> impl, int index, int deIndex)
    {

        // Called by the detail list for each row it draws; indices outside showing2 are ignored.
        if (index < 0 || index >= showing2.Count)
            return;
        uint suitid = (uint)showing2[index].Key;




        ItemData item = Singleton<ItemReader>.instance.datas[suitid];
        if (item == null)
        {

            return;
        }
        PokedexSuitItemVo kvo = new PokedexSuitItemVo();
        kvo.bgSprite = StoreProxy.GetItemRaritySpriteEx(item.Id);

        kvo.icon = StoreProxy.GetItemIconPath(item);
        kvo.iconName = StoreProxy.GetItemName(item);
        kvo.suitid = suitid;
        kvo.isgray = showing2[index].Value;//意思是单个套装胸针或盒子是否拥有
        kvo.index = index;
        kvo.voflog = index;
        // The row is marked selected when its index equals the list's current selection index.
        kvo.isselete = impl.selectIndex == index;
        impl.SetItem(index, kvo);



    }







    private void Action_SelectSuit(SuitType type)
    {
        m_suittype = type;
        showing2.Clear();

        // Suit type keys in the table are the enum value plus one, so enum value 0 reads
        // suitList[1]. The same offset builds the title key, for example "Poke_suit_1"; the key
        // must exist in suitList.
        int typeid = (int)type + 1;

        showing2.AddRange(this.SuitBox(this.suitList[typeid]));





        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<PokedexSuitDetailPanel>(UIPath.PokedexSuitDetailPanel, (panel) =>
           {

               if (type == SuitType.Suit_MHLR)
               {
                   panel.CreatView();
               }

               string title = Singleton<StringTableReader>.instance.GetItem("Poke_suit_" + ((int)type + 1));
               TopMenuTigger btnclick = panel.gameObject.GetComponent<TopMenuTigger>();
               btnclick.SetDialogName(title);



               // The list draws its rows through ShowPokedexSuit, which reads showing2, so
               // showing2 is filled before ResetContent.
               panel.m_suitImpl.Action_ShowItems = ShowPokedexSuit;
               panel.m_suitItemList.ResetContent(showing2.Count, true, false);
               panel.m_suitImpl.selectIndex = 0;



               List<int> temparr = new List<int>();
               for (var i = 0; i < showing2.Count; i++)
               {
                   // One red-point key per row: 3000 plus the type value plus row number times
                   // 100. For type value 2 and the third row (i = 2) this gives 3000 + 2 + 300 =
                   // 3302.
                   temparr.Add(3000 + (int)type + (1 + i) * 100);
               }

               // The parent red-point key is 2000 plus the type value, cast to PointTypeKey.
               Singleton<RedpointProxy>.instance.UpdateAddUpRedPoint((PointTypeKey)2000 + (int)type, temparr);

               // Opens the first suit in the detail proxy. This reads showing2[0], so the selected
               // type needs at least one row.
               Singleton<PokedexSuitDetailProxy>.instance.selectSuitItem((uint)showing2[0].Key);
           });



    }

    public void showPokeSuitPanel()
    {
        // The panel loads asynchronously. The callback wires the panel's static selection hook to
        // Action_SelectSuit, then sets counts and red points computed at that moment.
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<PokedexSuitPanel>(UIPath.PokedexSuitPanel, (panel) =>
        {
            PokedexSuitPanel.Action_SelectSuit = Action_SelectSuit;
            PokedexSuitPanel panelcomp = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexSuitPanel>(UIPath.PokedexSuitPanel);

            panelcomp.setViewData(makeMainViewData());
            panelcomp.setRedPoint(setRedPoint());

        });

    }
    private void getcollect()
    {



    }


    private Dictionary<int, KeyValuePair<int, int>> makeMainViewData()
    {

        if (this.suitList == null || this.suitList.Count <= 0)
        {

            return null;
        }

        // Maps each suit type key to (owned count, total), where Have and aging rows both count as
        // owned. For example, Have, aging and None gives (2, 3).
        Dictionary<int, KeyValuePair<int, int>> view = new Dictionary<int, KeyValuePair<int, int>>();

        foreach (var dic in this.suitList)
        {


            List<KeyValuePair<int, HaveClothType>> suitbox = SuitBox(dic.Value);

            int temp = 0;
            foreach (var item in suitbox)
            {

                if (item.Value == HaveClothType.HaveClothTypeHave || item.Value == HaveClothType.haveClothTypeAging)
                {
                    temp = temp + 1;
                }



            }

            KeyValuePair<int, int> initVaue = new KeyValuePair<int, int>(temp, suitbox.Count);

            view.Add(dic.Key, initVaue);


        }


        return view;

    }


    private Dictionary<int, bool> setRedPoint()
    {

        if (this.suitList == null || this.suitList.Count <= 0)
        {

            return null;
        }

       
        List<int> suit1 = Singleton<PokedexMainProxy>.instance.arrSuitID1;
        List<int> suit2 = Singleton<PokedexMainProxy>.instance.arrSuitID3;

        Dictionary<int, bool> view = new Dictionary<int, bool>();
        // Only types with at least one suit in arrSuitID1 or arrSuitID3 get an entry, and it is
        // always true; other types are absent rather than false. The break makes Add run at most
        // once per type.
        foreach (var dic in this.suitList)
        {


            List<int> suitlist = this.suitList[dic.Key];
            foreach (var item in suitlist)
            {
                if (Singleton<PokedexMainProxy>.instance.arrSuitID1.Contains(item) || Singleton<PokedexMainProxy>.instance.arrSuitID3.Contains(item))
                {
                    view.Add(dic.Key, true);

                    break;
                }


            }



        }


        return view;
    }


    private bool isCollectOK(int suitid)
    {


        // Returns false only when the suit ID is in all four arrSuitID lists, and true otherwise.
        if (Singleton<PokedexMainProxy>.instance.arrSuitID1.Contains(suitid) &&
            Singleton<PokedexMainProxy>.instance.arrSuitID2.Contains(suitid) &&
            Singleton<PokedexMainProxy>.instance.arrSuitID3.Contains(suitid) &&
            Singleton<PokedexMainProxy>.instance.arrSuitID4.Contains(suitid))
        {

            return false;
        }

        return true;

    }



}
