/*
 * Lists path fill rules, with None at zero as the default.
 */
namespace Privavio.PDFium {
    public enum PdfFillMode {
        None,
        Alternate,
        Winding,
    }
}
