using UnityEngine;

/// <summary>
/// The garden's seed list (GardenPanel.m_SeedPanel): a row for each seed the player has or may buy,
/// each showing how many they have against the empty pots; a tap on a row sows that seed in every
/// empty pot. The garden's proxy fills it through m_Srcs.
/// </summary>
public class GardenSeedPanel : MonoBehaviour
{
    public const int PoolCount = 8;

    public UIWrapContentEx m_SrcList;
    public GameObject m_SeedItemPrefab;
    public GameObject m_CloseButton;

    public WrapContentImpl<SeedItem> m_Srcs = new WrapContentImpl<SeedItem>();

    private bool m_Inited;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Makes the list's rows; the garden calls it before it first hides the list.
    /// </summary>
    public void Init()
    {
        if (m_Inited)
        {
            return;
        }
        m_Inited = true;
        m_Srcs.Init(PoolCount, m_SeedItemPrefab, m_SrcList, item => item.sowAll = true);
        if (m_CloseButton != null)
        {
            UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go) { Utility.Hide(gameObject); };
        }
    }
}
