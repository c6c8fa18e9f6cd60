/*
 * Shows one player row in a rank list and reports clicks by row index. InitX caches child widgets,
 * hides the rank-change markers, and hooks two static callbacks: Action_Select for the row and
 * Action_ClickIcon for the player photo. SetItem takes name, photo, zone, rank badge, rank change,
 * gender and a rank-based background from the vo's unit.roleInfo, then applies selection styling
 * with SelectX. Each SetItem call hides both change markers before choosing one, so a previous
 * arrow never stays visible.
 */
using UnityEngine;

/// <summary>
/// Row data shared by the player, guild and love rank items; isSelected drives SelectX.
/// </summary>
public class RankPanelItemVo : WrapVo
{ 
    public bool isSelected;
    public SDO.RankInfoUnit unit;
    public SDO.RankType rankType;
    public RankProxy.RankTabIndex tab;
    public SDO.FetePlayerInfo fetePlayerInfo; 
}

public class RankPanelItem : WrapItem
{
    private GameObject RankIcon;
    private GameObject RankNum;
    private UILabel RoleNameLabel;
    private UILabel RankValueLabel;
    private UISprite bgsp;
    private UILabel zoneLabel;

    private UISprite bg;
    private UISprite balance;
    private UISprite UpState;
    private UILabel RankChangeNum;

    /// <summary>
    /// Static handlers shared by every row; each callback receives the row index, not the entity.
    /// </summary>
    public static System.Action<int> Action_Select;
    public static System.Action<int> Action_ClickIcon;

    void Awake()
    {

    }

    public override void InitX()
    {
        bg = this.transform.GetComponent<UISprite>();
        RankIcon = this.transform.Find("RankIcon").gameObject;
        RankNum = this.transform.Find("RankNum").gameObject;
        RoleNameLabel = this.transform.Find("RoleName").gameObject.GetComponent<UILabel>();
        RankValueLabel = this.transform.Find("RankValue").gameObject.GetComponent<UILabel>();
        zoneLabel = this.transform.FindChild("Zone").gameObject.GetComponent<UILabel>();
        bgsp = this.gameObject.GetComponent<UISprite>();

        UIEventListener.Get(gameObject).onClick += this.onClikx;

        GameObject icon = this.gameObject.transform.Find("photoBg/Texture").gameObject;
        // The photo has its own click listener, so tapping it raises Action_ClickIcon.
        UIEventListener.Get(icon).onClick += this.onClikIconx;

        balance = this.transform.FindChild("balance").gameObject.GetComponent<UISprite>();
        Utility.Hide(balance.gameObject);
        UpState = this.transform.FindChild("UpState").gameObject.GetComponent<UISprite>();
        Utility.Hide(UpState.gameObject);
        RankChangeNum = this.transform.FindChild("UpState/RankChangeNum").gameObject.GetComponent<UILabel>();
    }

    public override void SetItem(WrapVo vo)
    {
        RankPanelItemVo fvo = vo as RankPanelItemVo;
        if (fvo == null)
        {
            return;
        }

        // The name and photo are resolved from the entity ID rather than read from a name field.
        NGUIUtil.SetRoleName(RoleNameLabel, fvo.unit.roleInfo.entityID, string.Empty, true);
        RankValueLabel.text = fvo.unit.showRankValue.ToString();

        // The top three get a sprite, so rank 3 becomes level3; other ranks show the number.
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
            NGUIUtil.SetRolePhotoIcon(headIcon, fvo.unit.roleInfo.entityID);
        }

        if (fvo.tab == RankProxy.RankTabIndex.All)
        {
            if (zoneLabel != null)
            {
                Zone zone = ZoneManager.instance.GetZone(fvo.unit.roleInfo.zoneID);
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

        Utility.Hide(balance.gameObject);
        Utility.Hide(UpState.gameObject);
        // A lower rank number is better, so last 5 and now 2 gives 3, shown as "up" with 3. Last 2
        // and now 5 gives −3, shown as "down" with 3. Equal ranks show the balance marker.
        int value = fvo.unit.lastRank - fvo.unit.currRank;
        if (value == 0)
        {
            Utility.Show(balance.gameObject, true);
        }
        else if (value > 0)
        {
            Utility.Show(UpState.gameObject, true);
            UpState.spriteName = "up";
            RankChangeNum.text = value.ToString();
        }
        else
        {
            Utility.Show(UpState.gameObject, true);
            UpState.spriteName = "down";
            RankChangeNum.text = Mathf.Abs(value).ToString();
        }

        UISprite sex = this.transform.FindChild("sex").gameObject.GetComponent<UISprite>();
        // Any gender other than Boy shows the girl sprite.
        if (fvo.unit.roleInfo.gender == SDO.Gender.Boy)
        {
            sex.spriteName = "boy";
        }
        else
        {
            sex.spriteName = "girl";
        }

        // Ranks 1 to 3 each get their own background; every other rank uses listbg2.
        if (fvo.unit.currRank == 1)
        {
            bgsp.spriteName = "fristBg";
        }
        else if (fvo.unit.currRank == 2)
        {
            bgsp.spriteName = "secondBg";
        }
        else if (fvo.unit.currRank == 3)
        {
            bgsp.spriteName = "thirdBg";
        }
        else
        {
            bgsp.spriteName = "listbg2";
        }

        SelectX(fvo.isSelected);
    }

    public override void SelectX(bool selected)
    {
        bg.spriteName = selected ? "bk_3" : "thirdBg";
        // Only the value and rank-change labels change color here; the name label's color is left
        // alone.
        RankValueLabel.color = selected ? GameUtils.IntToColor(0xFAEEDDFF) : GameUtils.IntToColor(0xC73519FF);
        RankChangeNum.color = selected ? GameUtils.IntToColor(0xFAEEDDFF) : GameUtils.IntToColor(0xC73519FF);
    }

    private void onClikx(GameObject go)
    {
        if (Action_Select != null)
        {
            Action_Select(this.index);
        }
    }

    private void onClikIconx(GameObject go)
    {
        if (Action_ClickIcon != null)
        {
            Action_ClickIcon(this.index);
        }
    }

}
