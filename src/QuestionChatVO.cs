/// <summary>
/// A chat that asks the reader a question with answers to pick (QuestionRichTextSymbolData draws
/// them as links).
/// </summary>
public class QuestionChatVO : ChatVO
{
    public string[] answers = new string[0];
}
