/*
 * Declares the Win32 constants, structures and kernel32.dll entry points through which ComPort
 * drives a serial port. It opens the device with CreateFile and configures it through the DCB,
 * COMMTIMEOUTS and SetupComm calls. It moves data and waits for line events with overlapped
 * ReadFile, WriteFile and WaitCommEvent, keeping handles as plain uint values and buffers as
 * pointers. Every import sets SetLastError, so ComPort.Check can read the failure code with
 * Marshal.GetLastWin32Error right after a call returns false.
 */
using System;
using System.Runtime.InteropServices;

namespace Privavio.ComPort
{
	/// <summary>
	/// Kernel32.dll API declarations.
	/// </summary>
	internal partial class KernelAPI
	{
		#region constants

			// CreateFile constants

		internal const uint GENERIC_READ = 0x80000000;
		internal const uint GENERIC_WRITE = 0x40000000;
		internal const uint OPEN_EXISTING = 3;
		internal const uint FILE_ATTRIBUTE_NORMAL = 0x80;
		/// <summary>
		/// ComPort passes an OVERLAPPED to every ReadFile, WriteFile and WaitCommEvent, so the
		/// handle must be opened with this flag. With share mode 0 and OPEN_EXISTING, the port is
		/// opened for exclusive use and only if it already exists.
		/// </summary>
		internal const uint FILE_FLAG_OVERLAPPED = 0x40000000;

			// Purge constants

		internal const uint PURGE_RXABORT = 0x2;
		internal const uint PURGE_RXCLEAR = 0x8;
		internal const int PURGE_TXABORT = 0x1;
		internal const int PURGE_TXCLEAR = 0x4;

			// Dcb constants

		internal const byte NOPARITY = 0;
		/// <summary>
		/// CopyDcb stores these in DCB.Parity through parityMap, whose slot 0 (Default) is also 0.
		/// When a DCB is read back, the loop keeps the last match, so a parity of 0 becomes slot 1,
		/// NOPARITY, and never Default.
		/// </summary>
		internal const byte ODDPARITY = 1;
		internal const byte EVENPARITY = 2;
		internal const byte MARKPARITY = 3;
		internal const byte SPACEPARITY = 4;

		internal const byte ONESTOPBIT = 0;
		internal const byte ONE5STOPBITS = 1;
		internal const byte TWOSTOPBITS = 2;

		/// <summary>
		/// DTR and RTS modes are fields inside DCB.Flags. CopyDcb clears the whole field before it
		/// ORs in the mapped value, so a switch from handshake to enable leaves no stale bit.
		/// </summary>
		internal const uint DTR_CONTROL_ENABLE = 0x10;
		internal const uint DTR_CONTROL_HANDSHAKE = 0x20;

		internal const uint RTS_CONTROL_ENABLE = 0x1000;
		/// <summary>
		/// TOGGLE equals ENABLE | HANDSHAKE (0x1000 | 0x2000), which is why the field must be
		/// cleared before a new mode is set.
		/// </summary>
		internal const uint RTS_CONTROL_TOGGLE = 0x3000;
		internal const uint RTS_CONTROL_HANDSHAKE = 0x2000;

		internal const uint OUTX = 0x100;
		internal const uint INX = 0x200;
		/// <summary>
		/// RXTX_XONXOFF is OUTX | INX (0x100 | 0x200). CopyDcb uses it both as the mask it clears
		/// and as the value for XOn/XOff in both directions.
		/// </summary>
		internal const uint RXTX_XONXOFF = 0x300;

		/// <summary>
		/// These are single bits in DCB.Flags. CopyDcb sets or clears each one from its Options
		/// property and reads it back with a non-zero test.
		/// </summary>
		internal const uint PARITY = 0x2;
		internal const uint OUTXCTSFLOW = 0x4;
		internal const uint OUTXDSRFLOW = 0x8;
		internal const uint DSRSENSITIVITY = 0x40;
		internal const uint TXCONTINUE_XOFF = 0x80;
		internal const uint ERROR_CHAR = 0x400;
		internal const uint NULL = 0x800;
		internal const uint ABORTONERROR = 0x4000;

			// GetCommModemStatus constants

		internal const uint MS_CTS_ON = 0x10;
		internal const uint MS_DSR_ON = 0x20;
		internal const uint MS_RING_ON = 0x40;
		internal const uint MS_RLSD_ON = 0x80;

			// Escape constants

		internal const uint SETXOFF = 1;
		internal const uint SETXON = 2;
		internal const uint SETRTS = 3;
		internal const uint CLRRTS = 4;
		internal const uint SETDTR = 5;
		internal const uint CLRDTR = 6;
		internal const uint RESETDEV = 7;
	
			// SetCommMask constants

		internal const uint EV_BREAK = 0x0040;
		internal const uint EV_CTS = 0x0008;
		internal const uint EV_DSR = 0x0010;
		internal const uint EV_ERR = 0x0080;
		internal const uint EV_RING = 0x0100;
		internal const uint EV_PERR = 0x0200;
		internal const uint EV_RX80FULL = 0x0400;
		internal const uint EV_RXCHAR = 0x0001;
		internal const uint EV_RXFLAG = 0x0002;
		internal const uint EV_TXEMPTY = 0x0004;
		internal const uint EV_RLSD = 0x0020;
		internal const uint EV_EVENT1 = 0x0800;
		internal const uint EV_EVENT2 = 0x1000;

