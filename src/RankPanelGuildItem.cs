/*
 * Shows one guild row in a rank list. InitX caches child widgets by path and hooks the row click
 * to the static Action_Select, which receives the row index. SetItem reads the guild from
 * unit.ohterInfo and fills name, value, rank badge, guild icon, zone and level. It then applies
 * selection colors through SelectX.
 */
using UnityEngine;

public class RankPanelGuildItem : WrapItem
{
    private GameObject RankIcon;
    private GameObject RankNum;
    private UILabel RoleNameLabel;
    private UILabel RankValueLabel;
    private UISprite bgsp;
    private UILabel zoneLabel;

    private UISprite bg;

    private UILabel guildLv;
    /// <summary>
    /// Static, so one handler serves every guild row, and assigning it replaces the previous
    /// handler.
    /// </summary>
    public static System.Action<int> Action_Select;


    public override void InitX()
    {
        // The child paths must match the prefab hierarchy; a missing child fails here, at
        // initialization.
        bg = this.transform.GetComponent<UISprite>();
        RankIcon = this.transform.Find("RankIcon").gameObject;
        RankNum = this.transform.Find("RankNum").gameObject;
        RoleNameLabel = this.transform.Find("RoleName").gameObject.GetComponent<UILabel>();
        RankValueLabel = this.transform.Find("RankValue").gameObject.GetComponent<UILabel>();
        guildLv = this.transform.Find("guildLv").gameObject.GetComponent<UILabel>();
        zoneLabel = this.transform.FindChild("Zone").gameObject.GetComponent<UILabel>();
        bgsp = this.gameObject.GetComponent<UISprite>();

        UIEventListener.Get(gameObject).onClick += this.onClik;
    }

    public override void SetItem(WrapVo vo)
    {
        RankPanelItemVo fvo = vo as RankPanelItemVo;
        if (fvo == null)
        {
            return;
        }
        // Without guild info the row shows a placeholder name. The level text, and on the All tab
        // the zone label, then keep their previous content.
        if (fvo.unit.ohterInfo == null)
        {
            RoleNameLabel.text = "xxxxx";
        }
        else
        {
            RoleNameLabel.text = fvo.unit.ohterInfo.name;
        }
        RankValueLabel.text = fvo.unit.showRankValue.ToString();



        // Ranks below 4 use a sprite named "level" plus the rank, so rank 2 becomes level2. Rank 4
        // and above show the number as text.
        if (fvo.unit.currRank < 4)
        {
            RankIcon.SetActive(true);
            RankNum.SetActive(false);
            RankIcon.GetComponent<UISprite>().spriteName = "level" + fvo.unit.currRank;
        }
        else
        {
            RankIcon.SetActive(false);
            RankNum.SetActive(true);
            RankNum.GetComponent<UILabel>().text = fvo.unit.currRank.ToString();
        }


        UITexture headIcon = this.gameObject.transform.Find("photoBg/Texture").gameObject.GetComponent<UITexture>();
        if (headIcon != null)
        {
            if (fvo.unit.ohterInfo != null)
            {
                if (fvo.unit.ohterInfo.headID != 0)
                {
                    // The icon path is built from headID, so 15 becomes Icon/guild/15. A headID of
                    // 0 hides the icon instead.
                    string iconPath = "Icon/guild/" + fvo.unit.ohterInfo.headID;
                    NGUIUtil.SetUITexturePath(headIcon, iconPath);
                }
                headIcon.gameObject.SetActive(!(fvo.unit.ohterInfo.headID == 0));
            }
            else
            {
                headIcon.gameObject.SetActive(false);
            }
        }

        // The zone name appears only on the All tab; a zone ID that ZoneManager cannot resolve
        // shows Unknown.
        if (fvo.tab == RankProxy.RankTabIndex.All)
        {
            if (zoneLabel != null && fvo.unit.ohterInfo != null)
            {
                Zone zone = ZoneManager.instance.GetZone(fvo.unit.ohterInfo.zoneID);
                if (zone == null)
                {
                    zoneLabel.text = "Unknown";
                }
                else
                {
                    zoneLabel.text = zone.showName;
                }
                Utility.Show(zoneLabel.gameObject, true);
            }
        }
        else
        {
            Utility.Hide(zoneLabel.gameObject);
        }

        if (fvo.unit.ohterInfo != null)
        {
            guildLv.text = "LV." + fvo.unit.ohterInfo.level;

        }

        SelectX(fvo.isSelected);
    }

    public override void SelectX(bool selected)
    {
        // Selected rows use one shared color for name, value and level. Unselected rows use one
        // color for the name and another for value and level.
        bg.spriteName = selected ? "bk_3" : "thirdBg";
        RoleNameLabel.color = selected ? GameUtils.IntToColor(0xFAEEDDFF) : GameUtils.IntToColor(0x91460FFF);
        RankValueLabel.color = selected ? GameUtils.IntToColor(0xFAEEDDFF) : GameUtils.IntToColor(0xC73519FF);
        guildLv.color = selected ? GameUtils.IntToColor(0xFAEEDDFF) : GameUtils.IntToColor(0xC73519FF);
    }

    private void onClik(GameObject go)
    {
        // Nothing happens when no handler is assigned.
        if (Action_Select != null)
        {
            Action_Select(this.index);
        }
    }
}
