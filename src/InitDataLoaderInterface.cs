/// <summary>
/// A part of the game's data loaded while the game starts: PreInit reads what the part needs to
/// know, Load starts loading, and GetCurrent out of GetAllCount is how far it has come.
/// </summary>
public interface InitDataLoaderInterface
{
    void PreInit();
    void Load();
    int GetCurrent();
    int GetAllCount();
}
