/*
 * A tab bar of six buttons, btn0 to btn5, maps to AchievementType values 0 to 5, above a wrapped
 * list built from 16 AchievementItem cells. Clicking a tab highlights it with sprite "btn_s" and
 * an x scale of 1.2. The click restores the previous tab's sprite and scale, remembers the new tab
 * in m_lastBtn and raises Action_achievement. setSelectItem applies the same highlight from code.
 */
using System;
using UnityEngine;

public class AchievementListPanel : BaseDialogPanel
{
    public WrapContentImpl<AchievementItem> m_wrapImpl = new WrapContentImpl<AchievementItem>();
    public GameObject m_Btn;
    public GameObject m_achievemItem;
    public UIWrapContentEx m_wrapEx_achieve;

    public static Action<AchievementType> Action_achievement;

    private GameObject m_lastBtn;

    private bool isOpen;

    private void Start()
    {
        initBtn();
        m_wrapImpl.Init(16 ,m_achievemItem ,m_wrapEx_achieve , null ,false);
    }

    private void initBtn()
    {
        for (int i = 0; i < 6; i++)
        {
            // type and go are copied into locals inside the loop, so each click handler keeps its
            // own tab. Capturing i directly would give every handler the value i has after the
            // loop, which is 6.
            AchievementType type = (AchievementType)i;
            GameObject go = m_Btn.transform.FindChild("btn" + i).gameObject;
            UIEventListener.Get(go).onClick = (obj) =>
                {
                    // Clicking the tab that is already selected does nothing, so the callback is
                    // not raised again.
                    if (m_lastBtn == go) { return; }
                    if (m_lastBtn)
                    {
                        UISprite lastsprite = m_lastBtn.GetComponent<UISprite>();
                        lastsprite.spriteName = "btn";
                    }
                    UISprite sprite = go.GetComponent<UISprite>();
                    sprite.spriteName = "btn_s";

                    go.transform.localScale = new Vector3(1.2f, 1f, 1f);

                    // The tab selected before, by setSelectItem or by click, gets its scale reset.
                    if (m_lastBtn)
                    {
                        m_lastBtn.transform.localScale = new Vector3(1f, 1f, 1f);
                        isOpen = false;
                    }

                    m_lastBtn = go;

                    Action_achievement(type);
                };
        }
    }

    /// <summary>
    /// Selects a tab from code without raising Action_achievement; the next click restores this
    /// tab's scale.
    /// </summary>
    public void setSelectItem(AchievementType type)
    {
        isOpen = true;
        // Only the given tab is changed here, and m_lastBtn is overwritten with it.
        GameObject go = m_Btn.transform.FindChild("btn" + (int)type).gameObject;
        UISprite sprite = go.GetComponent<UISprite>();
        sprite.spriteName = "btn_s";
        go.transform.localScale = new Vector3(1.2f, 1f, 1f);
        m_lastBtn = go;
    }
}
