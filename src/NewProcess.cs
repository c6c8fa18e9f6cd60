/*
 * Lets the player pick one of two play modes. Clicking an option records it in _type, shows its
 * highlight sprite, hides the other one and ungrays ok. Clicking ok raises Action_NewProcSelect
 * with the choice and destroys the panel. Awake finds its children by fixed paths, so the prefab
 * must contain those names.
 */
using System;
using UnityEngine;

public class NewProcess : BaseDialogPanel
{
    private NewProcType _type;

    private GameObject newhand;
    private GameObject oldhand;
    private GameObject ok;
    public UISprite newhand__;
    public UISprite oldhand__;
    private UILabel desc;

    public static event Action<NewProcType> Action_NewProcSelect;


    protected override void Awake()
    {
        newhand = transform.Find("xinshou/value").gameObject;
        oldhand = transform.Find("dashen/value").gameObject;
        ok = transform.Find("ok").gameObject;

        desc = transform.Find("desc").GetComponent<UILabel>();

        // Handlers are assigned with =, replacing anything already on these objects rather than
        // adding to it.
        UIEventListener.Get(newhand).onClick = OnClick;
        UIEventListener.Get(oldhand).onClick = OnClick;
        UIEventListener.Get(ok).onClick = OnClick;
        UIGrayWidget.Get(ok).Gray = true;
    }

    public void SetDesc(string strDesc )
    {
        desc.text = strDesc ;
    }

    private void OnClick(GameObject go)
    {
        if (go == newhand)
        {
            _type = NewProcType.newHand;

            UIGrayWidget.Get(ok).Gray = false;

            newhand__.enabled = true;
            oldhand__.enabled = false;
        }
        else if (go == oldhand)
        {
            _type = NewProcType.oldHand;

            UIGrayWidget.Get(ok).Gray = false;

            newhand__.enabled = false;
            oldhand__.enabled = true;
        }
        else if (_type != NewProcType.none)
        {
            Action_NewProcSelect( _type );
            ExitPanel();
        }
    }

    private void ExitPanel()
    {
        UIManager.instance.DestroyPanel(UIPath.NewProcess, false, true);
    }
}
