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
    internal sealed partial class UserAPI
    {

		internal const string User32 = "user32";

    }
}
