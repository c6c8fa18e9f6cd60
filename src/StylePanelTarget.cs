/// <summary>
/// What the avatar style panel is dressing the role for: free styling, or a task's outfit grade.
/// </summary>
public enum StylePanelTarget
{
    Style = 0,
    Task = 1,
}
