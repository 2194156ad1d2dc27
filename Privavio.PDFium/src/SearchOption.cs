/*
 * Holds text search bit flags; NoExactMatch is zero, which means no flag is set.
 */
using System;

namespace Privavio.PDFium {
    [Flags]
    public enum SearchOption {
        NoExactMatch = 0,
        CaseSensitive = 0x1,
        WholeWord = 0x2,
        Consecutive = 0x4,
    }
}
