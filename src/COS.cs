/// <summary>
/// The cloud file storage that keeps the players' pictures; COSManager does its operations.
/// </summary>
public class COS
{
    /// <summary>
    /// The operations on a stored file. An operation's name is the error type its failure reports.
    /// </summary>
    public enum OPType
    {
        load,
        upload,
    }
}
