/*
 * Fills the lover page of a role-info view: the viewed role and the partner in two slots, the
 * confession and marriage dates, the lover level with a progress bar, and an editable or read-only
 * lover declaration. SetLoverInfo stores the lover, re-runs SetRole for the last shown role, then
 * picks the input or the label for the declaration. SetRole lays out the slots and passes to
 * UpdateLover when there is a lover, or to CheckConfessionBtn when not. FriendManager lover-change
 * events refresh the page only when they concern the partner already shown. The other public
 * methods are button handlers that go to FriendManager, message boxes or other panels, and several
 * of them act differently when the viewed role is the local player.
 */
using UnityEngine;
using SDO;

public class RoleLoverInfoPanel : ObserverMonoBehaviour
{
    /// <summary>
    /// SetRole selects index 1 when a lover exists and index 0 when not.
    /// </summary>
    public StackView stackView;
    /// <summary>
    /// SetRole greys these out unless the viewed role is the local player.
    /// </summary>
    public GameObject MyBtns;

    PlayerPublicInfo showRole = null;
    LoverVO mLover = null;

    /// <summary>
    /// Found in a parent object; showLoveToken opens the token panel through it.
    /// </summary>
    MyRoleInfoPanel myRoleInfoPanel;
    GameObject LoveTokenBtn;
    public UILabel ConfessionLabel;

    public UIButton AddLoveValueBtn;
    public UILabel LoverDeclarationLabel;
    
    public UIInput LoverDeclarationInput;
    public GameObject OKLoveDeclaration;

    void Start()
    {
        // Lover changes from FriendManager are routed to loverInfoChangeHandler through this
        // component's observer.
        observer.Add<LoverVO>(SingletonMonoBehaviour<FriendManager>.instance.OnLoverInfoChangedAction, loverInfoChangeHandler);
        myRoleInfoPanel = gameObject.GetComponentInParent<MyRoleInfoPanel>();
        // If no child exists at this path, Find returns null and reading gameObject throws.
        LoveTokenBtn = gameObject.transform.Find("viewStack/lover/btn/LoveTokenBtn").gameObject;
        // The add-value button uses lover-value items through FriendManager, with no further
        // checks here.
        EventDelegate.Add(AddLoveValueBtn.onClick, delegate()
        {
            SingletonMonoBehaviour<FriendManager>.instance.UseAddLoverValueItems();
        });
	    // Typed input is capped by byte count rather than character count; see OnValidateLen.
	    LoverDeclarationInput.onValidate = OnValidateLen;
        UIEventListener.Get(OKLoveDeclaration).onClick += delegate(GameObject go)
        {
            ShowUpdateLoverDeclaration();
        };
    }

    void ShowUpdateLoverDeclaration()
    {
        // Opens a text box seeded with the current declaration and a limit of 50, so mLover must
        // be set. The callback gets the new declaration text and sends it only if FriendManager
        // still exists.
        Singleton<MessageBoxManager>.instance.ShowTextInputBox(Singleton<StringTableReader>.instance.GetItem("LoverDeclaration"), mLover.LoverDeclaration, 50, (newNickName) =>
        {
            if (SingletonMonoBehaviour<FriendManager>.instance != null)
            {
                SingletonMonoBehaviour<FriendManager>.instance.UpdateLoverDeclaration(newNickName);
            }
        });
    }
    

    /// <summary>
    /// NGUI calls this for each typed character, and returning '\0' rejects that character. The
    /// byte count of the current text is added to that of the new character. For example, a text
    /// counting 49 plus a character counting 2 gives 51, which is over 50 and rejected, while a
    /// character counting 1 gives exactly 50 and is kept.
    /// </summary>
    public char OnValidateLen(string text, int charIndex, char addedChar)
	{
		int maxLength  = 50;
		int textLength = Util.GetStringByteCount(text);
		int addLength  = Util.GetStringByteCount(addedChar.ToString());
		if (textLength + addLength > maxLength)
		{
			return '\0';
		}
		return addedChar;
	}

    private void loverInfoChangeHandler(LoverVO lover)
    {
        // Events for any other lover are ignored, as are all events while no lover is shown; a
        // matching event replaces mLover through SetLoverInfo.
        if (mLover != null && mLover.RoleId == lover.RoleId)
        {
            SetLoverInfo(lover);
        }
    }

    void OnDisable()
    {
        OnLoverDeclarationChangeHandler();
    }

    void OnLoverDeclarationChangeHandler()
    {
    }

