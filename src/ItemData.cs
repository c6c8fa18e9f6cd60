using System;
using System.Collections.Generic;

/// <summary>
/// One row of the item table (see ItemReader): what the item is, who may wear it, how it is used
/// and what it holds. The is* flags all follow from the row's Kind; isMarkEffect follows from
/// effectlevel.
/// </summary>
public class ItemData
{
    /// <summary>
    /// What an item is. Hair to Suit are cloth (worn on the parts in SuitList), Top to Wing are
    /// beauty (one slot each, named by the kind), the rest are not worn. Props is any other prop.
    /// </summary>
    public enum ItemKind
    {
        Props = 0,
        Hair,
        Jacket,
        Pant,
        Shoes,
        Glove,
        Suit,
        Top,
        Face,
        FaceExp,
        FaceMask,
        Glass,
        Ear,
        Mouth,
        Body,
        Back,
        Tail,
        Ground,
        LHand,
        RHand,
        Ring,
        LShoulder,
        RShoulder,
        Wing,
        Chip,
        Material,
        FixedBox,
        RandomBox,
        SelectBox,
        Gift,
        Asset,
        ActionCard,
        AttributeCard,
        FunctionCard,
        Bill,
        Title,
        SmallSpeaker,
        BigSpeaker,
        ZoneSpeaker,
        USpeaker,
        LSSpeaker,
        LBSpeaker,
        Games,
    }

    public uint Id;
    public string Name;
    public string Desc;
    /// <summary>
    /// File name of the icon; StoreProxy adds the folder.
    /// </summary>
    public string Icon;
    /// <summary>
    /// A SDO.ItemType value, or one of the game's own item types beyond them.
    /// </summary>
    public uint Type;
    /// <summary>
    /// Gender bits (GenderPolicy) of the roles that may use the item.
    /// </summary>
    public uint Gender;
    public GoodsUseMeans useMeans;
    /// <summary>
    /// Bits of the tip buttons the item offers (ItemClick); 0 lets the tips choose by kind.
    /// </summary>
    public uint Click;
    /// <summary>
    /// The set the item belongs to, 0 for none.
    /// </summary>
    public uint SuitID;
    /// <summary>
    /// The cloth parts (ClothPartPolicy) the item is worn on; empty for items not worn as cloth.
    /// </summary>
    public List<uint> SuitList = new List<uint>();
    /// <summary>
    /// Item id and count pairs: what a box or gift holds, or the pieces of a set.
    /// </summary>
    public List<KeyValuePair<uint, int>> paramss = new List<KeyValuePair<uint, int>>();
    /// <summary>
    /// The pages of a select box, each a list of item id and count pairs to choose from.
    /// </summary>
    public List<List<KeyValuePair<uint, int>>> selectBoxParamss = new List<List<KeyValuePair<uint, int>>>();
    /// <summary>
    /// The option cell as written ("" when empty); a chip's first option is the item it makes.
    /// </summary>
    public string OptionStr = string.Empty;
    public uint[] Option = new uint[0];
    /// <summary>
    /// Server time (seconds) the item opened in the collection; 0 keeps it out of the collection.
    /// </summary>
    public uint opentime;
    /// <summary>
    /// Level of the item's light effect; 0 for none.
    /// </summary>
    public int effectlevel;
    /// <summary>
    /// Whether the item's files are on the device; null until StoreProxy checks.
    /// </summary>
    public bool? hasLocal;

    readonly ItemKind m_Kind;

