/*
 * A gender-change card whose substitute player wears the items listed in the user data. Its gender
 * is taken from those items rather than flipped from the actor's.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SDO;

public class CopyAvatarCard : ChangeGenderCard
{
    private uint gender = GenderPolicy.FEMALE;
    private List<uint> avatars = new List<uint>();

    public override void Init(GameObject go, string userData)
    {
        base.Init(go, userData);
    }

    protected override void ParseUserData()
    {
        avatars = new List<uint>();

        // User data is comma-separated item ids. Entries that fail to parse, are zero or have no
        // item entry are skipped; for example, "12,abc,0" keeps only 12, and only if item 12
        // exists.
        string[] tempAvatars = mUserData.Split(',');

        foreach (string al in tempAvatars)
        {
            uint al2 = 0;
            if (UInt32.TryParse(al, out al2) && al2 > 0)
            {
                ItemData item = Singleton<ItemReader>.instance.GetItem(al2);
                if (item != null)
                {
                    avatars.Add(al2);
                    // The last listed item whose gender is not COMMON decides the gender; if there
                    // is none, it stays FEMALE.
                    if (item.Gender != GenderPolicy.COMMON)
                    {
                        gender = item.Gender;
                    }
                }
            }
        }
    }

    protected override void CreatePlayer()
    {
        CreatePlayerByGender(gender);
        targetPlayer.Wear(avatars, true);
    }
}
