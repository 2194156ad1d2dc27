/*
 * Bundles a symbol's rectangle, text and confidence with an array of Choice alternatives. All are
 * set in the constructor, and the array is stored as given.
 */
using System.Drawing;

namespace Privavio.Ocr
{
	/// <summary>
	/// Choice for a symbol.
	/// </summary>
	public class SymbolChoice
	{
		public Rectangle Location { get; private set; }
		public string Text { get; private set; }
		public float Confidence { get; private set; }
		public Choice[] Choices {get; private set; }
		
		public SymbolChoice(Rectangle location, string text, float confidence, Choice[] choices)
		{
			this.Location = location;
			this.Text = text;
			this.Confidence = confidence;
			this.Choices = choices;
		}
	}
}
