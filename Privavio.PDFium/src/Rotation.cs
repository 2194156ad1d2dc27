/*
 * Maps each quarter-turn step to a number from 0 to 3, with Degree0 at zero.
 */
namespace Privavio.PDFium {
    public enum Rotation {
        Degree0 = 0,
        Degree90 = 1,
        Degree180 = 2,
        Degree270 = 3,
    }
}
