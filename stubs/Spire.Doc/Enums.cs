// Stand-in for Spire.Doc (not served by any registry): the enums the report printers use.
// Only the members the callers name are declared.

namespace Spire.Doc
{
    /// <summary>Output/input formats. Doc and Rtf are written and read as .docx (see Document.SaveToFile); XPS is written as PDF.</summary>
    public enum FileFormat
    {
        Doc,
        Docx,
        Docx_2013,
        Rtf,
        PDF,
        XPS
    }
}

namespace Spire.Doc.Documents
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlignment
    {
        Top
    }

    public enum UnderlineStyle
    {
        None,
        Single
    }

    public enum ImageType
    {
        Bitmap,
        Metafile,
        Emf
    }

    public enum ShapeHorizontalAlignment
    {
        Left,
        Center
    }

    public enum ShapeVerticalAlignment
    {
        Top,
        Center
    }

    public enum TextWrappingStyle
    {
        InFrontOfText
    }

    /// <summary>Only named in a using-alias by the callers; no member is used.</summary>
    public enum StyleBuiltInTable
    {
    }
}
