/*
 * Dialog for buying a limited daily number of asset purchases with Gfruit, either one at a time or
 * all remaining at once. Start finds the buttons, hooks their clicks and the proxy's buy response,
 * and fills the labels; OnDestroy removes those same handlers. Prices come from AssetReader by
 * purchase type and purchase number, falling back to the type's largest entry when that number has
 * no row. A successful response refreshes the labels.
 */
using System;
using System.Collections.Generic;
using SDO;
using sdolib;
using UnityEngine;


public class GCoinBuyPanel : BaseDialogPanel {

    private GameObject buyBtn;
    private GameObject buyAllBtn;
    private GameObject closeBtn;
    private PhysicalBuyProxy.GCoinConfirmVO curConfirmVO;

    private static Action blf;

    void Start()
    {
        this.closeBtn = base.gameObject.transform.Find("root/Close").gameObject;
        this.buyBtn = base.gameObject.transform.Find("root/buyBtn").gameObject;
        this.buyAllBtn = base.gameObject.transform.Find("root/buyAllBtn").gameObject;
        UIEventListener.Get(this.closeBtn).onClick += this.closeHandler;
        UIEventListener.Get(this.buyBtn).onClick += this.buyHandler;
        UIEventListener.Get(this.buyAllBtn).onClick += this.buyHandler;
        PhysicalBuyProxy.instance.buyAssetRespHandler += this.buyAssetBack;
        this.setInfo();
    }
    /// <summary>
    /// Both buy buttons share this handler and are told apart by object name; anything not named
    /// buyBtn is treated as buy-all.
    /// </summary>
    void buyHandler(GameObject btn)
    {
        if (btn.name == "buyBtn")
        {
            int haveBuyCount = PhysicalBuyProxy.instance.getAssetBuyCount();

            // The next purchase's price is keyed by its ordinal: after 2 purchases the key is
            // (type, 3).
            AssetReader.TKey tKey = new AssetReader.TKey((int)PhysicalBuyProxy.instance.curBuyType, haveBuyCount + 1);
            AssetReader.TInfo info = Singleton<AssetReader>.instance.GetItem(tKey);
            if (info == null)
            {
                info = Singleton<AssetReader>.instance.GetLargest((int)PhysicalBuyProxy.instance.curBuyType);
            }
            if (info == null) return;
            Dictionary<AssetType, int> cost = new Dictionary<AssetType, int>();
            cost.Add(AssetType.AssetType_Gfruit, info.Cost);
            // The request for one unit is handed to StoreProxy.CheckEnoughAsset_AndAction together
            // with the price rather than sent directly.
            if (!StoreProxy.CheckEnoughAsset_AndAction(cost, () =>
                {
                    PDBBuyAssetReq req = new PDBBuyAssetReq();
                    req.nRoleID = RoleManager.instance.RoleId;
                    req.assetType = (int)PhysicalBuyProxy.instance.curBuyType;
                    req.nCount = 1;
                    PhysicalBuyProxy.instance.AssetBuyReq(req);

                }))
            {
                return;
            }
        }
        else
        {
            int haveBuyCount = PhysicalBuyProxy.instance.getAssetBuyCount();
            int maxCount = VIPReader.GetVipValue(VIPConfigType.VIPConfigType_BuyPhysicalLimit, RoleManager.instance.RoleVipLevel);
            // Remaining purchases are the VIP limit minus those already made; with none left
            // nothing happens.
            int buyCount = maxCount - System.Convert.ToInt32(haveBuyCount);
            if (buyCount <= 0)
                return;

            int costTotal = 0;

            // Adds up each remaining purchase's own price: with a limit of 5 and 2 bought, keys 3,
            // 4 and 5 are summed, any missing key is priced at the largest entry, and it is
            // skipped only if no entry exists at all.
            for (int i = 0; i < buyCount; i++)
            {
                AssetReader.TKey tKey = new AssetReader.TKey((int)PhysicalBuyProxy.instance.curBuyType, haveBuyCount + 1 + i);
                AssetReader.TInfo info = Singleton<AssetReader>.instance.GetItem(tKey);
                if (info == null)
                {
                    info = Singleton<AssetReader>.instance.GetLargest((int)PhysicalBuyProxy.instance.curBuyType);
                }
                if (info == null) continue;
                costTotal += info.Cost;
            }

            // The total goes into a confirmation object kept in curConfirmVO, whose OK callback is
            // buy5Handler.
            PhysicalBuyProxy.GCoinConfirmVO vo = new PhysicalBuyProxy.GCoinConfirmVO();
            vo.money = costTotal;
            vo.coin = PhysicalBuyProxy.gcoinCounteach * buyCount;
            vo.count = buyCount;
            vo.OKCallback += this.buy5Handler;
            this.curConfirmVO = vo;
            PhysicalBuyProxy.instance.ShowGCoinConfirmPanel(vo);
        }
    }


