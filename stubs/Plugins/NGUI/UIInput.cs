// Stand-in for the NGUI package: UIInput, a text field. It keeps its value (validated by
// onValidate and cut to characterLimit), shows it on its label and runs onChange with
// UIInput.current set when the value changes.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    /// <summary>The input whose onChange list is running.</summary>
    public static UIInput current;

    /// <summary>The label showing the value.</summary>
    public UILabel label;

    /// <summary>Most characters the value may hold; 0 for no limit.</summary>
    public int characterLimit = 0;

    /// <summary>Checks each character: returns it (or a replacement), or 0 to drop it.</summary>
    public OnValidate onValidate;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            string v = Validate(value);
            if (mValue == v) return;
            mValue = v;
            if (label != null) label.text = v;
            if (EventDelegate.IsValid(onChange))
            {
                UIInput before = current;
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = before; }
            }
        }
    }

    /// <summary>The text passed through onValidate character by character and cut to characterLimit.</summary>
    public string Validate(string val)
    {
        if (string.IsNullOrEmpty(val)) return "";
        StringBuilder sb = new StringBuilder(val.Length);
        foreach (char ch in val)
        {
            char c = ch;
            if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
            if (c != 0) sb.Append(c);
        }
        if (characterLimit > 0 && sb.Length > characterLimit) sb.Length = characterLimit;
        return sb.ToString();
    }
}
