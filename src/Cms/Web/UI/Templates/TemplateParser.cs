namespace Telerik.Cms.Web.UI.Templates
{
    using System;
    using System.Collections.Generic;
    using System.Web;

    /// <summary>
    /// Splits a template declaration into literal text, server tags, server blocks (<c>&lt;%$ %&gt;</c>,
    /// <c>&lt;%# %&gt;</c>, <c>&lt;%-- --%&gt;</c>) and directives. Server tags are returned with their inner
    /// markup unparsed; the builder that owns a tag parses its inner markup in turn.
    /// </summary>
    internal static class TemplateParser
    {
        /// <summary>
        /// HTML elements that never have content, so a server tag of one of them needs no closing tag.
        /// </summary>
        private static readonly string[] voidElements = new string[] { "img", "input", "br", "hr", "meta", "link", "area", "base", "col", "param" };

        /// <summary>
        /// Splits markup into nodes.
        /// </summary>
        /// <param name="html">The markup.</param>
        /// <param name="allTags">True where every tag is a property or item tag (inner content parsed as properties);
        /// false where only tags with runat="server" are server tags and all other markup is literal.</param>
        internal static List<TemplateNode> Parse(string html, bool allTags)
        {
            List<TemplateNode> nodes = new List<TemplateNode>();
            if (string.IsNullOrEmpty(html))
            {
                return nodes;
            }

            int literalStart = 0;
            int i = 0;
            while (i < html.Length)
            {
                if (html[i] != '<')
                {
                    i++;
                    continue;
                }

                if (string.CompareOrdinal(html, i, "<%", 0, 2) == 0)
                {
                    AddLiteral(nodes, html, literalStart, i);
                    i = ReadServerBlock(nodes, html, i);
                    literalStart = i;
                    continue;
                }

                if (i + 1 < html.Length && char.IsLetter(html[i + 1]))
                {
                    int tagEnd;
                    TemplateTag tag = ReadTag(html, i, out tagEnd);
                    if (tag != null && (allTags || tag.IsServerTag))
                    {
                        AddLiteral(nodes, html, literalStart, i);
                        TemplateNode node = new TemplateNode(DataType.Control, html.Substring(i, tagEnd - i));
                        node.Tag = tag;
                        if (tag.SelfClosing || (tag.Prefix == null && Array.IndexOf(voidElements, tag.Name.ToLowerInvariant()) > -1))
                        {
                            i = tagEnd;
                        }
                        else
                        {
                            int closeStart;
                            int closeEnd = FindClosingTag(html, tag.Name, tagEnd, out closeStart);
                            if (closeEnd < 0)
                            {
                                throw new HttpParseException(string.Format("The tag <{0}> has no closing tag </{0}>.", tag.Name));
                            }
                            node.Inner = html.Substring(tagEnd, closeStart - tagEnd);
                            i = closeEnd;
                        }
                        nodes.Add(node);
                        literalStart = i;
                        continue;
                    }
                }

                // Plain markup stays literal. Only one character is skipped, so a server block
                // inside a plain tag's attribute still splits the literal.
                i++;
            }

            AddLiteral(nodes, html, literalStart, html.Length);
            return nodes;
        }

        /// <summary>
        /// Reads the attributes of a directive or tag body between start and end.
        /// </summary>
        internal static List<KeyValuePair<string, string>> ReadAttributes(string html, ref int index, int end)
        {
            List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();
            while (true)
            {
                while (index < end && char.IsWhiteSpace(html[index]))
                {
                    index++;
                }
                if (index >= end || html[index] == '>' || html[index] == '/')
                {
                    return attributes;
                }

                int nameStart = index;
                while (index < end && !char.IsWhiteSpace(html[index]) && html[index] != '=' && html[index] != '>' && html[index] != '/')
                {
                    index++;
                }
                string name = html.Substring(nameStart, index - nameStart);
                if (name.Length == 0)
                {
                    // A stray character such as a quote: the markup is not a well-formed tag.
                    return null;
                }

                while (index < end && char.IsWhiteSpace(html[index]))
                {
                    index++;
                }
                string value = string.Empty;
                if (index < end && html[index] == '=')
                {
                    index++;
                    while (index < end && char.IsWhiteSpace(html[index]))
                    {
                        index++;
                    }
                    if (index >= end)
                    {
                        return null;
                    }
                    char quote = html[index];
                    if (quote == '"' || quote == '\'')
                    {
                        int valueStart = ++index;
                        while (index < end && html[index] != quote)
                        {
                            // A server block may hold the same quote, as in Text="<%# Eval("Title") %>".
                            index = string.CompareOrdinal(html, index, "<%", 0, 2) == 0 ? SkipServerBlock(html, index) : index + 1;
                        }
                        if (index >= end)
                        {
                            return null;
                        }
                        value = html.Substring(valueStart, index - valueStart);
                        index++;
                    }
                    else
                    {
                        int valueStart = index;
                        while (index < end && !char.IsWhiteSpace(html[index]) && html[index] != '>')
                        {
                            index++;
                        }
                        value = html.Substring(valueStart, index - valueStart);
                    }
                }
                attributes.Add(new KeyValuePair<string, string>(name, value));
            }
        }

        /// <summary>
        /// Reads an opening tag at start. Returns null when the markup there is not a well-formed tag.
        /// </summary>
        private static TemplateTag ReadTag(string html, int start, out int tagEnd)
        {
            tagEnd = start + 1;
            int index = start + 1;
            while (index < html.Length && (char.IsLetterOrDigit(html[index]) || html[index] == ':' || html[index] == '_' || html[index] == '-' || html[index] == '.'))
            {
                index++;
            }
            string name = html.Substring(start + 1, index - start - 1);

            List<KeyValuePair<string, string>> attributes = ReadAttributes(html, ref index, html.Length);
            if (attributes == null || index >= html.Length)
            {
                return null;
            }

            bool selfClosing = false;
            if (html[index] == '/')
            {
                if (index + 1 >= html.Length || html[index + 1] != '>')
                {
                    return null;
                }
                selfClosing = true;
                index++;
            }
            tagEnd = index + 1;
            return new TemplateTag(name, attributes, selfClosing);
        }

        /// <summary>
        /// Finds the closing tag that matches an opening tag named name, counting nested tags of the
        /// same name. Returns the index after the closing tag, or -1.
        /// </summary>
        private static int FindClosingTag(string html, string name, int index, out int closeStart)
        {
            int depth = 1;
            closeStart = -1;
            while (index < html.Length)
            {
                if (html[index] != '<')
                {
                    index++;
                }
                else if (string.CompareOrdinal(html, index, "<%", 0, 2) == 0)
                {
                    index = SkipServerBlock(html, index);
                }
                else if (index + 1 < html.Length && html[index + 1] == '/' && IsNameAt(html, index + 2, name))
                {
                    int end = html.IndexOf('>', index);
                    if (end < 0)
                    {
                        return -1;
                    }
                    if (--depth == 0)
                    {
                        closeStart = index;
                        return end + 1;
                    }
                    index = end + 1;
                }
                else if (IsNameAt(html, index + 1, name))
                {
                    int tagEnd;
                    TemplateTag tag = ReadTag(html, index, out tagEnd);
                    if (tag != null && !tag.SelfClosing)
                    {
                        depth++;
                    }
                    index = tagEnd;
                }
                else
                {
                    index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Tells whether the tag name at index is name, followed by a character that ends a tag name.
        /// </summary>
        private static bool IsNameAt(string html, int index, string name)
        {
            if (index + name.Length > html.Length || string.Compare(html, index, name, 0, name.Length, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            int after = index + name.Length;
            return after == html.Length || char.IsWhiteSpace(html[after]) || html[after] == '>' || html[after] == '/';
        }

        /// <summary>
        /// Reads the server block at index into nodes and returns the index after it.
        /// </summary>
        private static int ReadServerBlock(List<TemplateNode> nodes, string html, int index)
        {
            int end = SkipServerBlock(html, index);
            if (string.CompareOrdinal(html, index, "<%--", 0, 4) == 0)
            {
                nodes.Add(new TemplateNode(DataType.Comment, html.Substring(index, end - index)));
                return end;
            }

            char kind = html[index + 2];
            TemplateNode node;
            switch (kind)
            {
                case '$':
                    node = new TemplateNode(DataType.Resource, html.Substring(index + 3, end - index - 5).Trim());
                    break;
                case '#':
                    node = new TemplateNode(DataType.DataItem, html.Substring(index + 3, end - index - 5).Trim());
                    break;
                case '@':
                    int start = index + 3;
                    List<KeyValuePair<string, string>> attributes = ReadAttributes(html, ref start, end - 2);
                    if (attributes == null)
                    {
                        throw new HttpParseException("Malformed directive " + html.Substring(index, end - index));
                    }
                    // The first word names the directive; without one it is the template's own directive.
                    string directive = attributes.Count > 0 && attributes[0].Value.Length == 0 ? attributes[0].Key : "Control";
                    node = new TemplateNode(null, html.Substring(index, end - index));
                    node.Tag = new TemplateTag(directive, attributes, true);
                    node.IsDirective = true;
                    break;
                default:
                    throw new HttpParseException("Code blocks are not supported in templates: " + html.Substring(index, end - index));
            }
            nodes.Add(node);
            return end;
        }

        /// <summary>
        /// Returns the index after the server block that starts at index.
        /// </summary>
        private static int SkipServerBlock(string html, int index)
        {
            bool comment = string.CompareOrdinal(html, index, "<%--", 0, 4) == 0;
            int end = comment ? html.IndexOf("--%>", index + 4, StringComparison.Ordinal) : html.IndexOf("%>", index + 2, StringComparison.Ordinal);
            if (end < 0)
            {
                throw new HttpParseException("Unterminated server block: " + html.Substring(index, Math.Min(40, html.Length - index)));
            }
            return end + (comment ? 4 : 2);
        }

        private static void AddLiteral(List<TemplateNode> nodes, string html, int start, int end)
        {
            if (end > start)
            {
                nodes.Add(new TemplateNode(null, html.Substring(start, end - start)));
            }
        }
    }

    /// <summary>
    /// One piece of a template: literal text (no type), a server tag (<see cref="DataType.Control"/>),
    /// a resource or data-binding expression, a comment, or a directive.
    /// </summary>
    internal sealed class TemplateNode
    {
        internal TemplateNode(DataType? type, string text)
        {
            this.Type = type;
            this.Text = text;
        }

        /// <summary>Null for literal text and directives.</summary>
        internal DataType? Type;

        /// <summary>The literal text, the code of an expression, or the whole tag.</summary>
        internal string Text;

        /// <summary>The opening tag of a server tag, or the name and attributes of a directive.</summary>
        internal TemplateTag Tag;

        /// <summary>The markup between the opening and the closing tag; null for a tag without content.</summary>
        internal string Inner;

        internal bool IsDirective;
    }

    /// <summary>
    /// The name and attributes of an opening tag.
    /// </summary>
    internal sealed class TemplateTag
    {
        internal TemplateTag(string name, List<KeyValuePair<string, string>> attributes, bool selfClosing)
        {
            this.Name = name;
            this.Attributes = attributes;
            this.SelfClosing = selfClosing;
            int colon = name.IndexOf(':');
            this.Prefix = colon > -1 ? name.Substring(0, colon) : null;
            this.LocalName = colon > -1 ? name.Substring(colon + 1) : name;
        }

        internal readonly string Name;
        internal readonly string Prefix;
        internal readonly string LocalName;
        internal readonly List<KeyValuePair<string, string>> Attributes;
        internal readonly bool SelfClosing;

        /// <summary>
        /// Tells whether the tag has runat="server".
        /// </summary>
        internal bool IsServerTag
        {
            get { return string.Equals(this.GetAttribute("runat"), "server", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// Gets an attribute value by case-insensitive name, or null.
        /// </summary>
        internal string GetAttribute(string name)
        {
            foreach (KeyValuePair<string, string> attribute in this.Attributes)
            {
                if (string.Equals(attribute.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return attribute.Value;
                }
            }
            return null;
        }
    }
}
