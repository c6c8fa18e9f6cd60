/// <summary>
/// A SceneArea subtype with no members of its own; CloseSceneAreaGate's area field takes this type.
/// </summary>
public class CloseSceneArea : SceneArea { }
