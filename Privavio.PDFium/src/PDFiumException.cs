namespace Privavio.PDFium
{
	using System;

	/// <summary>
	/// Exception thrown by the PDFium library
	/// </summary>
	public class PDFiumException : Exception
	{
		/// <summary>
		/// Carries only a message; no native error code is stored.
		/// </summary>
		public PDFiumException(string message)
			: base(message)
		{
		}
	}
}
