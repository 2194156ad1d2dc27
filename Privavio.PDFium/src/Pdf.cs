/*
 * Wraps a PDFium document as a Windows Forms component. It loads a document from a file or a
 * memory block, or creates an empty one, and keeps one current page, with text page and search
 * handles opened on first use. On top of the native calls it offers rendering, text extraction,
 * links, bookmarks, annotations, form fields, page editing and saving. The Active property drives
 * loading and unloading, and most members first check that a document or page is open. Native
 * callbacks for form fill, unsupported features and saving receive a pointer to a struct this
 * class allocated, and the static references map turns that pointer back into the owning instance.
 * Registered viewers are kept in a list, so page changes, form repaints and shutdown reach them.
 */
namespace Privavio.PDFium
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using DesignEditor = System.Drawing.Design.UITypeEditor;

	[ToolboxBitmap(typeof(Pdf), "Pdf.png")]
	public class Pdf : Component, ISupportInitialize
	{
		/// <summary>
		/// Viewers registered through AddViewer; page changes, form repaints, EndInit,
		/// UnloadDocument and Dispose all walk this list.
		/// </summary>
		private readonly List<PdfViewer> viewers;

		public Pdf()
		{
			formFill = false;
			viewers = new List<PdfViewer>();
		}

		public Pdf(IContainer container)
			: this()
		{
			// Adding the component to the designer-supplied container lets the container dispose
			// it together with the form.
			container.Add(this);
		}

		/// <summary>
		/// Closes the document first through the Active setter. On explicit disposal it then
		/// detaches each viewer. In every case it removes from the static map, and frees, each
		/// native callback struct still registered for this instance.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Active = false;

			if (disposing)
			{
				// Walking from the end keeps the remaining indices valid if the call removes the
				// viewer from this list.
				for (int i = viewers.Count - 1; i >= 0; i--)
				{
					viewers[i].RemovePdf(this);
				}
			}

			// Keys are collected first because a Dictionary cannot be changed while it is being
			// enumerated.
			List<IntPtr> removeList = new List<IntPtr>();

			foreach (var entry in references)
			{
				if (object.ReferenceEquals(entry.Value, this))
				{
					removeList.Add(entry.Key);
				}
			}

			foreach (var key in removeList)
			{
				// FreeGlobal takes its pointer by ref, and a foreach variable cannot be passed by
				// ref, so a local copy is used.
				var localKey = key;
				references.Remove(localKey);
				FreeGlobal(ref localKey);
			}
			base.Dispose(disposing);
		}

		internal void AddViewer(PdfViewer pdfViewer)
		{
			viewers.Add(pdfViewer);
		}

		internal void RemoveViewer(PdfViewer pdfViewer)
		{
			viewers.Remove(pdfViewer);
		}

		/// <summary>
		/// Process-wide flag, so the native library is initialized once for all instances and torn
		/// down only by an explicit UnloadLibrary.
		/// </summary>
		private static bool libraryLoaded = false;

		/// <summary>
		/// Called by every load and create path; repeated calls do nothing while the flag is set.
		/// </summary>
		public static void LoadLibrary()
		{
			if (!libraryLoaded)
			{
				PdfView.FPDF_InitLibrary();
				libraryLoaded = true;
			}
		}

		public static void UnloadLibrary()
		{
			if (libraryLoaded)
			{
				PdfView.FPDF_DestroyLibrary();
				libraryLoaded = false;
			}
		}

		/// <summary>
		/// Throws PDFiumException with the given message when the condition is false; used for
		/// argument and state checks that do not involve a native error code.
		/// </summary>
		internal static void Check(bool condition, string message)
		{
			if (!condition)
			{
				throw new PDFiumException(message);
			}
		}

		/// <summary>
		/// Maps the library's last error code to a readable message. Success maps to an empty
		/// string so CheckPdf can tell whether the library reported anything. Unrecognized codes
		/// fall back to the same text as the unknown code.
		/// </summary>
		private static string LastPdfError()
		{
			switch (PdfView.FPDF_GetLastError())
			{
				case PdfView.FPDF_ERR_SUCCESS:
					return string.Empty;
				case PdfView.FPDF_ERR_UNKNOWN:
					return "Unknown error";
				case PdfView.FPDF_ERR_FILE:
					return "File not found or could not be opened";
				case PdfView.FPDF_ERR_FORMAT:
					return "File not in PDF format or corrupted";
				case PdfView.FPDF_ERR_PASSWORD:
					return "Password required or incorrect password";
				case PdfView.FPDF_ERR_SECURITY:
					return "Unsupported security scheme";
				case PdfView.FPDF_ERR_PAGE:
					return "Page not found or content error";
					
				default:
					return "Unknown error";
			}
		}

		/// <summary>
		/// On failure, prefers the library's own error text over the caller's message. For example,
		/// a load that fails with the password code throws "Password required or incorrect
		/// password" instead of "Cannot load PDF document". Nothing happens when value is true.
		/// </summary>
		internal static void CheckPdf(bool value, string errorMessage)
		{
			if (!value)
			{
				if (!string.IsNullOrEmpty(LastPdfError()))
				{
					Check(value, LastPdfError());
				}
				else
				{
					Check(value, errorMessage);
				}
			}
		}

		/// <summary>
		/// Builds the array of detected web links on a text page, each with its URL and the
		/// rectangles it covers. Returns null rather than an empty array when the link page cannot
		/// be loaded or holds no links; WebLinkCount treats null as zero.
		/// </summary>
		internal static WebLink[] GetWebLinks(IntPtr textPage)
		{
			WebLink[] result = null;

			var linkPage = PdfText.FPDFLink_LoadWebLinks(textPage);
			if (linkPage != IntPtr.Zero)
			{
				try
				{
					var count = PdfText.FPDFLink_CountWebLinks(linkPage);
					if (count > 0)
					{
						result = new WebLink[count];
						for (var i = 0; i < result.Length; i++)
						{
							// The first call passes no buffer and only learns the URL length in
							// characters, terminator included. Two bytes are allocated per
							// character because the text is UTF-16.
							var length = PdfText.FPDFLink_GetURL(linkPage, i, IntPtr.Zero, 0);
							var urlPtr = Marshal.AllocHGlobal(2 * length);
							try
							{
								PdfText.FPDFLink_GetURL(linkPage, i, urlPtr, length);
								// The last of the length characters is the terminator, so length -
								// 1 are copied; a URL of 10 visible characters reports 11.
								result[i].Url = IntPtrToString(urlPtr, (uint)(length - 1));
							}
							finally
							{
								Marshal.FreeHGlobal(urlPtr);
							}
							// A link without rectangles keeps a null Rectangles field.
							var rectCount = PdfText.FPDFLink_CountRects(linkPage, i);
							if (rectCount > 0)
							{
								var rectangles = new PdfRectangle[rectCount];
								for (var j = 0; j < rectangles.Length; j++)
								{
									PdfText.FPDFLink_GetRect(linkPage, i, j,
										out rectangles[j].Left, out rectangles[j].Top,
										out rectangles[j].Right, out rectangles[j].Bottom);
								}
								result[i].Rectangles = rectangles;
							}

						}
					}
				}
				finally
				{
					// Closing the link page in finally means an exception while filling the array
					// does not leave it open.
					PdfText.FPDFLink_CloseWebLinks(linkPage);
				}
			}

			return result;
		}

		/// <summary>
		/// Collects a page's link annotations in two passes over the same enumeration: the first
		/// only counts, the second fills an array of that size. Page numbers are stored one-based
		/// by adding one to the zero-based index the library returns. Returns null when the page
		/// has no links.
		/// </summary>
		internal static LinkAnnotation[] GetLinkAnnotations(IntPtr document, IntPtr page)
		{
			int count = 0;
			int startPos = 0;
			IntPtr annotation;
			while (PdfDoc.FPDFLink_Enumerate(page, ref startPos, out annotation) != 0)
			{
				count++;
			}

			if (count == 0)
			{
				return null;
			}

			var results = new LinkAnnotation[count];

			// The enumeration position is reset so the second pass starts again at the first link.
			// If that pass yields fewer links than the first, the remaining entries keep their
			// default values.
			startPos = 0;
			for (var i = 0; i < results.Length; i++)
			{
				if (PdfDoc.FPDFLink_Enumerate(page, ref startPos, out annotation) != 0)
				{
					results[i].Handle = annotation;

					PdfView.FS_RECTF rectangle;
					if (PdfDoc.FPDFLink_GetAnnotRect(annotation, out rectangle) != 0)
					{
						results[i].Rectangle.Left = rectangle.left;
						results[i].Rectangle.Top = rectangle.top;
						results[i].Rectangle.Right = rectangle.right;
						results[i].Rectangle.Bottom = rectangle.bottom;
					}

					var dest = PdfDoc.FPDFLink_GetDest(document, annotation);
					if (dest != IntPtr.Zero)
					{
						// A destination taken straight from the link goes into PageNumber; one
						// reached through the link's action goes into ActionPageNumber.
						results[i].PageNumber = PdfDoc.FPDFDest_GetDestPageIndex(document, dest) + 1;
					}

					var action = PdfDoc.FPDFLink_GetAction(annotation);
					if (action != IntPtr.Zero)
					{
						results[i].Action = (Action)PdfDoc.FPDFAction_GetType(action);

						dest = PdfDoc.FPDFAction_GetDest(document, action);
						if (dest != IntPtr.Zero)
						{
							results[i].ActionPageNumber = PdfDoc.FPDFDest_GetDestPageIndex(document, dest) + 1;
						}

						switch (results[i].Action)
						{
							case Action.Uri:
								{
									var length = (int)PdfDoc.FPDFAction_GetURIPath(document, action, IntPtr.Zero, 0);
									if (length >= 1)
									{
										var buffer = Marshal.AllocHGlobal(length);
										try
										{
											PdfDoc.FPDFAction_GetURIPath(document, action, buffer, (uint)length);
											results[i].ActionPath = System.Text.Encoding.ASCII.GetString(IntPtrToBytes(buffer, (uint)length - 1));
										}
										finally
										{
											Marshal.FreeHGlobal(buffer);
										}
									}
								}
								break;

							// Remote go-to and launch actions both carry a file path, read with
							// the same size-then-fill pattern as the URI.
							case Action.GotoRemote:
							case Action.Launch:
								{
									var length = (int)PdfDoc.FPDFAction_GetFilePath(action, IntPtr.Zero, 0);
									if (length >= 1)
									{
										var buffer = Marshal.AllocHGlobal(length);
										try
										{
											PdfDoc.FPDFAction_GetFilePath(action, buffer, (uint)length);
											results[i].ActionPath = System.Text.Encoding.ASCII.GetString(IntPtrToBytes(buffer, (uint)length - 1));
										}
										finally
										{
											Marshal.FreeHGlobal(buffer);
										}
									}
								}
								break;
						}
					}
					// Each quad point set describes one quadrilateral of the link area; a set the
					// library fails to return stays at zero coordinates.
					var pointsCount = PdfDoc.FPDFLink_CountQuadPoints(annotation);
					if (pointsCount > 0)
					{
						var quadrilateralPoints = new QuadrilateralPoint[pointsCount];
						for (var j = 0; j < quadrilateralPoints.Length; j++)
						{
							PdfDoc.FS_QUADPOINTSF quadPointsF;

							if (PdfDoc.FPDFLink_GetQuadPoints(annotation, j, out quadPointsF) != 0)
							{
								quadrilateralPoints[j].Point1.X = quadPointsF.x1;
								quadrilateralPoints[j].Point1.Y = quadPointsF.y1;
								quadrilateralPoints[j].Point2.X = quadPointsF.x2;
								quadrilateralPoints[j].Point2.Y = quadPointsF.y2;
								quadrilateralPoints[j].Point3.X = quadPointsF.x3;
								quadrilateralPoints[j].Point3.Y = quadPointsF.y3;
								quadrilateralPoints[j].Point4.X = quadPointsF.x4;
								quadrilateralPoints[j].Point4.Y = quadPointsF.y4;
							}
						}
						results[i].Points = quadrilateralPoints;
					}
				}
			}
			return results;
		}


		/// <summary>
		/// Returns up to count characters starting at startIndex. Count is clamped to the
		/// characters left on the page, so the default int.MaxValue reads to the end. On a
		/// 50-character page, startIndex 45 with count 10 reads only 5. An empty string comes back
		/// when nothing is left.
		/// </summary>
		internal static string GetText(IntPtr textPage, int startIndex, int count)
		{
			var charCount = PdfText.FPDFText_CountChars(textPage);

			if (count > charCount - startIndex)
			{
				count = charCount - startIndex;
			}

			if (count > 0)
			{
				// Two bytes per UTF-16 character, plus two for the terminator the library writes.
				var buffer = Marshal.AllocHGlobal(2 * count + 2);
				try
				{
					var charactersWritten = PdfText.FPDFText_GetText(textPage, startIndex, count, buffer);
					// The count the library returns includes the terminator, which the - 1 leaves
					// out.
					return IntPtrToString(buffer, (uint)charactersWritten - 1);
				}
				finally
				{
					Marshal.FreeHGlobal(buffer);
				}
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Produces the 0xAARRGGBB value the native calls expect. A system color goes through
		/// ToArgb, which resolves it to its current value. Any other color is packed from its A, R,
		/// G and B components by FPDF_ARGB.
		/// </summary>
		private static uint ColorToARGB(Color color)
		{
			if (color.IsSystemColor)
			{
				return (uint)color.ToArgb();
			}
			else
			{
				return PdfEdit.FPDF_ARGB(color.A, color.R, color.G, color.B);
			}
		}

		/// <summary>
		/// Copies a native bitmap into a new GDI+ bitmap of matching depth. Gray becomes 8-bit
		/// indexed with a gray palette, BGR becomes 24-bit, and any other known format becomes
		/// 32-bit ARGB. Returns null for an unknown format. The caller keeps ownership of the
		/// native bitmap.
		/// </summary>
		internal static Bitmap ToBitmap(IntPtr bitmap)
		{
			var format = PdfView.FPDFBitmap_GetFormat(bitmap);
			var width = PdfView.FPDFBitmap_GetWidth(bitmap);
			var height = PdfView.FPDFBitmap_GetHeight(bitmap);
			var stride = PdfView.FPDFBitmap_GetStride(bitmap);
			var buffer = PdfView.FPDFBitmap_GetBuffer(bitmap);

			System.Drawing.Imaging.PixelFormat pixelFormat;
			int componentCount;

			switch (format)
			{
				case PdfView.FPDFBitmap_Unknown:
					return null;

				case PdfView.FPDFBitmap_Gray:
					pixelFormat = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
					componentCount = 1;
					break;

				case PdfView.FPDFBitmap_BGR:
					pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
					componentCount = 3;
					break;

				default:
					pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
					componentCount = 4;
					break;
			}

			var result = new Bitmap(width, height, pixelFormat);
			if (format == PdfView.FPDFBitmap_Gray)
			{
				// A gray bitmap's pixels are gray values.
				var palette = result.Palette;
				// Entry i maps pixel value i to the color (i, i, i), so 0 is black and 255 is
				// white.
				for (var i = 0; i < 256; i++)
					palette.Entries[i] = Color.FromArgb(i, i, i);
				result.Palette = palette;
			}
			var bitmapData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, pixelFormat);
			try
			{
				var newBuffer = bitmapData.Scan0;
				// Rows are copied one at a time because the native stride and the GDI+ stride can
				// differ. Only componentCount * width bytes of each row carry pixels; a 100-pixel
				// row at 32 bits is 400 bytes.
				for (var i = 0; i < height; i++)
				{
					Kernel32.CopyMemory(newBuffer, buffer, (uint)(componentCount * width));
					newBuffer = new IntPtr(newBuffer.ToInt64() + bitmapData.Stride);
					buffer = new IntPtr(buffer.ToInt64() + stride);
				}
			}
			finally
			{
				result.UnlockBits(bitmapData);
			}
			return result;
		}

		/// <summary>
		/// Renders a page region into a new native bitmap filled with the background color, and
		/// draws form fields over it when a form handle is given. The pixels are then copied into
		/// resultBitmap, or into a new 32-bit ARGB bitmap when that is null. The native bitmap gets
		/// an alpha channel only when the page has transparency, and it is destroyed in finally.
		/// </summary>
		internal Bitmap DoRenderPage(IntPtr formHandle, Bitmap resultBitmap, IntPtr page, int left, int top, int width, int height, Rotation rotation, RenderOption options, Color color)
		{
			var hasAlpha = PdfEdit.FPDFPage_HasTransparency(page) != 0;
			var bitmap = PdfView.FPDFBitmap_Create(width, height, hasAlpha ? 1 : 0);

			// Checked before filling, so a failed allocation reports the library's error rather
			// than passing a zero handle on.
			CheckPdf(bitmap != IntPtr.Zero, "Cannot create bitmap");
			var c = ColorToARGB(color);
			PdfView.FPDFBitmap_FillRect(bitmap, 0, 0, width, height, c);

			try
			{
				PdfView.FPDF_RenderPageBitmap(bitmap, page, left, top, width, height, (int)rotation, (int)options);
				if (formHandle != IntPtr.Zero)
				{
					// For printing, field highlights are removed before the fields are drawn, and
					// the usual highlight color and alpha are restored afterwards, so printed
					// output carries no highlight.
					if ((options & RenderOption.Printing) != 0)
					{
						PdfFormFill.FPDF_RemoveFormFieldHighlight(formHandle);
					}

					PdfFormFill.FPDF_FFLDraw(formHandle, bitmap, page, left, top, width, height, (int)rotation, (int)options);

					if ((options & RenderOption.Printing) != 0)
					{
						PdfFormFill.FPDF_SetFormFieldHighlightColor(FormHandle, PdfFormFill.FPDF_FORMFIELD_UNKNOWN, 0xffe4dd);
						PdfFormFill.FPDF_SetFormFieldHighlightAlpha(FormHandle, 100);
					}
				}

				var buffer = PdfView.FPDFBitmap_GetBuffer(bitmap);
				var result = resultBitmap == null ? new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb) : resultBitmap;
				var bitmapData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				try
				{
					var sourceStride = PdfView.FPDFBitmap_GetStride(bitmap);
					// Only the overlap of the rendered size and the target bitmap is copied. A
					// target smaller than width by height is cropped; a larger one keeps its
					// pixels outside that area. Four bytes per pixel matches the 32-bit lock.
					var rowCount = Math.Min(height, result.Height);
					var rowLength = (uint)(4 * Math.Min(width, result.Width));
					var source = buffer;
					var target = bitmapData.Scan0;
					for (var i = 0; i < rowCount; i++)
					{
						Kernel32.CopyMemory(target, source, rowLength);
						target = new IntPtr(target.ToInt64() + bitmapData.Stride);
						source = new IntPtr(source.ToInt64() + sourceStride);
					}
				}
				finally
				{
					result.UnlockBits(bitmapData);
				}
				return result;
			}
			finally
			{
				PdfView.FPDFBitmap_Destroy(bitmap);
			}
		}

		/// <summary>
		/// Places a GDI+ bitmap on the page as an image object scaled to width by height at (x, y),
		/// then regenerates the page content. The bitmap stays locked as 32-bit ARGB throughout,
		/// because the native bitmap is created over its locked Scan0. It is unlocked only after
		/// that native bitmap has been destroyed.
		/// </summary>
		internal void AddBitmap(IntPtr document, ref IntPtr page, Bitmap bitmap, double x, double y, double width, double height)
		{
			var bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			try
			{
				var image = PdfEdit.FPDFPageObj_NewImageObj(document);
				CheckPdf(image != IntPtr.Zero, "Cannot create image object");
				var pdfBitmap = PdfView.FPDFBitmap_CreateEx(bitmapData.Width, bitmapData.Height, PdfView.FPDFBitmap_BGRx, bitmapData.Scan0, bitmapData.Stride);
				CheckPdf(pdfBitmap != IntPtr.Zero, "Cannot create bitmap");
				try
				{
					CheckPdf(PdfEdit.FPDFImageObj_SetBitmap(ref page, 1, image, pdfBitmap) != 0, "Cannot assign bitmap");
					// The matrix (width, 0, 0, height, x, y) scales the image's unit square to
					// width by height and moves its corner to (x, y). A 200 by 100 image placed at
					// (50, 50) spans 50 to 250 horizontally and 50 to 150 vertically.
					CheckPdf(PdfEdit.FPDFImageObj_SetMatrix(image, width, 0, 0, height, x, y) != 0, "Cannot set matrix");
					PdfEdit.FPDFPage_InsertObject(page, image);
					CheckPdf(PdfEdit.FPDFPage_GenerateContent(page) != 0, "Cannot create page content");
				}
				finally
				{
					PdfView.FPDFBitmap_Destroy(pdfBitmap);
				}
			}
			finally
			{
				bitmap.UnlockBits(bitmapData);
			}
		}

		/// <summary>
		/// Reads an image object's raw data in two calls. The first fills height, width and the
		/// byte length; the second fills a buffer of that length. The buffer is copied into a
		/// managed array before it is freed.
		/// </summary>
		internal static PdfImage GetImage(IntPtr objectHandle)
		{
			PdfImage result = new PdfImage();

			uint dataLength = 0;
			Check(PdfEdit.FPDFPageObj_GetImage(objectHandle, ref result.Height, ref result.Width, ref dataLength, IntPtr.Zero) != 0, "Cannot retrieve image data");
			var buffer = AllocGlobal((int)dataLength);
			try
			{
				Check(PdfEdit.FPDFPageObj_GetImage(objectHandle, ref result.Height, ref result.Width, ref dataLength, buffer) != 0, "Cannot retrieve image data");
				result.Data = IntPtrToBytes(buffer, dataLength);
			}
			finally
			{
				FreeGlobal(ref buffer);
			}

			return result;
		}

		/// <summary>
		/// Reads an image object's decoded pixels with the same size-then-fill pattern. The buffer
		/// length is height times stride; for example, 100 rows of 400 bytes give 40000. Only
		/// 24-bit and 32-bit formats are accepted.
		/// </summary>
		internal static Bitmap GetBitmap(IntPtr objectHandle)
		{
			int height;
			int width;
			int stride;
			int format;

			Check(PdfEdit.FPDFPageObj_GetDIB(objectHandle, out height, out width, out format, out stride, IntPtr.Zero) != 0, "Cannot retrieve image data");
			var length = height * stride;
			var buffer = AllocGlobal(length);
			try
			{
				Check(PdfEdit.FPDFPageObj_GetDIB(objectHandle, out height, out width, out format, out stride, buffer) != 0, "Cannot retrieve image data");
				Check(format == 24 || format == 32, "Unsupported bitmap format");
				var pixelFormat = format == 24 ? System.Drawing.Imaging.PixelFormat.Format24bppRgb : System.Drawing.Imaging.PixelFormat.Format32bppArgb;
				// A GDI+ bitmap built over an external buffer does not own that buffer, so an
				// independent copy is returned before the buffer is freed in finally.
				using (var bitmap = new Bitmap(width, height, stride, pixelFormat, buffer))
					return new Bitmap(bitmap);
			}
			finally
			{
				FreeGlobal(ref buffer);
			}
		}

		/// <summary>
		/// While initialization is in progress, setting Active only records the value; EndInit
		/// applies it.
		/// </summary>
		public void BeginInit()
		{
			initialize = true;
		}

		/// <summary>
		/// Applies the recorded Active value to this component first and then to each viewer, so
		/// the document is opened before any viewer is activated.
		/// </summary>
		public void EndInit()
		{
			initialize = false;
			Active = active;

			for (var i = 0; i < viewers.Count; i++)
			{
				var viewer = viewers[i];
				viewer.Active = viewer.active;
			}
		}

		internal bool Initialize
		{
			get { return initialize; }
		}

		/// <summary>
		/// Native handles are exposed for calls this class does not wrap; each is zero when the
		/// matching object is not open.
		/// </summary>
		[Browsable(false)]
		public IntPtr Document
		{
			get { return document; }
		}

		[Browsable(false)]
		public IntPtr Page
		{
			get { return page; }
		}

		[Browsable(false)]
		public IntPtr TextPage
		{
			get { return textPage; }
		}

		[Browsable(false)]
		public IntPtr Find
		{
			get { return find; }
		}

		internal Timer Timer
		{
			get { return timer; }
		}

		[Browsable(false)]
		public IntPtr FormHandle
		{
			get { return formHandle; }
		}

		/// <summary>
		/// Throws unless Active is true. At run time that means a document handle exists; in the
		/// designer it means the stored flag is set.
		/// </summary>
		internal void CheckActive()
		{
			Check(Active, "Cannot perform this operation on an inactive component");
		}

		/// <summary>
		/// Used by setters that only make sense before loading. In the designer the check is
		/// skipped, so design-time edits of FileName, FormFill and Password always go through.
		/// </summary>
		private void CheckInactive()
		{
			if (!DesignMode)
			{
				Check(!Active, "Cannot perform this operation on an active component");
			}
		}

		private void CheckPageActive()
		{
			CheckActive();
			Check(page != IntPtr.Zero, "Cannot perform this operation on an inactive page");
		}

		/// <summary>
		/// A search handle exists only between FindFirst and the next unload of the text page or
		/// page.
		/// </summary>
		private void CheckFindActive()
		{
			CheckActive();
			Check(find != IntPtr.Zero, "Uninitialized search");
		}

		[Browsable(true)]
		[Editor(typeof(PdfFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Data")]
		[Description("Name of the PDF file.")]
		public string FileName
		{
			get { return fileName; }
			set
			{
				// The new name takes effect on the next load; setting it while a document is open
				// at run time throws.
				CheckInactive();
				fileName = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[Category("Data")]
		[Description("Enables PDF form fill functionality.")]
		public bool FormFill
		{
			get { return formFill; }
			set
			{
				CheckInactive();
				formFill = value;
			}
		}

		[Category("Data")]
		[Description("Password for the PDF file.")]
		[Browsable(true)]
		public string Password
		{
			get { return password; }
			set
			{
				CheckInactive();
				password = value;
			}
		}

		[Browsable(false)]
		public PdfVersion PdfVersion
		{
			get
			{
				CheckActive();
				int result;
				CheckPdf(PdfView.FPDF_GetFileVersion(document, out result) != 0, "Cannot retrieve PDF version");
				return (PdfVersion)result;
			}
		}

		[Browsable(false)]
		public int PageCount
		{
			get
			{
				CheckActive();
				return PdfView.FPDF_GetPageCount(document);
			}
		}

		[Browsable(false)]
		public double PageWidth
		{
			get
			{
				CheckPageActive();
				return PdfView.FPDF_GetPageWidth(page);
			}
		}

		[Browsable(false)]
		public double PageHeight
		{
			get
			{
				CheckPageActive();
				return PdfView.FPDF_GetPageHeight(page);
			}
		}

		/// <summary>
		/// Returns the page's bounding box in page coordinates, unpacked from the rectangle the
		/// library fills.
		/// </summary>
		public void GetPageBounds(out float left, out float top, out float right, out float bottom)
		{
			CheckPageActive();
			PdfView.FS_RECTF rectangle;
			CheckPdf(PdfView.FPDF_GetPageBoundingBox(page, out rectangle) != 0, "Cannot retrieve page bounds");
			left = rectangle.left;
			top = rectangle.top;
			right = rectangle.right;
			bottom = rectangle.bottom;
		}

		[Browsable(false)]
		public uint Permissions
		{
			get
			{
				CheckActive();
				return PdfView.FPDF_GetDocPermissions(document);
			}
		}

		[Browsable(false)]
		public bool PrintScaling
		{
			get
			{
				CheckActive();
				return PdfView.FPDF_VIEWERREF_GetPrintScaling(document) != 0;
			}
		}

		[Browsable(false)]
		public int PrintCopies
		{
			get
			{
				CheckActive();
				return PdfView.FPDF_VIEWERREF_GetNumCopies(document);
			}
		}

		[Browsable(false)]
		public PrintPaperHandling PrintPaperHandling
		{
			get
			{
				CheckActive();
				return (PrintPaperHandling)PdfView.FPDF_VIEWERREF_GetDuplex(document);
			}
		}

		private static IntPtr AllocGlobal(int size)
		{
			return Marshal.AllocHGlobal(size);
		}

		/// <summary>
		/// Copies the array into new unmanaged memory; the copy is skipped if the allocation
		/// returned zero.
		/// </summary>
		private static IntPtr AllocGlobal(byte[] array)
		{
			var result = Marshal.AllocHGlobal(array.Length);
			if (result != IntPtr.Zero)
			{
				Marshal.Copy(array, 0, result, array.Length);
			}
			return result;
		}

		/// <summary>
		/// Frees the memory and zeroes the pointer, so a second call on the same variable, or a
		/// call on a zero pointer, does nothing.
		/// </summary>
		private static void FreeGlobal(ref IntPtr pointer)
		{
			if (pointer != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(pointer);
				pointer = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Static target of the native unsupported-feature callback. pThis is the struct pointer
		/// registered in references, and it is used to find the owning instance. Calls for a
		/// pointer that is no longer registered are ignored.
		/// </summary>
		private static void UnsupportedFeatureHandler(IntPtr pThis, int nType)
		{
			Pdf pdf;
			if (!references.TryGetValue(pThis, out pdf))
			{
				return;
			}

			if (pdf.UnsupportedFeature != null)
			{
				pdf.UnsupportedFeature(pdf, new UnsupportedFeatureEventArgs((PdfFeature)nType));
			}
		}

		/// <summary>
		/// Held in a field so the delegate stays reachable as long as native code may call through
		/// the function pointer marshalled from it.
		/// </summary>
		private PdfExt.UNSUPPORT_INFO.FSDK_UnSupport_HandlerDelegate unsupportDelegate;

		/// <summary>
		/// Unmanaged copy of the handler struct handed to the library; also the key under which
		/// this instance is registered in references.
		/// </summary>
		private IntPtr unsupportedInfoPtr;

		/// <summary>
		/// Registers this instance's handler with the library. A struct left from an earlier load
		/// is unregistered and freed before the new one is allocated, so repeated loads do not pile
		/// up entries in references.
		/// </summary>
		private void SetUnsupportedFeatureHandler()
		{
			unsupportDelegate = new PdfExt.UNSUPPORT_INFO.FSDK_UnSupport_HandlerDelegate(UnsupportedFeatureHandler);

			var unsupportedInfo = new PdfExt.UNSUPPORT_INFO();
			unsupportedInfo.version = 1;
			unsupportedInfo.FSDK_UnSupport_Handler = unsupportDelegate;

			if (unsupportedInfoPtr != IntPtr.Zero)
			{
				references.Remove(unsupportedInfoPtr);
				FreeGlobal(ref unsupportedInfoPtr);
			}
			unsupportedInfoPtr = AllocGlobal(Marshal.SizeOf(unsupportedInfo));
			Marshal.StructureToPtr(unsupportedInfo, unsupportedInfoPtr, false);
			references[unsupportedInfoPtr] = this;

			Check(PdfExt.FSDK_SetUnSpObjProcessHandler(unsupportedInfoPtr) != 0, "Cannot set unsupported feature handler");
		}

		/// <summary>
		/// Static target of the form fill repaint callback. It invalidates the first viewer showing
		/// the given page and does not use the rectangle.
		/// </summary>
		private static void FormFillInvalidate(IntPtr formFillInfo, IntPtr page, double left, double top, double right, double bottom)
		{
			Pdf pdf;
			if (!references.TryGetValue(formFillInfo, out pdf))
			{
				return;
			}

			for (var i = 0; i < pdf.viewers.Count; i++)
			{
				var viewer = pdf.viewers[i];
				if (viewer.Page == page)
				{
					viewer.Invalidate();
					break;
				}
			}
		}

		/// <summary>
		/// Backs the library's timer requests with one Windows Forms timer per instance. The timer
		/// is created on the first request; later requests only change the interval and restart it.
		/// Each request gets a new id from the static counter shared by all instances, and only the
		/// newest id is remembered.
		/// </summary>
		private static int FormFillSetTimer(IntPtr formFillInfo, int elapse, PdfFormFill.TimerCallbackDelegate timerFunc)
		{
			Pdf pdf;
			if (!references.TryGetValue(formFillInfo, out pdf))
			{
				return 0;
			}

			if (pdf.timer == null)
			{
				pdf.timer = new Timer();
				// The callback is stored only when the timer is first created; later requests
				// reuse it.
				pdf.timerCallback = timerFunc;
				pdf.timer.Tick += pdf.Tick;
			}
			pdf.timer.Interval = elapse;
			pdf.timer.Enabled = true;
			pdf.timerID = ++timerIndex;
			return pdf.timerID;
		}

		/// <summary>
		/// Stops the timer only when timerID is the most recent id handed out; ids from earlier
		/// requests are ignored.
		/// </summary>
		private static void FormFillKillTimer(IntPtr formFillInfo, int timerID)
		{
			Pdf pdf;
			if (!references.TryGetValue(formFillInfo, out pdf))
			{
				return;
			}

			if (timerID == pdf.timerID)
			{
				pdf.timer.Enabled = false;
			}
		}

		/// <summary>
		/// Raises FormFieldEnter with the field's value when focus arrives and FormFieldExit when
		/// it leaves. valueLen is not used, since the value arrives as a marshalled string.
		/// </summary>
		private static void FormFillSetTextFieldFocus(IntPtr formFillInfo, string value, uint valueLen, int isFocus)
		{
			Pdf pdf;
			if (!references.TryGetValue(formFillInfo, out pdf))
			{
				return;
			}

			if (isFocus != 0 && pdf.FormFieldEnter != null) // focus in
			{
				pdf.FormFieldEnter(pdf, new FormFieldEnterEventArgs(value));
			}
			else if (isFocus == 0 && pdf.FormFieldExit != null) // focus out
			{
				pdf.FormFieldExit(pdf, new EventArgs());
			}
		}

		/// <summary>
		/// Passes each tick to the native callback with the latest timer id; the timer keeps firing
		/// until FormFillKillTimer disables it.
		/// </summary>
		private void Tick(object sender, EventArgs e)
		{
			timerCallback(timerID);
		}

		/// <summary>
		/// Held in fields for the same reason as unsupportDelegate: native code keeps function
		/// pointers made from them.
		/// </summary>
		private PdfFormFill.FPDF_FORMFILLINFO.FFI_InvalidateDelegate invalidateDelegate;
		private PdfFormFill.FPDF_FORMFILLINFO.FFI_SetTimerDelegate setTimerDelegate;
		private PdfFormFill.FPDF_FORMFILLINFO.FFI_KillTimerDelegate killTimerDelegate;
		private PdfFormFill.FPDF_FORMFILLINFO.FFI_SetTextFieldFocusDelegate setTextFieldFocusDelegate;

		/// <summary>
		/// Unmanaged copy of the form fill struct; it keys this instance in references while the
		/// form environment exists.
		/// </summary>
		private IntPtr formFillInfoPtr;

		/// <summary>
		/// When FormFill is on, builds the callback struct, registers it, creates the form handle
		/// and sets the default field highlight. It then runs the document-level JavaScript and
		/// open actions. XFA content is loaded afterwards if pdfium.dll exports FPDF_LoadXFA and
		/// the document is a full or foreground XFA form.
		/// </summary>
		private void InitializeFormFill()
		{
			if (FormFill)
			{
				invalidateDelegate = new PdfFormFill.FPDF_FORMFILLINFO.FFI_InvalidateDelegate(FormFillInvalidate);
				setTimerDelegate = new PdfFormFill.FPDF_FORMFILLINFO.FFI_SetTimerDelegate(FormFillSetTimer);
				killTimerDelegate = new PdfFormFill.FPDF_FORMFILLINFO.FFI_KillTimerDelegate(FormFillKillTimer);
				setTextFieldFocusDelegate = new PdfFormFill.FPDF_FORMFILLINFO.FFI_SetTextFieldFocusDelegate(FormFillSetTextFieldFocus);

				var formFillInfo = new PdfFormFill.FPDF_FORMFILLINFO();
				formFillInfo.version = 1;
				formFillInfo.FFI_Invalidate = invalidateDelegate;
				formFillInfo.FFI_SetTimer = setTimerDelegate;
				formFillInfo.FFI_KillTimer = killTimerDelegate;
				formFillInfo.FFI_SetTextFieldFocus = setTextFieldFocusDelegate;

				// A struct left from an earlier environment is unregistered and freed first.
				if (formFillInfoPtr != IntPtr.Zero)
				{
					references.Remove(formFillInfoPtr);
					FreeGlobal(ref formFillInfoPtr);
				}
				formFillInfoPtr = AllocGlobal(Marshal.SizeOf(formFillInfo));
				Marshal.StructureToPtr(formFillInfo, formFillInfoPtr, false);
				references[formFillInfoPtr] = this;

				formHandle = PdfFormFill.FPDFDOC_InitFormFillEnvironment(document, formFillInfoPtr);
				CheckPdf(true, "Cannot initialize form fill environment");

				PdfFormFill.FPDF_SetFormFieldHighlightColor(FormHandle, PdfFormFill.FPDF_FORMFIELD_UNKNOWN, 0xffe4dd);
				PdfFormFill.FPDF_SetFormFieldHighlightAlpha(FormHandle, 100);

				// Document JavaScript runs before the open action, and both run after the
				// environment and highlight are in place.
				PdfFormFill.FORM_DoDocumentJSAction(formHandle);
				PdfFormFill.FORM_DoDocumentOpenAction(formHandle);
			}

			if (XFA)
			{
				if (FormType == PdfFormType.XfaFull || FormType == PdfFormType.XfaForeground)
				{
					PdfFormFill.FPDF_LoadXFA(document);
				}
			}
		}

		/// <summary>
		/// Exits the form environment, then frees its struct. Both steps are skipped when no
		/// environment exists, so a second call does nothing.
		/// </summary>
		private void ExitFormFill()
		{
			if (formHandle != IntPtr.Zero)
			{
				PdfFormFill.FPDFDOC_ExitFormFillEnvironment(formHandle);
				formHandle = IntPtr.Zero;
				if (formFillInfoPtr != IntPtr.Zero)
				{
					references.Remove(formFillInfoPtr);
					FreeGlobal(ref formFillInfoPtr);
				}
			}
		}

		private IntPtr formHandle;
		private string fileName;
		private bool formFill;
		private string password;

		#region Document Loading

		/// <summary>
		/// Opens fileName with the stored password, then sets up forms and loads the current page.
		/// The unsupported-feature handler is registered only if UnsupportedFeature has a
		/// subscriber at this moment, so subscribing later has no effect until the next load.
		/// </summary>
		private void LoadDocument()
		{
			CheckInactive();
			LoadLibrary();

			if (UnsupportedFeature != null)
			{
				SetUnsupportedFeatureHandler();
			}

			document = PdfView.FPDF_LoadDocument(fileName, password);
			CheckPdf(document != IntPtr.Zero, "Cannot load PDF document " + fileName);
			InitializeFormFill();
			ReloadPage();
		}

		/// <summary>
		/// Same sequence as loading from a file, but from a memory block. The block must stay valid
		/// while the document is open, which is why the byte-array overload keeps its copy in
		/// contentPtr.
		/// </summary>
		public void LoadDocument(IntPtr data, int size)
		{
			CheckInactive();
			LoadLibrary();

			if (UnsupportedFeature != null)
			{
				SetUnsupportedFeatureHandler();
			}

			document = PdfView.FPDF_LoadMemDocument(data, size, password);
			CheckPdf(document != IntPtr.Zero, "Cannot load PDF document");
			InitializeFormFill();
			ReloadPage();
		}

		/// <summary>
		/// Unmanaged copy of a document loaded from bytes; UnloadDocument frees it after the
		/// document is closed.
		/// </summary>
		private IntPtr contentPtr;

		public void LoadDocument(byte[] data)
		{
			// The array is copied into unmanaged memory so the document does not depend on the
			// managed array staying in place.
			contentPtr = AllocGlobal(data);
			LoadDocument(contentPtr, data.Length);
		}

		/// <summary>
		/// Tears down in dependency order: first the page with its text and search handles, then
		/// the viewers, then the will-close document action, the form environment and the document
		/// itself. Last of all it frees any memory block the document was loaded from.
		/// </summary>
		protected void UnloadDocument()
		{
			UnloadPage();
			for (int i = viewers.Count - 1; i >= 0; i--)
			{
				viewers[i].Active = false;
			}
			if (document != IntPtr.Zero)
			{
				if (formHandle != IntPtr.Zero)
				{
					PdfFormFill.FORM_DoDocumentAAction(formHandle, PdfFormFill.FPDFDOC_AACTION_WC);
				}
				// The form fill environment refers to the document, so it exits first.
				ExitFormFill();
				PdfView.FPDF_CloseDocument(document);
				document = IntPtr.Zero;
			}
			FreeGlobal(ref contentPtr);
		}

		/// <summary>
		/// Creates an empty document and sets up forms but loads no page; AddPage supplies one.
		/// </summary>
		public void CreateDocument()
		{
			CheckInactive();
			LoadLibrary();
			if (UnsupportedFeature != null)
			{
				SetUnsupportedFeatureHandler();
			}
			document = PdfEdit.FPDF_CreateNewDocument();
			CheckPdf(document != IntPtr.Zero, "Cannot create PDF document");
			InitializeFormFill();
		}

		/// <summary>
		/// Closes the current page and opens pageNumber again. The number is one-based, and zero
		/// leaves no page open. PageChange fires in both cases, after the page has loaded.
		/// </summary>
		public void ReloadPage()
		{
			UnloadPage();
			CheckActive();
			if (pageNumber != 0)
			{
				page = PdfView.FPDF_LoadPage(document, pageNumber - 1);
				CheckPdf(page != IntPtr.Zero, "Cannot open page " + pageNumber.ToString());
			}
			if (PageChange != null)
			{
				PageChange(this, EventArgs.Empty);
			}
		}

		protected void UnloadPage()
		{
			// A path not yet added to the page belongs to no page, so it is destroyed here.
			if (path != IntPtr.Zero)
				PdfEdit.FPDFPageObj_Destroy(path);
			path = IntPtr.Zero;
			// Unloading the text page first also closes any search, which depends on it.
			UnloadTextPage();
			if (page != IntPtr.Zero)
			{
				PdfView.FPDF_ClosePage(page);
				page = IntPtr.Zero;
				// Link annotations belong to the page just closed, so the cache is cleared for the
				// next page to rebuild.
				linkAnnotations = null;
			}
		}

		#endregion

		[Description("Form field is getting a focus notification.")]
		[Category("Behavior")]
		public event FormFieldEnterEventHandler FormFieldEnter;

		[Description("Form field is losing a focus notification.")]
		[Category("Behavior")]
		public event EventHandler FormFieldExit;

		[Description("Unsupported PDF feature notification.")]
		[Category("Behavior")]
		public event UnsupportedFeatureEventHandler UnsupportedFeature;

		[Category("Action")]
		[Description("PDF page change notification.")]
		public event EventHandler PageChange;

		/// <summary>
		/// Inserts a new page at the one-based position pageNumber and makes it current. The field
		/// is set directly, so PageChange does not fire and viewers are not told.
		/// </summary>
		public void AddPage(int pageNumber, double width, double height)
		{
			CheckActive();
			UnloadPage();
			this.pageNumber = pageNumber;
			page = PdfEdit.FPDFPage_New(document, pageNumber - 1, width, height);
			CheckPdf(page != IntPtr.Zero, "Cannot create PDF page");
		}

		public void UpdatePage()
		{
			CheckPageActive();
			CheckPdf(PdfEdit.FPDFPage_GenerateContent(page) != 0, "Cannot create page content");
		}

		/// <summary>
		/// The parameter hides the field, so ReloadPage reopens the current page number rather than
		/// the deleted one. Pages after the deleted one move down by one, so the same number may
		/// now show a different page.
		/// </summary>
		public void DeletePage(int pageNumber)
		{
			CheckActive();
			UnloadPage();
			PdfEdit.FPDFPage_Delete(document, pageNumber - 1);
			ReloadPage();
		}

		#region Text Processing

		/// <summary>
		/// Opens the text page on first use and reuses it until the page is unloaded; every text
		/// query goes through here.
		/// </summary>
		protected void LoadTextPage()
		{
			CheckPageActive();
			if (textPage == IntPtr.Zero)
			{
				textPage = PdfText.FPDFText_LoadPage(page);
				CheckPdf(textPage != IntPtr.Zero, "Cannot open text page");
			}
		}

		protected void UnloadTextPage()
		{
			// The search handle is built on the text page, so it is closed first.
			UnloadFind();
			if (textPage != IntPtr.Zero)
			{
				PdfText.FPDFText_ClosePage(textPage);
				textPage = IntPtr.Zero;
				// Web links are read from the text page, so their cache is cleared along with it.
				webLinks = null;
			}
		}

		/// <summary>
		/// Replaces any running search with a new one on the current page, starting at startIndex,
		/// with the options passed as flags.
		/// </summary>
		protected void ReloadFind(string text, SearchOption options, int startIndex)
		{
			UnloadFind();
			LoadTextPage();
			find = PdfText.FPDFText_FindStart(textPage, text, (uint)options, startIndex);
			CheckPdf(find != IntPtr.Zero, "Cannot start find");
		}

		protected void UnloadFind()
		{
			if (find != IntPtr.Zero)
			{
				PdfText.FPDFText_FindClose(find);
				find = IntPtr.Zero;
			}
		}

		#endregion

		/// <summary>
		/// Active value as last set. The getter returns it only in the designer, and EndInit
		/// reapplies it.
		/// </summary>
		private bool active;
		private bool initialize;
		/// <summary>
		/// One-based current page; zero means no page.
		/// </summary>
		private int pageNumber;

		/// <summary>
		/// Native handles for the document, the current page, its text page and the running search;
		/// each is zero when not open.
		/// </summary>
		IntPtr document, page, textPage, find;

		/// <summary>
		/// Created by the first form fill timer request.
		/// </summary>
		System.Windows.Forms.Timer timer;
		/// <summary>
		/// Id of the latest timer request; FormFillKillTimer compares against it.
		/// </summary>
		int timerID;
		/// <summary>
		/// Shared by all instances, so timer ids differ across documents.
		/// </summary>
		static int timerIndex = 0;

		/// <summary>
		/// Native callback from the first timer request, called on every tick.
		/// </summary>
		PdfFormFill.TimerCallbackDelegate timerCallback;

		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Opens or closes the selected PDF document.")]
		[Category("Action")]
		public bool Active
		{
			get
			{
				// At run time the component counts as active exactly when a document handle
				// exists, whatever the field holds.
				if (DesignMode)
				{
					return active;
				}
				else
				{
					return document != IntPtr.Zero;
				}
			}
			set
			{
				if (Active != value)
				{
					// Loading or unloading happens only at run time and outside BeginInit/EndInit;
					// in all other cases only the flag is stored.
					if (!DesignMode && !initialize)
					{
						if (value)
						{
							LoadDocument();
							ReloadPage();
						}
						else
						{
							UnloadDocument();
						}
					}
				}
				active = value;
			}
		}

		[Browsable(true)]
		[Description("Currently selected page.")]
		[Category("Behavior")]
		[DefaultValue(0)]
		public int PageNumber
		{
			get
			{
				return pageNumber;
			}
			set
			{
				if (pageNumber != value)
				{
					pageNumber = value;
					// Reloads only when a document is open at run time outside initialization, but
					// viewers receive the new number in every case.
					if (Active && !DesignMode && !initialize)
					{
						ReloadPage();
					}
					// The viewers joined to this document follow its page.
					for (var i = 0; i < viewers.Count; i++)
					{
						viewers[i].PageNumber = value;
					}
				}
			}
		}

		[Browsable(false)]
		public int CharacterCount
		{
			get
			{
				LoadTextPage();
				return PdfText.FPDFText_CountChars(textPage);
			}
		}

		[Browsable(false)]
		public PageMode PageMode
		{
			get
			{
				CheckActive();
				return (PageMode)PdfExt.FPDFDoc_GetPageMode(document);
			}
		}

		public char GetCharacter(int index)
		{
			LoadTextPage();
			return (char)PdfText.FPDFText_GetUnicode(textPage, index);
		}

		public char GetCharcode(int index)
		{
			LoadTextPage();
			return (char)PdfText.FPDFText_GetCharcode(textPage, index);
		}

		public Double GetFontSize(int index)
		{
			LoadTextPage();
			return PdfText.FPDFText_GetFontSize(textPage, index);
		}

		public PdfPoint GetCharacterOrigin(int index)
		{
			LoadTextPage();
			var result = new PdfPoint();
			PdfText.FPDFText_GetCharOrigin(textPage, index, out result.X, out result.Y);
			return result;
		}

		/// <summary>
		/// The library fills left, right, bottom and top in that order, which is why the out
		/// arguments are listed that way.
		/// </summary>
		public PdfRectangle GetCharacterRectangle(int index)
		{
			LoadTextPage();
			var result = new PdfRectangle();
			CheckPdf(PdfText.FPDFText_GetCharBox(textPage, index,
				out result.Left, out result.Right,
				out result.Bottom, out result.Top) != 0, "Cannot retrieve character rectangle");
			return result;
		}

		/// <summary>
		/// Returns the index the library reports for the character at or near (x, y) within the
		/// given tolerances, passed through unchanged.
		/// </summary>
		public int GetCharacterIndexAtPos(double x, double y, double toleranceX, double toleranceY)
		{
			LoadTextPage();
			return PdfText.FPDFText_GetCharIndexAtPos(textPage, x, y, toleranceX, toleranceY);
		}

		public string GetText(int startIndex = 0, int count = int.MaxValue)
		{
			LoadTextPage();
			return GetText(textPage, startIndex, count);
		}

		/// <summary>
		/// Counts the rectangles a text range occupies; GetRectangle then reads them by index.
		/// </summary>
		public int GetRectangleCount(int startIndex = 0, int count = int.MaxValue)
		{
			LoadTextPage();
			return PdfText.FPDFText_CountRects(textPage, startIndex, count);
		}

		public PdfRectangle GetRectangle(int index)
		{
			LoadTextPage();
			var result = new PdfRectangle();
			CheckPdf(PdfText.FPDFText_GetRect(textPage, index,
				out result.Left, out result.Top,
				out result.Right, out result.Bottom) != 0, "Cannot retrieve rectangle");
			return result;
		}

		/// <summary>
		/// Reads the text inside a page-space rectangle with the size-then-fill pattern, allocating
		/// two bytes per reported character plus two more.
		/// </summary>
		public string GetTextInRectangle(double left, double top, double right, double bottom)
		{
			LoadTextPage();
			var length = PdfText.FPDFText_GetBoundedText(textPage, left, top, right, bottom, IntPtr.Zero, 0);
			if (length > 0)
			{
				var buffer = Marshal.AllocHGlobal(2 * length + 2);
				try
				{
					PdfText.FPDFText_GetBoundedText(textPage, left, top, right, bottom, buffer, length);
					return IntPtrToString(buffer, (uint)length);
				}
				finally
				{
					Marshal.FreeHGlobal(buffer);
				}
			}
			else
			{
				return string.Empty;
			}

		}

		public string GetTextInRectangle(PdfRectangle rectangle)
		{
			return GetTextInRectangle(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
		}

		#region Rendering

		/// <summary>
		/// Draws straight to a device context, without the form field layer.
		/// </summary>
		public void RenderPage(IntPtr deviceContext, int left, int top, int width, int height, Rotation rotation = Rotation.Degree0, RenderOption options = (RenderOption)0)
		{
			CheckPageActive();
			PdfView.FPDF_RenderPage(deviceContext, page, left, top, width, height, (int)rotation, (int)options);
		}

		/// <summary>
		/// Returns a new bitmap, with form fields drawn when a form environment exists.
		/// </summary>
		public Bitmap RenderPage(int left, int top, int width, int height, Color color, Rotation rotation = Rotation.Degree0, RenderOption options = (RenderOption)0)
		{
			CheckPageActive();
			return DoRenderPage(formHandle, null, page, left, top, width, height, rotation, options, color);
		}

		// System.Drawing.Imaging.PixelFormat.Format32bppArgb
		public void RenderPage(Bitmap bitmap, int left, int top, int width, int height, Color color, Rotation rotation = Rotation.Degree0, RenderOption options = (RenderOption)0)
		{
			// The target must accept a 32-bit ARGB lock; a null bitmap is ignored.
			CheckPageActive();
			if (bitmap != null)
			{
				DoRenderPage(formHandle, bitmap, page, left, top, width, height, rotation, options, color);
			}
		}

		#endregion

		#region Text Searching

		/// <summary>
		/// Starts a new search and returns the character index of the first match, or -1. A true
		/// directionUp searches through FindNext, and false searches through FindPrevious.
		/// </summary>
		public int FindFirst(string text, SearchOption options = 0, int startIndex = 0, bool directionUp = true)
		{
			ReloadFind(text, options, startIndex);

			if (directionUp)
			{
				return FindNext();
			}
			else
			{
				return FindPrevious();
			}
		}

		/// <summary>
		/// Each call advances the search and returns the match's character index, or -1 when there
		/// is no further match.
		/// </summary>
		public int FindNext()
		{
			CheckFindActive();

			var result = PdfText.FPDFText_FindNext(find);
			if (result != 0)
			{
				return PdfText.FPDFText_GetSchResultIndex(find);
			}
			else
			{
				return -1;
			}
		}

		public int FindPrevious()
		{
			CheckFindActive();

			var result = PdfText.FPDFText_FindPrev(find);

			if (result != 0)
			{
				return PdfText.FPDFText_GetSchResultIndex(find);
			}
			else
			{
				return -1;
			}
		}

		#endregion

		#region Page Importing

		/// <summary>
		/// Makes the source document active if it is not already. It then closes the current page,
		/// because page indices may shift, imports the pages in range at the one-based position
		/// pageNumber, and reopens the current page number.
		/// </summary>
		public bool ImportPages(Pdf pdf, string range = "", int pageNumber = 1)
		{
			CheckActive();
			pdf.Active = true;
			UnloadPage();
			var result = PdfPpo.FPDF_ImportPages(document, pdf.document, range, pageNumber - 1) != 0;
			ReloadPage();
			return result;
		}

		public bool ImportPreferences(Pdf pdf)
		{
			CheckActive();
			pdf.Active = true;
			return PdfPpo.FPDF_CopyViewerPreferences(document, pdf.document) != 0;
		}

		#endregion

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Rotation PageRotation
		{
			get
			{
				CheckPageActive();
				return (Rotation)PdfEdit.FPDFPage_GetRotation(page);
			}
			set
			{
				CheckPageActive();
				PdfEdit.FPDFPage_SetRotation(page, (int)value);
				// The page is reloaded so later reads and renders see the new rotation.
				ReloadPage();
			}
		}

		[Browsable(false)]
		public int ObjectCount
		{
			get
			{
				CheckPageActive();
				return PdfEdit.FPDFPage_CountObjects(page);
			}
		}

		public IntPtr GetObjectHandle(int index)
		{
			CheckPageActive();
			// ObjectCount throws first if no page is open.
			Check(index >= 0 && index < ObjectCount, "Incorrect index");
			return PdfEdit.FPDFPage_GetObject(page, index);
		}

		public ObjectType GetObjectType(int index)
		{
			Check(index >= 0 && index < ObjectCount, "Incorrect index");
			return (ObjectType)PdfEdit.FPDFPageObj_GetType(GetObjectHandle(index));
		}

		public Bitmap GetObjectBitmap(int index)
		{
			// Returns null when the library yields no bitmap; otherwise the native bitmap is
			// copied and then destroyed.
			var bitmap = PdfEdit.FPDFImageObj_GetBitmap(GetObjectHandle(index));
			if (bitmap != IntPtr.Zero)
			{
				try
				{
					return ToBitmap(bitmap);
				}
				finally
				{
					PdfView.FPDFBitmap_Destroy(bitmap);
				}
			}
			return null;
		}

		public void GetObjectBounds(int index, out float left, out float top, out float right, out float bottom)
		{
			Check(index >= 0 && index < ObjectCount, "Incorrect index");
			// The library returns left, bottom, right and top in that order.
			PdfEdit.FPDFPageObj_GetBounds(GetObjectHandle(index), out left, out bottom, out right, out top);
		}

		public bool GetObjectTransparent(int index)
		{
			return PdfEdit.FPDFPageObj_HasTransparency(GetObjectHandle(index)) != 0;
		}

		[Browsable(false)]
		public int ImageCount
		{
			get
			{
				int result = 0;
				// Checks the type of every object on the page, so the cost grows with the object
				// count.
				for (var i = ObjectCount - 1; i >= 0; i--)
				{
					if (GetObjectType(i) == ObjectType.Image)
					{
						result++;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Maps an image index to an object index by counting image objects in order. For objects
		/// [Text, Image, Path, Image], image index 1 is decremented to 0 at object 1 and returned
		/// at object 3. Returns -1 when there are too few images.
		/// </summary>
		private int ImageIndexToObjectIndex(int index)
		{
			var objectCount = ObjectCount;
			for (var i = 0; i < objectCount; i++)
			{
				if (GetObjectType(i) == ObjectType.Image)
				{
					if (index > 0)
					{
						index--;
					}
					else
					{
						return i;
					}
				}
			}
			return -1;
		}

		public PdfImage GetImage(int index)
		{
			var objectIndex = ImageIndexToObjectIndex(index);
			Check(objectIndex != -1, "Incorrect index");
			return GetImage(GetObjectHandle(objectIndex));
		}

		[Browsable(false)]
		public int BitmapCount
		{
			get
			{
				return ImageCount;
			}
		}

		/// <summary>
		/// GetImage returns the stored raw data, while this returns decoded pixels as a GDI+
		/// bitmap.
		/// </summary>
		public Bitmap GetBitmap(int index)
		{
			var objectIndex = ImageIndexToObjectIndex(index);
			Check(objectIndex != -1, "Incorrect index");
			return GetBitmap(GetObjectHandle(objectIndex));
		}

		[Browsable(false)]
		public bool Transparent
		{
			get
			{
				CheckPageActive();
				return PdfEdit.FPDFPage_HasTransparency(page) != 0;
			}
		}

		#region Utility Functions

		/// <summary>
		/// Copies size bytes from unmanaged memory; callers choose how many bytes to keep.
		/// </summary>
		private static byte[] IntPtrToBytes(IntPtr ptr, uint size)
		{
			var result = new byte[size];
			Marshal.Copy(ptr, result, 0, result.Length);
			return result;
		}

		/// <summary>
		/// Copies characterCount UTF-16 characters; callers pass a count that leaves out the
		/// terminator.
		/// </summary>
		internal static string IntPtrToString(IntPtr ptr, uint characterCount)
		{
			var result = new char[characterCount];
			Marshal.Copy(ptr, result, 0, result.Length);
			return new string(result);
		}

		#endregion

		#region SaveAs

		/// <summary>
		/// Static target of the native write callback. It finds the instance by the struct pointer
		/// and writes the block to that instance's stream. Returning 0 for an unknown pointer
		/// reports failure to the library.
		/// </summary>
		private static int WriteBlock(IntPtr pThis, IntPtr pData, uint size)
		{
			Pdf pdf;
			if (!references.TryGetValue(pThis, out pdf))
			{
				return 0;
			}

			return pdf.DoWriteBlock(pData, size);
		}

		/// <summary>
		/// Destination of the save in progress; SaveAs sets it before the native call.
		/// </summary>
		System.IO.Stream stream;

		/// <summary>
		/// Copies the block into a managed array and writes it; returning 1 reports success.
		/// </summary>
		private int DoWriteBlock(IntPtr pData, uint size)
		{
			var buffer = IntPtrToBytes(pData, size);
			stream.Write(buffer, 0, (int)size);
			return 1;
		}

		/// <summary>
		/// Registers a write struct for this instance, saves either as a plain copy or with an
		/// explicit version, and in finally unregisters and frees the struct. PdfVersion.Unknown
		/// selects the plain copy.
		/// </summary>
		public bool SaveAs(System.IO.Stream stream, SaveOption options = 0, PdfVersion pdfVersion = PdfVersion.Unknown)
		{
			CheckActive();

			var fileWrite = new PdfSave.FPDF_FILEWRITE();
			fileWrite.version = 1;
			fileWrite.WriteBlock = new PdfSave.FPDF_FILEWRITE.WriteBlockDelegate(WriteBlock);


			var fileWritePtr = AllocGlobal(Marshal.SizeOf(fileWrite));
			Marshal.StructureToPtr(fileWrite, fileWritePtr, false);
			references[fileWritePtr] = this;

			this.stream = stream;

			try
			{
				if (pdfVersion == PdfVersion.Unknown)
				{
					return PdfSave.FPDF_SaveAsCopy(document, fileWritePtr, (uint)options) != 0;
				}
				else
				{
					return PdfSave.FPDF_SaveWithVersion(document, fileWritePtr, (uint)options, (int)pdfVersion) != 0;
				}
			}
			finally
			{
				references.Remove(fileWritePtr);
				FreeGlobal(ref fileWritePtr);
				// Keeps the struct, and the delegate it holds, reachable until the native save has
				// returned.
				GC.KeepAlive(fileWrite);
			}
		}

		public bool SaveAs(string fileName, SaveOption options = 0, PdfVersion pdfVersion = PdfVersion.Unknown)
		{
			CheckActive();
			// FileMode.Create replaces an existing file, and the using block closes the stream
			// whether the save returns or throws.
			using (var stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
			{
				return SaveAs(stream, options, pdfVersion);
			}
		}

		#endregion

		#region Page Coordinates Conversion

		public bool DeviceToPage(int x, int y, int left, int top, int width, int height, Rotation rotation, out double pageX, out double pageY)
		{
			CheckPageActive();
			// Converts a device pixel to page coordinates; the area and rotation must match those
			// used for rendering.
			return PdfView.FPDF_DeviceToPage(page, left, top, width, height, (int)rotation, x, y, out pageX, out pageY) != 0;
		}

		public bool PageToDevice(double pageX, double pageY, int left, int top, int width, int height, Rotation rotation, out int x, out int y)
		{
			CheckPageActive();
			return PdfView.FPDF_PageToDevice(page, left, top, width, height, (int)rotation, pageX, pageY, out x, out y) != 0;
		}

		#endregion

		#region Document Info

		/// <summary>
		/// The length counts bytes of UTF-16 text including a two-byte terminator, so 4 is the
		/// smallest length that holds a visible character. "Ab" reports 6 and yields 6 / 2 - 1 = 2
		/// characters; anything shorter gives an empty string.
		/// </summary>
		public string GetMetaText(string tag)
		{
			CheckActive();
			var length = (int)PdfDoc.FPDF_GetMetaText(document, tag, IntPtr.Zero, 0);

			if (length >= 4)
			{
				var buffer = Marshal.AllocHGlobal(length);
				try
				{
					PdfDoc.FPDF_GetMetaText(document, tag, buffer, (uint)length);
					return IntPtrToString(buffer, (uint)length / 2 - 1);
				}
				finally
				{
					Marshal.FreeHGlobal(buffer);
				}
			}
			else
			{
				return string.Empty;
			}
		}

		[Browsable(false)]
		public string Author
		{
			get
			{
				return GetMetaText("Author");
			}
		}

		[Browsable(false)]
		public string Title
		{
			get
			{
				return GetMetaText("Title");
			}
		}

		[Browsable(false)]
		public string Subject
		{
			get
			{
				return GetMetaText("Subject");
			}
		}

		[Browsable(false)]
		public string Keywords
		{
			get
			{
				return GetMetaText("Keywords");
			}
		}

		[Browsable(false)]
		public string Creator
		{
			get
			{
				return GetMetaText("Creator");
			}
		}

		[Browsable(false)]
		public string Producer
		{
			get
			{
				return GetMetaText("Producer");
			}
		}

		[Browsable(false)]
		public string CreationDate
		{
			get
			{
				return GetMetaText("CreationDate");
			}
		}

		[Browsable(false)]
		public string ModifiedDate
		{
			get
			{
				// The document info key for the modification date is ModDate.
				return GetMetaText("ModDate");
			}
		}

		#endregion

		#region Bookmarks

		/// <summary>
		/// Fills a bookmark record. Every field gets a default first, so a zero handle, such as one
		/// from a failed find, yields an empty bookmark with the Unsupported action. Titles use the
		/// same UTF-16 length rule as GetMetaText.
		/// </summary>
		private void SetBookmarkData(IntPtr bookmark, out Bookmark data)
		{
			data.Handle = bookmark;
			data.Title = string.Empty;
			data.PageNumber = 0;
			data.Action = Action.Unsupported;
			data.ActionPageNumber = 0;

			if (bookmark != IntPtr.Zero)
			{
				uint length;
				IntPtr buffer;
				length = PdfDoc.FPDFBookmark_GetTitle(bookmark, IntPtr.Zero, 0);
				if (length < 4)
				{
					data.Title = string.Empty;
				}
				else
				{
					buffer = Marshal.AllocHGlobal((int)length);
					try
					{
						PdfDoc.FPDFBookmark_GetTitle(bookmark, buffer, length);
						data.Title = IntPtrToString(buffer, length / 2 - 1);
					}
					finally
					{
						Marshal.FreeHGlobal(buffer);
					}
				}

				var dest = PdfDoc.FPDFBookmark_GetDest(document, bookmark);
				if (dest != IntPtr.Zero)
				{
					// One-based, like the other page numbers in this class.
					data.PageNumber = PdfDoc.FPDFDest_GetDestPageIndex(document, dest) + 1;
				}

				var action = PdfDoc.FPDFBookmark_GetAction(bookmark);
				if (action != IntPtr.Zero)
				{
					data.Action = (Action)PdfDoc.FPDFAction_GetType(action);
					dest = PdfDoc.FPDFAction_GetDest(document, action);
					if (dest != IntPtr.Zero)
					{
						data.ActionPageNumber = PdfDoc.FPDFDest_GetDestPageIndex(document, dest) + 1;
					}
				}
			}
		}

		/// <summary>
		/// A title that matches no bookmark gives a record with a zero handle.
		/// </summary>
		public Bookmark GetBookmark(string title)
		{
			CheckActive();
			Bookmark result;
			SetBookmarkData(PdfDoc.FPDFBookmark_Find(document, title), out result);
			return result;
		}

		/// <summary>
		/// Counts a bookmark's children by walking the sibling chain, then walks it again to fill
		/// an array. A zero parent handle means the top level. Returns null when there are no
		/// children. Only one level is read; GetBookmarkChildren goes deeper.
		/// </summary>
		private Bookmark[] GetNestedBookmarks(IntPtr bookmark)
		{
			CheckActive();
			var childrenCount = 0;
			var current = PdfDoc.FPDFBookmark_GetFirstChild(document, bookmark);
			while (current != IntPtr.Zero)
			{
				childrenCount++;
				current = PdfDoc.FPDFBookmark_GetNextSibling(document, current);
			}

			if (childrenCount == 0)
			{
				return null;
			}

			var result = new Bookmark[childrenCount];
			current = PdfDoc.FPDFBookmark_GetFirstChild(document, bookmark);
			for (int i = 0; i < result.Length; i++)
			{
				SetBookmarkData(current, out result[i]);
				current = PdfDoc.FPDFBookmark_GetNextSibling(document, current);
			}
			return result;
		}

		[Browsable(false)]
		public Bookmark[] Bookmarks
		{
			get
			{
				return GetNestedBookmarks(IntPtr.Zero);
			}
		}

		public Bookmark[] GetBookmarkChildren(Bookmark bookmark)
		{
			// A zero handle would make GetNestedBookmarks return the top level, so it is answered
			// with null instead.
			if (bookmark.Handle != IntPtr.Zero)
			{
				return GetNestedBookmarks(bookmark.Handle);
			}
			else
			{
				return null;
			}
		}

		public bool HasBookmarkChildren(Bookmark bookmark)
		{
			CheckActive();
			return (bookmark.Handle != IntPtr.Zero) && (PdfDoc.FPDFBookmark_GetFirstChild(document, bookmark.Handle) != IntPtr.Zero);
		}

		#endregion

		#region Annotations

		/// <summary>
		/// Link annotations of the current page, built on first use and cleared when the page is
		/// unloaded.
		/// </summary>
		private LinkAnnotation[] linkAnnotations;

		private LinkAnnotation[] GetLinkAnnotations()
		{
			if (linkAnnotations == null)
			{
				CheckPageActive();
				linkAnnotations = GetLinkAnnotations(document, page);
			}
			return linkAnnotations;
		}

		[Browsable(false)]
		public int LinkAnnotationCount
		{
			get
			{
				var linkAnnotations = GetLinkAnnotations();
				if (linkAnnotations != null)
				{
					return linkAnnotations.Length;
				}
				else
				{
					return 0;
				}
			}
		}

		public LinkAnnotation GetLinkAnnotation(int index)
		{
			// Reading the count fills the cache, so the indexing that follows reads the same
			// array.
			Check(index >= 0 && index < LinkAnnotationCount, "Incorrect index");
			return GetLinkAnnotations()[index];
		}

		#endregion

		#region Web Links

		/// <summary>
		/// Web links of the current text page, built on first use and cleared when the text page is
		/// unloaded.
		/// </summary>
		private WebLink[] webLinks;

		private WebLink[] GetWebLinks()
		{
			if (webLinks == null)
			{
				LoadTextPage();
				webLinks = GetWebLinks(textPage);
			}
			return webLinks;
		}

		[Browsable(false)]
		public int WebLinkCount
		{
			get
			{
				var webLinks = GetWebLinks();
				if (webLinks != null)
				{
					return webLinks.Length;
				}
				else
				{
					return 0;
				}
			}
		}

		public WebLink GetWebLink(int index)
		{
			Check(index >= 0 && index < WebLinkCount, "Incorrect index");
			return GetWebLinks()[index];
		}

		#endregion

		#region Destination

		[Browsable(false)]
		public int DestinationCount
		{
			get
			{
				CheckActive();
				return (int)PdfView.FPDF_CountNamedDests(document);
			}
		}

		/// <summary>
		/// Builds a destination record; for a zero handle only the handle is set. Location fields
		/// are filled only when the library reports a known view type, and each coordinate only
		/// when its has-flag is set.
		/// </summary>
		private Destination RetrieveDestination(IntPtr handle, string name)
		{
			Destination result = new Destination();

			result.Handle = handle;

			if (handle != IntPtr.Zero)
			{
				result.Name = name;
				result.PageNumber = PdfDoc.FPDFDest_GetDestPageIndex(document, handle) + 1;

				int hasX;
				int hasY;
				int hasZoom;
				float x;
				float y;
				float zoom;
				var viewType = PdfDoc.FPDFDest_GetLocationInPage(handle, out hasX, out hasY, out hasZoom, out x, out y, out zoom);

				if (viewType != 0)
				{
					result.HasX = hasX != 0;
					result.HasY = hasY != 0;
					result.HasZoom = hasZoom != 0;
					if (result.HasX)
					{
						result.X = x;
					}
					if (result.HasY)
					{
						result.Y = y;
					}
					if (result.HasZoom)
					{
						result.Zoom = zoom;
					}
				}
			}
			return result;
		}

		public Destination GetDestination(int index)
		{
			Check(index >= 0 && index < DestinationCount, "Incorrect index");
			var name = string.Empty;
			long size = 0;
			// The size comes back in bytes of UTF-16 text including the terminator, so more than 2
			// means at least one character.
			var handle = PdfView.FPDF_GetNamedDest(document, index, IntPtr.Zero, ref size);
			if (handle != IntPtr.Zero)
			{
				if (size > 2)
				{
					var buffer = Marshal.AllocHGlobal((int)size);
					try
					{
						PdfView.FPDF_GetNamedDest(document, index, buffer, ref size);
						name = IntPtrToString(buffer, (uint)size / 2 - 1);
					}
					finally
					{
						Marshal.FreeHGlobal(buffer);
					}
				}
			}
			return RetrieveDestination(handle, name);
		}

		public Destination GetDestinationByName(string name)
		{
			return RetrieveDestination(PdfView.FPDF_GetNamedDestByName(document, name), name);
		}

		#endregion

		/// <summary>
		/// Checks the one-based page number against PageCount and reads the label as UTF-16. It
		/// returns an empty string when only a terminator would come back.
		/// </summary>
		public string GetPageLabel(int pageNumber)
		{
			CheckActive();
			Check(pageNumber >= 1 && pageNumber <= PageCount, "Incorrect page number");

			var length = PdfDoc.FPDF_GetPageLabel(document, pageNumber - 1, IntPtr.Zero, 0);
			if (length > 2)
			{
				var buffer = Marshal.AllocHGlobal((int)length);
				try
				{
					PdfDoc.FPDF_GetPageLabel(document, pageNumber - 1, buffer, length);
					return IntPtrToString(buffer, length / 2 - 1);
				}
				finally
				{
					Marshal.FreeHGlobal(buffer);
				}
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Reads a viewer preference name as UTF-8 bytes; the length includes the terminator, which
		/// length - 1 drops.
		/// </summary>
		public string GetViewerPreference(string key)
		{
			CheckActive();
			var length = PdfView.FPDF_VIEWERREF_GetName(document, key, IntPtr.Zero, 0);
			if (length >= 1)
			{
				var buffer = Marshal.AllocHGlobal((int)length);
				try
				{
					PdfView.FPDF_VIEWERREF_GetName(document, key, buffer, length);
					return System.Text.Encoding.UTF8.GetString(IntPtrToBytes(buffer, length - 1));
				}
				finally
				{
					Marshal.FreeHGlobal(buffer);
				}
			}
			else
			{
				return string.Empty;
			}
		}

		public void AddBitmap(Bitmap bitmap, double x, double y, double width, double height)
		{
			CheckPageActive();
			AddBitmap(document, ref page, bitmap, x, y, width, height);
		}

		#region Utility Functions

		/// <summary>
		/// Converts a digit character to its value, for example '7' to 7; callers check
		/// Char.IsDigit first.
		/// </summary>
		private static int ToDigit(char value)
		{
			return value - '0';
		}

		/// <summary>
		/// Parses a PDF date of exactly 23 characters: "D:", then YYYYMMDDHHmmSS, a sign or Z, then
		/// HH'mm'. The time goes into dateTime with unspecified kind, and the offset goes into
		/// dateTimeOffset in minutes. Any other length or a bad field returns false; a bad offset
		/// leaves dateTime already filled.
		/// </summary>
		public static bool DecodeDate(string value, out DateTime dateTime, out int dateTimeOffset)
		{
			dateTime = default(DateTime);
			dateTimeOffset = 0;

			// D:20110525150303+02'00'

			if ((value.Length != 23))
			{
				return false;
			}

			if (value[0] != 'D' || value[1] != ':')
			{
				return false;
			}


			if (!Char.IsDigit(value[2]) || !Char.IsDigit(value[3]) || !Char.IsDigit(value[4]) || !Char.IsDigit(value[5]))
			{
				return false;
			}
			int year = 1000 * ToDigit(value[2]) + 100 * ToDigit(value[3]) + 10 * ToDigit(value[4]) + ToDigit(value[5]);

			if (!Char.IsDigit(value[6]) || !Char.IsDigit(value[7]))
			{
				return false;
			}
			int month = 10 * ToDigit(value[6]) + ToDigit(value[7]);

			if (!Char.IsDigit(value[8]) || !Char.IsDigit(value[9]))
			{
				return false;
			}
			int day = 10 * ToDigit(value[8]) + ToDigit(value[9]);

			if (!Char.IsDigit(value[10]) || !Char.IsDigit(value[11]))
			{
				return false;
			}
			int hour = 10 * ToDigit(value[10]) + ToDigit(value[11]);

			if (!Char.IsDigit(value[12]) || !Char.IsDigit(value[13]))
			{
				return false;
			}
			int minute = 10 * ToDigit(value[12]) + ToDigit(value[13]);

			if (!Char.IsDigit(value[14]) || !Char.IsDigit(value[15]))
			{
				return false;
			}
			int second = 10 * ToDigit(value[14]) + ToDigit(value[15]);

			try
			{
				// Invalid combinations such as month 13 or 31 April make the constructor throw,
				// which is turned into false.
				dateTime = new DateTime(year, month, day, hour, minute, second, 0, DateTimeKind.Unspecified);
			}
			catch (ArgumentOutOfRangeException)
			{
				return false;
			}

			if (value[16] != '+' && value[16] != '-' && value[16] != 'Z')
			{
				return false;
			}

			if (!Char.IsDigit(value[17]) || !Char.IsDigit(value[18]) || value[19] != '\'')
			{
				return false;
			}
			int offsetHours = 10 * ToDigit(value[17]) + ToDigit(value[18]);
			if (offsetHours > 23)
			{
				return false;
			}

			if (!Char.IsDigit(value[20]) || !Char.IsDigit(value[21]) || value[22] != '\'')
			{
				return false;
			}
			int offsetMinutes = 10 * ToDigit(value[20]) + ToDigit(value[21]);
			if (offsetMinutes > 59)
			{
				return false;
			}

			// For +02'00' the offset is 120; for -05'30' it is 330, made -330 by the sign below.
			dateTimeOffset = offsetHours * 60 + offsetMinutes;

			switch (value[16])
			{
				case '-':
					dateTimeOffset = -dateTimeOffset;
					break;

				case 'Z':
					// Z is accepted only with 00'00'.
					if (dateTimeOffset != 0)
					{
						return false;
					}
					break;
			}

			return true;
		}

		/// <summary>
		/// Blend mode names indexed by the enum's integer value, so the enum order must match this
		/// array.
		/// </summary>
		private static string[] blendModes = new string[] {	string.Empty, 
			 "Color",
			 "ColorBurn",
			 "ColorDodge",
			 "Darken",
			 "Difference",
			 "Exclusion",
			 "HardLight",
			 "Hue",
			 "Lighten",
			 "Luminosity",
			 "Multiply",
			 "Normal",
			 "Overlay",
			 "Saturation",
			 "Screen",
			 "SoftLight"};

		private string Encode(PdfBlendMode blendMode)
		{
			return blendModes[(int)blendMode];
		}

			#endregion

		#region Modify Pages

			#region Path Objects

		/// <summary>
		/// Path being built, owned here until AddPath inserts it into the page; UnloadPage destroys
		/// it if it was never added.
		/// </summary>
		IntPtr path;

		private void CheckPathCreated()
		{
			Check(path != IntPtr.Zero, "Path was not created");
		}

		/// <summary>
		/// Starts a path at (x, y) and applies the fill mode and fill color, plus the stroke color
		/// and width when stroke is set. Width, cap, join and blend mode are applied only when they
		/// differ from their defaults. Only one path may be pending: MoveTo, LineTo, BezierTo and
		/// ClosePath extend it, and AddPath places it.
		/// </summary>
		public void CreatePath(float x, float y, PdfFillMode fillMode, Color fillColor, bool stroke, Color strokeColor, float strokeWidth, PdfLineCap lineCap, PdfLineJoin lineJoin, PdfBlendMode blendMode)
		{
			CheckPageActive();
			Check(path == IntPtr.Zero, "Path was already created");

			path = PdfEdit.FPDFPageObj_CreateNewPath(x, y);
			CheckPdf(path != IntPtr.Zero, "Cannot create path");
			PdfEdit.FPDFPath_SetDrawMode(path, (int)fillMode, stroke ? 1 : 0);
			var fillARGB = ColorToARGB(fillColor);
			// The packed ARGB value is split back into components because the setter takes them
			// separately.
			PdfEdit.FPDFPageObj_SetFillColor(path, PdfEdit.FPDF_GetRValue(fillARGB), PdfEdit.FPDF_GetGValue(fillARGB), PdfEdit.FPDF_GetBValue(fillARGB), PdfEdit.FPDF_GetAValue(fillARGB));
			if (stroke)
			{
				var strokeARGB = ColorToARGB(strokeColor);
				PdfEdit.FPDFPageObj_SetStrokeColor(path, PdfEdit.FPDF_GetRValue(strokeARGB), PdfEdit.FPDF_GetGValue(strokeARGB), PdfEdit.FPDF_GetBValue(strokeARGB), PdfEdit.FPDF_GetAValue(strokeARGB));
				if (strokeWidth != 1)
				{
					CheckPdf(PdfEdit.FPDFPageObj_SetStrokeWidth(path, strokeWidth) != 0, "Cannot set stroke width");
				}
			}
			if (lineCap != PdfLineCap.Default)
			{
				PdfEdit.FPDFPageObj_SetLineCap(path, (int)lineCap);
			}
			if (lineJoin != PdfLineJoin.Default)
			{
				PdfEdit.FPDFPageObj_SetLineJoin(path, (int)lineJoin);
			}
			if (blendMode != PdfBlendMode.Default)
			{
				var encodedBlendMode = Encode(blendMode);
				PdfEdit.FPDFPageObj_SetBlendMode(path, encodedBlendMode);
			}
		}

		/// <summary>
		/// Same as the other overload, except the path starts as a rectangle of width by height
		/// with its corner at (x, y).
		/// </summary>
		public void CreatePath(float x, float y, float width, float height, PdfFillMode fillMode, Color fillColor, bool stroke, Color strokeColor, float strokeWidth, PdfLineCap lineCap, PdfLineJoin lineJoin, PdfBlendMode blendMode)
		{
			CheckPageActive();
			Check(path == IntPtr.Zero, "Path was already created");

			path = PdfEdit.FPDFPageObj_CreateNewRect(x, y, width, height);
			CheckPdf(path != IntPtr.Zero, "Cannot create path");
			PdfEdit.FPDFPath_SetDrawMode(path, (int)fillMode, stroke ? 1 : 0);
			var fillARGB = ColorToARGB(fillColor);
			PdfEdit.FPDFPageObj_SetFillColor(path, PdfEdit.FPDF_GetRValue(fillARGB), PdfEdit.FPDF_GetGValue(fillARGB), PdfEdit.FPDF_GetBValue(fillARGB), PdfEdit.FPDF_GetAValue(fillARGB));
			if (stroke)
			{
				var strokeARGB = ColorToARGB(strokeColor);
				PdfEdit.FPDFPageObj_SetStrokeColor(path, PdfEdit.FPDF_GetRValue(strokeARGB), PdfEdit.FPDF_GetGValue(strokeARGB), PdfEdit.FPDF_GetBValue(strokeARGB), PdfEdit.FPDF_GetAValue(strokeARGB));
				if (strokeWidth != 1)
				{
					CheckPdf(PdfEdit.FPDFPageObj_SetStrokeWidth(path, strokeWidth) != 0, "Cannot set stroke width");
				}
			}
			if (lineCap != PdfLineCap.Default)
			{
				PdfEdit.FPDFPageObj_SetLineCap(path, (int)lineCap);
			}
			if (lineJoin != PdfLineJoin.Default)
			{
				PdfEdit.FPDFPageObj_SetLineJoin(path, (int)lineJoin);
			}
			if (blendMode != PdfBlendMode.Default)
			{
				var encodedBlendMode = Encode(blendMode);
				PdfEdit.FPDFPageObj_SetBlendMode(path, encodedBlendMode);
			}
		}

		public void AddPath()
		{
			CheckPathCreated();
			PdfEdit.FPDFPage_InsertObject(Page, path);
			// After insertion the page owns the object, so the field is cleared before the content
			// is regenerated, and a new path can then be created.
			path = IntPtr.Zero;
			UpdatePage();
		}


		public void MoveTo(float x, float y)
		{
			CheckPathCreated();
			// Each segment call needs a pending path and reports a library failure through
			// CheckPdf.
			CheckPdf(PdfEdit.FPDFPath_MoveTo(path, x, y) != 0, "Cannot move");
		}

		public void LineTo(float x, float y)
		{
			CheckPathCreated();
			CheckPdf(PdfEdit.FPDFPath_LineTo(path, x, y) != 0, "Cannot add line");
		}

		public void BezierTo(float x1, float y1, float x2, float y2, float x3, float y3)
		{
			CheckPathCreated();
			CheckPdf(PdfEdit.FPDFPath_BezierTo(path, x1, y1, x2, y2, x3, y3) != 0, "Cannot add Bezier curve");
		}

		public void ClosePath()
		{
			CheckPathCreated();
			CheckPdf(PdfEdit.FPDFPath_Close(path) != 0, "Cannot close path");
		}

		#endregion

		#region Text

		/// <summary>
		/// Creates a text object from a font name and size, moves it to (x, y) with a pure
		/// translation, inserts it and regenerates the page content.
		/// </summary>
		public void AddText(string text, string font, float fontSize, double x, double y, Color color)
		{
			CheckPageActive();
			var textObject = PdfEdit.FPDFPageObj_NewTextObj(Document, font, fontSize);
			CheckPdf(textObject != IntPtr.Zero, "Cannot create text object");
			CheckPdf(PdfEdit.FPDFText_SetText(textObject, text) != 0, "Cannot set text");
			var argbColor = ColorToARGB(color);
			CheckPdf(PdfEdit.FPDFPageObj_SetFillColor(textObject, PdfEdit.FPDF_GetRValue(argbColor), PdfEdit.FPDF_GetGValue(argbColor), PdfEdit.FPDF_GetBValue(argbColor), PdfEdit.FPDF_GetAValue(argbColor)) != 0, "Cannot set color");
			PdfEdit.FPDFPageObj_Transform(textObject, 1, 0, 0, 1, x, y);
			PdfEdit.FPDFPage_InsertObject(page, textObject);
			UpdatePage();
		}

		public void SetText(int objectIndex, string text)
		{
			CheckPageActive();
			// The index is checked by GetObjectType, and only text objects accept new text.
			Check(GetObjectType(objectIndex) == ObjectType.Text, "Text object required");
			CheckPdf(PdfEdit.FPDFText_SetText(GetObjectHandle(objectIndex), text) != 0, "Cannot set text");
			UpdatePage();
		}

		#endregion

		#region Annotations

		[Browsable(false)]
		public int AnnotationCount
		{
			get
			{
				CheckPageActive();
				return PdfAnnot.FPDFPage_GetAnnotCount(page);
			}
		}

		/// <summary>
		/// Reads one annotation into a record and always closes the annotation handle. Colors and
		/// attachment points are flagged as present only when the library returns them, and only
		/// the first attachment quad is read. Text fields use the UTF-16 length rule, where the
		/// length counts bytes including a two-byte terminator.
		/// </summary>
		internal static PdfAnnotation GetAnnotation(IntPtr page, int index)
		{
			Check(index >= 0 && index < PdfAnnot.FPDFPage_GetAnnotCount(page), "Incorrect index");

			var annotation = PdfAnnot.FPDFPage_GetAnnot(page, index);
			Check(annotation != IntPtr.Zero, "Cannot retrieve annotation");
			try
			{
				PdfAnnotation result = new PdfAnnotation();

				result.Subtype = (PdfAnnotationSubtype)PdfAnnot.FPDFAnnot_GetSubtype(annotation);
				result.Flags = (PdfAnnotationFlag)PdfAnnot.FPDFAnnot_GetFlags(annotation);

				uint r, g, b, a;
				result.HasColor = PdfAnnot.FPDFAnnot_GetColor(annotation, PdfAnnot.FPDFANNOT_COLORTYPE.FPDFANNOT_COLORTYPE_Color, out r, out g, out b, out a) != 0;
				if (result.HasColor)
				{
					result.Color = Color.FromArgb((int)a, (int)r, (int)g, (int)b);
				}

				result.HasInteriorColor = PdfAnnot.FPDFAnnot_GetColor(annotation, PdfAnnot.FPDFANNOT_COLORTYPE.FPDFANNOT_COLORTYPE_InteriorColor, out r, out g, out b, out a) != 0;
				if (result.HasInteriorColor)
				{
					result.InteriorColor = Color.FromArgb((int)a, (int)r, (int)g, (int)b);
				}

				result.HasAttachmentPoints = false;
				PdfDoc.FS_QUADPOINTSF quadPointsF;
				if ((PdfAnnot.FPDFAnnot_HasAttachmentPoints(annotation) != 0) && (PdfAnnot.FPDFAnnot_GetAttachmentPoints(annotation, 0, out quadPointsF) != 0))
				{
					result.HasAttachmentPoints = true;
					result.AttachmentPoints.Point1.X = quadPointsF.x1;
					result.AttachmentPoints.Point1.Y = quadPointsF.y1;
					result.AttachmentPoints.Point2.X = quadPointsF.x2;
					result.AttachmentPoints.Point2.Y = quadPointsF.y2;
					result.AttachmentPoints.Point3.X = quadPointsF.x3;
					result.AttachmentPoints.Point3.Y = quadPointsF.y3;
					result.AttachmentPoints.Point4.X = quadPointsF.x4;
					result.AttachmentPoints.Point4.Y = quadPointsF.y4;
				}

				PdfView.FS_RECTF rectangle;
				Check(PdfAnnot.FPDFAnnot_GetRect(annotation, out rectangle) != 0, "Cannot retrieve rectangle");
				result.Rectangle.Left = rectangle.left;
				result.Rectangle.Top = rectangle.top;
				result.Rectangle.Right = rectangle.right;
				result.Rectangle.Bottom = rectangle.bottom;

				var valueLength = PdfAnnot.FPDFAnnot_GetStringValue(annotation, FPDFANNOT_TEXTTYPE_Contents, IntPtr.Zero, 0);
				// Contents needs at least 4 bytes: one character and the terminator.
				if (valueLength >= 4)
				{
					var buffer = Marshal.AllocHGlobal((int)valueLength);
					try
					{
						PdfAnnot.FPDFAnnot_GetStringValue(annotation, FPDFANNOT_TEXTTYPE_Contents, buffer, valueLength);
						result.ContentsText = IntPtrToString(buffer, valueLength / 2 - 1);
					}
					finally
					{
						Marshal.FreeHGlobal(buffer);
					}
				}

				valueLength = PdfAnnot.FPDFAnnot_GetStringValue(annotation, FPDFANNOT_TEXTTYPE_Author, IntPtr.Zero, 0);
				if (valueLength > 0)
				{
					var buffer = Marshal.AllocHGlobal((int)valueLength);
					try
					{
						PdfAnnot.FPDFAnnot_GetStringValue(annotation, FPDFANNOT_TEXTTYPE_Author, buffer, valueLength);
						result.AuthorText = IntPtrToString(buffer, valueLength / 2 - 1);
					}
					finally
					{
						Marshal.FreeHGlobal(buffer);
					}
				}

				return result;
			}
			finally
			{
				PdfAnnot.FPDFPage_CloseAnnot(annotation);
			}
		}

		public PdfAnnotation GetAnnotation(int index)
		{
			CheckPageActive();
			return GetAnnotation(page, index);
		}

		/// <summary>
		/// Dictionary keys for the annotation's contents and author text; the author is stored
		/// under T.
		/// </summary>
		private const string FPDFANNOT_TEXTTYPE_Contents = "Contents";
		private const string FPDFANNOT_TEXTTYPE_Author = "T";

		/// <summary>
		/// Writes a record onto an annotation: flags, rectangle and both text values always, colors
		/// and attachment points only when flagged.
		/// </summary>
		private static void SetAnnotationData(IntPtr annotation, PdfAnnotation value)
		{
			Check(PdfAnnot.FPDFAnnot_SetFlags(annotation, (int)value.Flags) != 0, "Cannot set flags");

			if (value.HasColor)
			{
				var argbColor = ColorToARGB(value.Color);
				Check(PdfAnnot.FPDFAnnot_SetColor(annotation, PdfAnnot.FPDFANNOT_COLORTYPE.FPDFANNOT_COLORTYPE_Color,
					PdfEdit.FPDF_GetRValue(argbColor), PdfEdit.FPDF_GetGValue(argbColor), PdfEdit.FPDF_GetBValue(argbColor), PdfEdit.FPDF_GetAValue(argbColor)) != 0, "Cannot set color");
			}

			if (value.HasInteriorColor)
			{
				var argbInteriorColor = ColorToARGB(value.InteriorColor);
				Check(PdfAnnot.FPDFAnnot_SetColor(annotation, PdfAnnot.FPDFANNOT_COLORTYPE.FPDFANNOT_COLORTYPE_InteriorColor,
					PdfEdit.FPDF_GetRValue(argbInteriorColor), PdfEdit.FPDF_GetGValue(argbInteriorColor), PdfEdit.FPDF_GetBValue(argbInteriorColor), PdfEdit.FPDF_GetAValue(argbInteriorColor)) != 0, "Cannot set interior color");
			}

			if (value.HasAttachmentPoints)
			{
				var quadPointsF = new PdfDoc.FS_QUADPOINTSF();
				quadPointsF.x1 = (float)value.AttachmentPoints.Point1.X;
				quadPointsF.y1 = (float)value.AttachmentPoints.Point1.Y;
				quadPointsF.x2 = (float)value.AttachmentPoints.Point2.X;
				quadPointsF.y2 = (float)value.AttachmentPoints.Point2.Y;
				quadPointsF.x3 = (float)value.AttachmentPoints.Point3.X;
				quadPointsF.y3 = (float)value.AttachmentPoints.Point3.Y;
				quadPointsF.x4 = (float)value.AttachmentPoints.Point4.X;
				quadPointsF.y4 = (float)value.AttachmentPoints.Point4.Y;
				// A new annotation has no quad to replace yet, so its first one is appended.
				Check((PdfAnnot.FPDFAnnot_CountAttachmentPoints(annotation) == 0
					? PdfAnnot.FPDFAnnot_AppendAttachmentPoints(annotation, ref quadPointsF)
					: PdfAnnot.FPDFAnnot_SetAttachmentPoints(annotation, 0, ref quadPointsF)) != 0, "Cannot set attachment points");
			}

			var rectangle = new PdfView.FS_RECTF();
			rectangle.left = (float)value.Rectangle.Left;
			rectangle.top = (float)value.Rectangle.Top;
			rectangle.right = (float)value.Rectangle.Right;
			rectangle.bottom = (float)value.Rectangle.Bottom;
			Check(PdfAnnot.FPDFAnnot_SetRect(annotation, ref rectangle) != 0, "Cannot set rectangle");
			Check(PdfAnnot.FPDFAnnot_SetStringValue(annotation, FPDFANNOT_TEXTTYPE_Contents, value.ContentsText) != 0, "Cannot set contents text");
			Check(PdfAnnot.FPDFAnnot_SetStringValue(annotation, FPDFANNOT_TEXTTYPE_Author, value.AuthorText) != 0, "Cannot set author text");
		}

		internal static void SetAnnotation(IntPtr page, int index, PdfAnnotation value)
		{
			Check(index >= 0 && index < PdfAnnot.FPDFPage_GetAnnotCount(page), "Incorrect index");

			var annotation = PdfAnnot.FPDFPage_GetAnnot(page, index);
			Check(annotation != IntPtr.Zero, "Cannot retrieve annotation");
			try
			{
				// The subtype is never written, so the record must already match the existing
				// annotation's subtype.
				Check((int)value.Subtype == PdfAnnot.FPDFAnnot_GetSubtype(annotation), "Incorrect annotation subtype"); // value.Subtype must match
				SetAnnotationData(annotation, value);
			}
			finally
			{
				PdfAnnot.FPDFPage_CloseAnnot(annotation);
			}
		}

		public void SetAnnotation(int index, PdfAnnotation value)
		{
			CheckPageActive();
			SetAnnotation(page, index, value);
		}

		/// <summary>
		/// Checks that the library can create the record's subtype, creates a new annotation of it,
		/// writes the record and closes the handle.
		/// </summary>
		internal static void CreateAnnotation(IntPtr page, PdfAnnotation annotation)
		{
			Check(PdfAnnot.FPDFAnnot_IsSupportedSubtype((int)annotation.Subtype) != 0, "Unsupported annotation subtype");
			var annotationHandle = PdfAnnot.FPDFPage_CreateAnnot(page, (int)annotation.Subtype);
			Check(annotationHandle != IntPtr.Zero, "Cannot create annotation");
			try
			{
				SetAnnotationData(annotationHandle, annotation);
			}
			finally
			{
				PdfAnnot.FPDFPage_CloseAnnot(annotationHandle);
			}
		}

		public void CreateAnnotation(PdfAnnotation annotation)
		{
			CheckPageActive();
			CreateAnnotation(page, annotation);
		}

		internal static void DeleteAnnotation(IntPtr page, int index)
		{
			// The index is checked against the live count before removal; later annotations then
			// shift down by one.
			Check(index >= 0 && index < PdfAnnot.FPDFPage_GetAnnotCount(page), "Incorrect index");
			CheckPdf(PdfAnnot.FPDFPage_RemoveAnnot(page, index) != 0, "Cannot delete annotation");
		}

		public void DeleteAnnotation(int index)
		{
			CheckPageActive();
			DeleteAnnotation(page, index);
		}

		#endregion

		#endregion

		#region Forms

		/// <summary>
		/// Maps the library's form type constants to the enum; any other value becomes Unknown.
		/// </summary>
		private PdfFormType DecodeFormType(int formType)
		{
			switch (formType)
			{
				case PdfFormFill.FORMTYPE_NONE: return PdfFormType.None;
				case PdfFormFill.FORMTYPE_ACRO_FORM: return PdfFormType.AcroForm;
				case PdfFormFill.FORMTYPE_XFA_FULL: return PdfFormType.XfaFull;
				case PdfFormFill.FORMTYPE_XFA_FOREGROUND: return PdfFormType.XfaForeground;
				default: return PdfFormType.Unknown;
			}
		}

		[Browsable(false)]
		public PdfFormType FormType
		{
			get
			{
				CheckActive();
				return DecodeFormType(PdfFormFill.FPDF_GetFormType(document));
			}
		}

		[Browsable(false)]
		public bool IsTagged
		{
			get
			{
				CheckActive();
				return PdfCatalog.FPDFCatalog_IsTagged(document) != 0;
			}
		}

		/// <summary>
		/// Form fields are addressed by annotation index on the current page, so every annotation
		/// counts, not only form widgets.
		/// </summary>
		public int FormFieldCount
		{
			get
			{
				return AnnotationCount;
			}
		}

		/// <summary>
		/// Reads the annotation's V entry as UTF-16. It returns an empty string when the entry is
		/// absent or shorter than one character.
		/// </summary>
		internal static string GetFormField(IntPtr page, int index)
		{
			var handle = PdfAnnot.FPDFPage_GetAnnot(page, index);
			
			Check(true, "Cannot retrieve annotation");
			try
			{
				var length = PdfAnnot.FPDFAnnot_GetStringValue(handle, "V", IntPtr.Zero, 0);
				if (length >= 4)
				{
					var buffer = Marshal.AllocHGlobal((int)length);
					try
					{
						PdfAnnot.FPDFAnnot_GetStringValue(handle, "V", buffer, length);
						return IntPtrToString(buffer, length / 2 - 1);
					}
					finally
					{
						Marshal.FreeHGlobal(buffer);
					}
				}
			}
			finally
			{
				PdfAnnot.FPDFPage_CloseAnnot(handle);
			}
			return string.Empty;
		}

		internal static void SetFormField(IntPtr page, int index, string value)
		{
			var handle = PdfAnnot.FPDFPage_GetAnnot(page, index);
			Check(true, "Cannot retrieve annotation");
			try
			{
				Check(PdfAnnot.FPDFAnnot_SetStringValue(handle, "V", value) != 0, "Cannot set form field value");
			}
			finally
			{
				PdfAnnot.FPDFPage_CloseAnnot(handle);
			}
		}

		/// <summary>
		/// The flags are read through the form handle as well as the annotation, so they depend on
		/// a form environment set up with FormFill.
		/// </summary>
		internal static PdfFormFieldFlag GetFormFieldFlags(IntPtr form, IntPtr page, int index)
		{
			var handle = PdfAnnot.FPDFPage_GetAnnot(page, index);
			Check(true, "Cannot retrieve annotation");
			try
			{
				return (PdfFormFieldFlag)(PdfAnnot.FPDFAnnot_GetFormFieldFlags(form, handle));
			}
			finally
			{
				PdfAnnot.FPDFPage_CloseAnnot(handle);
			}
		}

		public string GetFormField(int index)
		{
			Check(index >= 0 && index < FormFieldCount, "Incorrect index");
			return GetFormField(Page, index);
		}

		public void SetFormField(int index, string value)
		{
			Check(index >= 0 && index < FormFieldCount, "Incorrect index");
			SetFormField(Page, index, value);
		}

		public PdfFormFieldFlag GetFormFieldFlags(int index)
		{
			Check(index >= 0 && index < FormFieldCount, "Incorrect index");
			return GetFormFieldFlags(FormHandle, Page, index);
		}

		#endregion

		#region Additional DLLs

		/// <summary>
		/// Loads the library file just long enough to look up the export, then frees it; returns
		/// false when the file cannot be loaded.
		/// </summary>
		private bool DllProcedureExists(string fileName, string procedureName)
		{
			var library = Kernel32.LoadLibrary(fileName);
			if (library != IntPtr.Zero)
			{
				try
				{
					var flushAddress = Kernel32.GetProcAddress(library, procedureName);
					return flushAddress != IntPtr.Zero;
				}
				finally
				{
					Kernel32.FreeLibrary(library);
				}
			}
			else
			{
				return false;
			}
		}

		[Browsable(false)]
		public bool XFA
		{
			get
			{
				// Probes pdfium.dll on every read, so each access loads and frees the library.
				return DllProcedureExists("pdfium.dll", "FPDF_LoadXFA");
			}
		}

		#endregion

		/// <summary>
		/// Maps each registered unmanaged callback struct to its owner so the static callbacks can
		/// find the instance. Entries are removed when their struct is freed, and Dispose removes
		/// any that remain.
		/// </summary>
		private static readonly Dictionary<IntPtr, Pdf> references = new Dictionary<IntPtr, Pdf>();
	}
}
