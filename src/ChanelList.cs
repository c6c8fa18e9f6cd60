/*
 * Provides a zone-selection dialog with a server tab, a zone list, a role list and a last-login
 * panel. Awake caches the lists and item templates, builds the single server tab and hides the
 * last-login panel. Callers fill the dialog through SetGameList, SetInfo and SetLastInfo. Each
 * list item's GameObject is named with its zone id, and click handlers parse that name from the
 * clicked button's parent. They then raise static events that others subscribe to. The zone and
 * role lists are each built once per instance; later calls return early.
 */
using SDO;
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChanelList : BaseDialogPanel
{
    /// <summary>
    /// These events are static, so handlers subscribe on the type rather than on one panel
    /// instance.
    /// </summary>
    public static event Action Action_SvrRoleInfo;
    public static event Action<uint> Chanel_SelectZone;
    /// <summary>
    /// Carries the chosen zone id. The last-login button, zone items and role items all raise it.
    /// </summary>
    public static event Action<uint> Action_SelectZone;

    GameObject serverlist;
    GameObject rolelist;
    GameObject gamelist;
    GameObject lastpanel;

    GameObject serverlistitem;
    GameObject rolelistitem;
    GameObject gamelistitem;

    UIScrollView scrserverlist;
    UIScrollView scrrolelist;
    UIScrollView scrgamelist;

    UILabel lbllastlogin;
    GameObject btnrecommend;
    GameObject btnlastlogin;
    UISprite LastSpr;

	protected override void Awake()
    {
        base.Awake();

        serverlist = transform.Find("ChanelList/serverlist").gameObject;
        rolelist = transform.Find("ChanelList/rolelist").gameObject;
        gamelist = transform.Find("ChanelList/gamelist").gameObject;
        lastpanel = transform.Find("ChanelList/lastpanel").gameObject;

        scrserverlist = serverlist.transform.Find("Scroll View").GetComponent<UIScrollView>();
        serverlistitem = scrserverlist.transform.Find("item").gameObject;

        scrrolelist = rolelist.transform.Find("Scroll View").GetComponent<UIScrollView>();
        rolelistitem = scrrolelist.transform.Find("item").gameObject;

        scrgamelist = gamelist.transform.Find("Scroll View").GetComponent<UIScrollView>();
        gamelistitem = scrgamelist.transform.Find("item").gameObject;
        lbllastlogin = lastpanel.transform.Find("lastchanel").GetComponent<UILabel>();
        btnlastlogin = lastpanel.transform.Find("btnlast").gameObject;

        this.btnrecommend = this.transform.Find("ChanelList/btnrecommend").gameObject;
        LastSpr = lastpanel.transform.Find("Sprite").GetComponent<UISprite>();

        
        
        UIEventListener.Get(btnlastlogin.gameObject).onClick = LastOnClick;
        UIEventListener.Get(btnrecommend.gameObject).onClick = SvrRecmmendOnClick;
        SetServerList();

        Utility.Hide(lastpanel);
    }
    /// <summary>
    /// Uses ZoneManager.GetLastZone(0) and raises the event only when a handler exists and the zone
    /// is found. The panel closes in every case.
    /// </summary>
    private void LastOnClick(GameObject go)
    {
        if (Action_SelectZone != null)
        {
            Zone zone = Singleton<ZoneManager>.instance.GetLastZone(0);
            if (zone != null)
            {
                Action_SelectZone(zone.id);
            }
        }

        Close();
    }
    /// <summary>
    /// The button's parent is the tab created in SetServerList, named "0", so subscribers receive
    /// zone 0.
    /// </summary>
    void GameListOnClick(GameObject go)
    {

        if (Chanel_SelectZone != null)
        {
            Chanel_SelectZone(Convert.ToUInt32(go.transform.parent.name));
        }
    }
    void RoleInfoOnClick(GameObject go)
    {
        if (Action_SvrRoleInfo != null)
        {
            Action_SvrRoleInfo();
        }
    }
    /// <summary>
    /// Serves both zone items and role items. In each, the button's parent is named with a zone id.
    /// Convert.ToUInt32 throws if the name is not a number.
    /// </summary>
    void GameInfoOnClick(GameObject go)
    {
        Action_SelectZone(Convert.ToUInt32(go.transform.parent.name));
        Close();
    }
	public override void Close()
	{
		base.Close();
	}
    void SvrRecmmendOnClick(GameObject go)
    {
       
    }
    public void SetInfo(List<ZoneRole> info)
    {
        SetRoleList(info);
    }
    /// <summary>
    /// State 1 shows the "new" sprite and any other value shows "hot". SetGameList uses the same
    /// rule.
    /// </summary>
    public void SetLastInfo(string lastname,int state)
    {
        Utility.Show(lastpanel, true);
        lbllastlogin.text = lastname;
        if (state == 1)
        {
            LastSpr.spriteName = "new";
        }
        else
        {
            LastSpr.spriteName = "hot";
        }
    }
    /// <summary>
    /// Builds one tab, named "0" and labelled from the string table, that routes clicks to
    /// GameListOnClick.
    /// </summary>
    void SetServerList()
    {
        int count = scrserverlist.transform.Find("Grid").childCount;
        for (int i = 0; i < count; i++)
        {
            Destroy(scrserverlist.transform.Find("Grid").GetChild(0).gameObject);
        }

        for (int i = 0; i < 1; i++)
        {
            // Clones the template under the Grid. The clone is activated explicitly so it shows
            // whatever the template's own active state is.
            GameObject tmp = NGUITools.AddChild(scrserverlist.transform.Find("Grid").gameObject, serverlistitem);
            tmp.SetActive(true);
            tmp.name = i.ToString();
            UILabel lbltabname = tmp.transform.Find("btnlist/Label").GetComponent<UILabel>();
            lbltabname.text = Singleton<StringTableReader>.instance.GetItem("all_zone");
            UIEventListener.Get(tmp.transform.Find("btnlist").gameObject).onClick = GameListOnClick;
        }
    }
    /// <summary>
    /// Returns when the Grid already has items, so only the first zone list given to this instance
    /// is displayed.
    /// </summary>
    public void SetGameList(List<Zone> ZoneList)
    {
        int count = scrgamelist.transform.Find("Grid").childCount;
        if (count > 0)
        {
            return;

        }
            foreach (Zone item in ZoneList)
            {
                GameObject tmp = NGUITools.AddChild(scrgamelist.transform.Find("Grid").gameObject, gamelistitem);
                tmp.SetActive(true);
                tmp.name = item.id.ToString();
                UILabel lbltabname = tmp.transform.Find("Label").GetComponent<UILabel>();
                UISprite LastSpr = tmp.transform.Find("Sprite").GetComponent<UISprite>();
                if (item.state == 1)
                {
                    LastSpr.spriteName = "new";
                }
                else
                {
                    LastSpr.spriteName = "hot";
                }
                lbltabname.text = item.showName;

                UIEventListener.Get(tmp.transform.Find("btnlist").gameObject).onClick = GameInfoOnClick;
            }

    }
    /// <summary>
    /// The same build-once rule applies here. Each role item is named with the role's zone id. The
    /// channel label keeps the template text when ZoneManager has no such zone.
    /// </summary>
    void SetRoleList(List<ZoneRole> info)
    {
        int count = scrrolelist.transform.Find("Grid").childCount;
        if (count > 0)
        {
            return;
        }
        foreach (ZoneRole item in info)
        {
            GameObject tmp = NGUITools.AddChild(scrrolelist.transform.Find("Grid").gameObject, rolelistitem);
            tmp.SetActive(true);
            UILabel lblname = tmp.transform.Find("name").GetComponent<UILabel>();
            UILabel lbllevel = tmp.transform.Find("lv").GetComponent<UILabel>();
            UILabel lblvip = tmp.transform.Find("vip").GetComponent<UILabel>();
            UILabel lblchanel = tmp.transform.Find("chanel").GetComponent<UILabel>();
            UITexture icon = tmp.transform.Find("icon").GetComponent<UITexture>();
            // The head photo URL is derived from the role's sex and head-icon values.
            string photoUrl = RoleManager.HeadPhotoUrl((Gender)item.sex, (uint)item.headIcon);
            NGUIUtil.SetUITexturePath(icon, photoUrl);
            tmp.name = item.zoneId.ToString();
            lblname.text = item.nick;
            lbllevel.text = "LV"+item.level;
            lblvip.text = "V"+item.vipLevel;
            Zone zone = Singleton<ZoneManager>.instance.GetZone((uint)item.zoneId);
            if (zone != null)
            {
                lblchanel.text = zone.showName;
            }
            
            UIEventListener.Get(tmp.transform.Find("btn").gameObject).onClick = GameInfoOnClick;
        }
    }
}
