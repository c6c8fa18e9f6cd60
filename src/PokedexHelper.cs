/*
 * Builds two derived lists. One is a page of favourite IDs, four per page, cut from
 * PokedexCollectProxy's favourites. The other is a list of prize pairs parsed from a text string.
 * ClearPrizeState deletes stored per-suit flags for the suit IDs that PokedexMainProxy holds, and
 * it runs after each prize-info fetch.
 */
using System.Collections.Generic;
using UnityEngine;
using SDO;

public class PokedexHelper : Singleton<PokedexHelper>
{
    List<int> m_pageList = new List<int>();
    List<KeyValuePair<int, int>> listArr = new List<KeyValuePair<int, int>>();
	public PokedexHelper()
	{
	}

    public List<int> getPageList
    {
        get { return m_pageList; }
    }
    //清除奖励状态
    public void ClearPrizeState()
    {
        // Flags for suits in arrSuitID1 use the suffix _1, and flags for suits in arrSuitID3 use
        // _2. A flag is deleted only while it reads true.
        if (Singleton<PokedexMainProxy>.instance.arrSuitID1.Count > 0)
        {
            foreach (var val in Singleton<PokedexMainProxy>.instance.arrSuitID1)
            {
                if (GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Pokedex_OpenTime, val.ToString() + "_1") == true)
                {
                    Util.RemoveData(GameSetting.SettingType.Setting_Pokedex_OpenTime.ToString(), val.ToString() + "_1");
                }
            }
        }
        if (Singleton<PokedexMainProxy>.instance.arrSuitID3.Count > 0)
        {
            foreach (var val in Singleton<PokedexMainProxy>.instance.arrSuitID3)
            {
                if (GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Pokedex_OpenTime, val.ToString() + "_2") == true)
                {
                    Util.RemoveData(GameSetting.SettingType.Setting_Pokedex_OpenTime.ToString(), val.ToString() + "_2");
                }
            }
        }
    }
    //返回指定页面
    public void ItemForPage( int page )
    {
        // Cleared before the page-0 check, so page 0 gives an empty page.
        m_pageList.Clear();
        //每次跳转清除数据

        List<int> itemlist = new List<int>();
        if (page == 0)
            return;

        // Page p covers indices (p-1)*4 to p*4-1. For example, page 2 with 6 favourites gives
        // indices 4 and 5; with more favourites, indices past 7 are rejected by the check below.
        for (int i = (page - 1) * 4 ; i < Singleton<PokedexCollectProxy>.instance.getCollectArr.Count; i++)
        {
            //筛选前一页
            if (i < page * 4)
            {
                itemlist.Add(Singleton<PokedexCollectProxy>.instance.getCollectArr[i]);
            }
        }
        m_pageList.AddRange(itemlist);
    }

    // 获取套装奖励数组
    public List<KeyValuePair<int, int>> getPrizeArr { get { return listArr; } }

    public void Prize( string str)
    {
        //清除数据
        listArr.Clear();
        //str 101-1|201-1|301-1
        if (string.IsNullOrEmpty(str))
            return;
        // Each segment must be key-value with both parts readable by int.Parse. For example,
        // 101-1|201-2 gives (101,1) and then (201,2).
        string[] arrStr = str.Split(new char[] {'|'});
        foreach( var item in arrStr )
        {
            //101-1
            string[] arr = item.Split( new char[] { '-' } );
            int key = int.Parse(arr[0]);
            int value = int.Parse(arr[1]);
            KeyValuePair<int, int> pair = new KeyValuePair<int,int>(key, value);
            listArr.Add(pair);
        }
    }
}
