/*
 * Declares the PDFium form-fill interface: host callback tables the library calls into, constants
 * exchanged with them, and the entry points that drive interactive forms. A host fills
 * FPDF_FORMFILLINFO, optionally pointing m_pJsPlatform at an IPDF_JsPlatform, copies it to
 * unmanaged memory and passes that address to FPDFDOC_InitFormFillEnvironment, whose handle every
 * FORM_ call takes. Pages are registered with FORM_OnAfterLoadPage and withdrawn with
 * FORM_OnBeforeClosePage, input and drawing go through the handle in between, and
 * FPDFDOC_ExitFormFillEnvironment ends it; callback memory and delegates must outlive the handle.
 */
using System.Runtime.InteropServices;
using System;

namespace Privavio.PDFium
{
    public sealed class PdfFormFill
    {
        /// <summary>
        /// Eight 16-bit fields, 16 bytes in native order; FFI_GetLocalTime returns it by value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FPDF_SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        /// <summary>
        /// Signature of the native routine handed to FFI_SetTimer; the host calls it with the id
        /// FFI_SetTimer returned each time the interval elapses, until FFI_KillTimer gets that id.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void TimerCallbackDelegate(int idEvent);

        /// <summary>
        /// Sequential layout maps each delegate field to the next function-pointer slot of the
        /// native table, so moving or removing a field shifts every later slot. Delegates become
        /// function pointers only when the struct is marshalled, so the delegate objects must stay
        /// referenced while the library can call them, or the garbage collector may reclaim them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FPDF_FORMFILLINFO
        {
            public int version;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void ReleaseDelegate(ref FPDF_FORMFILLINFO pThis);
            public ReleaseDelegate Release;

            /// <summary>
            /// The rectangle to repaint is in page coordinates; pThis arrives as the raw address of
            /// the registered block, not as a marshalled copy.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FFI_InvalidateDelegate(IntPtr pThis, IntPtr page, double left,
        double top, double right, double bottom);

            public FFI_InvalidateDelegate FFI_Invalidate;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FFI_OutputSelectedRectDelegate(ref FPDF_FORMFILLINFO pThis, IntPtr page, 
                double left, double top, double right, double bottom);
            public FFI_OutputSelectedRectDelegate FFI_OutputSelectedRect;

            /// <summary>
            /// nCursorType is one of the FXCT_ values declared below.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FFI_SetCursorDelegate(ref FPDF_FORMFILLINFO pThis, int nCursorType);
            public FFI_SetCursorDelegate FFI_SetCursor;

            /// <summary>
            /// Starts a repeating timer of uElapse milliseconds and returns its id; the native
            /// timer routine is wrapped as a TimerCallbackDelegate that the host keeps and calls
            /// until FFI_KillTimer receives that id.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int FFI_SetTimerDelegate(IntPtr pThis, int uElapse, TimerCallbackDelegate lpTimerFunc);
            public FFI_SetTimerDelegate FFI_SetTimer;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FFI_KillTimerDelegate(IntPtr pThis, int nTimerID);
            public FFI_KillTimerDelegate FFI_KillTimer;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate FPDF_SYSTEMTIME FFI_GetLocalTimeDelegate(ref FPDF_FORMFILLINFO pThis);
            public FFI_GetLocalTimeDelegate FFI_GetLocalTime;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FFI_OnChangeDelegate(ref FPDF_FORMFILLINFO pThis);
            public FFI_OnChangeDelegate FFI_OnChange;

            /// <summary>
            /// Returns the page handle the host holds for nPageIndex; FFI_GetCurrentPage below
            /// returns the one currently shown.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate IntPtr FFI_GetPageDelegate(ref FPDF_FORMFILLINFO pThis, IntPtr document, int nPageIndex);
            public FFI_GetPageDelegate FFI_GetPage;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate IntPtr FFI_GetCurrentPageDelegate(ref FPDF_FORMFILLINFO pThis, IntPtr document);
            public FFI_GetCurrentPageDelegate FFI_GetCurrentPage;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int FFI_GetRotationDelegate(ref FPDF_FORMFILLINFO pThis, IntPtr page);
            public FFI_GetRotationDelegate FFI_GetRotation;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FFI_ExecuteNamedActionDelegate(ref FPDF_FORMFILLINFO pThis, IntPtr namedAction);
            public FFI_ExecuteNamedActionDelegate FFI_ExecuteNamedAction;

