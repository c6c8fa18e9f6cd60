using System;

/// <summary>
/// The device's position, for the distance to other players. It is known only while starting is
/// on and the device has a fix.
/// </summary>
public class LocationManager : Singleton<LocationManager>
{
    const double EarthRadius = 6371000.0;

    bool m_Starting;

    /// <summary>
    /// On: the device's location service runs; off: it stops.
    /// </summary>
    public bool starting
    {
        get { return m_Starting; }
        set
        {
            if (value == m_Starting)
            {
                return;
            }
            m_Starting = value;
            if (value)
            {
                PlatformSdk.StartLocation();
            }
            else
            {
                PlatformSdk.StopLocation();
            }
        }
    }

    /// <summary>
    /// The distance in metres from the device to the position (degrees), along the earth's
    /// surface; float.MaxValue when either is unknown. The server gives 0, 0 for a player with no
    /// known position.
    /// </summary>
    public float GetDistance(float latitude, float longitude)
    {
        float myLatitude;
        float myLongitude;
        if (!m_Starting || !PlatformSdk.TryGetLocation(out myLatitude, out myLongitude))
        {
            return float.MaxValue;
        }
        if (latitude == 0f && longitude == 0f)
        {
            return float.MaxValue;
        }

        double lat1 = myLatitude * Math.PI / 180.0;
        double lat2 = latitude * Math.PI / 180.0;
        double dLat = lat2 - lat1;
        double dLon = (longitude - myLongitude) * Math.PI / 180.0;
        double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
            + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        return (float)(EarthRadius * c);
    }
}
