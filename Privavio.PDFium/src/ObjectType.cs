/*
 * Numbers page object kinds explicitly, with Unknown at zero as the default.
 */
namespace Privavio.PDFium {
    public enum ObjectType {
        Unknown = 0,
        Text = 1,
        Path = 2,
        Image = 3,
        Shading = 4,
        Form = 5,
    }
}
