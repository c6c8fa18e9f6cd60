using System.Collections.Generic;
using UnityEngine;
using SDO;

/// <summary>
/// Shows how to get an item, on the item drop panel: buying it in the store, winning it in the
/// levels whose rewards hold it, and for clothing making it from its chips. The rows' taps buy
/// it, open the level's stage or make it.
/// </summary>
public class ItemDropProxy : Singleton<ItemDropProxy>
{
    private uint m_ItemId;
    private readonly List<DropItemBaseVo> m_Ways = new List<DropItemBaseVo>();

    /// <summary>
    /// The level of each mission way, by its row.
    /// </summary>
    private readonly Dictionary<int, int> m_WayLevels = new Dictionary<int, int>();

    /// <summary>
    /// The ways of getting any item.
    /// </summary>
    public void ItemDrop(uint itemId)
    {
        Show(itemId, false);
    }

    /// <summary>
    /// The ways of getting a piece of clothing, which can also be made from its chips.
    /// </summary>
    public void ClothDrop(uint itemId)
    {
        Show(itemId, true);
    }

    void Show(uint itemId, bool cloth)
    {
        ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
        if (item == null)
        {
            return;
        }
        m_ItemId = itemId;
        m_Ways.Clear();
        m_WayLevels.Clear();
        AddShopWay(item);
        AddMissionWays(item);
        if (cloth)
        {
            AddCompositionWay(item);
        }

        DropItem.Action_Buy = Buy;
        DropItem.Action_NumberChanged = NumberChanged;
        DropItem.Action_SetNumber = SetNumber;
        DropItem.Action_Mission = GotoMission;
        DropItem.Action_Composition = Compose;

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<ItemDropPanel>(UIPath.ItemDropPanel, panel =>
        {
            panel.SetItem(StoreProxy.GetItemName(item), item.Desc, StoreProxy.GetItemIconPath(item), StoreProxy.GetItemRaritySpriteEx(itemId));
            panel.m_Ways.Action_ShowItems = (impl, index, deIndex) =>
            {
                if (index >= 0 && index < m_Ways.Count)
                {
                    impl.SetItem(index, m_Ways[index]);
                }
            };
            panel.ResetWays(m_Ways.Count);
        });
    }

    /// <summary>
    /// The store sells it unless it is off sale; items used by count are bought by a count
    /// chosen on the row.
    /// </summary>
    void AddShopWay(ItemData item)
    {
        GoodsData goods = Singleton<GoodsReader>.instance.GetItem(item.Id);
        if (goods == null || goods.isOutOfSale || goods.isNoShowBuy)
        {
            return;
        }
        DropShopItemVo vo = new DropShopItemVo();
        vo.index = m_Ways.Count;
        vo.moneyType = StoreProxy.GetGoodsMoneySprite(goods);
        vo.moneyValue = goods.getDefaultPriceNum();
        vo.shopName = Singleton<StringTableReader>.instance.GetItem("store");
        vo.quantity = StoreProxy.GetDefaultQuantity(goods);
        vo.showQuantity = item.useMeans != GoodsUseMeans.EnmUseMeans_Time;
        m_Ways.Add(vo);
    }

    /// <summary>
    /// The levels that give it as a reward, stage by stage; a level of a stage not open yet is
    /// greyed.
    /// </summary>
    void AddMissionWays(ItemData item)
    {
        foreach (int stageId in Singleton<StageInfoReader>.instance.listStageIds)
        {
            MissionReader.TInfo stage = Singleton<MissionReader>.instance.GetStage(stageId);
            if (stage == null)
            {
                continue;
            }
            StageInfoReader.TInfo stageInfo = Singleton<StageInfoReader>.instance.GetItem(stageId);
            bool locked = stageInfo == null || stageInfo.openState == 0 || (stageInfo.needLevel != 0 && stageInfo.needLevel > SingletonMonoBehaviour<RoleManager>.instance.RoleLevel);
            int order = 0;
            foreach (KeyValuePair<int, MissionReader.Level> level in stage.levels)
            {
                ++order;
                StageReader.TInfo rewards = Singleton<StageReader>.instance.GetItem(level.Key);
                if (rewards == null || !(HasItem(rewards.prices, item.Id) || HasItem(rewards.agPrices, item.Id) || HasItem(rewards.clothList, item.Id)))
                {
                    continue;
                }
                DropMissionItemVo vo = new DropMissionItemVo();
                vo.index = m_Ways.Count;
                vo.stageIcon = "Icon/stage/" + stageId;
                vo.stageIndex = string.Format("{0}-{1}", stageId, order);
                vo.stageName = level.Value.name;
                vo.lockx = locked;
                m_WayLevels[vo.index] = level.Key;
                m_Ways.Add(vo);
            }
        }
    }

