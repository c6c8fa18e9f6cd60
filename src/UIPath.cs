//-----------------------------------------------------
// 功能描述：UI界面工程路径表  
//-----------------------------------------------------
public class UIPath {
	
	/// <summary>
	/// Every entry except CreateRoomPanel is a public static string rather than a constant. Any
	/// code can therefore reassign one at runtime, and every later reader sees the new path; the
	/// values here are only the initial ones.
	/// </summary>
	public static string LogPanel = "UI/LogPanel";                                  // 记录面板（已标记） 
	/// <summary>
	/// The path ends in "MessageBoxPanel" while the field is named MessageBox, so searching for the
	/// asset by field name alone will not find it.
	/// </summary>
	public static string MessageBox = "UI/MessageBox/MessageBoxPanel";              // 弹框面板（已标记）
	public static string TextInputBoxPanel = "UI/MessageBox/TextInputBoxPanel";     // 输入文字弹框面板（已标记） 
	/// <summary>
	/// Most dialog entries in this group share "UI/MessageBox/". LogPanel and SystemMessagePanel
	/// sit directly under "UI/", and HeadTextPanel is under "UI/headText/"; moving an asset means
	/// editing its entry here.
	/// </summary>
	public static string SelectBoxPanel = "UI/MessageBox/SelectBoxPanel";           // 选项弹框面板（已标记）
	public static string SelectDatePanel = "UI/MessageBox/SelectDatePanel";         // 选择日期弹框面板（已标记） 
	public static string WebCameraPanel = "UI/MessageBox/WebCameraPanel";           // 照相弹框面板
	public static string MessagePanel = "UI/MessageBox/MessagePanel";               // 跳转消息弹框面板（已标记）
	public static string HeadTextPanel = "UI/headText/HeadTextPanel";               // 冒泡文字面板（已标记）
	public static string TimeMessageBoxPanel = "UI/MessageBox/TimeMessageBoxPanel"; // 倒计时消息对话面板（已标记）
	public static string SelectAddressPanel = "UI/MessageBox/SelectAddressPanel";   // 选择省市区选项弹框面板
	public static string SystemMessagePanel = "UI/SystemMessagePanel";              // 系统处理弹框        
	public static string CountDownPanel = "UI/MessageBox/CountDownPanel";           // 倒计时提示面板（已标记）
	public static string SeeBigImagePanel = "UI/MessageBox/SeeBigImagePanel";       // 便签大图预览对话框
	/// <summary>
	/// MessageBoxBig points at "MessageBoxPanelBig" in the same folder as MessageBox, with the
	/// suffix at the end of the asset name rather than after "MessageBox".
	/// </summary>
	public static string MessageBoxBig = "UI/MessageBox/MessageBoxPanelBig";        
	
	/// <summary>
	/// The tooltip entries through AvatarViewTip all use "UI/ToolTips/" with capital T's, and that
	/// casing is part of the string for any case-sensitive comparison.
	/// </summary>
	public static string ToolTipPanel = "UI/ToolTips/ToolTipPanel";                 // tips展示面板（已标记）
	public static string TextTooltip = "UI/ToolTips/TextTooltip";                   // Tips自提示面板（已标记）
	public static string GameSkillTooltip = "UI/ToolTips/GameSkillTooltip";         // 游戏技能Tips提示（已标记
	public static string StaminaTip = "UI/ToolTips/StaminaTip";                     // 体力信息Tips提示面板（已标记）
	public static string ItemTipsBox = "UI/ToolTips/ItemTipsBox";                   // 物品信息Tips提示面板（已标记）
	public static string AvatarViewTip = "UI/ToolTips/AvatarViewTip";               // 物品预览Tips提示面板（已标记）

	public static string CreateRolePanel = "UI/CreateRolePanel";                    // 创建角色面板（已标记）
	/// <summary>
	/// CreateRoomPanel is the only const in the class. C# copies a const's value into each caller
	/// at compile time, so changing it means recompiling every user, and unlike its neighbours it
	/// cannot be reassigned at runtime.
	/// </summary>
	public const string CreateRoomPanel = "UI/CreateRoomPanel";                     // 创建房间面板
	public static string LoginPanel = "UI/LoginPanel";                              // 登录面板（已标记）
	public static string WorldMapPanel = "UI/WorldMapPanel";                        // 世界地图面板（已标记）
	public static string HallPanel = "UI/HallPanel";                                // 大厅面板（已标记）
	/// <summary>
	/// ChangeChannelPanel spells "Channel" with a double n and sits directly under "UI/"; it is a
	/// separate path from the "UI/chanel/" entries further down.
	/// </summary>
	public static string ChangeChannelPanel = "UI/ChangeChannelPanel";              // 频道切换面板（已标记）

	/// <summary>
	/// EffectPanel is the only path rooted at "PreUI/" instead of "UI/", so code that assumes every
	/// entry starts with "UI/" would mishandle it.
	/// </summary>
	public static string EffectPanel = "PreUI/EffectPanel";                         // 鼠标点击效果
	/// <summary>
	/// MaskPanel, MouseEffectPanel and NetworkErrorPanel share the "UI/base/" folder.
	/// </summary>
	public static string MaskPanel = "UI/base/MaskPanel";                           // 掩码面板（已标记）
	public static string MouseEffectPanel = "UI/base/MouseEffectPanel";             // 鼠标点击效果面板（已标记）
	public static string NetworkErrorPanel = "UI/base/NetworkErrorPanel";           // 网络连接异常面板（已标记）
	
