/*
 * Exposes one PDFium call that returns nonzero when the given document is marked tagged.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Privavio.PDFium
{
    public sealed class PdfCatalog
    {
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFCatalog_IsTagged(System.IntPtr document);
    }
}
