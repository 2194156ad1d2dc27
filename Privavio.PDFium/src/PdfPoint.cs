/*
 * Holds one point as a pair of double coordinates, X and Y.
 */
namespace Privavio.PDFium {
    public struct PdfPoint {
        public double X;
        public double Y;
    }
}
