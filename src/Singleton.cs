/// <summary>
/// A plain class with one instance, made on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
    static T s_Instance;

    public static T instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new T();
            }
            return s_Instance;
        }
    }

    public static bool hasInstance()
    {
        return s_Instance != null;
    }
}
