// Stand-in for the NGUI package: NGUIText, the shared text-layout state and helpers. Without
// fonts, a glyph is fontSize wide for wide (CJK, full-width) characters and half of it for
// others; a line is fontSize high. BBCode tags ([ff0000], [-], [b] ...) take no room.
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public static Font dynamicFont;
    public static int fontSize = 16;
    public static int spacingX = 0;
    public static int spacingY = 0;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;
    public static int regionWidth = 1000000;
    public static int regionHeight = 1000000;

    /// <summary>Recomputes the derived state; the stand-in keeps none.</summary>
    public static void Update(bool request = true) { }

    static float LineHeight { get { return fontSize + spacingY; } }

    static bool IsWide(char c)
    {
        return c >= 0x1100 && (c <= 0x115F || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
            || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60)
            || (c >= 0xFFE0 && c <= 0xFFE6));
    }

    static float GlyphWidth(char c)
    {
        if (c == '\n') return 0f;
        return (IsWide(c) ? fontSize : fontSize * 0.5f) + spacingX;
    }

    /// <summary>Length of the BBCode tag starting at index, or 0 when none starts there.</summary>
    static int TagLength(string text, int index)
    {
        if (text[index] != '[') return 0;
        int end = text.IndexOf(']', index + 1);
        if (end < 0) return 0;
        string tag = text.Substring(index + 1, end - index - 1);
        switch (tag)
        {
            case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
            case "c": case "/c": case "sub": case "/sub": case "sup": case "/sup": case "/url":
                return end - index + 1;
        }
        if (tag.StartsWith("url=")) return end - index + 1;
        if (tag.Length == 6 || tag.Length == 8)
        {
            foreach (char ch in tag)
                if (!IsHex(ch)) return 0;
            return end - index + 1;
        }
        return 0;
    }

    /// <summary>
    /// Wraps the text into lines no wider than regionWidth, keeping as many lines as fit in
    /// regionHeight. finalText holds the kept lines joined by '\n'; the result is true when all
    /// of the text fit. Lines break between words where they can. With keepCharCount a break that
    /// falls after a space replaces that space, so the text keeps its character count there.
    /// </summary>
    public static bool WrapText(string text, out string finalText, bool keepCharCount)
    {
        finalText = "";
        if (string.IsNullOrEmpty(text)) return true;
        if (regionWidth < 1 || regionHeight < 1 || fontSize < 1) return false;
        int maxLines = Mathf.FloorToInt((regionHeight + spacingY) / LineHeight + 0.01f);
        if (maxLines < 1) return false;

        StringBuilder sb = new StringBuilder();
        int lines = 1;
        float lineWidth = 0f;
        int lineStart = 0;     // index in sb where the current line starts
        int lastSpace = -1;    // index in sb of the last space on the current line
        int i = 0;
        while (i < text.Length)
        {
            int tag = TagLength(text, i);
            if (tag > 0)
            {
                sb.Append(text, i, tag);
                i += tag;
                continue;
            }
            char c = text[i];
            if (c == '\n')
            {
                if (lines == maxLines) { finalText = sb.ToString(); return false; }
                sb.Append(c);
                ++lines;
                lineWidth = 0f;
                lineStart = sb.Length;
                lastSpace = -1;
                ++i;
                continue;
            }
            float w = GlyphWidth(c);
            // A space may hang past the end of a line; the line then breaks after it.
            if (c != ' ' && lineWidth + w - spacingX > regionWidth && lineWidth > 0f)
            {
                // The character does not fit: the line ends here, after the last space when the
                // character is inside a word.
                int breakAt = sb.Length;
                if (!IsWide(c) && lastSpace >= lineStart) breakAt = lastSpace + 1;
                if (lines == maxLines)
                {
                    finalText = sb.ToString(0, breakAt);
                    return false;
                }
                string rest = sb.ToString(breakAt, sb.Length - breakAt);
                sb.Length = breakAt;
                if (!keepCharCount || breakAt == 0 || sb[breakAt - 1] != ' ') sb.Append('\n');
                else sb[breakAt - 1] = '\n';
                ++lines;
                lineStart = sb.Length;
                lastSpace = -1;
                sb.Append(rest);
                lineWidth = MeasureLine(rest);
                continue;
            }
            if (c != ' ' && lineWidth + w - spacingX > regionWidth)
            {
                // Not even one character fits on an empty line.
                finalText = sb.ToString();
                return false;
            }
            if (c == ' ') lastSpace = sb.Length;
            sb.Append(c);
            lineWidth += w;
            ++i;
        }
        finalText = sb.ToString();
        return true;
    }

    static float MeasureLine(string line)
    {
        float w = 0f;
        for (int i = 0; i < line.Length; )
        {
            int tag = TagLength(line, i);
            if (tag > 0) { i += tag; continue; }
            w += GlyphWidth(line[i]);
            ++i;
        }
        return w;
    }

    /// <summary>Width of the widest line and height of all lines of the text as printed.</summary>
    public static Vector2 CalculatePrintedSize(string text)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        string[] lines = text.Split('\n');
        float maxWidth = 0f;
        foreach (string line in lines)
        {
            float w = MeasureLine(line);
            if (w > 0f) w -= spacingX;
            if (w > maxWidth) maxWidth = w;
        }
        float height = lines.Length * LineHeight - spacingY;
        return new Vector2(maxWidth, height);
    }

    /// <summary>The colour of the six hex digits at offset (alpha 1); black when they are not hex.</summary>
    public static Color ParseColor24(string text, int offset)
    {
        if (text == null || offset < 0 || text.Length < offset + 6) return Color.black;
        int r = (HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1]);
        int g = (HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3]);
        int b = (HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5]);
        const float f = 1f / 255f;
        return new Color(f * r, f * g, f * b);
    }

    static bool IsHex(char c) { return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'); }

    static int HexToDecimal(char ch)
    {
        if (ch >= '0' && ch <= '9') return ch - '0';
        if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
        if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
        return 0;
    }
}
