/*
 * Runs the client side of the red packet feature: it installs handlers on the send, open and
 * lucky-check panels and listens for the server's push of newly sent packets. Each user action
 * stops any still-running request of the same kind, starts a coroutine that waits on WaitForResp,
 * and on success rebuilds a view-object list that the panels read back row by row through their
 * Action_ShowItems callbacks. The push handler caches the newest sender, random flag and message
 * for the open panel, and records each bag id in bagDic, which OpenPacket sets to true so later
 * chat clicks open the detail view. Register must run first, since it installs every callback this
 * flow depends on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RALSAVO;
using UnityEngine;
#region 红包数据信息
/// <summary>
/// Summary of one packet for the lucky-check panel, built by OpenPacket and CheckOthers: totals and
/// counts come from the server's send record, while assetCatch is summed on the client from the
/// catcher list.
/// </summary>
public class BagUseInfo
{
    public int countTotal;
    public int countCatch;
    public int assetTotal;
    public int assetCatch;
    public string coin;
    public int random;
    public string message;
}
/// <summary>
/// Carries a send request from the panel, and is also rebuilt from each send-list entry so that
/// entry can be resent; m_RoleId is overwritten with the current role before a new send.
/// </summary>
public class RedPacketInfo
{
    public long m_RoleId;                                                      //角色ID
    public int m_BagId;                                                        //红包ID
    public RedBagType m_RedBagType;                                            //红包发送范围
    public AssetType m_AssetType;                                              //红包货币类型
    public int m_Asset;                                                        //带出钻石
    public int m_count;                                                        //红包个数
    public int m_Random;                                                       //发送的红包类型
    public string m_Message;                                                   //留言
    /// <summary>
    /// Copied from nSendTime when built from the send list; packets built by the send panel keep
    /// the default 0.
    /// </summary>
    public int timestamp = 0;                                                  //最近使用时间
}
#endregion
/// <summary>
/// Singleton, so the coroutine handles, cached push fields and lists below are shared by every
/// panel that calls in.
/// </summary>
public class RedPacketProxy : Singleton<RedPacketProxy>
{
    // network coroutine
    Coroutine m_SendRedPacketCoroutine;        //发送红包
    /// <summary>
    /// Together with the send handle above, each handle lets its handler stop an unfinished request
    /// of the same kind before starting a new one, so only the latest response fills the shared
    /// lists.
    /// </summary>
    Coroutine m_OpenPacketCoroutine;           //拆红包
    Coroutine m_MySendCoroutine;               //我发送的红包请求
    Coroutine m_ReSendCoroutine;               //再次发红包
    Coroutine m_MyReceviceCoroutine;           //点击我收到的
    Coroutine m_CheckOtherPacketCoroutine;     //查看他人拆红包
    //模块View对象
    RedPacketPanel m_Panel = null;            
    /// <summary>
    /// m_Panel is assigned only in ShowRedPacketPanel's callback, and the list handlers draw on it;
    /// m_OpenPanel is assigned when the open panel is added.
    /// </summary>
    OpenPacketPanel m_OpenPanel = null;
    //监听的收到红包id
    long m_OpenBagOwner = -1;
    int m_OpenRandom = -1;
    string m_OpenBagMessage = null;
    string m_Title;
    /// <summary>
    /// Keyed by sender role id; a true value stops pushes from that sender from popping up the open
    /// panel, though their chat line is still posted.
    /// </summary>
    public Dictionary<long, bool> IgnorePacketFlag = new Dictionary<long, bool>();

    /// <summary>
    /// 模块数据
    /// </summary>
    public List<PacketSendItemVo> m_SendItemVos = new List<PacketSendItemVo>();
    /// <summary>
    /// Each list is cleared and refilled by its own response, and a row index in the list view is
    /// the index into the list.
    /// </summary>
    public List<PacketRecevieItemVo> m_ReceviceItemVos = new List<PacketRecevieItemVo>();
    public List<PacketCheckItemVo> m_CheckOtherItemVos = new List<PacketCheckItemVo>();
    /// <summary>
    /// Kept parallel to m_SendItemVos: entry i of both describes the same sent packet, which is how
    /// ReSendPacket turns a row index into a request.
    /// </summary>
    public List<RedPacketInfo> m_ReSendList = new List<RedPacketInfo>();
    /// <summary>
    /// Bag id to whether an open request for it has returned; entries are only added by pushes, so
    /// ClickChatManger ignores bag ids never seen here.
    /// </summary>
    Dictionary<int, bool> bagDic = new Dictionary<int,bool>();

    /// <summary>
    /// Only the ignore flags are reset; the lists, bagDic and cached push fields keep their values.
    /// </summary>
    public void Clear()
    {
        IgnorePacketFlag.Clear();
    }

    /// <summary>
    /// The panel hooks are static fields on the panel types, so they must be in place before those
    /// panels raise any action.
    /// </summary>
    public void Register()
    {
        RedPacketPanel.Action_Exit = Action_Exit;
        RedPacketPanel.m_Action_RedPacketSend = SendRedPacketHandler;
        RedPacketPanel.Action_MySend = MySendHandler;
        RedPacketPanel.Action_MyReceive = MyReceiveHandler;
        OpenPacketPanel.Action_Open = Action_OpenPacket;
        OpenPacketPanel.Action_CheckOthers = Action_CheckOthers;
        NetworkManager.instance.Register((ushort)RALSAVO.MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_REDBAGNOTI, Noti_PDBSendRedBag);
    }
    /// <summary>
    ///  新消息及时推送
    /// </summary>
    private void Noti_PDBSendRedBag(object noti_)
    {
        // The payload must be a PDBSendRedBagNoti, since the result of the as-cast is read without
        // a null check.
        RALSAVO.PDBSendRedBagNoti noti = noti_ as RALSAVO.PDBSendRedBagNoti;
        if(noti.stRedBagDetail != null)
        {
            int bagid = noti.stRedBagDetail.stRedBagSend.nBagID;
            
            // Cached before the notice checks below, so a later open through ClickChatManger sees
            // this packet's details even when the pop-up is suppressed.
            m_OpenBagOwner = noti.stRedBagDetail.stSenderInfo.nRoleID;
            m_OpenRandom = noti.stRedBagDetail.stRedBagSend.nRandom;
            m_OpenBagMessage = noti.stRedBagDetail.szMessage;
            // A repeated push for the same bag keeps the existing value, so a bag already opened
            // stays routed to the detail view.
            if(!bagDic.ContainsKey(bagid))
            {
                bagDic.Add(bagid, false);
            }
                     
            // The chat channel follows the bag type: guild and room lines carry the sender id,
            // while system and any other type go to the system channel with no sender; all three
            // use the same format arguments.
            if(noti.stRedBagDetail.stRedBagSend.bagType == RedBagType.REDBAGTYPE_GUILD)
            {
                string str1 = string.Format(Singleton<StringTableReader>.instance.GetItem("redpacket_guild"), 8, bagid, "00ff00");
                SingletonMonoBehaviour<ChatManager>.instance.AddGuildMessage(str1, m_OpenBagOwner);
            }
            else if(noti.stRedBagDetail.stRedBagSend.bagType == RedBagType.REDBAGTYPE_ROOM)
            {
                string str1 = string.Format(Singleton<StringTableReader>.instance.GetItem("redpacket_room"), 8, bagid, "00ff00");
                SingletonMonoBehaviour<ChatManager>.instance.AddRoomMessage(str1, m_OpenBagOwner);
            }
            else
            {
                string str1 = string.Format(Singleton<StringTableReader>.instance.GetItem("redpacket_allzone"), 8, bagid, "00ff00");
                SingletonMonoBehaviour<ChatManager>.instance.AddSystemMessage(str1);
            }
            
            // The pop-up is skipped when notices are off or the sender is ignored; the chat line
            // and bagDic entry remain, so the packet can still be opened from chat.
            if (!Singleton<HintProxy>.instance.CanShowNotice)
                return;

            if(IgnorePacketFlag.ContainsKey(m_OpenBagOwner) && IgnorePacketFlag[m_OpenBagOwner])
                return;

            ShowOpenPacketPanel(bagid);
        }
    }
    //关闭红包面板
    private void Action_Exit()
    {
        // Destroys the panel only if one was ever opened through ShowRedPacketPanel.
        if (m_Panel != null)
        {
            UIManager.instance.DestroyPanel(UIPath.RedPacketPanel);
        }
    }
    //显示发红包界面框架
    public void ShowRedPacketPanel()
    {
        // When the UI package check fails, no panel is requested and m_Panel keeps its old value.
        if (!PreLoadManager.instance.CheckAndLoadPackage(MultiExternalPackage.UI))
        {
            return;
        }
        // The panel is added asynchronously, so m_Panel and the bag-type selection are set only
        // once it is ready.
        UIManager.instance.AddPanelStartAsync<RedPacketPanel>(UIPath.RedPacketPanel, delegate(RedPacketPanel panel) {
            m_Panel = panel;
            panel.selectBagType();
        });
    }
    /// <summary>
    /// 红包发送事件
    /// </summary>
    private void SendRedPacketHandler(RedPacketInfo info)
    {
        // The send panel is closed before the request starts.
        if (m_Panel)
        {
            m_Panel.Close();
        }
        // The sender is always the current role, whatever the panel filled in.
        info.m_RoleId = RoleManager.instance.RoleId;
        if (m_SendRedPacketCoroutine != null)
        {
            CoroutineProvider.instance.StopCoroutine(m_SendRedPacketCoroutine);
            m_SendRedPacketCoroutine = null;
        }
        m_SendRedPacketCoroutine = CoroutineProvider.instance.StartCoroutine(SendRedPacket(info));
    }
    //发送红包事件
    private IEnumerator SendRedPacket(RedPacketInfo info)
    {
        // A new send leaves nBagID unset; ReSendRedPacket is the path that fills it.
        PDBSendRedBagReq req = new PDBSendRedBagReq();
        req.nRoleID = info.m_RoleId;
        req.bagType = info.m_RedBagType;
        req.assetType = info.m_AssetType;
        req.nAsset = info.m_Asset;
        req.nCount = info.m_count;
        req.bRandom = info.m_Random;
        req.szMessage = info.m_Message;
        var net = new WaitForResp<PDBSendRedBagReq,PDBSendRedBagResp>(req) ;
        yield return CoroutineProvider.instance.StartCoroutine(net);
        // A transport error or a nonzero error code shows nothing to the user.
        if (net.error == null)
        {
            if (net.resp.nErrorCode == 0)
            {
                //messagebox
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("redpacket_success"));
            } 
        }
    }
    ///收到的红包事件监听
    private void MyReceiveHandler()
    {
        if (m_MyReceviceCoroutine != null)
        {
            CoroutineProvider.instance.StopCoroutine(m_MyReceviceCoroutine);
            m_MyReceviceCoroutine = null;
        }
        m_MyReceviceCoroutine = CoroutineProvider.instance.StartCoroutine(RedBagCatchListReq());
    }
    //收到的红包请求
    private IEnumerator RedBagCatchListReq()
    {
        // Requests the packets the current role has caught, then builds the totals row and the
        // received list.
        var req = new PDBGetRedBagCatchListReq { nRoleID = RoleManager.instance.RoleId };
        var net = new WaitForResp<PDBGetRedBagCatchListReq, PDBGetRedBagCatchListResp>(req);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null)
        {
            long roleId = net.resp.nRoleID;
            List<int> m_AssetTypeValue = new List<int>();
            int count = 0;
            m_AssetTypeValue.Clear();
            // Server values are used only when the type and value arrays have equal length; the
            // list is then padded with zeros to three entries. Example: values [5, 7] give [5, 7,
            // 0], while mismatched arrays give [0, 0, 0].
            if (net.resp.arrAssetType.Count == net.resp.arrAssetValue.Count)
            {
                count = net.resp.arrAssetType.Count;
            }
            for (int i = 0; i < count; i++)
            {
                m_AssetTypeValue.Add(net.resp.arrAssetValue[i]);
            }
            for (int i = count; i < 3; i++)
            {
                m_AssetTypeValue.Add(0);
            }
            int best = net.resp.nBestCnt;
            int recevieSum = net.resp.arrRedBagCatch.Count;
            // Sorted newest first in place before conversion, so list row order is catch time
            // descending.
            net.resp.arrRedBagCatch.Sort(Sort_Recevice);
            m_ReceviceItemVos.Clear();
            foreach (var redbag in net.resp.arrRedBagCatch)
            {
                PacketRecevieItemVo vo = new PacketRecevieItemVo();
                vo.roleId = redbag.nSenderID;
                vo.timestamp = redbag.nCatchTime;
                vo.Account = redbag.nAsset;
                vo.random = redbag.nRandom;
                vo.coin = GetCoin (redbag.assetType);
                vo.bagid = redbag.nBagID;
                vo.bagSprite = GetBagType(redbag.bagType);
                vo.bagText = GetBagLabel(redbag.bagType);
                m_ReceviceItemVos.Add(vo);
            }
            //show
            m_Panel.showMyRecevieTotal(roleId,m_AssetTypeValue,recevieSum,best);
            //Init Listview
            m_Panel.m_RecevieImpl.Action_ShowItems = ShowRecevieListItem;
            m_Panel.InitMyRecevieArea(m_ReceviceItemVos.Count);
        }
    }
    /// <summary>
    /// 展示收到的红包item
    /// </summary>
    private void ShowRecevieListItem(WrapContentImpl<PacketRecevieItem> impl, int index,int dindex)
    {
        // Row indexes outside the current list are ignored.
        if (index < 0 || index >= m_ReceviceItemVos.Count)
            return;
        impl.SetItem(index, m_ReceviceItemVos[index]);
    }

    ///发送的红包列表
    private void MySendHandler()
    {
        // The send area is emptied at once, so the previous list is not shown while the new
        // request is pending.
        m_Panel.InitMySendArea(0);
        if (m_MySendCoroutine != null)
        {
            CoroutineProvider.instance.StopCoroutine(m_MySendCoroutine);
            m_MySendCoroutine = null;
        }
        m_MySendCoroutine = CoroutineProvider.instance.StartCoroutine(RedBagSendListReq());
    }
    //请求发红包列表
    private IEnumerator RedBagSendListReq()
    {
        // Requests the packets the current role has sent, then builds the totals row, the display
        // list and the parallel resend list.
        var req = new PDBGetRedBagSendListReq { nRoleID = RoleManager.instance.RoleId };
        var net = new WaitForResp<PDBGetRedBagSendListReq, PDBGetRedBagSendListResp>(req);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if(net.error == null)
        {
            long roleId = net.resp.nRoleID;
            List<AssetType> m_AssetType = new List<AssetType>();
            List<int> m_AssetTypeValue = new List<int>();
            int count = 0, sendlistcount = 0;
            m_AssetType.Clear();
            m_AssetTypeValue.Clear();
            // Same padding rule as the received list: mismatched arrays give three zeros.
            if(net.resp.arrAssetType.Count == net.resp.arrAssetValue.Count)
            {
                count = net.resp.arrAssetType.Count;
            }
            for(int i=0; i<count; i++)
            {
                m_AssetTypeValue.Add(net.resp.arrAssetValue[i]);
            }
            for(int i=count; i<3; i++)
            {
                m_AssetTypeValue.Add(0);
            }
            sendlistcount = net.resp.arrRedBagSend.Count;
            // Sorting before both lists are built keeps display order, vo.index and m_ReSendList
            // positions identical.
            net.resp.arrRedBagSend.Sort(Sort_SendItemNew);
            m_SendItemVos.Clear();
            m_ReSendList.Clear();
            for (int i = 0; i < sendlistcount; i++)
            {
                PacketSendItemVo vo = new PacketSendItemVo();
                vo.cost = net.resp.arrRedBagSend[i].nAssetTotal;
                vo.timestamp = net.resp.arrRedBagSend[i].nSendTime;
                vo.open = net.resp.arrRedBagSend[i].nCountCatch;
                vo.count = net.resp.arrRedBagSend[i].nCountTotal;
                vo.coin = GetCoin(net.resp.arrRedBagSend[i].assetType);
                // Position in the sorted list, matching the m_ReSendList index that ReSendPacket
                // expects.
                vo.index = i;
                vo.bagid = net.resp.arrRedBagSend[i].nBagID;
                vo.bagType = (int)net.resp.arrRedBagSend[i].bagType;
                vo.random = net.resp.arrRedBagSend[i].nRandom;
                m_SendItemVos.Add(vo);

                // The resend copy has no message, so m_Message stays null.
                RedPacketInfo vo_ = new RedPacketInfo();
                vo_.m_RoleId = net.resp.nRoleID;
                vo_.m_BagId = net.resp.arrRedBagSend[i].nBagID;
                vo_.m_RedBagType = net.resp.arrRedBagSend[i].bagType;
                vo_.m_AssetType = net.resp.arrRedBagSend[i].assetType;
                vo_.m_Asset = net.resp.arrRedBagSend[i].nAssetTotal;
                vo_.m_count = net.resp.arrRedBagSend[i].nCountTotal;
                vo_.m_Random = net.resp.arrRedBagSend[i].nRandom;
                vo_.timestamp = net.resp.arrRedBagSend[i].nSendTime;
                m_ReSendList.Add(vo_);
            }
            //显示总资产
            m_Panel.ShowMySendTotal(roleId, m_AssetTypeValue, sendlistcount);
            //Init Listview
            m_Panel.m_SendImpl.Action_ShowItems = ShowSendListItem;
            // The count passed here equals the number of entries in both parallel lists.
            m_Panel.InitMySendArea(sendlistcount);
        }
    }
    /// <summary>
    /// 我发布的界面列表
    /// </summary>
    private void ShowSendListItem(WrapContentImpl<PacketSendItem> impl, int index,int dindex)
    {
        // Row indexes outside the current list are ignored.
        if (index < 0 || index >= m_SendItemVos.Count)
            return;
        impl.SetItem(index, m_SendItemVos[index]);
    }

    //排序
    private int Sort_SendItem(PacketSendItemVo x, PacketSendItemVo y)
    {
        if (x == null || y == null)
        {
            return -1;
        }
        return x.timestamp > y.timestamp ? -1 : 1;
    }
    /// <summary>
    /// Used on the raw send list: newest nSendTime first.
    /// </summary>
    private int Sort_SendItemNew(RedBagSend x, RedBagSend y)
    {
        if (x == null || y == null)
        {
            return -1;
        }
        return x.nSendTime > y.nSendTime ? -1 : 1;
    }

    /// <summary>
    /// Same newest-first rule, on resend entries.
    /// </summary>
    private int Sort_ReSendItem(RedPacketInfo x, RedPacketInfo y)
    {
        if (x == null || y == null)
        {
            return -1;
        }
        return x.timestamp > y.timestamp ? -1 : 1;
    }

    /// <summary>
    /// Used on the raw catch list: newest nCatchTime first.
    /// </summary>
    private int Sort_Recevice(RedBagCatch x, RedBagCatch y)
    {
        if (x == null || y == null)
        {
            return -1;
        }
        return x.nCatchTime > y.nCatchTime ? -1 : 1;
    }

    /// <summary>
    /// Orders the catcher list by opentime, newest first, inside showCheckLuckyPanel.
    /// </summary>
    private int Sort_CheckOther(PacketCheckItemVo x,PacketCheckItemVo y)
    {
        if (x == null || y == null)
        {
            return -1;
        }
        return x.opentime > y.opentime ? -1 : 1;
    }

    /// <summary>
    /// 重新发红包
    /// </summary>
    public void ReSendPacket(int index)
    {
        if (m_Panel)
        {
            m_Panel.Close();
        }
        if (m_ReSendCoroutine != null)
        {
            CoroutineProvider.instance.StopCoroutine(m_ReSendCoroutine);
            m_ReSendCoroutine = null;
        }
        m_ReSendCoroutine = CoroutineProvider.instance.StartCoroutine(ReSendRedPacket(m_ReSendList[index]));
    }
    //重发红包请求
    private IEnumerator ReSendRedPacket(RedPacketInfo info)
    {
        PDBSendRedBagReq req = new PDBSendRedBagReq();
        req.nRoleID = info.m_RoleId;
        // Unlike a new send, the bag id is filled in and no message is sent.
        req.nBagID = info.m_BagId;
        req.bagType = info.m_RedBagType;
        req.assetType = info.m_AssetType;
        req.nAsset = info.m_Asset;
        req.nCount = info.m_count;
        req.bRandom = info.m_Random;
        var net = new WaitForResp<PDBSendRedBagReq, PDBSendRedBagResp>(req);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        // The success message is shown only when the server accepted the resend (error code 0).
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            //messagebox
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("redpacket_success"));
        }
    }

    //显示拆红包面板
    public void ShowOpenPacketPanel(int bagID)
    {
        // Uses HasPackage rather than CheckAndLoadPackage, so when the package is absent the open
        // panel is simply not shown.
        if (!PreLoadManager.instance.HasPackage(MultiExternalPackage.UI))
        {
            return;
        }
        UIManager.instance.AddPanelStartAsync<OpenPacketPanel>(UIPath.OpenPacketPanel,delegate(OpenPacketPanel panel) {
            // The panel is filled once it is added, with the notification fields cached last,
            // not with data looked up by bagID.
            m_OpenPanel = panel;
            m_OpenPanel.InitPanel(bagID, m_OpenBagOwner, m_OpenBagMessage, m_OpenRandom);
        });
    }
    
    /// <summary>
    /// 点击查看其他人的拆红包
    /// </summary>
    public void ClickChatManger(int bagID)
    {
        // Routes a chat click by bag state. Example: bag 42 with true opens the detail view, with
        // false opens the open panel, and a bag never pushed does nothing.
        if (bagDic.ContainsKey(bagID))
        {
            if(bagDic[bagID])
            {
                Action_CheckOthers(bagID);
            }
            else
            {
                ShowOpenPacketPanel(bagID);
            }
        }
    }

    /// <summary>
    /// 拆开红包事件
    /// </summary>
    private void Action_OpenPacket(int bagid)
    {
        // Stops an unfinished open request before starting one for the new bag.
        if (!PreLoadManager.instance.CheckAndLoadPackage(MultiExternalPackage.UI))
        {
            return;
        }
        if (m_OpenPacketCoroutine != null)
        {
            CoroutineProvider.instance.StopCoroutine(m_OpenPacketCoroutine);
            m_OpenPacketCoroutine = null;
        }
        m_OpenPacketCoroutine = CoroutineProvider.instance.StartCoroutine(OpenPacket(bagid));
    }

    public void Action_CheckOthers(int bagID)
    {
        // Same package check and restart rule as opening a packet.
        if (!PreLoadManager.instance.CheckAndLoadPackage(MultiExternalPackage.UI))
        {
            return;
        }
        if (m_CheckOtherPacketCoroutine != null)
        {
            CoroutineProvider.instance.StopCoroutine(m_CheckOtherPacketCoroutine);
            m_CheckOtherPacketCoroutine = null;
        }
        m_CheckOtherPacketCoroutine = CoroutineProvider.instance.StartCoroutine(CheckOthers(bagID));
    }

    //拆红包请求
    private IEnumerator OpenPacket(int bagID)
    {
        // Asks the server to open the bag for the current role, then shows the lucky panel with
        // the catcher list.
        PDBCatchRedBagReq req = new PDBCatchRedBagReq();
        req.nBagID = bagID;
        req.nRoleID = RoleManager.instance.RoleId;
        var net = new WaitForResp<PDBCatchRedBagReq, PDBCatchRedBagResp>(req);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null)
        {
            // Only a successful open closes the open panel; the code below still runs for any
            // response that arrived.
            if (net.resp.nErrorCode == 0)
            {
                var kpanel = UIManager.instance.GetPanelComp<OpenPacketPanel>(UIPath.OpenPacketPanel);
                if (kpanel != null)
                {
                    UIManager.instance.DestroyPanel(UIPath.OpenPacketPanel, false);
                }
            }
            // Marked opened even for a nonzero error code, so the next chat click goes to the
            // detail view.
            if(bagDic.ContainsKey(bagID))
            {
                    bagDic[bagID] = true;
            }
            m_CheckOtherItemVos.Clear();
            int temp_assetCatch = 0;
            int temp_assets = 0;
            bool isGrab = false;
            // Sums all catches and picks out the current role's share. Example: catches of 10, 20
            // and 5 give assetCatch 35, and if the current role caught 20 then temp_assets is 20.
            foreach (var redbagCatch in net.resp.stRedBagInfo.arrBagCatcher)
            {
                PacketCheckItemVo vo = new PacketCheckItemVo();
                vo.roleId = redbagCatch.roleInfo.nRoleID;
                vo.rolename = redbagCatch.roleInfo.szRoleName;
                vo.opentime = redbagCatch.nCatchTime;
                vo.Account = redbagCatch.nAsset;
                vo.isbest = redbagCatch.nBest == 1 ? true : false;
                vo.coin = GetCoin (redbagCatch.assetType);
                m_CheckOtherItemVos.Add(vo);                
                vo.isbest = redbagCatch.nBest == 1 ? true : false;
                if(vo.roleId == RoleManager.instance.RoleId)
                {
                    isGrab = true;
                    temp_assets = vo.Account;
                }
                temp_assetCatch += redbagCatch.nAsset;
            }
            // The packet's sender, later compared with the current role to decide the panel's
            // button state.
            long roleID = net.resp.stRedBagInfo.stSenderInfo.nRoleID;

            BagUseInfo info = new BagUseInfo();
            info.assetTotal = net.resp.stRedBagInfo.stRedBagSend.nAssetTotal;
            info.assetCatch = temp_assetCatch;
            info.countTotal = net.resp.stRedBagInfo.stRedBagSend.nCountTotal;
            info.countCatch = net.resp.stRedBagInfo.stRedBagSend.nCountCatch;
            info.coin = GetCoin(net.resp.stRedBagInfo.stRedBagSend.assetType);
            info.random = net.resp.stRedBagInfo.stRedBagSend.nRandom;
            info.message = net.resp.stRedBagInfo.szMessage;

            // When the current role is not among the catchers, the server message is replaced by
            // the bag-over text.
            if(!isGrab)
            {
                info.message = Singleton<StringTableReader>.instance.GetItem("redpacket_bagover");
            }
            showCheckLuckyPanel(roleID, temp_assets, info);
        }
    }
    //请求查看拆红包
    private IEnumerator CheckOthers(int bagid)
    {
        // Fetches a packet's details by bag id alone, without opening it.
        PDBGetRedBagDetailReq req = new PDBGetRedBagDetailReq();
        req.nBagID = bagid;
        var net = new WaitForResp<PDBGetRedBagDetailReq, PDBGetRedBagDetailResp>(req);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null)
        {
            // Unlike OpenPacket, nothing is built unless the error code is 0, and the server
            // message is kept even when the current role caught nothing.
            if (net.resp.nErrorCode == 0)
            {
                m_CheckOtherItemVos.Clear();
                int temp_assetCatch = 0;
                int temp_assets = 0;
                foreach (var redbagCatch in net.resp.stRedBagInfo.arrBagCatcher)
                {
                    PacketCheckItemVo vo = new PacketCheckItemVo();
                    vo.roleId = redbagCatch.roleInfo.nRoleID;
                    vo.rolename = redbagCatch.roleInfo.szRoleName;
                    vo.opentime = redbagCatch.nCatchTime;
                    vo.Account = redbagCatch.nAsset;
                    vo.isbest = redbagCatch.nBest == 1 ? true : false;
                    vo.coin = GetCoin(redbagCatch.assetType);
                    m_CheckOtherItemVos.Add(vo);
                    if (vo.roleId == RoleManager.instance.RoleId)
                    {
                        // Stays 0 when the current role is not among the catchers.
                        temp_assets = vo.Account;
                    }
                    temp_assetCatch += redbagCatch.nAsset;
                }
                long roleID = net.resp.stRedBagInfo.stSenderInfo.nRoleID;

                BagUseInfo info = new BagUseInfo();
                info.assetTotal = net.resp.stRedBagInfo.stRedBagSend.nAssetTotal;
                info.assetCatch = temp_assetCatch;
                info.countTotal = net.resp.stRedBagInfo.stRedBagSend.nCountTotal;
                info.countCatch = net.resp.stRedBagInfo.stRedBagSend.nCountCatch;
                info.coin = GetCoin(net.resp.stRedBagInfo.stRedBagSend.assetType);
                info.random = net.resp.stRedBagInfo.stRedBagSend.nRandom;
                info.message = net.resp.stRedBagInfo.szMessage;

                showCheckLuckyPanel(roleID, temp_assets, info);

            }
        }
    }

    /// <summary>
    /// Shared by both detail paths; the catcher list must already be filled before this is called.
    /// </summary>
    private void showCheckLuckyPanel(long roleID,int assets,BagUseInfo info)
    {
        if (!PreLoadManager.instance.CheckAndLoadPackage(MultiExternalPackage.UI))
        {
            return;
        }
        // Work happens in the ready callback: the button state is set, the data is refreshed, and
        // the catcher list is sorted before the row callback and count are handed over.
        UIManager.instance.AddPanelStartAsync<CheckLuckyPacketPanel>(UIPath.CheckLuckyPacketPanel, delegate(CheckLuckyPacketPanel checkpanel)
        {
            var panelComp = UIManager.instance.GetPanelComp<CheckLuckyPacketPanel>(UIPath.CheckLuckyPacketPanel);
            // True when the current role is the packet's sender.
            var roleid = RoleManager.instance.RoleId == roleID ? true : false;
            checkpanel.UpDateBtnState(roleid);
            panelComp.CheckDataRefrish(roleID, assets, info);
            m_CheckOtherItemVos.Sort(Sort_CheckOther);
            panelComp.m_CheckOtherImpl.Action_ShowItems = ShowCheckOhterListItem;
            panelComp.InitArea(m_CheckOtherItemVos.Count);
        });
    }
    /// <summary>
    /// Row indexes outside the catcher list are ignored.
    /// </summary>
    private void ShowCheckOhterListItem(WrapContentImpl<PacketCheckItem> impl, int index, int dindex)
    {
        if (index < 0 || index >= m_CheckOtherItemVos.Count)
            return;
        impl.SetItem(index, m_CheckOtherItemVos[index]);
    }

    /** 类型转换成字符串 **/
    public string GetCoin(RALSAVO.AssetType type)
    {
        if(type == AssetType.ASSETTYPE_TICKET)
        {
            return "score_1";
        }
        if(type == AssetType.ASSETTYPE_COIN)
        {
            return "goin";
        }
        return "money";
    }
    public string GetRandomType(int random)
    {
        if (random == 0)
        {
            return "random1";
        }
        else
        {
            return "random";
        }
    }
    public string GetBagType(RALSAVO.RedBagType type)
    {
        switch (type)
        {
            case RedBagType.REDBAGTYPE_SYSTEM:
                return "system_bg";
            case RedBagType.REDBAGTYPE_ROOM:
                return "laba_bg";
            case RedBagType.REDBAGTYPE_GUILD:
                return "guild_bg";
            default:
                return "system_bg";
        }
    }
    public string GetBagLabel(RALSAVO.RedBagType type)
    {
        switch (type)
        {
            case RedBagType.REDBAGTYPE_SYSTEM:
                return Singleton<StringTableReader>.instance.GetItem("redpacket_allserver");
            case RedBagType.REDBAGTYPE_ROOM:
                return Singleton<StringTableReader>.instance.GetItem("Room");
            case RedBagType.REDBAGTYPE_GUILD:
                return Singleton<StringTableReader>.instance.GetItem("Guild");
            default:
                return Singleton<StringTableReader>.instance.GetItem("redpacket_allserver");
        }
    }
}
