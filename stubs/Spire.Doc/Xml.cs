// Stand-in for Spire.Doc (not served by any registry): internal helpers over the Word XML
// (DocumentFormat.OpenXml) that the object model, Replace and the PDF writer share.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using Spire.Doc.Documents;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc
{
    internal static class Xml
    {
        // Schema order of the children of w:rPr; Word rejects run properties that are out of order.
        private static readonly string[] RunPropertyOrder =
        {
            "rStyle", "rFonts", "b", "bCs", "i", "iCs", "caps", "smallCaps", "strike", "dstrike", "outline", "shadow", "emboss",
            "imprint", "noProof", "snapToGrid", "vanish", "webHidden", "color", "spacing", "w", "kern", "position", "sz", "szCs",
            "highlight", "u", "effect", "bdr", "shd", "fitText", "vertAlign", "rtl", "cs", "em", "lang", "eastAsianLayout", "specVanish", "oMath"
        };

        // Marks the empty paragraph that AddRow leaves in each new cell; the next AddParagraph on the cell reuses it.
        private static readonly OpenXmlAttribute PlaceholderAttribute = new OpenXmlAttribute("sp", "placeholder", "urn:spire-doc-stand-in", "1");

        internal static void SetRunProperty(OpenXmlCompositeElement properties, OpenXmlElement child)
        {
            foreach (OpenXmlElement old in properties.ChildElements.Where(e => e.LocalName == child.LocalName).ToList())
            {
                old.Remove();
            }
            int rank = Array.IndexOf(RunPropertyOrder, child.LocalName);
            OpenXmlElement before = properties.ChildElements.FirstOrDefault(e => Array.IndexOf(RunPropertyOrder, e.LocalName) > rank);
            if (before != null)
            {
                before.InsertBeforeSelf(child);
            }
            else
            {
                properties.AppendChild(child);
            }
        }

        internal static Color? ParseColor(string hex)
        {
            if (string.IsNullOrEmpty(hex) || hex.Length != 6 || !int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
            {
                return null;
            }
            return Color.FromArgb(255, (rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255);
        }

        internal static string ToHex(Color color)
        {
            return color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        internal static HorizontalAlignment ToAlignment(EnumValue<W.JustificationValues> value)
        {
            if (value == null || !value.HasValue)
            {
                return HorizontalAlignment.Left;
            }
            if (value.Value == W.JustificationValues.Center)
            {
                return HorizontalAlignment.Center;
            }
            return value.Value == W.JustificationValues.Right || value.Value == W.JustificationValues.End ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        }

        internal static void MarkPlaceholder(W.Paragraph paragraph)
        {
            paragraph.SetAttribute(PlaceholderAttribute);
        }

        internal static bool IsPlaceholder(OpenXmlElement element)
        {
            return element is W.Paragraph && element.GetAttributes().Any(a => a.NamespaceUri == PlaceholderAttribute.NamespaceUri);
        }

        internal static void ClearPlaceholder(OpenXmlElement element)
        {
            element.RemoveAttribute(PlaceholderAttribute.LocalName, PlaceholderAttribute.NamespaceUri);
        }

        /// <summary>Paragraphs and tables directly in a container, as the object model sees them.</summary>
        internal static IEnumerable<OpenXmlElement> Blocks(OpenXmlElement container)
        {
            return container.ChildElements.Where(e => (e is W.Paragraph && !IsPlaceholder(e)) || e is W.Table);
        }

        /// <summary>The w:t elements that belong to this paragraph (not to a text box nested in it).</summary>
        internal static List<W.Text> OwnTexts(W.Paragraph paragraph)
        {
            return paragraph.Descendants<W.Text>().Where(t => t.Ancestors<W.Paragraph>().First() == paragraph).ToList();
        }

        internal static string Text(W.Paragraph paragraph)
        {
            return string.Concat(OwnTexts(paragraph).Select(t => t.Text));
        }

        /// <summary>Appends text to a run as w:t, with w:br for line breaks (\r\n, \n, \r, \v) and w:tab for tabs.</summary>
        internal static void AppendText(W.Run run, string text)
        {
            foreach (OpenXmlElement piece in TextPieces(text))
            {
                run.AppendChild(piece);
            }
        }

        private static List<OpenXmlElement> TextPieces(string text)
        {
            List<OpenXmlElement> pieces = new List<OpenXmlElement>();
            StringBuilder current = new StringBuilder();
            text = (text ?? "").Replace("\r\n", "\n");
            foreach (char c in text)
            {
                if (c == '\n' || c == '\r' || c == '\v' || c == '\t')
                {
                    if (current.Length > 0)
                    {
                        pieces.Add(NewText(current.ToString()));
                        current.Clear();
                    }
                    pieces.Add(c == '\t' ? new W.TabChar() : new W.Break());
                }
                else
                {
                    current.Append(c);
                }
            }
            if (current.Length > 0 || pieces.Count == 0)
            {
                pieces.Add(NewText(current.ToString()));
            }
            return pieces;
        }

        private static W.Text NewText(string text)
        {
            return new W.Text(text) { Space = SpaceProcessingModeValues.Preserve };
        }

        /// <summary>Sets the text of a w:t, splitting it into w:t/w:br/w:tab when the text has line breaks or tabs.</summary>
        private static void SetText(W.Text target, string text)
        {
            List<OpenXmlElement> pieces = TextPieces(text);
            if (pieces.Count == 1)
            {
                target.Text = text;
                target.Space = SpaceProcessingModeValues.Preserve;
                return;
            }
            foreach (OpenXmlElement piece in pieces)
            {
                target.InsertBeforeSelf(piece);
            }
            target.Remove();
        }

        internal static Regex FindPattern(string find, bool caseSensitive, bool wholeWord)
        {
            string pattern = Regex.Escape(find);
            if (wholeWord && find.Length > 0)
            {
                if (char.IsLetterOrDigit(find[0]) || find[0] == '_')
                {
                    pattern = @"(?<![\w])" + pattern;
                }
                if (char.IsLetterOrDigit(find[find.Length - 1]) || find[find.Length - 1] == '_')
                {
                    pattern += @"(?![\w])";
                }
            }
            return new Regex(pattern, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Replaces the matches in every paragraph under root. A match may span several runs: the replacement goes into
        /// the run where the match starts (keeping its formatting) and the rest of the match is cut from the following runs.
        /// </summary>
        internal static int Replace(OpenXmlElement root, Regex regex, Func<Match, string> replacement)
        {
            int count = 0;
            IEnumerable<W.Paragraph> paragraphs = root is W.Paragraph single ? new[] { single } : root.Descendants<W.Paragraph>().ToList();
            foreach (W.Paragraph paragraph in paragraphs)
            {
                List<W.Text> texts = OwnTexts(paragraph);
                string full = string.Concat(texts.Select(t => t.Text));
                List<Match> matches = regex.Matches(full).Cast<Match>().Where(m => m.Length > 0).ToList();
                if (matches.Count == 0)
                {
                    continue;
                }
                string[] values = texts.Select(t => t.Text).ToArray();
                int[] lengths = values.Select(v => v.Length).ToArray();
                int[] starts = new int[texts.Count];
                for (int i = 1; i < texts.Count; i++)
                {
                    starts[i] = starts[i - 1] + lengths[i - 1];
                }
                for (int m = matches.Count - 1; m >= 0; m--)
                {
                    Match match = matches[m];
                    int end = match.Index + match.Length;
                    int first = 0;
                    while (first < texts.Count - 1 && starts[first] + lengths[first] <= match.Index)
                    {
                        first++;
                    }
                    int last = first;
                    while (last < texts.Count - 1 && starts[last] + lengths[last] < end)
                    {
                        last++;
                    }
                    string tail = values[last].Substring(Math.Min(values[last].Length, end - starts[last]));
                    string head = values[first].Substring(0, match.Index - starts[first]);
                    for (int i = first + 1; i <= last; i++)
                    {
                        values[i] = "";
                    }
                    values[first] = head + (replacement(match) ?? "") + (first == last ? tail : "");
                    if (last != first)
                    {
                        values[last] = tail;
                    }
                    count++;
                }
                for (int i = 0; i < texts.Count; i++)
                {
                    if (values[i] != texts[i].Text)
                    {
                        SetText(texts[i], values[i]);
                    }
                }
            }
            return count;
        }
    }
}
