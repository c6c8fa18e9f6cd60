using UnityEngine;

/// <summary>
/// Beside a room-making panel: its buttons NextBtn, PreBtn and CreateBtn (found by name under the
/// panel) move through the steps and make the room.
/// </summary>
public class CreateRoomProxy : BaseProxy<ICreateRoomProxy>
{
    public const string NextButtonName = "NextBtn";
    public const string PreButtonName = "PreBtn";
    public const string CreateButtonName = "CreateBtn";

    void Start()
    {
        Bind(NextButtonName, () => view.NextStep());
        Bind(PreButtonName, () => view.PreStep());
        Bind(CreateButtonName, () => view.CreateRoomBtnHandler());
    }

    void Bind(string buttonName, EventDelegate.Callback callback)
    {
        UIButton button = GameUtils.GetComponentInChildrenByName<UIButton>(gameObject, buttonName);
        if (button != null && view != null)
        {
            EventDelegate.Add(button.onClick, callback);
        }
    }
}
