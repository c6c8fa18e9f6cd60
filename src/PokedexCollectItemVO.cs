/*
 * Holds the data for one collection slot, built by PokedexCollectProxy. Despite its name,
 * label_time carries the owned or not-owned text.
 */
using UnityEngine;


public class PokedexCollectItemVO : WrapVo {
	public string label_name;
    public string icon;
    public string icon_bg;
    public string label_time;
    public uint itemid;
}
