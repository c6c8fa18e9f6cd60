/// <summary>
/// The face animations of male characters by id.
/// </summary>
public class FaceAnimMaleReader : AnimTableReader<FaceAnimMaleReader>
{
}
