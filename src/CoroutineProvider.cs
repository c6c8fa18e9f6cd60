/// <summary>
/// Runs the coroutines of classes that are not MonoBehaviours (the proxies).
/// </summary>
public class CoroutineProvider : SingletonMonoBehaviour<CoroutineProvider>
{
}
