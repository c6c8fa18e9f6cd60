/*
 * Lists the suit categories as children "1" to "10" of m_SuitGrid. Each child is tagged with a
 * SuitType and reports clicks through the static Action_SelectSuit. Red point keys 2000+i are
 * registered under Pokedex3 as one group. setViewData writes owned/total labels and grays empty
 * categories; setRedPoint turns category points on.
 */
using System.Collections.Generic;
using UnityEngine;

public class PokedexSuitPanel  : BaseDialogPanel {
	public GameObject m_close;
	
	public GameObject m_SuitGrid;
	
	public static System.Action<SuitType> Action_SelectSuit;

	#region Message List
	private void InitWidgets () {
		UIEventListener.Get(m_close).onClick = onClose;
		
		List<int> suitTypeRedDlot = new List<int>();
		// Child "n" maps to SuitType n-1 and red key 2000+n-1; the loop stops at the first missing
		// child.
		for (int i=0; i<10; i++)
		{
			Transform t = m_SuitGrid.transform.FindChild((i + 1).ToString());
			if (t == null) break;
			UserData.Get(t.gameObject).obj = (SuitType)i;
			UIEventListener.Get(t.gameObject).onClick = (go)=>{
				// 告诉上级面板，让滚动栏内容变成选择的类型
				SuitType type = (SuitType)UserData.Get(go).obj;
				if (Action_SelectSuit != null)
				{
					Action_SelectSuit(type);
				}
			};
			//红点
			t.gameObject.GetComponent<RedPoint>().EnumChange(2000 + i);
			suitTypeRedDlot.Add(2000 + i);
		}
		
		Singleton<RedpointProxy>.instance.UpdateAddUpRedPoint(PointTypeKey.Pokedex3,suitTypeRedDlot);
	}

	#endregion

	
	#region Unity frame calls
	void Awake()
	{
		
	}

	void Start () 
	{
		
		InitWidgets ();
	}

	void Update ()
	{
	}
	#endregion

	#region UI

	void onClose(GameObject obj)
	{
		Close();
	}
	
	public void setViewData(Dictionary<int,KeyValuePair<int,int>> dic)
	{
		if(dic == null || dic.Count <= 0)
		{
			return;
		}
		
		// The key is the child's name. For example, key 3 with pair (2,5) labels child "3" as
		// "2/5"; a total of 0 grays that child and disables its collider.
		foreach(KeyValuePair<int,KeyValuePair<int,int>> sv in dic)
		{
			int key = sv.Key;
			Transform t = m_SuitGrid.transform.FindChild(key.ToString());
			KeyValuePair<int,int> pair = dic[sv.Key];
			UILabel lable = t.FindChild("text").gameObject.GetComponent<UILabel>();
			lable.text = pair.Key + "/" + pair.Value;  // 拥有数量/总数量
			if(pair.Value == 0)
			{
				GameObject go = m_SuitGrid.transform.FindChild(key.ToString()).gameObject;
				UIGrayWidget mGrayWidget = UIGrayWidget.Get(go);
				mGrayWidget.colliderDisable = true;
				mGrayWidget.includeChildren = true;
				mGrayWidget.mGray = true;
			}
		}
	}
	
	public void setRedPoint(Dictionary<int,bool> dic_bool)
	{
		if(dic_bool == null || dic_bool.Count <= 0)
		{
			return;
		}
		
		foreach(KeyValuePair<int,bool> sct_s in dic_bool)
		{
			// The key is 1-based, so key 1 maps to point 2000, matching child "1". Each entry sets
			// its point to 1 regardless of its bool.
			Singleton<RedpointProxy>.instance.SetPointInfo(2000 + sct_s.Key-1,1);
		}
	}
	#endregion
}
