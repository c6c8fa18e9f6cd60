/// <summary>
/// The stores the store lobby opens: the normal store and the special stores of each mall.
/// </summary>
public enum StoreType
{
    Normal = 0,
    Welfare = 1,
    Prest = 2,
    Black = 3,
    Avatar = 4,
    Guild = 5,
    Achievement = 6,
}
