/*
 * Lets the player claim a stamina gift while the server time is inside the current time segment.
 * Awake finds the widgets and disables the receive button. initview stores the segments, sets the
 * logo ("Icon/activity/7logo") and calls UpdateTime, which enables the button only for an
 * unclaimed segment that is currently open. A click raises the static Action_RecrivePower event.
 */
using SDO;
using System;
using UnityEngine;
using System.Collections.Generic;


public class PowerGift : BaseDialogPanel
{
    UILabel PowerLabel;
    UIButton receive;

    string text;
    uint powernum;
    public UITexture logo;



    public static event Action<ActivityType> Action_RecrivePower; 


    List<SDO.TimeSegment> m_Powertime;//领取体力的时间

    protected  override void Awake()
    {
        base.Awake();
        receive = transform.Find("panel/receive").GetComponent<UIButton>();
        PowerLabel = transform.Find("panel/power/Label").GetComponent<UILabel>();
        receive.isEnabled = false;
        UIEventListener.Get(receive.gameObject).onClick = BtnClisck;
    }

    void BtnClisck(GameObject go)
    {
        // The event is raised without a null check, so at least one handler must be subscribed
        // before a click.
        Action_RecrivePower(ActivityType.PowerGift);
    }

    public void initview(List<SDO.TimeSegment> Powertime)
    {
        this.m_Powertime = Powertime;
        UISetUITexturePath.Get(logo.gameObject).SetPath("Icon/activity/" + 7 + "logo",true,true);
        UpdateTime();
    }

	void Start () 
    {
        text = Singleton<StringTableReader>.instance.GetItem("Stamina");
	}

    /// <summary>
    /// The window is half-open: with nStart 3600 and nEnd 7200, t = 7200 is outside, so the button
    /// is disabled. text is loaded in Start, so an earlier call shows " +n" without the prefix.
    /// </summary>
    public void UpdateTime()
    {
        int t = (int)Singleton<TimeManager>.instance.GetServerTime2().TotalSeconds;
        if (PowerGiftProxy.instance.PowertimeCur != null)
        {
            PowerLabel.text = text + " +" + PowerGiftProxy.instance.PowertimeCur.nCnt;
            if (t >= PowerGiftProxy.instance.PowertimeCur.nStart && t < PowerGiftProxy.instance.PowertimeCur.nEnd)
            {
                if (PowerGiftProxy.instance.PowertimeCur.nIfGot != 1)
                {
                    receive.isEnabled = true;
                }
                else
                {
                    receive.isEnabled = false;
                    PowerLabel.transform.parent.gameObject.SetActive(true);
                }
            }
            else
            {
                receive.isEnabled = false;
                PowerLabel.transform.parent.gameObject.SetActive(true);
            }
        }
    }
	
}
