/*
 * Fills an activity gift panel whose reward rows are recycled by a wrap list. initview stores the
 * activity entries and sizes the outer list, whose callback names each reused row after its data
 * index. SetGoodsInfo then routes that row to one of four GiftInfoUI helpers built in Awake. Each
 * helper sets the row's progress text, its claim button state and an inner grid of prize icons.
 * Button clicks read the row name back to find the entry and raise a static receive or share event
 * with its activity ID.
 */
using UnityEngine;
using System.Collections.Generic;
using SDO;
using System;
using sdolib;
public class ActGiftPanel : BaseDialogPanel
{
    /// <summary>
    /// Holds the widgets of one reward row, plus the activity entry and config it last showed,
    /// which the inner prize grid callbacks read.
    /// </summary>
    public class GiftInfoUI
    {
        public UIWrapContentEx WrapContentEx;
        public UIButton btnreceive;
        public UISprite sprite;
        public UILabel desc;

        public UILabel pro;
        public UILabel lblreceive;
       

        /// <summary>
        /// styles[0] is applied only for the claimable state and styles[1] for every other state.
        /// </summary>
        public UILabelStyles LabelStyles; //lbl reveive 按钮 和文本的样式; 
        private SDO.ActivityInfo m_info;
        private ActVo m_vo;

        /// <summary>
        /// Looks up children by fixed paths, so the row prefab must contain "Scroll View/Grid",
        /// "receive", "desc", "pro" and "receive/receive".
        /// </summary>
        public void Init(GameObject go)
        {
            WrapContentEx = go.transform.Find("Scroll View/Grid").GetComponent<UIWrapContentEx>();
            btnreceive = go.transform.Find("receive").GetComponent<UIButton>();
            desc = go.transform.Find("desc").GetComponent<UILabel>();
            pro = go.transform.Find("pro").GetComponent<UILabel>();
            lblreceive = go.transform.Find("receive/receive").GetComponent<UILabel>();
            LabelStyles = go.transform.Find("receive/receive").GetComponent<UILabelStyles>();

            sprite = go.transform.Find("receive").GetComponent<UISprite>();
                
        }

        public void SetInfo(SDO.ActivityInfo info, ActVo vo)
        {
            m_info = info;
            m_vo = vo;
            // Progress text shows only when a target exists and ProgressType is not 1. For
            // example, Progress_1 3 and StdValue_1 5 give "3/5", in the first color tag while in
            // progress and in the second color tag in any other state.
            if (info.StdValue_1 > 0 && vo.ProgressType != 1)
            {
                if (info.State == ActivityState.ActivityState_InProgress)
                {
                    pro.text = "[ca2d0e]" + info.Progress_1 + "/" + info.StdValue_1 + "[-]";
                }
                else
                {
                    pro.text = "[5b9e0b]" + info.Progress_1 + "/" + info.StdValue_1 + "[-]";
                }
            }
            else
            {
                pro.text = "";
            }
            desc.text = vo.SubTypeDesc;
            pro.gameObject.SetActive(true);


            // Resets the label to the default style first, because the row object is reused and
            // may still carry the claimable style.
            UILabelStyles.CopyStyleToLabel(lblreceive,LabelStyles.styles[1]);

            if (info.State == ActivityState.ActivityState_HasGet)
            {
                btnreceive.isEnabled = false;
                // Hiding the button sprite leaves only the label. SetGoodsInfo turns the sprite
                // back on before each refresh, so a reused row does not stay hidden.
                sprite.enabled = false;
                lblreceive.text = Singleton<StringTableReader>.instance.GetItem("HasGetPrize");

            }
            else if (info.State == ActivityState.ActivityState_InProgress)
            {
                btnreceive.isEnabled = false;
                lblreceive.text = Singleton<StringTableReader>.instance.GetItem("lack_of");


            }
            else if (info.State == ActivityState.ActivityState_CanReceive)
            {
                // For BigType 1 the claim stays locked until the login day reaches the entry's
                // Type. With m_LoginDay 3 and Type 5 the button stays disabled while still reading
                // as claimable.
                if (info.BigType == 1 && Singleton<ActiveHappy7DayProxy>.instance.m_LoginDay < info.Type)
                {
                    btnreceive.isEnabled = false;
                }
                else
                {
                    btnreceive.isEnabled = true;
                }
                lblreceive.text = Singleton<StringTableReader>.instance.GetItem("GetPrize");
                UILabelStyles.CopyStyleToLabel(lblreceive,LabelStyles.styles[0]);

            }
            else if(info.State == ActivityState.ActivityState_Share)
            {
                btnreceive.isEnabled = true;
                lblreceive.text = Singleton<StringTableReader>.instance.GetItem("Share");
            }

            this.WrapContentEx.SortBasedOnScrollMovement();
            // The callback is reassigned on every SetInfo, so the inner grid always reads the
            // latest m_info and m_vo.
            this.WrapContentEx.onInitializeItem = this.ItemOnGoodsItem;

            // The prize list from ActProxy.GetPrizeCount sets how many icon slots the inner grid
            // holds.
            int count = ActProxy.GetPrizeCount(vo).Count;

            this.WrapContentEx.ResetContent(count, true, false);


        }

