/*
 * Default is -1, which puts Miter, Round and Bevel at 0, 1 and 2.
 */
namespace Privavio.PDFium {
    public enum PdfLineJoin {
        Default = -1,
        Miter,
        Round,
        Bevel,
    }
}
