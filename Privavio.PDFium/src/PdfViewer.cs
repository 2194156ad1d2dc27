using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
	/// <summary>
	/// Implements PDF page viewer.
	/// </summary>
	[ToolboxBitmap(typeof(PdfViewer), "PdfViewer.png")]
	public class PdfViewer : Control, ISupportInitialize
	{
		#region Fields

		private const Int32 WM_KILLFOCUS = 0x0008;

		/// <summary>
		/// These bits are the modifier and button flags passed to the form-fill calls.
		/// EncodeShiftState builds them.
		/// </summary>
		private const Int32 FWL_EVENTFLAG_ShiftKey = 0x01;
		private const Int32 FWL_EVENTFLAG_ControlKey = 0x02;
		private const Int32 FWL_EVENTFLAG_AltKey = 0x04;
		private const Int32 FWL_EVENTFLAG_LeftButtonDown = 0x40;
		private const Int32 FWL_EVENTFLAG_MiddleButtonDown = 0x80;
		private const Int32 FWL_EVENTFLAG_RightButtonDown = 0x100;

		/// <summary>
		/// These are page additional-action types. OPEN is run after a page loads and CLOSE before
		/// it closes.
		/// </summary>
		private const Int32 FPDFPAGE_AACTION_OPEN = 0;
		private const Int32 FPDFPAGE_AACTION_CLOSE = 1;

		private Pdf pdf;
		private Int32 pageNumber;
		private IntPtr page;
		private IntPtr textPage;
		private IntPtr find;
		/// <summary>
		/// This is true between BeginInit and EndInit. During that time, Active, Pdf and PageNumber
		/// setters store values without loading anything.
		/// </summary>
		private Boolean initialize;
		/// <summary>
		/// This is the requested open state. Outside design mode the real state comes from page
		/// being non-zero.
		/// </summary>
		internal Boolean active;
		private RenderOption options;
		private Rotation rotation;

		/// <summary>
		/// Occurs when the page in PDF document is changed.
		/// </summary>
		[Category("Action")]
		[Description("PDF page change notification.")]
		public event EventHandler PageChange;

		/// <summary>
		/// These are caches. webLinks is cleared together with the text page, and linkAnnotations
		/// together with the page.
		/// </summary>
		private WebLink[] webLinks;
		private LinkAnnotation[] linkAnnotations;

		#endregion

		#region Construct

		/// <summary>
		/// Initialize new instance of <see cref="PdfViewer"/> class.
		/// </summary>
		public PdfViewer()
		{
			// White matches DefaultBackColor. BackColor is also passed to DoRenderPage as the fill
			// behind the page.
			BackColor = Color.White;
			// The page number is 1-based, and page 1 is selected by default.
			pageNumber = 1;
			Options = RenderOption.Lcd;
			DoubleBuffered = true;
		}

		/// <summary>
		/// Initialize new instance of <see cref="PdfViewer"/> class.
		/// </summary>
		public PdfViewer(IContainer container)
			: this()
		{
			BackColor = Color.White;
			container.Add(this);
			pageNumber = 1;
			Options = RenderOption.Lcd;
			DoubleBuffered = true;
		}

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			// Deactivating closes the search, the text page and the native page before the control
			// itself is disposed.
			Active = false;
			base.Dispose(disposing);
		}

		/// <summary>
		/// In design mode no page exists, so the check is skipped and designer queries do not
		/// throw.
		/// </summary>
		private void CheckActive()
		{
			if (!DesignMode)
				Pdf.Check(Active, "Cannot perform this operation on an inactive component");
		}

		private void CheckInactive()
		{
			if (!DesignMode)
				Pdf.Check(!Active, "Cannot perform this operation on an active component");
		}

		/// <summary>
		/// Search calls need the handle created by FindFirst through ReloadFind. It is released
		/// whenever the text page or the page unloads.
		/// </summary>
		private void CheckFindActive()
		{
			CheckActive();
			Pdf.Check(find != IntPtr.Zero, "Uninitialized search");
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Begins the initialization of component used on a form or another component.
		/// </summary>
		public void BeginInit()
		{
			initialize = true;
		}

		/// <summary>
		/// Signals the end of the initialization of component used on a form or another component. 
		/// </summary>
		public void EndInit()
		{
			initialize = false;
			// The flag is cleared before Active is assigned because the setter skips loading while
			// initialize is true. The Active value set during initialization only takes effect
			// here.
			Active = active;
		}

		#endregion

		#region Basic members

		/// <summary>
		/// Get handle to innerbuffered PDF page.
		/// </summary>
		[Browsable(false)]
		public IntPtr Page
		{
			get { return page; }
		}

		/// <summary>
		/// Get handle to innerbuffered PDF text page.
		/// </summary>
		[Browsable(false)]
		public IntPtr TextPage
		{
			get { return textPage; }
		}

		/// <summary>
		/// Get handle to innerbuffered search context for text in PDF page.
		/// </summary>
		[Browsable(false)]
		public IntPtr Find
		{
			get { return find; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the PDF page is open.
		/// </summary>
		[Category("Action")]
		[DefaultValue(false)]
		[Browsable(true)]
		[Description("Opens or closes the selected PDF page.")]
		public Boolean Active
		{
			// At run time Active reports whether a native page handle is actually loaded, not the
			// requested flag. In design mode no page is ever loaded, so the stored flag is
			// returned instead, which lets the designer keep and serialize the value.
			get { return !DesignMode ? page != IntPtr.Zero : active; }
			set
			{
				// Loading and unloading happen only outside design mode and outside
				// BeginInit/EndInit. In every other case the setter only records the flag below,
				// and EndInit replays it later.
				if ((Active != value) && !DesignMode && !initialize)
				{
					if (value == true)
					{
						if (pdf != null)
						{
							// While the document reports Initialize, the call returns before the
							// page is loaded and before the flag is recorded.
							if (pdf.Initialize)
								return;
							// A page can only be loaded from an open document, so the document is
							// activated first.
							pdf.Active = true;
							// Page numbers are 1-based here, so 0 cannot be opened.
							Pdf.CheckPdf(pageNumber != 0, "Incorrect page number");

							ReloadPage();
						}
					}
					else UnloadPage();
				}
				// The flag is recorded even when nothing was loaded, so that EndInit can apply it
				// later.
				active = value;
			}
		}

		/// <summary>
		/// Gets or sets options of PDF rendering.
		/// </summary>
		[Description("Rendering options.")]
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(RenderOption.Lcd)]
		public RenderOption Options
		{
			get { return options; }
			set
			{
				if (value != options)
				{
					options = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets rotation of PDF page.
		/// </summary>
		[Description("The rotation of PDF page.")]
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(Rotation.Degree0)]
		public Rotation Rotation
		{
			get { return rotation; }
			set
			{
				if (value != rotation)
				{
					rotation = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Paint current PDF page.
		/// </summary>
		protected override void OnPaint(PaintEventArgs paintEvent)
		{
			if (!DesignMode && Active)
			{
				// The whole client area is rendered again on every paint. Each bitmap is disposed
				// right after it is drawn.
				using (Bitmap bitmap = RenderPage(0, 0, Width, Height, Rotation, Options))
				{
					paintEvent.Graphics.DrawImage(bitmap, 0, 0);
				}
			}
			base.OnPaint(paintEvent);
		}

		/// <summary>
		/// Paint selected PDF text area.
		/// </summary>
		/// <param name="graphics">Target graphic.</param>
		/// <param name="selectionStart">Start index of selection.</param>
		/// <param name="selectionEnd">End index of selection..</param>
		/// <param name="color">Hilight color.</param>
		public void PaintSelection(Graphics graphics, Int32 selectionStart, Int32 selectionEnd, Color color)
		{
			// -1 at either end means there is no selection, and nothing is painted.
			if ((selectionStart != -1) && (selectionEnd != -1))
			{
				Int32 count;
				// A selection can be dragged backwards, so the range always starts at the lower
				// index and includes both ends. For example, start 10 and end 4 gives index 4 and
				// count 7.
				if (selectionEnd < selectionStart)
					count = GetRectangleCount(selectionEnd, selectionStart - selectionEnd + 1);
				else count = GetRectangleCount(selectionStart, selectionEnd - selectionStart + 1);
				using (SolidBrush brush = new SolidBrush(color))
				{
					for (Int32 i = 0; i < count; i++)
					{
						Int32 left, top, right, bottom;
						// The library's text-rectangle lookup reads the rectangles computed by the
						// last rectangle count on this text page. GetRectangleCount must therefore
						// run first for the same range.
						GetRectangle(i, out left, out top, out right, out bottom);
						graphics.FillRectangle(brush, left, top, right - left, bottom - top);
					}
				}
			}
		}

		/// <summary>
		/// The document calls this when it drops the viewer. The property is cleared only if that
		/// document is the current one.
		/// </summary>
		internal void RemovePdf(Pdf pdf)
		{
			if (pdf == this.pdf)
				Pdf = null;
		}

		#endregion

		#region Element members

		/// <summary>
		/// Gets or sets PDF document source. 
		/// </summary>
		[Browsable(true)]
		[Category("Data")]
		[DefaultValue(null)]
		[Description("Specifies the PDF document and the page number to be displayed.")]
		public Pdf Pdf
		{
			get { return pdf; }
			set
			{
				// The document cannot be swapped under an open page at run time. During
				// initialization the designer may set properties in any order, so the check is
				// skipped.
				if (!DesignMode && !initialize)
					CheckInactive();
				if (pdf != value)
				{
					// The old document is told first, so this viewer is never registered with two
					// documents at once.
					if (pdf != null)
						pdf.RemoveViewer(this);
					pdf = value;
					if (pdf != null)
						pdf.AddViewer(this);
				}
			}
		}

		/// <summary>
		/// Gets handle to initialized form object.
		/// </summary>
		[Browsable(false)]
		public IntPtr FormHandle
		{
			// A zero handle here turns off all mouse and keyboard forwarding to form fields.
			get { return Pdf != null ? Pdf.FormHandle : IntPtr.Zero; }
		}

		private Boolean IsFormFillEdit
		{
			// Form editing counts as live only when there is a form handle and the document's
			// timer exists and is running.
			get { return FormHandle != IntPtr.Zero && (Pdf.Timer != null) && Pdf.Timer.Enabled; }
		}

		/// <summary>
		/// Converts the location of a window's client coordinates to PDF page coordinates.
		/// </summary>
		/// <param name="x">The x-coordinate of the control from which to retrieve PDF page coordinates.</param>
		/// <param name="y">The y-coordinate of the control from which to retrieve PDF page coordinates.</param>
		/// <param name="pageX">Transformed x-coordinate value.</param>
		/// <param name="pageY">Transformed y-coordinate value.</param>
		/// <returns>The value <c>true</c> if the function successful; otherwise the value <c>false</c>.</returns>
		public Boolean DeviceToPage(Int32 x, Int32 y, out Double pageX, out Double pageY)
		{
			CheckActive();
			// The mapping uses the full client area at origin 0,0 with the current Rotation. This
			// is the same area OnPaint renders into, so client points match the painted page.
			return PdfView.FPDF_DeviceToPage(page, 0, 0, Width, Height, (Int32)Rotation, x, y,
				out pageX, out pageY) != 0;
		}

		/// <summary>
		/// Converts rectangle in window's client coordinates to PDF page coordinates.
		/// </summary>
		/// <param name="left">The left coordinate of the control from which to retrieve PDF page coordinates.</param>
		/// <param name="top">The top coordinate of the control from which to retrieve PDF page coordinates.</param>
		/// <param name="right">The right coordinate of the control from which to retrieve PDF page coordinates.</param>
		/// <param name="bottom">The bottom coordinate of the control from which to retrieve PDF page coordinates.</param>
		/// <returns>PDF page coordinates.</returns>
		public PdfRectangle DeviceToPage(Int32 left, Int32 top, Int32 right, Int32 bottom)
		{
			PdfRectangle rectangle = new PdfRectangle();
			// Page space has y growing upward. After conversion, Top is normally greater than
			// Bottom.
			Pdf.Check(DeviceToPage(left, top, out rectangle.Left, out rectangle.Top),
				"Cannot convert to page coordinates");
			Pdf.Check(DeviceToPage(right, bottom, out rectangle.Right, out rectangle.Bottom),
				"Cannot convert to page coordinates");
			return rectangle;
		}

		/// <summary>
		/// Converts the location of a PDF page's coordinates to window client coordinates.
		/// </summary>
		/// <param name="pageX">The x-coordinate of the control from which to retrieve client coordinates.</param>
		/// <param name="pageY">The y-coordinate of the control from which to retrieve client coordinates.</param>
		/// <param name="x">Transformed x-coordinate value.</param>
		/// <param name="y">Transformed y-coordinate value.</param>
		/// <returns>The value <c>true</c> if the function successful; otherwise the value <c>false</c>.</returns>
		public Boolean PageToDevice(Double pageX, Double pageY, out Int32 x, out Int32 y)
		{
			CheckActive();
			return PdfView.FPDF_PageToDevice(page, 0, 0, Width, Height, (Int32)Rotation, pageX, pageY,
				out x, out y) != 0;
		}

		/// <summary>
		/// Converts rectangle in PDF page coordinates window's to client coordinates.
		/// </summary>
		/// <param name="rectangle">PDF page coordinates.</param>
		/// <param name="left">Transformed left coordinate value.</param>
		/// <param name="top">Transformed top coordinate value.</param>
		/// <param name="right">Transformed right coordinate value.</param>
		/// <param name="bottom">Transformed bottom coordinate value.</param>
		public void PageToDevice(PdfRectangle rectangle, out Int32 left, out Int32 top,
			out Int32 right, out Int32 bottom)
		{
			Pdf.Check(PageToDevice(rectangle.Left, rectangle.Top, out left, out top),
				"Cannot convert to device coordinates");
			Pdf.Check(PageToDevice(rectangle.Right, rectangle.Bottom, out right, out bottom),
				"Cannot convert to device coordinates");
		}

		/// <summary>
		/// Get character index near specfied point.  
		/// </summary>
		/// <param name="x">x-coordinate Of a client area in the window.</param>
		/// <param name="y">y-coordinate Of a client area in the window.</param>
		/// <param name="toleranceX"> An x-axis tolerance value for character hit detection, in point unit.</param>
		/// <param name="toleranceY">A y-axis tolerance value for character hit detection, in point unit.</param>
		/// <returns>The value of <c>-3</c> if the point cannot be converted to page coordinates; otherwise index of character.</returns>
		public Int32 GetCharacterIndexAtPos(Int32 x, Int32 y, Double toleranceX, Double toleranceY)
		{
			LoadTextPage();
			// -3 marks a point that could not be converted. This keeps it apart from the -1 the
			// library returns when no character is near.
			if (!DeviceToPage(x, y, out Double pageX, out Double pageY))
				return -3;
			return PdfText.FPDFText_GetCharIndexAtPos(textPage, pageX, pageY, toleranceX, toleranceY);
		}

		/// <summary>
		/// Get the web link at specified point.  
		/// </summary>
		/// <param name="x">x-coordinate Of a client area in the window.</param>
		/// <param name="y">y-coordinate Of a client area in the window.</param>
		/// <returns>The value of <c>-1</c> if the not found and index of web link otherwise.</returns>
		public Int32 GetWebLinkAtPos(Int32 x, Int32 y)
		{
			// Reading WebLinkCount loads the text page and detects links once. With no links, the
			// coordinate conversion is skipped.
			if ((WebLinkCount > 0) 
				&& (DeviceToPage(x, y, out Double pageX, out Double pageY)))
			{
				for (Int32 i = 0; i < WebLinkCount; i++)
				{
					foreach (PdfRectangle r in GetWebLink(i).Rectangles)
					{
						// Page y grows upward, so a hit lies between Bottom and Top. Edges count
						// as inside, and the first matching link wins.
						if ((pageX >= r.Left) && (pageX <= r.Right) && (pageY <= r.Top) && (pageY >= r.Bottom))
							return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Get the annotation at specified point.  
		/// </summary>
		/// <param name="x">x-coordinate Of a client area in the window.</param>
		/// <param name="y">y-coordinate Of a client area in the window.</param>
		/// <returns>The value of <c>-1</c> if the not found and index of link annotation otherwise.</returns>
		public Int32 GetLinkAnnotationAtPos(Int32 x, Int32 y)
		{
			if ((LinkAnnotationCount > 0)
				&& (DeviceToPage(x, y, out Double pageX, out Double pageY)))
			{
				for (Int32 i = 0; i < LinkAnnotationCount; i++)
				{
					PdfRectangle r = GetLinkAnnotation(i).Rectangle;
					// This uses the same inclusive, y-up hit test as web links, so the first
					// annotation covering the point is returned.
					if ((pageX >= r.Left) && (pageX <= r.Right) && (pageY <= r.Top) && (pageY >= r.Bottom))
						return i;
				}
			}
			return -1;
		}

		#endregion

		#region Pdf page members

		/// <summary>
		/// Gets the number of pages in the PDF document.
		/// </summary>
		[Browsable(false)]
		public Int32 PageCount => pdf != null ? pdf.PageCount : 0;

		/// <summary>
		/// Retrieve the bounding box of a PDF page.
		/// </summary>
		/// <param name="left">Left coordinate value.</param>
		/// <param name="top">Top coordinate value.</param>
		/// <param name="right">Right coordinate value.</param>
		/// <param name="bottom">Bottom coordinate value.</param>
		public void GetPageBounds(out Single left, out Single top, out Single right, out Single bottom)
		{
			CheckActive();

			// A zero result from the library is turned into an exception rather than returning
			// empty bounds.
			Pdf.CheckPdf(PdfView.FPDF_GetPageBoundingBox(page, out PdfView.FS_RECTF rectangle) != 0,
				"Cannot retrieve page bounds");
			left = rectangle.left;
			top = rectangle.top;
			right = rectangle.right;
			bottom = rectangle.bottom;
		}

		/// <summary>
		/// Gets the height of the PDF page.
		/// </summary>
		[Browsable(false)]
		public Double PageHeight
		{
			get
			{
				CheckActive();
				return PdfView.FPDF_GetPageHeight(page);
			}
		}

		/// <summary>
		/// Gets the width of the PDF page.
		/// </summary>
		[Browsable(false)]
		public Double PageWidth
		{
			get
			{
				CheckActive();
				return PdfView.FPDF_GetPageWidth(page);
			}
		}

		/// <summary>
		/// Gets count of chars in PDF page.
		/// </summary>
		[Browsable(false)]
		public Int32 CharacterCount
		{
			get
			{
				LoadTextPage();
				return PdfText.FPDFText_CountChars(textPage);
			}
		}

		/// <summary>
		/// Get unicode of a character in PDF page.
		/// </summary>
		/// <param name="index">Zero-based index of the character to be returned.</param>
		/// <returns>The unicode of the specified character.</returns>
		public Char GetCharacter(Int32 index)
		{
			LoadTextPage();
			return (Char)PdfText.FPDFText_GetUnicode(textPage, index);
		}

		/// <summary>
		/// Get charcode of a character in PDF page.
		/// </summary>
		/// <param name="index">Zero-based index of the character to be returned.</param>
		/// <returns>The charcode of the specified character.</returns>
		public Char GetCharcode(Int32 index)
		{
			LoadTextPage();
			return (Char)PdfText.FPDFText_GetCharcode(textPage, index);
		}

		/// <summary>
		/// Get character font size.
		/// </summary>
		/// <param name="index">Zero-based index of the character to be returned.</param>
		/// <returns>The font size of the specified character.</returns>
		public Double GetFontSize(Int32 index)
		{
			LoadTextPage();
			return PdfText.FPDFText_GetFontSize(textPage, index);
		}

		/// <summary>
		/// Get the origin of a character.
		/// </summary>
		/// <param name="index">Zero-based index of character.</param>
		/// <param name="x">x-axis character of origin.</param>
		/// <param name="y">y-axis character of origin.</param>
		public void GetCharacterOrigin(Int32 index, out Int32 x, out Int32 y)
		{
			LoadTextPage();
			PdfPoint pdfPoint;
			PdfText.FPDFText_GetCharOrigin(textPage, index, out pdfPoint.X, out pdfPoint.Y);
			Pdf.Check(PageToDevice(pdfPoint.X, pdfPoint.Y, out x, out y),
				"Cannot convert to device coordinates");
		}

		/// <summary>
		/// Get bounding box of a particular character.
		/// </summary>
		/// <param name="index">Zero-based index of character.</param>
		/// <param name="left">Left coordinate value.</param>
		/// <param name="top">Top coordinate value.</param>
		/// <param name="right">Right coordinate value.</param>
		/// <param name="bottom">Bottom coordinate value.</param>
		public void GetCharacterRectangle(Int32 index, out Int32 left, out Int32 top,
			out Int32 right, out Int32 bottom)
		{
			LoadTextPage();
			PdfRectangle rectangle = new PdfRectangle();
			// The character-box call returns left, right, bottom, top in that order, unlike the
			// other rectangle calls.
			PdfText.FPDFText_GetCharBox(textPage, index, out rectangle.Left, out rectangle.Right,
				out rectangle.Bottom, out rectangle.Top);
			// Converted to client pixels, the top and bottom edges swap direction because device y
			// grows downward.
			PageToDevice(rectangle, out left, out top, out right, out bottom);
		}

		/// <summary>
		/// Count number of rectangular areas occupied by a segment of text.
		/// </summary>
		/// <param name="startIndex">Start character index.</param>
		/// <param name="count">Number of characters.</param>
		/// <returns>Count of rectangles.</returns>
		public Int32 GetRectangleCount(Int32 startIndex = 0, Int32 count = Int32.MaxValue)
		{
			// The defaults cover the whole page, since a count of Int32.MaxValue means "to the end
			// of the text".
			LoadTextPage();
			return PdfText.FPDFText_CountRects(textPage, startIndex, count);
		}

		/// <summary>
		/// Get a rectangular area from text.
		/// </summary>
		/// <param name="index">Rectangle index. Zero for the first one.</param>
		/// <param name="left">Left coordinate value.</param>
		/// <param name="top">Top coordinate value.</param>
		/// <param name="right">Right coordinate value.</param>
		/// <param name="bottom">Bottom coordinate value.</param>
		public void GetRectangle(Int32 index, out Int32 left, out Int32 top, out Int32 right, out Int32 bottom)
		{
			LoadTextPage();
			PdfRectangle rectangle = new PdfRectangle();
			// This call's output order is left, top, right, bottom.
			PdfText.FPDFText_GetRect(textPage, index, out rectangle.Left, out rectangle.Top, out rectangle.Right,
				out rectangle.Bottom);
			PageToDevice(rectangle, out left, out top, out right, out bottom);
		}

		/// <summary>
		/// Gets a value indicating whether current PDF page is contained transparency effect.
		/// </summary>
		[Browsable(false)]
		public Boolean Transparent
		{
			get
			{
				CheckActive();
				return PdfEdit.FPDFPage_HasTransparency(page) != 0;
			}
		}

		#endregion

		#region Page number members

		/// <summary>
		/// Gets or sets selected PDF page number.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		[DefaultValue(1)]
		[Category("Behavior")]
		[Description("Currently selected page.")]
		[Browsable(true)]
		public Int32 PageNumber
		{
			get { return pageNumber; }
			set
			{
				if (pageNumber != value)
				{
					// The number is stored even while inactive and is used at the next activation.
					// Its range is not checked here. An index the document lacks fails in
					// ReloadPage when the page cannot be opened.
					pageNumber = value;
					if (Active && !DesignMode && !initialize)
						ReloadPage();
				}
			}
		}

		/// <summary>
		/// Get current PDF page label.
		/// </summary>
		[Browsable(false)]
		public String PageLabel
		{
			get
			{
				CheckActive();
				return pdf.GetPageLabel(PageNumber);
			}
		}

		/// <summary>
		/// Force reload current PDF page.
		/// </summary>
		public void ReloadPage()
		{
			// Unloading first ensures the search, text page and cached links of the old page never
			// outlive it, even if loading the new page throws.
			UnloadPage();
			Pdf.Check(Pdf != null, "Pdf property not set");
			Pdf.CheckActive();
			// Page number 0 leaves the control with no page loaded, but PageChange is still
			// raised.
			if (pageNumber != 0)
			{
				// The library indexes pages from zero, so page 1 is index 0.
				page = PdfView.FPDF_LoadPage(pdf.Document, pageNumber - 1);
				Pdf.CheckPdf(page != IntPtr.Zero, "Cannot open page " + pageNumber.ToString());
				// The form environment must learn about the page before its open action runs.
				// UnloadPage reverses these two steps.
				PdfFormFill.FORM_OnAfterLoadPage(page, Pdf.FormHandle);
				PdfFormFill.FORM_DoPageAAction(page, Pdf.FormHandle, FPDFPAGE_AACTION_OPEN);
			}
			// When a handler is attached, the control does not invalidate itself. The handler is
			// then responsible for repainting.
			if (PageChange != null)
				PageChange(this, EventArgs.Empty);
			else Invalidate();
		}

		/// <summary>
		/// Close current PDF page.
		/// </summary>
		protected void UnloadPage()
		{
			// The text page depends on the native page, so it is closed first.
			UnloadTextPage();
			if (page != IntPtr.Zero)
			{
				if (Pdf != null)
				{
					// The close action runs while the form environment still knows the page, which
					// mirrors the load order.
					PdfFormFill.FORM_DoPageAAction(page, Pdf.FormHandle, FPDFPAGE_AACTION_CLOSE);
					PdfFormFill.FORM_OnBeforeClosePage(page, Pdf.FormHandle);
				}

				PdfView.FPDF_ClosePage(page);
				page = IntPtr.Zero;
				// Link annotations belong to this page and must be read again for the next one.
				linkAnnotations = null;
			}
		}

		#endregion

		#region Text members

		/// <summary>
		/// Load text from current page.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		protected void LoadTextPage()
		{
			CheckActive();
			if (textPage == IntPtr.Zero)
			{
				// The text page is created lazily, once per loaded page, and reused until the page
				// unloads.
				textPage = PdfText.FPDFText_LoadPage(page);
				Pdf.CheckPdf(textPage != IntPtr.Zero, "Cannot open text page");
			}
		}

		/// <summary>
		/// Close current text.
		/// </summary>
		protected void UnloadTextPage()
		{
			// The search handle is built on the text page, so it must close before the text page
			// does.
			UnloadFind();
			if (textPage != IntPtr.Zero)
			{
				PdfText.FPDFText_ClosePage(textPage);
				textPage = IntPtr.Zero;
				// Web links are detected from this text page, so the cache goes with it.
				webLinks = null;
			}
		}

		/// <summary>
		/// Start new search in current page.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		protected void ReloadFind(String text, SearchOption options, Int32 startIndex)
		{
			// Only one search exists at a time. Starting a new one discards the position of the
			// previous search.
			UnloadFind();
			LoadTextPage();
			find = PdfText.FPDFText_FindStart(textPage, text, (UInt32)options, startIndex);
			Pdf.CheckPdf(find != IntPtr.Zero, "Cannot start find");
		}

		/// <summary>
		/// Close find.
		/// </summary>
		protected void UnloadFind()
		{
			if (find != IntPtr.Zero)
			{
				PdfText.FPDFText_FindClose(find);
				find = IntPtr.Zero;
			}
		}

		#endregion

		#region Page rendering members

		/// <summary>
		/// Render current PDF page into specified device context (GDI).
		/// </summary>
		/// <param name="deviceContext">Device context handle.</param>
		/// <param name="left">X-pos of the rendering area in the device context.</param>
		/// <param name="top">Y-pos of the rendering area in the device context.</param>
		/// <param name="width">Horizontal size (in pixels) for displaying the page.</param>
		/// <param name="height">Vertical size (in pixels) for displaying the page.</param>
		/// <paramref name="rotation">How to rotate the page.</paramref>
		/// <paramref name="options">
		/// 0 for normal display, or combination of:
		/// <see cref="RenderOption.Annotation"/>,
		/// <see cref="RenderOption.Lcd"/>,
		/// <see cref="RenderOption.Printing"/>,
		/// <see cref="RenderOption.NoSmoothPath"/>,
		/// <see cref="RenderOption.NoSmoothImage"/>,
		/// <see cref="RenderOption.NoSmoothText"/>,
		/// <see cref="RenderOption.ReverseByteOrder"/>.
		/// </paramref>
		/// <exception cref="InvalidOperationException"><see cref="Pdf" /> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber" /> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public void RenderPage(IntPtr deviceContext, Int32 left, Int32 top, Int32 width, Int32 height,
			Rotation rotation = Rotation.Degree0, RenderOption options = RenderOption.Default)
		{
			CheckActive();
			PdfView.FPDF_RenderPage(deviceContext, page, left, top, width, height, (Int32)rotation, (Int32)options);
		}

		/// <summary>
		/// Render current PDF page into bitmap object (GDI).
		/// </summary>
		/// <param name="left">X-pos of the rendering area.</param>
		/// <param name="top">Y-pos of the rendering area.</param>
		/// <param name="width">Horizontal size (in pixels) for displaying the page.</param>
		/// <param name="height">Vertical size (in pixels) for displaying the page.</param>
		/// <paramref name="rotation">How to rotate the page.</paramref>
		/// <paramref name="options">
		/// 0 for normal display, or combination of:
		/// <see cref="RenderOption.Annotation"/>,
		/// <see cref="RenderOption.Lcd"/>,
		/// <see cref="RenderOption.Printing"/>,
		/// <see cref="RenderOption.NoSmoothPath"/>,
		/// <see cref="RenderOption.NoSmoothImage"/>,
		/// <see cref="RenderOption.NoSmoothText"/>,
		/// <see cref="RenderOption.ReverseByteOrder"/>.
		/// </paramref>
		/// <returns>Rendered bitmap object.</returns>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public Bitmap RenderPage(Int32 left, Int32 top, Int32 width, Int32 height, Rotation rotation = Rotation.Degree0, RenderOption options = RenderOption.Default)
		{
			CheckActive();
			// Rendering goes through the document with the form handle so that form fields are
			// drawn. BackColor fills the area behind the page.
			return pdf.DoRenderPage(FormHandle, null, page, left, top, width, height, rotation, options, BackColor);
		}

		/// <summary>
		/// Render current PDF page into existing bitmap object (GDI).
		/// </summary>
		/// <param name="bitmap">Target bitmap object.</param>
		/// <param name="left">X-pos of the rendering area.</param>
		/// <param name="top">Y-pos of the rendering area.</param>
		/// <param name="width">Horizontal size (in pixels) for displaying the page.</param>
		/// <param name="height">Vertical size (in pixels) for displaying the page.</param>
		/// <paramref name="rotation">How to rotate the page.</paramref>
		/// <paramref name="options">
		/// 0 for normal display, or combination of:
		/// <see cref="RenderOption.Annotation"/>,
		/// <see cref="RenderOption.Lcd"/>,
		/// <see cref="RenderOption.Printing"/>,
		/// <see cref="RenderOption.NoSmoothPath"/>,
		/// <see cref="RenderOption.NoSmoothImage"/>,
		/// <see cref="RenderOption.NoSmoothText"/>,
		/// <see cref="RenderOption.ReverseByteOrder"/>.
		/// </paramref>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public void RenderPage(Bitmap bitmap, Int32 left, Int32 top, Int32 width, Int32 height, Rotation rotation = Rotation.Degree0, RenderOption options = RenderOption.Default)
		{
			CheckActive();
			// A null bitmap renders nothing and raises no error.
			if (bitmap != null)
				pdf.DoRenderPage(FormHandle, bitmap, page, left, top, width, height, rotation, options, BackColor);
		}

		#endregion

		#region Text members

		/// <summary>
		/// Get the unicode text string of the page.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public String GetText(Int32 startIndex = 0, Int32 count = Int32.MaxValue)
		{
			LoadTextPage();
			return Pdf.GetText(textPage, startIndex, count);
		}

		private WebLink[] GetWebLinks()
		{
			// Detection runs once per text page. If it yields null, it runs again on every call.
			if (webLinks == null)
			{
				LoadTextPage();
				webLinks = Pdf.GetWebLinks(textPage);
			}
			return webLinks;
		}

		/// <summary>
		/// Count number of detected web links.
		/// </summary>
		[Browsable(false)]
		public Int32 WebLinkCount
		{
			get
			{
				WebLink[] webLinks = GetWebLinks();
				return webLinks != null ? webLinks.Length : 0;
			}
		}

		/// <summary>
		/// Get a web link instance from text.
		/// </summary>
		/// <param name="index">Zero-based index for getting the link.</param>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		public WebLink GetWebLink(Int32 index)
		{
			// The upper bound comes from the cached link list, so this index check does not
			// trigger detection again.
			Pdf.Check((index >= 0) && (index < WebLinkCount), "Incorrect index");
			return GetWebLinks()[index];
		}

		#endregion

		#region Link members

		private LinkAnnotation[] GetLinkAnnotations()
		{
			if (linkAnnotations == null)
			{
				CheckActive();
				// The annotations are read once per loaded page and kept until UnloadPage clears
				// them.
				linkAnnotations = Pdf.GetLinkAnnotations(Pdf.Document, page);
			}
			return linkAnnotations;
		}

		/// <summary>
		/// Count number of link annotation.
		/// </summary>
		[Browsable(false)]
		public Int32 LinkAnnotationCount
		{
			get
			{
				LinkAnnotation[] linkAnnotations = GetLinkAnnotations();
				return linkAnnotations != null ? linkAnnotations.Length : 0;
			}
		}

		/// <summary>
		/// Gets instance of link annotation.
		/// </summary>
		/// <param name="index">Index of instance.</param>
		/// <returns>The instance of <see cref="LinkAnnotation"/>.</returns>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		public LinkAnnotation GetLinkAnnotation(Int32 index)
		{
			Pdf.Check((index >= 0) && (index < LinkAnnotationCount), "Incorrect index");
			return GetLinkAnnotations()[index];
		}

		#endregion

		#region General object members

		/// <summary>
		/// Get or set rotation of current page.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rotation PageRotation
		{
			get
			{
				CheckActive();
				return (Rotation)PdfEdit.FPDFPage_GetRotation(page);
			}
			set
			{
				CheckActive();
				PdfEdit.FPDFPage_SetRotation(page, (Int32)value);
				// Reloading rebuilds the text page and caches for the rotated page and raises
				// PageChange.
				ReloadPage();
			}
		}

		/// <summary>
		/// Gets count of PDF objects in current page.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		[Browsable(false)]
		public Int32 ObjectCount
		{
			get
			{
				CheckActive();
				return PdfEdit.FPDFPage_CountObjects(page);
			}
		}

		/// <summary>
		/// Gets the handle of PDF object.
		/// </summary>
		/// <param name="index">Zero-based index of object.</param>
		/// <returns>Handle of PDF object.</returns>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public IntPtr GetObjectHandle(Int32 index)
		{
			CheckActive();
			// Reading ObjectCount makes a native call, so each indexed access pays for it.
			Pdf.Check((index >= 0) && (index < ObjectCount), "Incorrect index");
			return PdfEdit.FPDFPage_GetObject(page, index);
		}

		/// <summary>
		/// Gets type of PDF page object.
		/// </summary>
		/// <param name="index">Index of the object.</param>
		/// <returns>The type of the object.</returns>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public ObjectType GetObjectType(Int32 index)
		{
			return (ObjectType)PdfEdit.FPDFPageObj_GetType(GetObjectHandle(index));
		}

		/// <summary>
		/// Gets bitmap of PDF page.
		/// </summary>
		/// <param name="index">Index of the object.</param>
		/// <returns>The instance of bitmap object.</returns>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public Bitmap GetObjectBitmap(Int32 index)
		{
			// This bitmap handle is owned here. It is destroyed in finally whether ToBitmap
			// returns or throws.
			IntPtr handle = PdfEdit.FPDFImageObj_GetBitmap(GetObjectHandle(index));
			if (handle != IntPtr.Zero)
				try
				{
					return Pdf.ToBitmap(handle);
				}
				finally
				{
					PdfView.FPDFBitmap_Destroy(handle);
				}
			else return null;
		}

		/// <summary>
		/// Retrieve bounding box of a PDF page object.
		/// </summary>
		/// <param name="index">Index of the object.</param>
		/// <param name="left">Left coordinate value.</param>
		/// <param name="top">Top coordinate value.</param>
		/// <param name="right">Right coordinate value.</param>
		/// <param name="bottom">Bottom coordinate value.</param>
		public void GetObjectBounds(Int32 index, out Single left, out Single top, out Single right, out Single bottom)
		{
			// The object-bounds call returns left, bottom, right, top in that order.
			Pdf.Check(PdfEdit.FPDFPageObj_GetBounds(GetObjectHandle(index),
				out left, out bottom, out right, out top) != 0, "Cannot retrieve data");
		}

		/// <summary>
		/// Returns a value indicating whether the object is contained transparency effect.
		/// </summary>
		/// <param name="index">Index of the object.</param>
		/// <returns>The value <c>true</c> if the object is contained transparency; otherwise the value <c>false</c>.</returns>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public Boolean GetObjectTransparent(Int32 index)
		{
			return PdfEdit.FPDFPageObj_HasTransparency(GetObjectHandle(index)) != 0;
		}

		#endregion

		#region Image object members

		/// <summary>
		/// Gets count of images in current PDF page.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		[Browsable(false)]
		public Int32 ImageCount
		{
			get
			{
				Int32 result = 0;
				// The count is not cached. Every read walks all page objects and queries each
				// object's type.
				for (Int32 i = ObjectCount - 1; i >= 0; i--)
					if (GetObjectType(i) == ObjectType.Image)
						result++;
				return result;
			}
		}

		/// <summary>
		/// This maps the n-th image to its object index. For objects [text, image, path, image],
		/// image 1 maps to object 3. It returns -1 when the page holds no more than index images.
		/// </summary>
		private Int32 ImageIndexToObjectIndex(Int32 index)
		{
			Int32 count = ObjectCount;
			for (Int32 i = 0; i < count; i++)
				if (GetObjectType(i) == ObjectType.Image)
				{
					if (index > 0)
						index--;
					else return i;
				}
			return -1;
		}

		/// <summary>
		/// Gets image of current PDF page.
		/// </summary>
		/// <param name="index">Index of the image.</param>
		/// <returns>The instance of <see cref="PdfImage"/>.</returns>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public PdfImage GetImage(Int32 index)
		{
			Int32 objectIndex = ImageIndexToObjectIndex(index);
			// -1 here means the image index is past the last image on the page.
			Pdf.Check(objectIndex != -1, "Incorrect index");
			return Pdf.GetImage(GetObjectHandle(objectIndex));
		}

		#endregion

		#region Search members

		/// <summary>
		/// Find first text occurence in current page.
		/// </summary>
		/// <param name="text">Search string.</param>
		/// <param name="options">Bitmap of options for search, default to zero.</param>
		/// <param name="startIndex">Start character index to search in text page, default to zero.</param>
		/// <param name="directionUp">Search direction if <paramref name="startIndex"/> is specified.</param>
		/// <returns>Index of character found.</returns>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public Int32 FindFirst(String text, SearchOption options = SearchOption.NoExactMatch, Int32 startIndex = 0, Boolean directionUp = true)
		{
			ReloadFind(text, options, startIndex);
			// When directionUp is true, the first step is FindNext; otherwise it is FindPrevious.
			return directionUp ? FindNext() : FindPrevious();
		}

		/// <summary>
		/// Find next text occurence in curent page.
		/// </summary>
		/// <returns>Index of character found.</returns>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified;
		/// <see cref="FindFirst"/> not executed.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public Int32 FindNext()
		{
			CheckFindActive();
			// Each call moves the search position. -1 means no further match in that direction,
			// and the handle stays open.
			return PdfText.FPDFText_FindNext(find) != 0 ? PdfText.FPDFText_GetSchResultIndex(find) : -1;
		}

		/// <summary>
		/// Find previous text occurence in curent page.
		/// </summary>
		/// <returns>Index of character found.</returns>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified;
		/// <see cref="FindFirst"/> not executed.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public Int32 FindPrevious()
		{
			CheckFindActive();
			return PdfText.FPDFText_FindPrev(find) != 0 ? PdfText.FPDFText_GetSchResultIndex(find) : -1;
		}

		#endregion

		#region Editing members

		/// <summary>
		/// Get text in region of current PDF page.
		/// </summary>
		/// <param name="left">Left coordinate value.</param>
		/// <param name="top">Top coordinate value.</param>
		/// <param name="right">Right coordinate value.</param>
		/// <param name="bottom">Bottom coordinate value.</param>
		/// <returns>Text in region.</returns>
		public String GetTextInRectangle(Int32 left, Int32 top, Int32 right, Int32 bottom)
		{
			if (!DeviceToPage(left, top, out Double pageLeft, out Double pageTop))
				return String.Empty;
			if (!DeviceToPage(right, bottom, out Double pageRight, out Double pageBottom))
				return String.Empty;
			LoadTextPage();
			// The first call, with no buffer and zero length, only reports the number of UTF-16
			// units in the region.
			Int32 length = PdfText.FPDFText_GetBoundedText(textPage,
				pageLeft, pageTop, pageRight, pageBottom, IntPtr.Zero, 0);
			// An empty region, or a failed query, yields an empty string without allocating
			// anything.
			if (length <= 0)
				return String.Empty;
			// This allows two bytes per UTF-16 unit plus a terminator. For example, 10 units need
			// 22 bytes.
			IntPtr buffer = Marshal.AllocHGlobal(length * 2 + 2);
			try
			{
				PdfText.FPDFText_GetBoundedText(textPage, pageLeft, pageTop,
					pageRight, pageBottom, buffer, length);
				return Pdf.IntPtrToString(buffer, (UInt32)length);
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// Add bitmap to current PDF page and generate page content.
		/// </summary>
		/// <param name="bitmap">The add bitmap.</param>
		/// <param name="x">Position of new object (left).</param>
		/// <param name="y">Position of new object (bottom).</param>
		/// <param name="width">Size of new object.</param>
		/// <param name="height">Size of new object.</param>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		/// <exception cref="PdfEditException">Cannot update current object.</exception>
		public void AddBitmap(Bitmap bitmap, Int32 x, Int32 y, Int32 width, Int32 height)
		{
			CheckActive();
			Pdf.Check(DeviceToPage(x, y, out Double pageLeft, out Double pageTop),
				"Cannot convert to page coordinates");
			Pdf.Check(DeviceToPage(x + width, y - height, out Double pageRight, out Double pageBottom),
				"Cannot convert to page coordinates");
			// page is passed by reference so the call can replace the page handle.
			pdf.AddBitmap(Pdf.Document, ref page, bitmap, pageLeft, pageTop, pageRight - pageLeft, pageBottom - pageTop);
		}

		/// <summary>
		/// Count number of bitmaps in PDF page.
		/// </summary>
		[Browsable(false)]
		public Int32 BitmapCount => ImageCount;

		/// <summary>
		/// Get bitmap by specified index.
		/// </summary>
		/// <param name="index">Zero-based bitmap in PDF page.</param>
		/// <returns>The instance of <see cref="Bitmap"/> object.</returns>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> out of range.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		public Bitmap GetBitmap(Int32 index)
		{
			Int32 objectIndex = ImageIndexToObjectIndex(index);
			Pdf.Check(objectIndex != -1, "Incorrect index");
			return Pdf.GetBitmap(GetObjectHandle(objectIndex));
		}

		/// <summary>
		/// Generate content for current PDF page.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PageNumberNotFoundException">The value <see cref="PageNumber"/> out of range.</exception>
		/// <exception cref="InitPdfException">Cannot initialize PDF API.</exception>
		/// <exception cref="PdfFileOpenException">Cannot open PDF file.</exception>
		/// <exception cref="PdfEditException">Cannot update current object.</exception>
		public void UpdatePage()
		{
			CheckActive();
			// Objects added or changed on the page appear in its content only after this runs.
			Pdf.CheckPdf(PdfEdit.FPDFPage_GenerateContent(page) != 0,
				"Cannot create page content");
		}

		#endregion

		#region Annotations members

		/// <summary>
		/// Count number of PDF annotation.
		/// </summary>
		[Browsable(false)]
		public Int32 AnnotationCount
		{
			get
			{
				CheckActive();
				return PdfAnnot.FPDFPage_GetAnnotCount(page);
			}
		}

		/// <summary>
		/// Gets instance of PDF annotation.
		/// </summary>
		/// <param name="index">Index of instance.</param>
		/// <returns>The instance of <see cref="PdfAnnotation"/>.</returns>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		public PdfAnnotation GetAnnotation(Int32 index)
		{
			CheckActive();
			return Pdf.GetAnnotation(page, index);
		}

		/// <summary>
		/// Sets value of PDF annotation.
		/// </summary>
		/// <param name="index">Index of instance.</param>
		/// <param name="value">Annotation object for update.</param>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		public void SetAnnotation(Int32 index, PdfAnnotation value)
		{
			CheckActive();
			Pdf.SetAnnotation(page, index, value);
		}

		/// <summary>
		/// Creates new PDF annotation.
		/// </summary>
		/// <param name="annotation">New annotation object.</param>
		/// <exception cref="ArgumentNullException"><paramref name="annotation"/> is null.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		public void CreateAnnotation(PdfAnnotation annotation)
		{
			CheckActive();
			Pdf.CreateAnnotation(page, annotation);
		}

		/// <summary>
		/// Deletes PDF annotation.
		/// </summary>
		/// <param name="index">Index of instance.</param>
		/// <exception cref="ArgumentException">Value of <paramref name="index"/> is wrong.</exception>
		/// <exception cref="InvalidOperationException"><see cref="Pdf"/> property is not specified.</exception>
		/// <exception cref="PdfEditException">Cannot delete annotation object with specified index.</exception>
		public void DeleteAnnotation(Int32 index)
		{
			CheckActive();
			Pdf.DeleteAnnotation(page, index);
		}

		#endregion

		#region Non-browsable Members
		/// <summary>
		/// Not supported propertry.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override Image BackgroundImage
		{
			// The page image covers the whole client area, so a background image is never returned
			// and assignments are ignored.
			get { return null; }
			set { }
		}

		/// <summary>
		/// Not supported propertry.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override ImageLayout BackgroundImageLayout { get; set; }

		/// <summary>
		/// Not supported property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override Color ForeColor { get; set; }

		/// <summary>
		/// Not supported property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new ImeMode ImeMode { get; set; }

		/// <summary>
		/// Not supported property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new Padding Padding { get; set; }

		/// <summary>
		/// Not supported property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override String Text { get; set; } = String.Empty;

		/// <summary>
		/// Not supported event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler BackgroundImageChanged;

		/// <summary>
		/// Not supported event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler BackgroundImageLayoutChanged;

		/// <summary>
		/// Not supported event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler ImeModeChanged;

		/// <summary>
		/// Not supported event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler FontChanged;

		/// <summary>
		/// Not supported event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler ForeColorChanged;

		/// <summary>
		/// Not supported event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler PaddingChanged;

		/// <summary>
		/// Not supported event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler RightToLeftChanged;

		/// <summary>
		/// Not supported event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler TextChanged;
		#endregion

		#region Default values

		/// <summary>Gets the default Back color of the control.</summary>
		public new static Color DefaultBackColor => Color.White;

		#endregion

		#region Shift State

		/// <summary>
		/// This translates WinForms modifier keys and mouse buttons into the flag bits expected by
		/// the form-fill calls.
		/// </summary>
		private Int32 EncodeShiftState(Keys keys, MouseButtons buttons)
		{
			Int32 result = 0;
			if ((keys & Keys.Shift) != 0)
				result |= FWL_EVENTFLAG_ShiftKey;
			if ((keys & Keys.Alt) != 0)
				result |= FWL_EVENTFLAG_AltKey;
			if ((keys & Keys.Control) != 0)
				result |= FWL_EVENTFLAG_ControlKey;
			if ((buttons & MouseButtons.Left) != 0)
				result |= FWL_EVENTFLAG_LeftButtonDown;
			if ((buttons & MouseButtons.Right) != 0)
				result |= FWL_EVENTFLAG_RightButtonDown;
			if ((buttons & MouseButtons.Middle) != 0)
				result |= FWL_EVENTFLAG_MiddleButtonDown;
			return result;
		}
	
		#endregion

		#region Mouse Events

		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button is forwarded. Focus is taken after the press so that keystrokes
			// reach the field that was clicked.
			if ((e.Button == MouseButtons.Left) && (FormHandle != IntPtr.Zero) && Active
				&& DeviceToPage(e.X, e.Y, out Double pageX, out Double pageY))
			{
				PdfFormFill.FORM_OnLButtonDown(FormHandle, Page, EncodeShiftState(Control.ModifierKeys, e.Button), pageX, pageY);
				Focus();
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Raises the MouseUp event.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if ((e.Button == MouseButtons.Left) && (FormHandle != IntPtr.Zero) && Active
				&& DeviceToPage(e.X, e.Y, out Double pageX, out Double pageY))
			{
				PdfFormFill.FORM_OnLButtonUp(FormHandle, Page, EncodeShiftState(Control.ModifierKeys, e.Button), pageX, pageY);
			}
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Raises the MouseMove event.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Moves are forwarded with any buttons held, so drags inside a field keep the buttons
			// in their flags.
			if ((FormHandle != IntPtr.Zero) && Active && DeviceToPage(e.X, e.Y, out Double pageX, out Double pageY))
			{
				PdfFormFill.FORM_OnMouseMove(FormHandle, Page, EncodeShiftState(Control.ModifierKeys, e.Button), pageX, pageY);
			}
			base.OnMouseMove(e);
		}

		#endregion

		#region Keyboard event

		/// <summary>
		/// Raises the KeyDown event.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (FormHandle != IntPtr.Zero)
			{
				Keys keys = e.Modifiers;
				if ((e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Right)
					|| (e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down)
					|| (e.KeyCode == Keys.Home) || (e.KeyCode == Keys.End)
					|| (e.KeyCode == Keys.Delete))
					keys |= Keys.Alt;
				PdfFormFill.FORM_OnKeyDown(FormHandle, Page, (Int32)e.KeyCode, EncodeShiftState(keys, MouseButtons.None));
			}
			base.OnKeyDown(e);
		}

		/// <summary>Raises the KeyUp event.</summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (FormHandle != IntPtr.Zero)
			{
				Keys keys = e.Modifiers;
				if ((e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Right)
					|| (e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down)
					|| (e.KeyCode == Keys.Home) || (e.KeyCode == Keys.End)
					|| (e.KeyCode == Keys.Delete))
					keys |= Keys.Alt;
				PdfFormFill.FORM_OnKeyUp(FormHandle, Page, (Int32)e.KeyCode, EncodeShiftState(keys, MouseButtons.None));
			}
			base.OnKeyUp(e);
		}

		/// <summary>Raises the KeyPress event.</summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (FormHandle != IntPtr.Zero)
			{
				// The character goes as one UTF-16 unit with no modifier flags.
				PdfFormFill.FORM_OnChar(FormHandle, Page, (UInt16)e.KeyChar, 0);
			}
			base.OnKeyPress(e);
		}

		/// <summary>
		/// Determines whether the specified key is a regular input key or a key that requires preprocessing.
		/// </summary>
		protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (FormHandle != IntPtr.Zero)
			{
				// Shift and Control are masked off, so Shift+Tab or Ctrl+Left are taken here too.
				// Combinations with Alt fall through to normal processing.
				Keys keys = (keyData & ~Keys.Shift) & ~Keys.Control;
				if ((keys == Keys.Left) || (keys == Keys.Right)
					|| (keys == Keys.Up) || (keys == Keys.Down)
					|| (keys == Keys.Home) || (keys == Keys.End)
					|| (keys == Keys.Tab) || (keys == Keys.Delete))
				{
					PdfFormFill.FORM_OnKeyDown(FormHandle, Page, (Int32)(keyData & Keys.KeyCode), EncodeShiftState(Control.ModifierKeys, MouseButtons.None));
					PdfFormFill.FORM_OnKeyUp(FormHandle, Page, (Int32)(keyData & Keys.KeyCode), EncodeShiftState(Control.ModifierKeys, MouseButtons.None));
					// Returning true consumes the key, so Tab and the arrow keys act inside the
					// form instead of moving WinForms focus.
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
		#endregion

		#region WndProc

		/// <summary>
		/// Override the <b>WndProc</b> method to trap for certain Windows messages.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// This only applies while form editing is live, so that the focused field is released
			// when the window loses focus. The message is always passed on to the base handler.
			if (IsFormFillEdit)
				switch (m.Msg)
				{
					case WM_KILLFOCUS:
						if (FormHandle != IntPtr.Zero)
							PdfFormFill.FORM_ForceToKillFocus(FormHandle);
						break;
				}
			base.WndProc(ref m);
		}

		#endregion

		#region Form field members

		/// <summary>
		/// Get count of PDF form fields.
		/// </summary>
		public Int32 FormFieldCount => AnnotationCount;

		/// <summary>
		/// Get value of PDF form field.
		/// </summary>
		/// <param name="index">Zero-based index of the Form Field annotation.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> value is less than 0 or greater than <see cref="FormFieldCount"/> maximum value.</exception>
		public String GetFormField(Int32 index)
		{
			// The index is checked against the annotation count, which needs an open page.
			Pdf.Check(index >= 0 && index < FormFieldCount, "Incorrect index");
			return Pdf.GetFormField(Page, index);
		}

		/// <summary>
		/// Set value of PDF form field.
		/// </summary>
		/// <param name="index">Zero-based index of the Form Field annotation.</param>
		/// <param name="value">New value of form field.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> value is less than 0 or greater than <see cref="FormFieldCount"/> maximum value.</exception>
		public void SetFormField(Int32 index, String value)
		{
			Pdf.Check(index >= 0 && index < FormFieldCount, "Incorrect index");
			Pdf.SetFormField(Page, index, value);
		}

		/// <summary>
		/// Get the field flag of an annotation.
		/// </summary>
		/// <param name="index">Zero-based index of the Form Field annotation.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> value is less than 0 or greater than <see cref="FormFieldCount"/> maximum value.</exception>
		/// <returns>Combination of FPDF_FORMFLAG_* flags.</returns>
		public PdfFormFieldFlag GetFormFieldFlags(Int32 index)
		{
			Pdf.Check(index >= 0 && index < FormFieldCount, "Incorrect index");
			return Pdf.GetFormFieldFlags(FormHandle, Page, index);
		}

		#endregion
	}
}
