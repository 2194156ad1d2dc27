/*
 * Groups four PdfPoint corners, as used by LinkAnnotation and PdfAnnotation.
 */
namespace Privavio.PDFium {
    public struct QuadrilateralPoint {
        public PdfPoint Point1;
        public PdfPoint Point2;
        public PdfPoint Point3;
        public PdfPoint Point4;
    }
}
