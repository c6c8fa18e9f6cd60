/*
 * Shows one page of up to ten vote entries for the current celebrity activity, with like,
 * big-picture and profile buttons on each entry. Awake binds each Grid child to a GiftInfoUI slot
 * and wires the like, page and search buttons. RefreshPanel then fills the slots from a profile
 * list and updates the page label. Paging and liking read the shared ActIndex and RedPageIndex on
 * CelebrityProxy. Update turns off a clicked slot's toggle once the UI selection moves outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SDO;

public class CelebrityRedPanel : BaseDialogPanel
{
    /// <summary>
    /// Holds the widgets of one list slot. Init must run before SetInfo, because SetInfo uses the
    /// references that Init looks up.
    /// </summary>
    public class GiftInfoUI
    {
        public GameObject Root;
        public GameObject zan;
        public UILabel num;
        public UILabel name;
        public long Roleid;

        public GameObject SeebtnSee;
        public GameObject SeebtnInfo;

        public UITexture Icon;

        public void Init(GameObject go) 
        {
            // Children are found by fixed paths. A missing path makes Find return null, so the
            // GetComponent call that follows would throw.
            num = go.transform.Find("zannum").GetComponent<UILabel>();
            name = go.transform.Find("Sprite/num").GetComponent<UILabel>();
            Icon = go.transform.Find("iconsmall").GetComponent<UITexture>();
            zan = go.transform.Find("Sprite (1)").gameObject;
            SeebtnSee = go.transform.Find("seebtn/See").gameObject;
            SeebtnInfo = go.transform.Find("seebtn/info").gameObject;
            //点击大图按钮
            UIEventListener.Get(SeebtnSee).onClick = delegate(GameObject Seebtn_)
            {
                // Reads the profile that SetInfo attached to the button. One handler set here
                // therefore serves every profile later shown in this slot.
                var votePP = (VotePlayerProfile)UserData.Get(Seebtn_).obj;
                Singleton<CelebrityProxy>.instance.OpenBigImage(votePP.pictureID, votePP.pictureURL);
            };
            //点击个人信息按钮
            UIEventListener.Get(SeebtnInfo).onClick = delegate(GameObject Seebtn_)
            {
                var votePP = (VotePlayerProfile)UserData.Get(Seebtn_).obj;
                SingletonMonoBehaviour<RoleManager>.instance.ShowSimplePlayerInfo(votePP.roleID);
            };
            this.Root = go;
        }
        public void SetInfo(VotePlayerProfile vo)
        {
            // The profile is attached to all three clickable objects so their click handlers know
            // which entry was pressed.
            UserData.Get(zan).obj=vo;
            UserData.Get(SeebtnInfo).obj=vo;
            UserData.Get(SeebtnSee).obj = vo;
            num.text = vo.likes.ToString();
            
            UISetUITexturePath.Get(Icon.gameObject).SetPic(vo.pictureID, vo.pictureURL, null, false);
            NGUIUtil.SetRoleName(name, vo.roleID);

            // The activity info is looked up for the current ActIndex. When it is null, the like
            // label keeps whatever text and pivot an earlier call gave it.
            VoteActInfo info = Singleton<CelebrityProxy>.instance.GetVoteActInfo(Singleton<CelebrityProxy>.instance.ActIndex);

            // The like button is grayed whenever CelebrityProxy.IsZan() returns false.
            if (Singleton<CelebrityProxy>.instance.IsZan())
                UIGrayWidget.Get(zan).Gray = false;
            else
                UIGrayWidget.Get(zan).Gray = true;

            if (info!=null)
            {
                // Picture activities show the icon and right-align the label. Any other type hides
                // the icon and centres the label.
                if(info.type == VoteActType.VoteActType_picture)
                {
                    Utility.Show(zan.transform.Find("Sprite").gameObject);
                    zan.transform.Find("num").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("praise");
                    zan.transform.Find("num").GetComponent<UIWidget>().pivot = UIWidget.Pivot.Right;
                }
                else
                {
                    Utility.Hide(zan.transform.Find("Sprite").gameObject);
                    zan.transform.Find("num").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("Topraise");
                    zan.transform.Find("num").GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
                }
            }


        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Assumes the Grid has at least MAXCOUNT children. Transform.GetChild throws for an index
        // past the last child.
        for (int i = 0; i < MAXCOUNT; i++)
        {
            GameObject obj = scrollview.transform.Find("Grid").GetChild(i).gameObject;
            GiftInfoUI g = new GiftInfoUI();
            g.Init(obj);
            // A like sends a vote request for this entry's role in the current activity. The role
            // comes from the profile that SetInfo attached.
            UIEventListener.Get(g.zan).onClick = delegate(GameObject go)
            {
                VotePlayerProfile vo = UserData.Get(go).obj as VotePlayerProfile;
                Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGmVoteReq(Singleton<CelebrityProxy>.instance.ActIndex, vo.roleID);
            };

            // Remembers the clicked slot's toggle so Update can switch it off later.
            UIEventListener.Get(obj).onClick = delegate(GameObject go)
            {
                UIToggle toggle = go.GetComponent<UIToggle>();
                currentToggle = toggle;
            };

            m_GiftInfoUI.Add(i, g);
        }

        // Moves forward only when m_RedList has an entry for the next page under the current
        // ActIndex. For example, with pages 1..3 and RedPageIndex 2, the index becomes 3 and page
        // 3 is requested; at 3 nothing happens. The index is raised before the request, so the
        // request reads the new page.
        UIEventListener.Get(m_pageDown).onClick = delegate(GameObject go)
        {
            var idx = Singleton<CelebrityProxy>.instance.m_RedList;
            if (idx.ContainsKey(Singleton<CelebrityProxy>.instance.ActIndex) &&
                idx[Singleton<CelebrityProxy>.instance.ActIndex].ContainsKey(Singleton<CelebrityProxy>.instance.RedPageIndex + 1))
            {
                Singleton<CelebrityProxy>.instance.RedPageIndex += 1;
                Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetInfoByIndex(idx[Singleton<CelebrityProxy>.instance.ActIndex][Singleton<CelebrityProxy>.instance.RedPageIndex]);

            }
        };
        // This is the mirror of page-down: the index moves back only when page RedPageIndex-1
        // exists.
        UIEventListener.Get(m_pageUp).onClick = delegate(GameObject go)
        {
            var idx = Singleton<CelebrityProxy>.instance.m_RedList;
            if (idx.ContainsKey(Singleton<CelebrityProxy>.instance.ActIndex) &&
                idx[Singleton<CelebrityProxy>.instance.ActIndex].ContainsKey(Singleton<CelebrityProxy>.instance.RedPageIndex - 1))
            {
                Singleton<CelebrityProxy>.instance.RedPageIndex -= 1;
                Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetInfoByIndex(idx[Singleton<CelebrityProxy>.instance.ActIndex][Singleton<CelebrityProxy>.instance.RedPageIndex]);

            }
        };
        UIEventListener.Get(m_search).onClick = delegate(GameObject go)
        {
            ShowSignBoxRoleID();
        };
    }

    /// <summary>
    /// Shows a slot for each profile that has one and hides the rest. With 4 profiles, slots 0–3
    /// are filled and 4–9 are hidden. Profiles past the slot count are not shown.
    /// </summary>
    public void InitView(List<VotePlayerProfile> VoteActInfoArr)
    {
        for (int i = 0; i < m_GiftInfoUI.Count; i++)
        {
            if (i >= VoteActInfoArr.Count)
            {
                m_GiftInfoUI[i].Root.SetActive(false);
            }
            else
            {
                m_GiftInfoUI[i].Root.SetActive(true);
                m_GiftInfoUI[i].SetInfo(VoteActInfoArr[i]);
            }
        }
    }
    public void RefreshPanel(List<VotePlayerProfile> info)
    {
        InitView(info);
        PageIndex.text = Singleton<CelebrityProxy>.instance.GetRedPageIndex();
    }

    /// <summary>
    /// Asks for a role id and requests that role's vote profile for the current activity.
    /// </summary>
    public void ShowSignBoxRoleID()
    {
        Singleton<MessageBoxManager>.instance.ShowNumberInputBox(
                    Singleton<StringTableReader>.instance.GetItem("RoleInfo_RoleId"), string.Empty, 10, str =>
                    {
                        // Convert.ToInt64 throws for text that is not a valid 64-bit integer.
                        Int64 SumRoleiD = Convert.ToInt64(str);
                        List<Int64> SumList = new List<Int64>();
                        SumList.Add(SumRoleiD);

                        // The request runs as a coroutine on CoroutineProvider, not on this panel,
                        // so it is not tied to this panel's GameObject.
                        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<CelebrityProxy>.instance.
                            GetEnmVoteActOptGetMyProfileReq(Singleton<CelebrityProxy>.instance.ActIndex, SumList, VoteActOpt.VoteActOpt_getSpecProfile)
                            );
                    });
    }


    public GameObject scrollview;
    public GameObject m_search;
    public GameObject m_pageUp;
    public GameObject m_pageDown;
    public UILabel PageIndex;
    public int Index = 0;
    /// <summary>
    /// This is the number of slots built in Awake.
    /// </summary>
    private int MAXCOUNT = 10;
	/// <summary>
	/// The dictionary is keyed by slot position 0..MAXCOUNT-1, the same index that InitView uses.
	/// </summary>
	Dictionary<int, GiftInfoUI> m_GiftInfoUI = new Dictionary<int, GiftInfoUI>();

    private UIToggle currentToggle;

    /// <summary>
    /// The toggle stays on while the selected object is inside it. Otherwise, including when
    /// nothing is selected, the toggle is switched off and forgotten.
    /// </summary>
    void Update()
    {
        if(currentToggle!=null)
        {
            if (UICamera.selectedObject != null && NGUITools.IsChild(this.currentToggle.transform, UICamera.selectedObject.transform))
            {
                return;
            }

            if (currentToggle.gameObject != UICamera.selectedObject)
            {
                currentToggle.value = false;
                currentToggle = null;
            }           
        }
    }
}
