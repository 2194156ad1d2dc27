namespace Privavio.PDFium
{
	using System;

	/// <summary>
	/// Event args object for the <see cref="PDFiumControl.OnFormFieldEnter"/> event.
	/// </summary>
	public class FormFieldEnterEventArgs : EventArgs
	{
		/// <summary>
		/// Stored as given; the constructor does not check for null or empty text.
		/// </summary>
		private readonly string text;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="text">Text form field.</param>
		public FormFieldEnterEventArgs(string text)
		{
			// Handlers receive this text as passed in and cannot replace it.
			this.text = text;
		}

		/// <summary>
		/// Gets the text of form field.
		/// </summary>
		public string Text
		{
			get { return text; }
		}
	}
}
