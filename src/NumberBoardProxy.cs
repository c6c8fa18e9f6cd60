using System;
using UnityEngine;

/// <summary>
/// The number keypad that pops up beside a count field. Each key changes the number and hands it
/// to the caller, who answers with SetNumber (the number it accepted, e.g. clamped); the next key
/// builds on that.
/// </summary>
public class NumberBoardProxy : Singleton<NumberBoardProxy>
{
    private string m_Number = string.Empty;
    private int m_Type;
    private Action<string> m_OnChange;
    private Action m_OnEnd;
    private bool m_Open;

    /// <summary>
    /// The number on the board.
    /// </summary>
    public string number
    {
        get { return m_Number; }
    }

    /// <summary>
    /// The keypad the board shows, as BeginNumber was given it (3: whole numbers).
    /// </summary>
    public int type
    {
        get { return m_Type; }
    }

    public bool isOpen
    {
        get { return m_Open; }
    }

    /// <summary>
    /// Opens the board at pos (world position) moved by offset, starting from number. onChange
    /// gets the number after each key; onEnd runs when the board closes.
    /// </summary>
    public void BeginNumber(int type, string number, Vector3 pos, Vector3 offset, Action<string> onChange, Action onEnd = null)
    {
        if (m_Open)
        {
            EndNumber();
        }
        m_Open = true;
        m_Type = type;
        m_Number = number ?? string.Empty;
        m_OnChange = onChange;
        m_OnEnd = onEnd;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.NumberBoardPanel, go =>
        {
            go.transform.position = pos;
            go.transform.localPosition += offset;
        });
    }

    /// <summary>
    /// Puts the number the caller accepted on the board, without calling back.
    /// </summary>
    public void SetNumber(string number)
    {
        m_Number = number ?? string.Empty;
    }

    /// <summary>
    /// A digit key: the digit goes on the end (a lone 0 gives way to it).
    /// </summary>
    public void InputNumber(int digit)
    {
        if (!m_Open || digit < 0 || digit > 9)
        {
            return;
        }
        m_Number = (m_Number == "0" ? string.Empty : m_Number) + digit;
        Changed();
    }

    /// <summary>
    /// The delete key: takes off the last digit.
    /// </summary>
    public void DeleteNumber()
    {
        if (!m_Open || m_Number.Length == 0)
        {
            return;
        }
        m_Number = m_Number.Substring(0, m_Number.Length - 1);
        Changed();
    }

    /// <summary>
    /// The clear key: empties the number.
    /// </summary>
    public void ClearNumber()
    {
        if (!m_Open || m_Number.Length == 0)
        {
            return;
        }
        m_Number = string.Empty;
        Changed();
    }

    /// <summary>
    /// Closes the board.
    /// </summary>
    public void EndNumber()
    {
        if (!m_Open)
        {
            return;
        }
        m_Open = false;
        Action onEnd = m_OnEnd;
        m_OnChange = null;
        m_OnEnd = null;
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.NumberBoardPanel);
        if (onEnd != null)
        {
            onEnd();
        }
    }

    void Changed()
    {
        if (m_OnChange != null)
        {
            m_OnChange(m_Number);
        }
    }
}
