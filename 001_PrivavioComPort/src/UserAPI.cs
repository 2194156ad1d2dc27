using System;
using System.Runtime.InteropServices;

using BYTE = System.Byte;
using GUID = System.Guid;
using WCHAR = System.Char;
using DWORD = System.UInt32;
using WORD = System.UInt16;
using HANDLE = System.IntPtr;
using HWND = System.IntPtr;
using LPVOID = System.IntPtr;
using PVOID = System.IntPtr;
using BOOL = System.Boolean;
using DEV_BROADCAST_DEVICEINTERFACE = Privavio.ComPort.UserAPI.DEV_BROADCAST_DEVICEINTERFACE;

namespace Privavio.ComPort
{
    /// <summary>
    /// Declarations for user32 device-change notification. A window registers with them to receive
    /// WM_DEVICECHANGE messages.
    /// </summary>
    internal sealed class UserAPI
    {
		#region DEV_BROADCAST_DEVICEINTERFACE
		/// <summary>
		/// The Auto character set decides how dbcc_name is marshaled, so the size of the whole
		/// struct changes with it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct DEV_BROADCAST_DEVICEINTERFACE
		{
			/// <summary>
			/// This must hold the struct's marshaled size before the struct is passed to
			/// RegisterDeviceNotification.
			/// </summary>
			public DWORD dbcc_size;
			public DWORD dbcc_devicetype;
			public DWORD dbcc_reserved;
			public GUID dbcc_classguid;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 * 128)]
			public string dbcc_name;
		}
		#endregion

		#region DEV_BROADCAST_HDR
		/// <summary>
		/// Common header of every broadcast. It is read first to check dbcc_devicetype before
		/// casting to a specific struct.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct DEV_BROADCAST_HDR
		{
			public DWORD dbcc_size;
			public DWORD dbcc_devicetype;
			public DWORD dbcc_reserved;
		}
		#endregion

		#region DEV_BROADCAST_PORT
		/// <summary>
		/// Sent with DBT_DEVTYP_PORT. dbcc_name holds the port name.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct DEV_BROADCAST_PORT
		{
			public DWORD dbcc_size;
			public DWORD dbcc_devicetype;
			public DWORD dbcc_reserved;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 * 128)]
			public string dbcc_name;
		}
		#endregion

		internal const string User32 = "user32";

		internal const DWORD DBT_DEVTYP_PORT = (0x00000003);  // serial, parallel
		internal const DWORD DBT_DEVTYP_DEVICEINTERFACE = (0x00000005);  // device interface class
		internal const DWORD DBT_DEVICEARRIVAL = (0x8000);  // system detected a new device
		internal const DWORD DBT_DEVICEREMOVECOMPLETE = (0x8004);  // device is gone
		internal const DWORD DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000;
		internal const DWORD WM_DEVICECHANGE = 0x0219;
		/// <summary>
		/// Interface class passed as dbcc_classguid to receive notifications for USB devices.
		/// </summary>
		internal static GUID GUID_DEVINTERFACE_USB_DEVICE = new GUID(0xA5DCBF10, 0x6530, 0x11D2, 0x90, 0x1F, 0x00, 0xC0, 0x4F, 0xB9, 0x51, 0xED);

		/// <summary>
		/// Returns zero on failure. A non-zero handle must later be passed to
		/// UnregisterDeviceNotification.
		/// </summary>
		[DllImport(User32)]
		internal static extern HANDLE RegisterDeviceNotification(HANDLE hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE NotificationFilter, DWORD Flags);

		[DllImport(User32)]
		internal static extern bool UnregisterDeviceNotification(IntPtr handle);
    }
}
