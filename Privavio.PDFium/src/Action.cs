/*
 * Lists the action kinds that Bookmark and LinkAnnotation share; Unsupported is zero, the default.
 */
using System;

namespace Privavio.PDFium {
    public enum Action {
        Unsupported,

        Goto,
        GotoRemote,
        Uri,
        Launch,
    }
}
