using System.Linq;
using UnityEngine;
using Xunit;

public class RichTextTests
{
    [Fact]
    public void ColourLinkAndLineBreakBecomeTheLinesItLaysOut()
    {
        EngineStandIn.Reset();
        GameObject go = new GameObject("Chat");
        UIRichTextAdvanced rich = go.AddComponent<UIRichTextAdvanced>();
        GameObject label = new GameObject("Label");
        label.transform.parent = go.transform;
        rich.labelTemp = label.AddComponent<UILabel>();
        rich.width = 400;

        rich.ApplyString("[t=color:ff0000]red[/t] and [t=url:role7]Ann[/t]\nnext line");
        EngineStandIn.Run(0.1f);

        RichTextFormat.TextLineInfo[] lines = rich.content.lines;
        Assert.Equal(2, lines.Length);
        RichTextFormat.LabelSymbolInfo[] first = lines[0].symbols.Cast<RichTextFormat.LabelSymbolInfo>().ToArray();
        Assert.Equal(new[] { "red", " and ", "Ann" }, first.Select(s => s.info));
        Assert.Equal("ff0000", first[0].color);
        Assert.Equal("role7", first[2].url);
        Assert.Equal("next line", lines[1].symbols.Single().info);
        Assert.True(lines[1].symbols[0].position.y < first[0].position.y);
    }
}
