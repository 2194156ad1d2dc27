/*
 * Numbers document features by explicit value; 9 and 10 are skipped, so the values are not a
 * contiguous range.
 */
namespace Privavio.PDFium {
    public enum PdfFeature {
        Unknown = 0,
        XfaForm = 1,
        PortableCollection = 2,
        Attachment = 3,
        Security = 4,
        SharedReview = 5,
        SharedFormAcrobat = 6,
        SharedFormFilesystem = 7,
        SharedFormEmail = 8,
        /// <summary>
        /// The leading underscore is needed because a C# identifier cannot start with a digit.
        /// </summary>
        _3dAnnotation = 11,
        MovieAnnotation = 12,
        SoundAnnotation = 13,
        ScreenMediaAnnotation = 14,
        ScreenRichMediaAnnotation = 15,
        AttachmentAnnotation = 16,
        SignatureAnnotation = 17,
    }
}