	/// <summary>
	/// Every loading-screen entry from here to LoadPackageLoadingPanel sits in "UI/loading/" with a
	/// lowercase l.
	/// </summary>
	public static string PreLoadingPanel = "UI/loading/PreLoadingPanel";
	public static string FirstLoadingPanel = "UI/loading/FirstLoadingPanel";        // 启动加载面板面板（已标记）        
	public static string GameLoadingPanel = "UI/loading/GameLoadingPanel";          // 游戏主资源加载面板
	public static string GamePlayLoadingPanel = "UI/loading/GamePlayLoadingPanel";  // 游戏场景加载界面（舞蹈、拉霸赛等）
	public static string LoadingIconPanel = "UI/loading/LoadingIconPanel";          // 加载图标面板（已标记）
	public static string PKGameLoadingPanel = "UI/loading/PKGameLoadingPanel";      // 角色PK加载面板
	/// <summary>
	/// PKGameLoading2Panel differs from PKGameLoadingPanel only by the "2", in both the field and
	/// the path, so the two entries point at different assets.
	/// </summary>
	public static string PKGameLoading2Panel = "UI/loading/PKGameLoading2Panel";    // 心跳PK加载面板（已标记）
	public static string MissionLoadingPanel = "UI/loading/MissionLoadingPanel";    // 心殿加载面板（已标记）
	public static string GameLoginLoadingPanel = "UI/loading/GameLoginLoadingPanel";// 游戏登陆加载面板（已标记）
	public static string LoadPackageLoadingPanel = "UI/loading/LoadPackageLoadingPanel";// 下载更新包加载面板
	
	/// <summary>
	/// Wedding entries use the lowercase "UI/wedding/" folder; GameCardBalancPanel also lives
	/// there, though "Wedding" is not in its name.
	/// </summary>
	public static string WeddingHallPanel = "UI/wedding/WeddingHallPanel";                 // 婚礼大厅面板
	public static string CreateWeddingRoomPanel = "UI/wedding/CreateWeddingRoomPanel";     // 创房面板（已标记）
	public static string WeddingWaitingRoomPanel = "UI/wedding/WeddingWaitingRoomPanel";   // 婚礼等待面板
	public static string WeddingResultPanel = "UI/wedding/WeddingResultPanel";             // 婚礼结束后的结果表面板
	public static string WeddingArrangementPanel = "UI/wedding/WeddingArrangementPanel";   // 婚礼安排面板
	public static string WeddingPanel = "UI/wedding/WeddingPanel";                         // 婚礼面板
	public static string MyWeddingRecordPanel = "UI/wedding/MyWeddingRecordPanel";         // 婚礼记录面板
	public static string CreateWeddingRoomHintPanel = "UI/wedding/CreateWeddingRoomHintPanel";// 创建婚礼房间提示面板（已标记）
	/// <summary>
	/// The field and the path both use the spelling "Balanc", so the string has to keep it to match
	/// the asset name.
	/// </summary>
	public static string GameCardBalancPanel = "UI/wedding/GameCardBalancPanel";           // 礼单结算
	
	public static string RightMenuPanel = "UI/RightMenuPanel";                             // 右菜单面板（已标记）

	/// <summary>
	/// ChatPanel and ChatHornPanel hold the identical string "UI/chat/FullScreenChatPanel", so both
	/// names resolve to the same asset. A caller cannot tell them apart by path, and editing only
	/// one would split them.
	/// </summary>
	public static string ChatPanel = "UI/chat/FullScreenChatPanel";                        // 聊天面板（已标记）
	public static string ChatHornPanel = "UI/chat/FullScreenChatPanel";                    // 聊天界面--切喇叭--广播面板（已标记）
	/// <summary>
	/// The chat entries down to SendBarragePanel share "UI/chat/"; ChatFilterPanel is the only one
	/// here without a trailing status note.
	/// </summary>
	public static string ChatFilterPanel = "UI/chat/ChatFilterPanel";                      // 聊天--与好友—过滤面板
	public static string MicroPhoneRecordTipPanel = "UI/chat/MicroPhoneRecordTipPanel";    // 录制状态面板（已标记）
	public static string AutoHornPanel = "UI/chat/AutoHornPanel";                          // 自动喇叭购买面板（已标记）
	public static string HornSkinPanel = "UI/chat/HornSkinPanel";                          // 喇叭皮肤面板（已标记）
	public static string BarragePanel = "UI/chat/BarragePanel";                            // 弹幕显示界面面板（已标记）
	public static string SendBarragePanel = "UI/chat/SendBarragePanel";                    // 弹幕发送面板（已标记）

	/// <summary>
	/// The path keeps the spelling "WaitringRoomChangePanel" exactly as the field does, directly
	/// under "UI/".
	/// </summary>
	public static string WaitringRoomChangePanel = "UI/WaitringRoomChangePanel";           // 等待/换装面板（已标记）
	/// <summary>
	/// RoomHeadTextPanel, WeddingRoomHeadTextPanel and WeddingHeadTextPanel sit in "UI/headText/"
	/// along with HeadTextPanel and DanceHeadTextPanel.
	/// </summary>
	public static string RoomHeadTextPanel = "UI/headText/RoomHeadTextPanel";			   // 房间内冒泡文字面板（已标记）
	public static string WeddingRoomHeadTextPanel = "UI/headText/WeddingRoomHeadTextPanel";// 婚礼房间冒泡文字面板（已标记）
	public static string WeddingHeadTextPanel = "UI/headText/WeddingHeadTextPanel";	
	
	public static string WaitingRoomPanel = "UI/WaitingRoomPanel";                          // 等待房面板（已标记）
	public static string ModifyRoomInfoPanel = "UI/ModifyRoomInfoPanel";                    // 修改房间信息面板（已标记）
	/// <summary>
	/// LeisureWaitingRoomPanel sits directly under "UI/", while the LeisureMapPanel entry below is
	/// under "UI/waitingRoom/", so these related panels do not share one folder.
	/// </summary>
	public static string LeisureWaitingRoomPanel = "UI/LeisureWaitingRoomPanel";            // 等候大厅面板（已标记）
	public static string LeisureMapPanel = "UI/waitingRoom/LeisureMapPanel";                // 等候大厅地图
	public static string RankPanel = "UI/RankPanel";                                        // 当前排行榜面板（已标记）
	public static string RankTheDancePanel = "UI/RankTheDancePanel";                        // 本场排名表面板
	/// <summary>
	/// DanceHeadTextPanel is listed with the ranking entries, but its path is in "UI/headText/".
	/// </summary>
	public static string DanceHeadTextPanel = "UI/headText/DanceHeadTextPanel";             // 本场排名表冒泡气泡框
	public static string SettlementPanel = "UI/SettlementPanel";                            // 排行榜结算面板（已标记）
	