    static bool HasItem(List<Award> awards, uint itemId)
    {
        return awards != null && awards.Exists(award => (uint)award.itemId == itemId);
    }

    /// <summary>
    /// Clothing made from its chips; greyed while the role has fewer chips than it takes.
    /// </summary>
    void AddCompositionWay(ItemData item)
    {
        uint chipId = Singleton<ItemReader>.instance.GetItemChip(item.Id);
        ItemData chip = Singleton<ItemReader>.instance.GetItem(chipId);
        if (chip == null)
        {
            return;
        }
        int need = StoreProxy.GetChipCompConsume(chip);
        int have = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)chipId);
        DropCompositionItemVo vo = new DropCompositionItemVo();
        vo.index = m_Ways.Count;
        vo.itemId = item.Id;
        vo.icon = StoreProxy.GetItemIconPath(chip);
        vo.rarity = StoreProxy.GetItemRaritySpriteEx(chipId);
        vo.desc = string.Format("{0} {1}/{2}", StoreProxy.GetItemName(chip), have, need);
        vo.lockx = have < need;
        m_Ways.Add(vo);
    }

    DropShopItemVo ShopWay(int index)
    {
        return index >= 0 && index < m_Ways.Count ? m_Ways[index] as DropShopItemVo : null;
    }

    void Buy(int index)
    {
        DropShopItemVo vo = ShopWay(index);
        if (vo == null)
        {
            return;
        }
        Singleton<StoreProxy>.instance.Req_BuySingle(0, m_ItemId, (uint)vo.quantity, () =>
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.ItemDropPanel);
        });
    }

    void NumberChanged(DropItem row, int index, int delta)
    {
        DropShopItemVo vo = ShopWay(index);
        if (vo != null)
        {
            SetQuantity(row, index, vo.quantity + delta);
        }
    }

    void SetNumber(DropItem row, int index, Vector3 pos)
    {
        DropShopItemVo vo = ShopWay(index);
        if (vo == null)
        {
            return;
        }
        Singleton<NumberBoardProxy>.instance.BeginNumber(3, vo.quantity.ToString(), pos, new Vector3(30, 30, 0), count =>
        {
            int number;
            int.TryParse(count, out number);
            SetQuantity(row, index, number);
        });
    }

    /// <summary>
    /// The count to buy, from 1 to 9999; the row shows it with its price.
    /// </summary>
    void SetQuantity(DropItem row, int index, int quantity)
    {
        DropShopItemVo vo = ShopWay(index);
        if (vo == null)
        {
            return;
        }
        vo.quantity = Mathf.Clamp(quantity, 1, 9999);
        if (row != null)
        {
            row.SetItemEx(vo.quantity, vo.moneyType, (vo.moneyValue * vo.quantity).ToString());
        }
    }

    /// <summary>
    /// Opens the stage of the mission way's level; a level not open yet only says so.
    /// </summary>
    void GotoMission(int index)
    {
        int level;
        if (!m_WayLevels.TryGetValue(index, out level))
        {
            return;
        }
        DropMissionItemVo vo = m_Ways[index] as DropMissionItemVo;
        if (vo != null && vo.lockx)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("stage_lock");
            return;
        }
        MissionReader.Level info = Singleton<MissionReader>.instance.GetLevel(level);
        if (info == null)
        {
            return;
        }
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.ItemDropPanel);
        Singleton<MissionProxy>.instance.ShowStage(info.stage);
    }

    /// <summary>
    /// Makes the clothing from its chips.
    /// </summary>
    void Compose()
    {
        uint chipId = Singleton<ItemReader>.instance.GetItemChip(m_ItemId);
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ItemTipsProxy>.instance.Req_SynthItem(chipId));
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.ItemDropPanel);
    }
}
