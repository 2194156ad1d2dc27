/*
 * Declares PDFium's annotation API for managed callers as integer constants and static P/Invoke
 * entry points into pdfium.dll, using the Cdecl convention. The constants cover annotation
 * subtypes, annotation and form-field bit flags, appearance modes and PDF object types. An
 * annotation is reached through a page handle, either by index or by creating one. The returned
 * annotation handle is then passed to the FPDFAnnot_ calls that read or change its color,
 * rectangle, quad points, dictionary values, appearance streams, flags and page objects. Integer
 * returns that act as booleans are nonzero on success.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Privavio.PDFium
{
    /// <summary>
    /// Carries no instance members; all state lives on the native side behind IntPtr handles.
    /// </summary>
    public sealed class PdfAnnot
    {
        /// <summary>
        /// Subtype codes run from 0 to 27. They are the values passed to FPDFPage_CreateAnnot and
        /// returned by FPDFAnnot_GetSubtype.
        /// </summary>
        public const int FPDF_ANNOT_UNKNOWN = 0;
        // Annotations.

        // Table 8.15 Annotation types.
        public const int FPDF_ANNOT_TEXT = 1;
        public const int FPDF_ANNOT_LINK = 2;
        public const int FPDF_ANNOT_FREETEXT = 3;
        public const int FPDF_ANNOT_LINE = 4;
        public const int FPDF_ANNOT_SQUARE = 5;
        public const int FPDF_ANNOT_CIRCLE = 6;
        public const int FPDF_ANNOT_POLYGON = 7;
        public const int FPDF_ANNOT_POLYLINE = 8;
        public const int FPDF_ANNOT_HIGHLIGHT = 9;
        public const int FPDF_ANNOT_UNDERLINE = 10;
        public const int FPDF_ANNOT_SQUIGGLY = 11;
        public const int FPDF_ANNOT_STRIKEOUT = 12;
        public const int FPDF_ANNOT_STAMP = 13;
        public const int FPDF_ANNOT_CARET = 14;
        public const int FPDF_ANNOT_INK = 15;
        public const int FPDF_ANNOT_POPUP = 16;
        public const int FPDF_ANNOT_FILEATTACHMENT = 17;
        public const int FPDF_ANNOT_SOUND = 18;
        public const int FPDF_ANNOT_MOVIE = 19;
        public const int FPDF_ANNOT_WIDGET = 20;
        public const int FPDF_ANNOT_SCREEN = 21;
        public const int FPDF_ANNOT_PRINTERMARK = 22;
        public const int FPDF_ANNOT_TRAPNET = 23;
        public const int FPDF_ANNOT_WATERMARK = 24;
        public const int FPDF_ANNOT_THREED = 25;
        public const int FPDF_ANNOT_RICHMEDIA = 26;
        public const int FPDF_ANNOT_XFAWIDGET = 27;

        // Table 8.16 Annotation flags.
        public const int FPDF_ANNOT_FLAG_NONE = 0;
        /// <summary>
        /// Flag bits combine with bitwise OR and travel as one int through FPDFAnnot_GetFlags and
        /// FPDFAnnot_SetFlags. For example, PRINT | LOCKED is 4 + 128 = 132, and (flags &amp;
        /// FPDF_ANNOT_FLAG_HIDDEN) != 0 tests bit 1.
        /// </summary>
        public const int FPDF_ANNOT_FLAG_INVISIBLE = (1 << 0);
        public const int FPDF_ANNOT_FLAG_HIDDEN = (1 << 1);
        public const int FPDF_ANNOT_FLAG_PRINT = (1 << 2);
        public const int FPDF_ANNOT_FLAG_NOZOOM = (1 << 3);
        public const int FPDF_ANNOT_FLAG_NOROTATE = (1 << 4);
        public const int FPDF_ANNOT_FLAG_NOVIEW = (1 << 5);
        public const int FPDF_ANNOT_FLAG_READONLY = (1 << 6);
        public const int FPDF_ANNOT_FLAG_LOCKED = (1 << 7);
        public const int FPDF_ANNOT_FLAG_TOGGLENOVIEW = (1 << 8);

        /// <summary>
        /// Selects which color FPDFAnnot_SetColor and FPDFAnnot_GetColor address. The enum is
        /// int-backed, so it marshals as a 32-bit int, with InteriorColor implicitly 1.
        /// </summary>
        public enum FPDFANNOT_COLORTYPE
        {
            FPDFANNOT_COLORTYPE_Color = 0,
            FPDFANNOT_COLORTYPE_InteriorColor
        };

        /// <summary>
        /// Modes for FPDFAnnot_SetAP and FPDFAnnot_GetAP. COUNT is 3, one past the last mode, so a
        /// loop over all modes runs while mode &lt; FPDF_ANNOT_APPEARANCEMODE_COUNT.
        /// </summary>
        public const int FPDF_ANNOT_APPEARANCEMODE_NORMAL = 0;
        public const int FPDF_ANNOT_APPEARANCEMODE_ROLLOVER = 1;
        public const int FPDF_ANNOT_APPEARANCEMODE_DOWN = 2;
        public const int FPDF_ANNOT_APPEARANCEMODE_COUNT = 3;

        #region FORM FILL Objects

        // PDF object types
        public const int FPDF_OBJECT_UNKNOWN = 0;
        /// <summary>
        /// Type codes returned by FPDFAnnot_GetValueType and FPDFAttachment_GetValueType for a
        /// dictionary key.
        /// </summary>
        public const int FPDF_OBJECT_BOOLEAN = 1;
        public const int FPDF_OBJECT_NUMBER = 2;
        public const int FPDF_OBJECT_STRING = 3;
        public const int FPDF_OBJECT_NAME = 4;
        public const int FPDF_OBJECT_ARRAY = 5;
        public const int FPDF_OBJECT_DICTIONARY = 6;
        public const int FPDF_OBJECT_STREAM = 7;
        public const int FPDF_OBJECT_NULLOBJ = 8;
        public const int FPDF_OBJECT_REFERENCE = 9;

        /// <summary>
        /// Bits read back from FPDFAnnot_GetFormFieldFlags and tested with bitwise AND. For
        /// example, TEXT_MULTILINE is 1 &lt;&lt; 12 = 4096 and CHOICE_COMBO is 1 &lt;&lt; 17 =
        /// 131072.
        /// </summary>
        public const int FPDF_FORMFLAG_NONE = 0;
        public const int FPDF_FORMFLAG_READONLY = 1 << 0;
        public const int FPDF_FORMFLAG_REQUIRED = 1 << 1;
        public const int FPDF_FORMFLAG_NOEXPORT = 1 << 2;
        public const int FPDF_FORMFLAG_TEXT_MULTILINE = 1 << 12;
        public const int FPDF_FORMFLAG_CHOICE_COMBO = 1 << 17;
        public const int FPDF_FORMFLAG_CHOICE_EDIT = 1 << 18;

        #endregion

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_IsSupportedSubtype(int subtype);

        /// <summary>
        /// Adds a new annotation of the given subtype to the page and returns its handle, or
        /// IntPtr.Zero on failure. FPDFAnnot_IsSupportedSubtype tells beforehand whether the
        /// subtype can be created.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr FPDFPage_CreateAnnot(System.IntPtr page, int subtype);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_GetAnnotCount(System.IntPtr page);

        /// <summary>
        /// The index runs from 0 to FPDFPage_GetAnnotCount - 1. Handles from this call or from
        /// FPDFPage_CreateAnnot are released with FPDFPage_CloseAnnot.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr FPDFPage_GetAnnot(System.IntPtr page, int index);

        /// <summary>
        /// Maps an annotation handle back to the index form that FPDFPage_RemoveAnnot needs,
        /// returning -1 when the annotation is not on the page.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_GetAnnotIndex(System.IntPtr page, System.IntPtr annot);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFPage_CloseAnnot(System.IntPtr annot);

        /// <summary>
        /// Removing by index shifts later annotations down by one, so indices read before the call
        /// go stale. Removing in descending index order keeps the remaining indices valid.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_RemoveAnnot(System.IntPtr page, int index);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetSubtype(System.IntPtr annot);

        /// <summary>
        /// The object calls below (update, append, count, get, remove) apply only to subtypes for
        /// which this returns nonzero.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_IsObjectSupportedSubtype(int subtype);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_UpdateObject(System.IntPtr annot, System.IntPtr obj);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_AppendObject(System.IntPtr annot, System.IntPtr obj);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetObjectCount(System.IntPtr annot);

        /// <summary>
        /// The index runs from 0 to FPDFAnnot_GetObjectCount - 1.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr FPDFAnnot_GetObject(System.IntPtr annot, int index);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_RemoveObject(System.IntPtr annot, int index);

        /// <summary>
        /// Channels are passed as uint in the 0 to 255 range, and type picks the plain or the
        /// interior color.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_SetColor(System.IntPtr annot, FPDFANNOT_COLORTYPE type, uint R, uint G, uint B, uint A);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetColor(System.IntPtr annot, FPDFANNOT_COLORTYPE type, out uint R, out uint G, out uint B, out uint A);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_HasAttachmentPoints(System.IntPtr annot);

        /// <summary>
        /// quad_index addresses an existing quad from 0 to FPDFAnnot_CountAttachmentPoints - 1,
        /// while FPDFAnnot_AppendAttachmentPoints adds a new one. These calls apply where
        /// FPDFAnnot_HasAttachmentPoints returns nonzero.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_SetAttachmentPoints(System.IntPtr annot, uint quad_index, ref PdfDoc.FS_QUADPOINTSF quad_points);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_AppendAttachmentPoints(System.IntPtr annot, ref PdfDoc.FS_QUADPOINTSF quad_points);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFAnnot_CountAttachmentPoints(System.IntPtr annot);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetAttachmentPoints(System.IntPtr annot, uint quad_index, out PdfDoc.FS_QUADPOINTSF quad_points);

        /// <summary>
        /// The rectangle struct comes from PdfView; the setter passes it by reference and
        /// FPDFAnnot_GetRect fills it through out.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_SetRect(System.IntPtr annot, ref PdfView.FS_RECTF rect);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetRect(System.IntPtr annot, out PdfView.FS_RECTF rect);

        /// <summary>
        /// The key here is a raw pointer, unlike in FPDFAnnot_SetStringValue. The caller allocates
        /// and frees a null-terminated narrow string, for example with Marshal.StringToHGlobalAnsi
        /// and Marshal.FreeHGlobal.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_HasKey(System.IntPtr annot, System.IntPtr key);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetValueType(System.IntPtr annot, System.IntPtr key);

        /// <summary>
        /// The marshaler converts the key to a narrow string and the value to UTF-16, so managed
        /// strings can be passed directly.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_SetStringValue(System.IntPtr annot, [MarshalAs(UnmanagedType.LPStr)] string key, [MarshalAs(UnmanagedType.LPWStr)] string value);

        /// <summary>
        /// Call first with IntPtr.Zero and 0 to get the needed size in bytes, including the UTF-16
        /// terminator. Then allocate that many bytes, call again and decode with
        /// Marshal.PtrToStringUni.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFAnnot_GetStringValue(System.IntPtr annot, [MarshalAs(UnmanagedType.LPStr)] string key, System.IntPtr buffer, uint buflen);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetNumberValue(System.IntPtr annot, System.IntPtr key, out float value);

        /// <summary>
        /// The value goes out as UTF-16, like FPDFAnnot_SetStringValue.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_SetAP(System.IntPtr annot, int appearanceMode, [MarshalAs(UnmanagedType.LPWStr)] string value);

        /// <summary>
        /// Reads the appearance stream for one mode, using the same size-then-fill buffer pattern
        /// as FPDFAnnot_GetStringValue.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFAnnot_GetAP(System.IntPtr annot, int appearanceMode, System.IntPtr buffer, uint buflen);

        /// <summary>
        /// Returns a handle to the annotation that the key refers to, which the caller closes with
        /// FPDFPage_CloseAnnot.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFAnnot_GetLinkedAnnot(System.IntPtr annot, System.IntPtr key);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetFlags(System.IntPtr annot);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_SetFlags(System.IntPtr annot, int flags);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetFormFieldFlags(System.IntPtr handle, System.IntPtr annot);

        /// <summary>
        /// page_x and page_y are page coordinates, not device pixels. The call returns IntPtr.Zero
        /// when no field lies at that point.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr FPDFAnnot_GetFormFieldAtPoint(System.IntPtr hHandle, System.IntPtr page, double page_x, double page_y);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetOptionCount(System.IntPtr hHandle, System.IntPtr annot);

        /// <summary>
        /// The index runs from 0 to FPDFAnnot_GetOptionCount - 1, and the label buffer follows the
        /// size-then-fill pattern.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FPDFAnnot_GetOptionLabel(System.IntPtr hHandle, System.IntPtr annot, int index, System.IntPtr buffer, uint buflen);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_GetFontSize(System.IntPtr hHandle, System.IntPtr annot, out float value);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFAnnot_IsChecked(System.IntPtr hHandle, System.IntPtr annot);
    }
}
