/*
 * Exercises the pokedex screens through their UI. Tests boot the game, write item, suit and prize
 * rows straight into the shared table singletons, and open panels by sending OnClick to named
 * child objects. They then run the engine so replies and panel loads settle. Assertions read label
 * texts, active flags and the requests the GameServer recorded. AddItem and AddSuit therefore run
 * before the panel that reads their rows is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SDO;
using UnityEngine;
using Xunit;

/// <summary>
/// The pokedex: its clothes catalogue, an item's detail, the favourites box and the suits. The
/// shipped ItemReader holds no clothes, so each test adds the rows its job needs.
/// </summary>
public class PokedexTests
{
    /// <summary>
    /// Adds an item row to the item table, as its file would hold it; a cloth (opentime set) is
    /// also listed in the role's catalogue.
    /// </summary>
    static void AddItem(uint id, string name, string kind, uint gender = GenderPolicy.COMMON, string paramss = "", uint opentime = 1)
    {
        // The header maps each column name to its position, Id to 0 through opentime to 5, so the
        // row is read by name the way a loaded table file would be.
        string[] names = { "Id", "Name", "Kind", "Gender", "paramss", "opentime" };
        string[] cells = { id.ToString(), name, kind, gender.ToString(), paramss, opentime.ToString() };
        Dictionary<string, int> columns = names.Select((n, i) => (n, i)).ToDictionary(c => c.n, c => c.i);
        ItemReader.instance.datas[id] = new ItemData(new TableLoader.Row(columns, cells));
        // An opentime of 0 keeps the item in the table but out of the catalogue; suits and their
        // pieces use this so they don't show up as clothes.
        if (opentime != 0)
        {
            // The catalogue is kept per gender, and this adds to the current role's list, so the
            // item appears whatever gender the booted role has.
            ItemReader.instance.allcloth[RoleManager.instance.RoleGender].Add(id);
        }
    }

    static PokedexMainPanel OpenPokedex()
    {
        PokedexMainProxy.instance.showPokedexMainPanel();
        EngineStandIn.Run(0.2f);
        return UIManager.instance.GetPanelComp<PokedexMainPanel>(UIPath.PokedexMianPanel);
    }

    static PokedexPanel OpenClothes()
    {
        // Child "1" of the main grid opens the clothes page; child "3" opens the suits, as the
        // suit test below shows.
        OpenPokedex().m_PokedGrid.transform.Find("1").SendMessage("OnClick");
        EngineStandIn.Run(0.2f);
        return UIManager.instance.GetPanelComp<PokedexPanel>(UIPath.PokedexPanel);
    }

    static PokedexItem[] ShownClothes(PokedexPanel clothes)
    {
        // Hidden row objects stay under the wrap list, so only active ones count as shown.
        return clothes.m_wrapEx.GetComponentsInChildren<PokedexItem>().Where(row => row.gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void AGainedAvatarAsksTheSuitPrizesOnce()
    {
        GameServer server = GameBoot.Start();

        server.Push(new PDBAvatarGainUpdateNoti());
        EngineStandIn.Run(0.2f);

        // One avatar-gain push must cause exactly one suit-prize request and one avatar-gain
        // request.
        Assert.Single(server.received.OfType<PDBGetSuitPrizeInfoReq>());
        Assert.Single(server.received.OfType<PDBGetAvatarGainReq>());
    }

    [Fact]
    public void TheClothesPageOpenedThreeTimesResetsOnce()
    {
        GameBoot.Start();
        PokedexMainPanel main = OpenPokedex();
        for (int i = 0; i < 3; i++)
        {
            main.m_PokedGrid.transform.Find("1").SendMessage("OnClick");
            EngineStandIn.Run(0.2f);
        }

        // Action_Reset is a private static delegate, read by reflection. Opening the page three
        // times must leave one subscriber, so reopening doesn't stack reset handlers.
        Delegate resets = (Delegate)typeof(PokedexPanel).GetField("Action_Reset", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Single(resets.GetInvocationList());
    }

    [Fact]
    public void TheCatalogueFilterShowsOnlyTheChosenKind()
    {
        GameBoot.Start();
        AddItem(9001, "Red Jacket", "Jacket");
        AddItem(9002, "Long Hair", "Hair");
        PokedexPanel clothes = OpenClothes();
        Assert.Equal(2, ShownClothes(clothes).Length);

        // Right-view tab "1" opens the kind popup, and its grid entry "4" picks the Jacket kind,
        // going by the heading asserted below.
        clothes.m_rootRightView.transform.Find("1").SendMessage("OnClick");
        clothes.m_popuptable.transform.Find("grid/4").SendMessage("OnClick");
        EngineStandIn.Run(0.2f);

        Assert.Equal(new[] { "Red Jacket" }, ShownClothes(clothes).Select(row => row.name.text));
        // Once the filter is applied only the jacket is listed, so the counter's second number is
        // 1.
        Assert.Equal("0 / 1", clothes.m_left_text.GetComponent<UILabel>().text);
        Assert.Equal("Jacket", clothes.m_right_name.GetComponent<UILabel>().text);
    }

    [Fact]
    public void AnItemsDetailAddsItToTheFavouritesAndRemovesIt()
    {
        GameServer server = GameBoot.Start();
        AddItem(9001, "Red Jacket", "Jacket");
        PokedexPanel clothes = OpenClothes();
        ShownClothes(clothes)[0].detail.SendMessage("OnClick");
        EngineStandIn.Run(0.2f);
        PokedexDetailPanel detail = UIManager.instance.GetPanelComp<PokedexDetailPanel>(UIPath.PokedexDetailPanel);
        Assert.Equal("Red Jacket", detail.detailitem.poke_name.text);
        GameObject collect = GameUtils.GetComponentInChildrenByName<UIButton>("collection", detail).gameObject;

        collect.SendMessage("OnClick");
        EngineStandIn.Run(0.2f);
        // The first tap adds 9001 and turns the label to discollection. The second tap sends a
        // remove and turns it back, so the button toggles on the current favourite state.
        Assert.Equal(ManageType.ManageType_Add, server.Last<PDBUpdateFavourReq>().manageType);
        Assert.Equal(new List<int> { 9001 }, server.Last<PDBUpdateFavourReq>().arrItemID);
        Assert.Equal("discollection", detail.m_collect_text.text);
        collect.SendMessage("OnClick");
        EngineStandIn.Run(0.2f);

        Assert.Equal(ManageType.ManageType_Remove, server.Last<PDBUpdateFavourReq>().manageType);
        Assert.Equal("collection", detail.m_collect_text.text);
    }

    [Fact]
    public void TheFavouritesBoxTurnsToItsLastPages()
    {
        GameServer server = GameBoot.Start();
        List<int> favourites = Enumerable.Range(9001, 10).ToList();
        favourites.ForEach(id => AddItem((uint)id, "Cloth " + id, "Jacket"));
        // The favourites reply holds ten items, 9001 to 9010, all added as jackets above.
        server.SetReply<PDBGetFavourReq>(new PDBGetFavourResp { arrItemID = favourites });
        PokedexPanel clothes = OpenClothes();
        clothes.m_rootRightView.transform.Find("3").SendMessage("OnClick");
        EngineStandIn.Run(0.2f);
        PokedexCollectBox box = UIManager.instance.GetPanelComp<PokedexCollectBox>(UIPath.PokedexCollectBox);
        // On the first page there is nothing to go back to, so the left button is hidden.
        Assert.False(box.m_leftBtn.activeSelf);

        // One tap shows 9009 and 9010 with the tag at 3/3. Ten items over three pages, with two
        // left on the last, means four per page, and going from page 1 to page 3 means each tap
        // turns two pages. On the last page the right button hides and the left one shows.
        box.m_rightBtn.SendMessage("OnClick");
        EngineStandIn.Run(0.2f);

        string[] shown = box.m_wrapEx_left.GetComponentsInChildren<PokedexCollectItem>()
            .Where(item => item.gameObject.activeSelf).Select(item => item.m_label.text).ToArray();
        Assert.Equal(new[] { "Cloth 9009", "Cloth 9010" }, shown);
        Assert.Equal("3/3", box.m_leftPageTag.transform.Find("text").GetComponent<UILabel>().text);
        Assert.True(box.m_leftBtn.activeSelf);
        Assert.False(box.m_rightBtn.activeSelf);
    }

    /// <summary>
    /// The suit table's row: suit 9100 of the first category, whose first prize is 500 gold.
    /// </summary>
    static void AddSuit()
    {
        AddItem(9001, "Red Jacket", "Jacket", opentime: 0);
        AddItem(9002, "Long Hair", "Hair", opentime: 0);
        AddItem(9100, "Summer Suit", "Suit", paramss: "9001:1,9002:1", opentime: 0);
        AvatarGainTable.TInfo row = new AvatarGainTable.TInfo { suitBox = 9100, type = 1, prize = "184-500", prize2 = "183-100" };
        // suitdatas lists the suits per category, here category 1. The private m_Suits map, keyed
        // by suit id, is filled by reflection so lookups of 9100 find the same row.
        AvatarGainTable.instance.suitdatas[1] = new List<AvatarGainTable.TInfo> { row };
        ((Dictionary<int, AvatarGainTable.TInfo>)typeof(AvatarGainTable).GetField("m_Suits", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(AvatarGainTable.instance))[9100] = row;
    }

    [Fact]
    public void ACollectedSuitShowsItsPiecesAndItsPrizeIsClaimed()
    {
        GameServer server = GameBoot.Start();
        AddSuit();
        // The prize-info reply lists 9100 in arrSuitID1, and the claim reply echoes prize 9100 of
        // type 1.
        server.SetReply<PDBGetSuitPrizeInfoReq>(new PDBGetSuitPrizeInfoResp { arrSuitID1 = { 9100 } });
        server.SetReply<PDBReceivePrizeReq>(new PDBReceivePrizeResp { prizeID = 9100, prizeType = 1 });
        OpenPokedex().m_PokedGrid.transform.Find("3").SendMessage("OnClick");
        EngineStandIn.Run(0.2f);
        PokedexSuitPanel suits = UIManager.instance.GetPanelComp<PokedexSuitPanel>(UIPath.PokedexSuitPanel);
        // Tab "1" of the suit grid counts 0 of its 1 suit.
        Assert.Equal("0/1", suits.m_SuitGrid.transform.Find("1/text").GetComponent<UILabel>().text);
        suits.m_SuitGrid.transform.Find("1").SendMessage("OnClick");
        EngineStandIn.Run(0.2f);
        PokedexSuitDetailPanel suit = UIManager.instance.GetPanelComp<PokedexSuitDetailPanel>(UIPath.PokedexSuitDetailPanel);
        // paramss lists two pieces, 9001 and 9002, and neither is owned, which gives (0/2).
        Assert.Equal("Summer Suit(0/2)", suit.m_labelText.text);
        Assert.Equal("GetPrize", suit.m_prizeBtn1.transform.Find("text").GetComponent<UILabel>().text);

        suit.m_prizeBtn1.SendMessage("OnClick");
        // The longer run lets the claim reply, the button relabel and the reward view all settle.
        EngineStandIn.Run(1f);

        PDBReceivePrizeReq claim = server.Last<PDBReceivePrizeReq>();
        Assert.Equal(9100, claim.prizeID);
        Assert.Equal(1, claim.prizeType);
        Assert.Equal("GuildTaskPanel_6", suit.m_prizeBtn1.transform.Find("text").GetComponent<UILabel>().text);
        RewardGiftView prizes = UIManager.instance.GetPanelComp<RewardGiftView>(UIPath.RewardGiftView);
        // The reward view lists the claimed prize as a label in its grid.
        Assert.Contains(prizes.m_Grid.GetComponentsInChildren<UILabel>(), label => label.text == "金币");
    }
}
