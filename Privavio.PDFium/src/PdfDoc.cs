/*
 * Declares the native pdfium entry points for reading bookmarks, link annotations, actions,
 * destinations, document metadata and page labels, plus the integer codes those calls return.
 * Every handle is an IntPtr owned by the native library. A caller walks bookmarks or links, gets
 * each one's destination or action, then turns a destination into a page index and view, or reads
 * an action's path. Calls that fill a buffer are usually made twice: first with IntPtr.Zero and
 * length 0 to learn the byte count, then with an allocated buffer of that size.
 */
using System;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
    /// <summary>
    /// Apart from the empty constructor, every member is static or constant, so callers use the
    /// type name and need no instance.
    /// </summary>
    public sealed class PdfDoc
    {
        public PdfDoc()
        {
        }

        /// <summary>
        /// Codes compared with the result of FPDFAction_GetType; 0 stands for any action type not
        /// listed here.
        /// </summary>
        public const int PDFACTION_UNSUPPORTED = 0;
        public const int PDFACTION_GOTO = 1;
        public const int PDFACTION_REMOTEGOTO = 2;
        public const int PDFACTION_URI = 3;
        public const int PDFACTION_LAUNCH = 4;

        /// <summary>
        /// Codes returned by FPDFDest_GetView, which say how many values it wrote into pParams.
        /// </summary>
        public const int PDFDEST_VIEW_UNKNOWN_MODE = 0;
        public const int PDFDEST_VIEW_XYZ = 1;
        public const int PDFDEST_VIEW_FIT = 2;
        public const int PDFDEST_VIEW_FITH = 3;
        public const int PDFDEST_VIEW_FITV = 4;
        public const int PDFDEST_VIEW_FITR = 5;
        public const int PDFDEST_VIEW_FITB = 6;
        public const int PDFDEST_VIEW_FITBH = 7;
        public const int PDFDEST_VIEW_FITBV = 8;

        /// <summary>
        /// Passing IntPtr.Zero as the bookmark gives the first top-level entry; a tree walk takes
        /// this child, then calls FPDFBookmark_GetNextSibling until IntPtr.Zero comes back.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFBookmark_GetFirstChild(IntPtr document, IntPtr bookmark);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFBookmark_GetNextSibling(IntPtr document, IntPtr bookmark);

        /// <summary>
        /// The returned count is in bytes and includes the terminator; the title is UTF-16LE text,
        /// so the character count is half of that.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDFBookmark_GetTitle(IntPtr bookmark, IntPtr buffer, UInt32 buflen);

        /// <summary>
        /// The LPWStr marshaling passes the title as a null-terminated UTF-16 string.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFBookmark_Find(IntPtr document, [MarshalAs(UnmanagedType.LPWStr)] String title);

        /// <summary>
        /// A bookmark may carry a destination or an action instead, so IntPtr.Zero here means the
        /// action should be checked.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFBookmark_GetDest(IntPtr document, IntPtr bookmark);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFBookmark_GetAction(IntPtr bookmark);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDFAction_GetType(IntPtr action);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFAction_GetDest(IntPtr document, IntPtr action);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDFAction_GetFilePath(IntPtr action, IntPtr buffer, UInt32 buflen);

        /// <summary>
        /// Unlike the file path call, this one also needs the document handle.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDFAction_GetURIPath(IntPtr document, IntPtr action, IntPtr buffer, UInt32 buflen);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFDest_GetDestPageIndex(IntPtr document, IntPtr dest);

        /// <summary>
        /// pParams receives up to four values, so it must be an array of four.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDFDest_GetView(IntPtr dest, out UInt32 pNumParams, [Out] Single[] pParams);

        /// <summary>
        /// Each has-flag is nonzero only when the matching x, y or zoom value was set.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFDest_GetLocationInPage(IntPtr dest, out Int32 hasXVal, out Int32 hasYVal, out Int32 hasZoomVal, out Single x, out Single y, out Single zoom);

        /// <summary>
        /// Returns IntPtr.Zero when no link lies under the point given in page coordinates.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFLink_GetLinkAtPoint(IntPtr page, Double x, Double y);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_GetLinkZOrderAtPoint(IntPtr page, Double x, Double y);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFLink_GetDest(IntPtr document, IntPtr link);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFLink_GetAction(IntPtr link);

        /// <summary>
        /// Start start_pos at 0; each call advances it, and the loop stops when the return value is
        /// zero.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_Enumerate(IntPtr page, ref Int32 start_pos, out IntPtr link_annot);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_GetAnnotRect(IntPtr link_annot, out Privavio.PDFium.PdfView.FS_RECTF rect);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_CountQuadPoints(IntPtr link_annot);

        /// <summary>
        /// Its eight floats hold four corner points in the same order as the native struct, so the
        /// field order must stay as it is.
        /// </summary>
        public struct FS_QUADPOINTSF
        {
            public Single x1;
            public Single y1;
            public Single x2;
            public Single y2;
            public Single x3;
            public Single y3;
            public Single x4;
            public Single y4;
        };

        /// <summary>
        /// quad_index runs from 0 to one less than FPDFLink_CountQuadPoints.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_GetQuadPoints(IntPtr link_annot, Int32 quad_index, out FS_QUADPOINTSF quad_points);

        /// <summary>
        /// The tag goes out as an ANSI string, while the value comes back as UTF-16LE using the
        /// same two-call buffer pattern.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDF_GetMetaText(IntPtr document, [MarshalAs(UnmanagedType.LPStr)] String tag, IntPtr buffer, UInt32 buflen);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDF_GetPageLabel(IntPtr document, Int32 page_index, IntPtr buffer, UInt32 buflen);
    }
}
