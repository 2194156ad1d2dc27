using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Globalization;

namespace Privavio.ComPort
{
	#region Timeouts

	/// <summary>
	/// 	<para>Contain timeout settings for a communication device.</para>
	/// 
	/// 	<para>Under Windows NT, Windows 2000, Windows XP, and Windows Server 2003 systems, whenever a thread performs a read or write operation on a serial port, the operation is completed when the number of characters requested have been read or written, or when the time-out period has been exceeded. These time-out values can be infinite, can indicate that time-out is not to be used, or can be a specific value.</para>
	/// 
	/// 	<para>When using overlapped I/O, the time-out period begins after the overlapped read and write operations are finished.</para>
	/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Timeouts 
	{
		/// <summary>
		/// Owning port, told to reapply timeouts whenever a value changes. It is set only through
		/// the constructor or SetComPort, and a setter that changes a value while it is null throws
		/// NullReferenceException.
		/// </summary>
		private ComPort comPort;
		/// <summary>
		/// The five values are kept here and pushed to the port only by SetComTimeouts; they start
		/// at zero, matching each property's DefaultValue.
		/// </summary>
		private int readInterval;
		private int readMultiplier;
		private int readConstant;
		private int writeMultiplier;
		private int writeConstant;

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="Timeouts"/> class.</para>
		/// </summary>
		/// <param name="comPort">The <see cref="ComPort"/> property to initialize.</param>
		internal Timeouts(ComPort comPort) 
		{
			this.comPort = comPort;
		}

		/// <summary>
		/// 	<para>Returns a <see cref="String"/> that represents the current <see cref="Timeouts"/>.</para>
		/// </summary>
		/// <returns>
		/// 	<para>Returns a <see cref="String"/> that represents the current <see cref="Timeouts"/>.</para>
		/// </returns>
		public override string ToString()
		{
			// The order is constant, interval and multiplier for reads, then constant and
			// multiplier for writes, which is not the order the properties are declared in. For
			// example, read 10, 5, 2 and write 20, 3 under a comma separator give "10, 5, 2, 20,
			// 3".
			string[] arr = {
				readConstant.ToString(),
				readInterval.ToString(),
				readMultiplier.ToString(),
				writeConstant.ToString(),
				writeMultiplier.ToString()
			};
			// Only the first character of the culture's list separator is used, so a longer
			// separator is cut down to one character. The text therefore changes with the current
			// culture.
			char separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];

			return string.Join(separator + " ", arr);
		}

		/// <summary>
		/// 	<para>Sets the value of the <see cref="ComPort"/> property to the specified value.</para>
		/// </summary>
		/// <param name="comPort">The <see cref="ComPort"/> value to set.</param>
		internal void SetComPort(ComPort comPort) 
		{
			// Lets the settings be moved to another port without copying them; later changes reach
			// the new port only.
			this.comPort = comPort;
		}

		/// <summary>
		/// 	<para>Sets the value of the <see cref="ReadInterval"/> property to the specified value.</para>
		/// </summary>
		/// <param name="value">The <see cref="ReadInterval"/> value to set.</param>
		private void SetReadInterval(int value) 
		{
			// An unchanged value returns early, so setting the same value again never reapplies
			// the timeouts to the port.
			if (readInterval != value) 
			{
				readInterval = value;
				// The field is assigned before SetComTimeouts is called so that the port reads the
				// new value. If the call throws, the field still keeps the new value.
				comPort.SetComTimeouts();
			}
		}
		
		/// <summary>
		/// 	<para>Sets the value of the <see cref="ReadMultiplier"/> property to the specified value.</para>
		/// </summary>
		/// <param name="value">The <see cref="ReadMultiplier"/> value to set.</param>
		private void SetReadMultiplier(int value) 
		{
			// Same rule as ReadInterval: only a change reaches the port.
			if (readMultiplier != value) 
			{
				readMultiplier = value;
				comPort.SetComTimeouts();
			}
		}
		
		/// <summary>
		/// 	<para>Sets the value of the <see cref="ReadConstant"/> property to the specified value.</para>
		/// </summary>
		/// <param name="value">The <see cref="ReadConstant"/> value to set.</param>
		private void SetReadConstant(int value) 
		{
			// Same rule as ReadInterval: only a change reaches the port.
			if (readConstant != value) 
			{
				readConstant = value;
				comPort.SetComTimeouts();
			}
		}
		
