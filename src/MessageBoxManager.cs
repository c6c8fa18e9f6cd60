using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's pop-ups. ShowMessage floats a short line that goes by itself; the boxes that ask the
/// player something (messages with buttons, confirms, inputs, timed boxes) wait in line and show
/// one at a time: the box closes, its answer goes to the caller's callback, and on the next frame
/// the next box in line opens.
/// </summary>
public class MessageBoxManager : Singleton<MessageBoxManager>
{
    /// <summary>
    /// The answer a box gives: its OK (confirm, yes) button, or its cancel (no) button, close
    /// button or running out of time.
    /// </summary>
    public enum Result
    {
        OK,
        Ok = OK,
        ok = OK,
        eOK = OK,
        YES = OK,
        Yes = OK,
        Confirm = OK,
        Cancel,
        No = Cancel,
    }

    /// <summary>
    /// The buttons of a box, left to right.
    /// </summary>
    public enum Style
    {
        OK,
        OKAndCancle,
        CancleAndOK,
    }

    /// <summary>
    /// The pictures the image viewer browses, and the one it opens on.
    /// </summary>
    public class ImageData
    {
        public List<string> imageIds = new List<string>();
        public List<string> imageUrls = new List<string>();
        public string currentImageUrl;
    }

    // A box waiting for its turn: the panel it opens and how it fills that panel.
    class Box
    {
        public string path;
        public Action<GameObject, Box> fill;
    }

    readonly Queue<Box> m_Boxes = new Queue<Box>();
    Box m_Current;
    // An answered box's panel is closing; the next box opens on the next frame.
    bool m_Closing;