			// COMSTAT constants

		internal const uint CE_RXOVER = 0x0001;
		internal const uint CE_OVERRUN = 0x0002;
		internal const uint CE_RXPARITY = 0x0004;
		internal const uint CE_FRAME = 0x0008;
		internal const uint CE_BREAK = 0x0010;
		internal const uint CE_CTSTO = 0x0020;
		internal const uint CE_DSRTO = 0x0040;
		internal const uint CE_RLSDTO = 0x0080;
		internal const uint CE_TXFULL = 0x0100;
		internal const uint CE_PTO = 0x0200;
		internal const uint CE_IOE = 0x0400;
		internal const uint CE_DNS = 0x0800;
		internal const uint CE_OOP = 0x1000;
		internal const uint CE_MODE = 0x8000;

			// FormatMessageAPI

		internal const uint FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
		internal const uint FORMAT_MESSAGE_FROM_STRING = 0x00000400;
		internal const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
		internal const uint FORMAT_MESSAGE_ARGUMENT_ARRAY = 0x00002000;
		internal const uint FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;

			// QueryDosDevice buffer size

		internal const int MAX_DRIVES = 65535;

			// Other

		internal const uint ERROR_ACCESS_DENIED = 5;
		internal const uint ERROR_TIMEOUT = 0x000005B4;
		/// <summary>
		/// Check treats this code as success, because overlapped calls return false with it while
		/// the operation continues. ThreadProc then waits on the OVERLAPPED event instead.
		/// </summary>
		internal const uint ERROR_IO_PENDING = 997;
		internal const uint ERROR_OPERATION_ABORTED = 995;
		internal const uint WAIT_TIMEOUT = 0x102;
		internal const uint WAIT_FAILED = 0xFFFFFFFF;
		/// <summary>
		/// GetReadPending and GetWritePending poll with a timeout of 0. Any result other than
		/// WAIT_OBJECT_0 counts as a request still pending.
		/// </summary>
		internal const uint WAIT_OBJECT_0 = 0;
		internal const int INVALID_HANDLE_VALUE = -1;
		internal const uint INFINITE = 0xFFFFFFFF;
		internal const int E_FAIL = unchecked((int)0x80004005);

		#endregion

		#region structures

		/// <summary>
		/// Contains the control setting (DCB) for a serial communications device.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct DCB {
			/// <summary>
			/// Callers set DCBlength to sizeof(DCB) before GetCommState; with this layout that is
			/// 28 bytes (three uints, three ushorts, eight bytes, one ushort). The structure is
			/// then edited in place, so fields ComPort leaves alone keep the device's values.
			/// </summary>
			public uint DCBlength;
			public uint BaudRate;
			public uint Flags; // Int32 = 32 bits
			public ushort wReserved;
			public ushort XonLim;
			public ushort XoffLim;
			public byte ByteSize;
			public byte Parity;
			public byte StopBits;
			public byte XonChar;
			public byte XoffChar;
			public byte ErrorChar;
			public byte EofChar;
			public byte EvtChar;
			public ushort wReserved1;
		};
		
