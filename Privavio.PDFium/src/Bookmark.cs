/*
 * Carries one bookmark's native handle, its title and page, and the action it triggers along with
 * that action's target page.
 */
using System;

namespace Privavio.PDFium {
    public struct Bookmark {
        public IntPtr Handle;

        public string Title;

        public int PageNumber;

        public Action Action;

        public int ActionPageNumber;
    }
}
