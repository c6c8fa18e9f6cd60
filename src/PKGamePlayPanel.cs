using UnityEngine;

/// <summary>
/// The versus match's HUD: the red, blue and neutral health, the two sides' mana and the special
/// gauge with its tip, as its PKGamePlayProxy shows them; tapping the gauge uses it.
/// </summary>
public class PKGamePlayPanel : BaseDialogPanel, IPKGamePlayProxy
{
    public UIProgressBar m_RedHealth;
    public UIProgressBar m_BlueHealth;
    public UIProgressBar m_NeutralHealth;
    public UIProgressBar m_RedMana;
    public UIProgressBar m_BlueMana;
    public UIProgressBar m_Sp;
    public GameObject m_SpTip;

    PKGamePlayProxy m_Proxy;

    protected override void Awake()
    {
        base.Awake();
        m_Proxy = gameObject.AddComponent<PKGamePlayProxy>();
        m_SpTip.SetActive(false);
        UIEventListener.Get(m_Sp.gameObject).onClick = delegate(GameObject go)
        {
            m_Proxy.UseSp();
        };
    }

    public void ShowSpTip(bool show)
    {
        m_SpTip.SetActive(show);
    }

    /// <summary>
    /// The gauge is full at its second level (2).
    /// </summary>
    public void SetSp(float sp)
    {
        m_Sp.value = sp / 2;
    }

    public void SetHeath(int redHealth, int blueHealth, int neutralHealth, int maxHealth)
    {
        m_RedHealth.value = (float)redHealth / maxHealth;
        m_BlueHealth.value = (float)blueHealth / maxHealth;
        m_NeutralHealth.value = (float)neutralHealth / maxHealth;
    }

    public void SetMana(float redMana, float blueMana)
    {
        m_RedMana.value = redMana;
        m_BlueMana.value = blueMana;
    }
}
