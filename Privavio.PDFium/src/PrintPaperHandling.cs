/*
 * Lists paper handling modes for printing, with Undefined at zero as the default.
 */
namespace Privavio.PDFium {
    public enum PrintPaperHandling {
        Undefined,
        Simplex,
        DuplexFlipShortEdge,
        DuplexFlipLongEdge,
    }
}
