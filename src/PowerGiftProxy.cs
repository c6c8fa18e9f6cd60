/*
 * Registers a stamina-gift activity page with ActProxy and runs a self-rescheduling coroutine that
 * tracks the current server time segment. RegisterEvent looks up the activity, registers the show
 * and update callbacks and the claim handler, then starts UpdatePower if stamina special info
 * exists. UpdatePower compares server seconds with the segment list, sets PowertimeCur and index,
 * updates red point 311, and queues itself again at the next segment boundary. receive asks the
 * server to claim the segment at index while stamina is below 500.
 */
using UnityEngine;
using System.Collections;
using SDO;
using System.Collections.Generic;

public class PowerGiftProxy : SingletonMonoBehaviour<PowerGiftProxy>
{
    public const int PowerActNum = 11;
    public ActivityVo m_activty;

    private List<TimeSegment> Powertime;
    private bool State;
    public TimeSegment PowertimeCur;
    private int index;
    private bool update = true;

    public void RegisterEvent()
    {
        ActivityAllInfokey key = new ActivityAllInfokey();
        key.type = PowerActNum;
        key.bigtype = ActBigtype.EActivity;

        List<ActivityAllInfo> infos = Singleton<ActProxy>.instance.GetListActivityAllInfo(key, true);//第一个判断活动是否未开启

        // No activity info means no page is registered and no timer starts.
        if (infos == null || infos.Count == 0)
            return;//时间问题或活动类型问题导致没取到  
        
        ActPageInfo page = new ActPageInfo();
        page.eType = key;
        page.path = UIPath.PowerGift_prefabName;
        page.ShowPanel = ShowPanel;
        page.UpdateInfo = UpdatePanel;

        Singleton<ActProxy>.instance.RegisterPage(page);
        // Removing before adding keeps a single subscription when RegisterEvent runs more than
        // once.
        PowerGift.Action_RecrivePower -= receive;
        PowerGift.Action_RecrivePower += receive;

        if (Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SA_Type_IncStamina) == false)
            return;

        Powertime = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SA_Type_IncStamina].timeSegment;
        // Cancels any pending UpdatePower chain on this component so only one rescheduling chain
        // runs.
        StopAllCoroutines();
        StartCoroutine(UpdatePower());
    }

    private void ShowPanel(ActivityAllInfokey key)
    {
        if (Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SA_Type_IncStamina) == false)
            return;

        // The segment list is re-read on every show, so the panel gets what ActProxy currently
        // holds.
        Powertime = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SA_Type_IncStamina].timeSegment;

        Transform tf = Singleton<ActProxy>.instance.GetPanelComp(UIPath.PowerGift_prefabName);
        if (tf == null)
            return;
        PowerGift _script = tf.GetComponent<PowerGift>();

        if (_script != null)
            _script.initview(Powertime);
    }

    private void UpdatePanel(ActivityAllInfokey key)
    {
        // Only this activity's key restarts the timer and refreshes the panel.
        if (key.bigtype == ActBigtype.EActivity && key.type == PowerActNum)
        {
            StopAllCoroutines();
            StartCoroutine(UpdatePower());
            ShowPanel(key);
        }
    }

    private void receive(SDO.ActivityType type)
    {
        if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.privateInfo.nStamina < 500)
        {
            // The claim uses index, which UpdatePower sets only when it finds an open segment, so
            // it stays at 0 until then.
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ActProxy>.instance.SpecialActionReq(SpecialActType.SA_Type_IncStamina, 0, index));
        }
        else
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("stamina_full"));
        }
    }

    private IEnumerator BoolUpdate()
    {
        yield return new WaitForSeconds(1);
        update = true;
    }

    private IEnumerator UpdatePower(float wait = 0)
    {
        yield return StartCoroutine(new WaitForRealSecends(wait));
        if (Powertime != null)
        {
            // Server time is cut to whole seconds to compare with nStart and nEnd, which form a
            // half-open range.
            int gameSvrTime = (int)Singleton<TimeManager>.instance.GetServerTime2().TotalSeconds;
            for (int i = 0; i < Powertime.Count; i++)
            {
                SDO.TimeSegment info = Powertime[i];
                // Example with segments [100,200) and [300,400): at 150 the first is open, index
                // becomes 0 and the next run comes 50 seconds later.
                if (gameSvrTime >= info.nStart && gameSvrTime < info.nEnd)
                {
                    PowertimeCur = info;
                    index = i;
                    float waitTime = Powertime[i].nEnd - gameSvrTime;
                    StartCoroutine(UpdatePower(waitTime));
                    // An unclaimed open segment lights the red point, and a VIP with the stamina
                    // privilege and under 500 stamina claims it at once.
                    if (info.nIfGot != 1)
                    {
                        Singleton<RedpointProxy>.instance.SetPointInfo(311, 1);
                        if (SingletonMonoBehaviour<RoleManager>.instance.RoleStamina < 500
                            && VipPayProxy.CheckVip_Privilege(VIPConfigType.VIP_DIRECT_STAMINA, SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel))
                        {
                            receive((ActivityType)0);
                        }
                    }
                    else
                    {
                        Singleton<RedpointProxy>.instance.SetPointInfo(311, 0);
                    }
                    yield break;
                }
                else if (gameSvrTime < info.nStart)
                {
                    PowertimeCur = info;
                    // Before a segment starts, the next run is timed for its start.
                    float waitTime = Powertime[i].nStart - gameSvrTime;
                    StartCoroutine(UpdatePower(waitTime));
                    yield break;
                }
                else if (gameSvrTime > info.nEnd && i+1 < Powertime.Count && gameSvrTime < Powertime[i + 1].nStart)
                {
                    // Example: at 250 the time is between the two segments, so PowertimeCur
                    // becomes the second one and the wait is 50 seconds.
                    if (i + 1 < Powertime.Count)
                    {
                        PowertimeCur = Powertime[i + 1];
                        float waitTime = Powertime[i + 1].nStart - gameSvrTime;
                        StartCoroutine(UpdatePower(waitTime));
                    }
                    yield break;
                }
            }

            // Reached when the time is at or past the last segment's end, for example 450: the red
            // point clears and no further run is queued.
            Singleton<RedpointProxy>.instance.SetPointInfo(311, 0);
        }
    }
}
