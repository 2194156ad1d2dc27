using System;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
	/// <summary>
	/// Converts between the engine's character indices and Unicode text indices, which can differ
	/// because of generated or combined characters; both directions return -1 on error.
	/// </summary>
	public sealed class PdfSearchEx
	{
		#region Methods (2) 

		/// <summary>
		/// Get the character index in a text page meant to a text 
		/// string.
		/// </summary>
		/// <param name="text_page">
		/// 	Handle to a text page information structure.
		/// 	Returned by FPDFText_LoadPage function.
		/// </param>
		/// <param name="nTextIndex">
		/// 	Unicode character index.
		/// </param>
		/// <returns>
		/// 	((-1 for error)) the character index in the text page.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDFText_GetCharIndexFromTextIndex(
			IntPtr text_page,
			int nTextIndex);

		/// <summary>
		/// Get the Unicode character index in a string meant to the 
		/// character index in a text page.
		/// </summary>
		/// <param name="text_page">
		/// 	Handle to a text page information structure.
		/// 	Returned by FPDFText_LoadPage function.
		/// </param>
		/// <param name="nCharIndex">
		/// 	character index in the text page.
		/// </param>
		/// <returns>
		/// 	((-1 value for error)) the Unicode character index in the string.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDFText_GetTextIndexFromCharIndex(
			IntPtr text_page,
			int nCharIndex);
		#endregion Methods 
	}
}
