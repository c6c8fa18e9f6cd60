/*
 * Drives the achievement hub: five category buttons, shop and title buttons, a coin tooltip and an
 * overall progress bar. Start wires the clicks, and category clicks raise the static
 * Action_achievement. UpdataUI grays categories missing from its data and writes earned/total
 * labels per category. It also sets the bar from the summed counts of GetPrizeCounnt.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AchievementPanel : BaseDialogPanel
{
    public static event Action<AchievementType> Action_achievement;
    public GameObject m_scrollviewBtn;
    public GameObject m_achieveShop;
    public GameObject m_designation;
    public UIProgressBar m_bar;
    public UILabel m_bar_text;
    public UILabel m_AchieveCoin;
    public GameObject m_CoinBG;

    /// <summary>
    /// Overrides Awake with an empty body, so the base version is not called.
    /// </summary>
    protected override void Awake()
    {
    }

	// Use this for initialization
	void Start () {
        initBtn();

        UIEventListener.Get(m_achieveShop).onClick = (go)=>{
            Singleton<StoreLobbyProxy>.instance.SelectStore(StoreType.Achievement);
        };

        UIEventListener.Get(m_designation).onClick = (go) =>
        {
            Singleton<TitleProxy>.instance.ShowTitlePanel();
        };

        UIEventListener.Get(m_CoinBG).onTooltip = (go, isPressed) =>
        {
            if (isPressed)
            {
                SingletonMonoBehaviour<TooltipsManager>.instance.ShowRoleAsset(go, SDO.AssetType.SDO_ACHIEVEMENT);
            }
            else
            {
                SingletonMonoBehaviour<TooltipsManager>.instance.Hide();
            }
        };

	}
	
	// Update is called once per frame
	void Update () {
	
	}



    /// <summary>
    /// Expects children TourBtn1 to TourBtn5 under m_scrollviewBtn; a missing one makes FindChild
    /// return null and the .gameObject access throw.
    /// </summary>
    void initBtn()
    {
        for (int i = 1; i < 6; i++)
        {
            // Copied into a per-iteration local so each click handler keeps its own category
            // instead of the shared loop variable.
            AchievementType achieve = (AchievementType)i;
            GameObject item = m_scrollviewBtn.transform.FindChild("TourBtn" + i).gameObject;
            UITexture pic = item.GetComponent<UITexture>();
            NGUIUtil.SetUITexturePath(pic, "Icon/achieve/icon" + i);
            UIEventListener.Get(item).onClick = (go) =>
            {
                Action_achievement.Invoke(achieve );
            };
        }
    }

    /// <summary>
    /// alldict must hold every category that dict holds, or the indexer throws.
    /// </summary>
    public void UpdataUI(Dictionary<AchievementType, List<TAchieID>> dict, Dictionary<AchievementType, List<TAchieID>> alldict)
    {
        int sum = 0;
        for (int i = 1; i < 6; i++)
        {
            AchievementType type = (AchievementType)i;
            GameObject item = m_scrollviewBtn.transform.FindChild("TourBtn"+i).gameObject;
            UIGrayWidget grayObject = UIGrayWidget.Get(item);
            grayObject.Gray = dict.ContainsKey(type) ? false : true;
            if (dict.ContainsKey(type))
            {
                GameObject lab = m_scrollviewBtn.transform.FindChild("TourBtn" + i + "/label").gameObject;
                UILabel item_lab1 = lab.GetComponent<UILabel>();
                int achieNum = GetPrizeCounnt(type, dict[type]);
                item_lab1.text = achieNum + "/" + alldict[type].Count;
                sum += achieNum;
            }
        }
        // For example, a sum of 12 over 48 table rows gives 0.25.
        float bar = (float)sum / (float)Singleton<AchievementTable>.instance.datas.Count;
        m_bar.value = bar;
        m_bar_text.text = sum + "/" + Singleton<AchievementTable>.instance.datas.Count;
    }

    public void UpdataAchieveAsset(int asset)
    {
        m_AchieveCoin.text = asset.ToString();
    }

    /// <summary>
    /// Counts earned levels from each id's own level: at max prize level it adds m_level, else
    /// m_level - 1; ids without data add 0. For example, level 4 gives 4 when finished, else 3.
    /// </summary>
    private int GetPrizeCounnt(AchievementType type ,List<TAchieID>  dict)
    {
        int sum = 0;
        foreach (TAchieID id in dict)
        {
            if (Singleton<AchievementProxy>.instance.m_achiData.ContainsKey(id))
            {
                TachieMsg msg = Singleton<AchievementProxy>.instance.m_achiData[id];
                if (Singleton<AchievementTable>.instance.GetMaxlevel(id.m_type) == (int)msg.prizelv)
                {
                    sum += id.m_level;
                }
                else {
                    sum += (id.m_level - 1);
                }
            }

        }
        return sum;
    }
}
