/*
 * Holds rendering bit flags; Default is zero and options combine with OR, so Annotations |
 * Grayscale gives 0x09.
 */
using System;

namespace Privavio.PDFium {
    [Flags]
    public enum RenderOption {
        Default = 0,
        Annotations = 0x01,
        Lcd = 0x02,
        NoNativeText = 0x04,
        Grayscale = 0x08,
        DebugInfo = 0x80,
        NoCatchException = 0x100,
        LimitCache = 0x200,
        Halftone = 0x400,
        Printing = 0x800,
        /// <summary>
        /// It is declared out of order, but its 0x10 bit is still distinct from every other flag.
        /// </summary>
        ReverseByteOrder = 0x10,

        NoSmoothText = 0x1000,
        NoSmoothImage = 0x2000,
        NoSmoothPath = 0x4000,
    }
}
