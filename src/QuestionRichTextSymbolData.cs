using System.Text;

/// <summary>
/// Writes a question chat as rich text: the question, then its answers numbered one per line.
/// </summary>
public static class QuestionRichTextSymbolData
{
    public static string GetChatCode(QuestionChatVO chat)
    {
        StringBuilder code = new StringBuilder();
        code.AppendFormat("[t=color:{0}]{1}[/t]", "78612F", chat.message);
        for (int i = 0; i < chat.answers.Length; ++i)
        {
            code.AppendFormat("[p][t=color:{0}]{1}. {2}[/t][/p]", "2AA7A1", i + 1, chat.answers[i]);
        }
        return code.ToString();
    }
}