		/// <summary>
		/// Contains information available by calling the ClearCommError function.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct COMSTAT {
			public uint Flags;
			public uint cbInQue;
			public uint cbOutQue;
		}
		
		/// <summary>
		/// Contains the time-out parameters for a communications device.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct COMMTIMEOUTS
		{
			public uint ReadIntervalTimeout;
			public uint ReadTotalTimeoutMultiplier;
			public uint ReadTotalTimeoutConstant;
			public uint WriteTotalTimeoutMultiplier;
			public uint WriteTotalTimeoutConstant;
		}
		
		/// <summary>
		/// Contains the security descriptor for an object.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct SECURITY_ATTRIBUTES
		{
			public uint nLength;
			public IntPtr lpSecurityDescriptor;
			public bool bInheritHandle;
		}

		/// <summary>
		/// Contains information about overlapped operation.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct OVERLAPPED
		{
			/// <summary>
			/// For each operation, ComPort zeroes the first four fields and sets hEvent. The kernel
			/// writes into this block until the operation ends, so each block stays pinned for the
			/// life of the component.
			/// </summary>
			public IntPtr internal_;
			public IntPtr internalHigh;
			public int offset;
			public int offsetHigh;
			public uint hEvent;
		}

		#endregion

		#region functions

		/// <summary>
		/// Failure returns 0xFFFFFFFF, which ComPort compares with UInt32.MaxValue, the same value
		/// it stores for a closed port.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern uint CreateFile(
			string filename,
			uint desiredAccess,
			uint shareMode,
			IntPtr securityAttributes,
			uint creationDisposition,
			uint flagsAndAttributes,
			uint templateFile
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool PurgeComm(
			uint handle,
			uint purgeMask
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool GetCommTimeouts(
			uint handle,
			out COMMTIMEOUTS timeouts
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool SetCommTimeouts(
			uint handle,
			ref COMMTIMEOUTS timeouts
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static extern unsafe uint FormatMessage(
			uint dwFlags,
			void *lpSource,
			uint dwMessageId,
			uint dwLanguageId,
			System.Text.StringBuilder lpBuffer,
			uint nSize,
			void *Arguments
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool CloseHandle(
			uint hObject
		);
		
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool EscapeCommFunction(
			uint hFile,
			uint dwFunc
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool GetCommModemStatus(
			uint hFile,
			out uint lpModemStat
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool GetCommMask(
			uint hFile,
			uint *lpEvtMask
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool SetCommMask(
			uint hFile,
			uint dwEvtMask
		);

		/// <summary>
		/// With an OVERLAPPED, the call may return before the event occurs. The mask is then
		/// written when the overlapped wait completes, so lpEvtMask must stay pinned until then.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool WaitCommEvent(
			uint hFile,
			uint *lpEvtMask,
			OVERLAPPED *lpOverlapped
		);

		/// <summary>
		/// This overload also returns the queue counts. The IntPtr overload below is called with
		/// IntPtr.Zero where only the error bits are needed.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool ClearCommError(
			uint hFile,
			out uint lpErrors,
			out COMSTAT lpStat
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool ClearCommError(
			uint hFile,
			out uint lpErrors,
			IntPtr lpStat
		);

		/// <summary>
		/// Returns 0 on failure. The read and write events are made manual-reset and initially
		/// signalled, so no request counts as pending until ResetEvent runs before ReadFile or
		/// WriteFile.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern uint CreateEvent(
			IntPtr lpEventAttributes,
			bool bManualReset,
			bool bInitialState,
			string lpName
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool SetEvent(
			uint hEvent
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool ResetEvent(
			uint hEvent
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern uint WaitForSingleObject(
			uint hHandle,
			uint dwMilliseconds
		);

		/// <summary>
		/// With wait set to true, this blocks until the request ends and reports the byte count.
		/// The Wait...Completion methods treat any other count as a timeout, for example 3 bytes
		/// delivered out of 8 requested.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool GetOverlappedResult(
			uint hFile,
			OVERLAPPED *lpOverlapped,
			out uint lpNumberOfBytesTransferred,
			bool wait
		);

		/// <summary>
		/// lpBuffer points into a pinned array that must stay pinned until completion, because the
		/// kernel may keep filling it after the call returns.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool ReadFile(
			uint hFile,
			void *lpBuffer,
			uint nNumberOfBytesToRead,
			out uint lpNumberOfBytesRead,
			OVERLAPPED* lpOverlapped
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool WriteFile(
			uint hFile,
			void *lpBuffer,
			uint nNumberOfBytesToWrite,
			out uint lpNumberOfBytesWritten,
			OVERLAPPED* lpOverlapped
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern uint GetLastError();

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern void SetLastError(
			uint dwErrCode
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool GetCommState(
			uint hFile,
			ref DCB lpDCB
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool SetCommState(
			uint hFile,
			ref DCB lpDCB
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool SetupComm(
			uint hFile,
			uint inputSize,
			uint outputSize
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool SetCommBreak(
			uint hFile
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool ClearCommBreak(
			uint hFile
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool TransmitCommChar(
			uint hFile,
			byte cChar
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool FlushFileBuffers(
			uint hFile
		);
		
		/// <summary>
		/// With a null name, this writes every device name as a zero-terminated string into one
		/// buffer and returns the characters stored. EnumDevices splits the buffer at each zero
		/// byte. Default ANSI marshalling makes each character one byte, so the names are read
		/// through sbyte pointers.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern uint QueryDosDevice(
			string lpDeviceName,
			byte *lpTargetPath,
			uint ucchMax
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern uint GetPrivateProfileString(
			string lpApplicationName,
			string lpKeyName,
			string lpDefault,
			System.Text.StringBuilder lpReturnedString,
			uint nSize,
			string lpFileName
		);
		
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool GetPrivateProfileStruct(
			string lpszSection,
			string lpszKey,
			void *lpStruct,
			uint uSizeStruct,
			string szFile
		);
		
		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool WritePrivateProfileStruct(
			string lpszSection,
			string lpszKey,
			void *lpStruct,
			uint uSizeStruct,
			string szFile
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool GetDefaultCommConfig(
			string deviceName,
			ref COMMCONFIG commConfig,
			ref uint size
		);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static unsafe extern bool SetDefaultCommConfig(
			string deviceName,
			ref COMMCONFIG commConfig,
			uint size
		);

		/// <summary>
		/// An hWnd of 0 gives the dialog no owner window. When it returns true, ConfigDialog copies
		/// the edited DCB back.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static extern bool CommConfigDialog(
			string deviceName,
			uint hWnd,
			ref COMMCONFIG commConfig
		);

		#endregion
	}
}
