using System.Collections.Generic;

/// <summary>
/// The lovers' keepsake, from Resources/Table/LoveToken.txt. Rows of Kind "Level" give a keepsake
/// level (columns level, need, needLevel); rows of Kind "Effect" give the effect a keepsake kind
/// shows at a level (columns typeId, level, effectId).
/// </summary>
public class LoveToken : Singleton<LoveToken>
{
    public const string TableName = "LoveToken";

    /// <summary>
    /// One keepsake level.
    /// </summary>
    public class TInfo
    {
        public int level;
        /// <summary>
        /// The keepsake points the level needs.
        /// </summary>
        public int need;
        /// <summary>
        /// The lover level the level needs.
        /// </summary>
        public int needLevel;
    }

    /// <summary>
    /// The effect shown around the lovers for a keepsake kind at a level.
    /// </summary>
    public class EffectInfo
    {
        public int effectId;
    }

    /// <summary>
    /// The levels by level, in file order.
    /// </summary>
    public readonly Dictionary<int, TInfo> datas = new Dictionary<int, TInfo>();

    readonly Dictionary<long, EffectInfo> m_Effects = new Dictionary<long, EffectInfo>();

    public LoveToken()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            string kind = row.GetString("Kind").Trim();
            if (kind == "Level")
            {
                TInfo info = new TInfo();
                info.level = row.GetInt("level");
                info.need = row.GetInt("need");
                info.needLevel = row.GetInt("needLevel");
                datas[info.level] = info;
            }
            else if (kind == "Effect")
            {
                EffectInfo effect = new EffectInfo();
                effect.effectId = row.GetInt("effectId");
                m_Effects[EffectKey(row.GetInt("typeId"), row.GetInt("level"))] = effect;
            }
        }
    }

    /// <summary>
    /// The effect of the keepsake kind at the level, or null when the table has none.
    /// </summary>
    public EffectInfo getEffectByTypeIdAndLevel(int typeId, int level)
    {
        EffectInfo effect;
        m_Effects.TryGetValue(EffectKey(typeId, level), out effect);
        return effect;
    }

    static long EffectKey(int typeId, int level)
    {
        return ((long)typeId << 32) | (uint)level;
    }
}
