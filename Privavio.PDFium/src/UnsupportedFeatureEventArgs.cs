namespace Privavio.PDFium
{
	using System;

	/// <summary>
	/// Event args object for the <see cref="PDFium.OnUnsupported"/> event.
	/// </summary>
	public class UnsupportedFeatureEventArgs : EventArgs
	{
		/// <summary>
		/// Set once in the constructor, so every handler of the same event sees the same feature
		/// value.
		/// </summary>
		private readonly PdfFeature feature;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="feature">Unsupported feature type.</param>
		public UnsupportedFeatureEventArgs(PdfFeature feature)
		{
			this.feature = feature;
		}

		/// <summary>
		/// Gets unsupported feature type.
		/// </summary>
		public PdfFeature PdfFeature
		{
			get { return feature; }
		}
	}
}
