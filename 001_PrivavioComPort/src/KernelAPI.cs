using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using size_t = System.UInt32;
using HANDLE = System.UInt32;
using DWORD = System.UInt32;
using BYTE = System.Byte;
using WORD = System.UInt16;
using WCHAR = System.Char;
using BOOL = System.Boolean;
using LPCWSTR = System.String;
using SECURITY_ATTRIBUTES = System.IntPtr;
using COMSTAT = Privavio.ComPort.KernelAPI.COMSTAT;
using OVERLAPPED = Privavio.ComPort.KernelAPI.OVERLAPPED;
using COMMCONFIG = Privavio.ComPort.KernelAPI.COMMCONFIG;
using COMMTIMEOUTS = Privavio.ComPort.KernelAPI.COMMTIMEOUTS;
using DCB = Privavio.ComPort.KernelAPI.DCB;
using LPDWORD = System.UInt32;
using PDWORD = System.UInt32;

namespace Privavio.ComPort
{
    /// <summary>
    /// Declarations for the kernel32 serial, event and file functions. Handles are passed as 32-bit
    /// unsigned values throughout, so every signature and struct here must agree on that width.
    /// </summary>
    internal sealed class KernelAPI
    {
		#region COMMCONFIG
		/// <summary>
		/// Sequential layout keeps the field order the native function expects, because the struct
		/// is passed by reference to GetCommConfig, SetCommConfig and the dialog call.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public unsafe struct COMMCONFIG
		{
			public DWORD dwSize;
			public WORD wVersion;
			public WORD wReserved;
			/// <summary>
			/// The DCB is embedded by value, so this struct's size depends on the DCB layout below.
			/// </summary>
			public DCB dcb;
			public DWORD dwProviderSubType;
			public DWORD dwProviderOffset;
			public DWORD dwProviderSize;
			/// <summary>
			/// A one-element fixed buffer marks where provider data begins. Any provider data
			/// beyond it needs more memory than this struct holds, which is why dwSize is passed
			/// separately.
			/// </summary>
			public fixed WCHAR wcProviderData[1];
		}
		#endregion

		#region COMMTIMEOUTS
		[StructLayout(LayoutKind.Sequential)]
		public struct COMMTIMEOUTS
		{
			/// <summary>
			/// All timeouts are in milliseconds, and zero in a field means that timeout is not
			/// used.
			/// </summary>
			public DWORD ReadIntervalTimeout;
			public DWORD ReadTotalTimeoutMultiplier;
			public DWORD ReadTotalTimeoutConstant;
			public DWORD WriteTotalTimeoutMultiplier;
			public DWORD WriteTotalTimeoutConstant;
		}
		#endregion

		#region COMSTAT
		[StructLayout(LayoutKind.Sequential)]
		public struct COMSTAT
		{
			/// <summary>
			/// The flags field packs several bit fields into one DWORD instead of separate members,
			/// so the struct keeps the native three-DWORD size.
			/// </summary>
			public DWORD flags;
			public DWORD cbInQue;
			public DWORD cbOutQue;
		}
		#endregion

		#region DCB
		/// <summary>
		/// Field order and widths must match the native DCB byte for byte, because GetCommState and
		/// SetCommState copy it directly.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct DCB
		{
			/// <summary>
			/// This must be set to the struct's own size before it is passed to the native calls.
			/// </summary>
			public DWORD DCBlength;
			public DWORD BaudRate;
			/// <summary>
			/// The native bit fields are packed into one DWORD, and the f-prefixed masks below
			/// select each field. Two of those fields, DTR control and RTS control, span two bits.
			/// </summary>
			public DWORD Flags;
			public WORD wReserved;
			public WORD XonLim;
			public WORD XoffLim;
			public BYTE ByteSize;
			public BYTE Parity;
			public BYTE StopBits;
			public BYTE XonChar;
			public BYTE XoffChar;
			public BYTE ErrorChar;
			public BYTE EofChar;
			public BYTE EvtChar;
			public WORD wReserved1;
		}
		#endregion

		#region OVERLAPPED
		[StructLayout(LayoutKind.Sequential)]
		public struct OVERLAPPED
		{
			/// <summary>
			/// IntPtr is used for the two leading fields so their width follows the process
			/// bitness, as the native ULONG_PTR members do.
			/// </summary>
			public IntPtr internal_;
			public IntPtr internalHigh;
			public int offset;
			public int offsetHigh;
			/// <summary>
			/// The event handle is kept as 32 bits to match the other handle declarations in this
			/// class.
			/// </summary>
			public DWORD hEvent;
		}
		#endregion
    
