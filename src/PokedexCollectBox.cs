/*
 * Shows the collection as two facing pages, each a separate wrapped list built from the same item
 * template. The page buttons do not touch the lists themselves. They ask PokedexCollectProxy to
 * rebuild both pages, and the proxy then calls updateUIPageTag to store the page numbers and
 * refresh the labels and button visibility.
 */
using UnityEngine;
public class PokedexCollectBox : BaseDialogPanel
{

    public GameObject m_collectItem;
    public UIWrapContentEx m_wrapEx_left;
    public UIWrapContentEx m_wrapEx_right;
    public GameObject m_leftPageTag;
    public GameObject m_rightPageTag;
    public GameObject m_leftBtn;
    public GameObject m_rightBtn;
    public GameObject m_not_collect;
    private int m_leftpagecount = 0;
    private int m_rightpagecount = 0;
    private int m_allcount = 0;
    public WrapContentImpl<PokedexCollectItem> m_wrapImpl_left = new WrapContentImpl<PokedexCollectItem>();
    public WrapContentImpl<PokedexCollectItem> m_wrapImpl_right = new WrapContentImpl<PokedexCollectItem>();
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_leftBtn).onClick = onHandleLeftBtn;
        UIEventListener.Get(m_rightBtn).onClick = onHandleRightBtn;
        EventDelegate.Add(GameUtils.GetComponentInChildrenByName<UIButton>("back", this).onClick, onBackbtnHandle);
        m_wrapImpl_left.Init(6, m_collectItem, m_wrapEx_left, null, false);
        m_wrapImpl_right.Init(6, m_collectItem, m_wrapEx_right, null, false);
    }

    void onBackbtnHandle()
    {
        UIManager.instance.DestroyPanel(UIPath.PokedexCollectBox, false, true);
    }

    void onHandleLeftBtn(GameObject obj)
    {
        // Each spread shows pages n and n+1, so going back subtracts 2 from the left page and
        // going forward adds 1 to the right page. Example: spread 3/4 goes back to 1/2, and spread
        // 1/2 goes forward to 3/4.
        Singleton<PokedexCollectProxy>.instance.updateCollectPanel(m_leftpagecount - 2);
    }
    void onHandleRightBtn(GameObject obj)
    {
        Singleton<PokedexCollectProxy>.instance.updateCollectPanel(m_rightpagecount + 1);
    }
    public void onClickDetailBtn()
    {
        // Opens the detail panel asynchronously. The completion callback is empty.
        UIManager.instance.AddPanelStartAsync<PokedexDetailPanel>(UIPath.PokedexDetailPanel, (PokedexDetailPanel btnDetail) =>
        {

        });
    }

    public void updateUIPageTag(int left, int right, int allpage)
    {
        m_leftpagecount = left;
        m_rightpagecount = right;
        m_allcount = allpage;
        UILabel rightTag = m_rightPageTag.transform.FindChild("text").gameObject.GetComponent<UILabel>();
        UILabel leftTag = m_leftPageTag.transform.FindChild("text").gameObject.GetComponent<UILabel>();
        int totalCountPage = 0;
        // The page total is allpage / 4 when allpage is a non-zero multiple of 4. Otherwise it is
        // allpage / 4 + 1, for example 10 items give 3 pages.
        if (allpage > 0 && allpage % 4 == 0)
        {
            totalCountPage = allpage / 4;
        }
        else
        {
            totalCountPage = allpage / 4 + 1;
        }
        leftTag.text = left.ToString() + "/" + totalCountPage.ToString();
        // The right label is clamped to the total. Example: 10 items give 3 pages, so on the 3/4
        // spread the right label reads 3/3. With no items the total is 1.
        if (right > totalCountPage)
        {
            rightTag.text = totalCountPage.ToString() + "/" + totalCountPage.ToString();
        }
        else
        {
            rightTag.text = right.ToString() + "/" + totalCountPage.ToString();
        }
        // The back button is hidden on the first spread. The forward button is hidden once the
        // right page reaches or passes the last page.
        if (m_leftpagecount == 1)
        {
            m_leftBtn.SetActive(false);
        }
        else
        {
            m_leftBtn.SetActive(true);
        }
        if (m_rightpagecount >= totalCountPage)
        {
            m_rightBtn.SetActive(false);
        }
        else
        {
            m_rightBtn.SetActive(true);
        }
    }

}
