/*
 * Keeps zone data in one singleton. The full zone list has an id index and tracks the zone with
 * the highest id, and there are separate lists for last zones, ad zones and zone roles, plus a
 * platform zone. Each list has push, get by index, count and clear methods. Null pushes are
 * ignored, and out-of-range indexes return null. Zone turns its raw state integer into a
 * ZoneState.
 */
using System;
using System.Collections.Generic;

public class IPPort
{
    public string ip;
    public int port;
}

public class Zone
{
    /// <summary>
    /// An unset zone has id uint.MaxValue and state -1, and NULL is one shared instance with these
    /// defaults.
    /// </summary>
    public static readonly uint INVALID_ID = uint.MaxValue;
    public static readonly string INVALID_Name = string.Empty;
    public static readonly int INVALID_STATE = -1;

    public static readonly Zone NULL = new Zone();

    public uint id = INVALID_ID;
    public string name = string.Empty;
    public string showName = INVALID_Name;
    public int state = INVALID_STATE;

    public List<IPPort> ipPortList = new List<IPPort>();

    public ZoneState State
    {
        get
        {
            // -1 gives Invalid, 0 Normal, 1 New and 2 Full. Any other value, such as 3 or -5,
            // gives Repair.
            if (state == INVALID_STATE) { return ZoneState.Invalid; }
            if (state == 0) { return ZoneState.Normal; }
            if (state == 1) { return ZoneState.New; }
            if (state == 2) { return ZoneState.Full; }
            return ZoneState.Repair;
        }
    }
}

public class ZoneRole
{
    public int zoneId;
    public string nick;
    public int sex;
    public int headIcon;
    public int level;
    public int vipLevel;
}

public class ZoneManager :Singleton<ZoneManager>
{
    /// <summary>
    /// Set from outside and not derived from zoneList.
    /// </summary>
    public int ZoneTotalCount
    {
        get;set;
    }

    public int GetLastZoneCount()
    {
        return lastZoneList.Count;
    }

    public void PushLastZone(Zone zone)
    {
        if (zone == null)
        {
            return;
        }
        lastZoneList.Add(zone);
    }

    public Zone GetLastZone(int index)
    {
        if (index < 0 || index >= lastZoneList.Count)
        {
            return null;
        }
        return lastZoneList[index];
    }

    public void ClearLastZone()
    {
        lastZoneList.Clear();
    }

    public Zone PlatformZone
    {
        get
        {
            return platformZone;
        }
        set
        {
            platformZone = value;
        }
    }

    public int GetAdZoneCount()
    {
        return adZoneList.Count;
    }

    public void PushAdZone(Zone zone)
    {
        if (zone == null) { return; }
        adZoneList.Add(zone);
    }

    public Zone GetAdZone(int index)
    {
        if (index < 0 || index >= adZoneList.Count) { return null; }
        return adZoneList[index];
    }

    public void ClearAdZone()
    {
        adZoneList.Clear();
    }

    /// <summary>
    /// Returns the live list, not a copy. Edits made through it bypass the id index and newestZone.
    /// </summary>
    public List<Zone> ZoneList
    {
        get
        {
            return zoneList;
        }
    }

    public Zone GetZone(uint id)
    {
        if (allZones.ContainsKey(id))
        {
            return allZones[id];
        }

        return null;
    }

    /// <summary>
    /// A linear search over zoneList that returns the first zone with an equal name.
    /// </summary>
    public Zone GetZone(string name)
    {
        foreach (Zone zone in zoneList)
        {
            if (zone.name == name)
            {
                return zone;
            }
        }
        return null;
    }

    public void AddZone(Zone zone)
    {
        if (zone == null)
        {
            return;
        }
        // zoneList takes every added zone, repeated ids included, while the id index is filled
        // through Util.TryAddValue.
        zoneList.Add(zone);
        Util.TryAddValue<uint, Zone>(allZones, zone.id, zone);
        if (newestZone == null)
        {
            newestZone = zone;
        }
        else
        {
            // Keeps the highest id seen. With ids added as 5, 9, 7 it ends at 9, and the strict
            // comparison keeps the earlier of two equal ids.
            if (newestZone.id < zone.id)
            {
                newestZone = zone;
            }
        }
    }

    public Zone GetNewestZone()
    {
        return newestZone;
    }

    public void ClearZoneList()
    {
        // All three are cleared together, so neither the index nor newestZone refers to a removed
        // zone. The last and ad lists stay untouched.
        newestZone = null;
        zoneList.Clear();
        allZones.Clear();
    }

    public int GetZoneRoleCount()
    {
        return zoneRoleList.Count;
    }

    public void PushZoneRole(ZoneRole role)
    {
        if (role == null) { return; }
        zoneRoleList.Add(role);
    }

    public ZoneRole GetZoneRole(int index)
    {
        if (index < 0 || index >= zoneRoleList.Count) { return null; }
        return zoneRoleList[index];
    }

    /// <summary>
    /// Returns the live list, so callers see later pushes and clears.
    /// </summary>
    public List<ZoneRole> GetZoneRoleList()
    {
        return zoneRoleList;
    }


    public void ClearZoneRole()
    {
        zoneRoleList.Clear();
    }


    private Zone platformZone;
    private Zone newestZone;
    private List<Zone> lastZoneList = new List<Zone>();
    private List<Zone> adZoneList = new List<Zone>();
    private List<Zone> zoneList = new List<Zone>();
    private Dictionary<uint, Zone> allZones = new Dictionary<uint, Zone>();

    private List<ZoneRole> zoneRoleList = new List<ZoneRole>();
}
