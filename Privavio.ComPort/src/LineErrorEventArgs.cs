using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Privavio.ComPort
{
	/// <summary>
	/// 	<para>Provides data for the <see cref="ComPort.LineError"/> event.</para>
	/// </summary>
	public class LineErrorEventArgs : EventArgs, IDisposable
	{
		/// <summary>
		/// A bitwise combination of flags, so handlers should test single bits rather than compare
		/// for equality.
		/// </summary>
		private LineErrors lineErrors;

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="LineErrorEventArgs"/> class.</para>
		/// </summary>
		/// <param name="lineErrors">The <see cref="LineErrors"/> property to initialize.</param>
		public LineErrorEventArgs(LineErrors lineErrors) 
		{
			// The flags are stored as given; zero is accepted.
			this.lineErrors = lineErrors;
			Errors = lineErrors;
		}
		
		/// <summary>
		/// 	<para>Gets the <see cref="Privavio.ComPort.LineErrors"/> that was associated with the event.</para>
		/// </summary>
		/// <value>
		/// 	<para>A bitwise combination of the <see cref="Privavio.ComPort.LineErrors"/> that was associated with the event.</para>
		/// </value>
		public LineErrors LineErrors 
		{
			get 
			{
				return lineErrors;
			}
		}

		/// <summary>
		/// Gets the errors.
		/// </summary>
		/// <value>The errors.</value>
		public LineErrors Errors
		{
			get;
			// The private setter leaves Errors fixed once the constructor has run, so every handler
			// attached to the same event reads the same flags and none can change what the next one
			// sees.
			private set;
		}

		/// <summary>
		/// 	<para>Releases all resources used by this <see cref="LineErrorEventArgs"/>.</para>
		/// </summary>
		public void Dispose()
		{
		}
	}
}
