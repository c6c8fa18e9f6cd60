/// <summary>
/// The face animations of female characters by id.
/// </summary>
public class FaceAnimReader : AnimTableReader<FaceAnimReader>
{
}