	/// <summary>
	/// Game-mode panels from here through ChatPlayPanel share "UI/gameMode/", with a lowercase g.
	/// </summary>
	public static string NormalGamePlayPanel = "UI/gameMode/NormalGamePlayPanel";           // 通用游戏面板（已标记）
	public static string TeamGamePlayPanel = "UI/gameMode/TeamGamePlayPanel";               // 团队游戏玩法面板（已标记）
	public static string PKGamePlayPanel = "UI/gameMode/PKGamePlayPanel";                   // PK玩法面板（已标记）
	public static string PopStarGamePlayPanel = "UI/gameMode/PopStarGamePlayPanel";         // 消灭星星游戏玩法ui面板（已标记）
	public static string TourGamePlayPanel = "UI/gameMode/TourGamePlayPanel";               // physics玩法面板（已标记）
	public static string CheatPanel = "UI/gameMode/CheatPanel";                             // 心跳作弊器 （已标记）
	public static string ObserverPlayPanel = "UI/gameMode/ObserverPlayPanel";               // 心跳绝代观察玩法界面面板（已标记）
	public static string ChatPlayPanel = "UI/gameMode/ChatPlayPanel";                       // 心跳游戏里的对白面板（已标记）
	
	/// <summary>
	/// Store entries from StorePanel to PayGoodsSendPanel are all direct children of "UI/" with no
	/// subfolder.
	/// </summary>
	public static string StorePanel = "UI/StorePanel";                                      // 商城面板（已标记）
	public static string BuyPanel = "UI/BuyPanel";                                          // 购买面板（已标记）
	/// <summary>
	/// AvatarSortPanel and CartPanel are separate strings pointing at "UI/AvatarSortPanel" and
	/// "UI/CartPanel", so they resolve to different assets.
	/// </summary>
	public static string AvatarSortPanel = "UI/AvatarSortPanel";                            // 购物车面板（已标记）
	public static string CartPanel = "UI/CartPanel";                                        // 购物车面板
	public static string PayGoodsPanel = "UI/PayGoodsPanel";                                // 赠送面板（已标记）
	public static string StoreLobbyPanel = "UI/StoreLobbyPanel";                            // 商城大厅面板（无图片）
	public static string StoreSpecPanel = "UI/StoreSpecPanel";                              // 专场面板（已标记）
	public static string PayGoodsAskPanel = "UI/PayGoodsAskPanel";                          // 需要购买的赠送面板（已标记）
	public static string PayGoodsSendPanel = "UI/PayGoodsSendPanel";                        // 赠送提示面板（已标记）
	
	/// <summary>
	/// Bag entries also sit directly under "UI/"; AvatarStylePanel, AvatarFilterPanel and
	/// RefinePanel have no trailing notes.
	/// </summary>
	public static string BagPanel = "UI/BagPanel";                                          // 背包面板
	public static string ItemTipsPanel = "UI/ItemTipsPanel";                                // 物品tips
	public static string ItemDropPanel = "UI/ItemDropPanel";                                // 物品掉落面板
	public static string BuyBagPanel = "UI/BuyBagPanel";                                    // 背包购买面板
	public static string AvatarStylePanel = "UI/AvatarStylePanel";
	public static string AvatarFilterPanel = "UI/AvatarFilterPanel";
	public static string RefinePanel = "UI/RefinePanel";
	public static string DestroyItemPanel = "UI/DestroyItemPanel";                          // 道具销毁面板
	public static string DestroyItemExPanel = "UI/DestroyItemExPanel";                      // 道具销毁玩法说明面板
	
	/// <summary>
	/// FriendPanel resolves to "NewFriendPanel", not "FriendPanel", inside "UI/Friend/" with a
	/// capital F.
	/// </summary>
	public static string FriendPanel = "UI/Friend/NewFriendPanel";                          // 好友面板（已标记）
	public static string AddFriendPanel = "UI/Friend/AddFriendPanel";                       // 添加好友面板
	/// <summary>
	/// NeighboursPanel and SearchFriendPanel drop the Panel suffix in their paths ("Neighbours",
	/// "SearchFriend"), so the asset names differ from the field names.
	/// </summary>
	public static string NeighboursPanel = "UI/Friend/Neighbours";                          // 好友界面—“附近的人”面板（已标记）
	public static string SearchFriendPanel = "UI/Friend/SearchFriend";                      // 搜索好友面板
	public static string SelectFriendPanel = "UI/Friend/SelectFriendPanel";                 // 在好友面板中选择好友面板
	public static string SelectItemsPanel = "UI/Friend/SelectItemsPanel";                   // 赠送面板
	public static string WeiliSchoolPanel = "UI/Friend/WeiliSchoolPanel";                   // 好友界面—微力学校面板（已标记）
	public static string AddFriendRecordPanel = "UI/Friend/AddFriendRecordPanel";           // 添加的好友历史记录面板（已标记）
	public static string VIPCustomerPanel = "UI/Friend/VIPCustomerPanel";                   // VIP服务面板（已标记）
	
	/// <summary>
	/// Lover entries down to DivorcePanel share the lowercase "UI/lover/" folder.
	/// </summary>
	public static string SelectConfessionPanel = "UI/lover/SelectConfessionPanel";          // 送情人节礼物选择好友面板
	public static string LoverConfessionPanel = "UI/lover/LoverConfessionPanel";            // 送情人节礼物面板
	public static string LoverConfessionConfirmPanel = "UI/lover/LoverConfessionConfirmPanel"; // 确认弹窗（已标记
	public static string LoverConfessionFailPanel = "UI/lover/LoverConfessionFailPanel";    // 赠送失败面板（图片没有）
	/// <summary>
	/// "Sucess" is spelled the same way in the field and the path, and the string must keep that
	/// spelling to match.
	/// </summary>
	public static string LoverConfessionSucessPanel = "UI/lover/LoverConfessionSucessPanel";// 赠送成功面板（图片没有）
	public static string BreakLoverPanel = "UI/lover/BreakLoverPanel";                      // 分手界面（没图片）（已标记）
	public static string DivorcePanel = "UI/lover/DivorcePanel";                            // 离婚界面（没图片）（已标记）
	
