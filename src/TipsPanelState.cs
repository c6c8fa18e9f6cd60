/// <summary>
/// The button row the item tips panel shows, numbered from zero with its count of buttons (the
/// tips code takes the state as its button count minus one): one button (Button_1, also ExitBuy,
/// the lone buy button of a tips panel left by its exit), two (Button_2, also One) or three
/// (Button_3, also Two); Other shows no buttons.
/// </summary>
public enum TipsPanelState
{
    Other = -1,
    Button_1 = 0,
    ExitBuy = Button_1,
    Button_2 = 1,
    One = Button_2,
    Button_3 = 2,
    Two = Button_3,
}
