/*
 * Handles buying stamina, energy and G-coin assets. ShowPanel records curBuyType, which the
 * no-argument getters read to pick the item ID, daily count, name and config type. The confirm
 * panel reads confirmVO, which ShowGCoinConfirmPanel sets. Requests go out through AssetBuyReq,
 * and the network reply lands in AssetBuyResp, which bumps the player's daily buy counters and
 * then hands the reply to buyAssetRespHandler. The stamina helpers turn a server time in seconds
 * into countdowns on a 360-second recovery cycle.
 */
using System;
using SDO;
using UnityEngine;

public class PhysicalBuyProxy : SingletonMonoBehaviour<PhysicalBuyProxy>
{

	/// <summary>
	/// Set by ShowPanel; until then it holds the enum's zero value.
	/// </summary>
	public AssetType curBuyType;
    /// <summary>
    /// Called with every buy reply, successful or not, after the counters are updated.
    /// </summary>
    public Action<PDBBuyAssetResp> buyAssetRespHandler;
    public GCoinConfirmVO confirmVO;
    public struct StaminaTipInfo
    {
        public int startServerTime;
        public int buyCount;
    }

    /// <summary>
    /// Carries the amounts and callbacks for the G-coin confirmation panel, and is stored whole in
    /// confirmVO.
    /// </summary>
    public struct GCoinConfirmVO{
        public int money;         //扣的钻石
        public int coin;          //得到的活动劵
        public int count;         //购买的数量
        public Action OKCallback;          //确认回调
        public Action CancelCallBack;      //取消回调
        public GCoinConfirmVO(int _money, int _coin, int _count, Action ok, Action cancel)
        {
            money = _money;
            coin = _coin;
            count = _count;
            OKCallback = ok;
            CancelCallBack = cancel;
        }
    }

    public static int recoverStaminaTime = 360;// 回复体力时间点
     
    public static int energe = 254; // 体能物品ID
	public static int	stamina	= 327; // 体力物品ID
    public static int gcoinCounteach = 5000;//每次购买数量

    public void RegisterEvent()
    {
        // Must run before any buy request, so that replies with this message ID reach
        // AssetBuyResp.
        NetworkManager.instance.Register(Convert.ToUInt16(MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_BUY_ASSET_RESP), AssetBuyResp);
    }

	public void ShowPanel(AssetType type)
    {
        curBuyType = type;

        // Energy and stamina share one panel and G-coin has its own. Any other type opens nothing
        // but is still stored.
        if (type == AssetType.AssetType_Energy || type == AssetType.AssetType_Stamina)
        {
            UIManager.instance.AddPanelAsync(UIPath.PhysicalBuyPanel);
        } else if (type == AssetType.AssetType_GCoin ){
            UIManager.instance.AddPanelAsync(UIPath.GCoinBuyPanel);
        }
    }

    public void RefreshPhysicalBuyPanel( )
    {
        PhysicalBuyPanel panel = UIManager.instance.GetComponent<PhysicalBuyPanel>();
        if (panel == null)
        {
            return;
        }
        panel.setInfo();
    }

    public void ShowGCoinConfirmPanel(GCoinConfirmVO vo)
    {
        confirmVO = vo;
        UIManager.instance.AddPanelAsync(UIPath.GCoinBuyConfirmPanel);
    }


	/// <summary>
	/// Returns 0 for G-coin and for any type other than energy or stamina.
	/// </summary>
	public int getAseetItemID()
	{
		if (curBuyType == AssetType.AssetType_Energy)
		{
			return energe;
		}
		else if (curBuyType == AssetType.AssetType_Stamina)
		{
			return stamina;
		}
		return 0;
	}

    /// <summary>
    /// Energy has no daily counter here, so it reads 0, as does any unlisted type.
    /// </summary>
    public int getAssetBuyCount()
    {
        int buyCount = 0;
        if (curBuyType == AssetType.AssetType_Stamina)
        {
            buyCount = (int)SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTodayStaminaCnt;
        }
        else if (curBuyType == AssetType.AssetType_Energy)
        {
        }
        else if (curBuyType == AssetType.AssetType_GCoin)
        {
            buyCount = (int)SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTodayGCoinCnt;
        }
        return buyCount;
    }

    public int getAssetBuyCount(AssetType type)
    {
        int buyCount = 0;
        if (type == AssetType.AssetType_Stamina)
        {
            buyCount = (int)SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTodayStaminaCnt;
        }
        else if (type == AssetType.AssetType_Energy)
        {
        }
        else if (type == AssetType.AssetType_GCoin)
        {
            buyCount = (int)SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTodayGCoinCnt;
        }
        return buyCount;
    }

