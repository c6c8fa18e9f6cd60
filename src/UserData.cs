using System.Collections;
using UnityEngine;

/// <summary>
/// Data a script ties to an object (a button, a list row) so that a shared handler can read it
/// back when the object is clicked: one value in obj, named values in datas.
/// </summary>
public class UserData : MonoBehaviour
{
    public object obj;
    public Hashtable datas = new Hashtable();

    /// <summary>
    /// The object's UserData, added when it has none.
    /// </summary>
    public static UserData Get(GameObject go)
    {
        UserData data = go.GetComponent<UserData>();
        if (data == null)
        {
            data = go.AddComponent<UserData>();
        }
        return data;
    }
}
