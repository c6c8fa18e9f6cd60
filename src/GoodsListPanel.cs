/// <summary>
/// A store panel: its goods rows are a wrap list of GoodsItem, which the store proxies fill and
/// mark selected or tried on.
/// </summary>
public class GoodsListPanel : ItemListPanel
{
    public WrapContentImpl<GoodsItem> m_Goods = new WrapContentImpl<GoodsItem>();

    public override void ResetGoods(int count, bool rePos)
    {
        m_Goods.ResetContent(count, rePos);
    }

    public override void SetGoods(GoodsItemVO vo)
    {
        m_Goods.SetItem(vo.index, vo);
    }

    public override void SetSelectGoods(int index, bool select, bool addAble)
    {
        GoodsItem item = m_Goods.GetItem(index);
        if (item != null)
        {
            item.SetSelect(select, addAble);
        }
    }

    public override void SetTryOnGoods(int index, bool tryOn)
    {
        GoodsItem item = m_Goods.GetItem(index);
        if (item != null)
        {
            item.SetTryOn(tryOn);
        }
    }
}
