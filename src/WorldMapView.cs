using UnityEngine;

/// <summary>
/// The world map scene's script: its buildings are children named after their BuildingType, and
/// a building whose collider is off can't be tapped.
/// </summary>
public class WorldMapView : MonoBehaviour
{
    public enum BuildingType
    {
        LuckyDraw,
    }

    /// <summary>
    /// Turns the building's tap collider on or off.
    /// </summary>
    public void SetBulidBoxColider(BuildingType type, bool state)
    {
        Transform building = transform.Find(type.ToString());
        if (building == null)
        {
            return;
        }
        Collider collider = building.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = state;
        }
    }
}
