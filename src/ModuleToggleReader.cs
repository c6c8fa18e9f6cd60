using System.Collections.Generic;

/// <summary>
/// Which of the game's modules are switched on in this release, from
/// Resources/Table/ModuleToggle.txt (columns Name, Open). A module the table does not list is off.
/// </summary>
public class ModuleToggleReader : Singleton<ModuleToggleReader>
{
    public const string TableName = "ModuleToggle";

    readonly Dictionary<string, bool> m_Modules = new Dictionary<string, bool>();

    public ModuleToggleReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            string name = row.GetString("Name");
            if (name.Length > 0)
            {
                m_Modules[name] = row.GetBool("Open");
            }
        }
    }

    /// <summary>
    /// True when the module is switched on.
    /// </summary>
    public bool GetItem(string name)
    {
        bool open;
        return name != null && m_Modules.TryGetValue(name, out open) && open;
    }
}