	/// <summary>
	/// MailPanel sits in "UI/Friend/" with the friend entries, although it is listed on its own.
	/// </summary>
	public static string MailPanel = "UI/Friend/MailPanel";                                 // 信箱面板
	
	/// <summary>
	/// Guild entries from GuildPanel to UserRulePanel sit directly under "UI/", unlike the friend
	/// and lover groups, which use subfolders.
	/// </summary>
	public static string GuildPanel = "UI/GuildPanel";                                      // 帮派界面
	public static string JoinGuildPanel = "UI/JoinGuildPanel";                              // 申请加入帮派界面（已标记）
	public static string CreateGuildPanel = "UI/CreateGuildPanel";                          // 创建帮派界面（已标记）
	public static string DonatePanel = "UI/DonatePanel";                                    // 捐赠界面（已标记）
	public static string GuildBuyPanel = "UI/GuildBuyPanel";                                // 帮派商店界面（缺原图）（已标记）
	public static string GuildBadgePanel = "UI/GuildBadgePanel";                            // 帮派族徽商店界面（没图）（已标记）
	public static string GuildBriefPanel = "UI/GuildBriefPanel";                            // 帮派简报界面（已标记）
	public static string GuildLobbyPanel = "UI/GuildLobbyPanel";                            // 帮派大厅界面（无图片）
	
	public static string GuildDeclarationPanel = "UI/GuildDeclarationPanel";                // 帮派宣言界面（已标记）
	public static string CommonRulePanel = "UI/CommonRulePanel";                            // 帮派公约界面（已标记）
	public static string UserRulePanel = "UI/UserRulePanel";                                // 帮派章程界面（已标记）
	
	/// <summary>
	/// NumberBoardPanel through MemberConferring are also direct children of "UI/"; MemberMenu and
	/// MemberConferring carry no Panel suffix in either field or path.
	/// </summary>
	public static string NumberBoardPanel = "UI/NumberBoardPanel";                          // 数字键盘（已标记）
	public static string SearchPanel = "UI/SearchPanel";                                    // 查找对象面板（女僧执事）（已标记）
	public static string MemberMenu = "UI/MemberMenu";                                      // 成员管理（已标记）
	public static string MemberConferring = "UI/MemberConferring";                          // 成员授职（已标记）
	
	/// <summary>
	/// Role-info entries are split across folders. The first four sit at the "UI/" root,
	/// RolePropertyPanel onward are in "UI/RoleInfo/", and LoveTokenPanel alone is under
	/// "UI/LoveToken/".
	/// </summary>
	public static string MyRoleInfoPanel = "UI/MyRoleInfoPanel";                            // 自己角色信息面板（已标记）
	public static string RoleInfoPanel = "UI/RoleInfoPanel";                                // 角色信息面板（已标记）
	public static string SimpleRoleInfoPanel = "UI/SimpleRoleInfoPanel";                    // 房间等候休闲館中查看对象信息面板（已标记）
	public static string RoomRoleInfoPanel = "UI/RoomRoleInfoPanel";                        // 房间内查看角色信息面板（已标记）
	public static string RolePropertyPanel = "UI/RoleInfo/RolePropertyPanel";               // 角色属性基本面板（已标记）
	public static string RoleSkillListPanel = "UI/RoleInfo/RoleSkillListPanel";             // 角色技能面板（已标记）
	public static string BaseRoleInfoPanel = "UI/RoleInfo/BaseRoleInfoPanel";               // 对象简单信息面板（已标记）
	public static string RoleLoverInfoPanel = "UI/RoleInfo/RoleLoverInfoPanel";             // 角色情侣信息面板（已标记）
	public static string LoveTokenPanel = "UI/LoveToken/LoveTokenPanel";                    // 恩爱信物面板
	public static string ChangeRoleNamePanel = "UI/RoleInfo/ChangeRoleNamePanel";           // 改名界面（已标记）

	public static string ZonePanel = "UI/ZonePanel";                                        // 分区显示面板（已标记）
	public static string ActionCardPanel = "UI/ActionCardPanel";                            // 舞法卡显示面板（已标记）
	public static string PhysicalBuyPanel = "UI/PhysicalBuyPanel";                          // 购买体力弹窗（已标记）
	/// <summary>
	/// GCoinBuyPanel and GCoinBuyConfirmPanel reverse their word order in the path
	/// ("BuyGCoinPanel", "BuyGCoinConfirmPanel"), so a search by field name will not match the
	/// asset names.
	/// </summary>
	public static string GCoinBuyPanel = "UI/BuyGCoinPanel";                                // 购买G币面板（已标记）
	public static string GCoinBuyConfirmPanel = "UI/BuyGCoinConfirmPanel";                  // 购买G币确认面板（已标记）
		
	public static string DailyActivePanel = "UI/activity/DailyActivePanel";                 // 活跃奖励面板（已标记）
	/// <summary>
	/// DailyActiveConfirmPanel points at "DailyConfirmPanel", dropping "Active" from the asset
	/// name.
	/// </summary>
	public static string DailyActiveConfirmPanel = "UI/activity/DailyConfirmPanel";         // 活跃奖励确认面板（已标记）
	public static string SharePanel = "UI/activity/SharePanel";                             // 分享面板（已标记）
	
