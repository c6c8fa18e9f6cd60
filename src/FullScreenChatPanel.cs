/*
 * Renders a full-screen chat window. It filters chats by the selected tab and sends text or voice
 * through ChatManager on the channel picked in the dropdown. ChatManager events, tab changes and
 * refreshes only push ChatVO items into willAddChats and set mChatChanged. Update then calls
 * ChatChange at most once per frame; that call filters the queue with ChatIsCurrentType and
 * renders each match into richText through ApplyChat. Rendered blocks are kept in a static cache
 * keyed by ChatVO, so a chat reshown after a tab switch reuses its parsed content. A horizontal
 * role strip selects the private conversation, and long-pressing an entry enters a delete mode
 * that Update leaves again.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using SDO;

public class FullScreenChatPanel : BaseDialogPanel
{
    /// <summary>
    /// Filled in GetChatRichTextMessage with: {0} chat id, {1} title background, {2} coloured
    /// content, {3} channel label, {4} role name markup, {5} an empty string, {6} chat background,
    /// {7} role url.
    /// </summary>
    private static readonly string NormalChatStyle = "[p][ex=ChatPhoto*{0},size:75,url:{7}][/ex][c=valign:bottom][p=valign:bottom,margin:5*3][c=bg:{1},halign:center,valign:mid,padding:5*2][t=fsize:22]{3}[/t][/c]{5}{4}[/p][p=bg:{6},valign:bottom,padding:20*5,margin:-3*2]{2}[/p][/c][/p]";
    /// <summary>
    /// Voice-message template. Its arguments are: {0} chat id, {1} title background, {2} content,
    /// {3} label, {4} role name, {5} empty, {6} bubble width, {7} "1*" plus the chat id, {8} unread
    /// red-dot markup or empty, {9} role url, {10} duration text.
    /// </summary>
    private static readonly string RecordChatStyle = "[p][ex=ChatPhoto*{0},size:75,url:{9}][/ex][c=valign:bottom][p=valign:bottom,margin:5*3][c=bg:{1},halign:center,valign:mid,padding:5*2][t=fsize:22]{3}[/t][/c]{5}{4}[/p][p=bg:record_bg,valign:bottom,padding:20*5,margin:-3*2,size:{6}*40,url:{7}][img=record_icon][/img][t=color:B27F6A]{10}[/t][/p][c=margin:5*1]{8}[p]{2}[/p][/c][/c][/p]";
    
	public Transform PrivateBox;
    public UIScrollView TextScorllView;
    public Transform MessageBox;
    public UIWidget MessageBg;
    public UIDropDownList dropDownList;
    public UIScrollViewControl ChatScrollViewControl;
    public UIRichTextAdvanced richText;
    public ChatUIInput chatInput;
    public UIToggleGroup toggleGroup;
    public GameObject roleInfoPos;
    public UIButton LastMessageBtn;
    public UIButton ClearBtn;
    public UIButton SettingBtn;
    public UIButton FriendBtn;
    public UIButton AutoHornBtn;
    public UIButton leftBtn;
    public UIButton rightBtn;
    public GameObject tvBtn;
    public UIButton scrollBottomBtn;

    /// <summary>
    /// Speaker source sent along with a chat. OnMessageHandler resets it to None unless the item in
    /// currentSelectId belongs to the channel being sent on.
    /// </summary>
    SpeakerSourceType source = SpeakerSourceType.None;
    /// <summary>
    /// Item id taken from ChatHornData; 0 means no item is attached. It is cleared together with
    /// source after a matching send succeeds.
    /// </summary>
    private int currentSelectId = 0;
    
    public UIWrapContentEx privateChatRoleWrap;
    /// <summary>
    /// The selected private conversation, or null. It is compared by reference through Contains and
    /// IndexOf on privateChatRoles, so it must be one of that list's own instances to count as
    /// selected.
    /// </summary>
    private PrivateChatRoleVO currentPrivateChatVO;
    /// <summary>
    /// Set by a long press and cleared by Update once the UI selection leaves the role strip. While
    /// set, PrivateChatRoleHandler draws every entry in delete mode.
    /// </summary>
    private bool deleteState = false;

    private ShowChatType currentType;
    private SendChatType currentSendType;

    /// <summary>
    /// Set at the end of Start. OnEnable uses it to avoid touching the dropdown before Start has
    /// wired it.
    /// </summary>
    private bool started = false;
    private bool openGVoice = false;

    /// <summary>
    /// Pending chats, drained and emptied by ChatChange on the next Update.
    /// </summary>
    private List<ChatVO> willAddChats = new List<ChatVO>();
    /// <summary>
    /// Chats currently rendered, in the order they were added. Entry [0] is the reference timestamp
    /// for deciding whether a later chat is older history, and the whole list is what Clear removes
    /// from ChatManager.
    /// </summary>
    private List<ChatVO> showChats = new List<ChatVO>();
    /// <summary>
    /// Chats that received a timestamp header. Only the last entry matters: it decides whether the
    /// next chat needs a new header.
    /// </summary>
    private List<ChatVO> showTimeChats = new List<ChatVO>();
    private List<PrivateChatRoleVO> privateChatRoles = new List<PrivateChatRoleVO>();
    /// <summary>
    /// mChatChanged makes Update call ChatChange. mClear makes that call wipe richText and the show
    /// lists first, then force a scroll. Both start true so the first frame renders the seeded
    /// queue.
    /// </summary>
    private bool mChatChanged = true;
    private bool mClear = true;

    /// <summary>
    /// Wires every button and ChatManager event, seeds the queue with ChatManager.GetAllChats(50),
    /// and sets up the normal layout and the role strip. It then picks the starting dropdown index:
    /// 2 (SmallHorn) during the horn guide or outside the waiting room, and 0 (Current) only in the
    /// waiting room.
    /// </summary>
    void Start()
    {
        openGVoice = Singleton<ModuleToggleReader>.instance.GetItem("GVoice");
        if (!openGVoice)
        {
            Utility.Hide(tvBtn.gameObject);
        }

        CheckTV();

        EventDelegate.Add(scrollBottomBtn.onClick, () =>
        {
            richText.ScrollToBottom(true);
        });
        
        EventDelegate.Add(this.toggleGroup.OnToggleChange, OnToggleChangeHandler);
        EventDelegate.Add(this.dropDownList.OnChanged, OnDropDownHandler);
        EventDelegate.Add(this.ClearBtn.onClick, OnClearHandler);
        EventDelegate.Add(this.LastMessageBtn.onClick, OnLastMessageHandler);
        EventDelegate.Add(this.SettingBtn.onClick, () =>
        {
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.HornSkinPanel);   //打开小喇叭设置面板
        });
        EventDelegate.Add(this.AutoHornBtn.onClick, () =>
        {
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.AutoHornPanel);   //打开自动喇叭设置面板
        });

        EventDelegate.Add(this.FriendBtn.onClick, () =>
        {
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.FriendPanel);   
        });

        EventDelegate.Add(ChatScrollViewControl.OnDragTop, OnChatDragTop);
        privateChatRoleWrap.onInitializeItem += PrivateChatRoleHandler;

        // Nothing is drawn here. The seeded chats are rendered by the first Update because
        // mChatChanged starts true.
        willAddChats.AddRange(SingletonMonoBehaviour<ChatManager>.instance.GetAllChats(50));
        observer.Add<ChatVO>(SingletonMonoBehaviour<ChatManager>.instance.OnGotNewMessageAction, (OnGotNewMessageHandler));
        observer.Add<ChatVO>(SingletonMonoBehaviour<ChatManager>.instance.OnRemoveMessageAction, OnRemoveMessageHandler);
        observer.Add<PrivateChatRoleVO>(SingletonMonoBehaviour<ChatManager>.instance.OnPrivateChatRoleAction, OnPrivateChatRoleActionHandler);
        observer.Add(SingletonMonoBehaviour<ChatManager>.instance.OnPrivateChatRoleUpdateAction, UpdatePrivateChatRoles);
		
		EventDelegate.Add(leftBtn.onClick, ()=>
		{
			PrivateListMove(-1);
		});
		EventDelegate.Add(rightBtn.onClick, ()=>
		{
			PrivateListMove(1);
		});
					
        chatInput.onMessage += OnMessageHandler;
        chatInput.onRecord  += OnRecordHandner;

        SwitchToNormalChat();
        chatInput.textInput.onValidate += InputValidate;

        // Passes reset true to the wrap's ResetContent for the first fill. Later updates from
        // ChatManager go through the parameterless overload with false.
        UpdatePrivateChatRoles(true);
        CheckLeftRightBtn();

        richText.OnURLClickAction += RichTextUrlClick;
        TextScorllView.onStoppedMoving += ScrollStoppedMoving;
        if (IsInGuide())
        {
            // Index 2 maps to SendChatType.SmallHorn in OnDropDownHandler.
            dropDownList.SelectedIndex = 2;
        }
		else if (SingletonBehaviour<GameManager>.instance.state != GameState.WaitingRoom)
		{
			dropDownList.SelectedIndex = 2;
		}
        else
        {
            dropDownList.SelectedIndex = 0;
        }
        started = true;
        // Duration 0 and alpha 0 hide the scroll-to-bottom button's parent at once.
        // ScrollStoppedMoving fades it back in as needed.
        TweenAlpha.Begin(scrollBottomBtn.transform.parent.gameObject, 0, 0);
    }

    /// <summary>
    /// After scrolling stops, fades the scroll-to-bottom button out over 0.5 s when
    /// richText.IsScrollToTopAndBottom(false) reports true, and fades it in otherwise.
    /// </summary>
    void ScrollStoppedMoving()
    {
        bool toBottom = richText.IsScrollToTopAndBottom(false);
        if (toBottom)
        {
            TweenAlpha.Begin(scrollBottomBtn.transform.parent.gameObject, 0.5f, 0).method = UITweener.Method.EaseIn;
        }
        else
        {
            TweenAlpha.Begin(scrollBottomBtn.transform.parent.gameObject, 0.5f, 1).method = UITweener.Method.EaseOut;
        }
    }

    /// <summary>
    /// Hooked to textInput.onValidate, so every typed character goes through ChatManager's static
    /// validator, and the input keeps whatever character it returns.
    /// </summary>
    char InputValidate(string text, int charIndex, char addedChar)
    {
        return ChatManager.ChatInputValidate(text, charIndex, addedChar);
    }

    /// <summary>
    /// The uint payload picks the item-id coroutine overload.
    /// </summary>
    void InitData(UIData<uint> selectItemData)
    {
        StartCoroutine(InitDataAfterFrame(selectItemData.data));
    }

    /// <summary>
    /// The ChatHornData payload picks the overload that sets source, item and message in sequence.
    /// </summary>
    void InitData(UIData<ChatHornData> data)
    {
        StartCoroutine(InitDataAfterFrame(data.data));
    }
    
    /// <summary>
    /// Waits one frame before writing the input text.
    /// </summary>
    IEnumerator InitDataAfterFrame(string message)
    {
        yield return null;
        chatInput.textInput.value = message;
    }

    /// <summary>
    /// Stores source and item id immediately and then yields. With a positive item id it runs the
    /// item coroutine, which waits another frame and selects the dropdown, and only then the
    /// message coroutine, so the text lands about three frames after the call. With an id of 0 or
    /// less, only the message step runs.
    /// </summary>
    IEnumerator InitDataAfterFrame(ChatHornData data)
    {
        source = data.source;
        currentSelectId = data.selectItemId;

        yield return null;
        if (data.selectItemId > 0)
        {
            // The cast to uint routes to the item overload instead of the string one.
            yield return StartCoroutine(InitDataAfterFrame((uint)data.selectItemId));
        }
        yield return StartCoroutine(InitDataAfterFrame(data.message));
    }

    /// <summary>
    /// Maps an item's speaker flags to a send type, checking the flags in order, so an item flagged
    /// both big and small resolves to BigHorn. Lover big and small speakers share the plain BigHorn
    /// and SmallHorn types. An unknown item, or one with no speaker flag, falls back to Current.
    /// </summary>
    SendChatType GetSendTypeByItemId(uint itemId)
    {
        ItemData itemData = Singleton<ItemReader>.instance.GetItem(itemId);
        if (itemData == null)
        {
            return SendChatType.Current;
        }
        if (itemData.isBigSpeaker)
        {
            return SendChatType.BigHorn;
        }
        else if (itemData.isSmallSpeaker)
        {
            return SendChatType.SmallHorn;
        }
        else if (itemData.isUSpeaker)
        {
            return SendChatType.UltimateHorn;
        }
        else if (itemData.isLBSpeaker)
        {
            return SendChatType.BigHorn;
        }
        else if (itemData.isLSSpeaker)
        {
            return SendChatType.SmallHorn;
        }
        return SendChatType.Current;
    }

    /// <summary>
    /// Sets the dropdown index that OnDropDownHandler maps back to the same send type (0–4).
    /// Private, and TV, which has no case, leave the dropdown unchanged.
    /// </summary>
    void SelectSendType(SendChatType type)
    {
        switch (type)
        {
            case SendChatType.Current:
                dropDownList.SelectedIndex = 0;
                break;
            case SendChatType.BigHorn:
                dropDownList.SelectedIndex = 1;
                break;
            case SendChatType.SmallHorn:
                dropDownList.SelectedIndex = 2;
                break;
            case SendChatType.UltimateHorn:
                dropDownList.SelectedIndex = 3;
                break;
            case SendChatType.Guild:
                dropDownList.SelectedIndex = 4;
                break;
            case SendChatType.Private:
                break;
            

        }
    }
    /// <summary>
    /// After a frame, selects the channel matching the item. It then reads the item's stored horn
    /// skin and writes it back under the same id through ChatManager.
    /// </summary>
    IEnumerator InitDataAfterFrame(uint selectItemId)
    {
        yield return null;
        SendChatType type = GetSendTypeByItemId(selectItemId);
        SelectSendType(type);
        int skin = SingletonMonoBehaviour<ChatManager>.instance.GetHornSpeakerCardIdSkin(selectItemId);
        SingletonMonoBehaviour<ChatManager>.instance.SaveHornSpeakerCardIdSkin(selectItemId, skin);
    }

    /// <summary>
    /// Parameterless form used as the OnPrivateChatRoleUpdateAction callback; it never resets the
    /// wrap.
    /// </summary>
    void UpdatePrivateChatRoles()
    {
        UpdatePrivateChatRoles(false);
    }

    /// <summary>
    /// Reloads the role list from ChatManager and redraws the strip. Only on the private tab does
    /// it fix the selection: a selection that vanished moves to the first role with scrolling, and
    /// an empty list clears the selection and requeues a refresh. The left and right arrows are
    /// also updated only on that tab.
    /// </summary>
    void UpdatePrivateChatRoles(bool reset)
    {
        privateChatRoles.Clear();
        privateChatRoles.AddRange(SingletonMonoBehaviour<ChatManager>.instance.GetAllPrivateChatRoles());
        privateChatRoleWrap.ResetContent(privateChatRoles.Count, reset, false);

        if (currentType == FullScreenChatPanel.ShowChatType.Private)
        {
            if (privateChatRoles.Count > 0)
            {
                if (!privateChatRoles.Contains(currentPrivateChatVO))
                {
                    SwichtPrivateChatRole(privateChatRoles[0], true);
                }
            }
            else
            {
                currentPrivateChatVO = null;
                this.RefreshAllChats();
            }

            CheckLeftRightBtn();
        }
    }

    /// <summary>
    /// ChatManager handles every link first. The data is then split on
    /// RichTextFormat.AttributeValueSplit, and its first field must parse as an integer
    /// ChatLinkType; for RoleInfo links the role info panel is positioned at roleInfoPos.
    /// </summary>
    protected void RichTextUrlClick(string data)
    {
        ChatManager.RichTextClickHandler(data);

        string[] arr = data.Split(RichTextFormat.AttributeValueSplit);
        string linkTypeData = arr[0];
        int lintType = int.Parse(linkTypeData);

        if ((ChatLinkType)lintType == ChatLinkType.RoleInfo)
        {
            SingletonBehaviour<UIManager>.instance.SetPanelPosition(UIPath.SimpleRoleInfoPanel,
                roleInfoPos.transform, false);

        }
    }
	
	/// <summary>
	/// Moves the selection by i (-1 from the left button, 1 from the right). A target outside the
	/// list is ignored, as is any call with no current selection.
	/// </summary>
	void PrivateListMove(int i)
	{
		if (currentPrivateChatVO != null)
		{
			int index = privateChatRoles.IndexOf(currentPrivateChatVO);
			int index2 = index + i;
			if (index2 >= 0 && index2 < privateChatRoles.Count)
			{
                SwichtPrivateChatRole(privateChatRoles[index2], true);
			}
		}
	}
	
	/// <summary>
	/// Hides both arrows, then shows each one only if there is a role on that side. Example with 3
	/// roles: index 0 shows only right, index 1 shows both, index 2 shows only left. With no
	/// selection IndexOf gives -1, so only the right arrow appears.
	/// </summary>
	void CheckLeftRightBtn()
	{
		Utility.Hide(leftBtn.gameObject);
		Utility.Hide(rightBtn.gameObject);
		if (privateChatRoles.Count > 0)
		{
			int index = privateChatRoles.IndexOf(currentPrivateChatVO);
			if (index > 0)
			{
				Utility.Show(leftBtn.gameObject);
			}
			if (index < privateChatRoles.Count - 1)
			{
				Utility.Show(rightBtn.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Dragging to the top of the chat view asks ChatManager for older history, but only on the
	/// private tab with a role selected. Older chats that arrive are prepended by ChatChange
	/// because of their timestamps.
	/// </summary>
	void OnChatDragTop()
	{		
		if (currentType == FullScreenChatPanel.ShowChatType.Private)
		{
			if (currentPrivateChatVO != null)
            {
                SingletonMonoBehaviour<ChatManager>.instance.LoadPlayerHistroyChat(currentPrivateChatVO.roleId);
            }
        }
    }

	/// <summary>
	/// Counter kept between runs, so each use of the context menu continues the numbering of the 10
	/// synthetic chats it queues.
	/// </summary>
	int i = 0;
	[ContextMenu("Test")]
    void TestMenu()
    {
		int end = i+10;
		while(i < end)
		{
	        ChatVO chat = new ChatVO();
	        chat.message = "dddddddddddddddddddddddddddddddddddddddddddddddddddd" + i;
            OnGotNewMessageHandler(chat);
			i++;
		}
    }

    /// <summary>
    /// Private layout: shows the role strip, lowers the message box, shrinks the clip region from
    /// 470 to 404 high with a 33 offset, and sets richText to 400 high. These numbers mirror
    /// SwitchToNormalChat, so a change to one layout needs a matching change to the other.
    /// </summary>
    void SwitchToPrivateChat()
    {
		PrivateBox.gameObject.SetActive(true);
		MessageBox.transform.SetLocalY(-40.9f);
		TextScorllView.panel.baseClipRegion = new Vector4(0, 33, 758, 404);
        richText.height = 400;
		MessageBg.ResetAndUpdateAnchors();
        richText.ResetAndUpdateAnchors();
    }

    /// <summary>
    /// Normal layout: hides the role strip and gives the chat view the full 470-high clip region.
    /// </summary>
    void SwitchToNormalChat()
    {
		PrivateBox.gameObject.SetActive(false);
		MessageBox.transform.SetLocalY(24.2f);
		TextScorllView.panel.baseClipRegion = new Vector4(0, 0, 758, 470);
		richText.height = 462;
		MessageBg.ResetAndUpdateAnchors();
        richText.ResetAndUpdateAnchors();
    }

    /// <summary>
    /// Only the Current channel is restricted by game state, to WaitingRoom or GamePlay. Every
    /// other send type passes.
    /// </summary>
    bool CurrentStateCanSendMessage()
    {
        if (currentSendType == SendChatType.Current)
        {
            if (SingletonBehaviour<GameManager>.instance.state != GameState.WaitingRoom &&
                SingletonBehaviour<GameManager>.instance.state != GameState.GamePlay)
            {
                return false;

            }
        }
        return true;
    }

    /// <summary>
    /// Static, so the throttle is shared by every instance of this panel and survives closing and
    /// reopening it.
    /// </summary>
    private static float lastSendMessageTime = 0;
    /// <summary>
    /// Rejects an attempt within 0.5 s of the last accepted one, and stamps the time only on
    /// acceptance. Example: accepted at 10.0, refused at 10.4, accepted at 10.6. The stamp happens
    /// before any channel checks, so an attempt refused afterwards still counts.
    /// </summary>
    bool CheckRateTime()
    {
        if(Time.realtimeSinceStartup - lastSendMessageTime <= 0.5f)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("chat_so_quick"));

            return false;
        }
        lastSendMessageTime = Time.realtimeSinceStartup;
        return true;
    }

    /// <summary>
    /// Validation order: blank text, then throttle, then the TV path, then private, then the
    /// remaining channels. Each failure shows a localized message and leaves the input untouched.
    /// </summary>
    void OnMessageHandler(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("ChatNotBlank"));
            return;
        }

        if (!CheckRateTime())
            return;

        // TV sends need a working anchor and the user's voice room to be the anchor room. They
        // return without clearing the input.
        if (currentSendType == FullScreenChatPanel.SendChatType.TV)
        {
            //检查放开的主播
            if (!SingletonBehaviour<GVoiceManager>.instance.AnchorWorking())
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("current_no_anchor"));
                return;
            }

            //我不是主播
            if (SingletonBehaviour<GVoiceManager>.instance.curVoiceType != VoiceRoomType.Anchor)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_in_anchor_voice"));
                return;
            }

            SingletonMonoBehaviour<ChatManager>.instance.SetChatMessageToTV(message);
            return;
        }

        ChatType chatType = GetCurrentChatType();

        // A private send needs a selected role. The input is cleared only when ChatManager reports
        // the send succeeded.
        if (chatType == ChatType.Private)
        {
            if (currentPrivateChatVO != null && SingletonMonoBehaviour<ChatManager>.instance.SendChatMessageToServer(message, currentPrivateChatVO.roleId) == true)
            {
                chatInput.Clear();
            }
        }
        else
        {
            if (!CurrentStateCanSendMessage())
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("current_canot_send"));
                return;
            }

            if (chatType == ChatType.Guild && Singleton<GuildProxy>.instance.myGuildInfo == null)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("no_guild"));
                return;
            }

            //处理物品id和发送类型需要匹配
            bool resetSource = false;
            // Keeps source only when the attached item's channel equals the one being sent on.
            // Example: a small-speaker item maps to SmallSpeaker; sending on Guild drops source to
            // None but keeps currentSelectId for a later small-horn send.
            if (currentSelectId != 0 )
            {
                SendChatType itemType = GetSendTypeByItemId((uint)currentSelectId);
                ChatType currentItemType = GetSendTypeChatType(itemType);
                if(currentItemType == chatType)
                {
                    resetSource = true;
                }
            }
            if (!resetSource)
            {
                source = SpeakerSourceType.None;
            }

            if (SingletonMonoBehaviour<ChatManager>.instance.SendChatMessageToServer(message, chatType, source) == true)
            {
                chatInput.Clear();
                // The item applies to one successful message only.
                if (resetSource)
                {
                    source = SpeakerSourceType.None;
                    currentSelectId = 0;
                }
                
                // A successful send during the horn guide ends that guide step.
                if (IsInGuide())
                {
                    Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
                }
            }
        }
    }

    /// <summary>
    /// Voice messages pass the same throttle and game-state checks before branching by channel.
    /// With the GVoice module on, recording is stopped through GVoiceManager with the chat type and
    /// a target role id (0 for public channels); otherwise the raw bytes and duration go to
    /// ChatManager. A private send with no selected role does nothing.
    /// </summary>
    void OnRecordHandner(byte[] data, int time)
    {
        if (!CheckRateTime())
            return;

        if (!CurrentStateCanSendMessage())
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("current_canot_send"));
            return;
        }
        
        ChatType chatType = GetCurrentChatType();

        if (chatType == ChatType.Private)
        {
            if (currentPrivateChatVO != null)
            {
                if (Singleton<ModuleToggleReader>.instance.GetItem("GVoice"))
                {
                    SingletonBehaviour<GVoiceManager>.instance.StopRecord(chatType, currentPrivateChatVO.roleId);
                }
                else
                {
                    SingletonMonoBehaviour<ChatManager>.instance.SendChatMessageToServer(data, time, currentPrivateChatVO.roleId);
                }
            }
        }
        else if (chatType == ChatType.Current)
        {
            if (Singleton<ModuleToggleReader>.instance.GetItem("GVoice"))
            {
                SingletonBehaviour<GVoiceManager>.instance.StopRecord(chatType, 0);
            }
            else
            {
                SingletonMonoBehaviour<ChatManager>.instance.SendChatMessageToServer(data, time, ChatType.Current);
            }
        }
        else
        {
            if (chatType == ChatType.Guild && Singleton<GuildProxy>.instance.myGuildInfo == null)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("no_guild"));
                return;
            }

            if (Singleton<ModuleToggleReader>.instance.GetItem("GVoice"))
            {
                SingletonBehaviour<GVoiceManager>.instance.StopRecord(chatType, 0);
            }
            else
            {
                SingletonMonoBehaviour<ChatManager>.instance.SendChatMessageToServer(data, time, chatType);
            }
        }
    }

    /// <summary>
    /// The private tab overrides whatever the dropdown says.
    /// </summary>
    ChatType GetCurrentChatType()
    {
        if (currentType == FullScreenChatPanel.ShowChatType.Private)
        {
            return ChatType.Private;
        }
        return GetSendTypeChatType(currentSendType);
    }

    /// <summary>
    /// Translates the dropdown send type to the network chat type. TV has no case and falls to the
    /// default, Current.
    /// </summary>
    ChatType GetSendTypeChatType(SendChatType sendType)
    {
        switch (sendType)
        {
            case FullScreenChatPanel.SendChatType.Current:
                return ChatType.Current;
            case FullScreenChatPanel.SendChatType.Guild:
                return ChatType.Guild;
            case FullScreenChatPanel.SendChatType.Private:
                return ChatType.Private;
            case FullScreenChatPanel.SendChatType.SmallHorn:
                return ChatType.SmallSpeaker;
            case FullScreenChatPanel.SendChatType.BigHorn:
                return ChatType.BigSpeaker;
            case FullScreenChatPanel.SendChatType.UltimateHorn: 
                return  ChatType.USpeaker;       
            default:
                return ChatType.Current;
        }
    }
    /// <summary>
    /// Wrap callback that fills one role entry; indexes outside the list are ignored. It binds
    /// click, long-press and delete with the role as parameter, shows the unread count capped as
    /// "20+" (21 shows "20+", 20 shows "20"), and marks the selected role by reference.
    /// </summary>
    void PrivateChatRoleHandler(GameObject go, int realIndex, int rowIndex)
    {
        if (realIndex < 0 || realIndex >= privateChatRoles.Count)
        {
            return;
        }

        GameObject selectedObj = GameUtils.FindGameObjectInChildrenByName(go, "selected");

        PrivateChatRoleVO chatRole = privateChatRoles[realIndex];

        UIEventListener.Get(go).onClick = PrivateChatRoleClickHandler;
        UIEventListener.Get(go).onLongPress = PrivateChatRoleLongPressHandler;
        UIEventListener.Get(go).parameter = chatRole;

        UITexture imageNumbers = GameUtils.GetComponentInChildrenByName<UITexture>(go, "PhotoTexture");
        NGUIUtil.SetRolePhotoIcon(imageNumbers, chatRole.roleId);

        
        GameObject unReadSpire = GameUtils.FindGameObjectInChildrenByName(go, "unRead");
        
        GameObject deleteBtn = GameUtils.FindGameObjectInChildrenByName(go, "deleteBtn");
        UIEventListener.Get(deleteBtn).onClick = DeleteChatRoleHandler;
        UIEventListener.Get(deleteBtn).parameter = chatRole;
        if (chatRole.unReadMessageCount > 0)
        {
            Utility.Show(unReadSpire);
			UILabel UnReadCount = GameUtils.GetComponentInChildrenByName<UILabel>(go, "UnReadCount");
			UnReadCount.text = chatRole.unReadMessageCount>20? "20+":chatRole.unReadMessageCount.ToString();
        }
        else
        {
            Utility.Hide(unReadSpire);
        }

        if (this.currentPrivateChatVO == chatRole)
        {
            Utility.Show(selectedObj);
        }
        else
        {
            Utility.Hide(selectedObj);
        }


        // In delete mode the TweenRotation is enabled and only the delete button is visible.
        // Leaving the mode resets the rotation to identity because the tween may have stopped
        // partway.
        if (deleteState)
        {
            go.GetComponent<TweenRotation>().enabled = true;
            Utility.Hide(selectedObj);
            Utility.Hide(unReadSpire);
            Utility.Show(deleteBtn.gameObject);
        }
        else
        {
            go.GetComponent<TweenRotation>().enabled = false;
            go.transform.localRotation = Quaternion.identity;
            Utility.Hide(deleteBtn.gameObject);
        }
    }

    /// <summary>
    /// Enters delete mode and redraws the visible entries so they pick up the delete state.
    /// </summary>
    void PrivateChatRoleLongPressHandler(GameObject go)
    {
        deleteState = true;
        privateChatRoleWrap.ResetContent(privateChatRoles.Count, false, false);
    }

    /// <summary>
    /// Deletes only after the user picks Confirm in the dialog.
    /// </summary>
    void DeleteChatRoleHandler(GameObject go)
    {
        PrivateChatRoleVO chatRole = (PrivateChatRoleVO)UIEventListener.Get(go).parameter;

        Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("ChatDeleteRoleConfirm"), (result) =>
        {
            if (result == MessageBoxManager.Result.Confirm)
            {
                SingletonMonoBehaviour<ChatManager>.instance.DeletePriaveRole(chatRole.roleId);
            }
        }, true);
    }

    /// <summary>
    /// A direct click selects without scrolling, since the entry is already on screen.
    /// </summary>
    void PrivateChatRoleClickHandler(GameObject go)
    {
        PrivateChatRoleVO chatRole = (PrivateChatRoleVO)UIEventListener.Get(go).parameter;
        SwichtPrivateChatRole(chatRole, false);
    }

    /// <summary>
    /// Selects a role and marks its messages read, then updates the dropdown label, requeues the
    /// chat list and fixes the arrows. Finally it asks for that role's history. The role must be
    /// non-null, because its roleId is read unconditionally.
    /// </summary>
    void SwichtPrivateChatRole(PrivateChatRoleVO chatrole, bool scrollToSelected = true)
    {
        this.currentPrivateChatVO = chatrole;
        privateChatRoleWrap.ResetContent(privateChatRoles.Count, false, false);
        if (this.currentPrivateChatVO != null && scrollToSelected)
        {
            privateChatRoleWrap.ScrollToIndex(privateChatRoles.IndexOf(this.currentPrivateChatVO));
        }

        SingletonMonoBehaviour<ChatManager>.instance.ReadMessage(chatrole.roleId);
        SendChatTypeChanged();

        this.RefreshAllChats();
        CheckLeftRightBtn();

        SingletonMonoBehaviour<ChatManager>.instance.LoadPlayerHistroyChat(currentPrivateChatVO.roleId);
    }

    void OnLastMessageHandler()
    {
        chatInput.textInput.value = SingletonMonoBehaviour<ChatManager>.instance.GetLastChatMessage();
    }

    /// <summary>
    /// Only the private tab asks for confirmation before clearing.
    /// </summary>
    void OnClearHandler()
    {
        if (this.currentType == FullScreenChatPanel.ShowChatType.Private)
        {
            Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("ChatDeleteConfirm"), (result) =>
            {
                if (result == MessageBoxManager.Result.Confirm)
                {
                    ClearCurrentTypeChat();
                }
            }, true);
        }
        else
        {
            ClearCurrentTypeChat();
        }
    }

    /// <summary>
    /// Removes every currently shown chat from ChatManager and clears the selected role's private
    /// messages. It then reloads the queue, which is redrawn on the next Update.
    /// </summary>
    void ClearCurrentTypeChat()
    {
        SingletonMonoBehaviour<ChatManager>.instance.RemoveChat(showChats);
        if (currentType == FullScreenChatPanel.ShowChatType.Private && currentPrivateChatVO != null)
        {
            SingletonMonoBehaviour<ChatManager>.instance.ClearMessage(currentPrivateChatVO.roleId);
        }
        GetAllChats();
    }

    /// <summary>
    /// Same steps as RefreshAllChats: flag a clear, replace the queue with
    /// ChatManager.GetAllChats(50), and leave the drawing to Update.
    /// </summary>
    private void GetAllChats()
    {
        mClear = true;
        willAddChats.Clear();
        willAddChats.AddRange(SingletonMonoBehaviour<ChatManager>.instance.GetAllChats(50));
        mChatChanged = true;
    }

    /// <summary>
    /// Maps dropdown indexes 0–5 to send types; any other index keeps the previous type.
    /// SendChatTypeChanged runs in every case.
    /// </summary>
    void OnDropDownHandler()
    {

        switch (dropDownList.SelectedIndex)
        {
            case 0:
                currentSendType = SendChatType.Current;
                break;
            case 1:
                currentSendType = SendChatType.BigHorn;
                break;
            case 2:
                currentSendType = SendChatType.SmallHorn;
                break;
            case 3:
                currentSendType = SendChatType.UltimateHorn;
                break;
            case 4:
                currentSendType = SendChatType.Guild;
                break;
            case 5:
                currentSendType = SendChatType.TV;
                break;
        }
        this.SendChatTypeChanged();
    }

    /// <summary>
    /// Syncs the dropdown label and input with the tab and send type. On the private tab the
    /// dropdown is disabled and shows the role name, or nothing without a role. Horn sends get
    /// SetTextInputState, a 30-character limit and a grayed record button. TV users who are anchors
    /// get both buttons grayed and keep the previous limit. Everyone else gets 50 characters.
    /// </summary>
    void SendChatTypeChanged()
    {
        CheckTV();
        GameObject icon = GameUtils.FindGameObjectInChildrenByName(dropDownList.gameObject, "icon");
        if (currentType == FullScreenChatPanel.ShowChatType.Private)
        {
            Utility.Hide(icon);
            dropDownList.enabled = false;
            if (currentPrivateChatVO != null)
            {
                NGUIUtil.SetRoleName(dropDownList.TextLabel, currentPrivateChatVO.roleId);
            }
            else
            {
                dropDownList.TextLabel.text = string.Empty;
            }
        }
        else
        {
            Utility.Show(icon);
            dropDownList.enabled = true;
            dropDownList.TextLabel.text = dropDownList.GetSelectItemLabel();

        }


        if (this.CurrentIsSendHorn())
        {
            chatInput.SetTextInputState();
            chatInput.textInput.characterLimit = 30;
            UIGrayWidget.Get(chatInput.RecordBtn.gameObject).Gray = true;
            UIGrayWidget.Get(chatInput.sendMessageBtn.gameObject).Gray = false;
        }
        else if(currentSendType == FullScreenChatPanel.SendChatType.TV)
        {
            //我是主播
            if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.IsTV)
            {
                chatInput.SetTextInputState();
                UIGrayWidget.Get(chatInput.RecordBtn.gameObject).Gray = true;
                UIGrayWidget.Get(chatInput.sendMessageBtn.gameObject).Gray = true;
            }
            else
            {
                chatInput.textInput.characterLimit = 50;
                UIGrayWidget.Get(chatInput.RecordBtn.gameObject).Gray = true;
                UIGrayWidget.Get(chatInput.sendMessageBtn.gameObject).Gray = false;
            }
        } 
        else
        {
            chatInput.textInput.characterLimit = 50;
            UIGrayWidget.Get(chatInput.RecordBtn.gameObject).Gray = false;
            UIGrayWidget.Get(chatInput.sendMessageBtn.gameObject).Gray = false;
        }
    }

    /// <summary>
    /// True for the three horn send types, except on the private tab while a role is selected.
    /// </summary>
    bool CurrentIsSendHorn()
    {
        if (currentSendType == SendChatType.SmallHorn ||
            currentSendType == SendChatType.BigHorn ||
            currentSendType == SendChatType.UltimateHorn)
        {
            if (currentType == ShowChatType.Private)
            {
                if (currentPrivateChatVO != null)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps the toggled button's name to a tab and a default channel. System changes the dropdown
    /// index but keeps currentSendType. Private leaves the dropdown alone. An unknown name or an
    /// unchanged tab returns early, with no refresh.
    /// </summary>
    void OnToggleChangeHandler()
    {
        ShowChatType oldType = currentType;
        switch (toggleGroup.selected.name)
        {
            case "AllBtn":  //全部的时候 跟小喇叭的东西是一样的
                currentType = ShowChatType.All;
                dropDownList.SelectedIndex = 2;
                currentSendType = SendChatType.SmallHorn;
                break;
            case "HornBtn":
                currentType = ShowChatType.Horn;
                dropDownList.SelectedIndex = 2;
                currentSendType = SendChatType.SmallHorn;
                break;
            case "CurrentBtn":
                currentType = ShowChatType.Current;
                dropDownList.SelectedIndex = 0;
                currentSendType = SendChatType.Current;
                break;
            case "GuildBtn":
                currentType = ShowChatType.Guild;
                dropDownList.SelectedIndex = 4;
                currentSendType = SendChatType.Guild;
                break;
            case "PrivateBtn":
                currentType = ShowChatType.Private;
                currentSendType = SendChatType.Private;
                break;
            case "SystemBtn":
                currentType = ShowChatType.System;
                dropDownList.SelectedIndex = 2;
                break;
            case "TVBtn":
                currentType = ShowChatType.TV;
                dropDownList.SelectedIndex = 5;
                currentSendType = SendChatType.TV;
                break;

        }

        if (oldType == currentType)
        {
            return;
        }

        this.RefreshAllChats();
        SendChatTypeChanged();
    }

    void CheckTV()
    {
    }

    /// <summary>
    /// Marks a full redraw and replaces the queue with ChatManager's latest chats; ChatChange does
    /// the rendering.
    /// </summary>
    void RefreshAllChats()
    {
        mClear = true;
        willAddChats.Clear();
        willAddChats.AddRange(SingletonMonoBehaviour<ChatManager>.instance.GetAllChats(50));
        mChatChanged = true;
    }

    /// <summary>
    /// A new private conversation goes to the front of the list if missing. The toggle group is set
    /// to index 4, and the role is selected with scrolling.
    /// </summary>
    void OnPrivateChatRoleActionHandler(PrivateChatRoleVO chat)
    {
        if (!privateChatRoles.Contains(chat))
        {
            privateChatRoles.Insert(0, chat);
        }

        toggleGroup.SelecedIndex = 4;
        //最近的那个式选中的
        SwichtPrivateChatRole(chat);
    }

    /// <summary>
    /// Rendered on the next Update, so several messages arriving in one frame are drawn in a single
    /// pass.
    /// </summary>
    void OnGotNewMessageHandler(ChatVO chat)
    {
        willAddChats.Add(chat);
        mChatChanged = true;
    }

    /// <summary>
    /// Removes the chat's rendered block only if it was cached. The cache entry is dropped as well,
    /// so any later display rebuilds its markup.
    /// </summary>
    void OnRemoveMessageHandler(ChatVO chat)
    {
        if (chatMessageCache.ContainsKey(chat))
        {
            RichTextFormat.TextContentInfo contentInfo = chatMessageCache[chat];
            richText.RemoveTextContentInfo(contentInfo);
            chatMessageCache.Remove(chat);
        }
    }

    /// <summary>
    /// Static, so parsed content outlives this panel and is shared by all instances. A chat reshown
    /// after a tab switch reuses its block instead of reparsing.
    /// </summary>
    static Dictionary<ChatVO, RichTextFormat.TextContentInfo> chatMessageCache = new Dictionary<ChatVO, RichTextFormat.TextContentInfo>();
    /// <summary>
    /// Renders one chat at the end (back true) or the front (back false). A time header comes first
    /// when there is no earlier header or the gap from the last header chat exceeds
    /// ChatVO.ShowTimeRate seconds. Cached content is reused; otherwise the markup is built and
    /// stored in the cache.
    /// </summary>
    void ApplyChat(ChatVO chat, bool back)
    {
        RichTextFormat.TextContentInfo contentInfo = null;
        if (chatMessageCache.ContainsKey(chat))
        {
            contentInfo = chatMessageCache[chat];
        }

        ChatVO lastTimeChat = null;
        if (showTimeChats.Count > 0)
        {
            lastTimeChat = showTimeChats[showTimeChats.Count - 1];
        }

        if (lastTimeChat == null 
        || (chat.time - lastTimeChat.time).TotalSeconds > ChatVO.ShowTimeRate)
        {
            richText.ApplyString(GetChatTimeCode(chat), back, false);
            showTimeChats.Add(chat);
        }

        if (contentInfo != null)
        {
            richText.ApplyContentInfo(contentInfo, back, false);
        }
        else
        {
            contentInfo = richText.ApplyString(GetChatRichTextMessage(chat), back, false);
            Util.TryAddValue(chatMessageCache, chat, contentInfo);
        }
    }

    /// <summary>
    /// Compares calendar dates with server time. Same-day chats show only HH:mm:ss; chats from an
    /// earlier day also show year, month and day.
    /// </summary>
    private string GetChatTimeCode(ChatVO chat)
    {
        System.DateTime now = Singleton<TimeManager>.instance.GetServerTime();
        System.DateTime chatTime = chat.time;

        if (now.Year == chatTime.Year && now.Month == chatTime.Month && now.Day == chatTime.Day)
        {
            return string.Format("[p=halign:center,size:1*0][t=fsize:20,color:B27F6A]{0}[/t][/p]", chat.time.ToString("HH:mm:ss"));
        }
        return string.Format("[p=halign:center,size:1*0][t=fsize:20,color:B27F6A]{0}[/t][/p]", chat.time.ToString("yyyy/MM/dd HH:mm:ss"));
    }

    /// <summary>
    /// Drains the queue in one pass: optional wipe, layout for the tab, filtering, rendering, one
    /// Draw, then the scroll decision. On the private tab with roles but no selection, it selects
    /// the first role, which requeues chats before the loop runs.
    /// </summary>
    private void ChatChange()
    {
        if (mClear)
        {
            richText.Clear();
            showTimeChats.Clear();
            showChats.Clear();
        }

        // On the private tab with no roles, neither branch runs and the current layout stays.
        if (currentType != FullScreenChatPanel.ShowChatType.Private)
        {
            this.SwitchToNormalChat();
        }
        else if (currentType == FullScreenChatPanel.ShowChatType.Private && privateChatRoles.Count > 0)
        {
            if (currentPrivateChatVO == null)
            {
                SwichtPrivateChatRole(privateChatRoles[0]);
            }
            else
            {
                SingletonMonoBehaviour<ChatManager>.instance.ReadMessage(currentPrivateChatVO.roleId);
            }

            this.SwitchToPrivateChat();
        }

        bool toTop = false;

        // Read before new content is added, so the later scroll reflects where the user was
        // looking.
        toTop = this.richText.IsScrollToTopAndBottom(false);

        bool apply = false;
        int index = 0;
        foreach (ChatVO chat in willAddChats)
        {
            if (this.ChatIsCurrentType(chat) && willAddChats.Contains(chat))
            {
                //从后服务器取补充的数据才是第一只显示的数据
                ChatVO firstChat = (showChats.Count > 0)?showChats[0]:null;
                // A chat older than the first shown one is history: it is prepended and does not
                // set apply. Example: first shown timestamp 100; a chat at 90 goes to the front,
                // one at 120 to the end. showChats always appends, so [0] stays the first chat
                // added.
                if (firstChat != null && chat.timestamp < firstChat.timestamp)
                {
                    this.ApplyChat(chat, false);
                }
                else
                {
                    this.ApplyChat(chat, true);
                    apply = true;
                }
                showChats.Add(chat);

            }
            index++;
        }
        willAddChats.Clear();

        richText.Draw();
        // Parsed as (apply && toTop) || mClear. After a wipe it always scrolls; otherwise only
        // when new chats were appended and the view was at the checked position.
        if (apply && toTop || mClear)
        {
            this.richText.ScrollToBottom(!mClear);
        }
        mClear = false;
        mChatChanged = false;
    }

    /// <summary>
    /// Delete mode ends on any frame where the selected UI object is null or outside the role
    /// strip. Clicks inside the strip keep it active.
    /// </summary>
    void Update()
    {
        if (mChatChanged)
        {
            ChatChange();
        }

        if (deleteState)
        {
            GameObject obj = UICamera.selectedObject;

            if (obj != null)
            {
                //点击到滚动列表就不退出面板
                if (NGUITools.IsChild(privateChatRoleWrap.transform, obj.transform))
                {
                    return;
                }
            }

            deleteState = false;
            privateChatRoleWrap.ResetContent(privateChatRoles.Count, false, false);
        }
    }

    /// <summary>
    /// Filter for the active tab. All accepts anything not marked isHistroy. Horn accepts speakers
    /// except small ones. Private accepts only chats sent by or to the selected role, and nothing
    /// when no role is selected.
    /// </summary>
    bool ChatIsCurrentType(ChatVO chat)
    {
        switch (currentType)
        {
            case ShowChatType.All:
                return !chat.isHistroy;
            case ShowChatType.Current:
                if (chat.isCurrent)
                {
                    return true;
                }
                break;
            case ShowChatType.Guild:
                if (chat.isGuild)
                {
                    return true;
                }
                break;
            case ShowChatType.Horn:
                if (chat.isSpeaker && !chat.isSmallSpeaker)
                {
                    return true;
                }
                break;
            case ShowChatType.Private:
                if (chat.isPrivate)
                {
                    if (this.currentPrivateChatVO != null)
                    {
                        if (this.currentPrivateChatVO.roleId == chat.RoleId || this.currentPrivateChatVO.roleId == chat.DestId)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                break;
            case ShowChatType.System:
                if (chat.isSystem)
                {
                    return true;
                }
                break;
            case ShowChatType.TV:
                if (chat.isTV)
                {
                    return true;
                }
                break;
        }
        return false;
    }


    public enum ShowChatType
    {
        All = 0,
        Horn = 1,
        Current = 2,
        Guild = 3,
        Private = 4,
        System = 5,
        TV = 6,    
    }

    /// <summary>
    /// Values 0–4 equal the dropdown indexes used by OnDropDownHandler and SelectSendType. TV is 6
    /// here but index 5 in the dropdown.
    /// </summary>
    public enum SendChatType
    {
        Current = 0,
        BigHorn = 1,
        SmallHorn = 2,
        UltimateHorn = 3,
        Guild = 4,
        Private = 5,
        TV = 6,
    }

    protected override void ForwardAnimation()
    {
        base.ForwardAnimation();
    }

    /// <summary>
    /// The panel's guide behaviour applies only to the horn-word guide step.
    /// </summary>
    bool IsInGuide()
    {
        return Singleton<GuideProxy>.instance.curType == GuideType.HornWord;
    }

    /// <summary>
    /// During the horn guide, prefills the input with one of the localized keys guideHorn0 to
    /// guideHorn4 (Range's upper bound is exclusive). The dropdown is forced to small horn only
    /// after Start, because Start makes that choice itself the first time.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        if (IsInGuide())
        {
            string baseKey = "guideHorn";
            string key = baseKey + UnityEngine.Random.Range(0, 5);
            chatInput.textInput.value = LanguageManager.Get(key);
            if (started)
            {
                dropDownList.SelectedIndex = 2;
            }
        }
    }

    /// <summary>
    /// Delegates to ChatBoxControl so this panel and that control format names the same way.
    /// </summary>
    string GetRoleNameCode(ChatVO chat, bool desc = false)
    {
		return ChatBoxControl.GetRoleNameCode(chat, desc);
    }
	
	string GetRoleUrl(ChatVO chat, bool desc = false) 
	{
		return ChatBoxControl.GetRoleUrl(chat,desc);
	}

    /// <summary>
    /// Builds the full markup for one chat. It starts from Current defaults, lets self chats change
    /// background and colour, then checks TV, system, the speaker kinds, current, guild and private
    /// in that order; the first match wins. Question chats use their own encoding, and voice chats
    /// use RecordChatStyle.
    /// </summary>
    string GetChatRichTextMessage(ChatVO chat)
    {
        string chatTitleBg = "current_bg";
        string chatLabel = Singleton<StringTableReader>.instance.GetItem("Current");
        string chatBg = "normal_bg";

        string roleName = string.Format("[t=fsize:22,color:B27F6A]{0}[/t]", ChatBoxControl.GetChatRoleNameUrl(chat));
        string chatContent = RichTextFormat.IgnoreBBCodeColor(chat.message);
        // A single space keeps the content paragraph from being empty.
        if (string.IsNullOrEmpty(chatContent))
        {
            chatContent = " ";
        }

        string chatContentColor = "78612F";
        string encodedChatContent = chatContent;

        // Horn branches below can overwrite these: small horns reset chatBg, and big, lover big
        // and ultimate horns also replace the colour.
        if (chat.isSelf)
        {
            chatBg = "self_chat_bg";
            chatContentColor = "6F6E6A";
        }

        if (chat.isTV)
        {
            chatLabel = Singleton<StringTableReader>.instance.GetItem("anchor");
        }
        else if (chat.isSystem)
        {
            chatTitleBg = "system_bg";
            chatLabel = Singleton<StringTableReader>.instance.GetItem("System");
        }
        else if (chat.isSpeaker)
        {
            if (chat.isSmallSpeaker)
            {
                chatLabel = Singleton<StringTableReader>.instance.GetItem("SmallHorn");
                chatTitleBg = "small_horn_tiltle";
                chatBg = "normal_bg";
            }
            else if (chat.isBigSpeaker)
            {
                chatLabel = Singleton<StringTableReader>.instance.GetItem("BigHorn");
                chatTitleBg = "big_horn_title_bg";
                chatBg = "big_horn_chat_bg";
                chatContentColor = "2AA7A1";
            }
            else if (chat.isLoverSmallSpeaker)
            {
                chatLabel = Singleton<StringTableReader>.instance.GetItem("SmallLoverHorn");
                chatTitleBg = "small_horn_tiltle";
                chatBg = "normal_bg";
                string DestRoleName = ChatBoxControl.GetChatDestRoleNameUrl(chat);
                roleName = Singleton<StringTableReader>.instance.GetItem("LoverHornChat", 
                    new object[]{ChatBoxControl.GetChatRoleNameUrl(chat), DestRoleName});
                roleName = string.Format("[t=fsize:22,color:B27F6A]{0}[/t]", roleName);
            }
            else if (chat.isLoverBigSpeaker)
            {
                chatLabel = Singleton<StringTableReader>.instance.GetItem("BigLoverHorn");
                chatTitleBg = "big_horn_title_bg";
                chatBg = "big_horn_chat_bg";

                string DestRoleName = ChatBoxControl.GetChatDestRoleNameUrl(chat);
                roleName = Singleton<StringTableReader>.instance.GetItem("LoverHornChat", 
                    new object[]{ChatBoxControl.GetChatRoleNameUrl(chat), DestRoleName});
                roleName = string.Format("[t=fsize:22,color:B27F6A]{0}[/t]", roleName);

                chatContentColor = "2AA7A1";
            }
            else if (chat.isUSpeaker)
            {
                chatLabel = Singleton<StringTableReader>.instance.GetItem("UHorn");
                chatTitleBg = "zone_chat_title_bg";
                chatBg = "zone_chat_bg";
                chatContentColor = "DF7F04";
            }
            else
            {
                chatLabel = Singleton<StringTableReader>.instance.GetItem("Horn");
                chatBg = "big_horn_chat_bg";
                chatBg = "normal_bg";
            }
        }
        else if (chat.isCurrent)
        {
            chatTitleBg = "current_bg";
            chatLabel = Singleton<StringTableReader>.instance.GetItem("Current");
        }
        else if (chat.isGuild)
        {
            chatTitleBg = "guild_bg";
            chatLabel = Singleton<StringTableReader>.instance.GetItem("Guild");
        }
        else if (chat.isPrivate)
        {
            chatTitleBg = "private_bg";
            chatLabel = Singleton<StringTableReader>.instance.GetItem("Private");
            // Own private messages show the recipient's name; received ones show the sender's
            // name.
            if (chat.isSelf)
            {
                string DestRoleName = ChatBoxControl.GetChatDestRoleNameUrl(chat);
                roleName = Singleton<StringTableReader>.instance.GetItem("PrivateChatMe", new object[1] { DestRoleName });
                roleName = string.Format("[t=fsize:22,color:B27F6A]{0}[/t]", roleName);
            }
            else
            {
                roleName = Singleton<StringTableReader>.instance.GetItem("PrivateChat", 
                    new object[1] { ChatBoxControl.GetChatRoleNameUrl(chat)});
                roleName = string.Format("[t=fsize:22,color:B27F6A]{0}[/t]", roleName);
            }
        }
        // Question chats skip the colour wrapper and use QuestionRichTextSymbolData's code.
        if (chat is QuestionChatVO)
        {
            encodedChatContent = QuestionRichTextSymbolData.GetChatCode((QuestionChatVO)chat);
        }
        else
        {
            encodedChatContent = string.Format("[t=color:{0}]{1}[/t]", chatContentColor, encodedChatContent);
        }

        string chatStyle = string.Empty;
        if (chat is RecordChatVO)
        {
            RecordChatVO record = (RecordChatVO)chat;
            // Fixed bubble width for every voice message, whatever its duration.
            float width = 100f;
            chatStyle = string.Format(RecordChatStyle, chat.ChatId, chatTitleBg,
                                encodedChatContent, chatLabel, roleName, string.Empty, width.ToString(), 1 + "*" + record.ChatId, record.readed ? string.Empty : "[p][img=redPoint][/img][/p]", GetRoleUrl(chat), string.Format("{0}'", record.recordTime.ToString()));
        }
        else
        {
            chatStyle = string.Format(NormalChatStyle, chat.ChatId, chatTitleBg,
                                encodedChatContent, chatLabel, roleName, string.Empty, chatBg, GetRoleUrl(chat));
        }

        return chatStyle;
    }
}
