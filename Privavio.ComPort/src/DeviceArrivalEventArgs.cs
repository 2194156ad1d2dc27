using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Privavio.ComPort
{
	/// <summary>
	/// 	<para>Provides data for the <see cref="ComPort.DeviceArrival"/> event.</para>
	/// </summary>
	public class DeviceArrivalEventArgs : EventArgs, IDisposable
	{
		/// <summary>
		/// Stored exactly as passed; null or an empty string is not rejected.
		/// </summary>
		private string deviceName;

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="DeviceArrivalEventArgs"/> class.</para>
		/// </summary>
		/// <param name="deviceName">The <see cref="DeviceName"/> property to initialize.</param>
		public DeviceArrivalEventArgs(string deviceName) 
		{
			// Handlers receive the same string the raiser passed.
			this.deviceName = deviceName;
			Arrived = true;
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
		/// Gets a value indicating whether this <see cref="DeviceArrivalEventArgs"/> is arrived.
		/// </summary>
		/// <value><c>true</c> if arrived; otherwise, <c>false</c>.</value>
		public bool Arrived
		{
			get;
			// Read-only after construction, so every handler sees the value the raiser chose.
			private set;
		}

		/// <summary>
		/// 	<para>Releases all resources used by this <see cref="DeviceArrivalEventArgs"/>.</para>
		/// </summary>
		public void Dispose()
		{
		}
	}
}
