/*
 * Shows one avatar in a list with its icon, rarity, description and a state-dependent button.
 * SetItem records the avatar's state and stores either its template id or its instance id on the
 * root's UserData. The button handler bound in Start uses that state to choose which type to read
 * back and which static Action to raise.
 */
using System;
using UnityEngine;
using SDO;

/// <summary>
/// Data for one row: id is used when the avatar is not owned, insId when it is owned, and statex
/// chooses between them.
/// </summary>
public class FailAvatarVo : WrapVo
{
    public uint id;
    public ulong insId;
    public string icon;
    public string rarity;
    public string btnSprite;
    public string btnLabel;
    public string desc;
    public FailAvatarState statex;
}

public class FailAvatarItem : WrapItem
{
    static public Action<uint> Action_Gain;
    static public Action<uint> Action_Put;
    static public Action<ulong> Action_Rank;
    public UITexture icon;
    public UISprite rarity;
    public UISprite btn;
    public UILabel btnLabel;
    public UILabel desc;
    public GameObject on;

    /// <summary>
    /// Copied from the data in SetItem; the button handler reads it to know whether the root holds
    /// a uint or a ulong.
    /// </summary>
    public FailAvatarState statex;

    void Start()
    {
        UIEventListener.Get(this.btn.gameObject).onClick = (go1) =>
        {
            switch (statex)
            {
                // Not owned: the root holds the uint id, which goes to Action_Gain.
                case FailAvatarState.not_have:
                    // 获取
                    {
                        uint avatarId = (uint)UserData.Get(this.root).obj;
                        if (null != Action_Gain)
                        {
                            Action_Gain(avatarId);
                        }
                    }
                    break;
                // Both owned states, placed or not, raise Action_Rank with the ulong instance id.
                case FailAvatarState.have_not_put:
                    // 分配
                    {
                        ulong insId = (ulong)UserData.Get(this.root).obj;
                        if (null != Action_Rank)
                        {
                            Action_Rank(insId);
                        }
                    }
                    break;
                case FailAvatarState.puting:
                    ulong insId2 = (ulong)UserData.Get(this.root).obj;
                    if (null != Action_Rank)
                    {
                        Action_Rank(insId2);
                    }
                    break;
            }
        };
    }

    public override void SetItem(WrapVo vo)
    {
        FailAvatarVo favavatarVo = vo as FailAvatarVo;
        if (null == favavatarVo)
        {
            return;
        }

        NGUIUtil.SetUITexturePath(this.icon, favavatarVo.icon);
        this.rarity.spriteName = favavatarVo.rarity;
        this.btn.spriteName = favavatarVo.btnSprite;
        this.btnLabel.text = favavatarVo.btnLabel;
        this.desc.text = favavatarVo.desc;
        this.on.SetActive(favavatarVo.statex == FailAvatarState.puting);
        FailAvatarState statex = favavatarVo.statex;
        // Owned states store insId and mark the tips bridge as a bag item; the other state stores
        // id. Unboxing in the click handler needs exactly these types, so the stored value and
        // statex must change together.
        if (statex == FailAvatarState.puting || statex == FailAvatarState.have_not_put)
        {
            UserData.Get(root).obj = favavatarVo.insId;
            ItemTipsBridge.Get(root).m_BagItem = true;
        }
        else
        {
            UserData.Get(root).obj = favavatarVo.id;
            ItemTipsBridge.Get(root).m_BagItem = false;
        }

        this.statex = favavatarVo.statex;
    }
}
