using System;

/// <summary>
/// The search box: a text input that hands the typed text to the caller's search and stays open
/// until that search says it is done.
/// </summary>
public class SearchProxy : Singleton<SearchProxy>
{
    /// <summary>
    /// Opens the box with title and the last search text. onSearch gets each search and returns
    /// true to close the box (false keeps it open, e.g. nothing found); onCancel runs when it
    /// closes without a search.
    /// </summary>
    public void BeginSearch(string title, string content, Action onCancel, Func<string, bool> onSearch)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.TextInputBoxPanel, go =>
        {
            TextInputBoxPanel panel = go.GetComponent<TextInputBoxPanel>();
            panel.SetInput(title, content, string.Empty, 0, null, false);
            panel.SetCallback(value => onSearch == null || onSearch(value), onCancel);
        });
    }
}
