/*
 * Shows the player's own entry in the voting activity: its picture state, like count, contact
 * fields and a scrolling list of fans or idols. RefreshPanel reads the proxy's cached profile,
 * picks the fans or idols list according to isFansShow, resizes the wrap list and then calls
 * SetInfo, which chooses the visible controls and texts for each picture state. The wrap list
 * reuses six slot objects: OnGoodsItem names each object by its data index, and SetGoodsInfo fills
 * slot index % 6 from m_CurProfileArr. The m_ok button signs up, resubmits a refused picture or
 * votes, depending on state, using the fileUrl and fileId that the photo coroutines fill in.
 * Contact edits pass through input boxes to SetQQBet, which updates the local copy only after an
 * error-free reply.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SDO;

public class CelebrityMyInfoPanel : BaseDialogPanel
{
    public GameObject scrollview;
    public GameObject m_FansRoot; //赠言列表的ROOT
    public GameObject m_FansRootClose; //赠言列表的ROOT上的关闭按钮
    public UIWrapContentEx m_activesList; //赠言列表
    public GameObject m_TabIdol;   //粉丝列表
    public GameObject m_TabFans;   //对象列表
    public SimpleToggle m_TabToggle;  //按钮组 1 粉丝列表，2 对象列表
    private UIToggle currentToggle;
    public UIButton TakeBtn; //照像红色按钮
    public UIButton PickBtn; //拍照绿色按钮
    public UITexture customTexture;
    public UIButton CustomPhoto;
    public GameObject m_fans;
    public GameObject root;
    public GameObject root2;
    public GameObject m_idol;
    public GameObject m_EditQQ;
    public GameObject m_EditTel;
    public GameObject m_EditWord;
    public GameObject m_EditPic;
    public UIInput m_TelInput;
    public UIInput m_QQInput;
    public UIInput m_DeclarationWord;
    public GameObject m_ok;
    private VotePlayerProfile my_playerProfile;    // 图片状态
    public int Index; //活动类型   来选择状态在地步
    public UILabel num;
    public UILabel text;
    /// <summary>
    /// Points at one of the proxy's lists, chosen in RefreshPanel. The slots index into it, so it
    /// must match the count given to ResetContent.
    /// </summary>
    public List<VotePlayerProfile> m_CurProfileArr; 


    /// <summary>
    /// True selects the fans list and false the idols list; the tab and button clicks set it.
    /// </summary>
    private bool isFansShow = true;
    private string fileId=string.Empty;
    /// <summary>
    /// fileId and fileUrl hold the last photo chosen; while fileUrl is empty, the submit button
    /// shows a message asking for a picture instead of sending.
    /// </summary>
    private string fileUrl=string.Empty;
    /// <summary>
    /// Slot controllers keyed 0 to 5 by their position in the Grid.
    /// </summary>
    private Dictionary<int, GiftInfoUI> m_GiftInfoUI = new Dictionary<int, GiftInfoUI>();

    #region 2.08
    public void RefreshPanel(List<VotePlayerProfile> info)
    {
         // Unity's overloaded comparison makes this false once the component has been destroyed,
         // which skips only the profile read.
         if (this != null)
        {
             my_playerProfile = Singleton<CelebrityProxy>.instance.My_playerProfile;
        //每个状态表示的文字
        if (my_playerProfile!=null)
	    {
		    if(my_playerProfile.state==VoteActPicState.Refused)
		    {
			    // A refused picture clears fileUrl, so a new photo has to be chosen before
			    // resubmitting; the submit button is grayed outside sign-up time.
			    text.text=Singleton<StringTableReader>.instance.GetItem("PicState_Refused");
                fileUrl = string.Empty;
                UIGrayWidget.Get(m_ok).Gray = !Singleton<CelebrityProxy>.instance.IsSign();
		    }
		    else
		    {
			    num.text=my_playerProfile.likes.ToString();
                fileUrl = my_playerProfile.pictureURL;
		    }
        }
        }
        if (isFansShow)
        {         
            m_CurProfileArr = Singleton<CelebrityProxy>.instance.m_FansProfileArr;
        }
        else
        {
            m_CurProfileArr = Singleton<CelebrityProxy>.instance.m_IdolProfileArr;
        }
        if (m_CurProfileArr!=null)
        {
            // The item count drives how many rows the wrap list asks OnGoodsItem to fill; a null
            // list shows an empty list.
            m_activesList.ResetContent(m_CurProfileArr.Count, true, false);
        }
        else
        {
            m_activesList.ResetContent(0, true, false);
		}
	    SetInfo();
    }

	private void SetPicBtn()
	{
		// The photo controls appear only while sign-up is open and there is either no picture yet
		// or a refused one; a picture under review or already accepted hides them.
		if(Singleton<CelebrityProxy>.instance.IsSign()
			&&(my_playerProfile==null||my_playerProfile.state==VoteActPicState.Null ||my_playerProfile.state==VoteActPicState.Refused))
		{
			Utility.Show(TakeBtn.gameObject);
			Utility.Show(PickBtn.gameObject);
			Utility.Show(m_EditPic.gameObject);
		}
		else
		{
			Utility.Hide(TakeBtn.gameObject);
			Utility.Hide(PickBtn.gameObject);
			Utility.Hide(m_EditPic.gameObject);
		}
	}
	#endregion
    #region 2.08

    private void SetInfo()
    {
        // The root2 layout is the default, and only the Accepted state switches to root, so every
        // other state keeps root2 showing.
        Utility.Show(root2);
        Utility.Hide(root);
	    SetPicBtn();
	    VoteActInfo m_VoteActInfo=Singleton<CelebrityProxy>.instance.GetVoteActInfo(Singleton<CelebrityProxy>.instance.ActIndex);
        // No profile is handled the same way as the Null state: the same text and the same sign-up
        // gray rule.
        if (my_playerProfile == null)
        {
            text.text = Singleton<StringTableReader>.instance.GetItem("PicState_Null");
            UIGrayWidget.Get(m_ok).Gray =!Singleton<CelebrityProxy>.instance.IsSign();
        }
	    else
	    {

            num.text= my_playerProfile.likes.ToString();

            if (my_playerProfile.state == VoteActPicState.Null)
            {
                text.text = Singleton<StringTableReader>.instance.GetItem("PicState_Null");
                UIGrayWidget.Get(m_ok).Gray = !Singleton<CelebrityProxy>.instance.IsSign();
            }
            else if (my_playerProfile.state == VoteActPicState.Check)
            {
                text.text = Singleton<StringTableReader>.instance.GetItem("PicState_Checking");
                // While the picture is under review it is previewed from the server's id and URL,
                // and the submit button's gray state is left as it was.
                UISetUITexturePath.Get(customTexture.gameObject).SetPic(my_playerProfile.pictureID, my_playerProfile.pictureURL);

            }
            else if (my_playerProfile.state == VoteActPicState.Accepted)
            {
                text.text = Singleton<StringTableReader>.instance.GetItem("PicState_Accepted");
                UISetUITexturePath.Get(customTexture.gameObject).SetPic(my_playerProfile.pictureID, my_playerProfile.pictureURL);

			    UIGrayWidget.Get(m_ok).Gray =!Singleton<CelebrityProxy>.instance.IsVote();//需要投票的时间控制

			    Utility.Show(root);

			    Utility.Hide(root2);

			    if(m_VoteActInfo!=null&&m_VoteActInfo.type!=VoteActType.YY)
			    {
				    // For non-YY activity types the submit button is hidden and the fans and idols
				    // buttons are shown; a YY type, or missing activity info, keeps the submit
				    // button visible.
				    Utility.Hide(m_ok);
				    Utility.Show(m_fans);
				    Utility.Show(m_idol);
				    //yy活动没有赠言框框

			    }
			    else
			    {
				    Utility.Show(m_ok);

			    }

            }
            else if (my_playerProfile.state == VoteActPicState.Refused)
            {
                text.text = Singleton<StringTableReader>.instance.GetItem("PicState_Refused");
                UIGrayWidget.Get(m_ok).Gray = !Singleton<CelebrityProxy>.instance.IsSign();
            }
        }
    }
    #endregion
    protected override void Awake()
	{
         
	    base.Awake();
	    Utility.Hide(m_fans);
        Utility.Hide(m_idol);
		// SetInfo runs here before my_playerProfile is read from the proxy further down, so this
		// pass uses the field as it stands.
		SetInfo();
        // Six slot controllers are built from the first six children of Grid, one per remainder
        // of SetGoodsInfo's index % 6. The Grid must have at least six, or GetChild throws.
        for (int i = 0; i < 6; i++)      
		{
            GameObject temFans = scrollview.transform.Find("Grid").GetChild(i).gameObject;
			GiftInfoUI temp = new GiftInfoUI();
			temp.Init(temFans);
            // Each like button reads the profile that SetGoodsInfo last attached to it through
            // UserData, so a click votes for the row that slot currently shows.
            UIEventListener.Get(temFans.transform.Find("zan").gameObject).onClick = delegate (GameObject btn)
            {
                VotePlayerProfile fansvo = (VotePlayerProfile)UserData.Get(btn).obj;
				  Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGmVoteReq(Singleton<CelebrityProxy>.instance.ActIndex, fansvo.roleID);
                
            };
            m_GiftInfoUI.Add(i, temp);
  
		}
        // The list starts with zero items; rows appear only once RefreshPanel supplies a count.
        m_activesList.SortBasedOnScrollMovement();
        m_activesList.onInitializeItem = OnGoodsItem;
		m_activesList.ResetContent(0, true, false);
        #region 2.08
                                 
	
        // Tapping the picture area remembers its toggle, so that Update can close the photo
        // buttons once the selection moves elsewhere.
        UIEventListener.Get(m_EditPic.gameObject).onClick = delegate(GameObject go)
            {
				
                UIToggle toggle = go.GetComponent<UIToggle>();
                currentToggle = toggle;
                Utility.Show(TakeBtn.gameObject);
                Utility.Show(PickBtn.gameObject);
				     
                //拍照照像选择
            };

         UIEventListener.Get(TakeBtn.gameObject).onClick = PhotoYellowClickHandler;
         UIEventListener.Get(PickBtn.gameObject).onClick = PhotoRedClickHandler;
        //上传

         my_playerProfile = Singleton<CelebrityProxy>.instance.My_playerProfile;
       
        // A zero phone number and an empty QQ string mean "not set" and show the localized
        // placeholder; the stored values are not changed.
        if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTel == 0)
        {
            m_TelInput.value = Singleton<StringTableReader>.instance.GetItem("NULL");
        }
        else
        {
            m_TelInput.value = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTel.ToString();
        }
	    if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szQQ ==string.Empty)
	    {
            m_QQInput.value = Singleton<StringTableReader>.instance.GetItem("NULL"); 
	    }
	    else
	    {
            m_QQInput.value = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szQQ; 
	    }
          // Empty stored words are replaced in the display by a default localized text.
          m_DeclarationWord.value = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szWords;
         if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szWords==string.Empty)
         {
             m_DeclarationWord.value = Singleton<StringTableReader>.instance.GetItem("CelebrityWord"); 
           
         }
         // The action depends on the picture state: no profile or the Null state signs up, Refused
         // resubmits the picture, and Accepted votes for the player's own role. Sign-up and
         // resubmit both check, in this order, that QQ and phone are set and that fileUrl holds a
         // chosen photo.
         UIEventListener.Get(m_ok).onClick += delegate(GameObject go)
             {
                 if (my_playerProfile == null || my_playerProfile.state == VoteActPicState.Null || my_playerProfile.state == VoteActPicState.Refused)
                 {
				     if (my_playerProfile!=null&&my_playerProfile.state==VoteActPicState.Refused)
				     {
					     if(SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szQQ ==string.Empty
						     ||SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTel==0)
                         {
                             Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("SetCelebrityInfo"));
					     }
					     else
					     {
						     if(fileUrl==string.Empty)
						     {
							     Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("PicState_ispic"));
						     }
						     else
						     {
							     // Resubmission and first sign-up send the same Index, fileUrl and
							     // fileId through different proxy requests.
							     StartCoroutine(Singleton<CelebrityProxy>.instance.GetEnmVoteActOptModifyPictureReq(Index, fileUrl, fileId));
						     }
					     }
				     }
				     else
				     {
					     if(SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szQQ ==string.Empty
						     ||SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTel==0)
					     {
						     Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("SetCelebrityInfo"));
					     }
					     else
					     {
						     if(fileUrl==string.Empty)
						     {
							     Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("PicState_ispic"));
						     }
						     else
						     {
							     StartCoroutine(Singleton<CelebrityProxy>.instance.GetEnmVoteActOptSignReq(Index, fileUrl,fileId));
						    
						     }
					     }
				     }
                 }
                 else if (my_playerProfile != null && my_playerProfile.state == VoteActPicState.Accepted)//点赞
                 {

                     Singleton<CelebrityProxy>.instance.CelebrityVote(SingletonMonoBehaviour<RoleManager>.instance.RoleId);
                 }
             };
        
		//赠言框框关闭按钮
         UIEventListener.Get(m_FansRootClose).onClick += delegate(GameObject go)
         {
             Utility.Hide(m_FansRoot);
         };
         
         // The idol tab and idol button do the same work, as do the fans tab and fans button: each
         // sets isFansShow, moves the toggle (0 for idols, 1 for fans), opens the list root and
         // requests that list for the current activity.
         UIEventListener.Get(m_TabIdol).onClick += delegate(GameObject go)
         {
             m_TabToggle.ToggleButton(0);
             Utility.Show(m_FansRoot);
             isFansShow = false;
            StartCoroutine(Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetMyIdolsReq(Singleton<CelebrityProxy>.instance.ActIndex));
         };
         UIEventListener.Get(m_TabFans).onClick += delegate(GameObject go)
         {
             //已经获得的fans信息 m_FansProfileArr   m_TabFans
             StartCoroutine(Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetMyFollowersReq(Singleton<CelebrityProxy>.instance.ActIndex));
             isFansShow = true;
             m_TabToggle.ToggleButton(1);
             Utility.Show(m_FansRoot);
         };
         UIEventListener.Get(m_fans).onClick += delegate(GameObject go)
         {
             m_TabToggle.ToggleButton(1);
             Utility.Show(m_FansRoot);
             isFansShow = true;
            StartCoroutine(Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetMyFollowersReq(Singleton<CelebrityProxy>.instance.ActIndex));
         };
         UIEventListener.Get(m_idol).onClick += delegate(GameObject go)
         {
             StartCoroutine(Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetMyIdolsReq(Singleton<CelebrityProxy>.instance.ActIndex));
             m_TabToggle.ToggleButton(0);
             isFansShow = false;
             Utility.Show(m_FansRoot);
         };
        //更改QQ
        UIEventListener.Get(m_EditQQ).onClick += delegate(GameObject go)
            {
                ShowSignBoxQQ();
            };

        //更改Tel
        UIEventListener.Get(m_EditTel).onClick += delegate(GameObject go)
            {
                ShowSignBoxTel();
            };

        //更改Word
        UIEventListener.Get(m_EditWord).onClick += delegate(GameObject go)
            {
                ShowSignBoxWord();
            };
        #endregion
	}
	#region 2.08
    private void GetTexture2D(string Icon, string desc)
    {
        // Shares the texture currently on customTexture with desc as its text; nothing happens
        // when no texture is set.
        Texture2D t2d = (Texture2D)customTexture.mainTexture;
        if (t2d!=null)
        {
            ShareProxy.ShowScreenshotView(t2d, desc, null);
        }
    }
    /// <summary>
    /// Bound to TakeBtn in Awake; starts the TakePhoto coroutine.
    /// </summary>
    private void PhotoYellowClickHandler(GameObject go)
    {
        StartCoroutine(TakePhoto());
    }

    /// <summary>
    /// Bound to PickBtn in Awake; starts the PickPhoto coroutine.
    /// </summary>
    private void PhotoRedClickHandler(GameObject go)
    {
        StartCoroutine(PickPhoto());
    }

    private IEnumerator PickPhoto()
    {
        // WaitForPhoto runs in Pick mode with 308 and 308 as size arguments. On success its id and
        // path are kept for submission, the photo buttons are hidden and the image is previewed.
        // An error that has no message is dropped without any notice.
        WaitForPhoto photo = new WaitForPhoto(WaitForPhoto.ControlType.Pick, null, 308, 308);
        yield return StartCoroutine(photo);
        if (string.IsNullOrEmpty(photo.Error))
        {
            fileId = photo.FileId;
            fileUrl = photo.FilePath;//拿到照片

		    Utility.Hide(TakeBtn.gameObject);
		    Utility.Hide(PickBtn.gameObject);
            UISetUITexturePath.Get(customTexture.gameObject).SetPic(fileId, fileUrl);
        }
        else if (!string.IsNullOrEmpty(photo.ErrorMsg))
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(photo.ErrorMsg);
        }
    }

    private IEnumerator TakePhoto()
    {
        // The same flow as PickPhoto, in Take mode.
        WaitForPhoto photo = new WaitForPhoto(WaitForPhoto.ControlType.Take,null,308,308);
        yield return StartCoroutine(photo);
        if (string.IsNullOrEmpty(photo.Error))
        {
            fileId = photo.FileId;
            fileUrl = photo.FilePath;//拿到照片
            
		    Utility.Hide(TakeBtn.gameObject);
		    Utility.Hide(PickBtn.gameObject);
            UISetUITexturePath.Get(customTexture.gameObject).SetPic(fileId, fileUrl);
        }
        else if (!string.IsNullOrEmpty(photo.ErrorMsg))
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(photo.ErrorMsg);
        }
    }

    private IEnumerator SetQQBet(RolePersonType type,string conect)
    {
		// Builds a request that holds only the field named by type, plus the role id and the type
		// code. It waits for the reply, and only when the error is null does it write the same
		// value into the local private info and call UpdateMyRoleInfo. On an error the local copy
		// is not changed, although the caller has already updated the input label.
		PDBUpdateRolePersonReq req = new PDBUpdateRolePersonReq();
		if(type==RolePersonType.QQ)
		{
			req.szQQ = conect;
		}
		else if(type==RolePersonType.Word)
		{
			req.szWord = conect;
		}
		else if(type==RolePersonType.Tel)
		{
			// Convert.ToInt64 throws on text that is not numeric or that falls outside the long
			// range; the phone box limits entry to 19 characters.
			req.nTel =Convert.ToInt64(conect);
		}

        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.nRolePersonType = (int)type;

        WaitForResp<PDBUpdateRolePersonReq, PDBUpdateRolePersonResp> net = new WaitForResp<PDBUpdateRolePersonReq, PDBUpdateRolePersonResp>(req);
        yield return StartCoroutine(net);
        if (net.error == null)
        {

			if(type==RolePersonType.QQ)
			{
             SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szQQ = conect;
			 }
			else if(type==RolePersonType.Word)
			{
             SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szWords = conect;
			}
			else if(type==RolePersonType.Tel)
			{
              SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTel =Convert.ToInt64(conect);
			}
             SingletonMonoBehaviour<RoleManager>.instance.UpdateMyRoleInfo();
        }
    }
    #endregion
    private void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
        if (m_CurProfileArr == null)
            return;



        // Skips items with a negative realIndex or a rowIndex past the end of the list, then
        // stores realIndex in the object's name, which SetGoodsInfo parses back.
        if (realIndex < 0 || rowIndex >= m_CurProfileArr.Count)
            return;

        go.name = realIndex.ToString();

        SetGoodsInfo(go);
    }
    #region 2.08
    public void SetGoodsInfo(GameObject go)
    {
        // Example: a name of "8" fills slot controller 8 % 6 = 2 with m_CurProfileArr[8].
        int index = Convert.ToInt32(go.name);

        if (m_GiftInfoUI.ContainsKey(index % 6))
        {
			 m_GiftInfoUI[index % 6].SetInfo(m_CurProfileArr[index]);
        }
    }
	#endregion


    #region 2.08
    //编辑签名
	private void ShowSignBoxWord()
    {
        // The box is pre-filled with the stored words and uses the declaration input's
        // characterLimit. An unchanged entry sends nothing; otherwise the request starts and the
        // label updates at once.
        string word = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szWords;
        Singleton<MessageBoxManager>.instance.ShowTextInputBox(Singleton<StringTableReader>.instance.GetItem("RoleInfo_SignWord"), word, m_DeclarationWord.characterLimit, 
            (string message) =>
            {
                if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szWords == message)
                {
                    return;
                }
				StartCoroutine(SetQQBet(RolePersonType.Word,message));
                m_DeclarationWord.value = message;
            });
    }
    //编辑QQ
    private void ShowSignBoxQQ()
    {
        // QQ uses the number box with a 32-character limit and the same no-change check.
        string qq = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szQQ;
        Singleton<MessageBoxManager>.instance.ShowNumberInputBoxZero(Singleton<StringTableReader>.instance.GetItem("RoleInfo_QQ"), qq, 32,
            (string message) =>
            {
                if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.szQQ == message)
                {
                    return;
                }
				StartCoroutine(SetQQBet(RolePersonType.QQ,message));
                m_QQInput.value = message;
            });
    }
    //编辑电话
    public void ShowSignBoxTel()
    {
        // The phone box starts empty with a 19-character limit. The entry is compared after
        // Convert.ToInt64, so it must parse as a long before anything is sent.
        Singleton<MessageBoxManager>.instance.ShowNumberInputBoxZero(Singleton<StringTableReader>.instance.GetItem("RoleInfo_Tel"), string.Empty, 19,
            (string str) =>
            {
                if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTel ==  Convert.ToInt64(str))
                {
                    return;
                }
				StartCoroutine(SetQQBet(RolePersonType.Tel,str));
				m_TelInput.value = str;
            });
    }
    #endregion
    private void Update()
    {
        // While a picture toggle is remembered, a selection inside it keeps the photo buttons
        // open. Once the selection is on anything other than the toggle or the two photo buttons,
        // the toggle is switched off and forgotten. The photo buttons are hidden then only if a
        // photo has already been chosen.
        if (currentToggle != null)
        {
            if (UICamera.selectedObject != null 
                && NGUITools.IsChild(currentToggle.transform, UICamera.selectedObject.transform))
            {
                return;
            }

            if (currentToggle.gameObject != UICamera.selectedObject
                && TakeBtn.gameObject != UICamera.selectedObject
                && PickBtn.gameObject != UICamera.selectedObject)
            {
                currentToggle.value = false;
                currentToggle = null;
                //选择照片
			    if(fileUrl!=string.Empty)
	            {
	                Utility.Hide(TakeBtn.gameObject);
	                Utility.Hide(PickBtn.gameObject);
	            }
            }
        }
    }
    /// <summary>
    /// Holds the child widgets of one reused slot. Init finds them by child name, so each slot
    /// needs num, name, iconsmall and zan children.
    /// </summary>
    public class GiftInfoUI
    {
        public GameObject Root;
        public GameObject zan;
        public UILabel num;
        public UILabel name;
		public long Roleid;
		public UITexture Icon;
		
        public void Init(GameObject go)
        {
            num = go.transform.Find("num").GetComponent<UILabel>();
            name = go.transform.Find("name").GetComponent<UILabel>();

			Icon=go.transform.Find("iconsmall").GetComponent<UITexture>();
            zan = go.transform.Find("zan").gameObject;
            Root = go;
        }
        public void SetInfo(VotePlayerProfile vo)
    {
       
			// The profile is attached to the like button for the click handler set in Awake. The
			// button is grayed when the profile has no picture URL, and otherwise when IsZan
			// returns false.
			UserData.Get(zan).obj = vo;
               if(vo.pictureURL!=null&&vo.pictureURL != string.Empty)
					UIGrayWidget.Get(zan).Gray = false || (!Singleton<CelebrityProxy>.instance.IsZan());
						else
						UIGrayWidget.Get(zan).Gray =true;
						
        num.text=vo.likes.ToString();
		
			// Icon and name are looked up by role id rather than read from the profile's picture
			// fields.
			NGUIUtil.SetRolePhotoIcon(Icon, vo.roleID);
        	NGUIUtil.SetRoleName(name, vo.roleID, string.Empty, false);
        }
    }
}
