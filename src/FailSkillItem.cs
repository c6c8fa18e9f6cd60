/*
 * Shows one skill with icon, background, name, level and an on marker, and pops up a skill tooltip
 * while the pointer hovers it. SetItem writes the skill id and level into the root's UserData
 * dictionary, and the tooltip handler bound in Start reads them back to look up the skill's info.
 */
using UnityEngine;

public class FailSkillVo : WrapVo
{
    public int id;
    public int level;
    public string icon;
    public string bk;
    public string namex;
    public bool on;
}

public class FailSkillItem : WrapItem
{
    public UISprite bk;
    public UITexture icon;
    public UILabel namex;
    public UILabel levelx;
    public GameObject on;

    void Start()
    {
        // On show, nothing appears unless the UserData, its dictionary and the skill lookup all
        // exist; the tooltip is placed against this item with a top-left pivot. On hide the shared
        // tooltip is hidden in every case.
        UIEventListener.Get(this.root.gameObject).onTooltip = (GameObject go, bool state) =>
            {
                if (state)
                {
                    UserData ud = root.gameObject.GetComponent<UserData>();
                    if (ud != null)
                    {
                        if (ud.datas != null)
                        {
                            int skillId = (int)ud.datas["skillId"];
                            int skillLevel = (int)ud.datas["level"];

                            GameSkillReader.TInfo ginfo = Singleton<GameSkillReader>.instance.GetItem(skillId, skillLevel);
                            if (null != ginfo)
                            {
                                SingletonMonoBehaviour<TooltipsManager>.instance.Show(ginfo);
                                SingletonMonoBehaviour<TooltipsManager>.instance.AutoPosition(this.transform, UIWidget.Pivot.TopLeft);
                            }
                        }                            
                            
                    }
                }
                else
                {
                    SingletonMonoBehaviour<TooltipsManager>.instance.Hide();
                }
            };
    }

    public override void SetItem(WrapVo vo)
    {
        FailSkillVo skillVo = vo as FailSkillVo;
        if (null == skillVo)
        {
            return;
        }

        NGUIUtil.SetUITexturePath(this.icon, skillVo.icon);
        this.bk.spriteName = skillVo.bk;
        this.namex.text = skillVo.namex;
        // A level of 3 displays as LV.3.
        this.levelx.text = string.Format("LV.{0}", skillVo.level);
        this.on.SetActive(skillVo.on);

        UserData.Get(this.root).obj = skillVo.id;
        // Stored as boxed ints, matching the int casts in the tooltip handler.
        UserData.Get(this.root).datas["skillId"] = skillVo.id;
        UserData.Get(this.root).datas["level"] = skillVo.level;
    }
}
