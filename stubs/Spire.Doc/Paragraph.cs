// Stand-in for Spire.Doc (not served by any registry): paragraphs, paragraph styles, text ranges and pictures
// over the Word XML (w:p, w:style, w:r, w:drawing).

using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Spire.Doc.Fields;
using Spire.Doc.Formatting;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc.Documents
{
    public class Paragraph : DocumentObject
    {
        public Paragraph(Document document) : this(document, new W.Paragraph())
        {
        }

        internal Paragraph(Document document, W.Paragraph paragraph) : base(document, paragraph)
        {
        }

        internal new W.Paragraph Element => (W.Paragraph)base.Element;

        private W.ParagraphProperties Properties => Element.ParagraphProperties ?? (Element.ParagraphProperties = new W.ParagraphProperties());

        public ParagraphFormat Format => new ParagraphFormat(() => Properties);

        /// <summary>The paragraph's text; setting it replaces the content by one run formatted like the first run.</summary>
        public string Text
        {
            get { return Xml.Text(Element); }
            set
            {
                W.RunProperties format = Element.Elements<W.Run>().FirstOrDefault()?.RunProperties?.CloneNode(true) as W.RunProperties ?? MarkFormat();
                foreach (OpenXmlElement child in Element.ChildElements.Where(c => !(c is W.ParagraphProperties)).ToList())
                {
                    child.Remove();
                }
                W.Run run = Element.AppendChild(new W.Run());
                if (format != null)
                {
                    run.RunProperties = format;
                }
                Xml.AppendText(run, value);
            }
        }

        /// <summary>Appends a run formatted like the paragraph mark (so template formatting carries over).</summary>
        public TextRange AppendText(string text)
        {
            W.Run run = Element.AppendChild(new W.Run());
            W.RunProperties format = MarkFormat();
            if (format != null)
            {
                run.RunProperties = format;
            }
            Xml.AppendText(run, text);
            return new TextRange(Document, run);
        }

        /// <summary>Sets the paragraph style; run formatting that the style also sets is dropped so the style shows.</summary>
        public void ApplyStyle(string styleName)
        {
            W.Style style = Document.FindStyle(styleName);
            Properties.ParagraphStyleId = new W.ParagraphStyleId { Val = style?.StyleId?.Value ?? styleName.Replace(" ", "") };
            string[] styled = style?.StyleRunProperties?.ChildElements.Select(c => c.LocalName).ToArray() ?? new string[0];
            foreach (W.RunProperties runProperties in Element.Elements<W.Run>().Select(r => r.RunProperties).Where(p => p != null))
            {
                foreach (OpenXmlElement child in runProperties.ChildElements.Where(c => styled.Contains(c.LocalName)).ToList())
                {
                    child.Remove();
                }
            }
        }

        /// <summary>Appends the image (stored as PNG) as an inline picture at its own size.</summary>
        public DocPicture AppendPicture(System.Drawing.Image image)
        {
            OpenXmlPart part = Document.PartOf(Element);
            ImagePart imagePart = part is HeaderPart header ? header.AddImagePart(ImagePartType.Png)
                : part is FooterPart footer ? footer.AddImagePart(ImagePartType.Png)
                : ((MainDocumentPart)part).AddImagePart(ImagePartType.Png);
            using (MemoryStream png = new MemoryStream())
            {
                image.Save(png, ImageFormat.Png);
                png.Position = 0;
                imagePart.FeedData(png);
            }
            float dpiX = image.HorizontalResolution > 0 ? image.HorizontalResolution : 96f;
            float dpiY = image.VerticalResolution > 0 ? image.VerticalResolution : 96f;
            W.Run run = Element.AppendChild(new W.Run());
            return new DocPicture(Document, run, part.GetIdOfPart(imagePart), (long)(image.Width * 914400L / dpiX), (long)(image.Height * 914400L / dpiY));
        }

        private W.RunProperties MarkFormat()
        {
            W.ParagraphMarkRunProperties mark = Element.ParagraphProperties?.ParagraphMarkRunProperties;
            if (mark == null || !mark.HasChildren)
            {
                return null;
            }
            return new W.RunProperties(mark.ChildElements.Where(c => !(c is W.Inserted || c is W.Deleted || c is W.MoveFrom || c is W.MoveTo)).Select(c => c.CloneNode(true)));
        }
    }

    public class ParagraphStyle
    {
        public ParagraphStyle(Document document)
        {
            Element = new W.Style { Type = W.StyleValues.Paragraph, CustomStyle = true };
        }

        internal W.Style Element { get; }

        public string Name
        {
            get { return Element.StyleName?.Val?.Value; }
            set
            {
                Element.StyleName = new W.StyleName { Val = value };
                Element.StyleId = value.Replace(" ", "");
            }
        }

        public CharacterFormat CharacterFormat => new CharacterFormat(() => Element.StyleRunProperties ?? (Element.StyleRunProperties = new W.StyleRunProperties()));

        public ParagraphFormat ParagraphFormat => new ParagraphFormat(() => Element.StyleParagraphProperties ?? (Element.StyleParagraphProperties = new W.StyleParagraphProperties()));
    }
}

