public enum PanelType
{
    // A window UIManager opens and closes by its path.
    Dialog,
    // A page placed inside another panel; closing it hides it.
    Normal,
}
