/// <summary>
/// The data behind one cell of a CustomGrid; each grid's cells derive theirs from it.
/// </summary>
public class CustomData
{
}
