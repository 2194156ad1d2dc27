/*
 * Exposes the PdfAnnot annotation flag constants as a Flags enum, so values taken from the native
 * library can be combined and tested bitwise; each member's value is the matching constant.
 */
using System;

namespace Privavio.PDFium {
    /// <summary>
    /// The FPDF_ANNOT_FLAG_* bits of PdfAnnot.
    /// </summary>
    [Flags]
    public enum PdfAnnotationFlag {
        None = PdfAnnot.FPDF_ANNOT_FLAG_NONE,
        Invisible = PdfAnnot.FPDF_ANNOT_FLAG_INVISIBLE,
        Hidden = PdfAnnot.FPDF_ANNOT_FLAG_HIDDEN,
        Print = PdfAnnot.FPDF_ANNOT_FLAG_PRINT,
        NoZoom = PdfAnnot.FPDF_ANNOT_FLAG_NOZOOM,
        NoRotate = PdfAnnot.FPDF_ANNOT_FLAG_NOROTATE,
        NoView = PdfAnnot.FPDF_ANNOT_FLAG_NOVIEW,
        ReadOnly = PdfAnnot.FPDF_ANNOT_FLAG_READONLY,
        Locked = PdfAnnot.FPDF_ANNOT_FLAG_LOCKED,
        ToggleNoView = PdfAnnot.FPDF_ANNOT_FLAG_TOGGLENOVIEW,
    }
}
