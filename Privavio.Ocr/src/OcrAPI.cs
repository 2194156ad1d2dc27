/*
 * Declares the managed side of a native OCR library: sequential structs that mirror its result
 * records, a progress callback type, and static cdecl entry points. A handle from New is the api
 * argument to most calls. Results come back either as raw text pointers or as a count plus a
 * pointer to a native record array. Nothing here converts, copies or frees native memory; that is
 * left to callers, with Delete functions declared for strings, string arrays, boxes, each item
 * array and the PDF renderer.
 */
using System;
using System.Runtime.InteropServices;

namespace Privavio.Ocr
{
	internal sealed class OcrAPI
	{
		/// <summary>
		/// Every DllImport refers to this constant, so renaming it moves them all. The library is
		/// located on the first call into it, so a missing file surfaces then as
		/// DllNotFoundException, not when the class loads.
		/// </summary>
		internal const string Ocr = "ocr.dll";
		
		/// <summary>
		/// Fields lie in declaration order, so any reorder shifts every later offset. The eleven
		/// flag bytes plus five padding bytes make a 16-byte run, so in a 64-bit process the struct
		/// is 24 + 16 + 16 = 56 bytes, and 48 in a 32-bit one. Text and FontName stay raw pointers
		/// after marshalling.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct WordItem
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
			public int PointSize;
			public float Confidence;
			public IntPtr Text;
			public IntPtr FontName;
			public byte IsBold;
			public byte IsItalic;
			public byte IsUnderlined;
			public byte IsMonospace;
			public byte IsSerif;
			public byte IsSmallCaps;
			public byte IsDropCap;
			public byte IsSubscript;
			public byte IsSuperscript;
			public byte IsNumeric;
			public byte IsFromDictionary;
			public byte Padding1;
			public byte Padding2;
			public byte Padding3;
			public byte Padding4;
			public byte Padding5;
		}
		
		/// <summary>
		/// Unlike the item records, Box holds Width and Height rather than Right and Bottom, so
		/// edges from one cannot be copied straight into the other.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct Box
		{
			public int Left;
			public int Top;
			public int Width;
			public int Height;
		}
		
