/*
 * Declares PDFium's embedded-file API as Cdecl P/Invoke calls into pdfium.dll. Attachments are
 * listed, added and deleted on a document. Each attachment handle is then used to read its name,
 * query and set string values in its dictionary, and store or fetch its file bytes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Privavio.PDFium
{
    public sealed class PdfAttachment
    {
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFDoc_GetAttachmentCount(System.IntPtr document);

        /// <summary>
        /// Creates an attachment under the given UTF-16 name and returns its handle, or IntPtr.Zero
        /// on failure. Its contents are supplied afterwards through FPDFAttachment_SetFile.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr FPDFDoc_AddAttachment(System.IntPtr document, [MarshalAs(UnmanagedType.LPWStr)] string name);

        /// <summary>
        /// The index runs from 0 to FPDFDoc_GetAttachmentCount - 1.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr FPDFDoc_GetAttachment(System.IntPtr document, int index);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFDoc_DeleteAttachment(System.IntPtr document, int index);

        /// <summary>
        /// Returns the byte size of the UTF-16 name including its terminator. Call once with
        /// IntPtr.Zero and 0, then again with a buffer of that size.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFAttachment_GetName(System.IntPtr attachment, System.IntPtr buffer, uint buflen);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAttachment_HasKey(System.IntPtr attachment, System.IntPtr key);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAttachment_GetValueType(System.IntPtr attachment, System.IntPtr key);

        /// <summary>
        /// The key is a pointer to a narrow string that the caller owns, while the value goes out
        /// as UTF-16.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAttachment_SetStringValue(System.IntPtr attachment, System.IntPtr key, [MarshalAs(UnmanagedType.LPWStr)] string value);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFAttachment_GetStringValue(System.IntPtr attachment, System.IntPtr key, System.IntPtr buffer, uint buflen);

        /// <summary>
        /// Writes len bytes starting at contents into the attachment, with the owning document
        /// handle passed alongside.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAttachment_SetFile(System.IntPtr attachment, System.IntPtr document, System.IntPtr contents, uint len);

        /// <summary>
        /// Calling with IntPtr.Zero and 0 returns the file length in bytes, so the caller can size
        /// the buffer before the second call.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFAttachment_GetFile(System.IntPtr attachment, System.IntPtr buffer, uint buflen);
    }
}
