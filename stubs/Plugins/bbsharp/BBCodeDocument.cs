// Stand-in for the bbsharp package: BBCodeDocument, a small BBCode parser.
using System;
using System.Collections.Generic;
using System.Text;

namespace bbsharp
{
    /// <summary>
    /// The root of a parsed text: its children are the top-level elements and text runs. Its tag
    /// name and attribute are empty.
    /// </summary>
    public class BBCodeDocument : BBCodeNode
    {
        BBCodeDocument()
            : base(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Parses BBCode: [tag]...[/tag] and [tag=attribute]...[/tag], nested to any depth, with
        /// the text between tags as text nodes. A closing tag closes its nearest open element of
        /// that name (case does not matter) and any left open inside it. With errorOrReturn true,
        /// malformed input (a '[' that starts no tag, a closing tag with nothing to close, an
        /// element never closed) throws FormatException; with false, a '[' that starts no tag and
        /// a stray closing tag are kept as text and elements left open end with the text.
        /// </summary>
        public static BBCodeDocument Load(string input, bool errorOrReturn)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            BBCodeDocument doc = new BBCodeDocument();
            List<BBCodeNode> open = new List<BBCodeNode>();
            open.Add(doc);
            int pos = 0;
            while (pos < input.Length)
            {
                int start = input.IndexOf('[', pos);
                if (start < 0)
                {
                    AppendText(open[open.Count - 1], input.Substring(pos));
                    break;
                }
                if (start > pos)
                {
                    AppendText(open[open.Count - 1], input.Substring(pos, start - pos));
                }

                int end = input.IndexOf(']', start + 1);
                string tag = end < 0 ? null : input.Substring(start + 1, end - start - 1);
                if (tag != null && tag.StartsWith("/") && IsTagName(tag.Substring(1)))
                {
                    int index = FindOpen(open, tag.Substring(1).ToLowerInvariant());
                    if (index > 0)
                    {
                        open.RemoveRange(index, open.Count - index);
                        pos = end + 1;
                        continue;
                    }
                    if (errorOrReturn)
                    {
                        throw new FormatException(string.Format("BBCode: [{0}] at {1} closes no open tag", tag, start));
                    }
                }
                else if (tag != null && !tag.StartsWith("/"))
                {
                    int eq = tag.IndexOf('=');
                    string name = eq < 0 ? tag : tag.Substring(0, eq);
                    if (IsTagName(name))
                    {
                        BBCodeNode element = CreateElement(name.ToLowerInvariant(), eq < 0 ? string.Empty : tag.Substring(eq + 1));
                        open[open.Count - 1].AppendChild(element);
                        open.Add(element);
                        pos = end + 1;
                        continue;
                    }
                }

                if (errorOrReturn)
                {
                    throw new FormatException(string.Format("BBCode: '[' at {0} starts no tag", start));
                }
                // Not a tag: the '[' is text, and parsing goes on after it.
                AppendText(open[open.Count - 1], "[");
                pos = start + 1;
            }

            if (open.Count > 1 && errorOrReturn)
            {
                throw new FormatException(string.Format("BBCode: [{0}] is never closed", open[open.Count - 1].TagName));
            }
            return doc;
        }

        /// <summary>
        /// Index in the open list of the innermost open element with that name; 0 (the document)
        /// when there is none.
        /// </summary>
        static int FindOpen(List<BBCodeNode> open, string name)
        {
            for (int i = open.Count - 1; i > 0; --i)
            {
                if (open[i].TagName == name)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Tag names are letters, digits, '_' and '*' ([*] is a list item).
        /// </summary>
        static bool IsTagName(string name)
        {
            if (name.Length == 0)
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '*')
                {
                    return false;
                }
            }
            return true;
        }

        static void AppendText(BBCodeNode parent, string text)
        {
            BBCodeTextNode last = parent.LastChild as BBCodeTextNode;
            if (last != null)
            {
                last.Append(text);
            }
            else
            {
                parent.AppendChild(new BBCodeTextNode(text));
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            WriteChildrenTo(sb);
        }
    }
}