    /// <summary>
    /// Runs after confirmation: the cost is read from the proxy's confirmVO, while the unit count
    /// comes from curConfirmVO saved by buyHandler.
    /// </summary>
    void buy5Handler()
    {
        Dictionary<AssetType, int> cost = new Dictionary<AssetType, int>();
        cost.Add(AssetType.AssetType_Gfruit, PhysicalBuyProxy.instance.confirmVO.money);
        if (!StoreProxy.CheckEnoughAsset_AndAction(cost, () =>
        {
            PDBBuyAssetReq req = new PDBBuyAssetReq();
            req.nRoleID = RoleManager.instance.RoleId;
            req.assetType = (int)PhysicalBuyProxy.instance.curBuyType;
            req.nCount = curConfirmVO.count;
            PhysicalBuyProxy.instance.AssetBuyReq(req);
        }))
        {
            return;
        }
    }

    private void setInfo()
    {
        int haveBuyCount = PhysicalBuyProxy.instance.getAssetBuyCount();

        int maxCount = VIPReader.GetVipValue(VIPConfigType.VIPConfigType_BuyPhysicalLimit, RoleManager.instance.RoleVipLevel);

        int canBuyCount = maxCount - System.Convert.ToInt32(haveBuyCount);
        UILabel canNum = base.gameObject.transform.Find("root/ToadyCan").gameObject.GetComponent<UILabel>();
        // The remaining count is clamped at 0 for display, so 6 bought against a limit of 5 shows
        // 0/5.
        canBuyCount = canBuyCount < 0 ? 0 : canBuyCount;
        canNum.text = canBuyCount + "/" + maxCount;

        UILabel costValue = base.gameObject.transform.Find("root/needMoney").gameObject.GetComponent<UILabel>();
        AssetReader.TKey tKey = new AssetReader.TKey((int)PhysicalBuyProxy.instance.curBuyType, haveBuyCount + 1);
        AssetReader.TInfo info = Singleton<AssetReader>.instance.GetItem(tKey);
        if (info == null)
        {
            info = Singleton<AssetReader>.instance.GetLargest((int)PhysicalBuyProxy.instance.curBuyType);
        }
        // Shows 0 when neither the next purchase's row nor a largest row exists.
        if (info == null)
        {
            costValue.text = "0";
        }
        else 
        {
            costValue.text = info.Cost.ToString();
        }

        UILabel toatalValue = base.gameObject.transform.Find("root/getGCoinNum").gameObject.GetComponent<UILabel>();
        toatalValue.text = PhysicalBuyProxy.gcoinCounteach.ToString();
        
        UIButton btn1 = this.buyBtn.GetComponent<UIButton>();
        UIButton btn5 = this.buyAllBtn.GetComponent<UIButton>();


        // Both buttons are grayed when no purchases remain and ungrayed otherwise.
        if (canBuyCount <= 0)
        {
            UIGrayWidget.Get(btn1.gameObject).Gray = true;
            UIGrayWidget.Get(btn5.gameObject).Gray = true;
        }
        else
        {
            UIGrayWidget.Get(btn1.gameObject).Gray = false;
            UIGrayWidget.Get(btn5.gameObject).Gray = false;
        }
    }

    /// <summary>
    /// 购买体力 买果回调函数
    /// </summary>
    /// <param name="resp"></param>
    private void buyAssetBack(PDBBuyAssetResp resp)
    {
        DebugerLog.Log("buy ok asset!");

        // Only error code 0 shows messages and refreshes the labels; a critical multiplier above 1
        // adds a second message with that multiplier.
        if (resp.nErrorCode == 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(LanguageManager.Get("GcoinSuccess"));
            if (resp.nCriMul > 1)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("critical") + "x" + resp.nCriMul);
            }
            this.setInfo();
        }

    }


    void closeHandler(GameObject btn)
    {
        base.Close();
    }

    void OnDestroy()
    {
        UIEventListener.Get(this.buyBtn).onClick -= this.buyHandler;
        UIEventListener.Get(this.buyAllBtn).onClick -= this.buyHandler;
        UIEventListener.Get(this.closeBtn).onClick -= this.closeHandler;
        PhysicalBuyProxy.instance.buyAssetRespHandler -= this.buyAssetBack;
        this.buyBtn = null;
        this.buyAllBtn = null;
    }


}
