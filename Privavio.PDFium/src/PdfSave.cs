using System;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
	/// <summary>
	/// Save Structured Document and Custom File Writing
	/// </summary>
	public sealed class PdfSave
	{
		#region Fields (3) 

		/// <summary>
		/// These are distinct values rather than bits, so pass exactly one of them and never an OR
		/// of several.
		/// </summary>
		public const int FPDF_INCREMENTAL = 1;
		public const int FPDF_NO_INCREMENTAL = 2;
		public const int FPDF_REMOVE_SECURITY = 3;

		#endregion Fields 

		#region Methods (2) 

		/// <summary>
		/// Save the document as a copy.
		/// </summary>
		/// <param name="document">Handle to the document. Returned by
		/// 	FPDF_LoadDocument() or FPDF_CreateNewDocument().
		/// </param>
		/// <param name="pFileWrite">
		/// 	A pointer to a custom file write structure.
		/// </param>
		/// <param name="flags">Flags above that
		///		Dictate how the file saving is to occur: Valid
		///		flags:
		///		- FPDF_INCREMENTAL
		///		- FPDF_NO_INCREMENTAL
		///		- FPDF_REMOVE_SECURITY
		/// </param>
		/// <returns>
		/// 	Returns TRUE upon success or FALSE the flag that's not
		/// 	acceptable is provided:
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDF_SaveAsCopy(IntPtr document,
													IntPtr pFileWrite, uint flags);

		/// <summary>
		/// Save as copy with a specific PDF version.
		/// </summary>
		/// <param name="document">
		/// 	Handle to the document. Returned by
		/// 	FPDF_LoadDocument() or FPDF_CreateNewDocument().
		/// </param>
		/// <param name="pFileWrite">
		/// 	A pointer to a custom file write structure.
		/// </param>
		/// <param name="flags">
		/// 	Flags above that dictate how the file saving is to
		/// 	occur.
		/// </param>
		/// <param name="fileVersion">
		/// 	FPDF IDs of desired
		/// 	PDF version.
		/// </param>
		/// <returns>TRUE if successful.</returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDF_SaveWithVersion(
			IntPtr document,
			IntPtr pFileWrite,
			uint flags,
			int fileVersion);

		#endregion Methods 

		#region Structs (1) 

		/// <summary>
		/// Custom file write.
		/// </summary>
		/// <version>1</version>
		[StructLayout(LayoutKind.Sequential)]
		public struct FPDF_FILEWRITE
		{
			#region Fields (2) 

			/// <summary>
			/// File write version.
			/// </summary>
			public int version;

			/// <summary>
			/// Receives output in chunks of size bytes starting at pData; return nonzero on
			/// success, since a zero return is treated as a failed write.
			/// </summary>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate int WriteBlockDelegate(IntPtr pThis, IntPtr pData,
												  uint size);
			/// <summary>
			/// Keep the delegate alive until the save call returns, or native code will call into a
			/// collected thunk.
			/// </summary>
			public WriteBlockDelegate WriteBlock;

			#endregion Fields 
		};

		#endregion Structs 
	}
}
