using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Privavio.ComPort
{
	/// <summary>
	/// 	<para>Provides data for the <see cref="ComPort.WriteData"/> event.</para>
	/// </summary>
	public class ReadWriteEventArgs : EventArgs, IDisposable
	{
		/// <summary>
		/// The array is kept by reference and not copied, so changes made by the caller or a
		/// handler are seen by every holder.
		/// </summary>
		private byte[] value;
		/// <summary>
		/// For write events, tells handlers whether the writer blocks until the write completes.
		/// </summary>
		private bool waitForCompletion;

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="ReadWriteEventArgs"/> class.</para>
		/// </summary>
		/// <param name="value">The <see cref="Value"/> property to initialize.</param>
		/// <param name="waitForCompletion">The <see cref="WaitForCompletion"/> property to initialize.</param>
		public ReadWriteEventArgs(byte[] value, bool waitForCompletion) 
		{
			// A null array is stored as is, and Value then returns null.
			this.value = value;
			this.waitForCompletion = waitForCompletion;
			Bytes = value == null ? 0 : value.Length;
		}

		/// <summary>
		/// 	<para>Gets the data that was written or that was read from the communication <see cref="ComPort.ReadStream"/>.</para>
		/// </summary>
		/// <value>
		/// 	<para>The data that was written or read from the communication <see cref="ComPort.ReadStream"/>.</para>
		/// </value>
		public byte[] Value 
		{
			get 
			{
				return value;
			}
		}

		/// <summary>
		/// 	<para>Gets the value that indicates whether the clients will wait for write completion.</para>
		/// </summary>
		/// <value>
		/// 	<para>If the clients will wait for write completion, the value is <see langword="true"/>; otherwise, <see langword="false"/>.</para>
		/// </value>
		public bool WaitForCompletion 
		{
			get 
			{
				return waitForCompletion;
			}
		}

		/// <summary>
		/// Gets the bytes.
		/// </summary>
		/// <value>The bytes.</value>
		public int Bytes
		{
			get;
			// Read-only after construction, so the count cannot be altered between handlers of the same
			// read or write event.
			private set;
		}

		/// <summary>
		/// 	<para>Releases all resources used by this <see cref="ReadWriteEventArgs"/>.</para>
		/// </summary>
		public void Dispose()
		{
		}
	}
}
