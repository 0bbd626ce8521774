// Stand-in for Spire.Doc (not served by any registry): character, paragraph and cell formats.
// Each format reads and writes the Word XML properties (w:rPr, w:pPr, w:tcPr) of the element it belongs to.

using System;
using System.Drawing;
using System.Globalization;
using DocumentFormat.OpenXml;
using Spire.Doc.Documents;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc.Formatting
{
    /// <summary>Run formatting, kept in a w:rPr (text range) or w:rPr of a style.</summary>
    public class CharacterFormat
    {
        private readonly Func<OpenXmlCompositeElement> properties;

        internal CharacterFormat(Func<OpenXmlCompositeElement> properties)
        {
            this.properties = properties;
        }

        public bool Bold
        {
            get { return OnOff(properties().GetFirstChild<W.Bold>()?.Val); }
            set { Xml.SetRunProperty(properties(), new W.Bold { Val = value }); }
        }

        public bool Italic
        {
            get { return OnOff(properties().GetFirstChild<W.Italic>()?.Val); }
            set { Xml.SetRunProperty(properties(), new W.Italic { Val = value }); }
        }

        /// <summary>Font size in points (stored in half-points).</summary>
        public float FontSize
        {
            get
            {
                string size = properties().GetFirstChild<W.FontSize>()?.Val?.Value;
                return size == null ? 11f : float.Parse(size, CultureInfo.InvariantCulture) / 2f;
            }
            set
            {
                string halfPoints = ((int)Math.Round(value * 2)).ToString(CultureInfo.InvariantCulture);
                Xml.SetRunProperty(properties(), new W.FontSize { Val = halfPoints });
                Xml.SetRunProperty(properties(), new W.FontSizeComplexScript { Val = halfPoints });
            }
        }

        public string FontName
        {
            get { return properties().GetFirstChild<W.RunFonts>()?.Ascii?.Value; }
            set { Xml.SetRunProperty(properties(), new W.RunFonts { Ascii = value, HighAnsi = value, ComplexScript = value, EastAsia = value }); }
        }

        public Color TextColor
        {
            get { return Xml.ParseColor(properties().GetFirstChild<W.Color>()?.Val?.Value) ?? Color.Black; }
            set { Xml.SetRunProperty(properties(), new W.Color { Val = Xml.ToHex(value) }); }
        }

        /// <summary>
        /// Any underline other than none reads back as Single, and every value but Single is
        /// written as none, in this stub, unlike Spire.Doc, which keeps double, dotted and other
        /// underline styles.
        /// </summary>
        public UnderlineStyle UnderlineStyle
        {
            get
            {
                W.Underline underline = properties().GetFirstChild<W.Underline>();
                return underline?.Val == null || underline.Val.Value == W.UnderlineValues.None ? UnderlineStyle.None : UnderlineStyle.Single;
            }
            set
            {
                W.UnderlineValues val = value == UnderlineStyle.Single ? W.UnderlineValues.Single : W.UnderlineValues.None;
                Xml.SetRunProperty(properties(), new W.Underline { Val = val });
            }
        }

        private static bool OnOff(OnOffValue value)
        {
            return value != null && value.HasValue ? value.Value : value != null;
        }
    }

    /// <summary>Paragraph formatting, kept in a w:pPr (paragraph) or the w:pPr of a style.</summary>
    public class ParagraphFormat
    {
        private readonly Func<OpenXmlCompositeElement> properties;

        internal ParagraphFormat(Func<OpenXmlCompositeElement> properties)
        {
            this.properties = properties;
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return Xml.ToAlignment(properties().GetFirstChild<W.Justification>()?.Val); }
            set
            {
                W.JustificationValues val = value == HorizontalAlignment.Center ? W.JustificationValues.Center
                    : value == HorizontalAlignment.Right ? W.JustificationValues.Right : W.JustificationValues.Left;
                OpenXmlCompositeElement props = properties();
                if (props is W.ParagraphProperties paragraph)
                {
                    paragraph.Justification = new W.Justification { Val = val };
                }
                else if (props is W.StyleParagraphProperties style)
                {
                    style.Justification = new W.Justification { Val = val };
                }
            }
        }
    }

    /// <summary>Table cell formatting, kept in the w:tcPr of the cell.</summary>
    public class CellFormat
    {
        private readonly W.TableCell cell;

        internal CellFormat(W.TableCell cell)
        {
            this.cell = cell;
        }

        private W.TableCellProperties Properties
        {
            get { return cell.TableCellProperties ?? (cell.TableCellProperties = new W.TableCellProperties()); }
        }

        /// <summary>
        /// The getter always gives Top and the setter writes Top whatever value is passed, in this
        /// stub, unlike Spire.Doc, which stores and returns the alignment that was set.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get { return VerticalAlignment.Top; }
            set { Properties.TableCellVerticalAlignment = new W.TableCellVerticalAlignment { Val = W.TableVerticalAlignmentValues.Top }; }
        }

        public Color BackColor
        {
            get { return Xml.ParseColor(cell.TableCellProperties?.Shading?.Fill?.Value) ?? Color.Transparent; }
            set
            {
                Properties.Shading = value.A == 0
                    ? null
                    : new W.Shading { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = Xml.ToHex(value) };
            }
        }
    }
}
