using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A panel that keeps the data UIManager hands it.
/// </summary>
public class DataPanel : BaseDialogPanel
{
    public long roleId;

    void InitData(UIData<long> data)
    {
        roleId = data.data;
    }
}

public class UITests
{
    [Fact]
    public void PanelOpensByPathAndItsButtonClosesIt()
    {
        GameBoot.Start();
        MissionSkipPanel opened = null;
        bool skipped = false;

        UIManager.instance.AddPanelStartAsync<MissionSkipPanel>(UIPath.MissionSkipPanel, panel => opened = panel);
        EngineStandIn.Run(0.1f);
        opened.SetSkipAction("Skip this stage?", () => skipped = true);
        Assert.Equal("Skip this stage?", opened.desc.text);
        opened.skip.SendMessage("OnClick");
        EngineStandIn.Run(0.1f);

        Assert.True(skipped);
        Assert.False(UIManager.instance.IsPanelActive(UIPath.MissionSkipPanel));
        Assert.True(opened == null);
    }

    [Fact]
    public void DataReachesInitDataAndDestroyPanelRemovesIt()
    {
        GameBoot.Start();
        UIManager.instance.AddPanelAsync("UI/Test/DataPanel", new UIData<long>(42));
        UIManager.instance.AddPanelAsync("UI/Test/DataPanel");
        EngineStandIn.Run(0.1f);

        Assert.Equal(42, UIManager.instance.GetPanelComp<DataPanel>("UI/Test/DataPanel").roleId);
        Assert.Single(Object.FindObjectsOfType<DataPanel>());
        UIManager.instance.DestroyPanel("UI/Test/DataPanel");
        EngineStandIn.Run(0.1f);
        Assert.Null(UIManager.instance.GetPanel("UI/Test/DataPanel"));
    }

    [Fact]
    public void MessageBoxesShowInTurnAndGiveTheTappedResult()
    {
        GameBoot.Start();
        List<MessageBoxManager.Result> results = new List<MessageBoxManager.Result>();
        MessageBoxManager.instance.ShowConfirmBox("Leave the room?", results.Add);
        MessageBoxManager.instance.ShowConfirmBox("Sell the item?", results.Add);
        EngineStandIn.Run(0.1f);

        MessageBoxPanel box = UIManager.instance.GetPanelComp<MessageBoxPanel>(UIPath.MessageBox);
        Assert.Equal("Leave the room?", box.m_ContentLabel.text);
        box.m_OKButton.SendMessage("OnClick");
        EngineStandIn.Run(0.1f);
        box = UIManager.instance.GetPanelComp<MessageBoxPanel>(UIPath.MessageBox);
        Assert.Equal("Sell the item?", box.m_ContentLabel.text);
        box.m_CancelButton.SendMessage("OnClick");
        EngineStandIn.Run(0.1f);

        Assert.Equal(new[] { MessageBoxManager.Result.Yes, MessageBoxManager.Result.No }, results);
        Assert.Null(UIManager.instance.GetPanel(UIPath.MessageBox));
    }

    [Fact]
    public void HintsShowOneAtATimeInOrder()
    {
        GameBoot.Start();
        GameGoHint first = new GameGoHint();
        GameGoHint second = new GameGoHint();
        HintProxy.instance.Register(first);
        HintProxy.instance.Register(second);
        EngineStandIn.Run(0.1f);

        Assert.Same(first, HintProxy.instance.current);
        UIManager.instance.DestroyPanel(first.panelPath);
        EngineStandIn.Run(0.2f);

        Assert.Same(second, HintProxy.instance.current);
        Assert.True(UIManager.instance.IsPanelActive(second.panelPath));
    }

    [Fact]
    public void WrapListAsksForTheRowsItShows()
    {
        EngineStandIn.Reset();
        GameObject view = new GameObject("List");
        UIPanel panel = view.AddComponent<UIPanel>();
        panel.baseClipRegion = new Vector4(0, 0, 400, 300);
        view.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        GameObject wrapObject = new GameObject("Wrap");
        wrapObject.transform.parent = view.transform;
        UIWrapContentEx wrap = wrapObject.AddComponent<UIWrapContentEx>();
        for (int i = 0; i < 4; i++)
        {
            new GameObject(i.ToString()).transform.parent = wrapObject.transform;
        }
        List<int> asked = new List<int>();
        wrap.onInitializeItem = (go, realIndex, rowIndex) => asked.Add(realIndex);

        wrap.ResetContent(10);
        EngineStandIn.Run(0.1f);
        Assert.Equal(new[] { 0, 1, 2, 3 }, asked);
        asked.Clear();
        wrap.ScrollToIndex(8);
        EngineStandIn.Run(0.1f);

        Assert.Contains(9, asked);
        Assert.DoesNotContain(0, asked);
    }
}
