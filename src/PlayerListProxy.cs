/*
 * Holds the result of the latest level for the player list panel and opens that panel.
 */
using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;
using Random = UnityEngine.Random;

//全球玩家比赛的数据

public class PlayerListProxy : Singleton<PlayerListProxy>
{
	public int start;
	public List<ItemBase> gift;
	public int succse;
	public int score;
	public int curLevelId;
	public PlayerListProxy(){
		gift = new List<ItemBase>();
	}

    public void RegisterEvent()
    {
       
    } 
	
	public void SetAvInfo(PDBGradeAvatarResp info)
	{
	}
	//更新获得的星星箱子
	public void SaveTaskGiftInfo(int levelId,int start,int succse,List<ItemBase> gift,int score)
	{
		// The gift list is kept by reference and replaces the list made in the constructor.
		this.start = start;
		this.gift = gift;
		this.succse = succse;
		this.score = score;
		this.curLevelId = levelId;
		// Only a panel that already exists is updated, and the stored fields keep the values for
		// later reads.
		PlayerListPanel a = UIManager.instance.GetPanelComp<PlayerListPanel>(UIPath.PlayerListPanel,false);
		if(a != null)
		{
			a.SetGift(levelId, start,succse,gift,score);
		}
	}
    public void Receive()
    {
    }
     //分享
    public void Share()
    {
    }
     //再来一次
    public void Again()
    {
    }
    public void ToContinue()
    {
    }

    public void Show()
	{
		// Opens the panel asynchronously with an empty load callback.
		UIManager.instance.AddPanelAsync(UIPath.PlayerListPanel,delegate(GameObject go)
        {
        }
        );
	}
}
