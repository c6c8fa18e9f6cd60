/*
 * Lists a role's wedding records, newest first, and lets the viewer open a record's gift list,
 * replay its video or clear it. InitData may set the role id before Start; otherwise Start falls
 * back to the current role. Start then requests the records from the server and fills the list
 * when no error comes back. Each row stores its WeddingInfo as the parameter of its button
 * listeners so the click handlers can find it. Clearing needs item 7857 in the inventory and a
 * confirmation, and removes the record only after the server replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MyWeddingRecordPanel : BaseDialogPanel
{
    public UIWrapContentEx wrap;

    public UIButton giftCloseBtn;
    public UIWrapContentEx giftList;

    public UnityEngine.GameObject giftBox;

    List<SDO.WeddingInfo> records = new List<SDO.WeddingInfo>();

    List<SDO.WeddingGiftInfo> currentGifts = new List<SDO.WeddingGiftInfo>();
    /// <summary>
    /// long.MinValue marks that InitData supplied no role id, and Start then uses the current role.
    /// </summary>
    long roleId = long.MinValue;
    void InitData(UIData<long> data)
    {
        roleId = data.data;
    }

    IEnumerator Start()
    {
        EventDelegate.Add(giftCloseBtn.onClick, () =>
        {
            Utility.Hide(giftBox);
        });

        if (roleId == long.MinValue)
        {
            roleId = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        }

        wrap.onInitializeItem += ListRenderHandler;
        giftList.onInitializeItem += GiftListRenderHandler;
        Utility.Hide(giftBox);

        // The list is emptied before the request so no rows show while the reply is awaited.
        wrap.ResetContent(0);

        WaitForResp<SDO.GASGetMyWeddingReq, SDO.GASGetMyWeddingResp> net = new WaitForResp<SDO.GASGetMyWeddingReq, SDO.GASGetMyWeddingResp>(
            new SDO.GASGetMyWeddingReq() { nRoleID = roleId });
        yield return StartCoroutine(net);

        if (net.error == null)
        {
            records.Clear();
            records.AddRange(net.resp.arrWeddingInfo);
            // Sorts descending by nCreateTime: comparing x at 100 with y at 200 returns 100, so
            // the record created at 200 comes first.
            records.Sort((x, y) =>
                {
                    return y.nCreateTime - x.nCreateTime;
                });
            wrap.ResetContent(records.Count);
        }

    }

    void ListRenderHandler(UnityEngine.GameObject go, int realIndex, int rowIndex)
    {
        if (realIndex < 0 || realIndex >= records.Count)
        {
            return;
        }

        SDO.WeddingInfo info = records[realIndex];

        string startTime = DateTimeUtils.TimeFormat(info.nCreateTime, "yyyy/MM/dd HH:mm");
        UILabel startTimeLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "StartTimeLabel");
        startTimeLabel.text = startTime;

        UILabel BattleTimeLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "BattleTimeLabel");
        // Duration is end minus create time; for example, 1800 and 5400 pass 3600 to TimeFormat3.
        BattleTimeLabel.text = DateTimeUtils.TimeFormat3(info.nEndTime-info.nCreateTime);

        UnityEngine.GameObject groomGo = GameUtils.FindGameObjectInChildrenByName(go, "Groom");
        SetRoleInfo(groomGo, info.nGroomID);

        UnityEngine.GameObject brideGo = GameUtils.FindGameObjectInChildrenByName(go, "Bride");
        SetRoleInfo(brideGo, info.nBrideID);

        UILabel luxuryLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "LuxuryLabel");
        luxuryLabel.text = info.nLuxury.ToString();

        UILabel cashLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "CashLabel");
        int totalPrice = 0;
        // Gift cash is the sum of nPrice over all gifts, and a sum of 0 or less hides the gift
        // list button.
        foreach (SDO.WeddingGiftInfo gift in info.arrGiftInfo)
        {
            totalPrice += gift.nPrice;
        }
        cashLabel.text = totalPrice.ToString();


        UnityEngine.GameObject giftListBtnGo = GameUtils.FindGameObjectInChildrenByName(go, "GiftListBtn");

        if (totalPrice <= 0)
        {
            Utility.Hide(giftListBtnGo);
        }
        else
        {
            Utility.Show(giftListBtnGo);
            // Each render overwrites the handler and parameter, so a click acts on the record
            // currently drawn in that row.
            UIEventListener.Get(giftListBtnGo).onClick = ShowGiftListHandler;
            UIEventListener.Get(giftListBtnGo).parameter = info;
        }

        UITexture sceneIcon = GameUtils.GetComponentInChildrenByName<UITexture>(go, "SceneIcon");
        string scenePath = Singleton<WeddingItemReader>.instance.GetStagePath((uint)info.nWeddingStage);
        {
            var req = UISetUITexturePath.Get(sceneIcon.gameObject);
            req.SetPath(scenePath);
        }

        UnityEngine.GameObject sceneGo = GameUtils.FindGameObjectInChildrenByName(go, "SceneBox");
        UIEventListener.Get(sceneGo).onClick = PlayRecordHandler;
        UIEventListener.Get(sceneGo).parameter = info;

        UnityEngine.GameObject clearGo = GameUtils.FindGameObjectInChildrenByName(go, "clearBtn");
        if (clearGo != null)
        {
            // The clear button is visible only when the list belongs to the current role, though
            // its handler is bound either way.
            if (roleId == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
            {
                Utility.Show(clearGo);
            }
            else
            {
                Utility.Hide(clearGo);
            }
            UIEventListener.Get(clearGo).onClick = ClearRecordHandler;
            UIEventListener.Get(clearGo).parameter = info;
        }
        UIGrid grid = GameUtils.GetComponentInChildrenByName<UIGrid>(go, "grid");
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Copies the clicked record's gifts into currentGifts, which GiftListRenderHandler reads. It
    /// then shows the gift box and sizes its list to the gift count.
    /// </summary>
    void ShowGiftListHandler(UnityEngine.GameObject go)
    {
        SDO.WeddingInfo info = UIEventListener.Get(go).parameter as SDO.WeddingInfo;
        if (info != null)
        {
            currentGifts.Clear();
            currentGifts.AddRange(info.arrGiftInfo);

            Utility.Show(giftBox);
            giftList.ResetContent(currentGifts.Count);

        }

    }

    void PlayRecordHandler(UnityEngine.GameObject go)
    {
        SDO.WeddingInfo info = UIEventListener.Get(go).parameter as SDO.WeddingInfo;
        if (info != null)
        {
            Singleton<MessageBoxManager>.instance.ShowConfirmBox(
                Singleton<StringTableReader>.instance.GetItem("confirm_playvideo"),
                (result) =>
                {
                    if (result == MessageBoxManager.Result.YES)
                    {
                        // The video loads only when the player confirms with YES.
                        SingletonMonoBehaviour<FriendManager>.instance.LoadWeddingVideo(info.nWeddingID);
                    }
                }, true);

        }
    }

    void ClearRecordHandler(UnityEngine.GameObject go)
    {
        SDO.WeddingInfo info = UIEventListener.Get(go).parameter as SDO.WeddingInfo;
        if (info != null)
        {
            // Without item 7857, the buy panel for that item opens and no confirmation is shown.
            if (Singleton<ItemProxy>.instance.GetItemCountByItemID(7857) <= 0)
            {
                Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel(7857);
                return;
            }

            Singleton<MessageBoxManager>.instance.ShowConfirmBox(
                Singleton<StringTableReader>.instance.GetItem("confirm_clearvideo"),
                (result) =>
                {
                    if (result == MessageBoxManager.Result.YES)
                    {
                        StartCoroutine(DoClearRecord(info));
                    }
                }, true);

        }
    }

    /// <summary>
    /// Sends the clear request for this role and wedding. The record is removed locally and the
    /// list resized only when the reply has no error, so a failed request leaves the row in place.
    /// </summary>
    IEnumerator DoClearRecord(SDO.WeddingInfo info)
    {
        WaitForResp<SDO.GASClearWeddingRecordReq, SDO.GASClearWeddingRecordResp> net = new WaitForResp<SDO.GASClearWeddingRecordReq, SDO.GASClearWeddingRecordResp>(
            new SDO.GASClearWeddingRecordReq()
            {
                nRoleID = roleId,
                nWeddingID = info.nWeddingID
            });
        yield return StartCoroutine(net);

        if (net.error == null)
        {
            if (records.Contains(info))
            {
                records.Remove(info);
            }
            wrap.ResetContent(records.Count);
        }
    }
    /// <summary>
    /// Each part is optional: a missing photo, name or gender child is skipped, so this serves both
    /// the partner boxes and the gift rows.
    /// </summary>
    void SetRoleInfo(UnityEngine.GameObject go, long roleId)
    {
        UITexture iconTexture = GameUtils.GetComponentInChildrenByName<UITexture>(go, "PhotoIcon");
        if (iconTexture != null)
        {
            NGUIUtil.SetRolePhotoIcon(iconTexture, roleId);
        }

        UILabel roleNameLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "RoleNameLabel");
        if (roleNameLabel != null)
        {
            NGUIUtil.SetRoleName(roleNameLabel, roleId);
        }

        UISprite genderSprite = GameUtils.GetComponentInChildrenByName<UISprite>(go, "GenderSprite");
        if (genderSprite != null)
        {
            NGUIUtil.SetRoleGender(genderSprite, roleId, "boy", "girl");
        }

    }

    /// <summary>
    /// Fills one gift row with the giver's details and the gift amount, taken from the list that
    /// ShowGiftListHandler filled.
    /// </summary>
    void GiftListRenderHandler(UnityEngine.GameObject go, int realIndex, int rowIndex)
    {
        if (realIndex < 0 || realIndex >= currentGifts.Count)
        {
            return;
        }

        SDO.WeddingGiftInfo info = currentGifts[realIndex];

        UnityEngine.GameObject playerGo = GameUtils.FindGameObjectInChildrenByName(go, "PlayerBox");
        SetRoleInfo(playerGo, info.nRoleID);

        UILabel cashLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "CashLabel");
        cashLabel.text = info.nPrice.ToString();


    }
}
