/*
 * Lists save modes with implicit values, from None at zero to RemoveSecurity at three.
 */
namespace Privavio.PDFium {
    public enum SaveOption {
        None,
        Incremental,
        NoIncremental,
        RemoveSecurity,
    }
}
