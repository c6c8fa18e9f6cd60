using UnityEngine;

/// <summary>
/// A source of symbols (pictures, faces) that rich text lays out inline: it knows its symbol
/// names and their sizes, replaces their short forms in a text, and hands out and takes back the
/// objects that show them.
/// </summary>
public abstract class BaseTextRichSymbolData : MonoBehaviour
{
    public abstract Vector2 GetSize(string name);

    public abstract bool HasSymbol(string key);

    public abstract GameObject GetSymbolInstance(string name, Transform parent);

    public abstract void RecoverySymbolInstance(string name, GameObject go);

    public abstract string ReplaceSimpleSymbol(string str);
}
