/*
 * Numbers form kinds; Unknown is zero and differs from None, which is one.
 */
namespace Privavio.PDFium {
    public enum PdfFormType {
        Unknown = 0,
        None = 1,
        AcroForm = 2,
        XfaFull = 3,
        XfaForeground = 4,
    }
}
