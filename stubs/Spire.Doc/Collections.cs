// Stand-in for Spire.Doc (not served by any registry): the collections of the object model.
// Each is a live view over the Word XML of its owner, so removing or adding an item edits the document.

using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using Spire.Doc.Documents;
using Spire.Doc.Interface;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc.Collections
{
    public class SectionCollection
    {
        private readonly List<Section> sections;

        internal SectionCollection(List<Section> sections)
        {
            this.sections = sections;
        }

        public Section this[int index] => sections[index];

        public int Count => sections.Count;
    }

    /// <summary>The paragraphs and tables of a body, in document order.</summary>
    public class DocumentObjectCollection
    {
        private readonly Body body;

        internal DocumentObjectCollection(Body body)
        {
            this.body = body;
        }

        public DocumentObject this[int index] => DocumentObject.Wrap(body.Document, Xml.Blocks(body.Element).ElementAt(index));

        public int Count => Xml.Blocks(body.Element).Count();

        public void RemoveAt(int index)
        {
            Xml.Blocks(body.Element).ElementAt(index).Remove();
        }
    }

    public class ParagraphCollection
    {
        private readonly Body body;

        internal ParagraphCollection(Body body)
        {
            this.body = body;
        }

        private IEnumerable<W.Paragraph> Items => Xml.Blocks(body.Element).OfType<W.Paragraph>();

        public Paragraph this[int index] => new Paragraph(body.Document, Items.ElementAt(index));

        public int Count => Items.Count();

        public void Insert(int index, Paragraph paragraph)
        {
            if (paragraph.Element.Parent != null)
            {
                paragraph.Element.Remove();
            }
            W.Paragraph before = Items.ElementAtOrDefault(index);
            if (before != null)
            {
                before.InsertBeforeSelf(paragraph.Element);
            }
            else
            {
                body.Element.AppendChild(paragraph.Element);
            }
        }
    }

    public class TableCollection
    {
        private readonly Body body;

        internal TableCollection(Body body)
        {
            this.body = body;
        }

        private IEnumerable<W.Table> Items => body.Element.Elements<W.Table>();

        public ITable this[int index] => new Table(body.Document, Items.ElementAt(index));

        public int Count => Items.Count();

        public void Add(ITable table)
        {
            OpenXmlElement element = ((Table)table).Element;
            if (element.Parent != null)
            {
                element.Remove();
            }
            if (body.Element.LastChild is W.Table)
            {
                // Word joins two tables that touch, so keep an empty paragraph between them.
                body.Element.AppendChild(new W.Paragraph());
            }
            body.Element.AppendChild(element);
        }

        public void Remove(ITable table)
        {
            ((Table)table).Element.Remove();
        }

        public void RemoveAt(int index)
        {
            Items.ElementAt(index).Remove();
        }
    }

    public class RowCollection
    {
        private readonly Table table;

        internal RowCollection(Table table)
        {
            this.table = table;
        }

        private IEnumerable<W.TableRow> Items => table.Element.Elements<W.TableRow>();

        public TableRow this[int index] => new TableRow(table.Document, Items.ElementAt(index));

        public int Count => Items.Count();

        public void RemoveAt(int index)
        {
            Items.ElementAt(index).Remove();
        }
    }

    public class CellCollection
    {
        private readonly TableRow row;

        internal CellCollection(TableRow row)
        {
            this.row = row;
        }

        private IEnumerable<W.TableCell> Items => row.Element.Elements<W.TableCell>();

        public TableCell this[int index] => new TableCell(row.Document, Items.ElementAt(index));

        public int Count => Items.Count();

        public void RemoveAt(int index)
        {
            Items.ElementAt(index).Remove();
        }
    }

    public class StyleCollection
    {
        private readonly Document document;

        internal StyleCollection(Document document)
        {
            this.document = document;
        }

        /// <summary>Adds the style to the document's styles part, replacing a style with the same id.</summary>
        public void Add(ParagraphStyle style)
        {
            W.Styles styles = document.StylesRoot();
            foreach (W.Style old in styles.Elements<W.Style>().Where(s => s.StyleId?.Value == style.Element.StyleId?.Value).ToList())
            {
                old.Remove();
            }
            styles.AppendChild(style.Element);
        }
    }
}
