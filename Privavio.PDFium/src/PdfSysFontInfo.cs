using System;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
	/// <summary>
	/// System Font Info Interface
	/// </summary>
	public sealed class PdfSysFontInfo
	{
		#region Constants (3) 

		/// <summary>
		/// Entry layout of the table returned by FPDF_GetDefaultTTFMap; the native table ends with
		/// an entry whose charset is -1, so a reader must stop there.
		/// </summary>
		private struct FPDF_CharsetFontMap
		{
			public int charset;      // Character Set Enum value, see FXFONT_*_CHARSET above
			/// <summary>
			/// Points to a native ANSI string owned by the engine; it must be read with
			/// Marshal.PtrToStringAnsi and never freed.
			/// </summary>
			public IntPtr fontname;  // Name of default font to use with that charset
		}

		// Character sets
		public const int FXFONT_ANSI_CHARSET = 0;
		/// <summary>
		/// Charset values arrive from native code as plain ints, so MapFont and GetFontCharset
		/// should be compared against these constants.
		/// </summary>
		public const int FXFONT_DEFAULT_CHARSET = 1;
		public const int FXFONT_SYMBOL_CHARSET = 2;
		public const int FXFONT_SHIFTJIS_CHARSET = 128;           // Japanese Kanji / Kana character set.
		public const int FXFONT_HANGEUL_CHARSET = 129;            // Hangul (Wansung) character set.
		public const int FXFONT_GB2312_CHARSET = 134;             // Chinese Simplified character set.
		public const int FXFONT_CHINESEBIG5_CHARSET = 136;        // Chinese Traditional character set.

		// Font pitch and family flags
		public const int FXFONT_FF_FIXEDPITCH = (1 << 0);  // Flag for FixedPitch fonts in PDF
		/// <summary>
		/// Pitch and family flags combine with bitwise OR. Script is 4 &lt;&lt; 4, which equals 64,
		/// and the family occupies the bits from 4 upward.
		/// </summary>
		public const int FXFONT_FF_ROMAN = (1 << 4);  // Flag for Roman fonts in PDF
		public const int FXFONT_FF_SCRIPT = (4 << 4);  // Flag for Script fonts in PDF

		// Typical font weights.
		public const int FXFONT_FW_NORMAL = 400;
		public const int FXFONT_FW_BOLD = 700;
		#endregion Constants 

		#region Methods (6) 

		/// <summary>
		/// Get a special charset font map from system. It is how
		/// FPDF_LoadCIDType2Font work, if pEncoding -> Embedding is
		/// NULL.
		/// </summary>
		/// <returns>Default TTF font map, it's an array of
		/// 	FPDF_CharsetFontMap, and ends with charset=-1.
		/// </returns>
		  [DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FPDF_GetDefaultTTFMap();

		/// <summary>
		/// Add a system font to the system font info interface,
		/// implementation can call this function to add system font.
		/// </summary>
		/// <param name="mapper">
		/// 	Pointer to the FPDF_SYSFONTINFO structure.
		/// </param>
		/// <param name="face">Font face name.</param>
		/// <param name="charset">
		/// 	Font character set.
		/// </param>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void FPDF_AddInstalledFont(IntPtr mapper,
													 [MarshalAs(UnmanagedType.LPStr)]string face,
													 int charset);


		/// <summary>
		/// Let PDFium use font info.
		/// </summary>
		/// <param name="pFontInfo">
		/// 	The system font info to be stored: a FPDF_SYSFONTINFO written to unmanaged memory
		/// 	(Marshal.StructureToPtr), which the engine keeps, so the memory and its delegates
		/// 	must stay alive while the engine uses it.
		/// </param>
		/// <remarks>
		/// The system-supplied font from FPDF_SYSFONTINFO::MapFont will be
		/// returned if no font can be retrieved from FPDF_GetFont, which means that
		/// PDFium's font substitution is not used in this case.
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void FPDF_SetSystemFontInfo(
			IntPtr pFontInfo);

		/// <summary>
		/// Get default system font info interface for current
		/// platform.
		/// </summary>
		/// <returns>
		/// 	Pointer to a FPDF_SYSFONTINFO structure.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FPDF_GetDefaultSystemFontInfo();

		/// <summary>
		/// Free default system font info interface.
		/// </summary>
		/// <param name="pFontInfo">
		/// 	Pointer to a FPDF_SYSFONTINFO structure, as FPDF_GetDefaultSystemFontInfo returned it.
		/// </param>
		/// <remarks>
		/// <para>
		/// 	The default system font info interface is a static object.
		/// </para> 
		/// 
		/// <para>
		/// 	As there are potentially multiple PdfDocument objects, it is
		/// 	possible to be called multiple times.
		/// </para>
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void FPDF_FreeDefaultSystemFontInfo(
			IntPtr pFontInfo);
		#endregion Methods 

		#region Structs (1) 

		/// <summary>
		/// Interface for getting system font information and font mapping
		/// </summary>
		/// <version>1</version>
		/// <remarks>
		/// <para>
		/// 	Implementations can call <c>FPDF_AddInstalledFont()</c> to add font
		/// 	to system font list in PdfDocument.
		/// </para> 
		/// 
		/// <para>
		/// 	<c>PdfDocument</c> can call <c>FPDF_SetSystemFontInfo()</c> after
		/// 	<c>FPDF_InitLibraryWithConfig()</c> to set user-supplied font info, or
		/// 	maybe <c>FPDF_GetDefaultSystemFontInfo()</c> to set default font info.
		/// </para>
		/// </remarks>
		[StructLayout(LayoutKind.Sequential)]
		public struct FPDF_SYSFONTINFO
		{
			/// <summary>
			/// Version of this callback table; the documented version is 1 and must be set before
			/// the structure is handed to the engine.
			/// </summary>
			public int version;

			/// <summary>
			/// Release the interface once it is no longer used.
			/// </summary>
			/// <param name="pThis">
			/// 	Pointer to the FPDF_SYSFONTINFO structure.
			/// </param>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate void ReleaseDelegate(ref FPDF_SYSFONTINFO pThis);
			/// <summary>
			/// Called once the engine no longer needs the interface; all delegates below must stay
			/// reachable until this callback has run.
			/// </summary>
			public ReleaseDelegate Release;

			/// <summary>
			/// Enumerate all the fonts in the system
			/// </summary>
			/// <param name="pThis">
			/// 	Pointer to the FPDF_SYSFONTINFO structure.
			/// </param>
			/// <param name="pMapper">
			/// 	An opaque pointer of font mapper.
			/// </param>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate void EnumFontsDelegate(ref FPDF_SYSFONTINFO pThis,
												 IntPtr pMapper);
			public EnumFontsDelegate EnumFonts;

			/// <summary>
			/// Use the system font mapper to get a font handle from
			/// requirements.
			/// </summary>
			/// <param name="pThis">
			/// 	Pointer to the FPDF_SYSFONTINFO structure.
			/// </param>
			/// <param name="weight">
			/// 	The font weight. See FXFONT_FW_* constants.
			/// </param>
			/// <param name="bItalic">Italic option.</param>
			/// <param name="charset">
			/// 	Character set identifier. See FXFONT_*_CHARSET
			/// 	constants.
			/// </param>
			/// <param name="pitch_family">
			/// 	Pitch and family flags. See FXFONT_FF_* constants.
			/// </param>
			/// <param name="face">
			/// 	The font face name.
			/// </param>
			/// <param name="bExact">
			/// 	Absolute match.
			/// </param>
			/// <returns>
			/// 	An opaque pointer for font handle, or <c>NULL</c> if system
			/// 	mapping is not supported.
			/// </returns>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate IntPtr MapFontDelegate(ref FPDF_SYSFONTINFO pThis,
												  int weight,
												  int bItalic,
												  int charset,
												  int pitch_family,
												  IntPtr face,
												  out int bExact);
			/// <summary>
			/// The face argument is a native ANSI string pointer. Set bExact to nonzero only if the
			/// returned font matches the requested face.
			/// </summary>
			public MapFontDelegate MapFont;

			/// <summary>
			/// Get a font handle by its face name and charset
			/// </summary>
			/// <param name="pThis">
			/// 	Pointer to the FPDF_SYSFONTINFO structure.
			/// </param>
			/// <param name="face">
			/// 	The font face name.
			/// </param>
			/// <returns>
			/// 	An opaque pointer for font handle, or NULL if system
			/// 	mapping is not supported.
			/// </returns>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate IntPtr GetFontDelegate(ref FPDF_SYSFONTINFO pThis,
												  IntPtr face);
			/// <summary>
			/// The returned handle is opaque to the engine and is later passed back to GetFontData,
			/// GetFaceName, GetFontCharset and DeleteFont.
			/// </summary>
			public GetFontDelegate GetFont;

			/// <summary>
			/// Get font data from a font.
			/// </summary>
			/// <param name="pThis">
			/// 	Pointer to the FPDF_SYSFONTINFO structure.
			/// </param>
			/// <param name="hFont">
			/// 	The font handle.
			/// </param>
			/// <param name="table">
			/// 	Font table to be fetched. OpenType tag e.g. "cmap". 4
			/// 	bytes tag need to be written from first to fourth bytes.
			/// 	Zero for entire font file.
			/// </param>
			/// <param name="buffer">
			/// 	Buffer for holding font data. If NULL, returns the size
			/// 	of the buffer.
			/// </param>
			/// <param name="buf_size">
			/// 	Size of buffer. If 0, returns the size of the buffer.
			/// </param>
			/// <returns>
			/// 	Returns the size of font data if succeed. 0 if failed.
			/// </returns>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate uint GetFontDataDelegate(ref FPDF_SYSFONTINFO pThis,
													IntPtr hFont,
													uint table,
													IntPtr buffer,
													uint buf_size);
			/// <summary>
			/// Supports two calls: first call with a null buffer or zero size to get the required
			/// length, then allocate that many bytes and call again. A table of 0 means the whole
			/// font file.
			/// </summary>
			public GetFontDataDelegate GetFontData;

			/// <summary>
			/// Get the font's face name.
			/// </summary>
			/// <param name="pThis">
			/// 	Pointer to the FPDF_SYSFONTINFO structure.
			/// </param>
			/// <param name="hFont">
			/// 	The font handle.
			/// </param>
			/// <param name="buffer">
			/// 	The buffer to receive font face name. If <c>NULL</c>,
			/// 	returns the size of the buffer.
			/// </param>
			/// <param name="buf_size">
			/// 	The size of the buffer. If 0, returns the size of the rBuffer
			/// </param>
			/// <returns>
			/// 	Returns the size of font face name if succeed. 0 if failed.
			/// </returns>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate uint GetFaceNameDelegate(ref FPDF_SYSFONTINFO pThis,
													IntPtr hFont,
													IntPtr buffer,
													uint buf_size);
			/// <summary>
			/// Uses the same two-call pattern as GetFontData, and a return of 0 signals failure.
			/// </summary>
			public GetFaceNameDelegate GetFaceName;

			/// <summary>
			/// Get the font's character set information.
			/// </summary>
			/// <param name="pThis">
			/// 	Pointer to the FPDF_SYSFONTINFO structure.
			/// </param>
			/// <param name="hFont">
			/// 	The font handle.
			/// </param>
			/// <returns>
			/// 	Returns the character set information.
			/// </returns>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate int GetFontCharsetDelegate(ref FPDF_SYSFONTINFO pThis,
														IntPtr hFont);
			/// <summary>
			/// Must return one of the FXFONT_*_CHARSET values, for example 128 for Shift-JIS.
			/// </summary>
			public GetFontCharsetDelegate GetFontCharset;


			/// <summary>
			/// Delete a font handle.
			/// </summary>
			/// <param name="pThis">
			/// 	Pointer to the FPDF_SYSFONTINFO structure.
			/// </param>
			/// <param name="hFont">
			/// 	The font handle.
			/// </param>
			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate void DeleteFontDelegate(ref FPDF_SYSFONTINFO pThis,
												 IntPtr hFont);
			/// <summary>
			/// Ends the life of an hFont created by MapFont or GetFont; the engine does not use the
			/// handle after this call.
			/// </summary>
			public DeleteFontDelegate DeleteFont;
		};
		#endregion Structs 
	}
}
