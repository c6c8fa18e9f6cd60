using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A red packet just announced, offered to the player: who sent it, their message and whether
/// the amounts are random. The open button tries to catch it (Action_Open), the check button
/// shows who caught it (Action_CheckOthers); both with the packet's id.
/// </summary>
public class OpenPacketPanel : BaseDialogPanel
{
    public static Action<int> Action_Open;
    public static Action<int> Action_CheckOthers;

    public UILabel nameLabel;
    public UITexture photo;
    public UILabel messageLabel;
    public UISprite randomSprite;
    public UIButton openBtn;
    public UIButton checkBtn;
    public UIButton closeBtn;

    int m_BagId;

    protected override void Awake()
    {
        base.Awake();
        EventDelegate.Add(openBtn.onClick, () =>
        {
            if (Action_Open != null)
            {
                Action_Open(m_BagId);
            }
        });
        EventDelegate.Add(checkBtn.onClick, () =>
        {
            if (Action_CheckOthers != null)
            {
                Action_CheckOthers(m_BagId);
            }
        });
        EventDelegate.Add(closeBtn.onClick, Close);
    }

    /// <summary>
    /// Shows the packet: random 0 is a packet of equal shares, any other value random shares.
    /// </summary>
    public void InitPanel(int bagId, long ownerId, string message, int random)
    {
        m_BagId = bagId;
        messageLabel.text = message ?? string.Empty;
        randomSprite.spriteName = random == 0 ? "random1" : "random";
        nameLabel.text = ownerId.ToString();
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(ShowOwner(bagId, ownerId));
    }

    IEnumerator ShowOwner(int bagId, long ownerId)
    {
        RefData<PlayerPublicInfo> owner = new RefData<PlayerPublicInfo>();
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetSimpleRolePublic(ownerId, owner));
        // Another packet may have been shown meanwhile.
        if (owner.data == null || this == null || bagId != m_BagId)
        {
            yield break;
        }
        nameLabel.text = owner.data.Nick;
        UISetUITexturePath.Get(photo.gameObject).SetPath(RoleManager.HeadPhotoUrl((SDO.Gender)owner.data.Gender, 0u));
    }
}
