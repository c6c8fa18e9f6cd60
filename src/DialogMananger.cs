using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The story dialogs of the beginner's way, by id: CreateDialog sets one up with what its OK and
/// cancel answers do, Play shows it on the dialog panel (its text is the string "dialog_" + id),
/// DestroyDialog takes it away. One dialog shows at a time; an answer ends the dialog on show
/// unless the answer has already shown another.
/// </summary>
public class DialogMananger : SingletonMonoBehaviour<DialogMananger>
{
    class Dialog
    {
        public int id;
        public Action onOk;
        public Action onCancel;
        public bool showMask;
        public bool cancelable;
        public Action onEnd;
    }

    private readonly Dictionary<int, Dialog> m_Dialogs = new Dictionary<int, Dialog>();
    private int m_Showing = -1;

    /// <summary>
    /// Sets up the dialog: what OK does, what cancel does (without it, cancel only ends the
    /// dialog), whether the screen behind is masked and whether it can be cancelled at all.
    /// </summary>
    public void CreateDialog(int id, Action onOk, Action onCancel = null, bool showMask = true, bool cancelable = true)
    {
        Dialog dialog = new Dialog();
        dialog.id = id;
        dialog.onOk = onOk;
        dialog.onCancel = onCancel;
        dialog.showMask = showMask;
        dialog.cancelable = cancelable;
        m_Dialogs[id] = dialog;
    }

    /// <summary>
    /// Shows the dialog set up under the id, in place of any on show; onEnd is told when it ends.
    /// </summary>
    public void Play(int id, Action onEnd = null)
    {
        Dialog dialog;
        if (!m_Dialogs.TryGetValue(id, out dialog))
        {
            sdolib.DebugerLog.LogWarning("Dialog not created: " + id);
            return;
        }
        dialog.onEnd = onEnd;
        m_Showing = id;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.DialogPanelName, go =>
        {
            if (m_Showing == id)
            {
                Fill(go, dialog);
            }
        });
    }

    /// <summary>
    /// Forgets the dialog, and takes it away when it is on show.
    /// </summary>
    public void DestroyDialog(int id)
    {
        Dialog dialog;
        m_Dialogs.TryGetValue(id, out dialog);
        m_Dialogs.Remove(id);
        if (m_Showing == id)
        {
            End(dialog);
        }
    }

    void Fill(GameObject panel, Dialog dialog)
    {
        panel.FindGameObjectInChildrenByName("content").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("dialog_" + dialog.id);
        panel.FindGameObjectInChildrenByName("mask").SetActive(dialog.showMask);

        GameObject ok = panel.FindGameObjectInChildrenByName("ok");
        UIEventListener.Get(ok).onClick = go => Answer(dialog, dialog.onOk);

        GameObject cancel = panel.FindGameObjectInChildrenByName("cancel");
        cancel.SetActive(dialog.cancelable);
        UIEventListener.Get(cancel).onClick = go => Answer(dialog, dialog.onCancel);
    }

    void Answer(Dialog dialog, Action answer)
    {
        if (m_Showing != dialog.id)
        {
            return;
        }
        if (answer != null)
        {
            answer();
        }
        if (m_Showing == dialog.id)
        {
            End(dialog);
        }
    }

    void End(Dialog dialog)
    {
        m_Showing = -1;
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.DialogPanelName);
        if (dialog != null && dialog.onEnd != null)
        {
            Action onEnd = dialog.onEnd;
            dialog.onEnd = null;
            onEnd();
        }
    }
}
