/// <summary>
/// The dance moves by id.
/// </summary>
public class DanceEditorReader : AnimTableReader<DanceEditorReader>
{
}