    public void SetLoverInfo(LoverVO lover)
    {
        // SetRole re-runs with the stored role so the slot layout follows the new lover; it
        // returns at once if no role has been set yet.
        mLover = lover;
        SetRole(showRole);
        // Both declaration widgets are hidden first, so with no lover neither shows.
        Utility.Hide(LoverDeclarationInput.gameObject);
        Utility.Hide(LoverDeclarationLabel.gameObject);
        if (lover != null)
        {
            // The editable input appears when either the viewed role or the partner is the local
            // player; anyone else sees the read-only label. showRole must already be set when a
            // non-null lover arrives.
            if (showRole.RoleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId
                || (mLover != null && mLover.RoleId==SingletonMonoBehaviour<RoleManager>.instance.RoleId))
            {
                Utility.Show(LoverDeclarationInput.gameObject,true);
                LoverDeclarationInput.value = lover.LoverDeclaration;
            }
            else
            {
                Utility.Show(LoverDeclarationLabel.gameObject, true);
                LoverDeclarationLabel.text = lover.LoverDeclaration;
            }
        }
    }

    public void SetRole(PlayerPublicInfo role)
    {
        // A null role is ignored and the previous showRole stays.
        if (role == null)
        {
            return;
        }
        showRole = role;
        if (showRole.RoleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId) {
			UIGrayWidget.Get(MyBtns).Gray = false;
		} else {
			UIGrayWidget.Get(MyBtns).Gray = true;
        }
        GameObject confessionBtn = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "ConfessionBtn");
        UILabel confessionBtnLabel = GameUtils.GetComponentInChildrenByName<UILabel>(confessionBtn, "Label");
        // The button text depends only on whether the viewed role is the local player.
        confessionBtnLabel.text = showRole.RoleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId ?
            Singleton<StringTableReader>.instance.GetItem("to_express") : Singleton<StringTableReader>.instance.GetItem("to_express_to_him");
        GameObject boyInfo=null;
        GameObject girlInfo=null;
        // boyInfo here names the viewed role's slot. With no lover the default layout is kept.
        // With a lover and Gender 2 the slots are swapped, putting the viewed role in girlInfo,
        // and UpdateLover always places the partner in the opposite slot.
        if (mLover == null)
        {
            boyInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "boyInfo");
            girlInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "girlInfo");
        }
        else if (role.Gender == 2u)
        {
            boyInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "girlInfo");
            girlInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "boyInfo");
        }
        else
        {
            boyInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "boyInfo");
            girlInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "girlInfo");
        }
        UILabel boyName = GameUtils.GetComponentInChildrenByName<UILabel>(boyInfo, "roleName");
        NGUIUtil.SetRoleName(boyName, role.RoleID, string.Empty, true);
        UITexture boyPhotoIcon = GameUtils.GetComponentInChildrenByName<UITexture>(boyInfo, "PhotoIcon");
        NGUIUtil.SetRolePhotoIcon(boyPhotoIcon, role.RoleID);
        // The role id rides on the listener parameter, which ClickRolePhoto casts back to long.
        UIEventListener.Get(boyPhotoIcon.gameObject).onClick = ClickRolePhoto;
        UIEventListener.Get(boyPhotoIcon.gameObject).parameter = role.RoleID;
        GameObject loveBlankIcon = GameUtils.FindGameObjectInChildrenByName(boyInfo, "blankIcon");
        Utility.Hide(loveBlankIcon);
        // With a lover, UpdateLover fills the other slot. Without one, that slot is blanked, its
        // click handler removed and the confession label refreshed.
        if (mLover != null)
        {
            UpdateLover(mLover);
            stackView.SetIndex(1);
        }
        else
        {
            UILabel girlName = GameUtils.GetComponentInChildrenByName<UILabel>(girlInfo, "roleName");
            girlName.text = string.Empty;
            GameObject girlBlankIcon = GameUtils.FindGameObjectInChildrenByName(girlInfo, "blankIcon");
            UITexture girlPhotoIcon = GameUtils.GetComponentInChildrenByName<UITexture>(girlInfo, "PhotoIcon");
            Utility.Show(girlBlankIcon, true);
            stackView.SetIndex(0);
            CheckConfessionBtn();
            UIEventListener.Get(girlPhotoIcon.gameObject).onClick = null;
        }
    }

    private void CheckConfessionBtn()
    {
        // With no role set, the label is left unchanged.
        if (showRole == null)
            return;
        if (showRole.RoleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
        {
            ConfessionLabel.text = Singleton<StringTableReader>.instance.GetItem("GoToConfession");
        }
        else if (SingletonMonoBehaviour<FriendManager>.instance.lover == null)
        {
            if (SingletonMonoBehaviour<FriendManager>.instance.isFriend(showRole.RoleID))
            {
                FriendVO friend = SingletonMonoBehaviour<FriendManager>.instance.GetFriendVO(showRole.RoleID);
                if (friend != null && friend.friendShip != null)
                {
                    // For example, a friend below FriendManager.ConfessionIntimacyLevel gets the
                    // gift text, and one at or above it gets the confess text; a friend with no
                    // friendship record leaves the label unchanged.
                    if (friend.friendShip.intimacyLevel<FriendManager.ConfessionIntimacyLevel)
                        ConfessionLabel.text = Singleton<StringTableReader>.instance.GetItem("Gifts");
                    else
                        ConfessionLabel.text = Singleton<StringTableReader>.instance.GetItem("ConfessionTo");
                }
            }
            else
            {
                ConfessionLabel.text = Singleton<StringTableReader>.instance.GetItem("guildproxy_6");
            }
        }
    }
    public void NotOpen()
    {
        Singleton<LoverTaskPanelProxy>.instance.ShowLoverTaskpanel();
    }

    private void ClickRolePhoto(GameObject go)
    {
        // The parameter was set by SetRole or UpdateLover; clicking one's own photo does nothing.
        long roleId = (long)UIEventListener.Get(go).parameter;
        if (roleId == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
        {
            return;
        }
        SingletonMonoBehaviour<RoleManager>.instance.ShowSimplePlayerInfo(roleId, SourceChannel.SourceChannel_Avatar);
    }


    public void showLoveToken()
    {
        // If the UI package is not loaded yet, the click only starts loading it and the panel does
        // not open on this click.
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.HasPackage(MultiExternalPackage.UI))
        {
            SingletonMonoBehaviour<PreLoadManager>.instance.LoadPackage(MultiExternalPackage.UI);
            return;
        }

        myRoleInfoPanel.showLoveTokenInfoPanel();
    }

    public void BreakLover()
    {
        SingletonMonoBehaviour<FriendManager>.instance.BreakLover();
    }

    public void ShowLoverTips()
    {
        Singleton<SystemProxy>.instance.ShowCommonRule("lover_level");
    }

    /// <summary>
    /// 刷新恋人信息
    /// </summary>
    /// <param name="lover"></param>
    public void UpdateLover(LoverVO lover)
    {
        // Needs showRole set and, when loverInfo exists, a non-null loverFrindship. The partner's
        // slot is always opposite the viewed role's: for example, viewed Gender 2 with a partner
        // gender other than 2 gives boyInfo, matching SetRole's swap that put the viewed role in
        // girlInfo.
        if (lover == null)
        {
            return;
        }
        if (lover.loverInfo != null)
        {
            GameObject coupleInfo;
            if ((uint)lover.loverInfo.loverFrindship.gender == showRole.Gender)
            {
                if ((uint)lover.loverInfo.loverFrindship.gender == 2u)
                {
                    coupleInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "boyInfo");
                }
                else
                {
                    coupleInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "girlInfo");
                }
            }
            else if ((uint)lover.loverInfo.loverFrindship.gender == 2u)
            {
                coupleInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "girlInfo");
            }
            else
            {
                coupleInfo = GameUtils.FindGameObjectInChildrenByName(this.gameObject, "boyInfo");
            }
            UILabel ConfressDateLabel = GameUtils.GetComponentInChildrenByName<UILabel>(this.gameObject, "ConfressDateLabel");
            // Both dates are timestamps cast to int and formatted as yyyy.MM.dd.
            ConfressDateLabel.text = DateTimeUtils.TimeFormat((int)lover.loverInfo.confressTime, "yyyy.MM.dd");
            UILabel MarryDateLabel = GameUtils.GetComponentInChildrenByName<UILabel>(this.gameObject, "MarryDateLabel");
            // A marry time that is unset or zero leaves the marriage date blank.
            if (lover.loverInfo.marryTimeSpecified && lover.loverInfo.marryTime!=0)
            {
                MarryDateLabel.text = DateTimeUtils.TimeFormat((int)lover.loverInfo.marryTime, "yyyy.MM.dd");
            }
            else
            {
                MarryDateLabel.text = string.Empty;
            }
            UILabel coupleName = GameUtils.GetComponentInChildrenByName<UILabel>(coupleInfo, "roleName");
            NGUIUtil.SetRoleName(coupleName, lover.RoleId, string.Empty, true);
            
            UILabel loverLevel = GameUtils.GetComponentInChildrenByName<UILabel>(this.gameObject, "LoverLevelLabel");
            // Level, label and bar are all derived from totalLoverValue: the label shows that
            // total over the LoverValue of the record LoverValueReader returns for it.
            loverLevel.text = "Lv." + Singleton<LoverValueReader>.instance.GetLoverLevel(lover.loverInfo.totalLoverValue);

            UIProgressBar bar = GameUtils.GetComponentInChildrenByName<UIProgressBar>(this.gameObject, "LoverExpbar");
            UILabel label = GameUtils.GetComponentInChildrenByName<UILabel>(bar.gameObject, "Label");

            label.text = string.Format("{0}/{1}", lover.loverInfo.totalLoverValue, Singleton<LoverValueReader>.instance.GetLoverInfo(lover.loverInfo.totalLoverValue).LoverValue);
            bar.value = Singleton<LoverValueReader>.instance.GetLoverValueProgress(lover.loverInfo.totalLoverValue);
            UITexture boyPhotoIcon = GameUtils.GetComponentInChildrenByName<UITexture>(coupleInfo, "PhotoIcon");
            NGUIUtil.SetRolePhotoIcon(boyPhotoIcon, lover.RoleId);
            UIEventListener.Get(boyPhotoIcon.gameObject).onClick = ClickRolePhoto;
            // The click parameter is loverInfo.loverID, while the name and icon use lover.RoleId;
            // RoleInfoPanel.GetLoverInfo sets both from the same reply.
            UIEventListener.Get(boyPhotoIcon.gameObject).parameter = lover.loverInfo.loverID;
            GameObject girlBlankIcon = GameUtils.FindGameObjectInChildrenByName(coupleInfo, "blankIcon");
            Utility.Hide(girlBlankIcon);
        }
    }

    public void Confession()
    {
        // Follows the same branches as CheckConfessionBtn so the action matches the label. The own
        // role confesses, a friend below the intimacy threshold gets a gift, one at or above it
        // gets the confession dialog, and a non-friend gets a friend request; nothing happens when
        // the local player already has a lover.
        if (showRole.RoleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
        {
            SingletonMonoBehaviour<FriendManager>.instance.ConfessionToFriend();
        }else if(SingletonMonoBehaviour<FriendManager>.instance.lover==null)
        {
            if (SingletonMonoBehaviour<FriendManager>.instance.isFriend(showRole.RoleID))
            {
                FriendVO friend = SingletonMonoBehaviour<FriendManager>.instance.GetFriendVO(showRole.RoleID);
                if (friend != null)
                {
                    if (friend.friendShip.intimacyLevel < FriendManager.ConfessionIntimacyLevel)
                        SingletonMonoBehaviour<FriendManager>.instance.GiveGiftToFriend(showRole.RoleID);
                    else
                        ConfessionToHim();
                }
            }
            else
            {
                SingletonMonoBehaviour<FriendManager>.instance.AddFriend(showRole.RoleID, SourceChannel.SourceChannel_Avatar);
            }
        }
        
    }

    public void ConfessionToHim()
    {
        
        SingletonMonoBehaviour<FriendManager>.instance.ShowConfession(showRole.RoleID);
    }

    public void OpenCreateWedding()
    {
        // Both checks use the local player's lover, whichever role is being viewed.
        if (SingletonMonoBehaviour<FriendManager>.instance.lover == null)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_lover"));
            return;
        }

        if (SingletonMonoBehaviour<FriendManager>.instance.lover.loverInfo.loverLevel < FriendManager.WeddingLoveLevel)
        {
            // On YES, lover-value items are used to raise the level; any other result closes the
            // box with no action.
            Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("love_level_NotEnoughToWedding"), result =>
            {
                if (result == MessageBoxManager.Result.YES)
                {
                    SingletonMonoBehaviour<FriendManager>.instance.UseAddLoverValueItems();
                }
            }, true);

            return;
        }

        SingletonMonoBehaviour<FriendManager>.instance.OpenWeddingHall();
    }

    public void OpenWeddingRecord()
    {
        // The Wedding module toggle is checked first; when CheckAndLoadPackage returns false,
        // nothing opens.
        bool flag = Singleton<ModuleToggleReader>.instance.GetItem("Wedding");
        if (!flag)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("YetOpen");
            return;
        }

        if (!SingletonMonoBehaviour<PreLoadManager>.instance.CheckAndLoadPackage(MultiExternalPackage.UI))
            return;

        // The record panel opens for the viewed role, whoever that is.
        SingletonBehaviour<UIManager>.instance.AddPanelAsync<long>(UIPath.MyWeddingRecordPanel, new UIData<long>(showRole.RoleID));

    }

    /// <summary>
    /// 爱情之舟中的赠送礼物
    /// </summary>
    public void SendGift()
    {
        // Needs mLover with loverInfo; the gift goes to the partner shown on this page.
        SingletonMonoBehaviour<FriendManager>.instance.GiveGiftToFriend(mLover.loverInfo.loverID);
    }

    public void BuyConfession()
    {
        Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel(200u);
    }
}
