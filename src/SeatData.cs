/*
 * Manages a seat with several places. Seat assigns an actor to a place, and DoSeatAnimation moves
 * each seated actor onto its place's Dummy. It then either plays the sitting animation on each
 * actor (Normal) or one effect covering all of them (Effect). LeaveSeat moves the actor to the
 * place's Path point, stops the effect and runs the seating pass again for those who remain.
 * isSeating stops a pass from repeating until Seat or LeaveSeat clears it.
 */
using UnityEngine;
using System.Collections.Generic;

//椅子的座位
public class SeatData : MonoBehaviour, ICharacter {
	public enum SeatType{
		Normal,
		Effect
	}
    [System.Serializable]
    public class Location
    {
        public Transform Dummy;//座位
        public Transform Path;//离座的位置
        [System.NonSerialized]
        public GameObject seatTarget;//目标player 
    }

	public SeatType seatType = SeatType.Normal;
    public Location[] Locations;
    public static readonly int Invalid_ID = -1;
    [Range(1,100)]
    public int nID = 1;
    public int animID = 70;
    public int bgAnimID = 71;
    public int uAnimID01 = 72;
    public int uAnimID02 = 73;
	
	public int effectId = 0;
	int effectIndex = 0;

    public int Capacity {
        get {
            if (Locations == null) {
                return 0;
            }
            return Locations.Length;
        }
    }

    public bool IsValidIndex(int index)
    {
        if (index < 0 || index >= Capacity)
            return false;
        return true;
    }

	List<GameObject> tempList = new List<GameObject>();

    public bool IsEmpty
    {
        get
        {
            for (int i = 0; i < Locations.Length; i++)
            {
                Location l = Locations[i];
                if (l.seatTarget != null)
                    return false;
            }
            return true;
        }
    }

    public void Seat(Actor player, int index)
    {
        if (IsValidIndex(index))
        {
            // In Effect mode the shared effect of an occupied seat is stopped first, because the
            // seating pass below starts a new one that covers every seated actor.
            if (seatType == SeatType.Effect && !this.IsEmpty)
                SingletonMonoBehaviour<EffectManager>.instance.StopEffect(effectIndex);
            this.Locations[index].seatTarget = player.gameObject;
            this.isSeating = false;
            DoSeatAnimation();
        }
    }

	bool isSeating = false;
    void DoSeatAnimation()
    {
        if (this.IsEmpty) {
			isSeating = false;
			return;
		}
        // A pass that already ran since the last Seat or LeaveSeat is not repeated. Both clear the
        // flag before the pass, so each change places everyone again.
        if (isSeating)
            return;

		
		isSeating = true;

		tempList.Clear ();
		
        for (int i = 0; i < Locations.Length; i++)
        {
            Location l = Locations[i];
            if (l.seatTarget != null)
            {
                Actor player = l.seatTarget.GetComponent<Actor>();
				tempList.Add(l.seatTarget);
                l.seatTarget.transform.position = l.Dummy.position;
                l.seatTarget.transform.rotation = l.Dummy.rotation;
				if (player != null && seatType == SeatType.Normal)
					player.PlayAnimation(animID, 0, true,0f,PlayMode.StopAll,0,false,0.25f,0.2f);
            }
        }

		if (seatType == SeatType.Effect && tempList.Count > 0) {
			if(tempList.Count>=1)
			{
				// The effect is anchored on the first seated actor in place order and receives all
				// seated actors as targets.
				effectIndex = SingletonMonoBehaviour<EffectManager>.instance.PlayEffect(effectId, tempList[0], null,0,null, tempList.ToArray());
			}
		}
    }

    public void LeaveSeat(Actor player)
    {
        this.isSeating = false;
        bool changed = false;
        for (int i = 0; i < Locations.Length; i++)
        {
            Location l = Locations[i];
            if (l.seatTarget == player.gameObject)
            {
                if (player != null && seatType == SeatType.Normal)
                    player.StopAnimation(animID);
                player.transform.position = l.Path.position;
                l.seatTarget = null;
                changed = true;
            }
        }
		
		// The effect is stopped even when the actor held no place. When a place was freed, Idle
		// restarts the effect for the remaining actors.
		SingletonMonoBehaviour<EffectManager>.instance.StopEffect(effectIndex);
        if (changed)
        {
            Idle();
        }
    }

    public void Idle()
    {
        DoSeatAnimation();
    }
    

    public void Walk()
    {
    }


    public void Stop()
    {
    }


    public void Work()
    {
    }
}
