using System.Collections.Generic;

/// <summary>
/// The field of view each camera animation plays with, from Resources/Table/CameraAnimReader.txt
/// (columns name, fov).
/// </summary>
public class CameraAnimReader : Singleton<CameraAnimReader>
{
    public const string TableName = "CameraAnimReader";

    /// <summary>
    /// The field of view of an animation the table does not list (Unity's default camera's).
    /// </summary>
    public const int DEFAULT_FOV = 60;

    readonly Dictionary<string, int> m_Fovs = new Dictionary<string, int>();

    public CameraAnimReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            string name = row.GetString("name").Trim();
            int fov = row.GetInt("fov");
            if (name.Length > 0 && fov > 0)
            {
                m_Fovs[name] = fov;
            }
        }
    }

    /// <summary>
    /// The animation's field of view, or DEFAULT_FOV when the table does not list it.
    /// </summary>
    public int GetFov(string name)
    {
        int fov;
        if (name != null && m_Fovs.TryGetValue(name, out fov))
        {
            return fov;
        }
        return DEFAULT_FOV;
    }
}
