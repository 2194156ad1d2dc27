using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Privavio.ComPort
{
	/// <summary>
	/// 	<para>Provides data for the <see cref="ComPort.DeviceRemoved"/> event.</para>
	/// </summary>
	public class DeviceRemovedEventArgs : EventArgs, IDisposable
	{
		/// <summary>
		/// Stored exactly as passed; null or an empty string is not rejected.
		/// </summary>
		private string deviceName;

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="DeviceRemovedEventArgs"/> class.</para>
		/// </summary>
		/// <param name="deviceName">The <see cref="DeviceName"/> property to initialize.</param>
		public DeviceRemovedEventArgs(string deviceName) 
		{
			// Handlers receive the same string the raiser passed.
			this.deviceName = deviceName;
			Removed = true;
		}
		
		/// <summary>
		/// 	<para>Gets the name of the device.</para>
		/// </summary>
		/// <value>
		/// 	<para>The name of the device.</para>
		/// </value>
		public string DeviceName 
		{
			get 
			{
				return deviceName;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="DeviceRemovedEventArgs"/> is removed.
		/// </summary>
		/// <value><c>true</c> if removed; otherwise, <c>false</c>.</value>
		public bool Removed
		{
			get;
			// Read-only after construction, so every handler sees the value the raiser chose.
			private set;
		}

		/// <summary>
		/// 	<para>Releases all resources used by this <see cref="DeviceRemovedEventArgs"/>.</para>
		/// </summary>
		public void Dispose()
		{
		}
	}
}