	/// <summary>
	/// Activity entries from here mostly use "UI/activity/". The exceptions below are oneBuy under
	/// "UI/vip/" and FlayStepGamePanel directly under "UI/".
	/// </summary>
	public static string GiftInfoPanel = "UI/activity/GiftInfoPanel";                       // 礼包说明面板（已标记）
	public static string ActivityPanel = "UI/activity/ActivityPanel";                       // 活动信息汇总面板（已标记）
	public static string ActivityRechangePanel = "UI/activity/ActivityRechangePanel";       // 探索-淋漓零充值大礼面板（已标记）
	public static string OpenActivityPanel = "UI/activity/OpenActivityPanel";               // 开放时间活动查看界面（已标记）
	public static string SignInPanel = "UI/activity/SignInPanel";                           // 探索签到活动界面（已标记）
	public static string InvBindPanel = "UI/activity/InvBindPanel";                         // 探索-邀请好友奖励邀请码绑定界面（已标记）
	public static string BindKey = "UI/activity/BindKey";                                   // 绑定邀请码（已标记）
	/// <summary>
	/// InvGiftPanel's path ends in a lowercase "panel" ("InvGiftpanel"), as do the paths of
	/// LevelGift_prefabNameActive, ActGiftPanelActive and WishingStarpanel; the casing is part of
	/// each string.
	/// </summary>
	public static string InvGiftPanel = "UI/activity/InvGiftpanel";                         // 邀请好友领奖面板（已标记）
	/// <summary>
	/// shareCelebrity and oneBuy begin with a lowercase letter in both the field and the path.
	/// </summary>
	public static string shareCelebrity = "UI/activity/shareCelebrity";                     // 该所有的分享（已标记）
	public static string LevelGift_prefabNameActive = "UI/activity/LevelGiftpanel";         // 升级礼包福利面板（已标记）
	public static string ShareGift = "UI/activity/ShareGift";                               // 分享礼包（已标记）
	public static string ActGiftPanelActive = "UI/activity/ActGiftpanel";                   // 登陆礼包活动界面（已标记）
	public static string GuildDonatActPanel = "UI/activity/GuildDonatActPanel";             // 帮派捐赠活动面板（已标记）
	public static string MoneyRankActPanel = "UI/activity/MoneyRankActPanel";               // 大富翁排行榜活动面板（已标记）
	public static string WishingStarpanel = "UI/activity/WishingStarpanel";                 // 许愿星礼包面板（已标记）
	/// <summary>
	/// oneBuy lives in "UI/vip/" even though it is listed among the activity entries.
	/// </summary>
	public static string oneBuy = "UI/vip/oneBuy";                                          // 立即购买礼包 （已标记）
	public static string WeixinCDK = "UI/activity/WeixinCDK";                               // CDK输入界面（已标记）
	/// <summary>
	/// Suffixes such as "_prefabName" or "Active" stay out of the paths; for example,
	/// CardGift_prefabName resolves to "UI/activity/CardGift" and TitleGiftActive to
	/// "UI/activity/TitleGift".
	/// </summary>
	public static string TitleGiftActive = "UI/activity/TitleGift";                         // 称号礼包（已标记）
	public static string PowerGift_prefabName = "UI/activity/PowerGift";                    // 体力活动礼包面板（已标记）
	public static string CardGift_prefabName = "UI/activity/CardGift";                      // 舞法卡活动礼包面板（已标记）
	public static string OpenGift_prefabName = "UI/activity/OpenGift";                      // 维卡时装开匦包（已标记）
	public static string RandGift_prefabName = "UI/activity/RandGift";                      // 角色单开开匦按匦滚动模式（已标记）
	/// <summary>
	/// CdkGift_prefabName and SlotsGift_prefabName point at "CDKey" and "TigerGift", asset names
	/// that do not follow their field names.
	/// </summary>
	public static string CdkGift_prefabName = "UI/activity/CDKey";                          // CD-KEY兑换面板（已标记）
	public static string SlotsGift_prefabName = "UI/activity/TigerGift";                    // 数字领取面板（已标记）
	public static string LuckyDrawGift_prefabName = "UI/activity/LuckyDrawGift";            // 幸运大抽奖领奖界面（已标记）
	public static string LuckyDrawMng_prefabName = "UI/activity/LuckyDrawMng";              // [废弃]副本幸运大抽奖面板（已标记）    
	/// <summary>
	/// LuckyDrawHighMng and LuckyDrawMng_prefabName are two distinct paths in "UI/activity/".
	/// </summary>
	public static string LuckyDrawHighMng = "UI/activity/LuckyDrawHighMng";                 // 副本幸运大抽奖面板（已标记）
	
	public static string ActivityVIPBuyPackage = "UI/activity/ActivityVIPBuyPackage";       // VIP礼包每周购面板（已标记）
	public static string ActivityVIPWeekBuy = "UI/activity/ActivityVIPWeekBuy";             // VIP折扣礼包面板（已标记）
	/// <summary>
	/// ActivityCumulativeLogin points at "CumulativeLoginPanel", leaving the Activity prefix out of
	/// the asset name.
	/// </summary>
	public static string ActivityCumulativeLogin = "UI/activity/CumulativeLoginPanel";      // 累计登陆礼包（已标记）
	public static string ActivityLimitTimeBuy = "UI/activity/ActivityLimitTimeBuy";         // 限时礼包面板（已标记）
	public static string ActiveHappy7DayPanel = "UI/activity/ActiveHappy7DayPanel";         // 周末开发礼盒（已标记）
	public static string MarryActPanel = "UI/activity/MarryActPanel";                       // 大富翁婚礼活动抽奖面板（已标记）
	public static string MarryBuyWishPanel = "UI/activity/MarryBuyWishPanel";               // 大富翁婚礼活动确认心愿抽卡数量面板（已标记）
	public static string MarryShowGiftPanel = "UI/activity/MarryShowGiftPanel";             // 大富翁婚礼活动开卡显示礼物清单界面（已标记）
	/// <summary>
	/// FlayStepGamePanel sits directly under "UI/", while FlayStepEventPanel and
	/// FlayStepShowGiftPanel are under "UI/activity/", so the three related entries span two
	/// folders.
	/// </summary>
	public static string FlayStepGamePanel = "UI/FlayStepGamePanel";                        // 探索飞行棋商城面板（已标记）
	public static string FlayStepEventPanel = "UI/activity/FlayStepEventPanel";             // 飞行棋移动后弹出的对应随机事件面板（已标记）
	public static string FlayStepShowGiftPanel = "UI/activity/FlayStepShowGiftPanel";       // 飞行棋活动开卡显示礼物清单界面（已标记）
	public static string Celebrity = "UI/activity/Celebrity";                               // 路人福利（没图）（已标记）
	public static string ExChangePanel = "UI/activity/ExChangePanel";                       // CD Key兑换面板（已标记）
	public static string CelebrityPanel = "UI/activity/CelebrityPanel";                     // 路人福利结束改启动，推广系统面板（已标记）
    /// <summary>
    /// Celebrity, CelebrityPanel and CelebrityActPanel are three distinct paths in "UI/activity/",
    /// which the shared word "Celebrity" does not make interchangeable.
    /// </summary>
    public static string CelebrityActPanel = "UI/activity/CelebrityActPanel";               // 路人福利属性之上的活动（已标记）
	
