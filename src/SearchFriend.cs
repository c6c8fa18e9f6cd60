/*
 * Lets the player look up other players, either by a numeric role ID typed into the input or, when
 * the input is empty, by asking the server for recommendations filtered by gender and the
 * lover-label toggle. Both search buttons and the startup call go through the parameterless
 * Search, which picks the route. Each route runs a network coroutine whose result ends in
 * AddResult. AddResult replaces the shared players list and resets the wrap list, so ListInitItem
 * can render rows from it by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SDO;
using UnityEngine;

public class SearchFriend : BasePanel
{
    public UIWrapContentEx list;
    public UIToggle LoverLabelToggle;
    public UIDropDownList GenderDropDownList;
    public UIButton EditLoverLabelBtn;
    public UIButton SearchBtn;
    public UIButton OtherSearchBtn;
    public UIInput input;

    /// <summary>
    /// Backing data for the wrap list rows; AddResult replaces it as a whole and ListInitItem reads
    /// it by index.
    /// </summary>
    private List<PlayerPublicInfo> players = new List<PlayerPublicInfo>();

    /// <summary>
    /// Matches strings made only of digits; it would also match an empty string, but Search(string)
    /// is only reached with non-empty input.
    /// </summary>
    private System.Text.RegularExpressions.Regex _numberRegex = new System.Text.RegularExpressions.Regex(@"^[0-9]*$");

    private static EventDelegate.Callback cdd = null;

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        EventDelegate.Add(EditLoverLabelBtn.onClick, delegate()
            {
                UIManager.instance.AddPanelAsync<int>(UIPath.AddLabelPanel, new UIData<int>(1));
            }
            );
        EventDelegate.Add(SearchBtn.onClick, delegate()
            {
                Search();
            }
        );
        EventDelegate.Add(OtherSearchBtn.onClick, delegate()
            {
                Search();
            }
        );
        this.list.onInitializeItem += this.ListInitItem;
        //默认推荐
        Search();
    }

    void ListInitItem(GameObject go, int realIndex, int rowIndex)
    {
        // The wrap content can ask for indices outside the current data, for example after a
        // smaller result set, so those rows are left untouched.
        if (realIndex < 0 || realIndex >= players.Count)
            return;
        SimpleRoleInfoRenderer.FriendItemRenderHandler(go, players[realIndex]);
    }

    public void AddResult(PlayerPublicInfo[] results)
    {
        // Clearing first makes each search replace the previous results rather than append to
        // them.
        players.Clear();
        players.AddRange(results);
        this.list.ResetContent(players.Count);
    }

    public void Search()
    {
        // Typed text takes priority, so the gender dropdown and the label toggle are ignored
        // whenever the input has any text.
        if (!string.IsNullOrEmpty(input.value))
        {
            Search(input.value);
            return;
        }
        Gender gender = Gender.Gender_None;
        // Dropdown index 0, 1 and 2 map to none, male and female; any other index keeps
        // Gender_None.
        switch (GenderDropDownList.SelectedIndex)
        {
            case 0:
                gender = Gender.Gender_None;
                break;
            case 1:
                gender = Gender.Gender_Male;
                break;
            case 2:
                gender = Gender.Gender_Female;
                break;
        }
        Search(gender, LoverLabelToggle.value);
    }

    void Search(string text)
    {
        // For example "12345" is sent to the server, while "12a" or "-5" shows the string-table
        // message instead and no request is made.
        if (_numberRegex.IsMatch(text))
        {
            StartCoroutine(SearchRoleNet(text));
        }
        else
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("input_right_userid");
        }
    }

    void Search(Gender gender, bool label)
    {
        StartCoroutine(RecommendRoleNet(gender, label));
    }

    IEnumerator RecommendRoleNet(Gender gender, bool label)
    {
        // Requests 6 recommendations for the current role, with the toggle sent as 1 or 0.
        WaitForResp<RLSGetSystemRecommendPlayerReq, RLSGetSystemRecommendPlayerResp> net = new WaitForResp<RLSGetSystemRecommendPlayerReq, RLSGetSystemRecommendPlayerResp>(new RLSGetSystemRecommendPlayerReq() { roleID = RoleManager.instance.RoleId, needCount = 6, nLoverLabel = label ? 1 : 0, gender = gender });
        yield return StartCoroutine(net);
        // On a network error nothing is changed, so the previous results stay visible.
        if (net.error == null)
        {
            RLSGetSystemRecommendPlayerResp(net.resp);
        }
    }

    void RLSGetSystemRecommendPlayerResp(RLSGetSystemRecommendPlayerResp resp)
    {
        // Builds a local list: only role ID, nick, level and gender are copied. publicInfo is
        // created first because the level lives inside it.
        List<PlayerPublicInfo> players = new List<PlayerPublicInfo>();
        foreach (RecommendInfo recommendInfo in resp.recommendFriendList)
        {
            PlayerPublicInfo info = new PlayerPublicInfo();
            info.publicInfo = new RolePublicInfo();
            info.RoleID = recommendInfo.roleID;
            info.Nick = recommendInfo.roleName;
            info.publicInfo.nLevel = recommendInfo.level;
            info.Gender = (uint)recommendInfo.gender;
            players.Add(info);
        }
        AddResult(players.ToArray());
    }

    IEnumerator SearchRoleNet(string key)
    {
        RefData<PlayerPublicInfo[]> refData = new RefData<PlayerPublicInfo[]>();
        yield return StartCoroutine(RoleManager.instance.SearchRolePublicInfoByKey(key, refData));
        // A null result leaves the previous results in place.
        if (refData.data != null)
        {
            AddResult(refData.data);
        }
    }

    public override void Close()
    {
        base.Close();
    }
}
