using UnityEngine;

/// <summary>
/// The base of the panels that list goods or items (the stores, the avatar style panel, the bag),
/// so that the proxies' list code (T_UpdateList, T_ShowItem, T_ClickedGoods ...) drives any of
/// them. Each panel overrides the calls of the lists it has: goods rows, the row of filter tabs,
/// the bag's item rows and its quick attribute sheet. A call for a list the panel does not have
/// changes nothing and is logged.
/// </summary>
public class ItemListPanel : BaseDialogPanel
{
    /// <summary>
    /// Lays out count goods rows, from the top when rePos; each row then asks its owner for its
    /// data.
    /// </summary>
    public virtual void ResetGoods(int count, bool rePos)
    {
        Lacks("goods");
    }

    /// <summary>
    /// Shows the data on the goods row of its index, if that row is on show.
    /// </summary>
    public virtual void SetGoods(GoodsItemVO vo)
    {
        Lacks("goods");
    }

    /// <summary>
    /// Marks the goods row of the index selected or not; a selected row that can go in the cart
    /// shows the add-to-cart button.
    /// </summary>
    public virtual void SetSelectGoods(int index, bool select, bool addAble)
    {
        Lacks("goods");
    }

    /// <summary>
    /// Marks the row of the index as worn by the role on show, or not.
    /// </summary>
    public virtual void SetTryOnGoods(int index, bool tryOn)
    {
        Lacks("goods");
    }

    /// <summary>
    /// Lays out count filter tabs of the store's groups.
    /// </summary>
    public virtual void ResetStoreFilterItem(int count, bool rePos)
    {
        Lacks("store filter");
    }

    /// <summary>
    /// Lays out count item rows of the bag.
    /// </summary>
    public virtual void ResetItems(int count, bool rePos)
    {
        Lacks("item");
    }

    /// <summary>
    /// Shows the data (an item row's) on the item row of its index, if that row is on show.
    /// </summary>
    public virtual void SetItem(WrapVo vo)
    {
        Lacks("item");
    }

    /// <summary>
    /// Marks the item row of the index selected or not.
    /// </summary>
    public virtual void SetSelectedItem(int index, bool select)
    {
        Lacks("item");
    }

    /// <summary>
    /// Lays out count filter tabs of the bag's groups.
    /// </summary>
    public virtual void ResetBagFilterItem(int count, bool rePos)
    {
        Lacks("bag filter");
    }

    /// <summary>
    /// The sheet of the outfit's attributes and skills; null on a panel without one.
    /// </summary>
    public virtual ItemQuickAttr QuickAttr()
    {
        Lacks("quick attribute");
        return null;
    }

    void Lacks(string list)
    {
        sdolib.DebugerLog.LogWarning(string.Format("{0} has no {1} list", GetType().Name, list));
    }
}