	/// <summary>
	/// DialogPanelName and SimpleDialogPanelName have the Name suffix only on the field; their
	/// paths end in "DialogPanel" and "SimpleDialogPanel".
	/// </summary>
	public static string DialogPanelName = "UI/DialogPanel";                                // 对话面板（已标记）
	public static string SimpleDialogPanelName = "UI/SimpleDialogPanel";                    // 简易对话面板（已标记）
	
	/// <summary>
	/// Payment and VIP entries share "UI/vip/", in lowercase.
	/// </summary>
	public static string PayPanel = "UI/vip/PayPanel";                                      // Pay面板（已标记）
	public static string FirstPayPanel = "UI/vip/FirstPayPanel";                            // 首次收费面板（已标记）
	public static string VipPanel = "UI/vip/VipPanel";                                      // VIP界面（已标记）

	public static string PalacePanel = "UI/PalacePanel";                                    // 王宫面板（已标记）

	/// <summary>
	/// Amusement entries from AmusementCenterPanel to ThanDanceGradeChangePanel share
	/// "UI/Amusement/", capitalised.
	/// </summary>
	public static string AmusementCenterPanel = "UI/Amusement/AmusementCenterPanel";        // 娱乐中心面板（已标记）
	public static string ThanDancePanel = "UI/Amusement/ThanDancePanel";                    // 炫舞精英面板（已标记）
	public static string ArenaPanel = "UI/Amusement/ArenaPanel";                            // 竞技场面板（已标记）
	public static string TourPanel = "UI/Amusement/TourPanel";                              // 旅游面板（已标记）
	public static string ThanDanceMatchingPanel = "UI/Amusement/ThanDanceMatchingPanel";    // 炫舞精英匹配面板（已标记）
	public static string TourGatePanel = "UI/Amusement/TourGatePanel";                      // 旅游入口面板（已标记）
	public static string ThanDanceLoadingPanel = "UI/Amusement/ThanDanceLoadingPanel";      // 炫舞精英根界面面板（已标记）
	public static string ThanDanceBattleRecordPanel = "UI/Amusement/ThanDanceBattleRecordPanel";    // 炫舞精英战绩面板（已标记）
	public static string ThanDanceBattleRankPanel = "UI/Amusement/ThanDanceBattleRankPanel";        // 炫舞精英排名面板（已标记）
	public static string ThanDanceGradeChangePanel = "UI/Amusement/ThanDanceGradeChangePanel";      // 炫舞精英段位变化面板（已标记）

	/// <summary>
	/// GameSet_prefabName points at "UI/GameSet", while GameSetNewPanel below points at
	/// "UI/GameSetNew", so the two settings entries are different assets.
	/// </summary>
	public static string GameSet_prefabName = "UI/GameSet";                                 // 游戏设置面板（已标记）

	public static string PlayerListPanel = "UI/PlayerListPanel";                            // 游戏在跳列表面板

	public static string InviteFriends_prefabName = "UI/InviteFriends";   					// 邀请好友
	
	/// <summary>
	/// Mission entries share the capitalised "UI/Mission/"; MissionLoadingPanel, listed earlier, is
	/// under "UI/loading/" instead.
	/// </summary>
	public static string MessageMissionBoxPanel = "UI/Mission/MessageMissionBoxPanel";      // 心弹框面板（已标记）
	public static string MissionPanel = "UI/Mission/MissionPanel";                          // 心主面板（已标记）
	public static string MissionLobbyPanel = "UI/Mission/MissionLobbyPanel";                // 心游戏入口面板（已标记）
	public static string MissionChallengePanel = "UI/Mission/MissionChallengePanel";        // 心挑战面板（已标记）
	public static string MissionSkipPanel = "UI/Mission/MissionSkipPanel";                  // 心关卡跳转面板（已标记）

	/// <summary>
	/// The channel folder is spelled "chanel" in both of these paths, and both field names keep
	/// that spelling.
	/// </summary>
	public static string ChangeChanel_prefabName = "UI/chanel/ChangeChanel";                // 换频道（已标记）
	public static string ChanelList_prefabName = "UI/chanel/ChanelList";                    // 频道列表（已标记）

	public static string SelectAvatarPanel = "UI/SelectAvatarPanel";                        // 请求更换对话框的UI面板

	/// <summary>
	/// Level-up entries share "UI/levelup/", in lowercase.
	/// </summary>
	public static string LevelUp_prefabName = "UI/levelup/LevelUp";                         // 升级成功后弹出的礼包面板（已标记）
	public static string UnLock_prefabName = "UI/levelup/UnLock";                           // 角色解锁面板（已标记）
	
	public static string InformationPanel = "UI/activity/InformationPanel";                 // 资讯面板（已标记）
	public static string GameGoPanel = "UI/GameGoPanel";                                    // 游戏入口面板
	/// <summary>
	/// LuckRewardView_prefabName and LuckRewardViewHigh both sit directly under "UI/" and differ
	/// only by the High suffix.
	/// </summary>
	public static string LuckRewardView_prefabName = "UI/LuckRewardView";                   // 大奖提示面板
	public static string LuckRewardViewHigh = "UI/LuckRewardViewHigh";                      // 大奖提示面板
	
