/*
 * Default is -1, so Butt, Round and ProjectingSquare take 0, 1 and 2.
 */
namespace Privavio.PDFium {
    public enum PdfLineCap {
        Default = -1,
        Butt,
        Round,
        ProjectingSquare,
    }
}
