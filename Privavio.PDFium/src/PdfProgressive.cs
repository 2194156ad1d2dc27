using System;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
	/// <summary>
	/// Process Progressively
	/// </summary>
	public sealed class PdfProgressive
	{
		#region Methods (5) 

		/// <summary>
		/// Start render page contents to a device independent
		/// bitmap progressively with a specified region.
		/// </summary>
		/// <param name="bitmap">
		/// 	Handle to the device independent bitmap (as the output
		/// 	buffer). Bitmap handle can be created by
		/// 	FPDFBitmap_Create().
		/// </param>
		/// <param name="page">
		/// 	Handle to the page. Returned by FPDF_LoadPage().
		/// </param>
		/// <param name="start_x">Left pixel position of the
		/// 	display area in the device coordinate
		/// 	system.
		/// </param>
		/// <param name="start_y">
		/// 	Top pixel position of the display area in the
		/// 	device coordinate system.
		/// </param>
		/// <param name="size_x">Horizontal size (in pixels) for displaying
		/// 	the page.
		/// </param>
		/// <param name="size_y">Vertical size (in pixels) for displaying
		/// 	the page.
		/// </param>
		/// <param name="rotate">
		/// 	Page orientation:
		/// 	0 (normal),
		/// 	1 (rotated 90 degrees clockwise),
		/// 	2 (rotated 180 degrees),
		/// 	3 (rotated 90 degrees counter-clockwise).
		/// </param>
		/// <param name="flags">
		/// 	Refer to the "FPDFPage_RenderPageBitmapWithMatrix" function.
		/// </param>
		/// <param name="pause">
		/// 	The pointer to an FSDKPause variable.
		/// </param>
		/// <returns>
		/// 	Returns the render-progressive status code values:
		/// 	FPDF_RENDER_READY - to be continued,
		/// 	FPDF_RENDER_TOBECOUNTINUED - to be continued,
		/// 	FPDF_RENDER_DONE - render completes,
		/// 	FPDF_RENDER_FAILED - render fails or calls with
		/// 	invalid parameters.
		/// </returns>
		/// <remarks>
		/// <para>
		/// 	This function should be called before calling
		/// 	FPDF_RenderPage_Continue() function to continue the page
		/// 	rendering.
		/// </para> 
		/// 
		/// <para>
		/// 	Application must call FPDF_RenderPage_Close() when all
		/// 	rendering steps finished to pair the work of
		/// 	successful FPDF_RenderPageBitmap_Start() calling.
		/// </para> 
		/// 
		/// <para>
		/// 	The FSDKPause structure for pause params calling
		/// 	requirements :
		/// </para> 
		/// 
		/// <para>
		/// 	If an app implements progress bar in pause function, the app
		/// 	needs to maintain progress bar's progress information in the
		/// 	user defined data structure. It is because the rendering can
		/// 	fail, then app can draw the progress bar to incomplete mark
		/// 	since last rendering position.
		/// </para>
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDF_RenderPageBitmap_Start(
			IntPtr bitmap,
			IntPtr page,
			int start_x,
			int start_y,
			int size_x,
			int size_y,
			int rotate,
			int flags,
			ref IFSDK_PAUSE pause);

		/// <summary>
		/// Continue rendering a PDF page or widget.
		/// </summary>
		/// <param name="page">
		/// 	Handle to the page. Returned by FPDF_LoadPage().
		/// </param>
		/// <param name="pause">
		/// 	Pointer to an IFSDK_PAUSE variable.
		/// </param>
		/// <returns>
		/// 	Returns the render-progressive status code values:
		/// 	FPDF_RENDER_READY - to be continued,
		/// 	FPDF_RENDER_TOBECOUNTINUED - to be continued,
		/// 	FPDF_RENDER_DONE - render completes,
		/// 	FPDF_RENDER_FAILED - render fails or calls with
		/// 	invalid parameters.
		/// </returns>
		/// <remarks>
		/// <para>
		/// 	This function is called after FPDF_RenderPageBitmap_Start
		/// 	to progressively complete rendering.
		/// </para> 
		/// 
		/// <para>
		/// 	Application must call FPDF_RenderPage_Close() when all
		/// 	rendering steps finished to pair the work of
		/// 	successful FPDF_RenderPageBitmap_Start() calling.
		/// </para>
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDF_RenderPage_Continue(
			IntPtr page,
			ref IFSDK_PAUSE pause);

		/// <summary>
		/// Release the resource allocate during page rendering.
		/// </summary>
		/// <param name="page">
		/// 	Handle to the page. Returned by FPDF_LoadPage().
		/// </param>
		/// <remarks>
		/// <para>
		/// 	Application must call FPDF_RenderPage_Close() when all
		/// 	rendering steps finished to pair the work of
		/// 	successful FPDF_RenderPageBitmap_Start() calling.
		/// </para>
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void FPDF_RenderPage_Close(IntPtr page);


		/// <summary>
		/// IFSDK_PAUSE - Pause for getting replaced
		/// </summary>
		/// <version>1</version>
		/// <remarks>
		/// <para>
		/// 	The purpose of IFSDK_PAUSE is supporting client's pausing the
		/// 	process of rendering, and returns in a while.
		/// </para> 
		/// 
		/// <para>
		/// 	It is organized in a way like feedback : a value returned by
		/// 	callback is corresponding to the SDK behaviour. By default,
		/// 	whether SDK should pause or not, we set all callbacks to
		/// 	resume.
		/// </para>
		/// 
		/// <para>
		/// 	When NeedToPauseNow field in the structure is NULL, the process
		/// 	rendering won't pause.
		/// </para>
		/// 
		/// <para>
		/// 	If the returned value of callbacks reQuires process pausing,
		/// 	SDK calls again later interval.
		/// </para>
		/// </remarks>
		[StructLayout(LayoutKind.Sequential)]
		public struct IFSDK_PAUSE
		{
			/// <summary>
			/// Interface version expected by the engine; the documented version of this structure
			/// is 1.
			/// </summary>
			public int version;

			/// <summary>
			/// Invoked from native code during rendering; a nonzero return asks the engine to pause
			/// and hand control back to the caller.
			/// </summary>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate int NeedToPauseNowDelegate(
				ref IFSDK_PAUSE pThis);
			/// <summary>
			/// The marshaled delegate must stay referenced for as long as rendering can call it; if
			/// it is collected, the native pointer will dangle.
			/// </summary>
			public NeedToPauseNowDelegate NeedToPauseNow;
			/// <summary>
			/// Opaque caller data that the engine never interprets, useful for progress state kept
			/// between calls.
			/// </summary>
			public IntPtr user;
		};


		/// <summary>
		///  return values for FPDF_RenderPageBitmap_Start() and FPDF_RenderPage_Continue().
		/// </summary>
		public const int FPDF_RENDER_READY = 0;
		/// <summary>
		/// The constant is named TOBECONTINUED while the method comments spell it TOBECOUNTINUED;
		/// both refer to this value. When it is returned, call FPDF_RenderPage_Continue again.
		/// </summary>
		public const int FPDF_RENDER_TOBECONTINUED = 1;
		/// <summary>
		/// DONE and FAILED both end the render loop, and either one still requires
		/// FPDF_RenderPage_Close on the page.
		/// </summary>
		public const int FPDF_RENDER_DONE = 2;
		public const int FPDF_RENDER_FAILED = 3;
		#endregion Methods 
	}
}
