/*
 * Fills the detail panel for one clothing item and adds or removes that item as a favourite.
 * showDetailPanel opens the panel asynchronously. Once it has loaded, it sets the title, ownership
 * text, gender, preview, favourite state, attributes, style values and the matching suit pieces.
 * The suit item IDs are kept in m_suit, and ShowDetailPokedexCloth reads them by row index to fill
 * each list row. The constructor subscribes onHandleCollectionFun to the panel's static favourite
 * event. That handler checks the favourites limit and starts Req_UpdateFavourRes, which reloads
 * the favourites and updates the panel's button when the server succeeds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SDO;

//点数详情
public class PokedexDetailProxy : Singleton<PokedexDetailProxy>
{
    List<ItemData> m_ItemDataList = new List<ItemData>();
    /// <summary>
    /// Suit item IDs for the list rows. They are rebuilt on each showDetailPanel, and
    /// ShowDetailPokedexCloth looks rows up by index in this list.
    /// </summary>
    List<uint> m_suit = new List<uint>();
    public PokedexDetailProxy()
    {
        // The favourite handler is wired when the singleton is created.
        this.RegisterEvent();
    }
    public void showDetailPanel(uint nitem)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<PokedexDetailPanel>(UIPath.PokedexDetailPanel, (PokedexDetailPanel goPoke) =>
        {
            // Emptied first so that suit pieces from an item shown earlier never carry over.
            m_suit.Clear();

            TopMenuTigger td = goPoke.gameObject.GetComponent<TopMenuTigger>();
            string title = Singleton<StringTableReader>.instance.GetItem("main_pokedex_detail");
            td.SetDialogName(title);

            PokedexDetailPanel detailpanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexDetailPanel>(UIPath.PokedexDetailPanel);
            ItemData item = Singleton<ItemReader>.instance.datas[nitem];
            
            // For an unknown item the title is already set, but nothing else is filled.
            if (item == null)
            {
                return;
            }
            //已拥有的衣服列表 已有或未获得
            string haveType = "";
            // Ownership is judged by PokedexProxy's owned-item list and only chooses which
            // localized string is shown.
            if (Singleton<PokedexProxy>.instance.getHasList.Contains(nitem))
            {
                haveType = Singleton<StringTableReader>.instance.GetItem("have_owned");
            }
            else
            {
                haveType = Singleton<StringTableReader>.instance.GetItem("have_no_owned");
            }

            //性别
            if (item.Gender != GenderPolicy.COMMON)
            {
                // Gender is forced only for gender-specific items; common items leave the panel's
                // current gender unchanged.
                detailpanel.SetGender(item.Gender);
            }

            detailpanel.Wear(nitem);

            detailpanel.setDetailItem(StoreProxy.GetItemIconPath(item), StoreProxy.GetItemName(item),
                StoreProxy.GetItemRaritySpriteEx(item.Id),
                haveType, nitem);

            PlayerData myRole = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;

            //收藏注释 
            if (Singleton<PokedexCollectProxy>.instance.getCollectArr.Contains((int)nitem))
            {
                // The favourites list holds int IDs, which is why the uint item ID is cast in the
                // check above.
                detailpanel.updateCollectUI( true );
            }
            else
            {
                detailpanel.updateCollectUI( false );
            }

            // Genders are tested as bit flags: the favourite control shows only when the player's
            // gender and the item's gender share at least one bit.
            detailpanel.SetCollectVisible( (myRole.publicInfo.Gender & item.Gender) != 0 );

            //属性
            SDO.ItemUnit itemUnit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)item.Id);
            // Six slots in a fixed order (nMan, nInt, nDex, nPer, nCha, nFee), which SetAttribute
            // reads by position.
            int[] attribs = new int[6];
            if (itemUnit != null)
            {
                attribs[0] = itemUnit.stItemAttr.nMan;
                attribs[1] = itemUnit.stItemAttr.nInt;
                attribs[2] = itemUnit.stItemAttr.nDex;
                attribs[3] = itemUnit.stItemAttr.nPer;
                attribs[4] = itemUnit.stItemAttr.nCha;
                attribs[5] = itemUnit.stItemAttr.nFee;
            }
            else
            {
                // Without an item unit, the values are computed from the item's rank in the
                // attribute table, and rank 1 is used when the item has no entry.
                int rank = 1;
                ItemAttributeReader.TInfo info = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)nitem));
                if (info != null)
                {
                    rank = info.rank;
                }
                attribs = StoreProxy.ItemAttributeValues(nitem, rank);
            }
            detailpanel.SetAttribute(attribs);

            //风格值
            float[] values = StoreProxy.ItemStyleBarValues(nitem);
            // Style bars and description are optional; a null result leaves whatever the panel
            // already shows.
            if (values != null)
            {
                detailpanel.SetBarValue(values);
            }

            //风格描述
            string[] desc = StoreProxy.ItemMainStyleDesc(nitem);
            if (desc != null)
            {
                detailpanel.SetDescValue(desc);
            }

            //搭配
            if (Singleton<ItemReader>.instance.suitList.ContainsKey(item.SuitID))
            {
                // Starts with every piece of the suit, including the shown item itself; pieces are
                // filtered out below.
                m_suit.AddRange(Singleton<ItemReader>.instance.suitList[item.SuitID]);

                List<uint> arrId = new List<uint>();
                foreach ( var id in m_suit )
                {
                    ItemData suititem = Singleton<ItemReader>.instance.GetItem(id);
                    // IDs without item data are not marked for removal, so they stay in m_suit and
                    // ShowDetailPokedexCloth leaves their row unfilled.
                    if ( suititem == null )
                    {
                        continue;
                    }

                    // Drops pieces whose gender shares no bit with the player's gender. For
                    // example, from pieces 10, 11 and 12, where 11 is the shown item and 12 fits
                    // only the other gender, just 10 remains.
                    if ( (suititem.Gender & myRole.publicInfo.Gender) == 0 )
                    {
                        arrId.Add( id );
                    }
                }

                // Removal happens after the foreach because changing a List while it is being
                // enumerated throws InvalidOperationException.
                for ( int i = 0 ; i < arrId.Count ; ++i )
                {
                    m_suit.Remove( arrId[i] );
                }
                //移除自己
                m_suit.Remove( nitem );
            }

            // The row callback is assigned before ResetContent so that rows created for the new
            // count can be filled from m_suit.
            detailpanel.m_detailItem.Action_ShowItems = ShowDetailPokedexCloth;
            detailpanel.m_detailItemList.ResetContent(m_suit.Count);
        });
    }

    private void ShowDetailPokedexCloth( WrapContentImpl<PokedexDetailItem> impl, int index, int deIndex )
    {
        // Ignores row indices outside the current suit list.
        if ( index < 0 || index >= m_suit.Count )
        {
            return;
        }

        ItemData item = Singleton<ItemReader>.instance.datas[m_suit[index]];
        if ( item == null )
        {
            return;
        }
        

        PokedexDetailItemVo vo = new PokedexDetailItemVo();
        vo.itemid = (uint)m_suit[index];
        vo.icon_bg = StoreProxy.GetItemRaritySpriteEx( item.Id );
        vo.icon = StoreProxy.GetItemIconPath( item );

        impl.SetItem(index, vo);
    }



    //注册收藏事件
    public void RegisterEvent()
    {
        // Removing before adding keeps a single subscription on the static event even if this runs
        // more than once.
        PokedexDetailPanel.action_CollectionFun -= onHandleCollectionFun;
        PokedexDetailPanel.action_CollectionFun += onHandleCollectionFun;
    }
    //收藏 添加或取消
    void onHandleCollectionFun(uint suitid, CollectionType type)
    {
        // The request takes a list, so the single ID is wrapped in one.
        List<int> arrSuit = new List<int>();
        arrSuit.Add((int)suitid);

        // When type has the value 0 and more than 16 favourites are stored, a message is shown and
        // no request is sent; with exactly 16 stored, the request still goes out.
        if (((int)type == 0) && (Singleton<PokedexCollectProxy>.instance.getCollectArr.Count > 16))
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("collection is full"));
            return;
        }

        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_UpdateFavourRes(arrSuit, type));
    }

    public IEnumerator Req_UpdateFavourRes(List<int> arrSuit, CollectionType type)
    {
        if (arrSuit == null)
            yield break;

        if (arrSuit.Count <= 0)
            yield break;

        PDBUpdateFavourReq req = new PDBUpdateFavourReq();
        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        // Only CollectionType_Add maps to an add; any other type becomes a remove.
        if (type == CollectionType.CollectionType_Add)
        {
            req.manageType = ManageType.ManageType_Add;
        }
        else
        {
            req.manageType = ManageType.ManageType_Remove;
        }

        foreach (var val in arrSuit)
        {
            req.arrItemID.Add(val);
        }
        var net = new WaitForResp<PDBUpdateFavourReq, PDBUpdateFavourResp>(req);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        // Nothing changes on screen unless there was no transport error and the server returned
        // code 0.
        if (!net.error.HasValue)
        {
            if (net.resp.nErrorCode == 0)
            {
                onUpdateCollectBtn(type);
            }
        }
    }

    void onUpdateCollectBtn(CollectionType type)
    {
        // The favourites reload runs in its own coroutine without waiting, so the panel update
        // below happens before the new list arrives.
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<PokedexCollectProxy>.instance.Req_GetFavourRes());

        PokedexDetailPanel detailpanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexDetailPanel>(UIPath.PokedexDetailPanel);
        detailpanel.onCollection(type);
    }

}
