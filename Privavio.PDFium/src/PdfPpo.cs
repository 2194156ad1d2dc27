using System;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
	/// <summary>
	/// Pages Processing and Organization of PDFs
	/// </summary>
	public sealed class PdfPpo
	{
		#region Methods (3) 

		/// <summary>
		/// Import pages to a new document.
		/// </summary>
		/// <param name="dest_doc">
		/// 	A handle to the destination document for the
		/// 	pages.
		/// </param>
		/// <param name="src_doc">
		/// 	A handle to the document containing the pages
		/// 	to be imported.
		/// </param>
		/// <param name="pagerange">
		/// 	A page numbers string to be imported. A <c>NULL</c>
		/// 	value indicates all pages from the source
		/// 	document. A page numbers string is used to
		/// 	express page ranges. For example, "1,3,5-9"
		/// 	will specify the pages 1, 3, 5, 6, 7, 8, and
		/// 	9.
		/// </param>
		/// <param name="index">
		/// 	The page index at which to insert the first
		/// 	imported page into the destination document.
		/// 	The first page is index 0.
		/// </param>
		/// <returns>Returns <c>TRUE</c> on success.</returns>
		/// <remarks>
		/// 	Pages must be loaded before they can be imported.
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDF_ImportPages(
			IntPtr dest_doc,
			IntPtr src_doc,
			[MarshalAs(UnmanagedType.LPStr)] string pagerange,
			int index);

		/// <summary>
		/// Create an empty new PDF document and insert
		/// selected pages from the source document,
		/// which imposes all imported pages onto one
		/// output page.
		/// </summary>
		/// <param name="src_doc">
		/// 	Handle to the source document. Must
		/// 	not be <c>NULL</c>.
		/// </param>
		/// <param name="output_width">
		/// 	Desired output page width in points. The
		/// 	output is a self-contained PDF without any
		/// 	further connection to the source document.
		/// 	Therefore the caller must choose a size that
		/// 	allows reasonable viewing of the output for
		/// 	the caller's purposes. The value must be
		/// 	greater than 0.0.
		/// </param>
		/// <param name="output_height">
		/// 	Desired output page height in points. The
		/// 	same considerations as for output_width
		/// 	apply. The value must be greater than 0.0.
		/// </param>
		/// <param name="num_pages_on_x_axis">
		/// 	Number of source pages that are imposed in
		/// 	horizontal direction in the output page.
		/// 	Allowed values are 1, 2, 3, 4, 5, 6, 9,
		/// 	and 16.
		/// </param>
		/// <param name="num_pages_on_y_axis">
		/// 	Number of source pages that are imposed in
		/// 	vertical direction in the output page. Allowed
		/// 	values are 1, 2, 3, 4, 5, 6, 9, and 16.
		/// </param>
		/// <returns>
		/// 	Returns value of type FPDF_DOCUMENT, which is a handle
		/// 	to the new document, if the call succeeds. If it fails,
		/// 	<c>NULL</c> is returned. A <c>NULL</c> value
		/// 	indicates failure. Developers can call
		/// 	FPDF_GetLastError() to retrieve the reason
		/// 	why FPDF_ImportNPagesToOne() failed.
		/// </returns>
		/// <remarks>
		/// <para>
		/// 	The returned output document must be
		/// 	closed with FPDF_CloseDocument() when it is
		/// 	no longer used.
		/// </para> 
		/// 
		/// <para>
		/// 	Pages are laid out in rows from top to
		/// 	bottom and each row from to left to right.
		/// 	Pages are scaled down if necessary to fit
		/// 	into the output. Pages that are too small
		/// 	to fill an output cell are left unscaled.
		/// </para> 
		/// 
		/// <para>
		/// 	While this function does create a new
		/// 	document it does not import document
		/// 	level data like form fields or outlines.
		/// </para>
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FPDF_ImportNPagesToOne(
			IntPtr src_doc,
			float output_width,
			float output_height,
			uint num_pages_on_x_axis,
			uint num_pages_on_y_axis);

		/// <summary>
		/// Copy the viewer preferences from one document
		/// to another.
		/// </summary>
		/// <param name="dest_doc">
		/// 	Handle to the destination
		/// 	document.
		/// </param>
		/// <param name="src_doc">
		/// 	Handle to the source document.
		/// </param>
		/// <returns>
		/// 	Returns TRUE on success.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDF_CopyViewerPreferences(
			IntPtr dest_doc,
			IntPtr src_doc);
		#endregion Methods 
	}
}
