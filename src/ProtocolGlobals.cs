/*
 * Shared protocol enums for item use, item source, item state flags and collection changes, some
 * with alias members.
 */
using System;
using System.Collections.Generic;

public enum GoodsUseMeans
{
    EnmUseMeans_Count = 0,
    EnmUseMeans_Time = 1,
    EnmUseMeans_Trigger = 2,
    EnmUseMeans_DayTimeProps = 3,
    EnmUseMeans_WeekTimeProps = 4,
    EnmUseMeans_MouthTimeProps = 5,
}

public enum ItemSource
{
    IS_TOWN = 1,
    IS_SLOT_PAY = 2,
    IS_ELITE_HEART = 3,
    ITEMS_SOURCE_EXERCISE = 4,
    ITEMS_SOURCE_DAILY_CHALLENGE = 5,
    ITEMS_SOURCE_OPEN_LEVEL = 6,
    ITEMS_SOURCE_FASHION_LIMIT = 7,
}

/// <summary>
/// Flags of an item's state.
/// </summary>
public enum eItemState
{
    /// <summary>
    /// New is 1, the lowest bit, so a state is tested with (state &amp; eItemState.New) != 0.
    /// </summary>
    New = 1,
}

public enum CollectionType
{
    CollectionTypeAdd = 0,
    /// <summary>
    /// Equals CollectionTypeAdd, 0, so both names compare equal.
    /// </summary>
    CollectionType_Add = CollectionTypeAdd,
    CollectionTypeDelete = 1,
}
