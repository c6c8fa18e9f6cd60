using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tips shown while a widget is held or hovered: one box of each ToolTipType, made from its
/// prefab on first use and kept, placed beside the widget it explains so that it stays on screen.
/// </summary>
public class TooltipsManager : SingletonMonoBehaviour<TooltipsManager>
{
    private readonly Dictionary<ToolTipType, TipsBox> m_Boxes = new Dictionary<ToolTipType, TipsBox>();
    // The box the last Show* call showed; AutoPosition(target, pivot) and tipTran place it.
    private TipsBox m_Current;
    private Transform m_TipTran;

    /// <summary>
    /// The widget the last shown tip belongs to; setting it places the tip beside it.
    /// </summary>
    public Transform tipTran
    {
        get { return m_TipTran; }
        set
        {
            m_TipTran = value;
            if (m_Current != null && value != null)
            {
                AutoPosition(m_Current, value, value, UIWidget.Pivot.Center);
            }
        }
    }

    /// <summary>
    /// The box of the type, made hidden on first use.
    /// </summary>
    public TipsBox GetOrCreate(ToolTipType type)
    {
        TipsBox box;
        if (m_Boxes.TryGetValue(type, out box) && box != null)
        {
            return box;
        }
        GameObject go = NGUITools.AddChild(gameObject, Singleton<ResourceManager>.instance.LoadForFile(PrefabPath(type)));
        if (go == null)
        {
            return null;
        }
        go.name = type.ToString();
        Type boxType = BoxType(type);
        box = (boxType != null ? go.GetComponent(boxType) : go.GetComponent<TipsBox>()) as TipsBox;
        if (box == null)
        {
            Destroy(go);
            return null;
        }
        go.SetActive(false);
        m_Boxes[type] = box;
        return box;
    }

    /// <summary>
    /// A text tip beside the widget under the pointer.
    /// </summary>
    public void Show(string text)
    {
        TipsBox box = GetOrCreate(ToolTipType.Text);
        if (box == null)
        {
            return;
        }
        box.Show(text);
        m_Current = box;
        if (UICamera.hoveredObject != null)
        {
            AutoPosition(box, UICamera.hoveredObject.transform, UICamera.hoveredObject.transform, UIWidget.Pivot.Center);
        }
    }

    /// <summary>
    /// A skill's name and what it does, beside the widget under the pointer.
    /// </summary>
    public void Show(GameSkillReader.TInfo skill)
    {
        ShowSkill2(skill);
        if (m_Current != null && UICamera.hoveredObject != null)
        {
            AutoPosition(m_Current, UICamera.hoveredObject.transform, UICamera.hoveredObject.transform, UIWidget.Pivot.Center);
        }
    }

    /// <summary>
    /// A skill's name and what it does; the caller places it (tipTran, AutoPosition).
    /// </summary>
    public void ShowSkill2(GameSkillReader.TInfo skill)
    {
        SimpleTipsBox box = GetOrCreate(ToolTipType.Skill) as SimpleTipsBox;
        if (box == null || skill == null)
        {
            return;
        }
        box.SetItem(skill.name, skill.desc);
        box.Show();
        m_Current = box;
    }

    /// <summary>
    /// What one of the role's assets (currencies, points) is, beside the widget showing it.
    /// </summary>
    public void ShowRoleAsset(GameObject target, SDO.AssetType type)
    {
        SimpleTipsBox box = GetOrCreate(ToolTipType.CommonSimple) as SimpleTipsBox;
        if (box == null)
        {
            return;
        }
        int id = (int)type;
        box.SetItem(Singleton<StringTableReader>.instance.GetItem("asset_name_" + id), Singleton<StringTableReader>.instance.GetItem("asset_desc_" + id));
        box.Show();
        m_Current = box;
        if (target != null)
        {
            AutoPosition(box, target.transform, target.transform, UIWidget.Pivot.Center);
        }
    }

    /// <summary>
    /// Places the last shown tip beside the target.
    /// </summary>
    public void AutoPosition(Transform target, UIWidget.Pivot pivot)
    {
        if (m_Current != null)
        {
            AutoPosition(m_Current, target, target, pivot);
        }
    }

