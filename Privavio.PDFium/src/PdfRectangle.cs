/*
 * Stores a rectangle by its four edge coordinates as doubles, not by its size.
 */
namespace Privavio.PDFium {
    public struct PdfRectangle {
        public double Left;
        public double Top;
        public double Right;
        public double Bottom;
    }
}