        internal const string Kernel32 = "Kernel32";

		/// <summary>
		/// CreateFile reports failure with this all-ones value, not zero, so results must be
		/// compared with it.
		/// </summary>
		internal const DWORD INVALID_HANDLE_VALUE = 0xFFFFFFFF;
		internal const DWORD GENERIC_READ = 0x80000000;
		internal const DWORD GENERIC_WRITE = 0x40000000;
		internal const DWORD OPEN_EXISTING = 0x00000003;
		internal const DWORD FILE_ATTRIBUTE_NORMAL = 0x00000080;
		/// <summary>
		/// With this flag every ReadFile, WriteFile and WaitCommEvent call on the handle needs an
		/// OVERLAPPED pointer.
		/// </summary>
		internal const DWORD FILE_FLAG_OVERLAPPED = 0x40000000;
		internal const DWORD PURGE_TXABORT = 0x00000001;  // Kill the pending/current writes to the comm port.
        internal const DWORD PURGE_RXABORT = 0x00000002;  // Kill the pending/current reads to the comm port.
        internal const DWORD PURGE_TXCLEAR = 0x00000004;  // Kill the transmit queue if there.
        internal const DWORD PURGE_RXCLEAR = 0x00000008;  // Kill the typeahead buffer if there.
		internal const DWORD STATUS_WAIT_0 = 0x00000000;
		internal const DWORD WAIT_OBJECT_0 = 0x00000000;
		internal const DWORD ERROR_ACCESS_DENIED = 0x00000005;
		/// <summary>
		/// Returned by GetLastError when an overlapped call was started but has not finished. It is
		/// not a real failure.
		/// </summary>
		internal const DWORD ERROR_IO_PENDING = 0x000003E5;
		internal const DWORD SETXOFF = 1;
		internal const DWORD SETXON = 2;
		internal const DWORD SETRTS = 3;
		internal const DWORD CLRRTS = 4;
		internal const DWORD SETDTR = 5;
		internal const DWORD CLRDTR = 6;
		internal const DWORD RESETDEV = 7;
		internal const DWORD SETBREAK = 8;
		internal const DWORD CLRBREAK = 9;
		internal const DWORD FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
		internal const DWORD FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
		internal const DWORD FORMAT_MESSAGE_FROM_STRING = 0x00000400;
		internal const DWORD FORMAT_MESSAGE_FROM_HMODULE = 0x00000800;
		internal const DWORD FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
		internal const DWORD FORMAT_MESSAGE_ARGUMENT_ARRAY = 0x00002000;
		internal const DWORD FORMAT_MESSAGE_MAX_WIDTH_MASK = 0x000000FF;
		/// <summary>
		/// Masks for the packed DCB Flags field. fDtrControl (0x30) and fRtsControl (0x3000) are
		/// two-bit fields, so a DTR_CONTROL_ or RTS_CONTROL_ value must be shifted by 4 or by 12
		/// before it is ORed in. For example, RTS_CONTROL_HANDSHAKE (2) becomes 0x2000.
		/// </summary>
		internal const DWORD fBinary = 0x00000001;
		internal const DWORD fParity = 0x00000002;
		internal const DWORD fOutxCtsFlow = 0x00000004;
		internal const DWORD fOutxDsrFlow = 0x00000008;
		internal const DWORD fDtrControl = 0x00000030;
		internal const DWORD fDsrSensitivity = 0x00000040;
		internal const DWORD fTXContinueOnXoff = 0x00000080;
		internal const DWORD fOutX = 0x00000100;
		internal const DWORD fInX = 0x00000200;
		internal const DWORD fErrorChar = 0x00000400;
		internal const DWORD fNull = 0x00000800;
		internal const DWORD fRtsControl = 0x00003000;
		internal const DWORD fAbortOnError = 0x00004000;
		/// <summary>
		/// The remaining high bits, above fAbortOnError, fall outside every named field.
		/// </summary>
		internal const DWORD fDummy2 = 0xFFFF8000;
		/// <summary>
		/// The DCB Parity byte takes one of these values.
		/// </summary>
		internal const int NOPARITY = 0;
		internal const int ODDPARITY = 1;
		internal const int EVENPARITY = 2;
		internal const int MARKPARITY = 3;
		internal const int SPACEPARITY = 4;
		/// <summary>
		/// The DCB StopBits byte takes one of these values. It is a code, not a bit count: 1 means
		/// one and a half stop bits.
		/// </summary>
		internal const int ONESTOPBIT = 0;
		internal const int ONE5STOPBITS = 1;
		internal const int TWOSTOPBITS = 2;
		internal const int DTR_CONTROL_DISABLE = 0;
		internal const int DTR_CONTROL_ENABLE = 1;
		internal const int DTR_CONTROL_HANDSHAKE = 2;
		internal const int RTS_CONTROL_DISABLE = 0;
		internal const int RTS_CONTROL_ENABLE = 1;
		internal const int RTS_CONTROL_HANDSHAKE = 2;
		internal const int RTS_CONTROL_TOGGLE = 3;
		/// <summary>
		/// Event-mask bits for SetCommMask and WaitCommEvent. They may be ORed together.
		/// </summary>
		internal const int EV_RXCHAR = 0x0001;
		internal const int EV_RXFLAG = 0x0002;
		internal const int EV_TXEMPTY = 0x0004;
		internal const int EV_CTS = 0x0008;
		internal const int EV_DSR = 0x0010;
		internal const int EV_RLSD = 0x0020;
		internal const int EV_BREAK = 0x0040;
		internal const int EV_ERR = 0x0080;
		internal const int EV_RING = 0x0100;
		internal const int EV_PERR = 0x0200;
		internal const int EV_RX80FULL = 0x0400;
		internal const int EV_EVENT1 = 0x0800;
		internal const int EV_EVENT2 = 0x1000;
        internal const DWORD INFINITE = 0xFFFFFFFF;
		/// <summary>
		/// Bits returned by GetCommModemStatus.
		/// </summary>
		internal const uint MS_CTS_ON = ((uint)0x0010);
		internal const uint MS_DSR_ON = ((uint)0x0020);
        internal const uint MS_RING_ON = ((uint)0x0040);
        internal const uint MS_RLSD_ON = ((uint)0x0080);
        /// <summary>
        /// Bits returned in lpErrors by ClearCommError.
        /// </summary>
        internal const uint CE_RXOVER = 0x0001;  // Receive Queue overflow
        internal const uint CE_OVERRUN = 0x0002;  // Receive Overrun Error
        internal const uint CE_RXPARITY = 0x0004;  // Receive Parity Error
        internal const uint CE_FRAME = 0x0008;  // Receive Framing error
        internal const uint CE_BREAK = 0x0010;  // Break Detected
        internal const uint CE_TXFULL = 0x0100;  // TX Queue is full
        internal const uint CE_PTO = 0x0200;  // LPTx Timeout
        internal const uint CE_IOE = 0x0400;  // LPTx I/O Error
        internal const uint CE_DNS = 0x0800;  // LPTx Device not selected
        internal const uint CE_OOP = 0x1000;  // LPTx Out-Of-Paper
        internal const uint CE_MODE = 0x8000;  // Requested mode unsupported

