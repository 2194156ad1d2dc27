/*
 * Names the PdfAnnot annotation subtype constants as an enum. Each member's value is the matching
 * constant, so a subtype number from the native library casts to this type and back without a
 * lookup table. Unlike PdfAnnotationFlag, this is not a Flags enum, so one annotation has one
 * subtype.
 */
namespace Privavio.PDFium {
    /// <summary>
    /// The FPDF_ANNOT_* subtypes of PdfAnnot.
    /// </summary>
    public enum PdfAnnotationSubtype {
        Unknown = PdfAnnot.FPDF_ANNOT_UNKNOWN,
        Text = PdfAnnot.FPDF_ANNOT_TEXT,
        Link = PdfAnnot.FPDF_ANNOT_LINK,
        FreeText = PdfAnnot.FPDF_ANNOT_FREETEXT,
        Line = PdfAnnot.FPDF_ANNOT_LINE,
        Square = PdfAnnot.FPDF_ANNOT_SQUARE,
        Circle = PdfAnnot.FPDF_ANNOT_CIRCLE,
        Polygon = PdfAnnot.FPDF_ANNOT_POLYGON,
        Polyline = PdfAnnot.FPDF_ANNOT_POLYLINE,
        Highlight = PdfAnnot.FPDF_ANNOT_HIGHLIGHT,
        Underline = PdfAnnot.FPDF_ANNOT_UNDERLINE,
        Squiggly = PdfAnnot.FPDF_ANNOT_SQUIGGLY,
        StrikeOut = PdfAnnot.FPDF_ANNOT_STRIKEOUT,
        Stamp = PdfAnnot.FPDF_ANNOT_STAMP,
        Caret = PdfAnnot.FPDF_ANNOT_CARET,
        Ink = PdfAnnot.FPDF_ANNOT_INK,
        Popup = PdfAnnot.FPDF_ANNOT_POPUP,
        FileAttachment = PdfAnnot.FPDF_ANNOT_FILEATTACHMENT,
        Sound = PdfAnnot.FPDF_ANNOT_SOUND,
        Movie = PdfAnnot.FPDF_ANNOT_MOVIE,
        Widget = PdfAnnot.FPDF_ANNOT_WIDGET,
        Screen = PdfAnnot.FPDF_ANNOT_SCREEN,
        PrinterMark = PdfAnnot.FPDF_ANNOT_PRINTERMARK,
        TrapNet = PdfAnnot.FPDF_ANNOT_TRAPNET,
        Watermark = PdfAnnot.FPDF_ANNOT_WATERMARK,
        /// <summary>
        /// ThreeD spells out the THREED constant, since a member name can't start with a digit.
        /// </summary>
        ThreeD = PdfAnnot.FPDF_ANNOT_THREED,
        RichMedia = PdfAnnot.FPDF_ANNOT_RICHMEDIA,
        XfaWidget = PdfAnnot.FPDF_ANNOT_XFAWIDGET,
    }
}
