namespace Privavio.PDFium {
    /// <summary>
    /// The file version as FPDF_GetFileVersion reports it (14 for PDF 1.4); Unknown saves the
    /// document with the version it has.
    /// </summary>
    public enum PdfVersion {
        Unknown = 0,
        Pdf10 = 10,
        Pdf11 = 11,
        Pdf12 = 12,
        Pdf13 = 13,
        Pdf14 = 14,
        Pdf15 = 15,
        Pdf16 = 16,
        Pdf17 = 17,
        Pdf20 = 20,
    }
}
