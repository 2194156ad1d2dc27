using System;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
	/// <summary>
	/// Function related to Thumbnail.
	/// </summary>
	public sealed class PdfThumbnail
	{
		#region Methods (3) 

		/// <summary>
		/// Get the decoded image data of a page's embedded
		/// thumbnail.
		/// </summary>
		/// <param name="page">Handle to a page.</param>
		/// <param name="buffer">
		/// 	Buffer for holding the decoded image data.
		/// </param>
		/// <param name="buflen">
		/// 	Length of the buffer in bytes.
		/// </param>
		/// <returns>
		/// 	Returns the decoded image length in bytes.  If
		/// 	the specified buffer is not large enough, this
		/// 	method will return the necessary size for the copy
		/// 	and not perform the copy.
		/// </returns>
		/// <remarks>
		/// 	Returns 0 if the page has no embedded thumbnail.
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint FPDFPage_GetDecodedThumbnailData(
			IntPtr page,
			IntPtr buffer,
			uint buflen);


		/// <summary>
		/// Get the raw image data of a page's embedded thumbnail.
		/// </summary>
		/// <param name="page">Handle to a page.</param>
		/// <param name="buffer">
		/// 	Buffer for holding the raw image data.
		/// </param>
		/// <param name="buflen">
		/// 	Length of the buffer in bytes.
		/// </param>
		/// <returns>
		/// 	Returns the raw image length in bytes.  If
		/// 	the specified buffer is not large enough, this
		/// 	method will return the necessary size for the copy
		/// 	and not perform the copy.
		/// </returns>
		/// <remarks>
		/// <para>
		/// 	Returns 0 if the page has no embedded thumbnail.
		/// </para> 
		/// 
		/// <para>
		/// 	Returns 0 if the page has no
		/// 	embedded thumbnail.
		/// </para>
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint FPDFPage_GetRawThumbnailData(
			IntPtr page,
			IntPtr buffer,
			uint buflen);


		/// <summary>
		/// Returns a representation of a page's embedded thumbnail
		/// if one is provided. If a thumbnail is not embedded or if
		/// thumbnail bitmap cannot be decoded, then null is returned.
		/// </summary>
		/// <param name="page">Handle to a page.</param>
		/// <returns>
		/// 	A handle to a PDFium Bitmap representation of the embedded
		/// 	thumbnail
		/// </returns>
		/// <remarks>
		/// 	The caller is responsible for freeing the bitmap.
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FPDFPage_GetThumbnailAsBitmap(IntPtr page);
		#endregion Methods 
	}
}