		/// <summary>
		/// In a 64-bit process this is four ints (16), a pointer (24), two floats (32) and three
		/// ints (44), aligned up to 48; in a 32-bit one it is 40.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct TextLineItem
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
			public IntPtr Text;
			public float Confidence;
			public float DeskewAngle;
			public int Orientation;
			public int WritingDirection;
			public int TextLineOrder;
		}
		
		/// <summary>
		/// Padding1 ends the flag bytes on a 4-byte boundary, so the struct is 16 + 8 + 4 + 4 + 4 +
		/// 16 + 4 = 56 bytes in a 64-bit process and 52 in a 32-bit one.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct ParagraphItem
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
			public IntPtr Text;
			public float Confidence;
			public int FirstLineIndent;
			public float DeskewAngle;
			public int Justification;
			public int Orientation;
			public int WritingDirection;
			public int TextLineOrder;
			public byte IsListItem;
			public byte IsCrown;
			public byte IsLeftToRight;
			public byte Padding1;
		}
		
		/// <summary>
		/// 28 bytes of data, rounded to 32 in a 64-bit process by the pointer's alignment; 24 in a
		/// 32-bit one.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct SymbolItem
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
			public IntPtr Text;
			public float Confidence;
		}
		
		/// <summary>
		/// Same fields and layout as TextLineItem, so it is also 48 bytes in a 64-bit process, yet
		/// the two remain distinct types.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct BlockItem
		{ 
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
			public IntPtr Text;
			public float Confidence;
			public float DeskewAngle;
			public int Orientation;
			public int WritingDirection;
			public int TextLineOrder;
		}
		
		/// <summary>
		/// 16 bytes in a 64-bit process (pointer, float, 4 alignment bytes) and 8 in a 32-bit one.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct ChoiceItem
		{
			public IntPtr Text;
			public float Confidence;
		}
		
		/// <summary>
		/// Choices is a raw pointer, so marshalling this struct copies no choice entries, and
		/// ChoiceCount is the only size carried with it. In a 64-bit process Choices sits at offset
		/// 32, making 40 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct SymbolChoiceItem
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
			public IntPtr Text;
			public float Confidence;
			public int ChoiceCount;
			public IntPtr Choices;
		
		}
		
		/// <summary>
		/// The marshaller keeps a delegate alive only during the call it is passed to, so an
		/// instance the native side may call later must be held in a managed reference. Its bool
		/// return is marshalled as a 4-byte value.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate bool Progress(IntPtr ocr, 
		                                int progress,
		                                int wordCount);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr New(out int version);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Delete(IntPtr api);
		
		/// <summary>
		/// The version getters take no handle. Returning IntPtr rather than string stops the
		/// marshaller from freeing the buffer with CoTaskMemFree, as it would for a string return.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetTesseractVersion();
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetLeptonicaVersion();
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetImagelibVersions();
		
		/// <summary>
		/// The Ocr argument, a GCHandle of the component, is handed back unchanged to each progress
		/// callback.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool Recognize(IntPtr api, Progress progress, IntPtr ocr);
		
		/// <summary>
		/// Each byte[] is passed as a pointer to its first element with no length, so any
		/// terminator the native side relies on must be inside the array. The encoding is the
		/// caller's choice.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetInputName(IntPtr api, byte[] name);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetOutputName(IntPtr api, byte[] name);
		
		/// <summary>
		/// bool results here and out bool in GetBoolVariable use the default 4-byte marshalling.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool SetVariable(IntPtr api, byte[] name, byte[] value);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool GetIntVariable(IntPtr api, byte[] name, out int value);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool GetBoolVariable(IntPtr api, byte[] name, out bool value);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool GetDoubleVariable(IntPtr api, byte[] name, out double value);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetStringVariable(IntPtr api, byte[] name);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool PrintVariables(IntPtr api, byte[] fileName);

		/// <summary>
		/// variableNames and variableValues are raw pointers. The caller must build the native
		/// arrays of string pointers, keep them allocated for the call and free them afterwards.
		/// variableCount is the only length passed.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Init(IntPtr api, 
		                                byte[] datapath, 
		                                byte[] language,
		                                int engineMode,
		                                int variableCount, 
		                                IntPtr variableNames, 
		                                IntPtr variableValues);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void ReadConfigFile(IntPtr api, byte[] filename);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetPageSegMode(IntPtr api, int mode);

		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetPageSegMode(IntPtr api);

		/// <summary>
		/// Takes bytesPerPixel and bytesPerLine before the rectangle, whereas SetImage puts width
		/// and height first. All are int, so a swapped argument still compiles.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Rect(IntPtr api, 
		                                   IntPtr imageData,
		                                   int bytesPerPixel,
		                                   int bytesPerLine,
		                                   int left,
		                                   int top,
		                                   int width,
		                                   int height);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeleteString(IntPtr str);
		
		/// <summary>
		/// bytesPerLine is the row stride and can exceed width × bytesPerPixel. A 101-pixel row at
		/// 3 bytes per pixel holds 303 bytes, but with 4-byte row alignment the stride is 304.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetImage(IntPtr api, 
		                                     IntPtr imageData,
		                                     int width,
		                                     int height,
		                                     int bytesPerPixel,
		                                     int bytesPerLine);

		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool SetImageFile(IntPtr api, byte[] fileName, int page);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetRectangle(IntPtr api, int left, int top, int width, int height);
		
		/// <summary>
		/// The text getters return IntPtr, so the caller reads the bytes with Marshal and picks the
		/// decoding.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetUTF8Text(IntPtr api);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetHOCRText(IntPtr api, int pageNumber);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetBoxText(IntPtr api, int pageNumber);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetTSVText(IntPtr api, int pageNumber);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetUNLVText(IntPtr api);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetAltoText(IntPtr api, int pageNumber);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int MeanTextConf(IntPtr api);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Clear(IntPtr api);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void End(IntPtr api);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int IsValidWord(IntPtr api, byte[] word);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool GetTextDirection(IntPtr api, out int offset, out float slope);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetUnichar(IntPtr api, int unicharId);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetInitLanguages(IntPtr api);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetMinOrientationMargin(IntPtr api, double margin);
		
		/// <summary>
		/// GetRegions through GetConnectedComponents each return a count and write a pointer.
		/// DeleteBoxes takes that pointer without a count, unlike the item and string-array
		/// deletes.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetRegions(IntPtr api, out IntPtr regions);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetWords(IntPtr api, out IntPtr words);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetTextLines(IntPtr api, out IntPtr textLines);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetStrips(IntPtr api, out IntPtr strips);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetConnectedComponents(IntPtr api, out IntPtr connectedComponents);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeleteBoxes(IntPtr boxes);
		
		/// <summary>
		/// DeleteStringArray takes back both the pointer written here and the returned count.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetLoadedLanguages(IntPtr api, out IntPtr languages);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetAvailableLanguages(IntPtr api, out IntPtr languages);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeleteStringArray(IntPtr stringArray, int size);
		
		/// <summary>
		/// Element i starts at i × Marshal.SizeOf(typeof(WordItem)), so in a 64-bit process word 3
		/// begins at byte 168. DeleteWordItems takes the same pointer and count.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetWordItems(IntPtr api, out IntPtr items);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeleteWordItems(IntPtr items, int size);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool AnalyseLayout(IntPtr api,
		                                          out int orientation,
		                                          out int direction,
		                                          out int order,
		                                          out float deskewAngle);
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int PageCount(byte[] fileName);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void ClearPersistentCache();
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetSourceResolution(IntPtr api, int ppi);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool IsValidCharacter(IntPtr api, byte[] utf8Character);

		/// <summary>
		/// The paragraph, line, symbol, block and symbol-choice getters follow the GetWordItems
		/// pattern. Element size comes from the matching struct above.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetParagraphItems(IntPtr api, out IntPtr items);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeleteParagraphItems(IntPtr items, int size);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetTextLineItems(IntPtr api, out IntPtr items);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeleteTextLineItems(IntPtr items, int size);

		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetSymbolItems(IntPtr api, out IntPtr items);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeleteSymbolItems(IntPtr items, int size);

		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetBlockItems(IntPtr api, out IntPtr items);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeleteBlockItems(IntPtr items, int size);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int GetSymbolChoiceItems(IntPtr api, out IntPtr items);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeleteSymbolChoiceItems(IntPtr items, int size);		
		
		/// <summary>
		/// Returns a renderer handle separate from the api handle. AddImage takes both as IntPtr,
		/// so swapping them compiles.
		/// </summary>
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr CreatePdfRenderer(IntPtr api, byte[] outputBase, bool textOnly);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DeletePdfRenderer(IntPtr pdfRenderer);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool BeginDocument(IntPtr pdfRenderer, byte[] title);
		 
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool EndDocument(IntPtr pdfRenderer);
		
		[DllImport(OcrAPI.Ocr, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool AddImage(IntPtr pdfRenderer, IntPtr api);
	}
}
