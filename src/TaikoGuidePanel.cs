using System;
using UnityEngine;

/// <summary>
/// The drum play's guide: the player's name, id and score, and one key at a time to play, of its
/// type (m_Keys[type]) and length, with a hand pointing at it while guided. Playing the key reports
/// it to the action given with it.
/// </summary>
public class TaikoGuidePanel : BaseDialogPanel
{
    /// <summary>
    /// The player's line of the guide: name, role id and score.
    /// </summary>
    public class RoleInfo : MonoBehaviour
    {
        public UILabel m_Name;
        public UILabel m_RoleId;
        public UILabel m_Score;

        public void SetRoleInfo(string nick, long roleId)
        {
            m_Name.text = nick;
            m_RoleId.text = roleId.ToString();
        }

        public void SetScore(string score)
        {
            m_Score.text = score;
        }
    }

    public RoleInfo m_Role;
    public GameObject m_ContentRoot;

    /// <summary>
    /// The key of each type; a tap on the shown one plays it.
    /// </summary>
    public GameObject[] m_Keys;

    /// <summary>
    /// The bar of a key that is held, as wide as its length.
    /// </summary>
    public UISprite m_LongBar;
    public GameObject m_Hand;

    int m_KeyIndex = -1;
    Action<int, int> m_CompleteKeyAction;

    protected override void Awake()
    {
        base.Awake();
        foreach (GameObject key in m_Keys)
        {
            key.SetActive(false);
            UIEventListener.Get(key).onClick = delegate(GameObject go)
            {
                PlayKey();
            };
        }
        m_LongBar.gameObject.SetActive(false);
        m_Hand.SetActive(false);
    }

    public void SetContentRootActive(bool active)
    {
        m_ContentRoot.SetActive(active);
    }

    /// <summary>
    /// Shows key index of the play: its type, its length (0 for a tap), and the guiding hand when
    /// guide. completeKeyAction gets the index and the judgement (a CheckType) once it is played.
    /// </summary>
    public void LoadKey(int index, int keyType, int keyLong, bool guide, Action<int, int> completeKeyAction)
    {
        m_KeyIndex = index;
        m_CompleteKeyAction = completeKeyAction;
        for (int i = 0; i < m_Keys.Length; ++i)
        {
            m_Keys[i].SetActive(i == keyType);
        }
        m_LongBar.gameObject.SetActive(keyLong > 0);
        if (keyLong > 0)
        {
            m_LongBar.width = keyLong;
        }
        m_Hand.SetActive(guide);
    }

    void PlayKey()
    {
        if (m_KeyIndex < 0)
        {
            return;
        }
        int index = m_KeyIndex;
        Action<int, int> action = m_CompleteKeyAction;
        m_KeyIndex = -1;
        m_CompleteKeyAction = null;
        foreach (GameObject key in m_Keys)
        {
            key.SetActive(false);
        }
        m_LongBar.gameObject.SetActive(false);
        m_Hand.SetActive(false);
        if (action != null)
        {
            action(index, (int)CheckType.Perfect);
        }
    }
}
