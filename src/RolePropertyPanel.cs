using UnityEngine;

/// <summary>
/// The five attributes of a role's outfit: the sum, over the items it wears, of what each item
/// gives at the rank it starts at, each written on its label and drawn on the radar chart
/// (relative to the largest of the five).
/// </summary>
public class RolePropertyPanel : MonoBehaviour
{
    public const int AttributeCount = 5;

    public UILabel[] attributeLabels = new UILabel[0];
    public UIPolygonProress chartProgress;

    public void SetRole(PlayerPublicInfo role)
    {
        if (role == null)
        {
            return;
        }
        int[] totals = new int[AttributeCount];
        foreach (uint itemId in role.avatarList)
        {
            ItemAttributeReader.TInfo info = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));
            if (info == null || info.attrs.GetLength(0) == 0)
            {
                continue;
            }
            int rank = Mathf.Clamp(info.rank, 1, info.attrs.GetLength(0)) - 1;
            for (int i = 0; i < AttributeCount; ++i)
            {
                totals[i] += info.attrs[rank, i];
            }
        }

        int max = 0;
        for (int i = 0; i < AttributeCount; ++i)
        {
            max = Mathf.Max(max, totals[i]);
            if (i < attributeLabels.Length && attributeLabels[i] != null)
            {
                attributeLabels[i].text = totals[i].ToString();
            }
        }

        if (chartProgress != null)
        {
            float[] progress = new float[AttributeCount];
            for (int i = 0; i < AttributeCount; ++i)
            {
                progress[i] = max > 0 ? (float)totals[i] / max : 0f;
            }
            chartProgress.progresses = progress;
        }
    }
}
