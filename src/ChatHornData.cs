/// <summary>
/// What the chat panel opens with when a horn is used: the horn item chosen (0 for none), where it
/// comes from and the text to put in the input.
/// </summary>
public class ChatHornData
{
    public int selectItemId;
    public SpeakerSourceType source = SpeakerSourceType.None;
    public string message = string.Empty;
}
