using System;
using UnityEngine;
using SDO;

/// <summary>
/// The hint of a friend asking the role to give them goods: in its turn it shows the ask on the
/// ask-for panel (StoreProxy.ShowAskForInfo), and it is over when that panel closes.
/// </summary>
public class ShowBeAskFor : Hint
{
    public PDBAskForNoti noti;

    public ShowBeAskFor(PDBAskForNoti noti)
    {
        this.noti = noti;
    }

    public override string panelPath
    {
        get { return UIPath.AskForPanel; }
    }

    protected override void OpenPanel(Action<GameObject> opened)
    {
        Singleton<StoreProxy>.instance.ShowAskForInfo(noti);
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(panelPath, opened);
    }
}