        [DllImport(Kernel32, SetLastError = true)]
        internal static extern bool ClearCommBreak(DWORD hFile);

        [DllImport(Kernel32, SetLastError = true)]
        internal static extern bool ClearCommError(DWORD hFile, out DWORD lpErrors, out COMSTAT lpStat);

		/// <summary>
		/// This overload lets a caller pass IntPtr.Zero when the COMSTAT result is not needed.
		/// </summary>
		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool ClearCommError(DWORD hFile, out DWORD lpErrors, IntPtr lpStat);

		[DllImport(Kernel32, SetLastError = true, CharSet = CharSet.Auto)]
		internal static extern DWORD CreateFile(LPCWSTR lpFileName, DWORD dwDesiredAccess, DWORD dwShareMode, SECURITY_ATTRIBUTES lpSecurityAttributes, DWORD dwCreationDisposition, DWORD dwFlagsAndAttributes, DWORD hTemplateFile);

        /// <summary>
        /// SetLastError is not set here, so Marshal.GetLastWin32Error after this call does not
        /// reflect a CloseHandle failure.
        /// </summary>
        [DllImport(Kernel32)]
        internal static extern BOOL CloseHandle(DWORD hObject);

        [DllImport(Kernel32, SetLastError = true, CharSet = CharSet.Auto)]
		internal static extern bool CommConfigDialog(LPCWSTR lpszName, DWORD hWnd, ref COMMCONFIG lpCC);

