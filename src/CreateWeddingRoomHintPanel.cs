/*
 * Shows a wedding room hint dialog with the hosts' names, photos and room number, and lets the
 * player join that room by link. It closes itself after five seconds, and every close asks the
 * hint queue to show its next entry.
 */
using System.Collections.Generic;
using System.Collections;

public class CreateWeddingRoomHintPanel : BaseDialogPanel
{
    public UIButton EnterRoomBtn;
    public UILabel HostRoleNameLabel;
    public UILabel HostLoverRoleNameLabel;
    public UITexture HostPhotoTexture;
    public UITexture HostLoverPhotoTexture;
    public UIToggle NeverShowToggle;
    public UILabel RoomIndexLabel;

    private SDO.RoomListInfo roomList;

    void Start()
    {
        // The toggle is the inverse of WaitingRoomManager.ShowWeddingHint, so a checked box means
        // the hint stays hidden; the change handler writes the inverse back.
        NeverShowToggle.value = !WaitingRoomManager.ShowWeddingHint;
        EventDelegate.Add(EnterRoomBtn.onClick, EnterRoomHandler);
        EventDelegate.Add(NeverShowToggle.onChange, NeverShowToggleChanged);
        StartCoroutine(AutoClose());
    }

    private void NeverShowToggleChanged()
    {
        WaitingRoomManager.ShowWeddingHint = !NeverShowToggle.value;
    }


    IEnumerator AutoClose()
    {
        int count = 5;
        while (count > 0)
        {
            yield return new UnityEngine.WaitForSeconds(1.0f);
            count--;
        }
        Close();
    }

    void EnterRoomHandler()
    {
        // The join request is sent only after the UI package check passes; if the check fails,
        // nothing happens.
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.CheckAndLoadPackage(MultiExternalPackage.UI)) return;
        SingletonMonoBehaviour<WaitingRoomManager>.instance.JoinRoom(roomList.nRoomIndex, SDO.JoinMeans.JM_Link);
    }

    void InitData(UIData<SDO.RoomListInfo> data)
    {
        roomList = data.data;
        if (roomList != null)
        {
            NGUIUtil.SetRoleName(HostRoleNameLabel, roomList.nHostID);
            NGUIUtil.SetRoleName(HostLoverRoleNameLabel, roomList.nHostLoverID);
            NGUIUtil.SetRolePhotoIcon(HostPhotoTexture, roomList.nHostID);
            NGUIUtil.SetRolePhotoIcon(HostLoverPhotoTexture, roomList.nHostLoverID);
            RoomIndexLabel.text = Singleton<StringTableReader>.instance.GetItem("RoomIndexLabel",WaitingRoomManager.GetRoomIdString(roomList.nRoomID));
        }
    }

    void Update()
    {

    }

    public override void Close()
    {
        base.Close();
        
        // This runs after the base close on every close, the timed close included, so queued hints
        // keep advancing.
        Singleton<HintProxy>.instance.ShowNext(true);
    }
}
