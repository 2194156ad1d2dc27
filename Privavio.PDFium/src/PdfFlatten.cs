/*
 * Binds PDFium page flattening, which merges a page's annotations and form fields into its
 * content; nFlag takes a FLAT_ value and the result is a FLATTEN_ code.
 */
using System.Runtime.InteropServices;
using System;

namespace Privavio.PDFium
{
    public sealed class PdfFlatten
    {
        public const int FLATTEN_FAIL = 0;
        public const int FLATTEN_SUCCESS = 1;
        public const int FLATTEN_NOTHINGTODO = 2;
        public const int FLAT_NORMALDISPLAY = 0;
        public const int FLAT_PRINT = 1;

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_Flatten(IntPtr page, int nFlag);
    }
}