    /// <summary>
    /// Reads one row of the item table. Lists: SuitList and Option are ids separated by ',';
    /// paramss is "itemId:count" pairs separated by ','; selectBoxParamss is pages of such pairs
    /// separated by '|'. Kind is an ItemKind name (any case), empty for Props.
    /// </summary>
    public ItemData(TableLoader.Row row)
    {
        Id = row.GetUInt("Id");
        Name = row.GetString("Name");
        Desc = row.GetString("Desc").Replace("\\n", "\n");
        Icon = row.GetString("Icon").Trim();
        Type = row.GetUInt("Type");
        Gender = row.GetUInt("Gender");
        useMeans = (GoodsUseMeans)row.GetInt("useMeans");
        Click = row.GetUInt("Click");
        SuitID = row.GetUInt("SuitID");
        SuitList.AddRange(ParseIds(row.GetString("SuitList")));
        paramss = ParsePairs(row.GetString("paramss"));
        foreach (string page in row.GetString("selectBoxParamss").Split('|'))
        {
            if (page.Trim().Length > 0)
            {
                selectBoxParamss.Add(ParsePairs(page));
            }
        }
        OptionStr = row.GetString("Option").Trim();
        Option = ParseIds(OptionStr).ToArray();
        opentime = row.GetUInt("opentime");
        effectlevel = row.GetInt("effectlevel");

        string kind = row.GetString("Kind").Trim();
        if (kind.Length > 0 && !Enum.TryParse(kind, true, out m_Kind))
        {
            sdolib.DebugerLog.LogError("ItemReader: unknown Kind " + kind + " for item " + Id);
        }
    }

    public bool isHair { get { return m_Kind == ItemKind.Hair; } }
    public bool isJacket { get { return m_Kind == ItemKind.Jacket; } }
    public bool isPant { get { return m_Kind == ItemKind.Pant; } }
    public bool isShoes { get { return m_Kind == ItemKind.Shoes; } }
    public bool isGlove { get { return m_Kind == ItemKind.Glove; } }
    public bool isSuit { get { return m_Kind == ItemKind.Suit; } }
    public bool isTop { get { return m_Kind == ItemKind.Top; } }
    public bool isFace { get { return m_Kind == ItemKind.Face; } }
    public bool isFaceExp { get { return m_Kind == ItemKind.FaceExp; } }
    public bool isFaceMask { get { return m_Kind == ItemKind.FaceMask; } }
    public bool isGlass { get { return m_Kind == ItemKind.Glass; } }
    public bool isEar { get { return m_Kind == ItemKind.Ear; } }
    public bool isMouth { get { return m_Kind == ItemKind.Mouth; } }
    public bool isBody { get { return m_Kind == ItemKind.Body; } }
    public bool isBack { get { return m_Kind == ItemKind.Back; } }
    public bool isTail { get { return m_Kind == ItemKind.Tail; } }
    public bool isGround { get { return m_Kind == ItemKind.Ground; } }
    public bool isLHand { get { return m_Kind == ItemKind.LHand; } }
    public bool isRHand { get { return m_Kind == ItemKind.RHand; } }
    public bool isRing { get { return m_Kind == ItemKind.Ring; } }
    public bool isLShoulder { get { return m_Kind == ItemKind.LShoulder; } }
    public bool isRShoulder { get { return m_Kind == ItemKind.RShoulder; } }
    public bool isWing { get { return m_Kind == ItemKind.Wing; } }
    public bool isChip { get { return m_Kind == ItemKind.Chip; } }
    public bool isMaterial { get { return m_Kind == ItemKind.Material; } }
    public bool isFixedBox { get { return m_Kind == ItemKind.FixedBox; } }
    public bool isRandomBox { get { return m_Kind == ItemKind.RandomBox; } }
    public bool isSelectBox { get { return m_Kind == ItemKind.SelectBox; } }
    public bool isGift { get { return m_Kind == ItemKind.Gift; } }
    public bool isAsset { get { return m_Kind == ItemKind.Asset; } }
    public bool isActionCard { get { return m_Kind == ItemKind.ActionCard; } }
    public bool isAttributeCard { get { return m_Kind == ItemKind.AttributeCard; } }
    public bool isFunctionCard { get { return m_Kind == ItemKind.FunctionCard; } }
    public bool isBill { get { return m_Kind == ItemKind.Bill; } }
    public bool isTitle { get { return m_Kind == ItemKind.Title; } }
    public bool isSmallSpeaker { get { return m_Kind == ItemKind.SmallSpeaker; } }
    public bool isBigSpeaker { get { return m_Kind == ItemKind.BigSpeaker; } }
    public bool isZoneSpeaker { get { return m_Kind == ItemKind.ZoneSpeaker; } }
    public bool isUSpeaker { get { return m_Kind == ItemKind.USpeaker; } }
    public bool isLSSpeaker { get { return m_Kind == ItemKind.LSSpeaker; } }
    public bool isLBSpeaker { get { return m_Kind == ItemKind.LBSpeaker; } }
    public bool isGames { get { return m_Kind == ItemKind.Games; } }

