using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
    /// <summary>
    /// Contains methods used in PDF editing.
    /// </summary>
    /// <remarks>
    /// <para>These methods are not thread safe. Also, they are not re-entrant: the caller must
    /// make sure that each method is called from at most one thread at a time.</para>
    /// <para>There are three categories of methods in this class: page level methods, page object
    /// creation methods and page object manipulation methods. The general philosophy is that
    /// all object creations are "lazy" type operations.</para>
    /// <para>For example, FPDFPageObj_NewImageObj will NOT add the newly created
    /// image object to the page. The page object is a standalone entity that needs to be
    /// attached to a page via a call to FPDFPage_InsertObject. When that occurs, FPDFPage_GenerateContent
    /// must be called to commit the changes to the page.</para>
    /// <example>
    /// <code>
    /// IntPtr page = FPDF_LoadPage(document, pageIndex);
    /// IntPtr newRect = FPDFPageObj_CreateNewRect(x, y, w, h);
    /// FPDFPage_InsertObject(page, newRect);
    ///	FPDFPage_GenerateContent(page);
    ///	FPDF_ClosePage(page);</code>
    /// </example>
    /// </remarks>
    public sealed class PdfEdit
    {
        #region API
        #region Page object constants
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_UNKNOWN = 0;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_DEVICEGRAY = 1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_DEVICERGB = 2;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_DEVICECMYK = 3;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_CALGRAY = 4;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_CALRGB = 5;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_LAB = 6;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_ICCBASED = 7;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_SEPARATION = 8;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_DEVICEN = 9;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_INDEXED = 10;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_COLORSPACE_PATTERN = 11;

        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PAGEOBJ_UNKNOWN = 0;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PAGEOBJ_TEXT = 1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PAGEOBJ_PATH = 2;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PAGEOBJ_IMAGE = 3;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PAGEOBJ_SHADING = 4;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PAGEOBJ_FORM = 5;

        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_SEGMENT_UNKNOWN = -1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_SEGMENT_LINETO = 0;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_SEGMENT_BEZIERTO = 1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_SEGMENT_MOVETO = 2;

        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_FILLMODE_NONE = 0;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_FILLMODE_ALTERNATE = 1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_FILLMODE_WINDING = 2;

        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_FONT_TYPE1 = 1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_FONT_TRUETYPE = 2;

        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_LINECAP_BUTT = 0;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_LINECAP_ROUND = 1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_LINECAP_PROJECTING_SQUARE = 2;

        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_LINEJOIN_MITER = 0;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_LINEJOIN_ROUND = 1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_LINEJOIN_BEVEL = 2;

        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PRINTMODE_EMF = 0;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PRINTMODE_TEXTONLY = 1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PRINTMODE_POSTSCRIPT2 = 2;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PRINTMODE_POSTSCRIPT3 = 3;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PRINTMODE_POSTSCRIPT2_PASSTHROUGH = 4;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_PRINTMODE_POSTSCRIPT3_PASSTHROUGH = 5;

        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_TEXTRENDERMODE_FILL = 0;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_TEXTRENDERMODE_STROKE = 1;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_TEXTRENDERMODE_FILL_STROKE = 2;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_TEXTRENDERMODE_INVISIBLE = 3;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_TEXTRENDERMODE_FILL_CLIP = 4;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_TEXTRENDERMODE_STROKE_CLIP = 5;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_TEXTRENDERMODE_FILL_STROKE_CLIP = 6;
        /// <summary>
        /// Constant value used in page objects.
        /// </summary>
        public const int FPDF_TEXTRENDERMODE_CLIP = 7;
        #endregion
        #region Page methods
        /// <summary>
        /// Create a new PDF document.
        /// </summary>
        /// <returns>A handle to the document, or NULL on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDF_CreateNewDocument();

        /// <summary>
        /// Create a new page.
        /// </summary>
        /// <param name="document">Handle to document.</param>
        /// <param name="page_index">Suggested 0-based index of the page to create. If it is
        /// larger than document's current last index(L), the created page index is
        /// the next available index -- L+1.</param>
        /// <param name="width">The page width in points.</param>
        /// <param name="height">The page height in points.</param>
        /// <returns>A handle to the new page, or NULL on failure.</returns>
        /// <remarks>
        /// <para>The page should be closed with FPDF_ClosePage() when finished as
        /// with any other page in the document.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPage_New(
            IntPtr document,
            int page_index,
            double width,
            double height);

        /// <summary>
        /// Delete a page.
        /// </summary>
        /// <param name="document">Handle to document.</param>
        /// <param name="page_index">Index of the page to delete.</param>
        /// <remarks>
        /// <para>Subsequent pages will move up by one and the count will be reduced by one.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_Delete(
            IntPtr document,
            int page_index);

        /// <summary>
        /// Get the rotation of page.
        /// </summary>
        /// <param name="page">Handle to a page.</param>
        /// <returns>Returns the page rotation.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_GetRotation(
            IntPtr page);

        /// <summary>
        /// Set rotation for page.
        /// </summary>
        /// <param name="page">Handle to a page</param>
        /// <param name="rotate">The rotation of the page.</param>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_SetRotation(
            IntPtr page,
            int rotate);

        /// <summary>
        /// Insert the page object into the page.
        /// </summary>
        /// <param name="page">Handle to a page.</param>
        /// <param name="page_obj">Handle to a page object. The page object comes from
        /// FPDFPageObj_New*() methods or from FPDFPage_GetObject().</param>
        /// <remarks>
        /// <para>If there are refresh bitmaps currently rendered that correspond to the
        /// target page, they should be invalidated by calling FPDF_InvalidateRect().</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_InsertObject(
            IntPtr page,
            IntPtr page_obj);

        /// <summary>
        /// Remove a page object from the page. The page object is destroyed after removal
        /// unless FPDFPage_GetObject() was not called on the object
        /// prior to it being passed into FPDFPage_RemoveObject().
        /// </summary>
        /// <param name="page">Handle to a page.</param>
        /// <param name="page_obj">Handle to a page object.</param>
        /// <returns>In the case that FPDFPage_GetObject() was not called on 
        /// page_object, returns nonzero on success, 0 on failure.
        /// In the case that FPDFPage_GetObject() was called on page_object,
        /// always return nonzero.</returns>
        /// <remarks>
        /// <para>If there are refresh bitmaps currently rendered that correspond to the target page, 
        /// they should be invalidated by calling FPDF_InvalidateRect().</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_RemoveObject(
            IntPtr page,
            IntPtr page_obj);

        /// <summary>
        /// Get number of page objects inside the given page.
        /// </summary>
        /// <param name="page">Handle to a page.</param>
        /// <returns>The number of objects in the page.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_CountObjects(
            IntPtr page);

        /// <summary>
        /// Get the object given an index.
        /// </summary>
        /// <param name="page">Handle to a page.</param>
        /// <param name="index">Index of the object to retrieve.</param>
        /// <returns>A handle to the Page Object identified by index. Otherwise
        /// NULL on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPage_GetObject(
            IntPtr page, 
            int index);

        /// <summary>
        /// Return whether the page contains transparency.
        /// </summary>
        /// <param name="page">Handle to a page.</param>
        /// <returns>Non zero if page contains transparency.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_HasTransparency(
            IntPtr page);

        /// <summary>
        /// Generate the content of page.
        /// </summary>
        /// <param name="page">Handle to a page.</param>
        /// <returns>Returns TRUE on success.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_GenerateContent(
            IntPtr page);
        #endregion
        #region Path page object methods
        /// <summary>
        /// Destroy a page object.
        /// </summary>
        /// <param name="page_obj">Handle to a page object.</param>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPageObj_Destroy(
            IntPtr page_obj);

        /// <summary>
        /// Return whether a page object has transparency.
        /// </summary>
        /// <param name="page_object">Handle to a page object.</param>
        /// <returns>Non zero if page object contains transparency.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_HasTransparency(
            IntPtr page_object);

        /// <summary>
        /// Gets type of page object.
        /// </summary>
        /// <param name="page_object">Handle to a page object.</param>
        /// <returns>One of the FPDF_PAGEOBJ_* values on success, FPDF_PAGEOBJ_UNKNOWN on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_GetType(
            IntPtr page_object);

        /// <summary>
        /// Concatenates the supplied matrix with the current transformation matrix of the object. 
        /// Initially, page objects are in content stream coordinates / canvas space. After 
        /// appplying this transformation they will now be in page coordinates / display space.
        /// </summary>
        /// <param name="page_object">Handle to a page object.</param>
        /// <param name="a">The a scaling component of the matrix.</param>
        /// <param name="b">The b rotation component of the matrix.</param>
        /// <param name="c">The c rotation component of the matrix.</param>
        /// <param name="d">The d scaling component of the matrix.</param>
        /// <param name="e">The e transformation component of the matrix.</param>
        /// <param name="f">The f transformation component of the matrix.</param>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPageObj_Transform(
            IntPtr page_object,
            double a,
            double b,
            double c, 
            double d, 
            double e, 
            double f);

        /// <summary>
        /// Apply transformation to the annotation rect specified in the page according to the 
        /// specified matrix.
        /// </summary>
        /// <param name="page">Handle to the page.</param>
        /// <param name="a">The a scaling component of the matrix.</param>
        /// <param name="b">The b rotation component of the matrix.</param>
        /// <param name="c">The c rotation component of the matrix.</param>
        /// <param name="d">The d scaling component of the matrix.</param>
        /// <param name="e">The e transformation component of the matrix.</param>
        /// <param name="f">The f transformation component of the matrix.</param>
        /// <returns>Returns nothing.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_TransformAnnots(
            IntPtr page,
            double a,
            double b,
            double c,
            double d,
            double e,
            double f);
        #endregion
        #region Image type page object methods
        /// <summary>
        /// Create an image object.
        /// </summary>
        /// <param name="document">Handle to the document.</param>
        /// <returns>A handle to the image object, or NULL on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPageObj_NewImageObj(
            IntPtr document);

        /// <summary>
        /// Get number of content marks in |page_object|.
        /// </summary>
        /// <param name="page_object">Handle to a page object.</param>
        /// <returns>The number of content marks in |page_object|, or -1 in case of failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_CountMarks(
            IntPtr page_object);

        /// <summary>
        /// Get content mark in |page_object| at |index|.
        /// </summary>
        /// <param name="page_object">Handle to a page object.</param>
        /// <param name="index">The index of a mark.</param>
        /// <returns>A handle to the content mark on success, or NULL on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPageObj_GetMark(
            IntPtr page_object,
            uint index);

        /// <summary>
        /// Add a new content mark to a |page_object|.
        /// </summary>
        /// <param name="page_object">Handle to a page object.</param>
        /// <param name="name">The name (tag) of the content mark.</param>
        /// <returns>The handle to the content mark, or NULL on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPageObj_AddMark(
            IntPtr page_object,
            IntPtr name);

        /// <summary>
        /// Remove a |mark| from a |page_object|.
        /// </summary>
        /// <param name="page_object">Handle to a page object.</param>
        /// <param name="mark">Handle to a previously added content mark.</param>
        /// <returns>TRUE on success, FALSE on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_RemoveMark(
            IntPtr page_object,
            IntPtr mark);

        /// <summary>
        /// Get the name of a content mark.
        /// </summary>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="buffer">Buffer for holding the name. Can be NULL.</param>
        /// <param name="buflen">Length of the buffer, in bytes.</param>
        /// <param name="out_buflen">Pointer to variable that will receive the minimum buffer size, in bytes, 
        /// to hold the name. Can be NULL.</param>
        /// <returns>Result code, FPDF_RESULT_SUCCESS on success, FPDF_RESULT_NULLPTR if the mark is null,
        /// FPDF_RESULT_NULLPTR if out_buflen is null, FPDF_RESULT_INDEX if out_buflen is non-zero, 
        /// FPDF_RESULT_UNCHANGED if there was a failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_GetName(
            IntPtr mark,
            IntPtr buffer,
            uint buflen,
            out ulong out_buflen);

        /// <summary>
        /// Get the number of key/value pair parameters in |mark|.
        /// </summary>
        /// <param name="mark">Handle to a content mark.</param>
        /// <returns>The number of parameters, or -1 in case of failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_CountParams(
            IntPtr mark);

        /// <summary>
        /// Get the key of a property in a content mark.
        /// </summary>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="index">The index of a param.</param>
        /// <param name="buffer">Buffer for holding the key. Can be NULL.</param>
        /// <param name="buflen">Length of the buffer, in bytes. Can be 0 if you just want to 
        /// get the size of the buffer.</param>
        /// <param name="out_buflen">Pointer to variable that will receive the minimum buffer size, in bytes, 
        /// to hold the key. Cannot be NULL even if |buflen| is 0.</param>
        /// <returns>Result code, FPDF_RESULT_SUCCESS on success, FPDF_RESULT_NULLPTR if the mark is null,
        /// FPDF_RESULT_NULLPTR if out_buflen is null, FPDF_RESULT_INDEX if out_buflen is non-zero, 
        /// FPDF_RESULT_UNCHANGED if there was a failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_GetParamKey(
            IntPtr mark,
            uint index,
            IntPtr buffer,
            uint buflen,
            out ulong out_buflen);

        /// <summary>
        /// Get the type of the value of a property in a content mark by key.
        /// </summary>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="key">The key of the property.</param>
        /// <returns>The type of the value, undefined value to indicate failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_GetParamValueType(
            IntPtr mark,
            IntPtr key);
        
        /// <summary>
        /// Get the value of a number property in a content mark by key as int.
        /// </summary>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="key">The key of the property.</param>
        /// <param name="out_value">Pointer to variable that will receive the value. Not filled if false is returned.</param>
        /// <returns>Result code, FPDF_RESULT_SUCCESS on success, FPDF_RESULT_NULLPTR if the mark is null,
        /// FPDF_RESULT_NULLPTR if out_buflen is null, FPDF_RESULT_INDEX if out_buflen is non-zero, 
        /// FPDF_RESULT_TYPE if the value is not of a number type, FPDF_RESULT_UNCHANGED if there was 
        /// a failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_GetParamIntValue(
            IntPtr mark,
            IntPtr key,
            out int out_value);

        /// <summary>
        /// Get the value of a string property in a content mark by key.
        /// </summary>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="key">The key of the property.</param>
        /// <param name="buffer">Buffer for holding the value string value encoded in UTF-16LE. Can be NULL.</param>
        /// <param name="buflen">Length of the buffer, in bytes. Can be 0 if you just want to get the size of the buffer.</param>
        /// <param name="out_buflen">Pointer to variable that will receive the minimum buffer size, in bytes, 
        /// to hold the value string value encoded in UTF-16LE.</param>
        /// <returns>Result code, FPDF_RESULT_SUCCESS on success, FPDF_RESULT_NULLPTR if the mark is null,
        /// FPDF_RESULT_NULLPTR if out_buflen is null, FPDF_RESULT_INDEX if out_buflen is non-zero, 
        /// FPDF_RESULT_TYPE if the value is not of a string type, FPDF_RESULT_UNCHANGED if there was a failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_GetParamStringValue(
            IntPtr mark,
            IntPtr key,
            IntPtr buffer,
            uint buflen,
            out uint out_buflen);

        /// <summary>
        /// Get the value of a blob property in a content mark by key.
        /// </summary>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="key">The key of the property.</param>
        /// <param name="buffer">Buffer for holding the value. Can be NULL.</param>
        /// <param name="buflen">Length of the buffer, in bytes. Can be 0 if you just want to get the size of the buffer.</param>
        /// <param name="out_buflen">Pointer to variable that will receive the minimum buffer size, in bytes, 
        /// to hold the value.</param>
        /// <returns>Result code, FPDF_RESULT_SUCCESS on success, FPDF_RESULT_NULLPTR if the mark is null,
        /// FPDF_RESULT_NULLPTR if out_buflen is null, FPDF_RESULT_INDEX if out_buflen is non-zero, 
        /// FPDF_RESULT_TYPE if the value is not of a blob type, FPDF_RESULT_UNCHANGED if there was a failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_GetParamBlobValue(
            IntPtr mark,
            IntPtr key,
            IntPtr buffer,
            uint buflen,
            out uint out_buflen);

        /// <summary>
        /// Set the value of an int property in a content mark by key. If a parameter with the given key 
        /// exists, its value is set to the given value. Otherwise, it is added as a new parameter.
        /// </summary>
        /// <param name="document">Handle to document.</param>
        /// <param name="page_object">Handle to the page object with the mark.</param>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="key">String key. Cannot be empty. Only ASCII (U+0000..U+007F) characters are accepted.</param>
        /// <param name="value">The integer value to be set.</param>
        /// <returns>Result code, FPDF_RESULT_SUCCESS on success, FPDF_RESULT_NULLPTR if the document, 
        /// page_object, mark, or key is null, FPDF_RESULT_INDEX if key is empty or contains invalid 
        /// characters, FPDF_RESULT_UNCHANGED otherwise.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_SetIntParam(
            IntPtr document,
            IntPtr page_object,
            IntPtr mark,
            IntPtr key,
            int value);

        /// <summary>
        /// Set the value of a string property in a content mark by key. If a parameter with the given key 
        /// exists, its value is set to the given value. Otherwise, it is added as a new parameter.
        /// </summary>
        /// <param name="document">Handle to document.</param>
        /// <param name="page_object">Handle to the page object with the mark.</param>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="key">String key. Cannot be empty. Only ASCII (U+0000..U+007F) characters are accepted.</param>
        /// <param name="value">The string value to be set, encoded in UTF-16LE.</param>
        /// <returns>Result code, FPDF_RESULT_SUCCESS on success, FPDF_RESULT_NULLPTR if the document, 
        /// page_object, mark, or key is null, FPDF_RESULT_INDEX if key is empty or contains invalid 
        /// characters, FPDF_RESULT_UNCHANGED otherwise.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_SetStringParam(
            IntPtr document,
            IntPtr page_object,
            IntPtr mark,
            IntPtr key,
            IntPtr value);

        /// <summary>
        /// Set the value of a BLOB property in a content mark by key. If a parameter with the given key 
        /// exists, its value is set to the given value. Otherwise, it is added as a new parameter.
        /// </summary>
        /// <param name="document">Handle to document.</param>
        /// <param name="page_object">Handle to the page object with the mark.</param>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="key">String key. Cannot be empty. Only ASCII (U+0000..U+007F) characters are accepted.</param>
        /// <param name="value">Const pointer to the data buffer.</param>
        /// <param name="value_len">Length of the data buffer, in bytes. Cannot be 0.</param>
        /// <returns>Result code, FPDF_RESULT_SUCCESS on success, FPDF_RESULT_NULLPTR if the document, 
        /// page_object, mark, or key is null, FPDF_RESULT_INDEX if key is empty, value is NULL or 
        /// value_len is 0 or key is empty or contains invalid characters, FPDF_RESULT_UNCHANGED 
        /// otherwise.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_SetBlobParam(
            IntPtr document,
            IntPtr page_object,
            IntPtr mark,
            IntPtr key,
            IntPtr value,
            uint value_len);

        /// <summary>
        /// Removes a property from a content mark by key.
        /// </summary>
        /// <param name="page_object">Handle to the page object with the mark.</param>
        /// <param name="mark">Handle to a content mark.</param>
        /// <param name="key">Pointer to a ASCII string of <paramref name="key"/>, or NULL.</param>
        /// <returns>Result code, FPDF_RESULT_SUCCESS on success, FPDF_RESULT_NULLPTR if the page_object, 
        /// mark, or key is null, FPDF_RESULT_INDEX if key is empty, FPDF_RESULT_UNCHANGED 
        /// otherwise.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObjMark_RemoveParam(
            IntPtr page_object,
            IntPtr mark,
            IntPtr key);

        /// <summary>
        /// Loads a Jpeg image and sets the image page object. 
        /// </summary>
        /// <param name="pages">Pointer to the first page on which |image_object| appears.</param>
        /// <param name="count">Number of pages in |pages|.</param>
        /// <param name="image_object">Handle to an image object.</param>
        /// <param name="file_access">File access handler which specifies the JPEG image.</param>
        /// <returns>Nonzero on success, zero on failure.</returns>
        /// <remarks>
        /// <para>Unless the page object has the instance lifetime, caller should keep the loaded JPEG data 
        /// alive until the document gets closed. Page object loads its own memory for decoded JPEG image, so 
        /// decoded data does not need to be kept alive.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFImageObj_LoadJpegFile(
            ref IntPtr pages,
            int count,
            IntPtr image_object,
            ref PdfView.FPDF_FILEACCESS file_access);

        /// <summary>
        /// Loads a JPEG image from a file and associate the image with a page object.
        /// </summary>
        /// <param name="pages">(In/Out) Pointer to the first page that may contain |image_object|, 
        /// if not null. If count is zero, this pointer is ignored. If this initial page does 
        /// not contain |image_object|, the function search in all the pages pointend by 
        /// |pages| to find a page with the |image_object| page object. If |image_object| 
        /// find in a page which is not the initial page, The pointer pointed by 
        /// pages is then changed to point to the page which contain |image_object|.</param>
        /// <param name="count">Number of pages in |pages|.</param>
        /// <param name="image_object">Handle to an image object.</param>
        /// <param name="file_access">File access handler which specifies the JPEG image.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        /// <remarks>
        /// <para>Unlike FPDFImageObj_LoadJpegFile, the JPEG data is inlined into the file inside 
        /// the PDF, so the caller can free the file data immediately after calling this method.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFImageObj_LoadJpegFileInline(
            ref IntPtr pages,
            int count,
            IntPtr image_object,
            ref PdfView.FPDF_FILEACCESS file_access);

        /// <summary>
        /// Gets the transform matrix of image page object.
        /// </summary>
        /// <param name="image_object">Handle to an image object.</param>
        /// <param name="a">Component of the matrix.</param>
        /// <param name="b">Component of the matrix.</param>
        /// <param name="c">Component of the matrix.</param>
        /// <param name="d">Component of the matrix.</param>
        /// <param name="e">Component of the matrix.</param>
        /// <param name="f">Component of the matrix.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFImageObj_GetMatrix(
            IntPtr image_object,
            out double a,
            out double b, 
            out double c, 
            out double d, 
            out double e, 
            out double f);

        /// <summary>
        /// Sets the transform matrix of a page object.
        /// </summary>
        /// <param name="image_object">Handle to an image object.</param>
        /// <param name="a">Component of the matrix.</param>
        /// <param name="b">Component of the matrix.</param>
        /// <param name="c">Component of the matrix.</param>
        /// <param name="d">Component of the matrix.</param>
        /// <param name="e">Component of the matrix.</param>
        /// <param name="f">Component of the matrix.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFImageObj_SetMatrix(
            IntPtr image_object,
            double a, 
            double b, 
            double c, 
            double d, 
            double e, 
            double f);

        /// <summary>
        /// Set a bitmap to an image object.
        /// </summary>
        /// <param name="pages">Pointer to the first page that may contain |image_object|, if not NULL.
        /// This parameter is for Cloned image objects, so they can find and clone JPEG data.</param>
        /// <param name="count">Number of pages pointed to by |pages|.</param>
        /// <param name="image_object">Handle to an image object.</param>
        /// <param name="bitmap">Handle to a bitmap.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        /// <remarks>
        /// <para>The image object might contain JPEG data. If so, this function will decode the bitmap 
        /// and reset the cached image data. Clone image objects will be updated as well if the pages parameter 
        /// is passed in.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFImageObj_SetBitmap(
            ref IntPtr pages,
            int count,
            IntPtr image_object,
            IntPtr bitmap);

        /// <summary>
        /// Gets a handle to image object.
        /// </summary>
        /// <param name="image_object">Handle to an image object.</param>
        /// <returns>Returns the bitmap.</returns>
        /// <remarks>
        /// <para>The caller is responsible to call <see cref="PdfDoc.FPDFBitmap_Destroy"/> on 
        /// the returned bitmap handle.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFImageObj_GetBitmap(
            IntPtr image_object);

        /// <summary>
        /// Gets the decoded image data of an image object. The decoded data is the uncompressed 
        /// image data, i.e. the raw image data after having all filters applied.
        /// </summary>
        /// <param name="image_object">Handle to an image object.</param>
        /// <param name="buffer">Buffer to receive the data in, or null.</param>
        /// <param name="buflen">Size of the buffer, in bytes. Can be 0 if you are only interested in the size.</param>
        /// <returns>The size of the decoded data.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFImageObj_GetImageDataDecoded(
            IntPtr image_object,
            IntPtr buffer,
            uint buflen);

        /// <summary>
        /// Gets the raw image data of an image object. The raw data is the image data as stored in 
        /// the PDF without applying any filters.
        /// </summary>
        /// <param name="image_object">Handle to an image object.</param>
        /// <param name="buffer">Buffer to receive the data in, or null.</param>
        /// <param name="buflen">Size of the buffer, in bytes. Can be 0 if you are only interested in the size.</param>
        /// <returns>The size of the raw data.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFImageObj_GetImageDataRaw(
            IntPtr image_object,
            IntPtr buffer, 
            uint buflen);

        /// <summary>
        /// Gets the number of filters (i.e. decoders) of the image in image object.
        /// </summary>
        /// <param name="image_object">Handle to an image object.</param>
        /// <returns>The number of filters.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFImageObj_GetImageFilterCount(
            IntPtr image_object);

        /// <summary>
        /// Gets the filter at |index| of |image_object|'s filter list.
        /// </summary>
        /// <param name="image_object">Handle to an image object.</param>
        /// <param name="index">The index of the filter requested. Must be a valid index in the list.</param>
        /// <param name="buffer">Buffer to receive the data in, or null.</param>
        /// <param name="buflen">Size of the buffer, in bytes. Can be 0 if you are only interested in the size.</param>
        /// <returns>The length of the filter name.</returns>
        /// <remarks>
        /// <para>Call <see cref="FPDFImageObj_GetImageFilterCount"/> to determine the size of  
        /// the filter list.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFImageObj_GetImageFilter(
            IntPtr image_object,
            int index,
            IntPtr buffer,
            uint buflen);

        /// <summary>
        /// Gets the image metadata of image object, including dimension and DPI.
        /// </summary>
        /// <param name="image_object">Handle to an image object.</param>
        /// <param name="page">The page containing pImageObject. Needed when retrieving DPI for inline 
        /// images. Pass in NULL for regular images.</param>
        /// <param name="metadata">Receives the image object metadata.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFImageObj_GetImageMetadata(
            IntPtr image_object,
            IntPtr page,
            out FPDF_IMAGEOBJ_METADATA metadata);

        /// <summary>
        /// Create a new path object at an initial position.
        /// </summary>
        /// <param name="x">Initial horizontal position.</param>
        /// <param name="y">Initial vertical position.</param>
        /// <returns>A handle to the new path object, NULL on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPageObj_CreateNewPath(
            float x,
            float y);

        /// <summary>
        /// Create a closed path consisting of a rectangle.
        /// </summary>
        /// <param name="x">Horizontal position for the left boundary of the rectangle.</param>
        /// <param name="y">Vertical position for the bottom boundary of the rectangle.</param>
        /// <param name="w">Width of the rectangle.</param>
        /// <param name="h">Height of the rectangle.</param>
        /// <returns>A handle to the new path object, NULL on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPageObj_CreateNewRect(
            float x,
            float y,
            float w,
            float h);

        /// <summary>
        /// Gets the bounding box of page object.
        /// </summary>
        /// <param name="page_object">Handle to an page object.</param>
        /// <param name="left">Pointer where left position will be set.</param>
        /// <param name="bottom">Pointer where bottom position will be set.</param>
        /// <param name="right">Pointer where right position will be set.</param>
        /// <param name="top">Pointer where top position will be set.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_GetBounds(
            IntPtr page_object, 
            out float left, 
            out float bottom,
            out float right,
            out float top);

        /// <summary>
        /// Set the Blend Mode for a given page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <param name="blend_mode">Pointer to a string representing one of the PdfDoc.PDFBLENDMODE constants.</param>
        /// <returns>Returns nothing.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPageObj_SetBlendMode(
            IntPtr page_object,
            [MarshalAs(UnmanagedType.LPStr)] string blend_mode);

        /// <summary>
        /// Sets the stroke color for a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <param name="R">Red channel.</param>
        /// <param name="G">Green channel.</param>
        /// <param name="B">Blue channel.</param>
        /// <param name="A">Alpha channel.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_SetStrokeColor(
            IntPtr page_object,
            uint R,
            uint G,
            uint B,
            uint A);

        /// <summary>
        /// Gets the stroke color for a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <param name="R">Red channel.</param>
        /// <param name="G">Green channel.</param>
        /// <param name="B">Blue channel.</param>
        /// <param name="A">Alpha channel.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_GetStrokeColor(
            IntPtr page_object,
            out uint R,
            out uint G,
            out uint B,
            out uint A);
        
        /// <summary>
        /// Set the stroke width for a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <param name="width">Stroke width.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_SetStrokeWidth(
            IntPtr page_object,
            float width);

        /// <summary>
        /// Gets the stroke width for a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <param name="width">Stroke width.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_GetStrokeWidth(
            IntPtr page_object,
            out float width);

        /// <summary>
        /// Retrieves the line join for a page object
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <returns>Line join for page object.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_GetLineJoin(
            IntPtr page_object);

        /// <summary>
        /// Sets the line join for a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <param name="line_join">Line join for page object.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_SetLineJoin(
            IntPtr page_object,
            int line_join);

        /// <summary>
        /// Retrieves the line cap for a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <returns>Line cap for page object.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_GetLineCap(
            IntPtr page_object);

        /// <summary>
        /// Sets the line cap for a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <param name="line_cap">Line cap for page object.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_SetLineCap(
            IntPtr page_object,
            int line_cap);

        /// <summary>
        /// Sets the fill color for a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <param name="R">Red channel.</param>
        /// <param name="G">Green channel.</param>
        /// <param name="B">Blue channel.</param>
        /// <param name="A">Alpha channel.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_SetFillColor(
            IntPtr page_object,
            uint R,
            uint G,
            uint B,
            uint A);

        /// <summary>
        /// Gets the fill color for a page object.
        /// </summary>
        /// <param name="page_object">Handle to the page object.</param>
        /// <param name="R">Red channel.</param>
        /// <param name="G">Green channel.</param>
        /// <param name="B">Blue channel.</param>
        /// <param name="A">Alpha channel.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_GetFillColor(
            IntPtr page_object,
            out uint R,
            out uint G,
            out uint B,
            out uint A);

        /// <summary>
        /// Gets the number of segments inside a path.
        /// </summary>
        /// <param name="path">Handle to a path.</param>
        /// <returns>The segment count of the path.</returns>
        /// <remarks>
        /// <para>A segment is a command, created by moveto, lineto or curveto commands.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPath_CountSegments(
            IntPtr path);

        /// <summary>
        /// Gets segment in the given path at the given index.
        /// </summary>
        /// <param name="path">Handle to a path.</param>
        /// <param name="index">The index of the segment to retrieve.</param>
        /// <returns>A handle to the segment, or null on failure</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPath_GetPathSegment(
            IntPtr path,
            int index);

        /// <summary>
        /// Gets point in given path segment.
        /// </summary>
        /// <param name="segment">Handle to a segment.</param>
        /// <param name="x">The horizontal position of the point.</param>
        /// <param name="y">The vertical position of the point.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPathSegment_GetPoint(
            IntPtr segment,
            out float x,
            out float y);

        /// <summary>
        /// Gets the segment type of given path segment.
        /// </summary>
        /// <param name="segment">Handle to a segment.</param>
        /// <returns>Segment type or -1 on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPathSegment_GetType(
            IntPtr segment);

        /// <summary>
        /// Gets close flag of given path segment.
        /// </summary>
        /// <param name="segment">Handle to a segment.</param>
        /// <returns>Close flag for non-zero, false for zero or -1 on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPathSegment_GetClose(
            IntPtr segment);

        /// <summary>
        /// Moves a path's current point.
        /// </summary>
        /// <param name="path">Handle to a path  </param>
        /// <param name="x">The horizontal position of the new current point.</param>
        /// <param name="y">The vertical position of the new current point.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPath_MoveTo(
            IntPtr path,
            float x,
            float y);

        /// <summary>
        /// Adds a line between the current point and a new point in the path.
        /// </summary>
        /// <param name="path">Handle to a path.</param>
        /// <param name="x">The horizontal position of the new point.</param>
        /// <param name="y">The vertical position of the new point.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPath_LineTo(
            IntPtr path,
            float x,
            float y);

        /// <summary>
        /// Adds a cubic Bezier curve to the given path, starting at the current point.
        /// </summary>
        /// <param name="path">Handle to a path.</param>
        /// <param name="x1">The horizontal position of the first Bezier control point.</param>
        /// <param name="y1">The vertical position of the first Bezier control point.</param>
        /// <param name="x2">The horizontal position of the second Bezier control point.</param>
        /// <param name="y2">The vertical position of the second Bezier control point.</param>
        /// <param name="x3">The horizontal position of the ending point of the Bezier curve.</param>
        /// <param name="y3">The vertical position of the ending point of the Bezier curve.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPath_BezierTo(
            IntPtr path,
            float x1,
            float y1, 
            float x2, 
            float y2, 
            float x3, 
            float y3);

        /// <summary>
        /// Closes the current contour of a path.
        /// </summary>
        /// <param name="path">Handle to a path.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPath_Close(
            IntPtr path);

        /// <summary>
        /// Sets the drawing mode of path.
        /// </summary>
        /// <param name="path">Handle to a path.</param>
        /// <param name="fillmode">The filling mode to be set: one of the FPDF_FILLMODE_* 
        /// values.</param>
        /// <param name="stroke">A boolean specifying whether to do stroking or not.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPath_SetDrawMode(
            IntPtr path,
            int fillmode,
            int stroke);

        /// <summary>
        /// Gets the drawing mode of a path.
        /// </summary>
        /// <param name="path">Handle to a path.</param>
        /// <param name="fillmode">Receives the filling mode of path.</param>
        /// <param name="stroke">Receives a boolean specifying whether to do stroking.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPath_GetDrawMode(
            IntPtr path,
            out int fillmode,
            out int stroke);

        /// <summary>
        /// Gets the transform matrix for a path.
        /// </summary>
        /// <param name="path">Handle to a path.</param>
        /// <param name="a">A numerical matrix value used in the path.</param>
        /// <param name="b">A numerical matrix value used in the path.</param>
        /// <param name="c">A numerical matrix value used in the path.</param>
        /// <param name="d">A numerical matrix value used in the path.</param>
        /// <param name="e">A numerical matrix value used in the path.</param>
        /// <param name="f">A numerical matrix value used in the path.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPath_GetMatrix(
            IntPtr path, 
            out double a,
            out double b,
            out double c, 
            out double d, 
            out double e, 
            out double f);

        /// <summary>
        /// Sets the transform matrix for a path.
        /// </summary>
        /// <param name="path">Handle to a path.</param>
        /// <param name="a">A numerical matrix value used in the path.</param>
        /// <param name="b">A numerical matrix value used in the path.</param>
        /// <param name="c">A numerical matrix value used in the path.</param>
        /// <param name="d">A numerical matrix value used in the path.</param>
        /// <param name="e">A numerical matrix value used in the path.</param>
        /// <param name="f">A numerical matrix value used in the path.</param>
        /// <returns>Non-zero on success, zero on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPath_SetMatrix(
            IntPtr path, 
            double a, 
            double b, 
            double c, 
            double d, 
            double e, 
            double f);
        #endregion        
        #region Text type page object methods
        /// <summary>
        /// Create a text object using one of the standard PDF fonts (or a fallback font if the 
        /// specified font is not known).
        /// </summary>
        /// <param name="document">Handle to document.</param>
        /// <param name="font">String containing the font name, without spaces.</param>
        /// <param name="font_size">Font size.</param>
        /// <returns>A handle to the text object, or NULL on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPageObj_NewTextObj(
            IntPtr document,
            [MarshalAs(UnmanagedType.LPStr)] string font,
            float font_size);

        /// <summary>
        /// Set the text for a text object. If it had text, it will be replaced.
        /// </summary>
        /// <param name="text_object">Handle to a text object.</param>
        /// <param name="text">The text to be set encoded in UTF-16LE.</param>
        /// <returns>Returns non-zero if successful, zero for failure.</returns>
        /// <remarks>
        /// <para>Only single byte fonts can be currently supported.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFText_SetText(
            IntPtr text_object,
            [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>
        /// Generates a font from memory.
        /// </summary>
        /// <param name="document">Handle to document.</param>
        /// <param name="data">The vector of raw data.</param>
        /// <param name="size">The size of |data|. Zero for error.</param>
        /// <param name="font_type">TrueType or Type-1 font, one of the FPDF_FONT_* constants.</param>
        /// <param name="cid">CID font indicator, FALSE for no, TRUE for yes.</param>
        /// <returns>The font handle, or NULL on error.</returns>
        /// <remarks>
        /// <para>The caller should hold a reference to |data| until the returned font is 
        /// closed.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFText_LoadFont(
            IntPtr document,
            IntPtr data,
            uint size, 
            int font_type, 
            int cid);

        /// <summary>
        /// Loads one of the standard 14 fonts per PDF spec 1.7 page 415. The preferred way 
        /// of using font style is using a dash to separate the name from the style, for example
        /// ‘Helvetica-BoldItalic’.
        /// </summary>
        /// <param name="document">Handle to document.</param>
        /// <param name="font">Font name, ASCII encoding</param>
        /// <returns>A handle to the loaded font, or NULL on failure.</returns>
        /// <remarks>
        /// <para>The loaded font can be closed using <see cref="FPDFFont_Close"/>.</para>
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFText_LoadStandardFont(
            IntPtr document,
            IntPtr font);

        /// <summary>
        /// Retrieves the transform matrix of a text object.
        /// </summary>
        /// <param name="text">Handle to a text.</param>
        /// <param name="a">The a value of the matrix.</param>
        /// <param name="b">The b value of the matrix.</param>
        /// <param name="c">The c value of the matrix.</param>
        /// <param name="d">The d value of the matrix.</param>
        /// <param name="e">The e value of the matrix.</param>
        /// <param name="f">The f value of the matrix.</param>
        /// <returns>Non-zero on success, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFText_GetMatrix(
            IntPtr text,
            out double a,
            out double b,
            out double c, 
            out double d, 
            out double e,
            out double f);

        /// <summary>
        /// Gets the font size of a text object.
        /// </summary>
        /// <param name="text">Handle to a text.</param>
        /// <returns>The font size of the text object, measured in points about 1/72 inch. 0 for 
        /// failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double FPDFTextObj_GetFontSize(
            IntPtr text);

        /// <summary>
        /// Releases a font object loaded.
        /// </summary>
        /// <param name="font">Handle to a font.</param>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFFont_Close(
            IntPtr font);

        /// <summary>
        /// Create a text object using a loaded font.
        /// </summary>
        /// <param name="document">Handle to document.</param>
        /// <param name="font">Handle to a font, as loaded by one of the Font API methods.</param>
        /// <param name="font_size">Font size.</param>
        /// <returns>A handle to the text object, or NULL on failure.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFPageObj_CreateTextObj(
            IntPtr document,
            IntPtr font,
            float font_size);

        /// <summary>
        /// Returns a value indicating whether or not a text object is visible.
        /// </summary>
        /// <param name="text">Handle to a text.</param>
        /// <returns>One of the FPDF_TEXTRENDERMODE_* values.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFText_GetTextRenderMode(
            IntPtr text);

        /// <summary>
        /// Retrieves the font name of a text object.
        /// </summary>
        /// <param name="text">Handle to a text.</param>
        /// <param name="buffer">Buffer for holding the returned font name in UTF-8 format. Can be NULL.</param>
        /// <param name="length">Length of the buffer.</param>
        /// <returns>Length of font_name on success, zero for failure.</returns>
        /// <remarks>
        /// The font name describes the font. For example, CourierNewPSMT for a TrueType font, or 
        /// Arial-BoldItalicMT for a Type 1 font. It is not always possible for PDFium to retrieve the 
        /// font name, in which case returned value would have UTF-8 string with 0 length.
        /// </remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong FPDFTextObj_GetFontName(
            IntPtr text,
            IntPtr buffer,
            ulong length);

        /// <summary>
        /// Get the unicode text string of the text path.
        /// </summary>
        /// <param name="text_object">Handle to text object.</param>
        /// <param name="text_page">The handle from <see cref="PdfDoc.FPDFText_LoadPage"/> that corresponds 
        /// to text_object.</param>
        /// <param name="buffer">Buffer for holding the returned text string in UTF-16LE formatted. Can 
        /// be NULL.</param>
        /// <param name="length">Length of the buffer, 0 if the buffer is null.</param>
        /// <returns>Length of the string in bytes.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong FPDFTextObj_GetText(
            IntPtr text_object,
            IntPtr text_page,
            IntPtr buffer,
            ulong length);
        #endregion

        #region Form type page object methods
        /// <summary>
        /// Get number of page objects inside a given form object.
        /// </summary>
        /// <param name="form_object">Handle to a form object.</param>
        /// <returns>The number of objects, or -1 on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFFormObj_CountObjects(
            IntPtr form_object);

        /// <summary>
        /// Get a page object by index from a form object.
        /// </summary>
        /// <param name="form_object">Handle to a form object.</param>
        /// <param name="index">The 0-based index of a page object.</param>
        /// <returns>The handle to the retrieved page object, or NULL on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFFormObj_GetObject(
            IntPtr form_object,
            ulong index);

        /// <summary>
        /// Gets the matrix for a form object.
        /// </summary>
        /// <param name="form_object">Handle to a form object.</param>
        /// <param name="a">Output parameter that receives the a component of the matrix.</param>
        /// <param name="b">Output parameter that receives the b component of the matrix.</param>
        /// <param name="c">Output parameter that receives the c component of the matrix.</param>
        /// <param name="d">Output parameter that receives the d component of the matrix.</param>
        /// <param name="e">Output parameter that receives the e component of the matrix.</param>
        /// <param name="f">Output parameter that receives the f component of the matrix.</param>
        /// <returns>Non-zero if successful, zero on error.</returns>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFFormObj_GetMatrix(
            IntPtr form_object,
            out double a,
            out double b,
            out double c,
            out double d,
            out double e,
            out double f);
        #endregion

        #region Image data
        /// <summary>
        /// Get the image info.
        /// </summary>
        /// <remarks>NOTE: Current implementation only supports non-alpha channels, like BGR and BGRx.</remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_GetImage(
            IntPtr page_object,
            ref int pixelHeight,
            ref int pixelWidth,
            ref uint size,
            IntPtr data);

        /// <summary>
        /// Get the image info.
        /// </summary>
        /// <remarks>NOTE: Current implementation only supports non-alpha channels, like BGR and BGRx.</remarks>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPageObj_GetDIB(
            IntPtr page_object,
            out int height,
            out int width,
            out int bpp,
            out int scanLineSize,
            IntPtr data);
        #endregion
        #endregion

        #region Structures

        /// <summary>
        /// Image object metadata, including dimension and DPI.
        /// </summary>
        public struct FPDF_IMAGEOBJ_METADATA
        {
            /// <summary>
            /// Image width in pixels.
            /// </summary>
            public uint width;
            /// <summary>
            /// Image height in pixels.
            /// </summary>
            public uint height;
            /// <summary>
            /// Horizontal DPI of the image.
            /// </summary>
            public float horizontal_dpi;
            /// <summary>
            /// Vertical DPI of the image.
            /// </summary>
            public float vertical_dpi;
            /// <summary>
            /// Number of bits per pixel.
            /// </summary>
            public uint bits_per_pixel;
            /// <summary>
            /// Color space of the image, one of the FPDF_COLORSPACE_* values.
            /// </summary>
            public int colorspace;
            /// <summary>
            /// Marked content ID of the image.
            /// </summary>
            public int marked_content_id;
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Returns ARGB color.
        /// </summary>
        /// <param name="a">Alpha</param>
        /// <param name="r">Red</param>
        /// <param name="g">Green</param>
        /// <param name="b">Blue</param>
        /// <returns>ARGB color.</returns>
        public static uint FPDF_ARGB(byte a, byte r, byte g, byte b)
        {
            // Each byte is widened to int before shifting, so the four channels fill separate
            // 8-bit lanes and the OR never mixes them. Blue goes in the low byte, then green, then
            // red, and alpha in the high byte. For example, a=0x80, r=0x12, g=0x34, b=0x56 packs
            // to 0x80123456. When alpha is 128 or more, a << 24 sets the int sign bit, so the
            // intermediate int is negative (0x80 << 24 is int.MinValue). The uint cast keeps the
            // same bits only in an unchecked context. Under checked arithmetic, that cast would
            // throw OverflowException for every alpha of 0x80 or higher. The FPDF_Get*Value
            // helpers below read this same layout back, so changing the order of channels here
            // means changing them too.
            return (uint)(b | (g << 8) | (r << 16) | (a << 24));
        }

        /// <summary>
        /// Returns Blue part of ARGB color.
        /// </summary>
        /// <param name="argb">ARGB color</param>
        /// <returns>Blue part.</returns>
        public static byte FPDF_GetBValue(uint argb)
        {
            // Blue is in the low 8 bits, and the byte cast drops the green, red and alpha bits
            // above it. For example, 0x80123456 yields 0x56. This cast relies on unchecked
            // truncation, because in a checked context any argb above 255 would throw
            // OverflowException instead.
            return (byte)(argb);
        }

        /// <summary>
        /// Returns Green part of ARGB color.
        /// </summary>
        /// <param name="argb">ARGB color</param>
        /// <returns>Green part.</returns>
        public static byte FPDF_GetGValue(uint argb)
        {
            // The shift on a uint is logical, so no sign bits are filled in from alpha. The byte
            // cast then drops red and alpha. For example, 0x80123456 >> 8 is 0x00801234, which
            // truncates to 0x34. Like the other channel getters, this depends on unchecked
            // truncation.
            return (byte)(argb >> 8);
        }

        /// <summary>
        /// Returns Red part of ARGB color.
        /// </summary>
        /// <param name="argb">ARGB color</param>
        /// <returns>Red part.</returns>
        public static byte FPDF_GetRValue(uint argb)
        {
            // For example, 0x80123456 >> 16 is 0x00008012, and the byte cast keeps 0x12, which is
            // red. Because the shift is logical on uint, a high alpha such as 0xFF never leaks
            // into the result as sign bits. In a checked context this cast throws whenever alpha
            // is nonzero.
            return (byte)(argb >> 16);
        }

        /// <summary>
        /// Returns Alpha part of ARGB color.
        /// </summary>
        /// <param name="argb">ARGB color</param>
        /// <returns>Alpha part.</returns>
        public static byte FPDF_GetAValue(uint argb)
        {
            // After a logical shift of 24 on a uint, only the alpha byte is left, so the result is
            // always 0 to 255. This cast therefore never truncates and cannot overflow, even under
            // checked arithmetic. For example, 0x80123456 yields 0x80, and a colour packed with
            // alpha 0 yields 0.
            return (byte)(argb >> 24);
        }
        #endregion
    }
}
