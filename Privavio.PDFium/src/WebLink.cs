/*
 * Pairs one URL with the rectangles it occupies, and there can be several of them.
 */
namespace Privavio.PDFium {
    public struct WebLink {
        public string Url;
        public PdfRectangle[] Rectangles;
    }
}
