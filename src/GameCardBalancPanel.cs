/*
 * Shows a timed result list for a chest outcome. InitData copies parallel arrays of role ids,
 * gained items and prices into lists and sizes the wrap to the gained-item count. Each row then
 * shows the role's VIP icon, name, cash and first gained item. The panel counts down five seconds
 * on a label and closes itself. When sharing is open, a share button captures the screen at end of
 * frame and opens the share view with a string-table text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameCardBalancPanel : BaseDialogPanel
{
    public UILabel CountDownLabel;
    public UIWrapContentEx wrap;
    public UIButton ShareBtn;
    List<long> roleIds = new List<long>();
    List<SDO.ItemGained> datas = new List<SDO.ItemGained>();
    List<int> cashs = new List<int>();
    protected override void Awake()
    {
        base.Awake();
        wrap.onInitializeItem += ListRenderHandler;
        if (ShareBtn != null)
        {
            if (ShareProxy.IsOpen())
            {
                Utility.Show(ShareBtn.gameObject);
                EventDelegate.Add(ShareBtn.onClick, ShareBtnHandler);
            }
            else
            {
                Utility.Hide(ShareBtn.gameObject);
            }
        }

        // The wrap starts with no rows, so nothing renders before InitData supplies data.
        wrap.ResetContent(0);
    }

    void InitData(UIData<SDO.GASChestResultNoti> data)
    {
        datas.Clear();
        roleIds.Clear();
        cashs.Clear();
        roleIds.AddRange(data.data.arrRoleID);
        datas.AddRange(data.data.arrItemGained);
        cashs.AddRange(data.data.arrPrice);
        // Row count follows the gained-item list only; the render handler returns early for an
        // index missing from the role or price list, so rows beyond a shorter array are left
        // unfilled.
        wrap.ResetContent(datas.Count);
    }

    void Start()
    {
        StartCoroutine(AutoCloseHandler());
    }

    IEnumerator AutoCloseHandler()
    {
        int count = 5;
        while (count > 0)
        {
            // The label shows 5, 4, 3, 2 and 1, each for one second, before Close is called.
            this.CountDownLabel.text = string.Format("{0}秒后自动关闭", count);
            yield return new UnityEngine.WaitForSeconds(1.0f);
            count--;
        }
        Close();
    }

    void ListRenderHandler(UnityEngine.GameObject go, int realIndex, int rowIndex)
    {
        if (realIndex < 0 || realIndex >= datas.Count)
        {
            return;
        }

        if (realIndex < 0 || realIndex >= roleIds.Count)
        {
            return;
        }

        if (realIndex < 0 || realIndex >= cashs.Count)
        {
            return;
        }

        int cash = cashs[realIndex];
        long roleId = roleIds[realIndex];
        SDO.ItemGained roleCash = datas[realIndex];

        UISprite vipSprite = GameUtils.GetComponentInChildrenByName<UISprite>(go, "VIPIcon");
        NGUIUtil.SetVipSprite(vipSprite, roleId);

        UILabel roleName = GameUtils.GetComponentInChildrenByName<UILabel>(go, "RoleNameLabel");
        NGUIUtil.SetRoleName(roleName, roleId);

        UILabel totalCash = GameUtils.GetComponentInChildrenByName<UILabel>(go, "TotalCashLabel");
        totalCash.text = cash.ToString();

        UILabel itemName = GameUtils.GetComponentInChildrenByName<UILabel>(go, "ItemName");

        UILabel itemCount = GameUtils.GetComponentInChildrenByName<UILabel>(go, "ItemCount");

        UITexture itemIcon = GameUtils.GetComponentInChildrenByName<UITexture>(go, "ItemIcon");

        // Only the first gained item is shown; with no items, the name, count and icon labels are
        // cleared.
        itemName.text = string.Empty;
        itemCount.text = string.Empty;
        itemIcon.mainTexture = null;
        if (roleCash.arrItemBase.Count > 0)
        {
            SDO.ItemBase itemBase = roleCash.arrItemBase[0];
            ItemData itemData = Singleton<ItemReader>.instance.GetItem((uint)itemBase.nItemID);
            if (itemData != null)
            {
                itemName.text = itemData.Name;
                itemCount.text = "X" + itemBase.nQuantity;

                NGUIUtil.SetUITexturePath(itemIcon, StoreProxy.GetItemIconPath(itemData));
            }
        }
    }

    void ShareBtnHandler()
    {
        StartCoroutine(ScreenShotAndShare());
    }

    public System.Collections.IEnumerator ScreenShotAndShare()
    {
        // Waiting for end of frame lets the capture include the fully drawn frame; a null capture
        // ends the coroutine without opening the share view.
        yield return new UnityEngine.WaitForEndOfFrame();

        UnityEngine.Texture2D screen = TakeScreenShot.CaptureImage(gameObject, UnityEngine.Screen.width, UnityEngine.Screen.height);
        if (screen == null)
        {
            yield break;
        }

        yield return null;

        string sharecontent = Singleton<StringTableReader>.instance.GetItem("sharecontent");
        ShareProxy.ShowScreenshotView(screen, sharecontent, null);
        yield break;
    }
}
