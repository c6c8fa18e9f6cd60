using System;
using UnityEngine;

/// <summary>
/// One flowerpot of the garden (its place in GardenPanel.m_Pots is its pot id). It shows the plant
/// and what it needs (water, ripe, treasure); a pot not yet bought shows the offer to buy it (the
/// next one) or a lock. A tap reports the pot and where it is (Action_ClickPot).
/// </summary>
public class PotItem : MonoBehaviour
{
    public static Action<uint, Vector3> Action_ClickPot;

    public enum State
    {
        /// <summary>
        /// The player has the pot.
        /// </summary>
        Owned,
        /// <summary>
        /// The next pot to buy.
        /// </summary>
        ToBuy,
        Locked,
    }

    public uint id;

    public UISprite m_Pot;
    public UISprite m_Flower;
    public GameObject m_WaterTip;
    public GameObject m_RipeTip;
    public GameObject m_Treasure;
    public GameObject m_AddTip;
    public GameObject m_Lock;

    /// <summary>
    /// Shown a moment while the pot is watered or sown.
    /// </summary>
    public GameObject m_WaterEffect;
    public GameObject m_SeedEffect;

    /// <summary>
    /// The harvested fruit, shown rising from the pot.
    /// </summary>
    public UITexture m_Fruit;

    public float effectTime = 1.5f;

    private State m_State = State.Owned;
    private PotItemVo m_Vo;

    public State state
    {
        get { return m_State; }
    }

    public PotItemVo vo
    {
        get { return m_Vo; }
    }

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            if (Action_ClickPot != null)
            {
                Action_ClickPot(id, transform.position);
            }
        };
        Utility.Hide(m_WaterEffect);
        Utility.Hide(m_SeedEffect);
        if (m_Fruit != null)
        {
            Utility.Hide(m_Fruit.gameObject);
        }
    }

    public void SetState(State state)
    {
        m_State = state;
        m_AddTip.SetActive(state == State.ToBuy);
        m_Lock.SetActive(state == State.Locked);
        if (state != State.Owned)
        {
            SetItem(null);
        }
    }

    /// <summary>
    /// Shows the pot's plant; null for an empty pot.
    /// </summary>
    public void SetItem(PotItemVo vo)
    {
        m_Vo = vo;
        bool planted = vo != null && vo.planted;
        if (vo != null && !string.IsNullOrEmpty(vo.pot))
        {
            m_Pot.spriteName = vo.pot;
        }
        m_Flower.gameObject.SetActive(planted);
        if (planted)
        {
            m_Flower.spriteName = vo.spritename;
        }
        m_WaterTip.SetActive(planted && vo.towater);
        m_RipeTip.SetActive(planted && vo.ripe && vo.watering <= 0);
        m_Treasure.SetActive(planted && vo.treasure);
    }

    /// <summary>
    /// Shows the seed just sown (its first stage) with the sowing effect.
    /// </summary>
    public void ShowSeed(uint seedId)
    {
        PotItemVo vo = new PotItemVo();
        vo.pot = m_Vo != null ? m_Vo.pot : string.Empty;
        vo.planted = true;
        vo.spritename = string.Format("{0}_{1}", seedId, 1);
        SetItem(vo);
        Flash(m_SeedEffect);
    }

    public void ShowWater()
    {
        Flash(m_WaterEffect);
        m_WaterTip.SetActive(false);
    }

    /// <summary>
    /// The fruit rises from the pot, which is then empty.
    /// </summary>
    public void ShowReap(string fruitIcon)
    {
        PotItemVo vo = new PotItemVo();
        vo.pot = m_Vo != null ? m_Vo.pot : string.Empty;
        SetItem(vo);
        if (m_Fruit == null)
        {
            return;
        }
        UISetUITexturePath.Get(m_Fruit.gameObject).SetPath(fruitIcon);
        Vector3 start = m_Fruit.transform.localPosition;
        TweenPosition.Begin(m_Fruit.gameObject, effectTime, start + new Vector3(0f, 100f, 0f));
        Flash(m_Fruit.gameObject);
        StartCoroutine(ResetPosition(m_Fruit.transform, start));
    }

    void Flash(GameObject effect)
    {
        if (effect == null)
        {
            return;
        }
        effect.SetActive(true);
        StartCoroutine(HideLater(effect));
    }

    System.Collections.IEnumerator HideLater(GameObject effect)
    {
        yield return new WaitForSeconds(effectTime);
        if (effect != null)
        {
            effect.SetActive(false);
        }
    }

    System.Collections.IEnumerator ResetPosition(Transform t, Vector3 position)
    {
        yield return new WaitForSeconds(effectTime);
        if (t != null)
        {
            t.localPosition = position;
        }
    }
}
