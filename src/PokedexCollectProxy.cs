/*
 * Singleton that drives the collection dialog. onHandleCollectionBox opens the panel and shows
 * pages 1 and 2, and updateCollectPanel fills the left list with one page and the right list with
 * the next. PokedexHelper holds only one page of ids at a time, so each list callback reloads its
 * own page before ShowPokedexCloth reads getPageList. m_collectArr holds the ids fetched by
 * Req_GetFavourRes and supplies the item count for the page labels.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using SDO;
public class PokedexCollectProxy: Singleton<PokedexCollectProxy>
{

    private List<int> m_collectArr = new List<int>();
    public List<int> getCollectArr
    {
        get
        {
            return m_collectArr;
        }
    }
    public void onHandleCollectionBox(){
        UIManager.instance.AddPanelStartAsync<PokedexCollectBox>(UIPath.PokedexCollectBox, (PokedexCollectBox panel) =>
        {
            updateCollectPanel(1);
        });
    }

    public void updateCollectPanel(int page)
    {
        PokedexCollectBox panel = UIManager.instance.GetPanelComp<PokedexCollectBox>(UIPath.PokedexCollectBox,false);
        PokedexHelper.instance.ItemForPage(page);
        // The callback reloads its page because setting up the right list afterwards replaces the
        // helper's current page with page + 1.
        panel.m_wrapImpl_left.Action_ShowItems = (impl, index, deIndex) =>
        {
            PokedexHelper.instance.ItemForPage(page);
            ShowPokedexCloth(impl, index, deIndex);
        };
        panel.m_wrapEx_left.ResetContent(PokedexHelper.instance.getPageList.Count, true, false);
        PokedexHelper.instance.ItemForPage(page+1);
        panel.m_wrapImpl_right.Action_ShowItems = (impl, index, deIndex) =>
        {
            PokedexHelper.instance.ItemForPage(page + 1);
            ShowPokedexCloth(impl, index, deIndex);
        };
        panel.m_wrapEx_right.ResetContent(PokedexHelper.instance.getPageList.Count, true, false);
        if (getCollectArr == null || getCollectArr.Count <= 0)
        {
            panel.m_not_collect.SetActive(true);
        }

        // The page count comes from the number of fetched favourite ids, not from the helper's
        // page lists.
        panel.updateUIPageTag(page, page+1, getCollectArr.Count);
    }
    void ShowPokedexCloth(WrapContentImpl<PokedexCollectItem> impl, int index, int deIndex)
    {
        // An index outside the current page is ignored. An id that ItemReader does not know leaves
        // the slot unfilled.
        if (index < 0 || index >= PokedexHelper.instance.getPageList.Count)
            return;
        

        ItemData data = ItemReader.instance.GetItem((uint)PokedexHelper.instance.getPageList[index]);
        if (data == null)
            return;
        
        //临时语言表
        string istrue = null;
        // Ownership is decided by whether PokedexProxy's owned list contains the id, and that
        // picks the matching string table entry.
        if (PokedexProxy.instance.getHasList.Contains((uint)(PokedexHelper.instance.getPageList[index])))
        {
            istrue = StringTableReader.instance.GetItem("have_owned");
        }
        else
        {
            istrue = StringTableReader.instance.GetItem("have_no_owned");
        }
		PokedexCollectItemVO vo = new PokedexCollectItemVO();
		vo.itemid = (uint)data.Id;
        vo.label_time = istrue;
		vo.icon_bg = StoreProxy.GetItemRaritySpriteEx (data.Id);
		vo.icon = StoreProxy.GetItemIconPath (data);
		vo.label_name = StoreProxy.GetItemName (data);
		impl.SetItem(index,vo);
    }

    public IEnumerator Req_GetFavourRes()
    {
        // Sends the current role id and waits until the response or an error arrives.
        var net = new WaitForResp<PDBGetFavourReq, PDBGetFavourResp>(new PDBGetFavourReq() { nRoleID = RoleManager.instance.RoleId });
        yield return CoroutineProvider.instance.StartCoroutine(net);

        // The list is replaced only on success with error code 0. Otherwise the previous ids stay.
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            List<int> arrlist =net.resp.arrItemID;
            m_collectArr = arrlist;
        }
    }
}
