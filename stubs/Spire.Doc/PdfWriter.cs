// Stand-in for Spire.Doc (not served by any registry): writes the document as PDF with PDFsharp, laid out plainly:
// paragraphs top to bottom with word wrap, run fonts/sizes/bold/italic/underline/colours and alignment, tables as
// grids (column widths from the table grid, cell shading), pictures, headers and footers, and a new page when full.
// Fonts come from the machine's font folders through a small PDFsharp font resolver.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc
{
    internal class PdfWriter
    {
        private const double CellPadding = 5.4;

        private readonly Document document;
        private readonly PdfDocument pdf = new PdfDocument();
        private readonly XGraphics measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
        private readonly Dictionary<string, XFont> fonts = new Dictionary<string, XFont>();
        private readonly W.Styles styles;
        private XGraphics page;
        private OpenXmlPart part;
        private Section section;
        private double y;
        private double top;
        private double bottom;
        private double left;
        private double width;

        private PdfWriter(Document document)
        {
            this.document = document;
            styles = document.StylesRoot();
        }

        internal static void Write(Document document, string fileName)
        {
            FontResolver.Install();
            PdfWriter writer = new PdfWriter(document);
            foreach (Section section in document.SectionList)
            {
                writer.WriteSection(section);
            }
            writer.page?.Dispose();
            writer.pdf.Save(fileName);
        }

        private void WriteSection(Section current)
        {
            section = current;
            NewPage();
            foreach (OpenXmlElement block in Blocks(section.Element))
            {
                if (block is W.Paragraph paragraph)
                {
                    Spacing(paragraph, out double before, out double after, out double lineFactor);
                    y += y > top ? before : 0;
                    foreach (Line line in Lines(paragraph, width))
                    {
                        double height = line.Height * lineFactor;
                        if (y + height > bottom && y > top)
                        {
                            NewPage();
                        }
                        DrawLine(line, left, y, width, Alignment(paragraph));
                        y += height;
                        if (line.PageBreak)
                        {
                            NewPage();
                        }
                    }
                    y += after;
                }
                else
                {
                    foreach (Row row in Rows((W.Table)block, width))
                    {
                        if (y + row.Height > bottom && y > top)
                        {
                            NewPage();
                        }
                        DrawRow(row, left, y);
                        y += row.Height;
                    }
                }
            }
        }

        private void NewPage()
        {
            page?.Dispose();
            W.PageSize size = section.SectPr.GetFirstChild<W.PageSize>();
            W.PageMargin margin = section.SectPr.GetFirstChild<W.PageMargin>();
            double pageWidth = (size?.Width?.Value ?? 11906u) / 20.0;
            double pageHeight = (size?.Height?.Value ?? 16838u) / 20.0;
            PdfPage pdfPage = pdf.AddPage();
            pdfPage.Width = XUnit.FromPoint(pageWidth);
            pdfPage.Height = XUnit.FromPoint(pageHeight);
            page = XGraphics.FromPdfPage(pdfPage);
            left = (margin?.Left?.Value ?? 1440u) / 20.0;
            width = pageWidth - left - (margin?.Right?.Value ?? 1440u) / 20.0;
            top = Math.Abs(margin?.Top?.Value ?? 1440) / 20.0;
            bottom = pageHeight - Math.Abs(margin?.Bottom?.Value ?? 1440) / 20.0;

            OpenXmlPart header = HeaderFooterPart<W.HeaderReference>();
            if (header is HeaderPart headerPart)
            {
                double headerTop = (margin?.Header?.Value ?? 720u) / 20.0;
                part = headerPart;
                top = Math.Max(top, headerTop + BlocksHeight(headerPart.Header, left, headerTop, width, true));
            }
            OpenXmlPart footer = HeaderFooterPart<W.FooterReference>();
            if (footer is FooterPart footerPart)
            {
                part = footerPart;
                double height = BlocksHeight(footerPart.Footer, left, 0, width, false);
                double footerTop = pageHeight - (margin?.Footer?.Value ?? 720u) / 20.0 - height;
                BlocksHeight(footerPart.Footer, left, footerTop, width, true);
                bottom = Math.Min(bottom, footerTop);
            }
            part = document.MainPart;
            y = top;
        }

        private OpenXmlPart HeaderFooterPart<T>() where T : W.HeaderFooterReferenceType
        {
            // Only the default header and footer are drawn, and they appear on every page;
            // Spire.Doc also honours the first-page and even-page headers and footers that a
            // section sets up.
            T reference = section.SectPr.Elements<T>().FirstOrDefault(r => r.Type == null || r.Type.Value == W.HeaderFooterValues.Default);
            return reference == null ? null : document.MainPart.GetPartById(reference.Id);
        }

        private static IEnumerable<OpenXmlElement> Blocks(OpenXmlElement container)
        {
            foreach (OpenXmlElement child in container.ChildElements)
            {
                if (child is W.Paragraph || child is W.Table)
                {
                    yield return child;
                }
                else if (child is W.SdtBlock sdt && sdt.SdtContentBlock != null)
                {
                    foreach (OpenXmlElement inner in Blocks(sdt.SdtContentBlock))
                    {
                        yield return inner;
                    }
                }
            }
        }

        /// <summary>Measures (and with draw, draws) the blocks of a header, footer or cell without page breaks.</summary>
        private double BlocksHeight(OpenXmlElement container, double x, double y0, double blockWidth, bool draw)
        {
            double at = y0;
            foreach (OpenXmlElement block in Blocks(container))
            {
                if (block is W.Paragraph paragraph)
                {
                    Spacing(paragraph, out double before, out double after, out double lineFactor);
                    at += at > y0 ? before : 0;
                    foreach (Line line in Lines(paragraph, blockWidth))
                    {
                        if (draw)
                        {
                            DrawLine(line, x, at, blockWidth, Alignment(paragraph));
                        }
                        at += line.Height * lineFactor;
                    }
                    at += after;
                }
                else
                {
                    foreach (Row row in Rows((W.Table)block, blockWidth))
                    {
                        if (draw)
                        {
                            DrawRow(row, x, at);
                        }
                        at += row.Height;
                    }
                }
            }
            return at - y0;
        }

        // ---- tables ----

        private class Row
        {
            public double Height;
            public bool Borders;
            public List<(W.TableCell Cell, double X, double Width)> Cells = new List<(W.TableCell, double, double)>();
        }

        private List<Row> Rows(W.Table table, double available)
        {
            List<double> grid = table.GetFirstChild<W.TableGrid>()?.Elements<W.GridColumn>().Select(c => double.Parse(c.Width?.Value ?? "0", CultureInfo.InvariantCulture) / 20.0).ToList() ?? new List<double>();
            int columns = table.Elements<W.TableRow>().Select(r => r.Elements<W.TableCell>().Sum(Span)).DefaultIfEmpty(1).Max();
            if (grid.Count < columns || grid.Sum() <= 0)
            {
                grid = Enumerable.Repeat(available / columns, columns).ToList();
            }
            double scale = grid.Sum() > available ? available / grid.Sum() : 1;
            W.TableBorders borders = table.GetFirstChild<W.TableProperties>()?.TableBorders;
            string style = table.GetFirstChild<W.TableProperties>()?.TableStyle?.Val?.Value;
            bool hasBorders = borders != null
                ? borders.ChildElements.OfType<W.BorderType>().Any(b => b.Val != null && b.Val.Value != W.BorderValues.None && b.Val.Value != W.BorderValues.Nil)
                : style != null && style != "TableNormal";

            List<Row> rows = new List<Row>();
            foreach (W.TableRow tableRow in table.Elements<W.TableRow>())
            {
                Row row = new Row { Borders = hasBorders };
                int column = tableRow.TableRowProperties?.GetFirstChild<W.GridBefore>()?.Val?.Value ?? 0;
                double x = grid.Take(column).Sum() * scale;
                foreach (W.TableCell cell in tableRow.Elements<W.TableCell>())
                {
                    int span = Span(cell);
                    double cellWidth = grid.Skip(column).Take(span).Sum() * scale;
                    row.Cells.Add((cell, x, cellWidth));
                    x += cellWidth;
                    column += span;
                    if (!IsMergedContinue(cell))
                    {
                        row.Height = Math.Max(row.Height, BlocksHeight(cell, 0, 0, cellWidth - 2 * CellPadding, false) + 2);
                    }
                }
                W.TableRowHeight height = tableRow.TableRowProperties?.GetFirstChild<W.TableRowHeight>();
                row.Height = Math.Max(row.Height, (height?.Val?.Value ?? 0) / 20.0);
                rows.Add(row);
            }
            return rows;
        }

        private static int Span(W.TableCell cell)
        {
            return cell.TableCellProperties?.GridSpan?.Val?.Value ?? 1;
        }

        private static bool IsMergedContinue(W.TableCell cell)
        {
            W.VerticalMerge merge = cell.TableCellProperties?.VerticalMerge;
            return merge != null && (merge.Val == null || merge.Val.Value == W.MergedCellValues.Continue);
        }

        private void DrawRow(Row row, double x, double y0)
        {
            foreach ((W.TableCell cell, double cellX, double cellWidth) in row.Cells)
            {
                System.Drawing.Color? fill = Xml.ParseColor(cell.TableCellProperties?.Shading?.Fill?.Value);
                if (fill.HasValue)
                {
                    page.DrawRectangle(new XSolidBrush(XColor.FromArgb(fill.Value.R, fill.Value.G, fill.Value.B)), x + cellX, y0, cellWidth, row.Height);
                }
                if (!IsMergedContinue(cell))
                {
                    BlocksHeight(cell, x + cellX + CellPadding, y0 + 1, cellWidth - 2 * CellPadding, true);
                }
                if (row.Borders)
                {
                    page.DrawRectangle(new XPen(XColors.Black, 0.5), x + cellX, y0, cellWidth, row.Height);
                }
            }
        }

        // ---- paragraphs ----

        private class Item
        {
            public string Text;
            public XFont Font;
            public XBrush Brush;
            public bool Underline;
            public XImage Image;
            public double Width;
            public double Height;
            public double X;
        }

        private class Line
        {
            public List<Item> Items = new List<Item>();
            public double Width;
            public double Height;
            public bool PageBreak;
        }

        private List<Line> Lines(W.Paragraph paragraph, double lineWidth)
        {
            List<Line> lines = new List<Line>();
            Line line = new Line();
            Format mark = Resolve(paragraph, paragraph.ParagraphProperties?.ParagraphMarkRunProperties);
            line.Height = Font(mark).GetHeight();
            foreach (W.Run run in paragraph.Descendants<W.Run>().Where(r => r.Ancestors<W.Paragraph>().First() == paragraph))
            {
                Format format = Resolve(paragraph, run.RunProperties);
                XFont font = Font(format);
                foreach (OpenXmlElement child in run.ChildElements)
                {
                    // Field results are drawn as their stored text and field codes are skipped, so
                    // a PAGE field in a footer shows the same cached number on every page;
                    // Spire.Doc fills in each page's own number.
                    if (child is W.Text || child is W.TabChar)
                    {
                        // A tab is drawn as four spaces and tab stops are ignored; Spire.Doc lays
                        // text out to the paragraph's tab stops.
                        string text = child is W.Text t ? t.Text : "    ";
                        foreach (string word in Words(text))
                        {
                            Item item = new Item { Text = word, Font = font, Brush = format.Brush, Underline = format.Underline, Height = font.GetHeight() };
                            item.Width = measure.MeasureString(word, font).Width;
                            line = Place(lines, line, item, lineWidth);
                        }
                    }
                    else if (child is W.Break || child is W.CarriageReturn)
                    {
                        line.PageBreak = (child as W.Break)?.Type?.Value == W.BreakValues.Page;
                        lines.Add(Finish(line));
                        line = new Line { Height = font.GetHeight() };
                    }
                    else if (child is W.Drawing drawing)
                    {
                        // Only the blip and the extent are read, so a floating picture (wp:anchor)
                        // is placed in the line flow like an inline one; Spire.Doc positions it by
                        // its anchor settings.
                        Item picture = Picture(drawing, lineWidth);
                        if (picture != null)
                        {
                            line = Place(lines, line, picture, lineWidth);
                        }
                    }
                }
            }
            lines.Add(Finish(line));
            return lines;
        }

        private static IEnumerable<string> Words(string text)
        {
            int start = 0;
            for (int i = 1; i <= text.Length; i++)
            {
                if (i == text.Length || (text[i] != ' ' && text[i - 1] == ' '))
                {
                    yield return text.Substring(start, i - start);
                    start = i;
                }
            }
        }

        private static Line Place(List<Line> lines, Line line, Item item, double lineWidth)
        {
            if (line.Items.Count > 0 && line.Width + item.Width - Trailing(item) > lineWidth)
            {
                lines.Add(Finish(line));
                line = new Line();
            }
            item.X = line.Width;
            line.Width += item.Width;
            line.Height = line.Items.Count == 0 ? item.Height : Math.Max(line.Height, item.Height);
            line.Items.Add(item);
            return line;
        }

        private static double Trailing(Item item)
        {
            if (item.Text == null || !item.Text.EndsWith(" "))
            {
                return 0;
            }
            return item.Width - (item.Text.TrimEnd().Length == 0 ? 0 : item.Width * item.Text.TrimEnd().Length / item.Text.Length);
        }

        private static Line Finish(Line line)
        {
            if (line.Items.Count > 0)
            {
                line.Width -= Trailing(line.Items[line.Items.Count - 1]);
            }
            return line;
        }

        private void DrawLine(Line line, double x, double y0, double lineWidth, W.JustificationValues alignment)
        {
            // A justified (Both) paragraph falls through to offset 0, so its lines are drawn
            // left-aligned and not stretched; Spire.Doc spreads justified lines across the full
            // width.
            double offset = alignment == W.JustificationValues.Center ? (lineWidth - line.Width) / 2
                : alignment == W.JustificationValues.Right || alignment == W.JustificationValues.End ? lineWidth - line.Width : 0;
            foreach (Item item in line.Items)
            {
                double itemX = x + Math.Max(0, offset) + item.X;
                double itemY = y0 + line.Height - item.Height;
                if (item.Image != null)
                {
                    page.DrawImage(item.Image, itemX, itemY, item.Width, item.Height);
                    continue;
                }
                page.DrawString(item.Text, item.Font, item.Brush, itemX, itemY, XStringFormats.TopLeft);
                if (item.Underline)
                {
                    double underlineY = itemY + item.Font.GetHeight() * 0.9;
                    page.DrawLine(new XPen(XColors.Black, 0.5), itemX, underlineY, itemX + item.Width - Trailing(item), underlineY);
                }
            }
        }

        private Item Picture(W.Drawing drawing, double lineWidth)
        {
            string id = drawing.Descendants<A.Blip>().FirstOrDefault()?.Embed?.Value;
            DW.Extent extent = drawing.Descendants<DW.Extent>().FirstOrDefault();
            if (id == null || extent == null || !(part.GetPartById(id) is ImagePart imagePart))
            {
                return null;
            }
            try
            {
                MemoryStream data = new MemoryStream();
                using (Stream source = imagePart.GetStream())
                {
                    source.CopyTo(data);
                }
                data.Position = 0;
                double pictureWidth = (extent.Cx?.Value ?? 0) / 12700.0;
                double pictureHeight = (extent.Cy?.Value ?? 0) / 12700.0;
                double scale = pictureWidth > lineWidth && pictureWidth > 0 ? lineWidth / pictureWidth : 1;
                return new Item { Image = XImage.FromStream(data), Width = pictureWidth * scale, Height = pictureHeight * scale };
            }
            catch (Exception)
            {
                // A picture format PDFsharp cannot read (e.g. EMF) is left out.
                return null;
            }
        }

        // ---- formatting: direct formatting over the paragraph style chain over the document defaults ----

        private class Format
        {
            public string FontName = "Calibri";
            public double Size = 10;
            public bool Bold;
            public bool Italic;
            public bool Underline;
            public XBrush Brush = XBrushes.Black;
        }

        private Format Resolve(W.Paragraph paragraph, OpenXmlElement runProperties)
        {
            Format format = new Format();
            Apply(format, styles.DocDefaults?.RunPropertiesDefault?.RunPropertiesBaseStyle);
            foreach (W.Style style in StyleChain(paragraph))
            {
                Apply(format, style.StyleRunProperties);
            }
            string characterStyle = runProperties?.GetFirstChild<W.RunStyle>()?.Val?.Value;
            foreach (W.Style style in StyleChain(characterStyle, W.StyleValues.Character))
            {
                Apply(format, style.StyleRunProperties);
            }
            Apply(format, runProperties);
            return format;
        }

        private static void Apply(Format format, OpenXmlElement properties)
        {
            if (properties == null)
            {
                return;
            }
            // Only the w:ascii font name is read, so a font given only through a theme attribute
            // leaves the inherited name, which is Calibri when nothing else sets one; Spire.Doc
            // resolves theme fonts.
            string font = properties.GetFirstChild<W.RunFonts>()?.Ascii?.Value;
            format.FontName = font ?? format.FontName;
            string size = properties.GetFirstChild<W.FontSize>()?.Val?.Value;
            format.Size = size != null ? double.Parse(size, CultureInfo.InvariantCulture) / 2 : format.Size;
            format.Bold = OnOff(properties.GetFirstChild<W.Bold>()?.Val, properties.GetFirstChild<W.Bold>() != null, format.Bold);
            format.Italic = OnOff(properties.GetFirstChild<W.Italic>()?.Val, properties.GetFirstChild<W.Italic>() != null, format.Italic);
            W.Underline underline = properties.GetFirstChild<W.Underline>();
            format.Underline = underline == null ? format.Underline : underline.Val != null && underline.Val.Value != W.UnderlineValues.None;
            System.Drawing.Color? color = Xml.ParseColor(properties.GetFirstChild<W.Color>()?.Val?.Value);
            format.Brush = color.HasValue ? new XSolidBrush(XColor.FromArgb(color.Value.R, color.Value.G, color.Value.B)) : format.Brush;
        }

        private static bool OnOff(OnOffValue value, bool present, bool inherited)
        {
            return !present ? inherited : value == null || !value.HasValue || value.Value;
        }

        private IEnumerable<W.Style> StyleChain(W.Paragraph paragraph)
        {
            string id = paragraph.ParagraphProperties?.ParagraphStyleId?.Val?.Value;
            id = id ?? styles.Elements<W.Style>().FirstOrDefault(s => s.Type?.Value == W.StyleValues.Paragraph && s.Default?.Value == true)?.StyleId?.Value;
            return StyleChain(id, W.StyleValues.Paragraph);
        }

        /// <summary>The style and its bases, base first.</summary>
        private IEnumerable<W.Style> StyleChain(string id, W.StyleValues type)
        {
            List<W.Style> chain = new List<W.Style>();
            while (id != null && chain.Count < 10)
            {
                W.Style style = styles.Elements<W.Style>().FirstOrDefault(s => s.StyleId?.Value == id && (s.Type == null || s.Type.Value == type));
                if (style == null)
                {
                    break;
                }
                chain.Insert(0, style);
                id = style.BasedOn?.Val?.Value;
            }
            return chain;
        }

        private W.JustificationValues Alignment(W.Paragraph paragraph)
        {
            W.Justification justification = paragraph.ParagraphProperties?.Justification
                ?? StyleChain(paragraph).Reverse().Select(s => s.StyleParagraphProperties?.Justification).FirstOrDefault(j => j != null);
            return justification?.Val?.Value ?? W.JustificationValues.Left;
        }

        private void Spacing(W.Paragraph paragraph, out double before, out double after, out double lineFactor)
        {
            List<W.SpacingBetweenLines> spacings = new List<W.SpacingBetweenLines> { paragraph.ParagraphProperties?.SpacingBetweenLines };
            spacings.AddRange(StyleChain(paragraph).Reverse().Select(s => s.StyleParagraphProperties?.SpacingBetweenLines));
            spacings.Add(styles.DocDefaults?.ParagraphPropertiesDefault?.ParagraphPropertiesBaseStyle?.SpacingBetweenLines);
            string beforeValue = spacings.Select(s => s?.Before?.Value).FirstOrDefault(v => v != null);
            string afterValue = spacings.Select(s => s?.After?.Value).FirstOrDefault(v => v != null);
            W.SpacingBetweenLines line = spacings.FirstOrDefault(s => s?.Line?.Value != null);
            before = beforeValue == null ? 0 : double.Parse(beforeValue, CultureInfo.InvariantCulture) / 20;
            after = afterValue == null ? 0 : double.Parse(afterValue, CultureInfo.InvariantCulture) / 20;
            bool auto = line?.LineRule == null || line.LineRule.Value == W.LineSpacingRuleValues.Auto;
            // Only auto line spacing scales the line height, clamped to between 0.8 and 3 times;
            // exact and at-least spacing leave the font height unchanged, whereas Spire.Doc
            // applies them.
            lineFactor = line != null && auto ? Math.Max(0.8, Math.Min(3, double.Parse(line.Line.Value, CultureInfo.InvariantCulture) / 240)) : 1;
        }

        private XFont Font(Format format)
        {
            string key = format.FontName + "|" + format.Size + "|" + format.Bold + "|" + format.Italic;
            if (!fonts.TryGetValue(key, out XFont font))
            {
                XFontStyleEx style = (format.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (format.Italic ? XFontStyleEx.Italic : XFontStyleEx.Regular);
                font = new XFont(format.FontName, format.Size > 0 ? format.Size : 10, style);
                fonts[key] = font;
            }
            return font;
        }
    }

    /// <summary>Finds TrueType files in the machine's font folders; unknown families fall back to Arial, Liberation Sans or DejaVu Sans.</summary>
    internal class FontResolver : IFontResolver
    {
        private static readonly object Gate = new object();
        private readonly Dictionary<string, string> files = new Dictionary<string, string>();

        private FontResolver()
        {
            string[] folders =
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Windows", "Fonts"),
                "/usr/share/fonts", "/usr/local/share/fonts",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts")
            };
            foreach (string folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
            {
                foreach (string file in Directory.EnumerateFiles(folder, "*.ttf", SearchOption.AllDirectories))
                {
                    files.TryAdd(Normalize(Path.GetFileNameWithoutExtension(file)), file);
                }
            }
        }

        internal static void Install()
        {
            lock (Gate)
            {
                if (GlobalFontSettings.FontResolver == null)
                {
                    GlobalFontSettings.FontResolver = new FontResolver();
                }
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            foreach (string family in new[] { Normalize(familyName), "arial", "liberationsans", "dejavusans" })
            {
                string face = Find(family, bold, italic);
                if (face != null)
                {
                    return new FontResolverInfo(face);
                }
                face = Find(family, false, false);
                if (face != null)
                {
                    return new FontResolverInfo(face, bold, italic);
                }
            }
            return files.Count == 0 ? null : new FontResolverInfo(files.Keys.First(), bold, italic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(files[faceName]);
        }

        private string Find(string family, bool bold, bool italic)
        {
            string[] suffixes = bold && italic ? new[] { "bolditalic", "boldoblique", "bi", "z" }
                : bold ? new[] { "bold", "bd", "b" }
                : italic ? new[] { "italic", "oblique", "i" }
                : new[] { "", "regular", "book" };
            return suffixes.Select(s => family + s).FirstOrDefault(files.ContainsKey);
        }

        private static string Normalize(string name)
        {
            return new string(name.ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