            /// <summary>
            /// value carries valueLen characters of the text field, marshalled from a UTF-16
            /// pointer; is_focus is nonzero when the field gains focus and zero when it loses it.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FFI_SetTextFieldFocusDelegate(IntPtr pThis, [MarshalAs(UnmanagedType.LPWStr)] string value, UInt32 valueLen, int is_focus);
            public FFI_SetTextFieldFocusDelegate FFI_SetTextFieldFocus;

            /// <summary>
            /// bsURI is a raw native string pointer, so the handler reads the text itself.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FFI_DoURIActionDelegate(ref FPDF_FORMFILLINFO pThis, IntPtr bsURI);
            public FFI_DoURIActionDelegate FFI_DoURIAction;

            /// <summary>
            /// fPosArray points to sizeofArray position values whose meaning depends on zoomMode.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void FFI_DoGoToActionDelegate(ref FPDF_FORMFILLINFO pThis, int nPageIndex, int zoomMode, IntPtr fPosArray, int sizeofArray);
            public FFI_DoGoToActionDelegate FFI_DoGoToAction;

            /// <summary>
            /// Unmanaged address of an IPDF_JsPlatform copy, or zero when no JavaScript callbacks
            /// are supplied.
            /// </summary>
            public System.IntPtr m_pJsPlatform;
        }

        public const int FORMTYPE_NONE = 0; // Document does not contain a (recognized) form.
        public const int FORMTYPE_ACRO_FORM = 1; // Document contains an AcroForm.
        public const int FORMTYPE_XFA_FULL = 2; // Document contains full XFA form.
        public const int FORMTYPE_XFA_FOREGROUND = 3; // Document contains XFA form without AcroForm
        /// <summary>
        /// A count of the types above, not a value FPDF_GetFormType returns.
        /// </summary>
        public const int FORMTYPE_COUNT = 4;

        // jspPlatform.MessageBox: JavaScript app.alert() types
        public const int JSPLATFORM_ALERT_BUTTON_OK = 0;
        public const int JSPLATFORM_ALERT_BUTTON_OKCANCEL = 1;
        public const int JSPLATFORM_ALERT_BUTTON_YESNO = 2;
        public const int JSPLATFORM_ALERT_BUTTON_YESNOCANCEL = 3;
        public const int JSPLATFORM_ALERT_BUTTON_DEFAULT = JSPLATFORM_ALERT_BUTTON_OK;

        // jspPlatform.MessageBox: JavaScript app.alert() icon types
        public const int JSPLATFORM_ALERT_ICON_ERROR = 0;
        public const int JSPLATFORM_ALERT_ICON_WARNING = 1;
        public const int JSPLATFORM_ALERT_ICON_QUESTION = 2;
        public const int JSPLATFORM_ALERT_ICON_STATUS = 3;
        public const int JSPLATFORM_ALERT_ICON_ASTERISK = 4;
        public const int JSPLATFORM_ALERT_ICON_DEFAULT = JSPLATFORM_ALERT_ICON_ERROR;

        // jspPlatform.MessageBox: return code
        public const int JSPLATFORM_ALERT_RETURN_OK = 1;
        public const int JSPLATFORM_ALERT_RETURN_CANCEL = 2;
        public const int JSPLATFORM_ALERT_RETURN_NO = 3;
        public const int JSPLATFORM_ALERT_RETURN_YES = 4;

        // jspPlatform.Beep: beep types
        public const int JSPLATFORM_BEEP_ERROR = 0; // Error.
        public const int JSPLATFORM_BEEP_WARNING = 1; // Warning.
        public const int JSPLATFORM_BEEP_QUESTION = 2; // Question.
        public const int JSPLATFORM_BEEP_STATUS = 3; // Status.
        /// <summary>
        /// Unlike the alert defaults, the beep default is its own value, 4, and not an alias of
        /// another beep type.
        /// </summary>
        public const int JSPLATFORM_BEEP_DEFAULT = 4; // Default.

