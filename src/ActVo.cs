using System.Collections.Generic;
using SDO;

/// <summary>
/// One activity entry's settings (one row of ActConfigTable): the page it belongs to (BigType,
/// Type), how that page is shown, its texts and its prizes.
/// </summary>
public class ActVo
{
    public uint ID;
    public uint BigType;
    public uint Type;
    /// <summary>
    /// The panel that shows the page: 0 the activity panel, 1 the open-activity panel, 2 the
    /// top-up panel (ActPageType).
    /// </summary>
    public uint TypePage;
    /// <summary>
    /// An ActMode value.
    /// </summary>
    public uint Mode;
    /// <summary>
    /// 1: a sharing activity, listed only while sharing is open.
    /// </summary>
    public uint ActBatch;
    /// <summary>
    /// The server second from which the page is listed.
    /// </summary>
    public int PreTime;
    /// <summary>
    /// TimePrizeList is given only between these server seconds (both exclusive).
    /// </summary>
    public int ExtraStartTime;
    public int ExtraEndTime;
    /// <summary>
    /// 1: the entry's progress is not shown.
    /// </summary>
    public int ProgressType;
    /// <summary>
    /// Above 0: the reward view shows UsePrizeList instead of PrizeList.
    /// </summary>
    public uint Option_6;
    /// <summary>
    /// Non-zero: the id of the page's red point, counted in PlayerPrefs "act_" + Option_7.
    /// </summary>
    public uint Option_7;
    /// <summary>
    /// The page's sort key.
    /// </summary>
    public uint Option_8;
    public string Mainttl;
    public string Subttl;
    public string TypeDesc;
    public string SubTypeDesc;
    public string OptionDesc;
    public string iconName;
    public List<ItemBase> PrizeList;
    public List<ItemBase> TimePrizeList;
    public List<ItemBase> UsePrizeList;
}
