/// <summary>
/// The same single MonoBehaviour as SingletonBehaviour, under the name the managers use.
/// </summary>
public class SingletonMonoBehaviour<T> : SingletonBehaviour<T> where T : SingletonMonoBehaviour<T>
{
}