namespace Spire.Doc.Fields
{
    public class TextRange : DocumentObject
    {
        internal TextRange(Document document, W.Run run) : base(document, run)
        {
        }

        private W.Run Run => (W.Run)Element;

        public CharacterFormat CharacterFormat => new CharacterFormat(() => Run.RunProperties ?? (Run.RunProperties = new W.RunProperties()));
    }

    /// <summary>A picture in a run: inline until a position or wrapping is set, then floating (wp:anchor).</summary>
    public class DocPicture : DocumentObject
    {
        private readonly string relationshipId;
        private readonly long width;
        private readonly long height;
        private readonly int id;
        private Documents.ShapeHorizontalAlignment horizontalAlignment;
        private Documents.ShapeVerticalAlignment verticalAlignment;
        private Documents.TextWrappingStyle? textWrappingStyle;
        private bool isUnderText;
        private bool floating;

        internal DocPicture(Document document, W.Run run, string relationshipId, long width, long height) : base(document, run)
        {
            this.relationshipId = relationshipId;
            this.width = width;
            this.height = height;
            id = document.NextDrawingId();
            Rebuild();
        }

        public Documents.ShapeHorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set { horizontalAlignment = value; floating = true; Rebuild(); }
        }

        public Documents.ShapeVerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set { verticalAlignment = value; floating = true; Rebuild(); }
        }

        public Documents.TextWrappingStyle TextWrappingStyle
        {
            // When no wrapping has been set, this stub reports InFrontOfText although the picture
            // is still written inline; Spire.Doc reports Inline for a freshly appended picture.
            get { return textWrappingStyle ?? Documents.TextWrappingStyle.InFrontOfText; }
            set { textWrappingStyle = value; floating = true; Rebuild(); }
        }

        public bool IsUnderText
        {
            get { return isUnderText; }
            set { isUnderText = value; floating = true; Rebuild(); }
        }

        private void Rebuild()
        {
            const string Namespaces = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" "
                + "xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" "
                + "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" "
                + "xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\" "
                + "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"";
            string cx = width.ToString(CultureInfo.InvariantCulture);
            string cy = height.ToString(CultureInfo.InvariantCulture);
            string graphic = "<wp:docPr id=\"" + id + "\" name=\"Picture " + id + "\"/><wp:cNvGraphicFramePr/>"
                + "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic>"
                + "<pic:nvPicPr><pic:cNvPr id=\"0\" name=\"image" + id + ".png\"/><pic:cNvPicPr/></pic:nvPicPr>"
                + "<pic:blipFill><a:blip r:embed=\"" + relationshipId + "\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill>"
                + "<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"" + cx + "\" cy=\"" + cy + "\"/></a:xfrm>"
                + "<a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></pic:spPr></pic:pic></a:graphicData></a:graphic>";
            string extent = "<wp:extent cx=\"" + cx + "\" cy=\"" + cy + "\"/><wp:effectExtent l=\"0\" t=\"0\" r=\"0\" b=\"0\"/>";
            string shape;
            if (!floating)
            {
                shape = "<wp:inline distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\">" + extent + graphic + "</wp:inline>";
            }
            else
            {
                // Only Center is honoured horizontally here, and every other alignment, such as
                // Right, is written as left; Spire.Doc places the picture at whichever alignment
                // was chosen.
                string horizontal = "<wp:positionH relativeFrom=\"column\"><wp:align>" + (horizontalAlignment == Documents.ShapeHorizontalAlignment.Center ? "center" : "left") + "</wp:align></wp:positionH>";
                // Only Center is honoured vertically, and any other value puts the picture at the
                // top of its paragraph; Spire.Doc applies the vertical alignment that was set.
                string vertical = verticalAlignment == Documents.ShapeVerticalAlignment.Center
                    ? "<wp:positionV relativeFrom=\"margin\"><wp:align>center</wp:align></wp:positionV>"
                    : "<wp:positionV relativeFrom=\"paragraph\"><wp:posOffset>0</wp:posOffset></wp:positionV>";
                // The anchor always gets wp:wrapNone, so setting TextWrappingStyle only makes the
                // picture float, whatever style is given; Spire.Doc writes the wrapping that was
                // set, such as square or tight.
                shape = "<wp:anchor distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\" simplePos=\"0\" relativeHeight=\"" + id + "\" behindDoc=\"" + (isUnderText ? "1" : "0")
                    + "\" locked=\"0\" layoutInCell=\"1\" allowOverlap=\"1\"><wp:simplePos x=\"0\" y=\"0\"/>" + horizontal + vertical + extent + "<wp:wrapNone/>" + graphic + "</wp:anchor>";
            }
            W.Run run = (W.Run)Element;
            run.GetFirstChild<W.Drawing>()?.Remove();
            run.AppendChild(new W.Drawing("<w:drawing " + Namespaces + ">" + shape + "</w:drawing>"));
        }
    }
}
