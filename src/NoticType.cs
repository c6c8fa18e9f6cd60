/// <summary>
/// The kind of a hint. Hints of a kind other than None can be brought forward by
/// HintProxy.TriggerShow of that kind.
/// </summary>
public enum NoticType
{
    None,
    ShowLevelPanel,
    ShowUnLockPanel,
    ShowGameGoPanel,
}
