/*
 * Declares the Win32 serial-configuration structure, the bit masks for the packed flag word of a
 * DCB, and the kernel32 imports that read and write a port's configuration, with the DCB embedded
 * inside COMMCONFIG.
 */
using System;
using System.Runtime.InteropServices;

using DWORD = System.UInt32;
using WORD = System.UInt16;
using WCHAR = System.Char;

namespace Privavio.ComPort
{
    internal sealed partial class KernelAPI
    {
		#region COMMCONFIG
		/// <summary>
		/// Sequential layout keeps field order matching the native structure, so it can be
		/// marshalled directly through the out and ref parameters below.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public unsafe struct COMMCONFIG
		{
			public DWORD dwSize;
			public WORD wVersion;
			public WORD wReserved;
			public DCB dcb;
			public DWORD dwProviderSubType;
			public DWORD dwProviderOffset;
			public DWORD dwProviderSize;
			/// <summary>
			/// The one-character fixed array marks where provider data begins, so dwSize and
			/// lpdwSize carry the real byte count.
			/// </summary>
			public fixed WCHAR wcProviderData[1];
		}
		#endregion

        internal const string Kernel32 = "Kernel32";

		internal const DWORD SETBREAK = 8;
		internal const DWORD CLRBREAK = 9;
		internal const DWORD FORMAT_MESSAGE_FROM_HMODULE = 0x00000800;
		internal const DWORD FORMAT_MESSAGE_MAX_WIDTH_MASK = 0x000000FF;
		internal const DWORD fBinary = 0x00000001;
		internal const DWORD fParity = 0x00000002;
		internal const DWORD fOutxCtsFlow = 0x00000004;
		internal const DWORD fOutxDsrFlow = 0x00000008;
		/// <summary>
		/// A two-bit field at bits 4 and 5: a DTR mode of 2 shifted left by 4 gives 0x20.
		/// </summary>
		internal const DWORD fDtrControl = 0x00000030;
		internal const DWORD fDsrSensitivity = 0x00000040;
		internal const DWORD fTXContinueOnXoff = 0x00000080;
		internal const DWORD fOutX = 0x00000100;
		internal const DWORD fInX = 0x00000200;
		internal const DWORD fErrorChar = 0x00000400;
		internal const DWORD fNull = 0x00000800;
		/// <summary>
		/// A two-bit RTS mode field at bits 12 and 13.
		/// </summary>
		internal const DWORD fRtsControl = 0x00003000;
		internal const DWORD fAbortOnError = 0x00004000;
		internal const DWORD fDummy2 = 0xFFFF8000;
		internal const int DTR_CONTROL_DISABLE = 0;
		internal const int RTS_CONTROL_DISABLE = 0;

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool GetCommConfig(DWORD hCommDev, out COMMCONFIG lpCC, ref DWORD lpdwSize);

		[DllImport(Kernel32)]
		internal static extern DWORD GetCurrentProcess();

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool SetCommConfig(DWORD hCommDev, ref COMMCONFIG lpCC, DWORD dwSize);

    }
}
