/// <summary>
/// Named red-point keys. Other keys are plain numbers: activities type + bigtype * 100, pokedex
/// suit types 2000 + type and their rows 3000 + type + row * 100, achievement rows
/// 4000 + category * 100 + row.
/// </summary>
public enum PointTypeKey
{
    None = 0,
    // The pokedex entrance, over its third (suit) page.
    PokedexWorld = 1000,
    Pokedex3 = 1003,
    // The achievement entrance, over its five categories.
    Achievement = 4000,
    Achievement1 = 4001,
    Achievement2 = 4002,
    Achievement3 = 4003,
    Achievement4 = 4004,
    Achievement5 = 4005,
}