    /// <summary>
    /// Places the box beside the target: on the side the pivot names (Left: the box's left edge
    /// on the target's right, going right; Right: the other way), or for Center on the side with
    /// more room. A box that does not fit goes to the far side of candidateTarget instead. Top
    /// pivots line up the tops, others the middles. Returns the pivot used, to place a next box
    /// against this one the same way.
    /// </summary>
    public UIWidget.Pivot AutoPosition(TipsBox box, Transform target, Transform candidateTarget, UIWidget.Pivot pivot)
    {
        if (box == null || target == null)
        {
            return pivot;
        }
        Transform space = box.transform.parent != null ? box.transform.parent : transform;
        Bounds t = Measure(space, target);
        Bounds c = candidateTarget != null ? Measure(space, candidateTarget) : t;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(box.transform, box.background != null ? box.background.transform : box.transform);
        float halfWidth = UIManager.HighResolutionWidth * 0.5f;
        float halfHeight = UIManager.HighResolutionHeight * 0.5f;

        bool right;
        if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.BottomLeft)
        {
            right = true;
        }
        else if (pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.TopRight || pivot == UIWidget.Pivot.BottomRight)
        {
            right = false;
        }
        else
        {
            right = t.center.x <= 0f;
        }
        float x = right ? t.max.x - b.min.x : t.min.x - b.max.x;
        if (right ? x + b.max.x > halfWidth : x + b.min.x < -halfWidth)
        {
            right = !right;
            x = right ? c.max.x - b.min.x : c.min.x - b.max.x;
        }
        bool top = pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight;
        float y = top ? t.max.y - b.max.y : t.center.y - b.center.y;
        y = Mathf.Max(Mathf.Min(y, halfHeight - b.max.y), -halfHeight - b.min.y);
        box.transform.localPosition = new Vector3(x, y, box.transform.localPosition.z);
        if (right)
        {
            return top ? UIWidget.Pivot.TopLeft : UIWidget.Pivot.Left;
        }
        return top ? UIWidget.Pivot.TopRight : UIWidget.Pivot.Right;
    }

    /// <summary>
    /// Hides every tip.
    /// </summary>
    public void Hide()
    {
        foreach (TipsBox box in m_Boxes.Values)
        {
            if (box != null)
            {
                box.Hide();
            }
        }
        m_Current = null;
    }

    public void Hide(ToolTipType type)
    {
        TipsBox box;
        if (m_Boxes.TryGetValue(type, out box) && box != null)
        {
            box.Hide();
            if (m_Current == box)
            {
                m_Current = null;
            }
        }
    }

    static string PrefabPath(ToolTipType type)
    {
        switch (type)
        {
            case ToolTipType.Text:
                return UIPath.TextTooltip;
            case ToolTipType.CommonSimple:
                return UIPath.ToolTipPanel;
            case ToolTipType.Item:
            case ToolTipType.Item2:
                return UIPath.ItemTipsBox;
            case ToolTipType.AvatarView:
                return UIPath.AvatarViewTip;
            case ToolTipType.TitleItem:
            case ToolTipType.TitleItem2:
                return "UI/ToolTips/TitleTipsBox";
            case ToolTipType.Skill:
                return UIPath.GameSkillTooltip;
            default:
                return "UI/ToolTips/NpcPropertyBox";
        }
    }

    // The box class the prefab carries; null: whichever TipsBox it carries.
    static Type BoxType(ToolTipType type)
    {
        switch (type)
        {
            case ToolTipType.Text:
                return typeof(TextTooltip);
            case ToolTipType.CommonSimple:
            case ToolTipType.Skill:
                return typeof(SimpleTipsBox);
            default:
                return null;
        }
    }

    // The target's widgets in space; a target without widgets is a point at its position.
    static Bounds Measure(Transform space, Transform target)
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(space, target);
        if (bounds.size == Vector3.zero)
        {
            bounds = new Bounds(space.InverseTransformPoint(target.position), Vector3.zero);
        }
        return bounds;
    }
}
