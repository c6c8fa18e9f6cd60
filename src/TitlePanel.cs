using System.Collections;
using UnityEngine;

/// <summary>
/// The titles the role holds: one row (a copy of m_ItemPrefab under m_Grid) for each title item in
/// the bag (an item with a TitleReader row), with the title's name and a button that wears it
/// (ItemProxy.Req_UpdateTitlex).
/// </summary>
public class TitlePanel : BaseDialogPanel
{
    public UIGrid m_Grid;
    public GameObject m_ItemPrefab;
    public GameObject m_CloseButton;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go) { Close(); };
    }

    IEnumerator Start()
    {
        if (Singleton<ItemProxy>.instance.TransferItems.Count == 0)
        {
            yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ItemProxy>.instance.Req_GetItemList());
        }
        foreach (SDO.ItemUnit unit in Singleton<ItemProxy>.instance.TransferItems.Values)
        {
            TitleReader.TInfo title = Singleton<TitleReader>.instance.GetItem((uint)unit.nItemID);
            if (title == null)
            {
                continue;
            }
            GameObject row = NGUITools.AddChild(m_Grid.gameObject, m_ItemPrefab);
            row.name = title.itemId.ToString();
            ItemData item = Singleton<ItemReader>.instance.GetItem(title.itemId);
            GameUtils.GetComponentInChildrenByName<UILabel>(row, "name").text = item != null ? StoreProxy.GetItemName(item) : string.Empty;
            UIEventListener.Get(GameUtils.FindGameObjectInChildrenByName(row, "wear")).onClick = delegate(GameObject go)
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ItemProxy>.instance.Req_UpdateTitlex(title.itemId));
            };
        }
        m_Grid.Reposition();
    }
}
