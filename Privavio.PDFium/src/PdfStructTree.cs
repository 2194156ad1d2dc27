using System;
using System.Runtime.InteropServices;

namespace Privavio.PDFium
{
	/// <summary>
	/// Functions related to Structure Tree
	/// </summary>
	public sealed class PdfStructTree
	{
		#region Methods (8) 

		/// <summary>
		/// Get the structure tree for a page.
		/// </summary>
		/// <param name="page">
		/// 	Handle to the page, as returned by <c>FPDF_LoadPage()</c>.
		/// </param>
		/// <returns>
		/// 	A handle to the structure tree or <c>NULL</c> on error.
		/// 	The caller owns the returned handle and must use FPDF_StructTree_Close() to release it.
		/// </returns>
		/// <remarks>
		/// <para>
		/// 	The handle that is returned from FPDF_StructTree_GetForPage should be passed to
		/// 	other FPDF_StructTree_*() functions.
		/// </para> 
		/// 
		/// <para>
		/// 	The handle should be released by FPDF_StructTree_Close() when it is no longer used.
		/// </para>
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FPDF_StructTree_GetForPage(IntPtr page);


		/// <summary>
		/// Release a resource allocated by FPDF_StructTree_GetForPage().
		/// </summary>
		/// <param name="struct_tree">
		/// 	A handle to the structure tree, as returned by <c>FPDF_StructTree_GetForPage()</c>.
		/// </param>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void FPDF_StructTree_Close(IntPtr struct_tree);


		/// <summary>
		/// Count the number of children for the structure tree.
		/// </summary>
		/// <param name="struct_tree">
		/// 	A handle to the structure tree, as returned by <c>FPDF_StructTree_GetForPage()</c>.
		/// </param>
		/// <returns>
		/// 	The number of children, or -1 on error.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDF_StructTree_CountChildren(IntPtr struct_tree);


		/// <summary>
		/// Get a child in the structure tree.
		/// </summary>
		/// <param name="struct_tree">
		/// 	A handle to the structure tree, as returned by FPDF_StructTree_GetForPage().
		/// </param>
		/// <param name="index">
		/// 	The index for the child, 0-based.
		/// </param>
		/// <returns>
		/// 	The child at the n-th index or NULL on error.
		/// 	The caller does not own the handle.
		/// </returns>
		/// <remarks>
		/// 	The <c>index</c> must be less than the FPDF_StructTree_CountChildren() return value.
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FPDF_StructTree_GetChildAtIndex(
			IntPtr struct_tree,
			int index);


		/// <summary>
		/// Get the alt text for a given element.
		/// </summary>
		/// <param name="struct_element">
		/// 	A handle to the element, as returned by
		/// 	FPDF_StructTree_GetChildAtIndex() or
		/// 	FPDF_StructElement_GetChildAtIndex().
		/// </param>
		/// <param name="buffer">
		/// 	Buffer for holding the returned text. If buflen is zero, must
		/// 	be <c>NULL</c>.
		/// </param>
		/// <param name="buflen">
		/// 	Length of the buffer in bytes. May be zero if you only want
		/// 	to get the length of the alt text.
		/// </param>
		/// <returns>
		/// 	Length in bytes of the alt text value.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint FPDF_StructElement_GetAltText(
			IntPtr struct_element,
			IntPtr buffer,
			uint buflen);


		/// <summary>
		/// Get the marked content ID for a given element.
		/// </summary>
		/// <param name="struct_element">
		/// 	A handle to the element, as returned by
		/// 	FPDF_StructTree_GetChildAtIndex() or
		/// 	FPDF_StructElement_GetChildAtIndex()
		/// </param>
		/// <returns>
		/// 	The marked content ID of the element.
		/// 	If no ID exists, returns -1.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDF_StructElement_GetMarkedContentID(
			IntPtr struct_element);

		/// <summary>
		/// Get the type (/S) for a given element.
		/// </summary>
		/// <param name="struct_element">
		/// 	A handle to the element, as returned by
		/// 	FPDF_StructTree_GetChildAtIndex() or
		/// 	FPDF_StructElement_GetChildAtIndex()
		/// </param>
		/// <param name="buffer">
		/// 	Buffer for holding the returned text.
		/// 	If buflen is zero, must be <c>NULL</c>.
		/// </param>
		/// <param name="buflen">
		/// 	Length of the buffer in bytes.
		/// 	May be zero if you only want to get the length of the
		/// 	type.
		/// </param>
		/// <returns>
		/// 	Length in bytes of the type.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint FPDF_StructElement_GetType(
			IntPtr struct_element,
			IntPtr buffer,
			uint buflen);


		/// <summary>
		/// Get the title (/T) for a given element.
		/// </summary>
		/// <param name="struct_element">
		/// 	A handle to the element, as returned by
		/// 	FPDF_StructTree_GetChildAtIndex() or
		/// 	FPDF_StructElement_GetChildAtIndex().
		/// </param>
		/// <param name="buffer">
		/// 	Buffer for holding the returned text. If buflen is zero, must
		/// 	be <c>NULL</c>.
		/// </param>
		/// <param name="buflen">
		/// 	Length of the buffer in bytes. May be zero if you only want
		/// 	to get the length of the title.
		/// </param>
		/// <returns>
		/// 	Length in bytes of the title value.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint FPDF_StructElement_GetTitle(
			IntPtr struct_element,
			IntPtr buffer,
			uint buflen);


		/// <summary>
		/// Count the number of children for the structure element.
		/// </summary>
		/// <param name="struct_element">
		/// 	A handle to the element, as returned by
		/// 	FPDF_StructTree_GetChildAtIndex() or
		/// 	FPDF_StructElement_GetChildAtIndex().
		/// </param>
		/// <returns>
		/// 	The number of children, or -1 on error.
		/// </returns>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FPDF_StructElement_CountChildren(
			IntPtr struct_element);

		/// <summary>
		/// Get a child in the structure element.
		/// </summary>
		/// <param name="struct_element">
		/// 	A handle to the element, as returned by
		/// 	FPDF_StructTree_GetChildAtIndex() or
		/// 	FPDF_StructElement_GetChildAtIndex().
		/// </param>
		/// <param name="index">
		/// 	The index for the child, 0-based.
		/// </param>
		/// <returns>
		/// 	The child at the n-th index or
		/// 	NULL on error.  The caller does not own the handle.
		/// </returns>
		/// <remarks>
		/// 	The <c>index</c> must be less than the FPDF_StructElement_CountChildren() return value.
		/// </remarks>
		[DllImport("pdfium.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FPDF_StructElement_GetChildAtIndex(
			IntPtr struct_element,
			int index);
		#endregion Methods 
	}
}
