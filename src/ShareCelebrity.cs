using System.Collections.Generic;
using UnityEngine;
using SDO;

/// <summary>
/// An entry of the photo vote, opened to vote for it or share it: the entrant's name and picture,
/// a button that gives the entry a like while the vote is open, and one that shares the picture
/// with a text asking others to vote for it.
/// </summary>
public class ShareCelebrity : BaseDialogPanel
{
    public UILabel m_NameLabel;
    public UITexture m_Picture;
    public GameObject m_VoteButton;
    public GameObject m_ShareButton;
    public GameObject m_CloseButton;

    private long m_RoleId;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_VoteButton).onClick = delegate(GameObject go)
        {
            CelebrityProxy proxy = Singleton<CelebrityProxy>.instance;
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(proxy.GetEnmVoteActOptVoteReq(proxy.ActIndex, m_RoleId, new List<ItemBase>()));
            Close();
        };
        UIEventListener.Get(m_ShareButton).onClick = delegate(GameObject go)
        {
            string text = string.Format(Singleton<StringTableReader>.instance.GetItem("CelebrityShare"), m_NameLabel.text, m_RoleId);
            ShareProxy.ShowScreenshotView(m_Picture.mainTexture as Texture2D, text, null);
            Close();
        };
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// The entrant the window is about; voting shows only while the vote is open.
    /// </summary>
    public void SetHandler(long roleId)
    {
        m_RoleId = roleId;
        NGUIUtil.SetRoleName(m_NameLabel, roleId);
        VotePlayerProfile profile = FindProfile(roleId);
        if (profile != null && !string.IsNullOrEmpty(profile.pictureURL))
        {
            UISetUITexturePath.Get(m_Picture.gameObject).SetPic(profile.pictureID, profile.pictureURL);
        }
        m_VoteButton.SetActive(Singleton<CelebrityProxy>.instance.IsZan());
    }

    /// <summary>
    /// The entrant's profile among those the proxy holds: the player's own, the page shown, or the
    /// top of the board.
    /// </summary>
    static VotePlayerProfile FindProfile(long roleId)
    {
        CelebrityProxy proxy = Singleton<CelebrityProxy>.instance;
        if (proxy.My_playerProfile != null && proxy.My_playerProfile.roleID == roleId)
        {
            return proxy.My_playerProfile;
        }
        foreach (List<VotePlayerProfile> list in new List<VotePlayerProfile>[] { proxy.m_playerProfileArr, proxy.m_TopplayerProfileArr })
        {
            if (list == null)
            {
                continue;
            }
            VotePlayerProfile profile = list.Find((p) => p.roleID == roleId);
            if (profile != null)
            {
                return profile;
            }
        }
        return null;
    }
}