	public static string ShowRewardGiftPanel = "UI/ShowRewardGiftPanel";                    // 幸运大抽奖礼包面板             
	public static string RandDailyPanel = "UI/activity/RandDailyPanel";                     // 探索日日抽奖界面
	/// <summary>
	/// RandDailyShowGift points at "UI/RandDialyShowGift", whose "Dialy" spelling differs from the
	/// field. Unlike RandDailyPanel, which is in "UI/activity/", it sits directly under "UI/".
	/// </summary>
	public static string RandDailyShowGift = "UI/RandDialyShowGift";                        // 日日抽奖获取物品展示界面
	
	/// <summary>
	/// Guide entries through AUGuidePanel share "UI/guide/", in lowercase.
	/// </summary>
	public static string GuidePanel = "UI/guide/GuidePanel";                                // 新手指导面板 （已标记）
	public static string SuperiorGuidePanel = "UI/guide/SuperiorGuidePanel";                // 指南针面板（已标记）
	public static string OSUGuidePanel = "UI/guide/OSUGuidePanel";                          // 心跳新手指导（已标记）
	public static string GuideHelperPanel = "UI/guide/GuideHelperPanel";                    // 功能指导（已标记）
	public static string TaikoGuidePanel = "UI/guide/TaikoGuidePanel";                      // 新手指导3（已标记）
	public static string AUGuidePanel = "UI/guide/AUGuidePanel";                            // 新手指导3（已标记）
	
	public static string TurnAroundCardPanel = "UI/TurnAroundCardPanel";                   // 翻牌面板（已标记）
	
	/// <summary>
	/// RewardView_prefabName and RewardViewEx_prefabName are distinct paths under "UI/", and
	/// NewProcess sits between them in the same folder.
	/// </summary>
	public static string RewardView_prefabName = "UI/RewardView";                           // 奖励界面（已标记）
	public static string NewProcess = "UI/NewProcess";										// 奖励界面（已标记）
	public static string GameSetNewPanel = "UI/GameSetNew";                                 // 游戏新设置面板（已标记）
	public static string RewardViewEx_prefabName = "UI/RewardViewEx";						// 多张卡用一遍的oepnbox（已标记）
	
	/// <summary>
	/// GodRaffleMng points at "UI/activity/GodHeritage", an asset name that does not follow the
	/// field name.
	/// </summary>
	public static string GodRaffleMng = "UI/activity/GodHeritage";                          // 探索一抽界面（已标记）
	public static string Massmessage = "UI/Massmessage";                                    // 大喇叭功能界面（已标记）
	public static string Customjob = "UI/Customjob";                                        // 定制职业界面（已标记）
	public static string GuildSet = "UI/GuildSet";                                          // 公会设置窗口（已标记）
	public static string GameAnnouncement = "UI/GameAnnouncement";                          // 公会公告窗口（已标记）
	public static string DuplicaterListPanel = "UI/DuplicaterListPanel";                    // 心跳进度选择panel（已标记）
	public static string AvatarGradePanel = "UI/AvatarGradePanel";                          // 时装评分详情界面（已标记）
	public static string SelectGuildEmblemPanel = "UI/SelectGuildEmblemPanel";              // 选择添加社团徽章（已标记）
	public static string GuildInfoPanel = "UI/GuildInfoPanel";                              // 公会信息界面（已标记）
	public static string EditGuildName = "UI/EditGuildName";								// 是否消费重命名公会（已标记）
	public static string RewardGiftView = "UI/RewardGiftView";								// 多卡展示礼物页面（已标记）
	public static string GuildFacilitiesUp = "UI/GuildFacilitiesUp";						// 公会设施升级界面（已标记）
	public static string GuildLevelUp = "UI/GuildLevelUp";                                  // 公会等级升级界面（已标记）
	public static string GuildLevelSpeed = "UI/GuildLevelSpeed";                            // 公会等级升级加速界面（已标记）
	/// <summary>
	/// SeeGiftView and ActivityBuyItem are under "UI/activity/", although the guild entries around
	/// them are direct children of "UI/".
	/// </summary>
	public static string SeeGiftView = "UI/activity/SeeGiftView" ;                          // 公会礼盒活动界面（已标记）
	public static string ActivityBuyItem = "UI/activity/ActivityBuyItem" ;                  // 特价限定活动购买界面（已标记）
	public static string GuildTaskPanel = "UI/GuildTaskPanel";                              // 公会任务面板（已标记）
	public static string LoverTaskPanel = "UI/LoverTaskPanel";                              // 情侣任务面板（已标记）
	public static string SetKeyPointPanel = "UI/SetKeyPointPanel";                          // 情侣任务设定重要日界面（已标记）
	
	/// <summary>
	/// Drift-bottle entries through SelectRelationTag all share "UI/MessengerBottle/".
	/// </summary>
	public static string MessengerBottleMain = "UI/MessengerBottle/MessengerBottleMain";//漂流瓶系统（已标记）
	public static string MoodBottle = "UI/MessengerBottle/MoodBottle";//心情漂流瓶面板（已标记）
	public static string RelationBottle = "UI/MessengerBottle/RelationBottle";//诉友面板（已标记）
	public static string ReplyRelationBottle = "UI/MessengerBottle/ReplyRelationBottle";//回复诉友面板（已标记）
	public static string ReplyMoodBottle = "UI/MessengerBottle/ReplyMoodBottle";//回复心情漂流瓶面板（已标记）
	public static string SelectRelationTag = "UI/MessengerBottle/SelectRelationTag";//女生诉友选择界面（已标记）
	
	/// <summary>
	/// ScreenshotView, ShareView and SinaWeiboView start their asset names in lowercase
	/// ("screenshotView", "shareView", "sinaweiboView"), so the path casing differs from the field
	/// names.
	/// </summary>
	public static string ScreenshotView = "UI/screenshotView";    //游戏截图界面（已标记）
	public static string ShareView = "UI/shareView";            //游戏截图截图预览界面（已标记）
	public static string SinaWeiboView = "UI/sinaweiboView";	//分享界面（已标记）

