/// <summary>
/// The body animations of female characters by id.
/// </summary>
public class ActorAnimReader : AnimTableReader<ActorAnimReader>
{
}
