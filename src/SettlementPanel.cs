using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The ranking at the end of a match: one row a dancer, in rank order, with the rank, the name
/// and the accuracy reached (the player's row marked). Closing it shows again the mission result
/// it was opened over.
/// </summary>
public class SettlementPanel : BaseDialogPanel
{
    public GameObject rowPrefab;
    public UIGrid grid;
    public UIButton closeBtn;

    readonly List<GameObject> m_Rows = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        rowPrefab.SetActive(false);
        EventDelegate.Add(closeBtn.onClick, Close);
    }

    void InitData(UIData<GASMatchEndNoti> data)
    {
        foreach (GameObject row in m_Rows)
        {
            NGUITools.Destroy(row);
        }
        m_Rows.Clear();
        if (data.data == null || data.data.stMatchEndInfo == null)
        {
            return;
        }

        List<BalanceResult> results = new List<BalanceResult>(data.data.stMatchEndInfo.arrBalanceResult);
        results.Sort((a, b) => a.nRank.CompareTo(b.nRank));
        foreach (BalanceResult result in results)
        {
            GameObject row = NGUITools.AddChild(grid.gameObject, rowPrefab);
            row.SetActive(true);
            row.GetComponentInChildrenByName<UILabel>("RankLabel").text = result.nRank.ToString();
            PlayerPublicInfo info = SingletonMonoBehaviour<RoleManager>.instance.GetRoleInfoInCache(result.nRoleID);
            row.GetComponentInChildrenByName<UILabel>("NameLabel").text = info != null ? info.Nick : result.nRoleID.ToString();
            // Accuracy comes in hundredths of a percent: 9876 is 98.76%.
            row.GetComponentInChildrenByName<UILabel>("AccuracyLabel").text = (result.nAccuracy / 100f).ToString("0.00") + "%";
            Utility.Show(row.FindGameObjectInChildrenByName("Self"), SingletonMonoBehaviour<RoleManager>.instance.IsMe(result.nRoleID));
            m_Rows.Add(row);
        }
        grid.Reposition();
    }

    public override void Close()
    {
        base.Close();
        GameObject result = SingletonBehaviour<UIManager>.instance.GetPanel(UIPath.PlayerListPanel);
        if (result != null)
        {
            Utility.Show(result);
        }
    }
}