		/// <summary>
		/// Returns zero, not INVALID_HANDLE_VALUE, on failure.
		/// </summary>
		[DllImport(Kernel32, SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern DWORD CreateEvent(IntPtr lpEventAttributes, BOOL bManualReset, BOOL bInitialState, LPCWSTR lpName);

        [DllImport(Kernel32, SetLastError = true)]
        internal static extern bool EscapeCommFunction(DWORD hFile, DWORD dwFunc);

        [DllImport(Kernel32, SetLastError = true)]
        internal static extern bool FlushFileBuffers(DWORD hFile);

		[DllImport(Kernel32, SetLastError = true, CharSet = CharSet.Auto)]
		internal unsafe static extern DWORD FormatMessage(DWORD dwFlags, void* lpSource, DWORD dwMessageId, DWORD dwLanguageId, LPCWSTR lpBuffer, DWORD nSize, params BYTE[] Arguments);

		/// <summary>
		/// lpdwSize is in and out. If the buffer is too small, the call fails and reports the size
		/// it needs there.
		/// </summary>
		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool GetCommConfig(DWORD hCommDev, out COMMCONFIG lpCC, ref DWORD lpdwSize);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool GetCommModemStatus(DWORD hFile, out DWORD lpModemStat);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool GetCommState(DWORD hFile, ref DCB lpDCB);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool GetCommTimeouts(DWORD hFile, out COMMTIMEOUTS lpCommTimeouts);

		[DllImport(Kernel32)]
		internal static extern DWORD GetCurrentProcess();

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool GetDefaultCommConfig(LPCWSTR lpszName, ref COMMCONFIG lpCC, ref DWORD lpdwSize);

		/// <summary>
		/// With bWait true, this blocks until the overlapped operation finishes. The OVERLAPPED
		/// pointer must stay valid, that is pinned, until then.
		/// </summary>
		[DllImport(Kernel32, SetLastError = true)]
		internal unsafe static extern bool GetOverlappedResult(DWORD hFile, OVERLAPPED* lpOverlapped, out DWORD lpNumberOfBytesTransferred, bool bWait);

        [DllImport(Kernel32, SetLastError = true)]
        internal static extern bool PurgeComm(DWORD hFile, DWORD dwFlags);

        /// <summary>
        /// The target path is written through a raw byte pointer. ucchMax counts characters, so the
        /// buffer size must match the character set used.
        /// </summary>
        [DllImport(Kernel32, SetLastError = true)]
        internal unsafe static extern DWORD QueryDosDevice(LPCWSTR lpDeviceName, BYTE* lpTargetPath, DWORD ucchMax);

		/// <summary>
		/// For an overlapped handle, a false result with ERROR_IO_PENDING means the read is still
		/// in progress. The buffer and OVERLAPPED must stay fixed until it completes.
		/// </summary>
		[DllImport(Kernel32, SetLastError = true)]
		internal unsafe static extern BOOL ReadFile(DWORD hFile, void* lpBuffer, DWORD nNumberOfBytesToRead, out DWORD lpNumberOfBytesRead, OVERLAPPED* lpOverlapped);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern BOOL ResetEvent(DWORD hEvent);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool SetCommBreak(DWORD hFile);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool SetCommConfig(DWORD hCommDev, ref COMMCONFIG lpCC, DWORD dwSize);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool SetCommMask(DWORD hFile, DWORD dwEvtMask);

        [DllImport(Kernel32, SetLastError = true)]
		internal static extern bool SetCommState(DWORD hFile, ref DCB lpDCB);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool SetCommTimeouts(DWORD hFile, ref COMMTIMEOUTS lpCommTimeouts);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool SetDefaultCommConfig(LPCWSTR lpszName, ref COMMCONFIG lpCC, DWORD dwSize);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern void SetLastError(DWORD errCode);

		/// <summary>
		/// Only recommends queue sizes to the driver, which may choose others.
		/// </summary>
		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool SetupComm(DWORD hFile, DWORD dwInQueue, DWORD dwOutQueue);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern bool TransmitCommChar(DWORD hFile, BYTE cChar);

		/// <summary>
		/// For an overlapped handle, this may return before the event occurs. The mask is then
		/// valid only after completion.
		/// </summary>
		[DllImport(Kernel32, SetLastError = true)]
		internal unsafe static extern bool WaitCommEvent(DWORD hFile, out DWORD lpEvtMask, OVERLAPPED* lpOverlapped);

		[DllImport(Kernel32, SetLastError = true)]
		internal static extern DWORD WaitForSingleObject(DWORD hHandle, DWORD dwMilliseconds);

		[DllImport(Kernel32, SetLastError = true)]
		internal unsafe static extern BOOL WriteFile(DWORD hFile, void* lpBuffer, DWORD nNumberOfBytesToWrite, out DWORD lpNumberOfBytesWritten, OVERLAPPED* lpOverlapped);
    }
}
