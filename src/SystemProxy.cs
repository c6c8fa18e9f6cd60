/*
 * Builds and drives the in-game rule screens. The user-agreement panel is paged: ShowUserRulePanel
 * hands the panel its agree and page callbacks, and UserRulePage renders one page of
 * UserRuleDescReader data at a time, keeping the page index in m_UserRuleCurrentPage. The other
 * rule screens all use CommonRulePanel. ShowCommonRule lays out a title and styled text rows from
 * RuleDescReader for a key. Most Show...Rule methods call it and then queue a second start
 * callback on the same panel, which appends prefab tables such as awards, tokens or rank
 * materials. Panels load asynchronously, so all layout happens inside AddPanelStartAsync
 * callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SystemProxy : Singleton<SystemProxy>
{
    /// <summary>
    /// Zero-based index of the agreement page on screen. Only UserRulePage changes it and nothing
    /// resets it, so reopening the panel shows the page the player last reached, clamped to the
    /// current page count.
    /// </summary>
    private int m_UserRuleCurrentPage;

    /// <summary>
    /// RegisterEvent has no body, so construction subscribes to nothing.
    /// </summary>
    public SystemProxy()
    {
        RegisterEvent();
    }

    private void RegisterEvent()
    {
        
    }

    #region ShowUserRulePanel
    /// <summary>
    /// Opens the agreement panel. The static Action_Agree and Action_PageClick hooks are set before
    /// the start callback is queued, which gives the panel UserRuleAgree and UserRulePage to
    /// invoke.
    /// </summary>
    public void ShowUserRulePanel()
    {
        List<List<UserRuleDescReader.TInfo>> userRuleList = Singleton<UserRuleDescReader>.instance.datas;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync (UIPath.UserRulePanel);
        UserRulePanel.Action_Agree = UserRuleAgree;
        UserRulePanel.Action_PageClick = UserRulePage;
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<UserRulePanel>(UIPath.UserRulePanel, delegate(UserRulePanel panel) {
            // A dir of 0 keeps the stored page and only redraws it. This call must wait for the
            // start callback, because UserRulePage returns early while GetPanelComp still gives
            // null.
            UserRulePage(0);
        });
    }

    /// <summary>
    /// Agreeing records the choice through GameSetting and starts the SDK login. The agreement
    /// panel is destroyed immediately whether or not the player agreed.
    /// </summary>
    private void UserRuleAgree(bool agree)
    {
        if(agree)
        {
            GameSetting.SetUserRule();
            SingletonMonoBehaviour<SDKManager>.instance.Login();
        }
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.UserRulePanel, instant: true);
    }

    /// <summary>
    /// Moves the page by dir, clamps it into range, rebuilds the scroll view from that page's rows
    /// and updates the "n/total" label. Example with 3 pages: at index 2, dir +1 gives 3, which
    /// clamps back to 2, so the same page is redrawn and the label reads 3/3.
    /// </summary>
    private void UserRulePage(int dir)
    {
        // Returns early when the panel is not yet available.
        UserRulePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<UserRulePanel>(UIPath.UserRulePanel);
        if(panel == null)
            return;

        List<List<UserRuleDescReader.TInfo>> userRuleList = Singleton<UserRuleDescReader>.instance.datas;
        m_UserRuleCurrentPage += dir;
        // With an empty list the range is 0..-1, so Clamp yields -1 or 0. Both are outside an
        // empty list, and the next check returns before anything is indexed.
        m_UserRuleCurrentPage = Mathf.Clamp(m_UserRuleCurrentPage, 0, userRuleList.Count - 1);

        if (m_UserRuleCurrentPage < 0 || m_UserRuleCurrentPage >= userRuleList.Count)
            return;

        List<UserRuleDescReader.TInfo> userRules = userRuleList[m_UserRuleCurrentPage];
        // Clearing first keeps rows from the previously shown page out of the view.
        panel.ClearScrollView();
        for(int i = 0; i < userRules.Count; i++)
        {
            panel.SetScrollViewLabel(userRules[i].desc, userRules[i].iSpaceY, userRules[i].color, userRules[i].iFontSize, userRules[i].align);
        }
        // The label is one-based: index 0 of 4 pages reads 1/4.
        panel.SetPage(string.Format("{0}/{1}", m_UserRuleCurrentPage+1, userRuleList.Count));
    }
    #endregion

    #region ShowCommonRule;
    /// <summary>
    /// Shows the shared rule panel for ruleKey. The first entry becomes the title and each later
    /// entry becomes a styled label, and EndScrollView closes the layout. When the key has no
    /// entries, the method returns without requesting the panel at all.
    /// </summary>
    public void ShowCommonRule(string ruleKey)
    {
        List<RuleDescReader.TInfo> ruleDescs = Singleton<RuleDescReader>.instance.GetItem(ruleKey);
        if(ruleDescs == null || ruleDescs.Count == 0)
            return;

        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.CommonRulePanel);
        // The rows are captured by the closure and laid out only once the panel has started.
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<CommonRulePanel>(UIPath.CommonRulePanel, delegate(CommonRulePanel panel) {
            panel.ResetView();
            for(int i = 0; i < ruleDescs.Count; i++)
            {
                if(i == 0)
                {
                    panel.SetTitle(ruleDescs[i].desc);
                }
                else
                {
                    panel.AddLabel(ruleDescs[i].desc, ruleDescs[i].iSpaceY, ruleDescs[i].color, ruleDescs[i].iFontSize, ruleDescs[i].align);
                }
            }
            panel.EndScrollView();
        });
    }
    #endregion
    /// <summary>
    /// Shows the common "pk_desc" text followed by an award table: one title prefab, then one row
    /// per FeteInfoReader award entry, highest key first.
    /// </summary>
    public void ShowPkRule()
    {
        ShowCommonRule("pk_desc");

        // This is a second start callback on the same panel, and it appends the table after the
        // text layout queued by ShowCommonRule. ShowCommonRule skips AddPanelAsync when "pk_desc"
        // is empty, and this method makes no such call itself.
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<CommonRulePanel>(UIPath.CommonRulePanel, delegate(CommonRulePanel panel) {
            GameObject titlePrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/PkTitleItem");
            // A missing prefab silently abandons the rest of the table.
            if(titlePrefab == null)
                return;
            panel.AddPrefab(titlePrefab);

            GameObject pkPrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/PkAwarditem");
            if(pkPrefab == null)
                return;

            // The entries are copied into a new list so they can be sorted without reordering the
            // reader's own collection.
            List<KeyValuePair<int, FeteInfoReader.TAwardInfo>> pkAwardReader = new List<KeyValuePair<int, FeteInfoReader.TAwardInfo>>(Singleton<FeteInfoReader>.instance.awardDatas);
            // Sorts in descending key order: keys 1, 3, 2 come out as 3, 2, 1.
            pkAwardReader.Sort((s1, s2) => { 
                return s1.Key > s2.Key ? -1 : 1;
            });
            foreach(var kvp in pkAwardReader)
            {
                // Rows read onceAward[0], onceAward[1] and seasonAward[0]. Entries need exactly
                // two one-time awards and one season award, and any others are skipped.
                if(kvp.Value.onceAward.Count != 2 || kvp.Value.seasonAward.Count != 1)
                    continue;

                GameObject item = panel.AddPrefab(pkPrefab);
                PkAwardItem pkItem = item.GetComponent<PkAwardItem>();
                // A prefab without a PkAwardItem ends the whole table, not just this row.
                if(pkItem == null)
                    break;

                FeteInfoReader.TGradeInfo gradeReader = Singleton<FeteInfoReader>.instance.GetGradeItem(kvp.Value.key);
                if(pkItem == null)
                    continue;

                PkAwardItemVo pkAward = new PkAwardItemVo();
                // The rank text comes from the award's dictionary key, while the point value comes
                // from the grade entry looked up by the award's own key field.
                pkAward.pos = AmusementCenterManager.GetGradeStr(kvp.Key);
                pkAward.point = gradeReader.point.ToString();
                // Quantities are shown as "X" plus the number, so 5 becomes X5.
                pkAward.achieve = string.Format("X{0}", kvp.Value.onceAward[0].quantity);
                pkAward.gcoin = string.Format("X{0}", kvp.Value.onceAward[1].quantity);
                pkAward.score = string.Format("X{0}", kvp.Value.seasonAward[0].quantity);
                pkAward.title = kvp.Value.title;
                pkItem.SetItem(pkAward);
            }

        });

        
    }

    /// <summary>
    /// Shows the common "lovetoken_desc" text followed by one LoveTokenItem row per LoveToken
    /// entry, in the enumeration order of its datas.
    /// </summary>
    public void ShowLoveTokenRule()
    {
        ShowCommonRule("lovetoken_desc");

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<CommonRulePanel>(UIPath.CommonRulePanel, delegate(CommonRulePanel panel) {
            GameObject titlePrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/LoveTokenTitleItem");
            if(titlePrefab == null)
                return;
            panel.AddPrefab(titlePrefab);

            GameObject itemsPrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/LoveTokenItem");
            if(itemsPrefab == null)
                return;

            foreach(var kv in Singleton<LoveToken>.instance.datas)
            {
                GameObject pkItemGo = panel.AddPrefab(itemsPrefab);
                LoveTokenItem loveTokenItem = pkItemGo.GetComponent<LoveTokenItem>();
                // A prefab without a LoveTokenItem stops adding rows.
                if(loveTokenItem == null)
                    break;

                LoveTokenItemVo itemVo = new LoveTokenItemVo();
                itemVo.level = kv.Value.level.ToString();
                // Icon names are the level with a "b" or "e" prefix: level 3 gives b3 and e3.
                itemVo.icon1 = "b"+ kv.Value.level.ToString();
                itemVo.needPoint = kv.Value.need.ToString();
                itemVo.needLevel = kv.Value.needLevel.ToString();
                itemVo.icon2 = "e"+ kv.Value.level.ToString();
                loveTokenItem.SetItem(itemVo);
            }
        });
    }

    /// <summary>
    /// Lays out "roleproperty_desc" itself instead of calling ShowCommonRule, because rows here may
    /// also be prefabs. A desc of the form "prefab:Name" loads Name from the UI template folder and
    /// inserts it with that row's iSpaceY. Other rows after the title become labels. This method
    /// only queues a start callback and makes no AddPanelAsync call.
    /// </summary>
    public void ShowAttributeRule()
    {
        List<RuleDescReader.TInfo> pkDescs = Singleton<RuleDescReader>.instance.GetItem("roleproperty_desc");
        if(pkDescs == null || pkDescs.Count == 0)
            return;

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<CommonRulePanel>(UIPath.CommonRulePanel, delegate(CommonRulePanel panel) {
            panel.ResetView();
            for(int i = 0; i < pkDescs.Count; i++)
            {
                if(i == 0)
                {
                    panel.SetTitle(pkDescs[i].desc);
                }
                else if(pkDescs[i].desc.StartsWith("prefab:"))
                {
                    // Replace strips every occurrence of "prefab:", so "prefab:X" becomes "X".
                    string prefabName = pkDescs[i].desc.Replace("prefab:", string.Empty);
                    GameObject prefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/" + prefabName);
                    if(prefab == null)
                    {
                        // A prefab that fails to load skips just that row, and layout continues
                        // with the next one.
                        continue;
                    }
                    GameObject go = panel.AddPrefab(prefab, pkDescs[i].iSpaceY);
                }
                else
                {
                    panel.AddLabel(pkDescs[i].desc, pkDescs[i].iSpaceY, pkDescs[i].color, pkDescs[i].iFontSize, pkDescs[i].align);
                }
            }
            panel.EndScrollView();
        });
    }

    /// <summary>
    /// Shows the common "godheritage_desc" text followed by two tables, suit materials and then
    /// hair materials. Both share one title prefab and one row prefab, and each sits under its own
    /// string-table heading.
    /// </summary>
    public void ShowGodRankUpRule()
    {
        ShowCommonRule("godheritage_desc");

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<CommonRulePanel>(UIPath.CommonRulePanel, delegate(CommonRulePanel panel) {
            // An empty label acts as a spacer before the heading.
            panel.AddLabel(string.Empty, 10, Color.black, 10);
            panel.AddLabel(Singleton<StringTableReader>.instance.GetItem("god_suit_rank"), 0, Color.black, 20);
            GameObject titlePrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/GodRankMaterialTitle");
            if(titlePrefab == null)
                return;
            panel.AddPrefab(titlePrefab);

            GameObject itemsPrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/GodRankMaterialItem");
            if(itemsPrefab == null)
                return;

            foreach(var kv in Singleton<GodRankUpReader>.instance.suits)
            {
                GameObject pkItemGo = panel.AddPrefab(itemsPrefab);
                GodRankMaterialItem loveTokenItem = pkItemGo.GetComponent<GodRankMaterialItem>();
                if(loveTokenItem == null)
                    break;

                GodRankMaterialItemVo itemVo = new GodRankMaterialItemVo();
                itemVo.rank = kv.Value.rank.ToString();
                itemVo.material = kv.Value.material;
                itemVo.spendClip = kv.Value.clip;
                itemVo.addQuantity = kv.Value.addQuantity;
                loveTokenItem.SetItem(itemVo);
            }

            panel.AddLabel(string.Empty, 10, Color.black, 10);
            panel.AddLabel(Singleton<StringTableReader>.instance.GetItem("god_hair_rank"), 0,  Color.black, 20);
            // The title prefab loaded above is reused for the hair table's header.
            panel.AddPrefab(titlePrefab);
            foreach(var kv in Singleton<GodRankUpReader>.instance.hairs)
            {
                GameObject pkItemGo = panel.AddPrefab(itemsPrefab);
                GodRankMaterialItem loveTokenItem = pkItemGo.GetComponent<GodRankMaterialItem>();
                if(loveTokenItem == null)
                    break;

                GodRankMaterialItemVo itemVo = new GodRankMaterialItemVo();
                itemVo.rank = kv.Value.rank.ToString();
                itemVo.material = kv.Value.material;
                itemVo.spendClip = kv.Value.clip;
                itemVo.addQuantity = kv.Value.addQuantity;
                loveTokenItem.SetItem(itemVo);
            }
        });
    }

    /// <summary>
    /// Shows the common "itemlevelup_desc" text followed by a ten-row table built from constants,
    /// not from a reader.
    /// </summary>
    public void ShowItemLevelUpRule()
    {
        ShowCommonRule("itemlevelup_desc");

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<CommonRulePanel>(UIPath.CommonRulePanel, delegate(CommonRulePanel panel) {
            panel.AddLabel(string.Empty, 10, Color.black, 10);
            GameObject titlePrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/ItemLevelUpTitle");
            if(titlePrefab == null)
                return;
            panel.AddPrefab(titlePrefab);

            GameObject itemsPrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/ItemLevelUpItem");
            if(itemsPrefab == null)
                return;

            // Row i shows rank i+1 with limit limits[i], so i = 3 gives rank 4 and limit 40. Both
            // loop bounds equal 10, so all ten entries appear.
            int[] limits = new int[]{10, 20, 30, 40, 50, 60, 70, 80, 90, 100};
            for(int i = 0; i < 10 && i < limits.Length; i++)
            {
                GameObject itemGo = panel.AddPrefab(itemsPrefab);
                ItemLevelUpItem item = itemGo.GetComponent<ItemLevelUpItem>();
                if(item == null)
                    break;

                ItemLevelUpItemVo itemVo = new ItemLevelUpItemVo();
                itemVo.rank = (i+1).ToString();
                itemVo.limit = limits[i].ToString();
                item.SetItem(itemVo);
            }
        });
    }

    /// <summary>
    /// Shows the common "itemrankup_desc1" text followed by three tables: rarity, quantity and
    /// material. Each table has its own title and row prefab and is followed by its own text block,
    /// from "itemrankup_desc2" through "itemrankup_desc4".
    /// </summary>
    public void ShowItemRankUpRule()
    {
        ShowCommonRule("itemrankup_desc1");
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<CommonRulePanel>(UIPath.CommonRulePanel, delegate(CommonRulePanel panel) {
            // Small empty labels separate the sections throughout.
            panel.AddLabel(string.Empty, 4, Color.black, 10);
            GameObject titlePrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/ItemRankUpRarityTitle");
            // Any prefab that fails to load returns from the callback and drops every later
            // section, text blocks included.
            if(titlePrefab == null)
                return;
            panel.AddPrefab(titlePrefab);

            GameObject itemsPrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/ItemRankUpRarityItem");
            if(itemsPrefab == null)
                return;

            foreach(var reader in Singleton<ItemRankUpMetaReader>.instance.raritys)
            {
                GameObject itemGo = panel.AddPrefab(itemsPrefab);
                ItemRankUpRarityItem item = itemGo.GetComponent<ItemRankUpRarityItem>();
                if(item == null)
                    break;

                ItemRankUpRarityItemVo vo = new ItemRankUpRarityItemVo();
                vo.color = reader.color;
                vo.rarity = reader.rarity;
                vo.minRank = reader.minRank;
                vo.maxRank = reader.maxRank;
                item.SetItem(vo);
            }

            panel.AddLabel(string.Empty, 4, Color.black, 10);

            List<RuleDescReader.TInfo> pkDescs = Singleton<RuleDescReader>.instance.GetItem("itemrankup_desc2");
            // Text blocks are optional: a missing or empty key simply omits that block.
            if(pkDescs != null && pkDescs.Count != 0)
            {
                for(int i = 0; i < pkDescs.Count; i++)
                {
                    panel.AddLabel(pkDescs[i].desc, pkDescs[i].iSpaceY, pkDescs[i].color, pkDescs[i].iFontSize, pkDescs[i].align);
                }
            }

            // titlePrefab and itemsPrefab are reassigned to each section's own prefabs.
            titlePrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/ItemRankUpQuantityTitle");
            if(titlePrefab == null)
                return;
            panel.AddPrefab(titlePrefab);

            itemsPrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/ItemRankUpQuantityItem");
            if(itemsPrefab == null)
                return;

            foreach(var reader in Singleton<ItemRankUpMetaReader>.instance.quantitys)
            {
                GameObject itemGo = panel.AddPrefab(itemsPrefab);
                ItemRankUpQuantityItem item = itemGo.GetComponent<ItemRankUpQuantityItem>();
                if(item == null)
                    break;

                ItemRankUpQuantityItemVo vo = new ItemRankUpQuantityItemVo();
                vo.rank = reader.rank;
                vo.rank1AddQuantity = reader.rank1AddQuantity;
                vo.rank2AddQuantity = reader.rank2AddQuantity;
                vo.rank3AddQuantity = reader.rank3AddQuantity;
                vo.rank4AddQuantity = reader.rank4AddQuantity;
                item.SetItem(vo);
            }

            panel.AddLabel(string.Empty, 4, Color.black, 10);

            pkDescs = Singleton<RuleDescReader>.instance.GetItem("itemrankup_desc3");
            if(pkDescs != null && pkDescs.Count != 0)
            {
                for(int i = 0; i < pkDescs.Count; i++)
                {
                    panel.AddLabel(pkDescs[i].desc, pkDescs[i].iSpaceY, pkDescs[i].color, pkDescs[i].iFontSize, pkDescs[i].align);
                }
            }

            titlePrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/ItemRankUpMaterialTitle");
            if(titlePrefab == null)
                return;
            panel.AddPrefab(titlePrefab);

            itemsPrefab = Singleton<ResourceManager>.instance.LoadForFile("assets/customassets/UI/template/ItemRankUpMaterialItem");
            if(itemsPrefab == null)
                return;

            foreach(var reader in Singleton<ItemRankUpMetaReader>.instance.materials)
            {
                GameObject itemGo = panel.AddPrefab(itemsPrefab);
                ItemRankUpMaterialItem item = itemGo.GetComponent<ItemRankUpMaterialItem>();
                if(item == null)
                    break;

                ItemRankUpMaterialItemVo vo = new ItemRankUpMaterialItemVo();
                vo.rank = reader.rank;
                vo.consumeClip = reader.consumeClip;
                vo.consumeMaterial = reader.consumeMaterial;
                item.SetItem(vo);
            }

            panel.AddLabel(string.Empty, 4, Color.black, 10);

            pkDescs = Singleton<RuleDescReader>.instance.GetItem("itemrankup_desc4");
            if(pkDescs != null && pkDescs.Count != 0)
            {
                for(int i = 0; i < pkDescs.Count; i++)
                {
                    panel.AddLabel(pkDescs[i].desc, pkDescs[i].iSpaceY, pkDescs[i].color, pkDescs[i].iFontSize, pkDescs[i].align);
                }
            }
        });
    }
}
