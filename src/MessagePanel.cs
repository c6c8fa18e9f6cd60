using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating messages: each line shows for a while and goes; a new line comes in at the bottom and
/// pushes the older ones up. The panel closes when its last line has gone.
/// </summary>
public class MessagePanel : BaseDialogPanel
{
    /// <summary>
    /// The line each message is copied from; it stays hidden itself.
    /// </summary>
    public UILabel m_MessageLabel;
    public float m_ShowTime = 2f;
    public float m_LineSpace = 40f;

    private readonly List<UILabel> m_Lines = new List<UILabel>();

    protected override void Awake()
    {
        base.Awake();
        m_MessageLabel.gameObject.SetActive(false);
    }

    public void AddMessage(string text)
    {
        foreach (UILabel line in m_Lines)
        {
            line.transform.localPosition += new Vector3(0f, m_LineSpace, 0f);
        }
        GameObject go = NGUITools.AddChild(gameObject, m_MessageLabel.gameObject);
        go.transform.localPosition = m_MessageLabel.transform.localPosition;
        go.SetActive(true);
        UILabel label = go.GetComponent<UILabel>();
        label.text = text;
        m_Lines.Add(label);
        StartCoroutine(RemoveLater(label));
    }

    /// <summary>
    /// The line for a finished purchase of count goods.
    /// </summary>
    public void AddSuccessBuyMessage(int count)
    {
        string text = Singleton<StringTableReader>.instance.GetItem("BuySuccess");
        AddMessage(count > 1 ? text + "x" + count : text);
    }

    IEnumerator RemoveLater(UILabel line)
    {
        yield return new WaitForSeconds(m_ShowTime);
        m_Lines.Remove(line);
        Destroy(line.gameObject);
        if (m_Lines.Count == 0)
        {
            Close();
        }
    }
}
