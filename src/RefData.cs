/// <summary>
/// A box a coroutine fills, so its caller can read the result after yielding it.
/// </summary>
public class RefData<T>
{
    public T data;
}
