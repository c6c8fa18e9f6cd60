/// <summary>
/// The music outside a match. A match takes the music over while it plays and gives it back when
/// it ends.
/// </summary>
public class MusicBoxManager : SingletonMonoBehaviour<MusicBoxManager>
{
    bool m_TakenOver;

    /// <summary>
    /// With takeOver a match takes the music: what was playing stops and the match plays its own
    /// song. Given back, the match's song stops with it.
    /// </summary>
    public void TakeOverControl(bool takeOver)
    {
        if (m_TakenOver == takeOver)
        {
            return;
        }
        m_TakenOver = takeOver;
        SingletonBehaviour<AudioManager>.instance.StopBG();
    }
}
