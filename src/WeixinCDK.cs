/*
 * Panel where the player types an eight-character code, sees up to three prize slots and copies a
 * displayed ID. Awake builds the slot list from fixed children of m_activesList and wires the
 * buttons. A valid code is lower-cased and raised through the static Action_Conform event, which
 * the proxy handles. The proxy fills the description and slots through SetItemdesc and SetItem and
 * clears the input with clearChar.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WeixinCDK : BaseDialogPanel {

    public GameObject Receive;
    public GameObject copy;

    public GameObject m_activesList;
    public GameObject logo;

    public UILabel dexc;

    public UIInput m_Declaration;

    /// <summary>
    /// Number of prize slots; children of m_activesList named "0" up to one less than this must
    /// exist.
    /// </summary>
    private int ms_PoolsCount = 3;
    private string m_WeixinID = string.Empty;

    private List<FirstItem> m_Items = new List<FirstItem>();
    
    public static  event Action<int> Action_BUY;
    public static event Action<string> Action_Conform;
   
    protected override void Awake()
    {
        base.Awake();     

        UISetUITexturePath.Get(logo.gameObject).SetPath("Icon/activity/weixin",true,true);

        m_Declaration.onValidate += OnValidateLen;

        InitPayItems();   

        m_Declaration.transform.Find("Label").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("CdkDesc");

        UIEventListener.Get(Receive).onClick += (GameObject go) =>
        {
            // Codes must be exactly 8 characters; anything else shows the tip and raises nothing.
            if (m_Declaration.value.Length < 8 || m_Declaration.value.Length > 8)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("adktip"));
                return;
            }
            // The lower-cased value is written back to the input before it is raised, so
            // "AB12cd34" is sent as "ab12cd34".
            m_Declaration.value = m_Declaration.value.ToLower();
            Action_Conform.Invoke(m_Declaration.value);
        };

        UIEventListener.Get(copy).onClick += (GameObject go) =>
        {
            SingletonMonoBehaviour<SDKManager>.instance.copyToClipboard(m_WeixinID);
        };
      
    }

    /// <summary>
    /// NGUI input validator: returning the character accepts it, and returning '\0' rejects it.
    /// Typing stops once the byte count of the text plus the new character would pass 8, and only
    /// ASCII digits and letters are accepted.
    /// </summary>
    public char OnValidateLen(string text, int charIndex, char addedChar)
    {
        int cnt = Util.GetStringByteCount(text);
        int addCnt = Util.GetStringByteCount(addedChar.ToString());

        if (cnt + addCnt > 8) return '\x0000';
 
        if (addedChar >= '0' && addedChar <= '9') //数字 addedChar >= 48 && addedChar <= 57
        {
            return addedChar;
        }
        else if (addedChar >= 'a' && addedChar <= 'z')//小写 >= 97 && <= 122
        {
            return addedChar;
        }
        else if (addedChar >= 'A' && addedChar <= 'Z')//大写 >=65 && <=90 
        {
            return addedChar;
        }
        else
        {
            return '\x0000';
        }
    }

    public void clearChar()
    {
        m_Declaration.value = string.Empty;
    }
    void InitPayItems()
    {
        for (int i = 0; i < ms_PoolsCount; i++)
        {
            FirstItem item = CreateFirstItem(i);
            m_Items.Add(item);           
        }      
    }

    void OnDestroy()
    {
    }

    void Start()
    {
    }

    public void SetItemdesc(string desc ,string WeixinID)
    {
        dexc.text = string.Format(desc, WeixinID);
        m_WeixinID = WeixinID;
    }

    /// <summary>
    /// Fills one prize slot, ignoring an index outside the created slots. The first fill of a slot
    /// adds a collider sized to the icon plus tip and drag-scroll components; later fills, detected
    /// by the tip component, reuse them. The item id is kept in the icon's UserData.
    /// </summary>
    public void SetItem(int index, string num , uint itemdataId, string rarity, string icon)
    {
        if (index < 0 || index >= m_Items.Count)
        {
            return;
        }
        
        FirstItem item = m_Items[index];

        item.count.text = num.ToString();

        if (item.icon.gameObject.GetComponent<ItemTipsBridge>() == null)
        {
            BoxCollider bc = item.icon.gameObject.AddComponent<BoxCollider>();
            bc.size = new UnityEngine.Vector3(item.icon.width, item.icon.height, 1);
            item.icon.gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
            item.icon.gameObject.AddComponent<UIDragScrollView>();

            item.icon.gameObject.GetComponent<ItemTipsBridge>().m_RegardObject = item.icon.gameObject;
        }

        NGUIUtil.SetUITexturePath(item.icon, icon);

        UserData.Get(item.icon.gameObject.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(itemdataId);
    }

    FirstItem CreateFirstItem(int i)
    {
        FirstItem item = new FirstItem();
        GameObject obj = m_activesList.transform.Find(i.ToString()).gameObject;
        // At this point m_Items.Count equals i, so the child keeps its index name.
        obj.name = m_Items.Count.ToString();
        obj.transform.parent = m_activesList.transform;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        item.name = obj.transform.FindChild("name").gameObject.GetComponent<UILabel>();
        item.count = obj.transform.FindChild("count").gameObject.GetComponent<UILabel>();
        item.icon = obj.transform.FindChild("icon").gameObject.GetComponent<UITexture>();
        return item;
    }

    void Update()
    {
    }
}