        // FFI_SetCursor: cursor types
        public const int FXCT_ARROW = 0;
        public const int FXCT_NESW = 1;
        public const int FXCT_NWSE = 2;
        public const int FXCT_VBEAM = 3;
        public const int FXCT_HBEAM = 4;
        public const int FXCT_HAND = 5;

        /// <summary>
        /// Second callback table, reached through FPDF_FORMFILLINFO.m_pJsPlatform and pointing back
        /// to it through m_pFormfillinfo; the same layout rule holds, every slot kept in native
        /// order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IPDF_JsPlatform // The interface provides various platform dependent methods.
        {
            public int version; // the version of this interface.

            /// <summary>
            /// Type takes a JSPLATFORM_ALERT_BUTTON_ value, Icon a JSPLATFORM_ALERT_ICON_ value,
            /// and the handler returns one of the JSPLATFORM_ALERT_RETURN_ codes.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int app_alertDelegate(ref IPDF_JsPlatform pThis,
                     [MarshalAs(UnmanagedType.LPWStr)] string Msg, [MarshalAs(UnmanagedType.LPWStr)] string Title,
                        int Type, int Icon);

            public app_alertDelegate app_alert;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void app_beepDelegate(ref IPDF_JsPlatform pThis, int nType);
            public app_beepDelegate app_beep;

