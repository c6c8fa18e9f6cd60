using System.Collections.Generic;

/// <summary>
/// The items every role wears by default, that pad any empty part, from
/// Resources/Table/DefaultAvatarReader.txt (column itemId).
/// </summary>
public class DefaultAvatarReader : Singleton<DefaultAvatarReader>
{
    public const string TableName = "DefaultAvatarReader";

    public HashSet<uint> defaultAvatarIds = new HashSet<uint>();

    public DefaultAvatarReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            uint itemId = row.GetUInt("itemId");
            if (itemId != 0)
            {
                defaultAvatarIds.Add(itemId);
            }
        }
    }
}
