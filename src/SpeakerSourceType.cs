/// <summary>
/// Where the horn a chat is shouted with comes from; None takes one from the bag as usual.
/// </summary>
public enum SpeakerSourceType
{
    None = 0,
}
