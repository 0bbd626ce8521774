// Stand-in for Spire.Doc (not served by any registry): document objects and the bodies that hold them
// (a section's body, a header, a table cell). Each object wraps its Word XML element (DocumentFormat.OpenXml).

using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc
{
    public abstract class DocumentObject
    {
        internal DocumentObject(Document document, OpenXmlElement element)
        {
            Document = document;
            Element = element;
        }

        internal Document Document { get; }

        internal OpenXmlElement Element { get; }

        internal static DocumentObject Wrap(Document document, OpenXmlElement element)
        {
            return element is W.Table table ? new Table(document, table) : new Paragraph(document, (W.Paragraph)element);
        }
    }

    /// <summary>A container of paragraphs and tables.</summary>
    public class Body : DocumentObject
    {
        internal Body(Document document, OpenXmlCompositeElement container) : base(document, container)
        {
        }

        internal new OpenXmlCompositeElement Element => (OpenXmlCompositeElement)base.Element;

        public DocumentObjectCollection ChildObjects => new DocumentObjectCollection(this);

        public ParagraphCollection Paragraphs => new ParagraphCollection(this);

        public TableCollection Tables => new TableCollection(this);

        public Paragraph AddParagraph()
        {
            W.Paragraph placeholder = Element.Elements<W.Paragraph>().FirstOrDefault(Xml.IsPlaceholder);
            if (placeholder != null)
            {
                Xml.ClearPlaceholder(placeholder);
                return new Paragraph(Document, placeholder);
            }
            return new Paragraph(Document, Element.AppendChild(new W.Paragraph()));
        }
    }

    /// <summary>A section: its body lives in a detached w:body until the document is saved; SectPr holds page size, margins and header references.</summary>
    public class Section : Body
    {
        internal Section(Document document, W.Body body, W.SectionProperties sectionProperties) : base(document, body)
        {
            SectPr = sectionProperties;
        }

        internal W.SectionProperties SectPr { get; }

        public HeadersFooters HeadersFooters => new HeadersFooters(this);
    }

    public class HeadersFooters
    {
        private readonly Section section;

        internal HeadersFooters(Section section)
        {
            this.section = section;
        }

        /// <summary>The section's default header; created (empty) when the section has none.</summary>
        public HeaderFooter Header
        {
            get
            {
                MainDocumentPart main = section.Document.MainPart;
                W.HeaderReference reference = section.SectPr.Elements<W.HeaderReference>()
                    .FirstOrDefault(r => r.Type == null || r.Type.Value == W.HeaderFooterValues.Default);
                HeaderPart part;
                if (reference != null)
                {
                    part = (HeaderPart)main.GetPartById(reference.Id);
                }
                else
                {
                    part = main.AddNewPart<HeaderPart>();
                    part.Header = new W.Header(new W.Paragraph());
                    section.SectPr.InsertAt(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) }, 0);
                }
                return new HeaderFooter(section.Document, part.Header);
            }
        }
    }

    public class HeaderFooter : Body
    {
        internal HeaderFooter(Document document, OpenXmlCompositeElement root) : base(document, root)
        {
        }
    }
}
