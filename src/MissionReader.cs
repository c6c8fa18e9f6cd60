using System.Collections.Generic;

/// <summary>
/// The mission levels and the stages they belong to, from Resources/Table/MissionReader.txt:
/// one row a level (columns id, stage, preLevel, name, desc, tip, type, missionType). A stage is
/// the set of levels that name it, in file order.
/// </summary>
public class MissionReader : Singleton<MissionReader>
{
    public const string TableName = "MissionReader";

    /// <summary>
    /// One level.
    /// </summary>
    public class Level
    {
        public int id;
        public int stage;
        /// <summary>
        /// The level that must be completed first; 0 for none.
        /// </summary>
        public int preLevel;
        public string name;
        /// <summary>
        /// The level's target text.
        /// </summary>
        public string desc;
        /// <summary>
        /// The outfit hint shown while dressing up for the level.
        /// </summary>
        public string tip;
        /// <summary>
        /// The SDO.TaskType value of the level.
        /// </summary>
        public int type;
        public int missionType;
    }

    /// <summary>
    /// One stage: its id and its levels by level id, in file order.
    /// </summary>
    public class TInfo
    {
        public int key;
        public Dictionary<int, Level> levels = new Dictionary<int, Level>();
    }

    readonly Dictionary<int, Level> m_Levels = new Dictionary<int, Level>();
    readonly Dictionary<int, TInfo> m_Stages = new Dictionary<int, TInfo>();

    public MissionReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            Level level = new Level();
            level.id = row.GetInt("id");
            level.stage = row.GetInt("stage");
            level.preLevel = row.GetInt("preLevel");
            level.name = row.GetString("name");
            level.desc = row.GetString("desc");
            level.tip = row.GetString("tip");
            level.type = row.GetInt("type");
            level.missionType = row.GetInt("missionType");
            m_Levels[level.id] = level;

            TInfo stage;
            if (!m_Stages.TryGetValue(level.stage, out stage))
            {
                stage = new TInfo();
                stage.key = level.stage;
                m_Stages.Add(level.stage, stage);
            }
            stage.levels[level.id] = level;
        }
    }

    /// <summary>
    /// The level, or null when the table lacks it.
    /// </summary>
    public Level GetLevel(int id)
    {
        Level level;
        m_Levels.TryGetValue(id, out level);
        return level;
    }

    /// <summary>
    /// The stage, or null when no level names it.
    /// </summary>
    public TInfo GetStage(int stage)
    {
        TInfo info;
        m_Stages.TryGetValue(stage, out info);
        return info;
    }
}
