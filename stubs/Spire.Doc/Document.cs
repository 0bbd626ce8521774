// Stand-in for Spire.Doc (not served by any registry): the Word document. It loads a .docx with DocumentFormat.OpenXml
// into an in-memory package, exposes its sections, paragraphs and tables as a live object model, fills placeholders
// with Replace, and saves it as .docx (DocumentFormat.OpenXml) or as PDF (PDFsharp, see PdfWriter.cs).
// Doc and Rtf are read and written in the .docx format, XPS is written as PDF, and the images and printing
// members are plain stand-ins (blank page image; a print document that prints the text plainly).

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc
{
    public class Document
    {
        private const string RelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        private readonly List<Section> sections = new List<Section>();
        private MemoryStream stream;
        private WordprocessingDocument package;
        private bool blank;
        private int drawingId = 10000;
        private System.Windows.Forms.PrintDialog printDialog;

        public Document()
        {
            stream = new MemoryStream();
            package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document);
            package.AddMainDocumentPart().Document = new W.Document(new W.Body());
            W.SectionProperties properties = new W.SectionProperties(
                new W.PageSize { Width = 11906, Height = 16838 },
                new W.PageMargin { Top = 1440, Bottom = 1440, Left = 1440, Right = 1440, Header = 720, Footer = 720, Gutter = 0 });
            sections.Add(new Section(this, new W.Body(), properties));
            blank = true;
        }

        public Document(string fileName)
        {
            LoadFromFile(fileName);
        }

        internal MainDocumentPart MainPart => package.MainDocumentPart;

        public SectionCollection Sections => new SectionCollection(sections);

        public StyleCollection Styles => new StyleCollection(this);

        /// <summary>Kept for the callers; pictures are stored as PNG, so it has no effect.</summary>
        public int JPEGQuality { get; set; }

        /// <summary>The dialog whose printer settings PrintDocument uses.</summary>
        public System.Windows.Forms.PrintDialog PrintDialog
        {
            get { return printDialog; }
            set { printDialog = value; }
        }

        /// <summary>A print document that prints the text of the paragraphs plainly, one line each, page after page.</summary>
        public PrintDocument PrintDocument
        {
            get
            {
                List<string> lines = sections.SelectMany(s => s.Element.Descendants<W.Paragraph>()).Select(Xml.Text).ToList();
                PrintDocument printDocument = new PrintDocument();
                int next = 0;
                printDocument.BeginPrint += (sender, e) => next = 0;
                printDocument.PrintPage += (sender, e) =>
                {
                    using (Font font = new Font("Arial", 10))
                    {
                        float y = e.MarginBounds.Top;
                        while (next < lines.Count && y + font.GetHeight(e.Graphics) <= e.MarginBounds.Bottom)
                        {
                            e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                            y += font.GetHeight(e.Graphics);
                        }
                    }
                    e.HasMorePages = next < lines.Count;
                };
                if (printDialog != null)
                {
                    printDialog.Document = printDocument;
                }
                return printDocument;
            }
        }

        /// <summary>Reads a .docx (or .dotx/.docm) file.</summary>
        public void LoadFromFile(string fileName)
        {
            Close();
            stream = new MemoryStream();
            byte[] bytes = File.ReadAllBytes(fileName);
            stream.Write(bytes, 0, bytes.Length);
            package = WordprocessingDocument.Open(stream, true);
            if (package.DocumentType != WordprocessingDocumentType.Document)
            {
                package.ChangeDocumentType(WordprocessingDocumentType.Document);
            }
            sections.Clear();
            blank = false;
            W.Body body = MainPart.Document.Body ?? (MainPart.Document.Body = new W.Body());
            W.Body current = new W.Body();
            foreach (OpenXmlElement child in body.ChildElements.ToList())
            {
                child.Remove();
                if (child is W.SectionProperties last)
                {
                    sections.Add(new Section(this, current, last));
                    current = new W.Body();
                    continue;
                }
                current.AppendChild(child);
                W.SectionProperties inner = (child as W.Paragraph)?.ParagraphProperties?.SectionProperties;
                if (inner != null)
                {
                    inner.Remove();
                    sections.Add(new Section(this, current, inner));
                    current = new W.Body();
                }
            }
            if (current.HasChildren || sections.Count == 0)
            {
                sections.Add(new Section(this, current, new W.SectionProperties()));
            }
        }

        /// <summary>Appends the sections of another .docx file (Doc and Rtf files are read as .docx too); into an empty document it simply loads the file.</summary>
        public void InsertTextFromFile(string fileName, FileFormat fileFormat)
        {
            if (blank && sections.All(s => !s.Element.HasChildren))
            {
                LoadFromFile(fileName);
                return;
            }
            // fileFormat is never read, so the file is always opened as a .docx package. Spire.Doc
            // reads it in the format it is given.
            Document source = new Document(fileName);
            W.Styles styles = StylesRoot();
            HashSet<string> styleIds = new HashSet<string>(styles.Elements<W.Style>().Select(s => s.StyleId?.Value));
            foreach (W.Style style in source.StylesRoot().Elements<W.Style>().Where(s => !styleIds.Contains(s.StyleId?.Value)))
            {
                styles.AppendChild(style.CloneNode(true));
            }
            Dictionary<string, string> imported = new Dictionary<string, string>();
            foreach (Section section in source.sections)
            {
                W.Body body = (W.Body)section.Element.CloneNode(true);
                W.SectionProperties properties = (W.SectionProperties)section.SectPr.CloneNode(true);
                ImportRelationships(body, source.MainPart, imported);
                ImportRelationships(properties, source.MainPart, imported);
                sections.Add(new Section(this, body, properties));
            }
            source.Close();
        }

        public int Replace(string matchString, string newValue, bool caseSensitive, bool wholeWord)
        {
            Regex pattern = Xml.FindPattern(matchString, caseSensitive, wholeWord);
            return ReplaceEverywhere(pattern, m => newValue);
        }

        public int Replace(Regex pattern, string replace)
        {
            return ReplaceEverywhere(pattern, m => m.Result(replace ?? ""));
        }

        /// <summary>Writes the document: Docx, Docx_2013, Doc and Rtf as .docx; PDF and XPS as PDF.</summary>
        public void SaveToFile(string fileName, FileFormat fileFormat)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            if (fileFormat == FileFormat.PDF || fileFormat == FileFormat.XPS)
            {
                PdfWriter.Write(this, fileName);
                return;
            }
            W.Body body = MainPart.Document.Body;
            body.RemoveAllChildren();
            for (int i = 0; i < sections.Count; i++)
            {
                W.Body content = (W.Body)sections[i].Element.CloneNode(true);
                foreach (W.Paragraph placeholder in content.Descendants<W.Paragraph>().Where(Xml.IsPlaceholder))
                {
                    Xml.ClearPlaceholder(placeholder);
                }
                foreach (W.TableCell cell in content.Descendants<W.TableCell>().Where(c => !(c.LastChild is W.Paragraph)).ToList())
                {
                    cell.AppendChild(new W.Paragraph());
                }
                foreach (OpenXmlElement child in content.ChildElements.ToList())
                {
                    child.Remove();
                    body.AppendChild(child);
                }
                W.SectionProperties properties = (W.SectionProperties)sections[i].SectPr.CloneNode(true);
                if (i == sections.Count - 1)
                {
                    body.AppendChild(properties);
                }
                else
                {
                    W.Paragraph last = body.LastChild as W.Paragraph ?? body.AppendChild(new W.Paragraph());
                    (last.ParagraphProperties ?? (last.ParagraphProperties = new W.ParagraphProperties())).SectionProperties = properties;
                }
            }
            using (FileStream file = File.Create(fileName))
            {
                package.Clone(file).Dispose();
            }
            body.RemoveAllChildren();
        }

        /// <summary>Stand-in for rendering: a blank white image of the first page's size (96 dpi).</summary>
        public Image SaveToImages(int pageIndex, ImageType type)
        {
            // Both pageIndex and type are ignored: every call gives a bitmap sized from the first
            // section's page. Spire.Doc instead renders the requested page in the requested image
            // type.
            W.PageSize size = sections[0].SectPr.GetFirstChild<W.PageSize>();
            int width = (int)((size?.Width?.Value ?? 11906u) * 96 / 1440);
            int height = (int)((size?.Height?.Value ?? 16838u) * 96 / 1440);
            Bitmap image = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
            }
            return image;
        }

        /// <summary>Stand-in for rendering: one blank page image for each section.</summary>
        public Image[] SaveToImages(ImageType type) => sections.Select((section, index) => SaveToImages(index, type)).ToArray();

        public void Close()
        {
            package?.Dispose();
            stream?.Dispose();
            package = null;
            stream = null;
        }

        internal IEnumerable<Section> SectionList => sections;

        internal W.Styles StylesRoot()
        {
            StyleDefinitionsPart part = MainPart.StyleDefinitionsPart ?? MainPart.AddNewPart<StyleDefinitionsPart>();
            return part.Styles ?? (part.Styles = new W.Styles());
        }

        internal W.Style FindStyle(string name)
        {
            IEnumerable<W.Style> styles = StylesRoot().Elements<W.Style>();
            return styles.FirstOrDefault(s => s.StyleName?.Val?.Value == name) ?? styles.FirstOrDefault(s => s.StyleId?.Value == name);
        }

        /// <summary>The package part an element belongs to: a header, a footer or the main document.</summary>
        internal OpenXmlPart PartOf(OpenXmlElement element)
        {
            OpenXmlElement root = element;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            OpenXmlPart part = root is W.Header ? MainPart.HeaderParts.FirstOrDefault(p => p.Header == root)
                : root is W.Footer ? (OpenXmlPart)MainPart.FooterParts.FirstOrDefault(p => p.Footer == root) : null;
            return part ?? MainPart;
        }

        internal int NextDrawingId()
        {
            return ++drawingId;
        }

        private int ReplaceEverywhere(Regex pattern, Func<Match, string> replacement)
        {
            int count = sections.Sum(s => Xml.Replace(s.Element, pattern, replacement));
            count += MainPart.HeaderParts.Sum(p => Xml.Replace(p.Header, pattern, replacement));
            count += MainPart.FooterParts.Sum(p => Xml.Replace(p.Footer, pattern, replacement));
            return count;
        }

        /// <summary>Copies the parts (pictures, headers, footers) and links that imported XML refers to, and renumbers the references.</summary>
        private void ImportRelationships(OpenXmlElement root, MainDocumentPart source, Dictionary<string, string> imported)
        {
            foreach (OpenXmlElement element in root.Descendants().Prepend(root).ToList())
            {
                foreach (OpenXmlAttribute attribute in element.GetAttributes().Where(a => a.NamespaceUri == RelationshipNamespace).ToList())
                {
                    if (!imported.TryGetValue(attribute.Value, out string id))
                    {
                        HyperlinkRelationship link = source.HyperlinkRelationships.FirstOrDefault(r => r.Id == attribute.Value);
                        if (link != null)
                        {
                            id = MainPart.AddHyperlinkRelationship(link.Uri, link.IsExternal).Id;
                        }
                        else if (source.TryGetPartById(attribute.Value, out OpenXmlPart part))
                        {
                            id = MainPart.GetIdOfPart(MainPart.AddPart(part));
                        }
                        else
                        {
                            continue;
                        }
                        imported[attribute.Value] = id;
                    }
                    element.SetAttribute(new OpenXmlAttribute(attribute.Prefix, attribute.LocalName, attribute.NamespaceUri, id));
                }
            }
        }
    }
}
