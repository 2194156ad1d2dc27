/*
 * Declares PDFium's progressive-loading API, which checks whether enough of a document has arrived
 * before it is opened. A caller builds an FX_FILEAVAIL whose callback reports whether a byte range
 * is present and passes it with a file-access struct to FPDFAvail_Create. The caller then polls
 * the document, page or form availability calls, whose FX_DOWNLOADHINTS callback is told which
 * segments to fetch next. Once data is available, FPDFAvail_GetDocument opens the document, and
 * FPDFAvail_Destroy frees the availability handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Privavio.PDFium
{
    public sealed class PdfDataAvail
    {
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFAvail_Create(ref FX_FILEAVAIL file_avail, ref PdfView.FPDF_FILEACCESS file);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFAvail_Destroy(IntPtr avail);

        // Values for PDF availability loading status.
        public const int PDF_LINEARIZATION_UNKNOWN = -1;
        /// <summary>
        /// Returned by FPDFAvail_IsLinearized, where -1 means too little data has arrived to tell.
        /// </summary>
        public const int PDF_NOT_LINEARIZED = 0;
        public const int PDF_LINEARIZED = 1;

        /// <summary>
        /// Results of FPDFAvail_IsDocAvail and FPDFAvail_IsPageAvail. NOTAVAIL means the hinted
        /// segments should be fetched and the call polled again.
        /// </summary>
        public const int PDF_DATA_ERROR = -1;
        public const int PDF_DATA_NOTAVAIL = 0;
        public const int PDF_DATA_AVAIL = 1;

        /// <summary>
        /// FPDFAvail_IsFormAvail adds NOTEXIST, value 2, for a document without a form.
        /// </summary>
        public const int PDF_FORM_ERROR = -1;
        public const int PDF_FORM_NOTAVAIL = 0;
        public const int PDF_FORM_AVAIL = 1;
        public const int PDF_FORM_NOTEXIST = 2;

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAvail_IsDocAvail(IntPtr avail, ref FX_DOWNLOADHINTS hints);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFAvail_GetDocument(IntPtr avail, IntPtr password);

        /// <summary>
        /// Takes the document handle returned by FPDFAvail_GetDocument, not the availability
        /// handle.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAvail_GetFirstPageNum(IntPtr doc);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAvail_IsPageAvail(IntPtr avail, int page_index, ref FX_DOWNLOADHINTS hints);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAvail_IsFormAvail(IntPtr avail, ref FX_DOWNLOADHINTS hints);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAvail_IsLinearized(IntPtr avail);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct FX_DOWNLOADHINTS
        {
            public int version;

            /// <summary>
            /// The marshaler turns this delegate into a native function pointer. The managed
            /// delegate must stay referenced while native code can call it, or the garbage
            /// collector may reclaim it.
            /// </summary>
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public AddSegmentDelegate AddSegmen;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void AddSegmentDelegate(ref FX_DOWNLOADHINTS pThis, int offset, int size);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct FX_FILEAVAIL
        {
            public int version;

            /// <summary>
            /// Same lifetime rule as AddSegmen: keep the delegate referenced for as long as the
            /// availability handle exists.
            /// </summary>
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public IsDataAvailDelegate IsDataAvail;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int IsDataAvailDelegate(ref FX_FILEAVAIL pThis, int offset, int size);
        }
    }
}
