/*
 * Carries an Error value to error event handlers; Dispose releases nothing.
 */
namespace Privavio.ProtSuite
{
	using System;

	public class ErrorEventArgs : EventArgs, IDisposable
	{
		private Error error;

		public ErrorEventArgs(Error error)
		{
			this.error = error;
		}

		public Error Error
		{
			get
			{
				return error;
			}
		}

		public void Dispose()
		{
		}
	}
}
