/*
 * Holds the data for one detail list slot: icon path, background sprite name and item id.
 */
using UnityEngine;


public class PokedexDetailItemVo : WrapVo {
    public string icon;
    public string icon_bg;
    public uint itemid;
}
