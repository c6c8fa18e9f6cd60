/// <summary>
/// One of the guild's theme songs: its place among the guild's songs (the SubType of a theme-song
/// task) and the song.
/// </summary>
public class GuildThemeMusic
{
    public int nIndex;
    public int nMusicID;
}