    /// <summary>
    /// A short line that floats up and goes by itself; it does not wait for the boxes.
    /// </summary>
    public void ShowMessage(string text)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.MessagePanel, go =>
        {
            go.GetComponent<MessagePanel>().AddMessage(text);
        });
    }

    /// <summary>
    /// ShowMessage with the string table's text for the key.
    /// </summary>
    public void ShowStringTableMessage(string key)
    {
        ShowMessage(Singleton<StringTableReader>.instance.GetItem(key));
    }

    /// <summary>
    /// A box with OK only, or with OK and cancel when the caller waits for the answer.
    /// </summary>
    public void ShowMessageBox(string text, Action<Result> callback = null)
    {
        ShowMessageBox(string.Empty, text, UIPath.MessageBox, callback, callback == null ? Style.OK : Style.OKAndCancle);
    }

    /// <summary>
    /// A box opened from the given panel path (UIPath.MessageBox or UIPath.MessageBoxBig). With a
    /// timeout in seconds it answers Cancel when the time runs out; hasClose shows its close
    /// button, which answers Cancel; null button texts keep the string table's OK and cancel.
    /// </summary>
    public void ShowMessageBox(string title, string text, string path, Action<Result> callback, Style style = Style.OK, uint timeout = 0, bool hasClose = false, string okText = null, string cancelText = null)
    {
        ShowBox(title, text, path, callback, style, timeout, hasClose, okText, cancelText, false);
    }

    /// <summary>
    /// A question with OK and cancel.
    /// </summary>
    public void ShowConfirmBox(string text, Action<Result> callback, bool hasClose = false)
    {
        ShowMessageBox(string.Empty, text, UIPath.MessageBox, callback, Style.OKAndCancle, 0, hasClose);
    }

    /// <summary>
    /// A question whose OK and cancel buttons carry the given texts.
    /// </summary>
    public void ShowConfirmBox(string text, Action<Result> callback, string okText, string cancelText)
    {
        ShowMessageBox(string.Empty, text, UIPath.MessageBox, callback, Style.OKAndCancle, 0, false, okText, cancelText);
    }

    /// <summary>
    /// A confirm about paying money: the box shows its money icon.
    /// </summary>
    public void ShowMoneyConfirmBox(string text, Action<Result> callback)
    {
        ShowBox(string.Empty, text, UIPath.MessageBox, callback, Style.OKAndCancle, 0, false, null, null, true);
    }

    /// <summary>
    /// A question that answers Cancel by itself after the given seconds (invitations).
    /// </summary>
    public void ShowTimeOutComfirmBox(string text, int seconds, Action<Result> callback, Style style = Style.CancleAndOK)
    {
        ShowMessageBox(string.Empty, text, UIPath.MessageBox, callback, style, (uint)Mathf.Max(seconds, 0));
    }

    /// <summary>
    /// A question on the timed box, whose bar runs down over the given seconds; it answers Cancel
    /// when the time is out.
    /// </summary>
    public void ShowTimeMessageBox(string text, Action<Result> callback, Style style, int seconds)
    {
        ShowMessageBox(string.Empty, text, UIPath.TimeMessageBoxPanel, callback, style, (uint)Mathf.Max(seconds, 0));
    }

    /// <summary>
    /// Takes the open box away unanswered, and drops the boxes waiting for their turn.
    /// </summary>
    public void CloseMessageBox()
    {
        m_Boxes.Clear();
        Box box = m_Current;
        m_Current = null;
        if (box != null)
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(box.path);
        }
    }

    /// <summary>
    /// A text input showing text to edit, of at most limit characters (0 for no limit); OK gives
    /// the callback what was typed.
    /// </summary>
    public void ShowTextInputBox(string title, string text, int limit, Action<string> callback)
    {
        ShowInputBox(title, text, string.Empty, limit, null, false, callback);
    }

    /// <summary>
    /// A number input: digits only, no leading zero.
    /// </summary>
    public void ShowNumberInputBox(string title, string text, int limit, Action<string> callback)
    {
        ShowInputBox(title, text, string.Empty, limit, ValidateNumber, false, callback);
    }

    /// <summary>
    /// An empty number input with a prompt where the number goes.
    /// </summary>
    public void ShowNumberInputBox(string title, string prompt, Action<string> callback)
    {
        ShowInputBox(title, string.Empty, prompt, 0, ValidateNumber, false, callback);
    }

    /// <summary>
    /// A digit input that keeps leading zeros (QQ and phone numbers).
    /// </summary>
    public void ShowNumberInputBoxZero(string title, string text, int limit, Action<string> callback)
    {
        ShowInputBox(title, text, string.Empty, limit, ValidateDigit, false, callback);
    }

    /// <summary>
    /// An empty input that hides what is typed, with a prompt where it goes.
    /// </summary>
    public void ShowPasswordInputBox(string title, string prompt, Action<string> callback)
    {
        ShowInputBox(title, string.Empty, prompt, 0, null, true, callback);
    }

    /// <summary>
    /// Counts down the seconds on screen: onTick gets the seconds left at each whole second
    /// (seconds ... 1), then the panel closes and onFinish runs. It does not wait for the boxes.
    /// </summary>
    public void ShowCountDown(int seconds, Action onFinish, Action<int> onTick = null)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.CountDownPanel, go =>
        {
            go.GetComponent<CountDownPanel>().StartCountDown(seconds, onFinish, onTick);
        });
    }

    /// <summary>
    /// Opens the image viewer on the data's current picture.
    /// </summary>
    public void ShowImage(ImageData data)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.SeeBigImagePanel, go =>
        {
            go.GetComponent<SeeBigImagePanel>().SetImages(data);
        });
    }

    void ShowBox(string title, string text, string path, Action<Result> callback, Style style, uint timeout, bool hasClose, string okText, string cancelText, bool money)
    {
        Enqueue(path, (go, box) =>
        {
            MessageBoxPanel panel = go.GetComponent<MessageBoxPanel>();
            panel.SetText(title, text);
            panel.SetButtons(style, okText ?? Singleton<StringTableReader>.instance.GetItem("OK"), cancelText ?? Singleton<StringTableReader>.instance.GetItem("Cancle"), hasClose);
            panel.SetTimeout(timeout);
            panel.SetMoneyIcon(money);
            panel.SetCallback(result => Answer(box, () => Call(callback, result)), () => Answer(box, null));
        });
    }

    void ShowInputBox(string title, string text, string prompt, int limit, UIInput.OnValidate validate, bool password, Action<string> callback)
    {
        Enqueue(UIPath.TextInputBoxPanel, (go, box) =>
        {
            TextInputBoxPanel panel = go.GetComponent<TextInputBoxPanel>();
            panel.SetInput(title, text, prompt, limit, validate, password);
            panel.SetCallback(value =>
            {
                Answer(box, () =>
                {
                    if (callback != null)
                    {
                        callback(value);
                    }
                });
                return true;
            }, () => Answer(box, null));
        });
    }

    static char ValidateDigit(string text, int charIndex, char addedChar)
    {
        return addedChar >= '0' && addedChar <= '9' ? addedChar : (char)0;
    }

    static char ValidateNumber(string text, int charIndex, char addedChar)
    {
        if (addedChar == '0' && charIndex == 0)
        {
            return (char)0;
        }
        return ValidateDigit(text, charIndex, addedChar);
    }

    static void Call(Action<Result> callback, Result result)
    {
        if (callback != null)
        {
            callback(result);
        }
    }

    void Enqueue(string path, Action<GameObject, Box> fill)
    {
        Box box = new Box();
        box.path = path;
        box.fill = fill;
        m_Boxes.Enqueue(box);
        ShowNext();
    }

    void ShowNext()
    {
        if (m_Current != null || m_Closing || m_Boxes.Count == 0)
        {
            return;
        }
        Box box = m_Boxes.Dequeue();
        m_Current = box;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(box.path, go =>
        {
            if (m_Current == box)
            {
                box.fill(go, box);
            }
        });
    }

    // The box's panel has closed, answered (answer runs) or not (null); the next box follows.
    void Answer(Box box, Action answer)
    {
        if (m_Current != box)
        {
            return;
        }
        m_Current = null;
        m_Closing = true;
        try
        {
            if (answer != null)
            {
                answer();
            }
        }
        finally
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(ShowNextLater());
        }
    }

    IEnumerator ShowNextLater()
    {
        yield return null;
        m_Closing = false;
        ShowNext();
    }
}
