// Stand-in for the bbsharp package: BBCodeNode, one element or run of text of a parsed BBCode
// document.
using System.Collections.Generic;
using System.Text;

namespace bbsharp
{
    /// <summary>
    /// An element such as [color=#ff0000]...[/color]: its tag name (lower case), the text after
    /// '=' in its opening tag, its parent and its children. A run of plain text is a node named
    /// "span" with no children whose ToString is the text itself.
    /// </summary>
    public class BBCodeNode
    {
        readonly string m_TagName;
        readonly string m_Attribute;
        readonly List<BBCodeNode> m_Children = new List<BBCodeNode>();
        BBCodeNode m_Parent;

        protected BBCodeNode(string tagName, string attribute)
        {
            m_TagName = tagName;
            m_Attribute = attribute;
        }

        public string TagName
        {
            get { return m_TagName; }
        }

        /// <summary>
        /// Everything between '=' and ']' in the opening tag, as written; empty when there is no '='.
        /// </summary>
        public string Attribute
        {
            get { return m_Attribute; }
        }

        /// <summary>
        /// The enclosing element, or the document for a top-level node; null for the document.
        /// </summary>
        public BBCodeNode Parent
        {
            get { return m_Parent; }
        }

        public BBCodeNode[] Children
        {
            get { return m_Children.ToArray(); }
        }

        internal void AppendChild(BBCodeNode child)
        {
            child.m_Parent = this;
            m_Children.Add(child);
        }

        internal BBCodeNode LastChild
        {
            get { return m_Children.Count > 0 ? m_Children[m_Children.Count - 1] : null; }
        }

        /// <summary>
        /// The node written back as BBCode: [tag=attribute]children[/tag].
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal virtual void WriteTo(StringBuilder sb)
        {
            sb.Append('[').Append(m_TagName);
            if (m_Attribute.Length > 0)
            {
                sb.Append('=').Append(m_Attribute);
            }
            sb.Append(']');
            WriteChildrenTo(sb);
            sb.Append("[/").Append(m_TagName).Append(']');
        }

        internal void WriteChildrenTo(StringBuilder sb)
        {
            foreach (BBCodeNode child in m_Children)
            {
                child.WriteTo(sb);
            }
        }

        internal static BBCodeNode CreateElement(string tagName, string attribute)
        {
            return new BBCodeNode(tagName, attribute);
        }
    }

    /// <summary>
    /// A run of plain text.
    /// </summary>
    class BBCodeTextNode : BBCodeNode
    {
        public const string TextTagName = "span";

        readonly StringBuilder m_Text = new StringBuilder();

        public BBCodeTextNode(string text)
            : base(TextTagName, string.Empty)
        {
            m_Text.Append(text);
        }

        internal void Append(string text)
        {
            m_Text.Append(text);
        }

        public override string ToString()
        {
            return m_Text.ToString();
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append(m_Text.ToString());
        }
    }
}
