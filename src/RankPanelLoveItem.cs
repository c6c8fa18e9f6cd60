/*
 * Shows one love rank row, which pairs two players: unit.roleInfo fills the upper name, gender
 * icon and VIP badge, and unit.ohterInfo fills the lower ones. Each side is updated only when its
 * info is present, so a missing side keeps its previous text and icons. The rank value, rank
 * badge, rank-change marker and selection colors are set much as in the player rank row. A click
 * passes the row index to the static Action_Select.
 */
using UnityEngine;

public class RankPanelLoveItem : WrapItem
{
    private GameObject RankIcon;
    private GameObject RankNum;
    private UISprite iconUp;
    private UISprite iconDown;
    private UILabel RankValueLabel;
    private UISprite bgsp;
    private UILabel zoneLabel;

    private UISprite bg;
    private UISprite balance;
    private UISprite UpState;
    private UILabel RankChangeNum;

    public UITable upNameTable;
    public UISprite upVip;
    public UILabel upName;

    public UITable downNameTable;
    public UISprite downVip;
    public UILabel downName;

    /// <summary>
    /// Static, so one handler serves every love row.
    /// </summary>
    public static System.Action<int> Action_Select;

    public override void InitX()
    {
        bg = this.transform.GetComponent<UISprite>();
        RankIcon = this.transform.Find("RankIcon").gameObject;
        RankNum = this.transform.Find("RankNum").gameObject;
        iconUp = this.transform.Find("iconUp").gameObject.GetComponent<UISprite>();
        iconDown = this.transform.Find("iconDown").gameObject.GetComponent<UISprite>();
        RankValueLabel = this.transform.Find("RankValue").gameObject.GetComponent<UILabel>();
        zoneLabel = this.transform.FindChild("Zone").gameObject.GetComponent<UILabel>();
        bgsp = this.gameObject.GetComponent<UISprite>();

        UIEventListener.Get(gameObject).onClick += this.onClik;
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

        if(fvo.unit.roleInfo != null){ 
            {
                // A friend nickname, when set, replaces the player's own name.
                string name = SingletonMonoBehaviour<FriendManager>.instance.GetFriendNickName(fvo.unit.roleInfo.entityID);
                if (string.IsNullOrEmpty(name))
                {
                    this.upName.text = fvo.unit.roleInfo.name;
                }
                else
                {
                    this.upName.text = name;
                }
                
            }

            if (fvo.unit.roleInfo.gender == SDO.Gender.Boy)
            {
                iconUp.spriteName = "boy";
            }
            else
            { 
                iconUp.spriteName = "girl";
            }

            
            // The VIP badge is hidden at level 0; a positive level picks a sprite named "VIP" plus
            // the level, so 3 becomes VIP3.
            upVip.gameObject.SetActive(fvo.unit.roleInfo.vipLevel != 0);
            if (fvo.unit.roleInfo.vipLevel > 0)
            {
                this.upVip.spriteName = "VIP" + fvo.unit.roleInfo.vipLevel;
            }

            // Reposition lays out the name table again after the name and badge change, so the
            // badge follows the new name width.
            this.upNameTable.Reposition();
        }




        if (fvo.unit.ohterInfo != null)
        { 
            {
                // The lower name follows the same nickname-first rule as the upper one.
                string name = SingletonMonoBehaviour<FriendManager>.instance.GetFriendNickName(fvo.unit.ohterInfo.entityID);
                if (string.IsNullOrEmpty(name))
                { 
                    this.downName.text = fvo.unit.ohterInfo.name; 

                }
                else
                {
                    this.downName.text = name;
                }
               
            }

            if (fvo.unit.ohterInfo.gender == SDO.Gender.Boy)
            {
                iconDown.spriteName = "boy";
            }
            else
            {
                iconDown.spriteName = "girl";
            }

           
            downVip.gameObject.SetActive(fvo.unit.ohterInfo.vipLevel != 0);
            if (fvo.unit.ohterInfo.vipLevel > 0)
            {
                this.downVip.spriteName = "VIP" + fvo.unit.ohterInfo.vipLevel;
            }

            // The lower table is laid out again for the same reason as the upper one.
            this.downNameTable.Reposition();
        }


        RankValueLabel.text = fvo.unit.showRankValue.ToString();



        // The top three get a sprite, such as level1; other ranks show the number as text.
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


        if (fvo.tab == RankProxy.RankTabIndex.All)
        {
            if (zoneLabel != null)
            {
                // Zone comes from roleInfo here; a null roleInfo on the All tab shows as unknown.
                Zone zone = fvo.unit.roleInfo != null ? ZoneManager.instance.GetZone(fvo.unit.roleInfo.zoneID) : null;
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
        // Last 10 and now 7 gives 3, shown as "up" with 3; a negative difference shows "down" with
        // its absolute value; zero shows the balance marker.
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
        

        SelectX(fvo.isSelected);
    }


    public override void SelectX(bool selected)
    {
        // Unselected rows give both names and the change number one color and the value another;
        // selected rows use one color for all five widgets.
        bg.spriteName = selected ? "bk_3" : "thirdBg";
        upName.color = selected ? GameUtils.IntToColor(0xFAEEDDFF) : GameUtils.IntToColor(0x91460FFF);
        downName.color = selected ? GameUtils.IntToColor(0xFAEEDDFF) : GameUtils.IntToColor(0x91460FFF);
        RankChangeNum.color = selected ? GameUtils.IntToColor(0xFAEEDDFF) : GameUtils.IntToColor(0x91460FFF);
        RankValueLabel.color = selected ? GameUtils.IntToColor(0xFAEEDDFF) : GameUtils.IntToColor(0xC73519FF);
    }

    private void onClik(GameObject go)
    {
        if (Action_Select != null)
        {
            Action_Select(this.index);
        }
    }
}
