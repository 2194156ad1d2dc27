/*
 * Declares P/Invoke bindings to kernel32.dll for copying raw memory and for loading a native
 * library, looking up its exported functions and releasing it.
 */
namespace Privavio.PDFium
{
	using System;
	using System.Runtime.InteropServices;

	internal class Kernel32
	{
		#region Fields...

		private const string Kernel32DllName = "kernel32.dll";

		#endregion

		#region Methods...

		/// <summary>
		/// Copies length bytes from source to destination through the RtlMoveMemory export.
		/// </summary>
		[DllImport(Kernel32DllName, EntryPoint = "RtlMoveMemory")]
		internal static extern void CopyMemory(IntPtr destination, IntPtr source, uint length);

		[DllImport(Kernel32DllName)]
		internal static extern IntPtr LoadLibrary(string fileName);

		/// <summary>
		/// Returns IntPtr.Zero when the module has no export with that name.
		/// </summary>
		[DllImport(Kernel32DllName)]
		internal static extern IntPtr GetProcAddress(IntPtr module, string procedureName);

		[DllImport(Kernel32DllName)]
		internal static extern bool FreeLibrary(IntPtr hModule);

		#endregion
	}
}
