/*
 * Fetches the garden's interaction and harvest event lists from the server and feeds them to
 * scrolling lists on a panel. start registers static callbacks on the panel class, opens the panel
 * asynchronously, stores it and shows tab 1. Choosing a tab restarts a coroutine on the shared
 * coroutine provider. That coroutine sends a request, rebuilds the matching value list, sorts it
 * by descending serial number and resets the panel's list so its item callback reads from that
 * list. Both fetch paths need m_panel to be set and do nothing until the panel has loaded.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using SDO;

public class GardenEventProxy : Singleton<GardenEventProxy>
{
	/// <summary>
	/// Handle of the running interaction fetch, kept so that a new request stops the earlier one
	/// before it rebuilds m_InteractVos.
	/// </summary>
	public UnityEngine.Coroutine m_InteractCoroutine;
	public UnityEngine.Coroutine m_GardenEventCoroutine;
	private GardenEventPanel m_panel;
	/// <summary>
	/// Backing data for the interaction list; ShowInteract indexes into it, so it is rebuilt before
	/// ResetContent is called.
	/// </summary>
	public List<InteractItemVo> m_InteractVos = new List<InteractItemVo>();
	public List<GatherItemVo> m_GatherVos = new List<GatherItemVo>();
	
	public void RegisterEvent()
	{
		// Static hooks let the panel call back into this proxy, including the private Action_Show.
		GardenEventPanel.Action_Show = Action_Show;
		GardenEventPanel.Action_Exit = Action_Exit;
	}
	
	private void Action_Interact()
	{
		if (m_panel == null)
			return;
		
		// Passes 1 to the panel's Select, the same index that Action_Show maps to this method.
		m_panel.Select(1);
		if (m_InteractCoroutine != null)
			SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_InteractCoroutine);
		m_InteractCoroutine = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Interact());
	}
	
	private void Action_GatherEvent()
	{
		if (m_panel == null)
			return;
		
		m_panel.Select(2);
		if (m_GardenEventCoroutine != null)
			SingletonMonoBehaviour<CoroutineProvider>.instance.StopCoroutine(m_GardenEventCoroutine);
		m_GardenEventCoroutine = SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GardenEvent());
	}
	
	private void ShowInteractContent()
    {
        if (m_panel == null)
            return;

        m_panel.m_imp.Action_ShowItems = ShowInteract;
        // The list is sized from the current count, and the callback assigned above then fills
        // each requested row by its index.
        m_panel.interact_list.ResetContent(m_InteractVos.Count, true, false);
    }

    private void ShowInteract(WrapContentImpl<InteractItem> impl, int index, int deindex)
    {
        // An index outside the current list sets no item.
        if (index < 0 || index >= m_InteractVos.Count) 
        {
            return;
        }

        impl.SetItem(index, m_InteractVos[index]);
    }
	
	private void ShowGardenEventContent()
    {
        if (m_panel == null)
            return;

        m_panel.n_imp.Action_ShowItems = ShowGardenEvent;
        // Same sizing as the interaction list, but this uses n_imp and gather_list, paired with
        // m_GatherVos.
        m_panel.gather_list.ResetContent(m_GatherVos.Count, true, false);
    }

    private void ShowGardenEvent(WrapContentImpl<GatherItem> impl, int index, int deindex)
    {
        if (index < 0 || index >= m_GatherVos.Count) 
        {
            return;
        }

        impl.SetItem(index, m_GatherVos[index]);
    }
	
	public void start() 
    {
		RegisterEvent();
		UIManager.instance.AddPanelStartAsync<GardenEventPanel>(UIPath.GardenEventPanel, (GardenEventPanel panel) =>
		{
			// Taken once the async add has completed, so the panel is available before
			// Action_Show(1) fetches.
			m_panel = panel;
			Action_Show(1);
		});
	}

	public void Action_Exit()
	{
		GardenEventPanel panel = UIManager.instance.GetPanelComp<GardenEventPanel>(UIPath.GardenEventPanel, false);
		if (panel != null)
		{
			UIManager.instance.DestroyPanel(UIPath.GardenEventPanel, false, true);
		}
    }
	
	/// <summary>
	/// Index 0 does nothing, 1 fetches interactions and 2 fetches harvest events; any other value
	/// matches no case and is ignored.
	/// </summary>
	private void Action_Show(int index)
	{
		switch(index)
		{
			case 0:
				break;
			case 1:
				Action_Interact();
				break;
			case 2:
				Action_GatherEvent();
				break;
		}
	}
	
	private IEnumerator Interact()
    {
        RLSGardenInterEventReq req = new RLSGardenInterEventReq();
        var  net = new WaitForResp<RLSGardenInterEventReq, RLSGardenInterEventResp>(req, false);
        // When the response has an error, nothing below runs, so the previous list and display
        // stay as they were.
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
        {
			int listLength = net.resp.arrEventInfo.Count;
			m_InteractVos.Clear();
			for (int n = 0; n < listLength; ++n)
			{
				InteractItemVo vo = new InteractItemVo();
				vo.serialNum = net.resp.arrEventInfo[n].serialNum;
				vo.eventTime = net.resp.arrEventInfo[n].eventTime;
				vo.roleId = (long)net.resp.arrEventInfo[n].nRoleID;
				GardenEventType gType = net.resp.arrEventInfo[n].type;
				switch (gType)
				{
					case GardenEventType.GEVE_NONE:
						vo.thing_type = 0;
						break;
					case GardenEventType.GEVE_WATERING:
						vo.thing_type = 1;
						vo.thing = "water";
						break;
					case GardenEventType.GEVE_SPEEDUP:
						vo.thing_type = 2;
						vo.thing = "speedup";
						break;
					case GardenEventType.GEVE_REAP:
						vo.thing_type = 3;
						vo.thing = "reap";
						break;
					case GardenEventType.GEVE_WATERING_BY_ME:
						vo.thing_type = 4;
						vo.thing = "water";
						break;
					case GardenEventType.GEVE_SPEEDUP_BY_ME:
						vo.thing_type = 5;
						vo.thing = "speedup";
						break;
					case GardenEventType.GEVE_REAP_BY_ME:
						vo.thing_type = 6;
						vo.thing = "reap";
						break;
				}
				// GEVE_NONE entries are dropped here, so thing_type 0 never reaches the list. The
				// other types map to 1 through 6. Each _BY_ME variant shares its thing string but
				// has a thing_type 3 higher, for example watering is 1 and watering by me is 4.
				if (gType == GardenEventType.GEVE_NONE)
					continue;
				m_InteractVos.Add(vo);
			}
			m_InteractVos.Sort(Sort_InteractEvent);
			ShowInteractContent();
        }
    }
	
	private IEnumerator GardenEvent()
    {
        RLSGardenReapEventReq req = new RLSGardenReapEventReq();
        var  net = new WaitForResp<RLSGardenReapEventReq, RLSGardenReapEventResp>(req, false);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
        {
			int listLength = net.resp.arrEventInfo.Count;
			m_GatherVos.Clear();
			for (int n = 0; n < listLength; ++n)
			{
				uint fNum = net.resp.arrEventInfo[n].fruitNum;
				GatherItemVo vo = new GatherItemVo();
				vo.serialNum = net.resp.arrEventInfo[n].serialNum;
				vo.eventTime = net.resp.arrEventInfo[n].eventTime;
				vo.seedId = net.resp.arrEventInfo[n].seedId;
				vo.fruitId = net.resp.arrEventInfo[n].fruitId;
				// Turns the raw count into display text, using the item looked up by fruitId.
				vo.fruitNum = StoreProxy.GetItemQuantityString(Singleton<ItemReader>.instance.GetItem(vo.fruitId), fNum);
				vo.isTreasure = net.resp.arrEventInfo[n].isTreasure;
				m_GatherVos.Add(vo);
			}
			m_GatherVos.Sort(Sort_GatherEvent);
			ShowGardenEventContent();
        }
	}
	
	/// <summary>
	/// Puts larger serial numbers first. For example, serials 5 and 9 sort as 9, 5. A null entry
	/// makes the method return -1.
	/// </summary>
	private int Sort_InteractEvent(InteractItemVo x, InteractItemVo y)
	{
		if (x == null || y == null)
		{
            return -1;
		}
		else
		{
			if (x.serialNum > y.serialNum) 
			{
            	return -1;
			}
			return 1;
        }
	}
	
	/// <summary>
	/// Same descending serial order as Sort_InteractEvent, applied to harvest events.
	/// </summary>
	private int Sort_GatherEvent(GatherItemVo x, GatherItemVo y)
	{
        if (x == null || y == null)
		{
            return -1;
		}
		else
		{
			if (x.serialNum > y.serialNum) 
			{
            	return -1;
			}
			return 1;
        }
	}
}
