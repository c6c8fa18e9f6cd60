using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item effects (ItemBuffer) still on a role, as a row of icons: a copy of itemPrefab under
/// grid for each, its sprite "buff_&lt;type&gt;". An icon's tooltip (held or hovered) tells what
/// the effect is and the time it has left, placed at tipParent.
/// </summary>
public class MyItemBufferList : MonoBehaviour
{
    public UIGrid grid;
    public GameObject itemPrefab;

    /// <summary>
    /// Where the tip of a held icon is shown.
    /// </summary>
    public Transform tipParent;

    long m_RoleId;
    readonly List<GameObject> m_Items = new List<GameObject>();

    /// <summary>
    /// The role whose effects are shown; setting it shows them.
    /// </summary>
    public long RoleId
    {
        get { return m_RoleId; }
        set
        {
            m_RoleId = value;
            Refresh();
        }
    }

    /// <summary>
    /// Shows the role's effects that are still on.
    /// </summary>
    public void Refresh()
    {
        List<ItemBuffer> buffers = new List<ItemBuffer>();
        PlayerPublicInfo info = RoleManager.instance.GetRoleInfoInCache(m_RoleId);
        if (info != null && info.BufferList != null)
        {
            foreach (ItemBuffer buffer in info.BufferList)
            {
                if (PlayerPublicInfo.BufferEnable(buffer))
                {
                    buffers.Add(buffer);
                }
            }
        }

        GameObject parent = grid != null ? grid.gameObject : gameObject;
        while (m_Items.Count < buffers.Count && itemPrefab != null)
        {
            GameObject go = NGUITools.AddChild(parent, itemPrefab);
            UIEventListener.Get(go).onTooltip = OnItemTooltip;
            m_Items.Add(go);
        }
        for (int i = 0; i < m_Items.Count; i++)
        {
            GameObject go = m_Items[i];
            if (i < buffers.Count)
            {
                go.SetActive(true);
                go.name = ((int)buffers[i].bufferType).ToString();
                UserData.Get(go).obj = buffers[i];
                UISprite icon = go.GetComponent<UISprite>();
                if (icon != null)
                {
                    icon.spriteName = "buff_" + (int)buffers[i].bufferType;
                }
            }
            else
            {
                go.SetActive(false);
                UserData.Get(go).obj = null;
            }
        }
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    void OnItemTooltip(GameObject go, bool show)
    {
        if (!show)
        {
            SingletonMonoBehaviour<TooltipsManager>.instance.Hide();
            return;
        }
        ItemBuffer buffer = UserData.Get(go).obj as ItemBuffer;
        if (buffer == null)
        {
            return;
        }
        int left = buffer.nEndTime - Singleton<TimeManager>.instance.GetServerSeconds();
        string text = Singleton<StringTableReader>.instance.GetItem("buff_desc_" + (int)buffer.bufferType, DateTimeUtils.TimeFormat3(left > 0 ? left : 0));
        SingletonMonoBehaviour<TooltipsManager>.instance.Show(text);
        if (tipParent != null)
        {
            SingletonMonoBehaviour<TooltipsManager>.instance.tipTran = tipParent;
        }
    }
}