            /// <summary>
            /// The answer goes into the native buffer at response, at most length bytes, and the
            /// return value reports its length in bytes; bPassword nonzero asks for masked input.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int app_responseDelegate(ref IPDF_JsPlatform pThis,
                [MarshalAs(UnmanagedType.LPWStr)] string Question, [MarshalAs(UnmanagedType.LPWStr)] string Title,
                [MarshalAs(UnmanagedType.LPWStr)] string Default, [MarshalAs(UnmanagedType.LPWStr)] string cLabel,
                int bPassword, IntPtr response, int length);
            public app_responseDelegate app_response;

            /// <summary>
            /// Writes the document path into the native buffer at filePath, up to length bytes, and
            /// returns a length; Field_browse below uses the same buffer contract for a file the
            /// user picks.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int Doc_getFilePathDelegate(ref IPDF_JsPlatform pThis, IntPtr filePath, int length);
            public Doc_getFilePathDelegate Doc_getFilePath;

            /// <summary>
            /// mailData points to length bytes of data to send; bUI nonzero asks for a mail dialog.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void Doc_mailDelegate(ref IPDF_JsPlatform pThis, IntPtr mailData,
                                                int length, int bUI, [MarshalAs(UnmanagedType.LPWStr)] string To,
                                                [MarshalAs(UnmanagedType.LPWStr)] string Subject,
                                                [MarshalAs(UnmanagedType.LPWStr)] string CC,
                                                [MarshalAs(UnmanagedType.LPWStr)] string BCC,
                                                [MarshalAs(UnmanagedType.LPWStr)] string Msg);
            public Doc_mailDelegate Doc_mail;

            /// <summary>
            /// Each int flag is a boolean, zero or nonzero, and nStart to nEnd bounds the pages to
            /// print.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void Doc_printDelegate(ref IPDF_JsPlatform pThis, int bUI, int nStart, int nEnd,
                        int bSilent, int bShrinkToFit, int bPrintAsImage, int bReverse, int bAnnotations);
            public Doc_printDelegate Doc_print;

            /// <summary>
            /// formData points to length bytes of form data to send to URL.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void Doc_submitFormDelegate(ref IPDF_JsPlatform pThis, IntPtr formData, int length, [MarshalAs(UnmanagedType.LPWStr)] string URL);
            public Doc_submitFormDelegate Doc_submitForm;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void Doc_gotoPageDelegate(ref IPDF_JsPlatform pThis, int nPageNum);
            public Doc_gotoPageDelegate Doc_gotoPage;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int Field_browseDelegate(ref IPDF_JsPlatform pThis, IntPtr filePath, int length);
            public Field_browseDelegate Field_browse;

            public System.IntPtr m_pFormfillinfo; // pointer to FPDF_FORMFILLINFO structure
            /// <summary>
            /// These private slots stay although nothing in C# reads them, because sequential
            /// layout sizes the struct from every field; dropping them would shrink the native
            /// copy.
            /// </summary>
            private System.IntPtr m_isolate; // Reserved. Used as a pointer to v8::Isolate.
            private System.UInt32 m_v8EmbedderSlot; // Reserved. Used as v8::Isolate::GetData slot embedder data.
        }

        
        /// <summary>
        /// Codes passed as aaType to FORM_DoDocumentAAction; they start at 0x10, not 0.
        /// </summary>
        public const int FPDFDOC_AACTION_WC = 0x10; //  Check the field value before committing it to the field.
        public const int FPDFDOC_AACTION_WS = 0x11; //  Before selecting the submit-form control.
        public const int FPDFDOC_AACTION_DS = 0x12; //  Before resetting the form.
        public const int FPDFDOC_AACTION_WP = 0x13; //  Before importing data from a file.
        public const int FPDFDOC_AACTION_DP = 0x14; //  Before finishing data import.
        /// <summary>
        /// Codes passed as aaType to FORM_DoPageAAction.
        /// </summary>
        public const int FPDFPAGE_AACTION_OPEN = 0;     //  Actions to be performed when the pageis viewed.  
        public const int FPDFPAGE_AACTION_CLOSE = 1;    // Actions to be performed when the pageis closed.
      
        /// <summary>
        /// formInfo is the unmanaged address of a filled FPDF_FORMFILLINFO; zero returned means no
        /// environment was created.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FPDFDOC_InitFormFillEnvironment(IntPtr document, IntPtr formInfo);

        /// <summary>
        /// Call after FORM_OnBeforeClosePage for each registered page; the callback memory and
        /// delegates may be freed only once this returns.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDFDOC_ExitFormFillEnvironment(IntPtr hHandle);

        /// <summary>
        /// Takes the page before the handle, the reverse of the event calls; it makes the page's
        /// fields live right after loading and pairs with FORM_OnBeforeClosePage before the page is
        /// closed.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FORM_OnAfterLoadPage(IntPtr page, IntPtr hHandle);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FORM_OnBeforeClosePage(IntPtr page, IntPtr hHandle);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FORM_DoDocumentJSAction(IntPtr hHandle);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FORM_DoDocumentOpenAction(IntPtr hHandle);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FORM_DoDocumentAAction(IntPtr hHandle, int aaType);

        /// <summary>
        /// Page before handle, as in FORM_OnAfterLoadPage; aaType is an FPDFPAGE_AACTION_ value.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FORM_DoPageAAction(IntPtr page, IntPtr hHandle, int aaType);

        /// <summary>
        /// Mouse calls take page coordinates, not device pixels, so the pointer position is
        /// converted first; modifier holds key-state flags, and a nonzero result means the event
        /// was handled.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_OnMouseMove(IntPtr hHandle, IntPtr page, int modifier, double page_x, double page_y);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_OnFocus(IntPtr hHandle, IntPtr page, int modifier, double page_x, double page_y);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_OnLButtonDown(IntPtr hHandle, IntPtr page, int modifier, double page_x, double page_y);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_OnLButtonUp(IntPtr hHandle, IntPtr page, int modifier, double page_x, double page_y);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_OnLButtonDoubleClick(IntPtr hHandle, IntPtr page, int modifier, double page_x, double page_y);

        /// <summary>
        /// Key down and up take a key code, while FORM_OnChar takes the character produced; each
        /// returns nonzero when the form used the input.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_OnKeyDown(IntPtr hHandle, IntPtr page, int nKeyCode, int modifier);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_OnKeyUp(IntPtr hHandle, IntPtr page, int nKeyCode, int modifier);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_OnChar(IntPtr hHandle, IntPtr page, int nChar, int modifier);

        /// <summary>
        /// Copies UTF-16LE text into caller-owned memory of buflen bytes; the returned byte count
        /// can exceed buflen, so a first call with buflen 0 can size the buffer.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FORM_GetFocusedText(IntPtr hHandle, IntPtr page, IntPtr buffer, uint buflen);

        /// <summary>
        /// Same buffer contract as FORM_GetFocusedText, for the selection in the focused field.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FORM_GetSelectedText(IntPtr hHandle, IntPtr page, IntPtr buffer, uint buflen);

        /// <summary>
        /// CharSet.Unicode marshals wsText as a UTF-16 string, the form the native side takes; it
        /// replaces the selection in the focused field.
        /// </summary>
        [DllImport("pdfium.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FORM_ReplaceSelection(IntPtr hHandle, IntPtr page, string wsText);

        /// <summary>
        /// Undo and redo act on the focused field of page; the Can calls return nonzero when the
        /// step is available, the others nonzero when it ran.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_CanUndo(IntPtr hHandle, IntPtr page);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_CanRedo(IntPtr hHandle, IntPtr page);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_Undo(IntPtr hHandle, IntPtr page);

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_Redo(IntPtr hHandle, IntPtr page);

        /// <summary>
        /// Removes focus from whichever field holds it, keeping a changed value first; the result
        /// is nonzero on success.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_ForceToKillFocus(IntPtr hHandle);

        /// <summary>
        /// Returns the FPDF_FORMFIELD_ type of the field under the page point, or -1 when none is
        /// there.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_HasFormFieldAtPoint(IntPtr hHandle, IntPtr page, double page_x, double page_y);

        /// <summary>
        /// Returns the z-order of the field at the page point, or -1 when none is there.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDFPage_FormFieldZOrderAtPoint(IntPtr hHandle, IntPtr page, double page_x, double page_y);

        public const int FPDF_FORMFIELD_UNKNOWN = 0;   // A form field thatis unknown.
        public const int FPDF_FORMFIELD_PUSHBUTTON = 1;    // A push button form field.
        public const int FPDF_FORMFIELD_CHECKBOX = 2;  // A check box form field.
        public const int FPDF_FORMFIELD_RADIOBUTTON = 3;   // A radio button form field.
        public const int FPDF_FORMFIELD_COMBOBOX = 4;  // A combo box form field.
        public const int FPDF_FORMFIELD_LISTBOX = 5;   // A list box form field.
        public const int FPDF_FORMFIELD_TEXTFIELD = 6; // A text field form field.
        public const int FPDF_FORMFIELD_SIGNATURE = 7; // A signature field form field.
        public const int FPDF_FORMFIELD_COUNT = 8;

        /// <summary>
        /// fieldType picks which FPDF_FORMFIELD_ type gets the color, with FPDF_FORMFIELD_UNKNOWN
        /// applying to all types; the alpha is set apart through FPDF_SetFormFieldHighlightAlpha.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_SetFormFieldHighlightColor(IntPtr hHandle, int fieldType, UInt32 color);

        /// <summary>
        /// alpha spans a byte, 0 to 255, and applies to every highlighted field type.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_SetFormFieldHighlightAlpha(IntPtr hHandle, byte alpha);
        
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_RemoveFormFieldHighlight(IntPtr hHandle);

        /// <summary>
        /// Draws form fields onto bitmap over a page already rendered there; start, size, rotate
        /// and flags take the values used for that page render, so the fields line up with it.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FPDF_FFLDraw(IntPtr hHandle, IntPtr bitmap, IntPtr page, int start_x, int start_y,
            int size_x, int size_y, int rotate, int flags);

        /// <summary>
        /// Takes the document, not the form handle, and returns a FORMTYPE_ value, so it can run
        /// before the environment exists.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDF_GetFormType(IntPtr document);

        /// <summary>
        /// Acts on the option list of the focused field on page; the result is nonzero on success.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_SetIndexSelected(IntPtr hHandle, IntPtr page, int index, int selected); // TRUE to select, FALSE to deselect.

        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FORM_IsIndexSelected(IntPtr hHandle, IntPtr page, int index); // Zero-based index of  the option.

        /// <summary>
        /// Takes the document and returns nonzero when its XFA content loaded.
        /// </summary>
        [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FPDF_LoadXFA(IntPtr document);
    }
}
