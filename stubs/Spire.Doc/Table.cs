// Stand-in for Spire.Doc (not served by any registry): tables, rows and cells over the Word XML (w:tbl, w:tr, w:tc).

using System;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using Spire.Doc.Collections;
using Spire.Doc.Formatting;
using Spire.Doc.Interface;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc.Interface
{
    public interface ITable
    {
        RowCollection Rows { get; }

        TableCell this[int row, int cell] { get; }
    }
}

namespace Spire.Doc
{
    public class Table : DocumentObject, ITable
    {
        internal Table(Document document, W.Table table) : base(document, table)
        {
        }

        internal new W.Table Element => (W.Table)base.Element;

        public RowCollection Rows => new RowCollection(this);

        public TableCell this[int row, int cell] => Rows[row].Cells[cell];

        /// <summary>A detached copy of the table, to be added with Section.Tables.Add.</summary>
        public Table Clone()
        {
            return new Table(Document, (W.Table)Element.CloneNode(true));
        }

        /// <summary>
        /// Appends a row with as many cells as the last row. The cells are empty (AddParagraph fills them); with
        /// isCopyFormat the row, cell and paragraph formatting of the last row is kept.
        /// </summary>
        public TableRow AddRow(bool isCopyFormat = true)
        {
            W.TableRow last = Element.Elements<W.TableRow>().Last();
            W.TableRow row = (W.TableRow)last.CloneNode(true);
            if (!isCopyFormat)
            {
                row.TableRowProperties = null;
            }
            foreach (W.TableCell cell in row.Elements<W.TableCell>())
            {
                W.ParagraphProperties paragraphProperties = cell.GetFirstChild<W.Paragraph>()?.ParagraphProperties;
                W.TableCellWidth width = cell.TableCellProperties?.TableCellWidth;
                foreach (OpenXmlElement child in cell.ChildElements.Where(c => !(c is W.TableCellProperties)).ToList())
                {
                    child.Remove();
                }
                if (!isCopyFormat)
                {
                    cell.TableCellProperties = new W.TableCellProperties(width == null ? new OpenXmlElement[0] : new[] { width.CloneNode(true) });
                }
                W.Paragraph placeholder = new W.Paragraph();
                if (isCopyFormat && paragraphProperties != null)
                {
                    placeholder.ParagraphProperties = (W.ParagraphProperties)paragraphProperties.CloneNode(true);
                }
                Xml.MarkPlaceholder(placeholder);
                cell.AppendChild(placeholder);
            }
            last.InsertAfterSelf(row);
            return new TableRow(Document, row);
        }

        public int Replace(string matchString, string newValue, bool caseSensitive, bool wholeWord)
        {
            return Xml.Replace(Element, Xml.FindPattern(matchString, caseSensitive, wholeWord), m => newValue);
        }
    }

    public class TableRow : DocumentObject
    {
        internal TableRow(Document document, W.TableRow row) : base(document, row)
        {
        }

        internal new W.TableRow Element => (W.TableRow)base.Element;

        public CellCollection Cells => new CellCollection(this);

        /// <summary>Row height in points (at least this high).</summary>
        public float Height
        {
            get
            {
                W.TableRowHeight height = Element.TableRowProperties?.GetFirstChild<W.TableRowHeight>();
                return height?.Val == null ? 0f : height.Val.Value / 20f;
            }
            set
            {
                W.TableRowProperties properties = Element.TableRowProperties ?? (Element.TableRowProperties = new W.TableRowProperties());
                properties.GetFirstChild<W.TableRowHeight>()?.Remove();
                properties.AppendChild(new W.TableRowHeight { Val = (uint)Math.Round(value * 20), HeightType = W.HeightRuleValues.AtLeast });
            }
        }
    }

    public class TableCell : Body
    {
        internal TableCell(Document document, W.TableCell cell) : base(document, cell)
        {
        }

        public CellFormat CellFormat => new CellFormat((W.TableCell)Element);
    }
}
