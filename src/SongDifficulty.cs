/// <summary>
/// A song's level; each level of a song is a song of its own (SongInfo).
/// </summary>
public enum SongDifficulty
{
    Easy = 0,
    Normal = 1,
    Hard = 2,
}
