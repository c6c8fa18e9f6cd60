using SDO;

/// <summary>
/// The wedding room asks the couple whether they marry: the groom and the bride each answer a
/// confirm box naming the other, and the answer goes to the room. Anyone else has nothing to
/// answer, and the hint passes.
/// </summary>
public class AskForMarryHint : Hint
{
    public WeddingRoomInfo roomInfo;

    public AskForMarryHint(WeddingRoomInfo roomInfo)
    {
        this.roomInfo = roomInfo;
    }

    /// <summary>
    /// The hint shows itself in a message box.
    /// </summary>
    public override string panelPath
    {
        get { return null; }
    }

    public override void Show()
    {
        long myId = RoleManager.instance.RoleId;
        if (roomInfo == null || !roomInfo.IsCouple(myId))
        {
            Singleton<HintProxy>.instance.ShowNext(true);
            return;
        }
        long partnerId = myId == roomInfo.groomRoleId ? roomInfo.brideRoleId : roomInfo.groomRoleId;
        PlayerPublicInfo partner = RoleManager.instance.GetRoleInfoInCache(partnerId);
        string partnerName = partner != null ? partner.Nick : string.Empty;
        Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("ask_marry", partnerName), result =>
        {
            new WaitForResp<GASAnswerMarryReq, GASAnswerMarryResp>(new GASAnswerMarryReq
            {
                nRoleID = myId,
                answer = result == MessageBoxManager.Result.OK ? Answer.AN_AGREE : Answer.AN_REJECT,
            });
            Singleton<HintProxy>.instance.ShowNext(true);
        });
    }
}
