/*
 * Lists document page modes; None is zero, and Unknown is pinned to -1.
 */
namespace Privavio.PDFium {
    public enum PageMode {
        None,
        Outline,
        Thumbs,
        FullScreen,
        OptionalContentGroup,
        Attachments,

        Unknown = -1,
    }
}
