/*
 * Holds the display data of a small item: id, icon, rarity, level, count and a chip flag.
 */
using System;
using UnityEngine;

public class SmallItemVo : WrapVo
{
    public UInt32 id;
    public string icon;
    public string rarity;
    public string lv;
    public string count;
    public bool chip;
}