    /// <summary>
    /// TaikoPlaywayPanel, LwPlaywayPanel and DJPlaywayPanel sit directly under "UI/";
    /// DJPlaywayPanel has no trailing note.
    /// </summary>
    public static string TaikoPlaywayPanel = "UI/TaikoPlaywayPanel";        // 鼓的游戏玩法界面
    public static string LwPlaywayPanel = "UI/LwPlaywayPanel";        // 棒喝的游戏玩法界面
    public static string DJPlaywayPanel = "UI/DJPlaywayPanel";
    public static string AnswerPanel = "UI/AnswerPanel";                                // 答题面板（已标记）
    /// <summary>
    /// Fate entries from FatePanel to FateSelectFriendPanel share "UI/fate/", in lowercase.
    /// </summary>
    public static string FatePanel = "UI/fate/FatePanel";    //赠送烟花
    public static string AddLabelPanel = "UI/fate/AddLabelPanel";    //赠送烟花
    public static string WishLabelPanel = "UI/fate/WishLabelPanel";    //赠送烟花
    public static string MarriageLabelPanel = "UI/fate/MarriageLabelPanel";    //赠送婚约
    public static string FriendLabelPanel = "UI/fate/FriendLabelPanel";    //赠送友情
    public static string BlessingLabelPanel = "UI/fate/BlessingLabelPanel";    //赠送老天的祝福
    public static string LabelReadPanel = "UI/fate/LabelReadPanel";    //赠送烟花
    public static string RequestLabelPanel = "UI/fate/RequestLabelPanel";    //请求友情
    public static string FateSelectFriendPanel = "UI/fate/FateSelectFriendPanel";    //选择好友菜单界面

    public static string NoticeMessagePanel = "UI/NoticeMessagePanel";                      // 音律祭提示弹窗（已标记）
    public static string InviteForAsk = "UI/InviteForAsk";                                  // 邀请好友提示弹窗（已标记）

    /// <summary>
    /// QuickBuyPanel, VipLevelUpPanel, AutoDecompositePanel and AskForPanel all sit directly under
    /// "UI/" rather than in a subfolder.
    /// </summary>
    public static string QuickBuyPanel = "UI/QuickBuyPanel";                                // 快速购买面板（已标记）

    public static string VipLevelUpPanel = "UI/VipLevelUpPanel";                            // VIP升级面板（已标记）

    public static string AutoDecompositePanel = "UI/AutoDecompositePanel";                  // 自动分解界面（已标记）

    public static string AskForPanel = "UI/AskForPanel";                                    // 求助界面（已标记）

    // 玩家花园房
    public static string GardenPanel = "UI/GardenPanel";                                    // 花园房子界面（已标记）
    /// <summary>
    /// The garden entries sit directly under "UI/", not in a garden subfolder.
    /// </summary>
    public static string MessageBoardPanel = "UI/MessageBoardPanel";                        // 留言板界面（已标记）
    public static string GardenEventPanel = "UI/GardenEventPanel";                          // 玩家花园事件面板（已标记）
    public static string GardenListPanel = "UI/GardenListPanel";                            // 花园房面板（已标记）
    public static string SendGiftPanel = "UI/SendGiftPanel";                                // 花园送礼物面板（已标记）
    /// <summary>
    /// FadeView's asset name begins in lowercase ("fadeView"), unlike the field.
    /// </summary>
    public static string FadeView = "UI/fadeView";                                          // 切屏画面（已标记）
    public static string WebAdPanel = "UI/WebAdPanel";                                      // 网页菜单面板（已标记）

    // 图鉴系统相关界面
    public static string PokedexMianPanel = "UI/PokedexMianPanel";//图鉴主界面（已标记）
    /// <summary>
    /// Pokedex entries are mostly direct children of "UI/"; PokedexCollectBox, two lines below, is
    /// the one under "UI/Pokedex/".
    /// </summary>
    public static string PokedexPanel = "UI/PokedexPanel";//图鉴界面（已标记）
    public static string PokedexDetailPanel = "UI/PokedexDetailPanel";  // 图鉴详情界面（已标记）
    public static string PokedexCollectBox = "UI/Pokedex/PokedexCollectBox";  // 图鉴收集对象话框（已标记）
    public static string PokedexSuitPanel = "UI/PokedexSuitPanel";//套装主界面（已标记）
    public static string PokedexSuitDetailPanel = "UI/PokedexSuitDetailPanel";//套装详情界面（已标记）
    public static string OpenBoxSelectPanel = "UI/OpenBoxSelectPanel";//选择宝箱界面（已标记）
    /// <summary>
    /// RentAvatarPanel and OpenBoxSelectPanel also sit directly under "UI/".
    /// </summary>
    public static string RentAvatarPanel = "UI/RentAvatarPanel";//数字领取面板(已标记)

    //红包系统相关界面
    public static string RedPacketPanel = "UI/RedPacketPanel";                              // 红包领取面板（已标记）
    /// <summary>
    /// RedPacketPanel sits under "UI/", while OpenPacketPanel and CheckLuckyPacketPanel are under
    /// "UI/RedPacket/".
    /// </summary>
    public static string OpenPacketPanel = "UI/RedPacket/OpenPacketPanel";//打开红包概率界面（已标记）
    public static string CheckLuckyPacketPanel = "UI/RedPacket/CheckLuckyPacketPanel";//查看红包界面分享界面（已标记）

    //成就系统相关界面
    public static string AchievementPanel = "UI/Achievement/AchievementPanel";//成就面板（已标记）
    /// <summary>
    /// The achievement entries from AchievementPanel through AchieveFinsh share "UI/Achievement/".
    /// </summary>
    public static string AchievementBox = "UI/Achievement/AchievementBox";//成就mask面板（已标记）
    public static string AchievementListPanel = "UI/Achievement/AchievementListPanel";//成就面板
    public static string AchieveFinsh = "UI/Achievement/AchieveFinsh";//成就完成界面（已标记）

    //转账系统交易界面
    public static string TransactionPanel = "UI/TransactionPanel";

    //称号系统相关界面
    public static string TitlePanel = "UI/TitlePanel";

}
