using System;
using UnityEngine;

/// <summary>
/// The world map's screen panel: shows the entry buttons WorldMapManager has on, each a child of
/// m_MenuRoot named after its MenuType, with a "tips" label and an "effect" object.
/// </summary>
public class WorldMapPanel : BaseDialogPanel
{
    public GameObject m_MenuRoot;
    public AddHandPanel m_AddHand;

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateAllMenus();
    }

    public void UpdateAllMenus()
    {
        foreach (WorldMapManager.MenuType type in Enum.GetValues(typeof(WorldMapManager.MenuType)))
        {
            UpdateMenu(type);
        }
    }

    /// <summary>
    /// Shows or hides the entry's button as WorldMapManager has it, with its tip and effect.
    /// </summary>
    public void UpdateMenu(WorldMapManager.MenuType type)
    {
        Transform btn = m_MenuRoot.transform.Find(type.ToString());
        if (btn == null)
        {
            return;
        }
        WorldMapManager manager = SingletonMonoBehaviour<WorldMapManager>.instance;
        btn.gameObject.SetActive(manager.HasMenu(type));
        WorldMapManager.BtnMessage message = manager.GetMenuMessage(type);
        Transform tips = btn.Find("tips");
        if (tips != null)
        {
            UILabel label = tips.GetComponent<UILabel>();
            if (label != null)
            {
                label.text = message.tips;
            }
            tips.gameObject.SetActive(!string.IsNullOrEmpty(message.tips));
        }
        Transform effect = btn.Find("effect");
        if (effect != null)
        {
            effect.gameObject.SetActive(message.effectIndex > 0);
        }
    }

    /// <summary>
    /// The screen position and size of the widget at that path under the panel (a guide points at
    /// it); false when the panel has no such widget.
    /// </summary>
    public bool GetWidgetScreenPos(string path, ref Vector3 pos, ref Vector2 size)
    {
        Transform widget = transform.Find(path);
        if (widget == null)
        {
            return false;
        }
        return GetWidgetScreenPos(widget, ref pos, ref size);
    }
}
