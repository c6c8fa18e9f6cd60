using UnityEngine;

public class PkAwardItemVo : WrapVo
{
	public string pos;
	public string point;
	public string achieve;
	public string gcoin;
	public string score;
	public string title;
}

public class PkAwardItem : WrapItem 
{
    public UILabel pos;
    public UILabel point;
    public UILabel achieve;
    public UILabel gcoin;
    public UILabel score;
    public UILabel title;

	void Start () 
	{
	
	}
	
	public override void SetItem (WrapVo vo_)
	{
        PkAwardItemVo vo = vo_ as PkAwardItemVo;
        if (null == vo)
        {
            return;
        }

        this.pos.text = vo.pos;
        this.point.text = vo.point;
        this.achieve.text = vo.achieve;
		this.gcoin.text = vo.gcoin;
		this.score.text = vo.score;
		this.title.text = vo.title;
	}
}