	public string getAssetName()
	{
		string s = string.Empty;
		if (curBuyType == AssetType.AssetType_Stamina)
		{
			s = LanguageManager.Get("Stamina");
		}
		else if (curBuyType == AssetType.AssetType_Energy)
		{
			s = LanguageManager.Get("Energe");
		}
		return s;
	}

	public int getAssetTypeInConfig()
	{
		AssetType type = curBuyType;
		return getAssetTypeInConfig(type);
	}

    /// <summary>
    /// Maps stamina to 1, energy to 2, G-coin to 3 and anything else to 0.
    /// </summary>
    public int getAssetTypeInConfig(AssetType type)
    {
        int ret = 0;
        if (type == AssetType.AssetType_Stamina)
        {
            ret = 1;
        }
        else if (type == AssetType.AssetType_Energy)
        {
            ret = 2;
        }
        else if (type == AssetType.AssetType_GCoin)
        {
            ret = 3;
        }
        return ret;
    }

    public void AssetBuyReq(PDBBuyAssetReq req)
    {
        NetworkManager.instance.sendOneMsg(req);
    }

    public void AssetBuyResp(object _resp)
    {
        // The cast assumes the registered message always carries a PDBBuyAssetResp.
        PDBBuyAssetResp resp = (PDBBuyAssetResp)_resp;

        // Counters change only on error code 0.
        if (resp.nErrorCode == 0)
        { 
            // assetType is compared with raw numeric codes. Each matched code adds nCount to one
            // daily counter, and a code with an empty branch or no branch changes none.
            if (resp.assetType == 128)
            {
                SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTodayStaminaCnt += (uint)resp.nCount;
            }
            else if (resp.assetType == 256)
            {
            }
            else if (resp.assetType == 4)
            {
                SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTodayGCoinCnt += (uint)resp.nCount;
            }
			else if (resp.assetType == 3516)
			{
				SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTodayFruitCnt += (uint)resp.nCount;
			}
			else if (resp.assetType == 1351)
			{
				SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTodayStoneCnt += (uint)resp.nCount;
			}
				else if(resp.assetType == 5310) {
				SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nTodayStone2Cnt += (uint)resp.nCount;
			}
        } 

        if (buyAssetRespHandler != null)
        {
            buyAssetRespHandler(resp);
        }
    }

    // 计算下次回复体力倒计时
    public int calculatorNextStaminaTimex(int serverTime)
    {
        // Gives the seconds until the next cycle boundary. At server time 1000, 1000 % 360 is 280,
        // giving 80. On an exact boundary such as 720 the result is a full 360, never 0.
        int count = recoverStaminaTime - serverTime % recoverStaminaTime;

        return count;
    }


    // 计算下次回复体力倒计时
    public String calculatorNextStaminaTime(int serverTime)
    {
        int count = recoverStaminaTime - serverTime % recoverStaminaTime;

        return forMatTime(count);
    }

    // 计算玩家所有体力恢复需要的秒数
    public int calculatorAllStaminaSecond(int serverTime, int num)
    {

        // Zero or negative points need no time.
        if (num <= 0)
        {
            return 0;
        }

        int count = recoverStaminaTime - serverTime % recoverStaminaTime;

        if (num <= 1)
        {
            return count;
        }

        // The first point arrives at the next boundary and each further one a full cycle later. At
        // time 1000 with 3 points, 80 + 2 × 360 = 800.
        count += (num - 1) * recoverStaminaTime;

        return count;
    }

    // 计算玩家所有体力恢复需要的时间
    public String calculatorAllStaminaTime(int serverTime, int num)
    {
        int count = calculatorAllStaminaSecond(serverTime, num);

        String str = forMatTime(count);

        return str;
    }

    // 格式化倒计时字符串
    public String forMatTime(int timeCount){
        // Splits seconds into seconds, minutes and hours, with hours taken modulo 24, so 3725
        // gives 1 hour, 2 minutes and 5 seconds.
        int time1 = timeCount % 60;
        int time2 = (timeCount / 60) % 60;
        int time3 = (timeCount / 60 /60) % 24;


        // Leading zero units are dropped, so 125 prints only minutes and seconds. An inner zero
        // still prints, so 3605 shows 0 minutes.
        if (time3 > 0)
        {
            return time3+ LanguageManager.Get("Hour") + time2 + LanguageManager.Get("Minute") + time1 + LanguageManager.Get("Second");
        }
        else if (time2 > 0)
        {
            return time2 + LanguageManager.Get("Minute") + time1 + LanguageManager.Get("Second");
        }

        return time1 + LanguageManager.Get("Second");
    }

}
