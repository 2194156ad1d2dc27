using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace Privavio.PDFium
{
    #region #PdfView Class

    /// <summary>
    /// PDFium PdfView class
    /// </summary>
    public sealed class PdfView
    {
        #region "#PDFium.dll"

        /// <summary>
        /// Every DllImport in PdfView, PdfText and PdfTransformPage uses this one name, so changing
        /// it retargets all three classes together. The name has no path, so the Windows loader's
        /// normal search order decides which pdfium.dll is loaded. Every entry point here is
        /// declared Cdecl, so the native build has to export its functions with that convention.
        /// The native library also has to be 32-bit or 64-bit to match the process, or the first
        /// call fails with BadImageFormatException.
        /// </summary>
        internal const string PDFiumDll = "pdfium.dll";

        #endregion

        #region "#Enumeration Constants"

        #region "#Object Type"

        /// <summary>
        /// Object type constants.
        /// </summary>
        public const int
            FPDF_OBJECT_UNKNOWN = 0,
            FPDF_OBJECT_BOOLEAN = 1,
            FPDF_OBJECT_NUMBER = 2,
            FPDF_OBJECT_STRING = 3,
            FPDF_OBJECT_NAME = 4,
            FPDF_OBJECT_ARRAY = 5,
            FPDF_OBJECT_DICTIONARY = 6,
            FPDF_OBJECT_STREAM = 7,
            FPDF_OBJECT_NULLOBJ = 8,
            FPDF_OBJECT_REFERENCE = 9;
        #endregion

        #region "#ACCESSIBLE_TIME"
        /// <summary>
        /// Defines the wall clock time when a security policy will accessible.
        /// </summary>
        /// <value>FPDF_POLICY_MACHINETIME_ACCESS 0</value>
        public const int FPDF_POLICY_MACHINETIME_ACCESS = 0;
        #endregion

        #region "#Error Code for FPDF_GetLastError"
        /// <summary>
        /// Error Code for FPDF_GetLastError.
        /// </summary>
        public const int FPDF_ERR_SUCCESS = 0,
            FPDF_ERR_UNKNOWN = 1,
            FPDF_ERR_FILE = 2,
            FPDF_ERR_FORMAT = 3,
            FPDF_ERR_PASSWORD = 4,
            FPDF_ERR_SECURITY = 5,
            FPDF_ERR_PAGE = 6;
        #endregion

        #region "#Flags for rendering"
        /// <summary>
        /// Flags for rendering.
        /// </summary>
        public const int FPDF_ANNOT = 0x01,
            FPDF_LCD_TEXT = 0x02,
            FPDF_NO_NATIVETEXT = 0x04,
            FPDF_GRAYSCALE = 0x08,
            FPDF_DEBUG_INFO = 0x80,
            FPDF_NO_CATCH = 0x100,
            FPDF_RENDER_LIMITEDIMAGECACHE = 0x200,
            FPDF_RENDER_FORCEHALFTONE = 0x400,
            FPDF_PRINTING = 0x800,
            FPDF_RENDER_NO_SMOOTHTEXT = 0x1000,
            FPDF_RENDER_NO_SMOOTHIMAGE = 0x2000,
            FPDF_RENDER_NO_SMOOTHPATH = 0x4000,
            FPDF_REVERSE_BYTE_ORDER = 0x10;
        #endregion

        #region "#FPDFBitmap Format Constants"
        /// <summary>
        /// FPDFBitmap Format Constants (copied from <a href="https://cs.chromium.org/chromium/src/third_party/pdfium/fpdfsdk/include/fpdfview.h?rcl=8bb42ce383e79c88c9c7eaa1e7fe5101bf1c7aec&amp;l=103">fpdfview.h</a>)
        /// </summary>
        /// <remarks>
        /// FPDFBitmap_Unknown = unknown or unsupported format.
        /// FPDFBitmap_Gray    = 1 bits per pixel, grayscale.
        /// FPDFBitmap_BGR     = 3 bytes per pixel, byte order: blue, green, red.
        /// FPDFBitmap_BGRx    = 4 bytes per pixel, byte order: blue, green, red, unused.
        /// FPDFBitmap_BGRA    = 4 bytes per pixel, byte order: blue, green, red, alpha.
        /// </remarks>
        public const int
            FPDFBitmap_Unknown = 0,
            FPDFBitmap_Gray = 1,
            FPDFBitmap_BGR = 2,
            FPDFBitmap_BGRx = 3,
            FPDFBitmap_BGRA = 4;
        #endregion


        #endregion

        #region "#Construct"

        #region "#FPDF_InitLibary, FPDF_InitLibraryWithConfig"
        /// <summary>
        /// Initialize the FPDFSDK library
        /// </summary>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_InitLibrary();

        /// <summary>
        /// Initialize the FPDFSDK library with config.
        /// </summary>
        /// <param name="config">A pointer to external font config instance.</param>
        /// <remarks>Added on 28 Dec 2015 <see href="https://pdfium.googlesource.com/pdfium/+/0c16e29657bb21fdaa6544c12be557192131f477%5E%21/">commit</see></remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_InitLibraryWithConfig(ref FPDF_LIBRARY_CONFIG config);
        #endregion

        #region "#FPDF_DestroyLibrary"
        /// <summary>
        /// Destroy the library
        /// </summary>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_DestroyLibrary();
        #endregion

        #region "#FPDF_SetSandBoxPolicy"
        /// <summary>
        /// Set the policy for the sandbox environment.
        /// </summary>
        /// <param name="policy">The specified policy for setting, for example: FPDF_POLICY_MACHINETIME_ACCESS.</param>
        /// <param name="enable">0 for disable the policy, non-zero for enable the policy.</param>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_SetSandBoxPolicy(
            uint policy,
            int enable);
        #endregion

        #region "#FPDF_SetPrintMode"
        /// <summary>
        /// Set printing mode when printing on Windows.
        /// </summary>
        /// <param name="mode">Printing mode. 0: Use GDI API to print. 2: Send document raw date to printer.</param>
        /// <returns>True if successful, false if unsuccessful.</returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDF_SetPrintMode(
            int mode);
        #endregion
        #endregion

        #region "#Document"


        #region "#FPDF_LoadDocument"
        /// <summary>
        /// Open and load a PDF document.
        /// </summary>
        /// <param name="file_path">Path to the PDF file (including extension).</param>
        /// <param name="password">
        /// A string used as the password for the PDF file.
        /// If no password is needed, empty or NULL can be used. 
        /// See comments for FPDF_LoadMemDocument for detailed discussion.
        /// </param>
        /// <returns>
        /// Returns a handle to the loaded document. If failed, 
        /// NULL is returned, use FPDF_GetLastError() to retrieve the reason of failure.
        /// </returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_LoadDocument(
            string file_path,
            [MarshalAs(UnmanagedType.LPStr)]string password);
        #endregion

        #region "#FPDF_LoadMemDocument"
        /// <summary>
        /// Open and load a PDF document from memory.
        /// </summary>
        /// <param name="data_buf">Pointer to the buffer containing the PDF document.</param>
        /// <param name="size">Number of bytes in the PDF document.</param>
        /// <param name="password">
        /// A string used as the password for the PDF file.
        /// If no password is needed, empty or NULL can be used. 
        /// See comments for FPDF_LoadMemDocument for detailed discussion.
        /// </param>
        /// <returns>
        /// Returns a handle to the loaded document. If failed, 
        /// NULL is returned, use FPDF_GetLastError() to retrieve the reason of failure.
        /// </returns>
        /// <remarks>
        /// <para>
        /// The memory buffer must remain valid when the document is open.
        /// The loaded document can be closed by FPDF_CloseDocument.
        /// </para>
        /// <para>
        /// If PDF document requires a password to load, the password should be encoded
        /// in UTF-8.
        /// </para>
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_LoadMemDocument(
            IntPtr data_buf,
            Int32 size,
            [MarshalAs(UnmanagedType.LPStr)]string password);
        #endregion

        #region "#FPDF_LoadCustomDocument"

        #region "#FPDF_FILEACCESS"
        /// <summary>
        /// Defines external file access interface
        /// </summary>
        public struct FPDF_FILEACCESS
        {
            /// <summary>
            /// File length, size in bytes.
            /// </summary>
            public UInt32 m_FileLen;

            /// <summary>
            /// A function pointer for getting a block of data from a specific position.
            /// </summary>
            /// <remarks>
            /// (1) Arguments:
            /// 
            /// pParam - A custom parameter, as passed in by GetBlockDelegate
            /// position - Position, in bytes, from the beginning of the file.
            /// pBuf - A buffer to fill with data.
            /// size - Number of bytes to retrieve.
            /// (2) Return value: 1 on success, 0 on error.
            /// </remarks>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int m_GetBlockDelegate(IntPtr param, UInt32 position, IntPtr pBuf, UInt32 size);

            /// <summary>
            /// GetBlock callback function.
            /// </summary>
            public m_GetBlockDelegate m_GetBlock;

            /// <summary>
            /// A custom parameter which will be passed to GetBlock callback.
            /// </summary>
            public IntPtr m_Param;
        }
        #endregion


        /// <summary>
        /// Open and load a PDF document from a file access object.
        /// </summary>
        /// <param name="pFileAccess">A structure for accessing the file.</param>
        /// <param name="password">
        /// Optional password for decrypting the PDF file.
        /// NULL or empty may be passed for no password. See comments
        /// for FPDF_LoadMemDocument for detailed discussion about passwords.
        /// </param>
        /// <returns>
        /// Returns a handle to the loaded document, or NULL on failure.
        /// </returns>
        /// <remarks>
        /// The application should maintain the file access until the
        /// document is closed.
        /// The loaded document can be closed by FPDF_CloseDocument().
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_LoadCustomDocument(
            ref FPDF_FILEACCESS pFileAccess,
            IntPtr password);
        #endregion



        #region "#FPDF_GetFileVersion"
        /// <summary>
        /// Get the file version of the given PDF document.
        /// </summary>
        /// <param name="doc">Handle to a document.</param>
        /// <param name="fileVersion">The PDF file version. [Out]</param>
        /// <returns>True if succeeds, false if any error.</returns>
        /// <remarks>
        /// The value of fileVersion would be like 16 for PDF 1.6, 17 for PDF 1.7.
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_GetFileVersion(
            IntPtr doc,
            out Int32 fileVersion);
        #endregion

        #region "#FPDF_GetLastError"
        /// <summary>
        /// Get last error code when FPDF_LoadDocument returns NULL
        /// </summary>
        /// <returns></returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDF_GetLastError();
        #endregion

        #region "#FPDF_DocumentHasValidCrossReferenceTable"
        /// <summary>
        /// Check if doc has valid cross reference table. If not, the document may be rebuilt using FPDF_LoadCustomDocument.
        /// </summary>
        /// <param name="document">Handle to document. Returned by FPDF_LoadDocument.</param>
        /// <returns>A non-zero value indicates success.</returns>
        /// <remarks>
        /// <para>The return value is always 0 for linearlized documents.</para>
        /// <para>Added on 26 Jul 2016 at commit cb7e900092b4050cea7874a75fc3043c4a0551ed.</para>
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_DocumentHasValidCrossReferenceTable(
            IntPtr document);
        #endregion

        #region "#FPDF_GetDocPermissions"
        /// <summary>
        /// Gets the document's user permissions.
        /// </summary>
        /// <param name="document">Handle to the document.</param>
        /// <returns>
        /// A 32-bit integer indicating permissions; a combination of flags defined in Table 22
        /// from the  PDF 1.7 reference.
        /// </returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDF_GetDocPermissions(
            IntPtr document);
        #endregion

        #region "#FPDF_GetSecurityHandlerRevision"
        /// <summary>
        /// Get the revision for the security handler.
        /// </summary>
        /// <param name="document">Handle to document. Returned by FPDF_LoadDocument.</param>
        /// <returns>The security handler revision number. Please refer to 7.6.3.1 of the PDF Reference (Seventh Edition).</returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_GetSecurityHandlerRevision(
            IntPtr document);
        #endregion

        #region "#FPDF_GetPageCount"
        /// <summary>
        /// Get total number of page in the document
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_GetPageCount(
            IntPtr document);
        #endregion

        #region "#FPDF_LoadPage"
        /// <summary>
        /// Load the specidifed PDF page information 
        /// </summary>
        /// <param name="document">Handle to document, returned by FPDF_LoadDocument</param>
        /// <param name="page_index">Index of page number to load.</param>
        /// <returns></returns>
        /// <remarks>This method will load page information the refecence of PDFium API. Loading uninitialized page will throw exception.</remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_LoadPage(
            IntPtr document,
            Int32 page_index);
        #endregion

        #region "#FPDF_GetPageWidth"
        /// <summary>
        /// Get page width in point value
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern double FPDF_GetPageWidth(
            IntPtr page);
        #endregion

        #region "#FPDF_GetPageHeight"
        /// <summary>
        /// Get page height in point value
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern double FPDF_GetPageHeight(
            IntPtr page);
        #endregion


        #region "#FPDF_GetPageBoundingBox"
        /// <summary>
        /// Get the actual content bounding box of the given page that includes text, path, images, forms, and so forth. 
        /// Content outside this range will not be rendered. For example, see note between Line 248-249 in fpdf_view_c_api_test.cc.
        /// </summary>
        /// <param name="page">Handle to de page, return by FPDF_LoadPage</param>
        /// <param name="rect">An out value representing the rectangle of the bounding box</param>
        /// <returns>Returns Non-zero on success</returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_GetPageBoundingBox(
            IntPtr page,
            out FS_RECTF rect);
        #endregion


        #region "#FPDF_GetPageSizeByIndex"
        /// <summary>
        /// Get size of page in pixels
        /// </summary>
        /// <param name="document">Handle to document, returned by FPDF_LoadDocument.</param>
        /// <param name="page_index">Index number of page (starting from 0).</param>
        /// <param name="width">Width of the page. (out)</param>
        /// <param name="height">Height of the page. (out)</param>
        /// <returns>Non-zero on success. Otherwise false.</returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_GetPageSizeByIndex(
            IntPtr document,
            Int32 page_index,
            out double width,
            out double height);
        #endregion
        #endregion

        #region "#Render"

        #region "#FPDF_RenderPage"

        /// <summary>
        /// Render contents of a page to a device (screen, bitmap, or printer).
        /// </summary>
        /// <param name="dc">
        /// Handle to the device context.
        /// </param>
        /// <param name="page">
        /// Handle to the page. Returned by FPDF_LoadPage.
        /// </param>
        /// <param name="start_x">
        /// Left pixel position of the display area in the device coordinate.
        /// </param>
        /// <param name="start_y">
        /// Top pixel position of the display area in the device coordinate.
        /// </param>
        /// <param name="size_x">
        /// Horizontal size (in pixels) for displaying the page.
        /// </param>
        /// <param name="size_y">
        /// Vertical size (in pixels) for displaying the page.
        /// </param>
        /// <param name="rotate">
        /// Page orientation: 0 (normal), 1 (rotated 90 degrees clockwise),
        /// 2 (rotated 180 degrees), 3 (rotated 90 degrees counter-clockwise).
        /// </param>
        /// <param name="flags">
        /// 0 for normal display, or combination of flags defined below.
        /// </param>
        /// <remarks>Win32 GDI dependant</remarks>
        /// <see cref="FPDF_LoadPage"/>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_RenderPage(
            IntPtr dc,
            IntPtr page,
            Int32 start_x,
            Int32 start_y,
            Int32 size_x,
            Int32 size_y,
            Int32 rotate,
            Int32 flags);
        #endregion

        #region "#FPDF_RenderPageBitmap"
        /// <summary>
        /// Render contents of a PDF page to the device independent bitmap.
        /// </summary>
        /// <param name="bitmap">Handle to the device independent bitmap.</param>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage().</param>
        /// <param name="start_x">Left pixel position of the display area in the device coordinate.</param>
        /// <param name="start_y">Top pixel position of the display area in the device coordinate.</param>
        /// <param name="size_x">Horizontal size in pixels for displaying the page.</param>
        /// <param name="size_y">Vertical size in pixels for displaying the page.</param>
        /// <param name="rotate"> 
        /// Page orientation.
        /// 0 (normal), 
        /// 1 (rotated 90 degrees clockwise),
        /// 2 (rotated 180 degrees), 
        /// 3 (rotated 90 degrees counter-clockwise).
        /// </param>
        /// <param name="flags">0 for normal display, or combination of flags defined below.</param>
        /// <remarks>Only rotate 0 are supported, others will cause clipping effects</remarks>
        /// <example>
        /// Flags for rendering:
        /// 0x01: Set if annotations are to be rendered.
        /// 0x02: Set if using text rendering optimized for LCD display.
        /// 0x04: Set if you don't want to use GDI+.
        /// 0x08: Grayscale output.
        /// 0x80: Set if you want to get some debug info.
        /// 0x100: Set if you don't want to catch exception.
        /// 0x200: Limit image cache size.
        /// 0x400: Always use halftone for image stretching.
        /// 0x800: Render for printing.
        /// 0x1000: Set to disable anti-aliasing on text.
        /// </example>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_RenderPageBitmap(
            IntPtr bitmap,
            IntPtr page,
            Int32 start_x,
            Int32 start_y,
            Int32 size_x,
            Int32 size_y,
            Int32 rotate,
            Int32 flags);
        #endregion

        #region "#FPDF_RenderPageBitmapWithMatrix"
        /// <summary>
        /// Render contents in a page to a device independent bitmap with the specified matrix.
        /// </summary>
        /// <param name="bitmap">Handle to the device independent bitmap.</param>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage().</param>
        /// <param name="matrix">Matrix used to transform the page.</param>
        /// <param name="clipping">Clipping area in the device coordinate.</param>
        /// <param name="flags">0 for normal display, or combination of flags defined below.</param>
        /// <remarks>Please see comment for FPDF_RenderPageBitmap() method.</remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_RenderPageBitmapWithMatrix(
            IntPtr bitmap,
            IntPtr page,
            ref FS_MATRIX matrix,
            ref FS_RECTF clipping,
            Int32 flags);
        #endregion
        #endregion

        #region "#Release & Close"

        #region "#FPDF_ClosePage"
        /// <summary>
        /// Close a loaded PDF page.
        /// </summary>
        /// <param name="page"></param>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_ClosePage(
            IntPtr page);
        #endregion

        #region "#FPDF_CloseDocument"
        /// <summary>
        /// Close a loaded PDF document
        /// </summary>
        /// <param name="document">Handle to the loaded document</param>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_CloseDocument(
            IntPtr document);
        #endregion
        #endregion

        #region "#Device"

        #region "#FPDF_DeviceToPage"
        /// <summary>
        /// Convert the screen coordinates of a point to page coordinates.
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage.</param>
        /// <param name="start_x">Left pixel position of the display area in the device coordinate.</param>
        /// <param name="start_y">Top pixel position of the display area in the device coordinate.</param>
        /// <param name="size_x">Horizontal size (in pixels) for displaying the page.</param>
        /// <param name="size_y">Vertical size (in pixels) for displaying the page.</param>
        /// <param name="rotate"> Page orientation: 
        /// 0 (normal), 
        /// 1 (rotated 90 degrees clockwise),
        /// 2 (rotated 180 degrees), 
        /// 3 (rotated 90 degrees counter-clockwise).
        /// </param>
        /// <param name="device_x">X value in device coordinates to be converted.</param>
        /// <param name="device_y">Y value in device coordinates to be converted.</param>
        /// <param name="page_x">An out variable, X value in page coordinates.</param>
        /// <param name="page_y">An out variable, Y value in page coordinates.</param>
        /// <returns>True for success.</returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_DeviceToPage(
            IntPtr page,
            Int32 start_x,
            Int32 start_y,
            Int32 size_x,
            Int32 size_y,
            Int32 rotate,
            Int32 device_x,
            Int32 device_y,
            out double page_x,
            out double page_y);
        #endregion

        #region "#FPDF_PageToDevice"
        /// <summary>
        /// Convert the page coordinates of a point to screen coordinates
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage.</param>
        /// <param name="start_x">Left pixel position of the display area in the device coordinate.</param>
        /// <param name="start_y">Top pixel position of the display area in the device coordinate.</param>
        /// <param name="size_x">Horizontal size (in pixels) for displaying the page.</param>
        /// <param name="size_y">Vertical size (in pixels) for displaying the page.</param>
        /// <param name="rotate">Page orientation: 
        /// 0 (normal), 
        /// 1 (rotated 90 degrees clockwise),
        /// 2 (rotated 180 degrees), 
        /// 3 (rotated 90 degrees counter-clockwise).
        /// </param>
        /// <param name="page_x">X value in page coordinates.</param>
        /// <param name="page_y">Y value in page coordinates.</param>
        /// <param name="device_x">An int out variable, X value in device coordinates. </param>
        /// <param name="device_y">An int out variable, Y value in device coordinates.</param>
        /// <returns>True for success.</returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_PageToDevice(
            IntPtr page,
            Int32 start_x,
            Int32 start_y,
            Int32 size_x,
            Int32 size_y,
            Int32 rotate,
            double page_x,
            double page_y,
            out int device_x,
            out int device_y);
        #endregion
        #endregion


        #region "#FPDFBitmap"

        #region "#FPDFBitmap_Create"
        /// <summary>
        /// Create a device independent bitmap (FXDIB).
        /// </summary>
        /// <param name="width">The number of pixels in width for the bitmap. Must be greater than 0.</param>
        /// <param name="height">The number of pixels in height for the bitmap. Must be greater than 0.</param>
        /// <param name="alpha">A flag indicating whether the alpha channel is used. Non-zero for using alpha, zero for not using.</param>
        /// <returns>The created bitmap handle, or NULL if any parameter is invalid.</returns>
        /// <remarks>
        /// <para>Ref: https://pdfium-review.googlesource.com/c/19350/1/public/fpdfview.h#389</para>
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFBitmap_Create(
            Int32 width,
            Int32 height,
            Int32 alpha);
        #endregion

        #region "#FPDFBitmap_CreateEx"
        /// <summary>
        /// Create a device independent bitmap (FXDIB) with an external buffer.
        /// </summary>
        /// <param name="width">The number of pixels in width for the bitmap. Must be greater than 0.</param>
        /// <param name="height">The number of pixels in height for the bitmap. Must be greater than 0.</param>
        /// <param name="format">A number indicating for bitmap format, as defined above.</param>
        /// <param name="first_scan">A pointer to the first byte of the first line if using an external buffer.If this parameter is NULL, then a new buffer will be created.</param>
        /// <param name="stride">Number of bytes for each scan line. For an external buffer, this is the number of bytes for each scan line in the buffer.</param>
        /// <returns>
        /// Returns a bitmap handle, or NULL if parameter error or out of memory.
        /// </returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFBitmap_CreateEx(
            Int32 width,
            Int32 height,
            Int32 format,
            IntPtr first_scan,
            Int32 stride);
        #endregion

        #region "#FPDFBitmap_GetFormat"
        /// <summary>
        /// Get format for a bitmap.
        /// </summary>
        /// <param name="bitmap">Handle to the bitmap.</param>
        /// <returns>Returns the bitmap format (Refer to Format constants).</returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFBitmap_GetFormat(
             IntPtr bitmap);
        #endregion

        #region "#FPDFBitmap_FillRect"
        /// <summary>
        /// Fill a rectangle in a bitmap.
        /// </summary>
        /// <param name="bitmap">The handle to the bitmap.</param>
        /// <param name="left">Left position of the rect in pixel.</param>
        /// <param name="top">Top position of the rect in pixel.</param>
        /// <param name="width">Width in pixel of the rect to be filled.</param>
        /// <param name="height">Height in pixel of the rect to be filled.</param>
        /// <param name="color">A 32-bit value specifing the color, in 8888 ARGB format.</param>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFBitmap_FillRect(
            IntPtr bitmap,
            Int32 left,
            Int32 top,
            Int32 width,
            Int32 height,
            UInt32 color);
        #endregion

        #region "#FPDFBitmap_GetBuffer"
        /// <summary>
        /// Get memory location of the scan lines of the bitmap. For the jagged
        /// array, the stride should be wider or equal to the width * bytes(or bits)
        /// per pixel.
        /// </summary>
        /// <param name="bitmap">Handle to the bitmap.</param>
        /// <returns>
        /// The memory buffer for the jagged array contains the bitmap. The pointer is valid before
        /// the bitmap is destroyed. NULL for invalid input params.
        /// </returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFBitmap_GetBuffer(
            IntPtr bitmap);
        #endregion

        #region "#FPDFBitmap_GetWidth"
        /// <summary>
        /// Get width of a bitmap
        /// </summary>
        /// <param name="bitmap">Handle to the bitmap.</param>
        /// <returns>Width in pixels</returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFBitmap_GetWidth(
            IntPtr bitmap);
        #endregion

        #region "#FPDFBitmap_GetHeight"
        /// <summary>
        /// Get height of a bitmap
        /// </summary>
        /// <param name="bitmap">Handle to the bitmap.</param>
        /// <returns>Height in pixels</returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFBitmap_GetHeight(
            IntPtr bitmap);
        #endregion

        #region "#FPDFBitmap_GetStride"
        /// <summary>
        /// Get number of bytes for each line in the bitmap buffer
        /// </summary>
        /// <param name="bitmap">Handle to the bitmap.</param>
        /// <returns></returns>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFBitmap_GetStride(
            IntPtr bitmap);
        #endregion

        #region "#FPDFBitmap_Destroy"
        /// <summary>
        /// Drop the bitmap
        /// </summary>
        /// <param name="bitmap">Handle to the bitmap. Returned by FPDFBitmap_Create</param>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFBitmap_Destroy(
            IntPtr bitmap);
        #endregion
        #endregion


        #region "#FPDF_VIEWERREF"


        #region "#FPDF_VIEWERREF_GetPrintScaling"
        /// <summary>
        /// Whether the PDF document prefers to be scalled or not.
        /// </summary>
        /// <param name="document">Handle to document. Returned by FPDF_LoadDocument().</param>
        /// <returns>&gt;0 if the PDF prefers to be scaled, 0 if not. -1 on error.</returns>
        /// <remarks>
        /// <para>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp?disable_tryjobs=1#944</para>
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_VIEWERREF_GetPrintScaling(
            IntPtr document);
        #endregion

        #region "#FPDF_VIEWERREF_GetNumCopies"
        /// <summary>
        /// Returns the number of copies to be printed.
        /// </summary>
        /// <param name="document">Handle to document. Returned by FPDF_LoadDocument().</param>
        /// <returns>The number of copies to be printed.</returns>
        /// <remarks>
        /// <para>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp?disable_tryjobs=1#953</para>
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_VIEWERREF_GetNumCopies(
            IntPtr document);
        #endregion

        #region "#FPDF_VIEWERREF_GetPrintPageRange"
        /// <summary>
        /// Returns a FPDF_PAGERANGE to be used in the API for printing, as to what pages to print.
        /// </summary>
        /// <param name="document">Handle to document. Returned by FPDF_LoadDocument().</param>
        /// <returns></returns>
        /// <remarks>
        /// <para>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp?disable_tryjobs=1#988</para>
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_VIEWERREF_GetPrintPageRange(
            IntPtr document);
        #endregion

        #region "#FPDF_VIEWERREF_GetPrintPageRangeCount"
        /// <summary>
        /// Returns the number of pages to be printed in the FPDF_PAGERANGE returned by
        /// FPDF_VIEWERREF_GetPrintPageRange().
        /// </summary>
        /// <param name="pagerange">Handle to page range. Returned by FPDF_VIEWERREF_GetPrintPageRange().</param>
        /// <returns>The number of elements in the pagerange, 0 if pagerange is NULL.</returns>
        /// <remarks>
        /// <para>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp?disable_tryjobs=1#1000</para>
        /// <para>The return value is for array iteration and don't have a constant number. Please do range check.</para>
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDF_VIEWERREF_GetPrintPageRangeCount(
            IntPtr pagerange);
        #endregion

        #region "#FPDF_VIEWERREF_GetPrintPageRangeElement"
        /// <summary>
        /// Returns an element from a FPDF_PAGERANGE.
        /// </summary>
        /// <param name="pagerange">Handle to page range. Returned by FPDF_VIEWERREF_GetPrintPageRange().</param>
        /// <param name="index">Index of the element in pagerange.</param>
        /// <returns></returns>
        /// <remarks>
        /// <para>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp?disable_tryjobs=1#1011</para>
        /// <para>-1 if unable to obtain the element, page number otherwise.</para>
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDF_VIEWERREF_GetPrintPageRangeElement(
            IntPtr pagerange,
            UInt32 index);
        #endregion

        #region "#FPDF_VIEWERREF_GetDuplex"
        /// <summary>
        /// Returns the paper handling option to be used when printing pages from the PDF document.
        /// </summary>
        /// <param name="document">Handle to document. Returned by FPDF_LoadDocument().</param>
        /// <returns>The paper handling option to be used when printing pages from the PDF document.</returns>
        /// <remarks>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp?disable_tryjobs=1#1027</remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern FPDF_DUPLEXTYPE FPDF_VIEWERREF_GetDuplex(
            IntPtr document);
        #endregion

        #region "#FPDF_VIEWERREF_GetName"
        /// <summary>
        /// Gets the contents for a viewer ref, with a given key. The value must be of type "name".
        /// 
        /// a pointer to a ByteString (from core/fxcrt/fx_string.h)
        /// buffer-out A string encoded in PDFDocEncoding.
        /// </summary>
        /// <param name="document">A PDF document. Returned by FPDF_LoadDocument().</param>
        /// <param name="key">The key to look up in the trailer's viewer ref dictionary.</param>
        /// <param name="buffer">A pointer to the pointer-to-a-ByteString.</param>
        /// <param name="length">The length, in bytes, of the output buffer.</param>
        /// <returns>The length of the buffer, in bytes.</returns>
        /// <remarks>
        /// <para>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp?disable_tryjobs=1#1048</para>
        /// </remarks>
        [DllImport(PDFiumDll, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDF_VIEWERREF_GetName(
            IntPtr document,
            [MarshalAs(UnmanagedType.LPStr)] string key,
            IntPtr buffer,
            UInt32 length);
        #endregion


        #endregion


        #region "#Others"

        #region "#FPDF_CountNamedDests"
        /// <summary>
        /// Get the count of named destinations in the PDF document.
        /// </summary>
        /// <param name="document">A PDF document. Returned by FPDF_LoadDocument()</param>
        /// <returns></returns>
        /// <remarks>
        /// <para>Returns 0 if not linearlized.</para>
        /// <para>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp#1221</para>
        /// </remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDF_CountNamedDests(
            IntPtr document);
        #endregion

        #region "#FPDF_GetNamedDestByName"
        /// <summary>
        /// Lookup a destination by name in the document.
        /// </summary>
        /// <param name="document">A PDF document. Returned by FPDF_LoadDocument().</param>
        /// <param name="name">The name of a destination.</param>
        /// <returns>
        /// The FPDF_DEST of the destination, or NULL if there is not one.
        /// </returns>
        /// <remarks>
        /// <para>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp#1253</para>
        /// </remarks>
        [DllImport(PDFiumDll, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_GetNamedDestByName(
            IntPtr document,
            [MarshalAs(UnmanagedType.LPStr)] string name);
        #endregion

        #region "#FPDF_GetNamedDest"
        /// <summary>
        /// Get the named destination by index.
        /// </summary>
        /// <param name="document">A PDF document. Returned by FPDF_LoadDocument().</param>
        /// <param name="index">The index of the destination to return.</param>
        /// <param name="buffer">The buffer to store the destination name.</param>
        /// <param name="buflen">
        /// Size of the buffer – an In/Out variable. Must be non-NULL. 
        /// Should be wide enough to contain the name. When the function 
        /// succeeds, it contains the actual number of bytes of the name, 
        /// including trailing null character. When the function fails, 
        /// it contains number of bytes that will be minimally necessary.
        /// Length of the buffer, including 2 trailing zeas (marking the end of UTF-16LE encoded string).
        /// </param>
        /// <returns></returns>
        /// <remarks>Ref: https://chromium-review.googlesource.com/c/562035/3/core/fpdfapi/fpdf_parser/cpdf_document.cpp#1266</remarks>
        [DllImport(PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_GetNamedDest(
            IntPtr document,
            Int32 index,
            IntPtr buffer,
            ref Int64 buflen);
        #endregion


        #endregion



        #region "#Mics for Embedded"


        #region "#FPDF_LIBRARY_CONFIG"

        /// <summary>
        /// Embeder config for FPDF_InitLibraryWithConfig.
        /// </summary>
        public struct FPDF_LIBRARY_CONFIG
        {
            /// <summary>
            /// The version of this structure.
            /// </summary>
            public int Version;


            /// <summary>
            /// Array of paths to font directories. Array must be NULL-terminated.
            /// </summary>
            public IntPtr m_pUserFontPaths;


            /// <summary>
            /// A pointer to shared v8::Isolate instance which the embedder has initialized.
            /// Ignored when v8 support is disable at building.
            /// </summary>
            IntPtr m_pIsolate;


            /// <summary>
            /// The embedder data slot to be used with the v8::Isolate in m_pIsolate.
            /// This is ignored if m_pIsolate is NULL.
            /// Ignored when v8 support is disable at building.
            /// </summary>
            UInt32 m_v8EmbedderSlot;

        }
        #endregion





        #region "#FPDF_STRUCTURES"

        /// <summary>
        /// A structure for a 2D or 3D matrix 
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FS_MATRIX
        {
            /// <summary>
            /// The matrix value at row 1, column 1
            /// </summary>
            public float a;
            /// <summary>
            /// The row 1, column 2 value. The struct is Sequential, so the fields a, b, c, d, e, f
            /// must stay in this order because they are passed by ref to native code that reads six
            /// consecutive floats. In the PDF convention a point maps as x' = a*x + c*y + e and y'
            /// = b*x + d*y + f. The identity matrix is a = d = 1 with b = c = e = f = 0. For
            /// example, a = 2, d = 2, e = 10, f = 0 sends the point (3, 4) to (16, 8).
            /// </summary>
            public float b;
            /// <summary>
            /// The row 2, column 1 value. It feeds y into x' (x' = a*x + c*y + e), so a nonzero c
            /// shears horizontally. Rotating by an angle t uses a = cos t, b = sin t, c = -sin t, d
            /// = cos t. For 90 degrees that is a = 0, b = 1, c = -1, d = 0, which sends (1, 0) to
            /// (0, 1).
            /// </summary>
            public float c;
            /// <summary>
            /// The row 2, column 2 value, which is the vertical scale in y' = b*x + d*y + f.
            /// Leaving it at 0 with b also 0 collapses every point onto one horizontal line,
            /// because y' then no longer depends on x or y. A default-constructed FS_MATRIX is all
            /// zeros, so set a and d explicitly before passing it to
            /// FPDF_RenderPageBitmapWithMatrix or FPDFPage_TransFormWithClip.
            /// </summary>
            public float d;
            /// <summary>
            /// The matrix value at row 3, column 1 
            /// </summary>
            public float e;
            /// <summary>
            /// The matrix value at row 3, column 2 
            /// </summary>
            public float f;
        }


        /// <summary>
        /// A structure for a rectangle
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FS_RECTF
        {
            /// <summary>
            ///The x-axis coordinate of the left-top corner 
            /// </summary>
            public float left;

            /// <summary>
            /// The y-axis coordinate of the left-top corner 
            /// </summary>
            public float top;

            /// <summary>
            /// The x-axis coordinate of the right-bottom corner 
            /// </summary>
            public float right;

            /// <summary>
            /// The y-axis coordinate of the right-bottom corner 
            /// </summary>
            public float bottom;
        }
        #endregion

        #region "#FPDF_DUPLEXTYPE"
        /// <summary>
        /// Paper handling option to be used when printing from the native Viewer.
        /// </summary>
        public enum FPDF_DUPLEXTYPE
        {
            /// <summary>
            /// This value is 0 and the rest follow implicitly as 1, 2 and 3.
            /// FPDF_VIEWERREF_GetDuplex returns the enum directly from the native int, so the order
            /// of the members must match the native numbering. Inserting or reordering a member
            /// would silently shift the meaning of every returned value. This is the value that
            /// means the document states no duplex preference.
            /// </summary>
            DuplexUndefined = 0,
            /// <summary>
            /// Value 1, printing on one side of the sheet.
            /// </summary>
            Simplex,
            /// <summary>
            /// Value 2, two-sided printing that flips on the short edge of the paper.
            /// </summary>
            DuplexFlipShortEdge,
            /// <summary>
            /// Value 3, two-sided printing that flips on the long edge. The marshaller does not
            /// range-check a native int, so any value the library returns outside 0 to 3 arrives as
            /// an unnamed enum value rather than throwing. A switch over this enum therefore needs
            /// a default branch.
            /// </summary>
            DuplexFlipLongEdge
        }
        #endregion


        #endregion


    }
    #endregion

    #region #PdfText Class

    /// <summary>
    /// PDFium PdfText Class
    /// </summary>
    public sealed class PdfText
    {
        #region "#Find Options Falgs"

        /// <summary>
        /// Text Find Option to Match case.
        /// </summary>
        public const int FPDF_MATCHCASE = 0x00000001;

        /// <summary>
        /// Text Find Option to Match whole word.
        /// </summary>
        public const int FPDF_MATCHWHOLEWORD = 0x00000002;

        /// <summary>
        /// Text Find Option to Consecutive search.
        /// </summary>
        /// <remarks>
        /// Added on 10/Oct/2016 at commit 31a5ce9ef3ba9dc619acd665dbdfc44c1f1b27b4
        /// </remarks>
        public const int FPDF_CONSECUTIVE = 0x00000004;
        #endregion



        #region "#Load & Close"
        /// <summary>
        /// Prepare information about all characters in a page.
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage.</param>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFText_LoadPage(
            IntPtr page);


        /// <summary>
        /// Release all resources allocated for a text page information structure.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure. Returned by FPDFText_LoadPage</param>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFText_ClosePage(
            IntPtr text_page);
        #endregion


        #region "#Char Info"


        #region "#FPDFText_CountChars"
        /// <summary>
        /// Get number of characters in a page
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_CountChars(
            IntPtr text_page);
        #endregion

        #region "FPDFText_GetUnicode"
        /// <summary>
        /// Get Unicode of a character in a page.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <param name="index">Zero-based index of the character.</param>
        /// <returns>The Unicode.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDFText_GetUnicode(
            IntPtr text_page,
            Int32 index);
        #endregion


        #region "#FPDFText_GetCharcode"
        /// <summary>
        /// Get the character code in the font file of a character in a page.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <param name="index">Zero-based index of the character.</param>
        /// <returns>The character code.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDFText_GetCharcode(
            IntPtr text_page,
            Int32 index);
        #endregion

        #region "#FPDFText_GetFontSize"
        /// <summary>
        /// Get the font size of a particular character
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <param name="index">Zero-based index of the character.</param>
        /// <returns>The font size of the particular character, measured in points (about 1/72 inch). This is the typographic size of the font (so called 'em size')</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern double FPDFText_GetFontSize(
            IntPtr text_page,
            Int32 index);
        #endregion

        #region "#FPDFText_GetFontInfo"
        /// <summary>
        /// Get the font name of a character.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <param name="index">Zero-based index of the character.</param>
        /// <param name="buffer">A buffer receiving the font name.</param>
        /// <param name="buflen">
        /// The length of the buffer.
        /// </param>
        /// <param name="flags">
        /// Optional pointer to an integer receiving the font flags.
        /// These flags should be interpreted per PDF spec 1.7 Section 5.7.1.
        /// </param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 FPDFText_GetFontInfo(
            IntPtr text_page,
            Int32 index,
            IntPtr buffer,
            UInt32 buflen,
            out Int32 flags);
        #endregion

        #region "#FPDFText_GetCharAngle"
        /// <summary>
        /// Get character rotation angle.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <param name="index">Zero-based index of the character.</param>
        /// <returns>
        /// Approximate angle of rotation of this character, in radians. 
        /// Value is between -Pi and Pi. The angle is measured with positive values going anti-clockwise from the right, 
        /// so for example, if the text is lying diagonally from the bottom left of the page to the top right, 
        /// the angle of rotation is +Pi / 4.
        ///</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern double FPDFText_GetCharAngle(
            IntPtr text_page,
            Int32 index);
        #endregion

        #region "#FPDFText_GetCharBox"
        /// <summary>
        /// Get bounding box of a particular character.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <param name="index">Zero-based index of the character.</param>
        /// <param name="left">
        /// Pointer to a double number receiving left position of the character box. (Out variable)
        /// </param>
        /// <param name="right">
        /// Pointer to a double number receiving right position of the character box.(Out variable)
        /// </param>
        /// <param name="bottom">
        /// Pointer to a double number receiving bottom position of the character box.(Out variable)
        /// </param>
        /// <param name="top">
        /// Pointer to a double number receiving top position of the character box.(Out variable)
        /// </param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_GetCharBox(
            IntPtr text_page,
            Int32 index,
            out double left,    //[out] 
            out double right,   //[out]
            out double bottom,     //[out]
            out double top);   //[out]
        #endregion

        #region "#FPDFText_GetCharOrigin"
        /// <summary>
        /// Get origin of a particular character.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <param name="index">Zero-based index of the character.</param>
        /// <param name="x">Pointer to a double number receiving x coordinate of the character origin.(Out variable)</param>
        /// <param name="y">Pointer to a double number receiving y coordinate of the character origin.</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_GetCharOrigin(
            IntPtr text_page,
            Int32 index,
            out double x,      //[out]
            out double y);     //[out]
        #endregion

        #region "#FPDFText_GetCharIndexAtPos"
        /// <summary>
        /// Get the index of a character at or nearby a certain position on the page
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <param name="x">X position in PDF "user space" (PDF coordinates)</param>
        /// <param name="y">Y position in PDF "user space" (PDF coordinates).</param>
        /// <param name="xTolerance">An x-axis tolerance value for character hit detection, in point unit.</param>
        /// <param name="yTolerance">A y-axis tolerance value for character hit detection, in point unit.</param>
        /// <returns></returns>
        /// <remarks>Both xTolerence and yTolernace must not be less than 1.</remarks>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_GetCharIndexAtPos(
            IntPtr text_page,
            double x,
            double y,
            double xTolerance,
            double yTolerance);
        #endregion
        #endregion



        #region "#Text Range"

        #region "#FPDFText_GetText"
        /// <summary>
        /// Extract unicode text string from the page.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure. Returned by FPDFText_LoadPage().</param>
        /// <param name="start_index">Index for the start characters.</param>
        /// <param name="count">Number of UCS-2 values to be extracted.</param>
        /// <param name="result">A buffer (allocated by application) receiving the extracted UCS-2 values. Buffer borders are not checked by PDFium.
        /// Application should allocate at least (count+1)×2 bytes for this buffer.</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_GetText(
            IntPtr text_page,
            Int32 start_index,
            Int32 count,
            IntPtr result);
        #endregion

        #region "#FPDFText_CountRects"
        /// <summary>
        /// Count numbers of rectangular areas occupied by a segment of texts. 
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure. Returned by FPDFText_LoadPage().</param>
        /// <param name="start_index">Index for the start characters.</param>
        /// <param name="count">Number of characters, or -1 for all remaining.</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_CountRects(
            IntPtr text_page,
            Int32 start_index,
            Int32 count);
        #endregion

        #region "#FPDFText_GetRect"
        /// <summary>
        /// Get a rectangular area from the result by FPDFText_CountRects().
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure. Returned by FPDFText_LoadPage().</param>
        /// <param name="rect_index">Zero-based index for the rectangle.</param>
        /// <param name="left">Pointer to a double value receiving the rectangle left boundary. (Out variable)</param>
        /// <param name="top">Pointer to a double value receiving the rectangle top boundary. (Out variable)</param>
        /// <param name="right">Pointer to a double value receiving the rectangle right boundary. (Out variable)</param>
        /// <param name="bottom">Pointer to a double value receiving the rectangle bottom boundary. (Out variable)</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_GetRect(
            IntPtr text_page,
            Int32 rect_index,
            out double left,
            out double top,
            out double right,
            out double bottom);
        #endregion

        #region "#FPDFText_GetBoundedText"
        /// <summary>
        /// Extract unicode text within a rectangular boundary on the page.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure. Returned by FPDFText_LoadPage().</param>
        /// <param name="left">Left position of the boundary.</param>
        /// <param name="top">Top position of the boundary.</param>
        /// <param name="right">Right position of the boundary.</param>
        /// <param name="bottom">Bottom position of the boundary.</param>
        /// <param name="buffer">Caller-allocated buffer to receive UTF-16 values.</param>
        /// <param name="buflen">Number of WORD in the buffer.</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_GetBoundedText(
            IntPtr text_page,
            double left,
            double top,
            double right,
            double bottom,
            IntPtr buffer,
            Int32 buflen);

        #endregion

        #endregion

        #region "#Find Text"

        #region "#FPDFText_FindStart"
        /// <summary>
        /// Start a search.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure.</param>
        /// <param name="findwhat">A unicode match pattern.</param>
        /// <param name="flags">Option flags.</param>
        /// <param name="start_index">Start position into the page (0 for begin of page).</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFText_FindStart(
            IntPtr text_page,
            [MarshalAs(UnmanagedType.LPWStr)]string findwhat,
            UInt32 flags,
            Int32 start_index);
        #endregion
        #region "#FPDFText_FindNext"
        /// <summary>
        /// Search in the direction from page start to end.
        /// </summary>
        /// <param name="handle">A search handle returned by FPDFText_FindStart().</param>
        /// <returns>Whether a match is found.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_FindNext(
            IntPtr handle);
        #endregion
        #region "#FPDFText_FindPrev"
        /// <summary>
        /// Search in the direction from page end to start.
        /// </summary>
        /// <param name="handle">A search context handle returned by FPDFText_FindStart().</param>
        /// <returns>Whether a match is found.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_FindPrev(
            IntPtr handle);
        #endregion
        #region "#FPDFText_GetSchResultIndex"
        /// <summary>
        /// Get the starting character index of the search result.
        /// </summary>
        /// <param name="handle">A search context handle returned by FPDFText_FindStart().</param>
        /// <returns>Index for the starting character</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_GetSchResultIndex(
            IntPtr handle);
        #endregion
        #region "#FPDFText_GetSchCount"
        /// <summary>
        /// Get the number of matched characters in the search result.
        /// </summary>
        /// <param name="handle">A search context handle returned by FPDFText_FindStart().</param>
        /// <returns>
        /// Number of characters included in the matched result.
        /// </returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFText_GetSchCount(
            IntPtr handle);
        #endregion        
        #region "#FPDFText_FindClose"
        /// <summary>
        /// Release a search context.
        /// </summary>
        /// <param name="handle">A search context handle returned by FPDFText_FindStart().</param>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFText_FindClose(
            IntPtr handle);
        #endregion
        #endregion

        #region "#Link"

        #region "#FPDFLink_LoadWebLinks"
        /// <summary>
        /// Prepare information about weblinks in a text page.
        /// </summary>
        /// <param name="text_page">Handle to a text page information structure. </param>
        /// <returns>Handle to a web link page.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFLink_LoadWebLinks(
            IntPtr text_page);
        #endregion

        #region "#FPDFLink_CountWebLinks"
        /// <summary>
        /// Count number of detected web links
        /// </summary>
        /// <param name="link_page">Handle to a web link page</param>
        /// <returns>Number of web links.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_CountWebLinks(
            IntPtr link_page);
        #endregion

        #region "#FPDFLink_GetURL"
        /// <summary>
        /// Fetch the URL information for a detected web link.
        /// </summary>
        /// <param name="link_page">Handle to a web link page.</param>
        /// <param name="link_index">
        /// Zero-based index for the link.
        /// </param>
        /// <param name="buffer">
        /// A unicode buffer for the result.
        /// </param>
        /// <param name="buflen">
        /// Number of 16-bit character elements contained in the buffer, 
        /// including the terminating NUL character.
        /// </param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_GetURL(
            IntPtr link_page,
            Int32 link_index,
            IntPtr buffer,
            Int32 buflen);
        #endregion

        #region "#FPDFLink_CountRects"
        /// <summary>
        /// Count number of rectangular areas for the link.
        /// </summary>
        /// <param name="link_page">Handle to a web link page.</param>
        /// <param name="link_index">Zero-based index for the link.</param>
        /// <returns>Number of rectangular areas for the link.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_CountRects(
            IntPtr link_page,
            Int32 link_index);
        #endregion

        #region "#FPDFLink_GetRect"
        /// <summary>
        /// Fetch the boundings box of a link.
        /// </summary>
        /// <param name="link_page">Handle to a web link page.</param>
        /// <param name="link_index">Zero-based index for the link.</param>
        /// <param name="rect_index">
        /// Zero-based index for a rectangle.
        /// </param>
        /// <param name="left">Pointer to a double variable receiving the rectangle left boundary. (Out variable)</param>
        /// <param name="top">Pointer to a double variable receiving the rectangle top boundary. (Out variable)</param>
        /// <param name="right">Pointer to a double variable receiving the rectangle right boundary. (Out variable)</param>
        /// <param name="bottom">Pointer to a double variable receiving the rectangle bottom boundary. (Out variable)</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_GetRect(
            IntPtr link_page,
            Int32 link_index,
            Int32 rect_index,
            out double left,
            out double top,
            out double right,
            out double bottom);
        #endregion

        #region "#FPDFLink_GetTextRange"
        /// <summary>
        /// Fetch the start char index and char count for a link.
        /// </summary>
        /// <param name="link_page">Handle to a web link page.</param>
        /// <param name="link_index">Zero-based index for the link.</param>
        /// <param name="start_char_index">Pointer to a int variable receiving the start char index. (Out variable)</param>
        /// <param name="char_count">Pointer to a int variable receiving the char count. (Out variable)</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFLink_GetTextRange(
            IntPtr link_page,
            Int32 link_index,
            out int start_char_index,
            out int char_count);
        #endregion

        #region "#FPDFLink_CloseWebLinks"
        /// <summary>
        /// Release resources used by weblink
        /// </summary>
        /// <param name="link_page">Handle returned by FPDFLink_LoadWebLinks</param>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFLink_CloseWebLinks(
            IntPtr link_page);
        #endregion
        #endregion
    }
    #endregion

    #region #PdfTransformPage Class

    /// <summary>
    /// PDFium PdfTransformPage Class
    /// </summary>
    public sealed class PdfTransformPage
    {
        #region "#Page Relateted boxes"

        #region #Set

        /// <summary>		
        /// Set the Media Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of the Media Box</param>
        /// <param name="bottom">The bottom of the Media Box</param>
        /// <param name="right">The right of the Media Box</param>
        /// <param name="top">The top of the Media Box</param>
        /// <remarks>All the coordinates are in PDF points.</remarks>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_SetMediaBox(
            IntPtr page,
            float left,
            float bottom,
            float right,
            float top);

        /// <summary>		
        /// Set the Crop Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of both the Crop Box</param>
        /// <param name="bottom">The bottom of both the Crop Box.</param>
        /// <param name="right">The right of both the Crop Box.</param>
        /// <param name="top">The top of both the Crop Box.</param>
        /// <remarks>All the coordinates are in PDF points.</remarks>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_SetCropBox(
            IntPtr page,
            float left,
            float bottom,
            float right,
            float top);

        /// <summary>		
        /// Set the Bleed Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of the Bleed Box</param>
        /// <param name="bottom">The bottom of the Bleed Box</param>
        /// <param name="right">The right of the Bleed Box</param>
        /// <param name="top">The top of the Bleed Box</param>
        /// <remarks>All the coordinates are in PDF points.</remarks>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_SetBleedBox(
            IntPtr page,
            float left,
            float bottom,
            float right,
            float top);

        /// <summary>		
        /// Set the Trim Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of the Trim Box</param>
        /// <param name="bottom">The bottom of the Trim Box</param>
        /// <param name="right">The right of the Trim Box</param>
        /// <param name="top">The top of the Trim Box</param>
        /// <remarks>All the coordinates are in PDF points.</remarks>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_SetTrimBox(
            IntPtr page,
            float left,
            float bottom,
            float right,
            float top);

        /// <summary>		
        /// Set the Art Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of the Art Box</param>
        /// <param name="bottom">The bottom of the Art Box</param>
        /// <param name="right">The right of the Art Box</param>
        /// <param name="top">The top of the Art Box</param>
        /// <remarks>All the coordinates are in PDF points.</remarks>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_SetArtBox(
            IntPtr page,
            float left,
            float bottom,
            float right,
            float top);
        #endregion

        #region #Get

        /// <summary>
        /// Get the Media Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of the Media Box.(Out variable)</param>
        /// <param name="bottom">The bottom of the Media Box.(Out variable)</param>
        /// <param name="right">The right of the Media Box.(Out variable)</param>
        /// <param name="top">The top of the Media Box.(Out variable)</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFPage_GetMediaBox(
            IntPtr page,
            out float left,
            out float bottom,
            out float right,
            out float top);

        /// <summary>
        /// Get the Crop Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of the Crop Box.(Out variable)</param>
        /// <param name="bottom">The bottom of the Crop Box.(Out variable)</param>
        /// <param name="right">The right of the Crop Box.(Out variable)</param>
        /// <param name="top">The top of the Crop Box.(Out variable)</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFPage_GetCropBox(
            IntPtr page,
            out float left,
            out float bottom,
            out float right,
            out float top);

        /// <summary>
        /// Get the Bleed Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of the Bleed Box.(Out variable)</param>
        /// <param name="bottom">The bottom of the Bleed Box.(Out variable)</param>
        /// <param name="right">The right of the Bleed Box.(Out variable)</param>
        /// <param name="top">The top of the Bleed Box.(Out variable)</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFPage_GetBleedBox(
            IntPtr page,
            out float left,
            out float bottom,
            out float right,
            out float top);

        /// <summary>
        /// Get the Trim Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of the Trim Box.(Out variable)</param>
        /// <param name="bottom">The bottom of the Trim Box.(Out variable)</param>
        /// <param name="right">The right of the Trim Box.(Out variable)</param>
        /// <param name="top">The top of the Trim Box.(Out variable)</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFPage_GetTrimBox(
            IntPtr page,
            out float left,
            out float bottom,
            out float right,
            out float top);

        /// <summary>
        /// Get the Art Box of a page
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage</param>
        /// <param name="left">The left of the Art Box.(Out variable)</param>
        /// <param name="bottom">The bottom of the Art Box.(Out variable)</param>
        /// <param name="right">The right of the Art Box.(Out variable)</param>
        /// <param name="top">The top of the Art Box.(Out variable)</param>
        /// <returns></returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFPage_GetArtBox(
            IntPtr page,
            out float left,
            out float bottom,
            out float right,
            out float top);
        #endregion


        #endregion
        #region "#Transform page content"



        #region "#FPDFPage_TransFormWithClip"
        /// <summary>
        /// Transform the page content with a matrix and clip it to a rectangle.
        /// </summary>
        /// <param name="page">Handle to the page. Returned by FPDF_LoadPage.</param>
        /// <param name="matrix">A matrix for transformation.</param>
        /// <param name="clipRect">A rectangle for clipping.</param>
        /// <returns>Non-zero on success.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFPage_TransFormWithClip(
            IntPtr page,
            ref PdfView.FS_MATRIX matrix,
            ref PdfView.FS_RECTF clipRect);
        #endregion


        #region "#FPDFPageObj_TransformClipPath"
        /// <summary>
        /// Transform the clip path of a page object with a matrix.
        /// </summary>
        /// <param name="page_object">Handle to the page object. Returned by FPDFPageObj_NewImgeObj().</param>
        /// <param name="a">Matrix value.</param>
        /// <param name="b">Matrix value.</param>
        /// <param name="c">Matrix value.</param>
        /// <param name="d">Matrix value.</param>
        /// <param name="e">Matrix value.</param>
        /// <param name="f">Matrix value.</param>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPageObj_TransformClipPath(
            IntPtr page_object,
            double a,
            double b,
            double c,
            double d,
            double e,
            double f);
        #endregion

        #region "#FPDFPageObj_GetClipPath"
        /// <summary>
        /// Get clip path of a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object. Returned by FPDFPageObj_NewImgeObj().</param>
        /// <returns>The handle to the clip path. NULL on failure.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPageObj_GetClipPath(
            IntPtr page_object);
        #endregion


        #region "#FPDFClipPath_CountPaths"
        /// <summary>
        /// Gets the number of paths inside the clip path.
        /// </summary>
        /// <param name="clip_path">Handle to the clip path. Returned by FPDFPageObj_GetClipPath().</param>
        /// <returns>The number of paths inside the clip path. 0 on failure.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFClipPath_CountPaths(
            IntPtr clip_path);
        #endregion

        #region "#FPDFClipPath_CountPathSegments"
        /// <summary>
        /// Gets the number of segments inside one path of the clip path
        /// </summary>
        /// <param name="clip_path">Handle to the clip path. Returned by FPDFPageObj_GetClipPath().</param>
        /// <param name="path_index">Index into the array of paths of the clip path.</param>
        /// <returns>The number of segments inside the path at the given index. 0 on failure.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FPDFClipPath_CountPathSegments(
            IntPtr clip_path,
            Int32 path_index);
        #endregion

        #region "#FPDFClipPath_GetPathSegment"
        /// <summary>
        /// Gets segment in one specific path of a clip path at the given index
        /// </summary>
        /// <param name="clip_path">Handle to the clip path. Returned by FPDFPageObj_GetClipPath().</param>
        /// <param name="path_index">Index of the path in the path list of the clip path.</param>
        /// <param name="segment_index">Index of the segment in the list of the path.</param>
        /// <returns>The path segment, or NULL on failure.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFClipPath_GetPathSegment(
            IntPtr clip_path,
            Int32 path_index,
            Int32 segment_index);
        #endregion


        #region "#FPDF_CreateClipPath"
        /// <summary>
        /// Create a new clip path, with boundaries from LTRB.
        /// </summary>
        /// <param name="left">The <b>left</b> boundary of the rectangle.</param>
        /// <param name="bottom">The <b>bottom</b> boundary of the rectangle.</param>
        /// <param name="right">The <b>right</b> boundary of the rectangle.</param>
        /// <param name="top">The <b>top</b> boundary of the rectangle.</param>
        /// <returns>The handle to the clip path, or NULL on failure.</returns>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_CreateClipPath(
            float left,
            float bottom,
            float right,
            float top);
        #endregion

        #region "#FPDF_DestroyClipPath"
        /// <summary>
        /// Destroys and free the fields and the clip path struct.
        /// </summary>
        /// <param name="clipPath">Handle to the clip path. Returned by FPDF_CreateClipPath() or FPDFPageObj_GetClipPath().</param>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_DestroyClipPath(
            IntPtr clipPath);
        #endregion

        #region "#FPDFPage_InsertClipPath"
        /// <summary>
        /// Insert the clip path to a page.
        /// </summary>
        /// <param name="page">Handle to a page. Returned by FPDF_LoadPage() or FPDFPage_New()</param>
        /// <param name="clipPath">Handle to a clip path. Returned by FPDFPageObj_GetClipPath().</param>
        [DllImport(PdfView.PDFiumDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_InsertClipPath(
            IntPtr page,
            IntPtr clipPath);
        #endregion
        #endregion

    }



    #endregion

}
