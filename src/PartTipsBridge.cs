using System;
using UnityEngine;

/// <summary>
/// Shows what a body part of the outfit is (its ItemDropPartReader row) while its widget is held or
/// hovered; the part id is the object's UserData.obj.
/// </summary>
public class PartTipsBridge : MonoBehaviour
{
    public static Action<Transform, uint, bool> Action_ItemPartTips;

    void OnTooltip(bool show)
    {
        UserData data = GetComponent<UserData>();
        if (data == null || data.obj == null || Action_ItemPartTips == null)
        {
            return;
        }
        Action_ItemPartTips(transform, Convert.ToUInt32(data.obj), show);
    }
}