        /// <summary>
        /// Called by the inner grid for each visible slot. It skips slots before SetInfo has run,
        /// when the activity has no config entry, or when the index is outside the prize list.
        /// </summary>
        public void ItemOnGoodsItem(GameObject go, int realIndex, int rowIndex)
        {
            DebugerLog.Log(realIndex+"---"+rowIndex);
            if (m_info == null || GetActVoIndex((uint)m_info.ID) == null) 
            {
                return;
            }

            if (realIndex < 0 || realIndex >= ActProxy.GetPrizeCount(m_vo).Count)
            {
                return;
            }
            // The slot name carries the prize index that ItemSetGoodsInfo parses back.
            go.name = realIndex.ToString();
            this.ItemSetGoodsInfo(go, ActProxy.GetPrizeCount(m_vo));

        }

        private void ItemSetGoodsInfo(GameObject go, List<ItemBase> list)
        {
            GameObject obj = go;
            // Relies on go.name holding the index set by ItemOnGoodsItem.
            int index = Convert.ToInt32(go.name);
            var vo = Singleton<ItemReader>.instance.GetItem((uint)list[index].nItemID);
            if (vo == null)
            {
                return;
            }
            UILabel num = obj.transform.Find("num").GetComponent<UILabel>();
            // Consumable-style use kinds get an "x" before the quantity text. Other kinds show the
            // quantity description alone.
            if (vo.useMeans == GoodsUseMeans.EnmUseMeans_Count ||
                vo.useMeans == GoodsUseMeans.EnmUseMeans_Trigger ||
                vo.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps ||
                vo.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps ||
                vo.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
            {
                num.text = "x" + ItemProxy.GetItemQuantityDesc((uint)list[index].nItemID, (int)list[index].nQuantity);
            }
            else
            {
                num.text =  ItemProxy.GetItemQuantityDesc((uint)list[index].nItemID,(int)list[index].nQuantity);
            }
             

            string strPath = StoreProxy.GetItemIconPath(vo);
            var go1 = obj.transform.Find("iconsmall").gameObject;
            // Tip components are added only the first time a recycled slot is filled. The missing
            // ItemTipsBridge marks a fresh slot, so a reused slot does not get a second collider.
            if (go1.GetComponent<ItemTipsBridge>() == null)
            {
                var boxCollider = go1.AddComponent<BoxCollider>();
                // The collider matches the texture's pixel size so the whole icon takes clicks for
                // the item tip.
                boxCollider.size = new Vector3(go1.GetComponent<UITexture>().width, go1.GetComponent<UITexture>().height, 1);
                go1.AddComponent<ItemTipsBridge>().m_AvatarView = true;

                go1.AddComponent<UIDragScrollView>();
                go1.GetComponent<ItemTipsBridge>().m_RegardObject = go1;
            }
            // Stores the current item ID on the icon on every refresh, so a reused slot shows the
            // tip for its new prize.
            UserData.Get(go1.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(list[index].nItemID);
            UITexture t = go1.GetComponent<UITexture>();
            if (t != null)
            {
                NGUIUtil.SetUITexturePath(t, strPath);
                t.gameObject.SetActive(false);
                t.gameObject.SetActive(true);
            }

        }

        private int Compare_Member(ItemBase a, ItemBase b)
        {
            if (a.nItemID > b.nItemID)
            {
                return 1;
            }
            return -1;
        }
       
       
        private ActVo GetActVoIndex(uint Index)
        {
            return Singleton<ActConfigTable>.instance.GetItem(Index);
        }
    }


    private GameObject scrollview;
    /// <summary>
    /// Keyed 0 to 3 by row slot. Data rows share these four helpers through index % 4.
    /// </summary>
    Dictionary<int, GiftInfoUI> m_GiftInfoUI = new Dictionary<int, GiftInfoUI>();
    public UIWrapContentEx m_activesList;
    public GameObject Rechange;
    public GameObject Recommended;
    public UILabel lblGetEnd;
    public UILabel lblActEnd;
    public UILabel lblLimitTime;
    public UILabel ttl;
    public UILabel concent;
    public UITexture logo;
    public UILabel title;
    private List<ActVo> list;
    private List<SDO.ActivityInfo> actsubinfo;
    private SDO.ActivityFrameInfo m_frameinfo;

    /// <summary>
    /// Static events, shared by every panel instance. Subscribers receive the activity ID of the
    /// clicked row.
    /// </summary>
    public static event Action<int> Action_Reveive;
    public static event Action<int,string> Action_Share;
    public static event Action<int> Action_Rechange;
    protected override void Awake()
    {
        base.Awake();
        scrollview = transform.Find("panel/Scroll View").gameObject;
        // Needs at least four children under Grid. Each receive button gets BtnClick, which finds
        // its data entry through the parent row's name.
        for(int i=0;i<4;i++)
        {
            GameObject tmp = scrollview.transform.Find("Grid").GetChild(i).gameObject;
            GiftInfoUI info = new GiftInfoUI();
            info.Init(tmp);
            UIEventListener.Get(tmp.transform.Find("receive").gameObject).onClick = BtnClick;
            m_GiftInfoUI.Add(i,info);
        }
        UIEventListener.Get(Rechange).onClick = delegate
        {
            if (Action_Rechange != null)
            {
                Action_Rechange(0); // 0 代表充值

            }
        };
        this.m_activesList.SortBasedOnScrollMovement();
        this.m_activesList.onInitializeItem = this.OnGoodsItem;
    }

    private void BtnClick(GameObject go)
    {
        // The parent's name is the row's data index set in OnGoodsItem. Only claimable and
        // shareable entries raise an event, and other states ignore the click.
        if (actsubinfo[System.Convert.ToInt32(go.transform.parent.name)].State == SDO.ActivityState.ActivityState_CanReceive)
        {
            Action_Reveive(actsubinfo[System.Convert.ToInt32(go.transform.parent.name)].ID);
        }
        else if (actsubinfo[System.Convert.ToInt32(go.transform.parent.name)].State == SDO.ActivityState.ActivityState_Share)
        {
            Action_Share(actsubinfo[System.Convert.ToInt32(go.transform.parent.name)].ID, string.Empty);
        }
    }


    public void initview(List<SDO.ActivityInfo> info, SDO.ActivityFrameInfo frameinfo, List<ActVo> list, bool isReset = true)
    {
        this.list = list;
        this.actsubinfo = info;
        this.m_frameinfo = frameinfo;
        // Sizes the outer list to the entry count. isReset is passed through to ResetContent.
        this.m_activesList.ResetContent(actsubinfo.Count, isReset, false);
        Recommended.GetComponent<UIToggle>().value = true;
    }

    public void SetActInfo(int endTime, int GetTime, string ttl, string concent, string stitle)
    {
         this.ttl.text = ttl;
        // Both times use the same full date-time pattern.
        lblGetEnd.text = DateTimeUtils.TimeFormat(endTime, "yyyy-MM-dd HH:mm:ss");
        lblActEnd.text = DateTimeUtils.TimeFormat(GetTime, "yyyy-MM-dd HH:mm:ss");
        this.concent.text = concent;
        this.title.text = stitle;
    }

    public void SetRechange(bool IsShow)
    {
        Rechange.SetActive(IsShow);
    }

    public void SetGoodsInfo(GameObject go)
    {
        // Re-enables the button sprite that SetInfo hides for already-claimed entries. Without
        // this, a reused row would keep it hidden.
        go.transform.Find("receive").GetComponent<UISprite>().enabled = true;
        var indx = System.Convert.ToInt32(go.name);
        var actinfo = GetActivityInfoIndex(indx);
        // The config lookup runs only when the entry exists. A missing entry or missing config
        // leaves the row as it was.
        var ActInfo = actinfo == null ? null : GetActVoIndex((uint)actinfo.ID);
        if (actinfo == null || ActInfo == null)
        {
            return;
        }

        // Maps the data index to a helper slot. For example, index 5 gives 5 % 4 = 1, so helper 1
        // fills that row.
        if (m_GiftInfoUI.ContainsKey(indx % 4))
        {
            m_GiftInfoUI[indx % 4].SetInfo(actinfo, ActInfo);
        } 

    }
    
    private void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
        if (actsubinfo == null)
        {
            return;
        }

        if (realIndex < 0 || rowIndex > actsubinfo.Count)
        {
            return;
        }
       
        // The name records the data index for SetGoodsInfo and for BtnClick on the row's button.
        go.name = realIndex.ToString();
        this.SetGoodsInfo(go);
    }



    private SDO.ActivityInfo GetActivityInfoIndex(int Index)
    {
        // Indexes outside the current entry list return null, which SetGoodsInfo treats as nothing
        // to show.
        if (Index < 0 || Index>=actsubinfo.Count) 
        {
            return null;
        }
        return actsubinfo[Index];
    }

    private ActVo GetActVoIndex(uint Index)
    {
        return Singleton<ActConfigTable>.instance.GetItem(Index);
    }




}
