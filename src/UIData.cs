/// <summary>
/// Data handed to a panel when UIManager opens it; the panel's private InitData(UIData&lt;T&gt;)
/// receives it.
/// </summary>
public class UIData<T>
{
    public T data;

    public UIData(T data)
    {
        this.data = data;
    }
}
