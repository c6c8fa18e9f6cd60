/// <summary>
/// Plain data holder for one achievement's display values: name, texts, icon, progress bar, button
/// state, rewards and prize level.
/// </summary>
public class AchievemModel
{
    public string m_name;//成就名字
    public string m_detailtext;
    public string m_icon;
    public float m_bar;
    public TAchieID boxid;
    public string m_bar_text;
    public bool setButtonState;
    public string ButtonText;
    public int achieCoin;
    public int titleID;
    public long prizeLv;
    public int redPointID;
}
