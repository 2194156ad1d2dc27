/*
 * Carries an image's width and height and its raw byte data.
 */
namespace Privavio.PDFium {
    public struct PdfImage {
        public int Width;
        public int Height;
        public byte[] Data;
    }
}