    public bool isCloth
    {
        get { return m_Kind >= ItemKind.Hair && m_Kind <= ItemKind.Suit; }
    }

    public bool isBeauty
    {
        get { return m_Kind >= ItemKind.Top && m_Kind <= ItemKind.Wing; }
    }

    public bool isBox
    {
        get { return isFixedBox || isRandomBox || isSelectBox; }
    }

    public bool isSpeaker
    {
        get { return m_Kind >= ItemKind.SmallSpeaker && m_Kind <= ItemKind.LBSpeaker; }
    }

    /// <summary>
    /// Worn on the role: cloth and beauty.
    /// </summary>
    public bool isPlayerType
    {
        get { return isCloth || isBeauty; }
    }

    /// <summary>
    /// Every item that is not worn, not a chip and not a game item: boxes, gifts, materials, cards,
    /// speakers, titles and other props.
    /// </summary>
    public bool isProps
    {
        get { return !isPlayerType && !isChip && !isGames; }
    }

    public bool isMarkEffect
    {
        get { return effectlevel > 0; }
    }

    /// <summary>
    /// Number of parts in SuitList, leaving out the parts listed in excludeParts.
    /// </summary>
    public int SuitCount(List<uint> excludeParts)
    {
        int count = 0;
        foreach (uint part in SuitList)
        {
            if (excludeParts == null || !excludeParts.Contains(part))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// True when both are worn on a common place, so one replaces the other: two cloth items that
    /// share a part of SuitList, or two beauty items of the same kind.
    /// </summary>
    public bool IsIntersect(ItemData other)
    {
        if (other == null)
        {
            return false;
        }
        if (isCloth && other.isCloth)
        {
            foreach (uint part in SuitList)
            {
                if (other.SuitList.Contains(part))
                {
                    return true;
                }
            }
            return false;
        }
        if (isBeauty && other.isBeauty)
        {
            return m_Kind == other.m_Kind;
        }
        return false;
    }

    /// <summary>
    /// The cloth part (ClothPartPolicy) the item is tried on as: its own part for cloth, Beauty
    /// for beauty, NOTAPART for anything else.
    /// </summary>
    public uint GetItemClothPart()
    {
        switch (m_Kind)
        {
            case ItemKind.Hair:
                return ClothPartPolicy.HAIR;
            case ItemKind.Jacket:
                return ClothPartPolicy.JACKET;
            case ItemKind.Pant:
                return ClothPartPolicy.PANT;
            case ItemKind.Shoes:
                return ClothPartPolicy.SHOES;
            case ItemKind.Glove:
                return ClothPartPolicy.GLOVE;
            case ItemKind.Suit:
                return ClothPartPolicy.SUIT;
        }
        return isBeauty ? ClothPartPolicy.Beauty : ClothPartPolicy.NOTAPART;
    }

    /// <summary>
    /// True when the item is of the given sub-type of the common materials: EIT_CHIP for chips,
    /// EIT_SUIT for cloth materials; any other type is compared with Type.
    /// </summary>
    public bool IsCommonGameMaterSub(SDO.ItemType subType)
    {
        switch (subType)
        {
            case SDO.ItemType.EIT_CHIP:
                return isChip;
            case SDO.ItemType.EIT_SUIT:
                return isMaterial;
        }
        return Type == (uint)subType;
    }

    static List<uint> ParseIds(string cell)
    {
        List<uint> ids = new List<uint>();
        foreach (string part in cell.Split(','))
        {
            uint id;
            if (uint.TryParse(part.Trim(), out id))
            {
                ids.Add(id);
            }
        }
        return ids;
    }

    static List<KeyValuePair<uint, int>> ParsePairs(string cell)
    {
        List<KeyValuePair<uint, int>> pairs = new List<KeyValuePair<uint, int>>();
        foreach (string part in cell.Split(','))
        {
            string[] idCount = part.Split(':');
            uint id;
            int count;
            if (idCount.Length == 2 && uint.TryParse(idCount[0].Trim(), out id) && int.TryParse(idCount[1].Trim(), out count))
            {
                pairs.Add(new KeyValuePair<uint, int>(id, count));
            }
        }
        return pairs;
    }
}
