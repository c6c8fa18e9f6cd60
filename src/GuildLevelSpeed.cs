using System.Collections;
using UnityEngine;

/// <summary>
/// Speeding up the building of one of the guild's facilities: paid with the guild's money (option
/// 0), its speed-up stones (1) or its second kind of speed-up stones (2), each shown with what the
/// guild holds of it.
/// </summary>
public class GuildLevelSpeed : BaseDialogPanel
{
    /// <summary>
    /// The guild's two kinds of speed-up stones.
    /// </summary>
    private const int StoneItemId = 1351;
    private const int Stone2ItemId = 5310;

    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public GameObject m_MoneyOption;
    public GameObject m_StoneOption;
    public GameObject m_Stone2Option;
    public UILabel m_MoneyLabel;
    public UILabel m_StoneLabel;
    public UILabel m_Stone2Label;
    public GameObject m_CloseButton;

    private SDO.GuildBuildType m_Type;
    private bool m_Sending;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_MoneyOption).onClick = delegate(GameObject go) { SpeedUp(0); };
        UIEventListener.Get(m_StoneOption).onClick = delegate(GameObject go) { SpeedUp(1); };
        UIEventListener.Get(m_Stone2Option).onClick = delegate(GameObject go) { SpeedUp(2); };
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// The facility to speed up, with what the guild holds to pay for it.
    /// </summary>
    public void Init(SDO.GuildBuildType type)
    {
        m_Type = type;
        m_NameLabel.text = Singleton<StringTableReader>.instance.GetItem(type.ToString());
        m_LevelLabel.text = "LV." + Singleton<GuildProxy>.instance.GetGuildUpInfoLevel(type);
        SDO.GuildInfo guild = Singleton<GuildProxy>.instance.myGuildInfo;
        uint stones = 0;
        uint stones2 = 0;
        if (guild != null)
        {
            foreach (SDO.ItemBase item in guild.guildItemList)
            {
                if (item.nItemID == StoneItemId)
                {
                    stones = item.nQuantity;
                }
                else if (item.nItemID == Stone2ItemId)
                {
                    stones2 = item.nQuantity;
                }
            }
        }
        m_MoneyLabel.text = guild != null ? guild.money.ToString() : "0";
        m_StoneLabel.text = stones.ToString();
        m_Stone2Label.text = stones2.ToString();
    }

    void SpeedUp(int option)
    {
        if (m_Sending)
        {
            return;
        }
        StartCoroutine(SendSpeedUp(option));
    }

    /// <summary>
    /// The window closes once the server has answered; a refusal is shown by the request.
    /// </summary>
    IEnumerator SendSpeedUp(int option)
    {
        m_Sending = true;
        yield return StartCoroutine(Singleton<GuildProxy>.instance.Req_GuildQuickened(m_Type, option));
        m_Sending = false;
        Close();
    }
}
