/*
 * Opens the collection's main panel, routes category choices and keeps four suit ID lists from the
 * server's prize info. showPokedexMainPanel first requires the UI and Avatar packages. It then
 * starts the prize, favourites and owned-items requests and opens the panel without waiting for
 * them, pointing the panel's Action_Poke at SelectPoke. A gain notification re-runs the
 * owned-items and prize requests. Every prize fetch ends with PokedexHelper clearing stored flags
 * for the suit lists held at that point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SDO;
/// <summary>
/// 图鉴主面板管理类
/// </summary>
public class PokedexMainProxy : Singleton<PokedexMainProxy>
{
    /// <summary>
    /// Replaced as a whole by each successful prize fetch, so a caller that kept an earlier list
    /// keeps its old contents.
    /// </summary>
    List<int> m_arrSuitID1 = new List<int>();
    List<int> m_arrSuitID2 = new List<int>();
    List<int> m_arrSuitID3 = new List<int>();
    List<int> m_arrSuitID4 = new List<int>();
    public PokedexMainProxy()
    {
    }

    public List<int> arrSuitID1
    {
        get { return m_arrSuitID1; }
    }
    public List<int> arrSuitID2
    {
        get { return m_arrSuitID2; }
    }
    public List<int> arrSuitID3
    {
        get { return m_arrSuitID3; }
    }
    public List<int> arrSuitID4
    {
        get { return m_arrSuitID4; }
    }
    //注册监听
    public void RegisterEvent()
    {
        SingletonBehaviour<NetworkManager>.instance.Register(System.Convert.ToUInt16(MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_AVATARGAINUPDATENOTI), Noti_avatarGainUpdateNoti);
    }

    //加载图鉴主面板协议
    public void showPokedexMainPanel()
    {
        // If either package check returns false, nothing is requested or opened.
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.CheckAndLoadPackage(MultiExternalPackage.UI)) 
            return;
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.CheckAndLoadPackage(MultiExternalPackage.Avatar)) 
            return;

        //获取套装数组
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<PokedexMainProxy>.instance.GetPokedexPrizeInfoReq());
        //获取线上收藏服装套装数据
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<PokedexCollectProxy>.instance.Req_GetFavourRes());
        //获取已获得服装数据
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<PokedexProxy>.instance.Req_GetAvatarGainRes());

        // The three requests above run alongside the panel load, so the panel's Start may read
        // suit lists that have not been updated yet.
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<PokedexMainPanel>(UIPath.PokedexMianPanel, delegate(PokedexMainPanel panel)
        {
            TopMenuTigger td = panel.gameObject.GetComponent<TopMenuTigger>();
            string title = Singleton<StringTableReader>.instance.GetItem("main_pokedex");
            td.SetDialogName(title);
            PokedexMainPanel.Action_Poke = SelectPoke;
        });
    }

    public void SelectPoke(PokedType type)
    {
        switch (type)
        {
            case PokedType.Poked_Clothes:
                {
                    showPokeClothesPanel();
                    break;
                }
            case PokedType.Poked_Lighteffce:
                {
                    showPokeEffcePanel();
                    break;
                }
            case PokedType.Poked_Suit:
                {
                    showPokeSuitPanel();
                    break;
                }
            default:
                break;
        }
    }


    void showPokeClothesPanel()
    {
        //监听服装 稀有度 类型 性别 拥有程度 排序等
        Singleton<PokedexProxy>.instance.RegisterEvent();
        //加载显示等待
        Singleton<PokedexProxy>.instance.PendingShowPokedexClothPanel();
    }
    void showPokeEffcePanel()
    {
        Singleton<MessageBoxManager>.instance.ShowMessageBox("the function is not open , hold on");
    }
    void showPokeSuitPanel()
    {
        Singleton<PokedexSuitProxy>.instance.showPokeSuitPanel();
    }


    /// <summary>
    /// 获取图鉴套装数据
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetPokedexPrizeInfoReq()
    {
        PDBGetSuitPrizeInfoReq req = new PDBGetSuitPrizeInfoReq();
        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        var net = new WaitForResp<PDBGetSuitPrizeInfoReq, PDBGetSuitPrizeInfoResp>(req);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (!net.error.HasValue)
        {
            if (net.resp.nErrorCode == 0)
            {
                // The proxy now holds the response's own list objects rather than copies filled
                // into its existing lists.
                m_arrSuitID1 = net.resp.arrSuitID1;
                m_arrSuitID2 = net.resp.arrSuitID2;
                m_arrSuitID3 = net.resp.arrSuitID3;
                m_arrSuitID4 = net.resp.arrSuitID4;
            }
        }
        // Runs whether or not the request succeeded, using whichever lists are held at that point.
        Singleton<PokedexHelper>.instance.ClearPrizeState();
    }

    void Noti_avatarGainUpdateNoti(object _noti)
    {
        PDBAvatarGainUpdateNoti noti = (PDBAvatarGainUpdateNoti)_noti;

        // The notification's contents are not read; the owned items and prize info are fetched
        // again in two separate coroutines.
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<PokedexProxy>.instance.Req_GetAvatarGainRes());

        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<PokedexMainProxy>.instance.GetPokedexPrizeInfoReq());
    }
}
