/*
 * Shows a purchase activity with a scrolling item list built by WrapContentImpl. SetActInfo fills
 * the title, text and time labels and picks one of two logo images from the end time.
 */
using UnityEngine;
using sdolib;

public class ActivityBuyItem : BaseDialogPanel{
	public UIWrapContentEx m_activesList;
	public GameObject item;
	public UILabel lblGetEnd,lblActEnd,lbllimittime,ttl,concent;

	public UITexture logo;

	int Endtime;
	int Gettime;
	int Limittime;
	int m_pro;
	
	public WrapContentImpl<ActivityModeItem> m_BuyitemImpl = new WrapContentImpl<ActivityModeItem>();

	public WrapContentImpl<ActivityModeItem> BuyitemImpl
    {
		get 
        {
			return m_BuyitemImpl;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		InitWidgets();
	}

	public void InitWidgets()
	{
		if (m_Inited) {
			return;
		}
		
		// The list is set up once with five entries from the item template, and m_Inited keeps it
		// from being set up again.
		m_BuyitemImpl.Init(5, item, m_activesList, null, true);
		
		m_Inited = true;
	}

	public void SetActInfo(int endTime,int GetTime,int limitTime,int Pro,string ttl, string concent)
	{
		Endtime = endTime;
		Gettime = GetTime;
		Limittime = limitTime;
		m_pro = Pro;
		this.ttl.text = ttl;
		this.concent.text = concent;
		lblGetEnd.text = Singleton<StringTableReader>.instance.GetItem("end_time")+DateTimeUtils.TimeFormat(Endtime, "yyyy-MM-dd HH:mm:ss");
		lblActEnd.text = Singleton<StringTableReader>.instance.GetItem("begin_time")+DateTimeUtils.TimeFormat(Gettime, "yyyy-MM-dd HH:mm:ss");
		// A positive endTime below the fixed bound picks the mode2 logo. Zero, negative or larger
		// values pick mode1.
		if (Endtime > 0 && Endtime < 31536000) 
        {
			UISetUITexturePath.Get(logo.gameObject).SetPath("Icon/activity/mode2", true, true);
			
		}
        else
        {
			UISetUITexturePath.Get(logo.gameObject).SetPath("Icon/activity/mode1", true, true);
		}
	}


	public void SetLogo(ActivityVo m_activty)
	{
	}


	void Start ()
	{
	}

	void Update ()
	{

	}
}
