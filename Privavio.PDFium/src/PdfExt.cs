/*
 * Declares PDFium entry points and constants outside the core API: a handler for unsupported
 * document features, replacement time sources, and a document's preferred page mode. Callbacks
 * cross as raw pointers, so the caller marshals them and keeps them alive while the library may
 * call them.
 */
using System.Runtime.InteropServices;
using System;

namespace Privavio.PDFium
{
    public sealed class PdfExt
    {
        /// <summary>
        /// Sequential layout keeps the native field order, and the delegate field becomes a
        /// function pointer once the struct is copied to unmanaged memory for
        /// FSDK_SetUnSpObjProcessHandler.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UNSUPPORT_INFO
        {
            public int version;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FSDK_UnSupport_HandlerDelegate(IntPtr pThis, int nType);
            public FSDK_UnSupport_HandlerDelegate FSDK_UnSupport_Handler;
        }

        /// <summary>
        /// Document codes run 1 to 8 and annotation codes 11 to 17; 9 and 10 have no name here.
        /// </summary>
        public const int FPDF_UNSP_DOC_XFAFORM = 1;
        public const int FPDF_UNSP_DOC_PORTABLECOLLECTION = 2;
        public const int FPDF_UNSP_DOC_ATTACHMENT = 3;
        public const int FPDF_UNSP_DOC_SECURITY = 4;
        public const int FPDF_UNSP_DOC_SHAREDREVIEW = 5;
        public const int FPDF_UNSP_DOC_SHAREDFORM_ACROBAT = 6;
        public const int FPDF_UNSP_DOC_SHAREDFORM_FILESYSTEM = 7;
        public const int FPDF_UNSP_DOC_SHAREDFORM_EMAIL = 8;
        public const int FPDF_UNSP_ANNOT_3DANNOT = 11;
        public const int FPDF_UNSP_ANNOT_MOVIE = 12;
        public const int FPDF_UNSP_ANNOT_SOUND = 13;
        public const int FPDF_UNSP_ANNOT_SCREEN_MEDIA = 14;
        public const int FPDF_UNSP_ANNOT_SCREEN_RICHMEDIA = 15;
        public const int FPDF_UNSP_ANNOT_ATTACHMENT = 16;
        public const int FPDF_UNSP_ANNOT_SIG = 17;

        /// <summary>
        /// Values to compare with FPDFDoc_GetPageMode's result.
        /// </summary>
        public const int PAGEMODE_UNKNOWN = -1;
        public const int PAGEMODE_USENONE = 0;
        public const int PAGEMODE_USEOUTLINES = 1;
        public const int PAGEMODE_USETHUMBS = 2;
        public const int PAGEMODE_FULLSCREEN = 3;
        public const int PAGEMODE_USEOC = 4;
        public const int PAGEMODE_USEATTACHMENTS = 5;

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FSDK_SetUnSpObjProcessHandler(IntPtr unsp_info);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FSDK_SetTimeFunction(IntPtr func);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FSDK_SetLocaltimeFunction(IntPtr func);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFDoc_GetPageMode(IntPtr document);
    }
}
