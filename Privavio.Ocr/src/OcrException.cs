/*
 * A serializable exception type whose only constructor takes a message.
 */
using System;

namespace Privavio.Ocr
{
	[Serializable()]
	public class OcrException : Exception
	{
		public OcrException(string message) : base(message) { }
	}
}
