using System.Collections.Generic;
using SDO;

/// <summary>
/// Tells what expired clothes were broken down into: the panel's InitData receives the hint.
/// </summary>
public class AutoDecompostionHint : Hint
{
    /// <summary>
    /// The expired clothes and beauty items that were taken away.
    /// </summary>
    public List<ItemBase> deleteItems;

    /// <summary>
    /// What the player got for them.
    /// </summary>
    public List<ItemBase> newItems;

    public AutoDecompostionHint(List<ItemBase> deleteItems, List<ItemBase> newItems)
    {
        this.deleteItems = deleteItems;
        this.newItems = newItems;
    }

    public override string panelPath
    {
        get { return UIPath.AutoDecompositePanel; }
    }

    protected override void OpenPanel(System.Action<UnityEngine.GameObject> opened)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(panelPath, new UIData<AutoDecompostionHint>(this), opened);
    }
}
