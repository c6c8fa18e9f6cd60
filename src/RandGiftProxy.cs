/*
 * Drives the one-yuan score activity panel from ActProxy's special-activity data. RegisterEvent
 * hooks the buy action and activity updates and sets the world-map menu from ifOpen. UpdatePanel
 * and RefreshPage then copy the latest info into m_info and pass its raffle result to an open
 * RandGift panel.
 */
using UnityEngine;
using SDO;

public class RandGiftProxy : Singleton<RandGiftProxy>
{
	private RandGift panel;
	private SpecialActInfo m_info;

	public int Index;
	public int time;
	public int ReceiveALL;
	public int MaxReceive;
	/// <summary>
	/// The remove-then-add pair keeps Action_RandBuyGift to a single subscription. When the
	/// activity has no entry, m_info is left unset and the menu is left as it was.
	/// </summary>
	public void RegisterEvent()
	{
		RandGift.Action_RandBuyGift -= RandReChange;
		RandGift.Action_RandBuyGift += RandReChange;
		ActProxy.instance.activeUpdateRaff += UpdatePanel;
		if (!ActProxy.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialActType_OneYuanScore))
			return;
		m_info = ActProxy.instance.m_SpecialInfo[SpecialActType.SpecialActType_OneYuanScore];
		// An ifOpen of 1 adds the CustomActivity3 menu, and any other value removes it.
		if (m_info.ifOpen == 1)
		{
			if (GetRandGiftIsShow())
			{
				RedpointProxy.instance.SetPointInfo(47, m_info.freeTimes, -1);
			}
			WorldMapManager.instance.AddMenu(WorldMapManager.MenuType.CustomActivity3);
		}
		else
		{
			WorldMapManager.instance.RemoveMenu(WorldMapManager.MenuType.CustomActivity3);
		}
	}


	public void ShowPanel()
	{
		if (!ActProxy.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialActType_OneYuanScore))
			return;
		m_info = ActProxy.instance.m_SpecialInfo[SpecialActType.SpecialActType_OneYuanScore];
		// The callback reads m_info when loading completes, so an update arriving before then is
		// what the panel shows.
		SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.RandGift_prefabName, (go) =>
		{
			var panel = go.GetComponent<RandGift>();
			panel.initview(m_info);
			panel.SetRand(false, true, m_info.nRaffleResult);
		});
	}

	/// <summary>
	/// Ignores updates for other activity types. A true first argument to SetRand is used only for
	/// this live update, while ShowPanel and RefreshPage pass false.
	/// </summary>
	void UpdatePanel(SpecialActType type)
	{
		if (!ActProxy.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialActType_OneYuanScore)||type!=SpecialActType.SpecialActType_OneYuanScore)
			return;
		m_info = ActProxy.instance.m_SpecialInfo[SpecialActType.SpecialActType_OneYuanScore];
		RedpointProxy.instance.SetPointInfo(47, m_info.freeTimes, -1);
		Index = m_info.nRaffleResult;
		var panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<RandGift>(UIPath.RandGift_prefabName, false);
		if (panel != null)
		{
			panel.SetRand(true, false, m_info.nRaffleResult);
		}
	}

	/// <summary>
	/// Spends a free draw only while freeTimes is positive; otherwise it shows the "RanfGiftBuy_1"
	/// message.
	/// </summary>
	void RandReChange()
	{
		if (m_info.freeTimes>0)
		{
			CoroutineProvider.instance.StartCoroutine(ActProxy.instance.SpecialActionReq(SpecialActType.SpecialActType_OneYuanScore, 0));
		}
		else
		{
			MessageBoxManager.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("RanfGiftBuy_1"));
		}
	}

	public void RefreshPage()
	{
		var panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<RandGift>(UIPath.RandGift_prefabName, false);
		if (panel == null)
			return;
		m_info = ActProxy.instance.m_SpecialInfo[SpecialActType.SpecialActType_OneYuanScore];
		panel.initview(m_info);
		panel.SetRand(false, true, m_info.nRaffleResult);
	}

	/// <summary>
	/// Only the day of the month is compared, so the 5th of two different months gives the same
	/// string. Nothing in this class writes the "GetRandGiftIsShow" key.
	/// </summary>
	private bool GetRandGiftIsShow()
	{
		string day = System.DateTime.Now.Day.ToString();
		var ifshow = Util.GetString("GetRandGiftIsShow", day);
		if (ifshow != day)
		{
			return true;
		}
		return false;
	}
}