		/// <summary>
		/// 	<para>Sets the value of the <see cref="WriteMultiplier"/> property to the specified value.</para>
		/// </summary>
		/// <param name="value">The <see cref="WriteMultiplier"/> value to set.</param>
		private void SetWriteMultiplier(int value) 
		{
			// Same rule as ReadInterval: only a change reaches the port.
			if (writeMultiplier != value) 
			{
				writeMultiplier = value;
				comPort.SetComTimeouts();
			}
		}
		
		/// <summary>
		/// 	<para>Sets the value of the <see cref="WriteConstant"/> property to the specified value.</para>
		/// </summary>
		/// <param name="value">The <see cref="WriteConstant"/> value to set.</param>
		private void SetWriteConstant(int value) 
		{
			// Same rule as ReadInterval: only a change reaches the port.
			if (writeConstant != value) 
			{
				writeConstant = value;
				comPort.SetComTimeouts();
			}
		}

		/// <summary>
		/// 	<para>Gets or sets the maximum time, in milliseconds, allowed to elapse between the arrival of two characters on the communication line.</para>
		/// </summary>
		/// <value>
		/// 	<para>The time-out value, in milliseconds. A value of zero indicates that interval time-outs are not used. A value of '<see cref="System.UInt32.MaxValue"/>' indicates that read operations are to return immediately with the characters that have already been received, even if no characters have been received.</para>
		/// </value>
		[DefaultValue(0)]
		[Description("Maximum time allowed to elapse between the arrival of two characters on the communication line.")]
		[Browsable(true)]
		public int ReadInterval 
		{
			get 
			{
				return readInterval;
			}
			set
			{
				// The value is not range-checked here; negative numbers are stored and passed on
				// as they are.
				SetReadInterval(value);
			}
		}

		/// <summary>
		/// 	<para>Gets or sets the multiplier, in milliseconds, used to calculate the total time-out period for read operations.</para>
		/// </summary>
		/// <value>
		/// 	<para>For each read operation, this value is multiplied by the requested number of bytes to be read.</para>
		/// </value>
		[DefaultValue(0)]
		[Description("Multiplier used to calculate the total timeout period for read operations. For each read operation, this value is multiplied by the requested number of bytes to be read.")]
		[Browsable(true)]
		public int ReadMultiplier 
		{
			get 
			{
				return readMultiplier;
			}
			set
			{
				// Read total budget example: multiplier 2, constant 10 and a 50-byte read give 2 ×
				// 50 + 10 = 110 ms.
				SetReadMultiplier(value);
			}
		}

		/// <summary>
		/// 	<para>Gets or sets the constant, in milliseconds, used to calculate the total time-out period for read operations.</para>
		/// </summary>
		/// <value>
		/// 	<para>For each read operation, this value is added to the product of the <see cref="ReadMultiplier"/> member and the requested number of bytes.</para>
		/// </value>
		[DefaultValue(0)]
		[Description("Constant used to calculate the total timeout period for read operations. For each read operation, this value is added to the product of the ReadMultiplier member and the requested number of bytes.")]
		[Browsable(true)]
		public int ReadConstant 
		{
			get 
			{
				return readConstant;
			}
			set
			{
				SetReadConstant(value);
			}
		}

		/// <summary>
		/// 	<para>Gets or sets the multiplier, in milliseconds, used to calculate the total time-out period for write operations.</para>
		/// </summary>
		/// <value>
		/// 	<para>For each write operation, this value is multiplied by the number of bytes to be written.</para>
		/// </value>
		[DefaultValue(0)]
		[Description("Multiplier used to calculate the total timeout period for write operations. For each write operation, this value is multiplied by the number of bytes to be written.")]
		[Browsable(true)]
		public int WriteMultiplier 
		{
			get 
			{
				return writeMultiplier;
			}
			set
			{
				// Write total budget example: multiplier 3, constant 20 and 100 bytes give 3 × 100
				// + 20 = 320 ms.
				SetWriteMultiplier(value);
			}
		}

		/// <summary>
		/// 	<para>Gets or sets the constant, in milliseconds, used to calculate the total time-out period for write operations.</para>
		/// </summary>
		/// <value>
		/// 	<para>For each write operation, this value is added to the product of the <see cref="WriteMultiplier"/> member and the number of bytes to be written.</para>
		/// </value>
		[DefaultValue(0)]
		[Description("Constant used to calculate the total time-out period for write operations. For each write operation, this value is added to the product of the WriteMultiplier member and the number of bytes to be written.")]
		[Browsable(true)]
		public int WriteConstant 
		{
			get 
			{
				return writeConstant;
			}
			set
			{
				SetWriteConstant(value);
			}
		}
	}

	#endregion
}
