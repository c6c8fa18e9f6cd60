/*
 * Displays one friend ranking row: a rank sprite, a name and a score, all given as strings.
 */
using UnityEngine;

public class FriendItemVo : WrapVo
{
    public string rank;
    public string name;
    public string score;
}

public class FriendItem : WrapItem
{
	public UISprite     rank;
    public UILabel      namex;
    public UILabel      score;

    public override void SetItem(WrapVo vo)
    {
        FriendItemVo vvo = vo as FriendItemVo;
        if (null == vvo)
        {
            return;
        }
        // Only an empty string hides the rank sprite; a null rank leaves it shown.
        rank.gameObject.SetActive(vvo.rank != string.Empty);
        rank.spriteName = vvo.rank;
        namex.text = vvo.name;
        score.text = vvo.score;
    }


}
