/*
 * Declares the user32.dll device-notification calls, message codes and broadcast structures that
 * ComPort uses to learn when a USB device interface or a port appears or disappears.
 * StartNotification registers a hidden NotificationForm with RegisterDeviceNotification. Its
 * WndProc turns WM_DEVICECHANGE broadcasts into DeviceArrival and DeviceRemoved events, and
 * StopNotification unregisters the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Privavio.ComPort
{
	/// <summary>
	/// User32.dll API declarations.
	/// </summary>
	internal partial class UserAPI
	{
        // Dialog Constants

		internal const uint IDOK = 1;
		internal const uint IDCANCEL = 2;
		internal const uint IDYES = 6;
		internal const uint IDNO = 7;

		// Notification

		internal const uint WM_DEVICECHANGE = 0x0219;

		internal const uint DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000;
		internal const uint DEVICE_NOTIFY_SERVICE_HANDLE = 0x00000001;

		/// <summary>
		/// NotificationForm acts only on ARRIVAL and REMOVECOMPLETE; every other code goes straight
		/// to the base WndProc.
		/// </summary>
		internal const uint DBT_DEVICEARRIVAL = 0x8000;
		internal const uint DBT_DEVICEQUERYREMOVE = 0x8001;
		internal const uint DBT_DEVICEQUERYREMOVEFAILED = 0x8002;
		internal const uint DBT_DEVICEREMOVEPENDING = 0x8003;
		internal const uint DBT_DEVICEREMOVECOMPLETE = 0x8004;
		internal const uint DBT_DEVICETYPESPECIFIC = 0x8005;
		internal const uint DBT_CONFIGCHANGED = 0x0018;

		/// <summary>
		/// dbch_devicetype selects the layout: WndProc marshals interface broadcasts (5) and port
		/// broadcasts (3) and ignores the rest.
		/// </summary>
		internal const uint DBT_DEVTYP_DEVICEINTERFACE = 5;
		internal const uint DBT_DEVTYP_HANDLE = 6;
		internal const uint DBT_DEVTYP_OEM = 0;
		internal const uint DBT_DEVTYP_PORT = 3;
		internal const uint DBT_DEVTYP_VOLUME = 2;

		/// <summary>
		/// This is the only class GUID that StartNotification puts in its filter.
		/// </summary>
		internal static Guid GUID_DEVINTERFACE_USB_DEVICE =
			new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");
		internal static Guid GUID_DEVINTERFACE_DISK =
			new Guid("53f56307-b6bf-11d0-94f2-00a0c91efb8b");
		internal static Guid GUID_DEVINTERFACE_COMPORT =
			new Guid("86e0d1e0-8089-11d0-9ce4-08003e301f73");

		#region structures

		/// <summary>
		/// Contains information about a device interface.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct DEV_BROADCAST_DEVICEINTERFACE
		{
			/// <summary>
			/// StartNotification fills in the size with Marshal.SizeOf, the device type and the
			/// class GUID. dbcc_name is read only when WndProc handles an interface arriving or
			/// being removed.
			/// </summary>
			public uint dbcc_size;
			public uint dbcc_devicetype;
			public uint dbcc_reserved;
			public Guid dbcc_classguid;
			[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 255)]
			public string dbcc_name;
		}

		/// <summary>
		/// Contains information about a file system handle.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		public struct DEV_BROADCAST_HANDLE
		{
			public uint dbch_size;
			public uint dbch_devicetype;
			public uint dbch_reserved;
			public IntPtr dbch_handle;
			public IntPtr dbch_hdevnotify;
			public Guid dbch_eventguid;
			public int dbch_nameoffset;
			public byte dbch_data;
			public byte dbch_data1;
		}

		/// <summary>
		/// Contains information about a port.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		public struct DEV_BROADCAST_PORT
		{
			public uint dbcp_size;
			public uint dbcp_devicetype;
			public uint dbcp_reserved;
			[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 255)]
			public string dbcp_name;
		}

		/// <summary>
		/// Contains information about a logical volume.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct DEV_BROADCAST_VOLUME
		{
			public uint dbcv_size;
			public uint dbcv_devicetype;
			public uint dbcv_reserved;
			public uint dbcv_unitmask;
			public ushort dbcv_flags;
		}

		/// <summary>
		/// Contains information about a header.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct DEV_BROADCAST_HDR
		{
			/// <summary>
			/// These three fields lead every broadcast structure here. WndProc therefore reads
			/// dbch_devicetype through this header before choosing which full structure to marshal
			/// from LParam.
			/// </summary>
			public uint dbch_size;
			public uint dbch_devicetype;
			public uint dbch_reserved;
		}

		#endregion
		#region functions

		/// <summary>
		/// Returns IntPtr.Zero on failure, in which case StartNotification closes the form.
		/// DEVICE_NOTIFY_WINDOW_HANDLE makes hRecipient the form's window handle.
		/// </summary>
		[DllImport("user32.dll", SetLastError=true)]
		public static extern unsafe IntPtr RegisterDeviceNotification(
			IntPtr hRecipient,
			ref DEV_BROADCAST_DEVICEINTERFACE notificationFilter,
			uint dwFlags
		);

		[DllImport("user32.dll", SetLastError=true)]
		public static extern unsafe bool UnregisterDeviceNotification(
			IntPtr handle
		);

		#endregion
	}
}
