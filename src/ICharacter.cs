/// <summary>
/// What a character does, played by whatever stands for it: a character control, a seat, a
/// transform card or a stand-in body.
/// </summary>
public interface ICharacter
{
    void Idle();
    void Walk();
    void Stop();
    void Work();
}
