/// <summary>
/// The body animations of male characters by id.
/// </summary>
public class ActorAnimMaleReader : AnimTableReader<ActorAnimMaleReader>
{
}
