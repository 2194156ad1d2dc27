using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Privavio.ComPort
{
	#region ComException

	/// <summary>
	/// 	<para>Exception thrown when there is a com error.</para>
	/// </summary>
	public class ComException : Exception 
	{
		/// <summary>
		/// Kept apart from the message so callers can branch on the numeric code.
		/// </summary>
		private int errorCode;

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="ComException"/> class.</para>
		/// </summary>
		/// <param name="errorCode">
		/// 	<para>The com error code for this exception.</para>
		/// </param>
		/// <param name="message">
		/// 	<para>The message that describes the error.</para>
		/// </param>
		public ComException(int errorCode, string message): base(message)
		{
			// The code is stored without checking, so zero is accepted even though the remarks
			// describe it as non-zero.
			this.errorCode = errorCode;
		}
		
		/// <summary>
		/// 	<para>Gets the com error code for this exception.</para>
		/// </summary>
		/// <remarks>
		///		<para>A non-zero value that corresponds to a Win32 API COM error.</para>
		/// </remarks>
		public int ErrorCode
		{
			get
			{
				return this.errorCode;
			}
		}
	}

	#endregion
}
