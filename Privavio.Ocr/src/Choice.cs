/*
 * Holds a text and a float confidence, both set only through the constructor.
 */
namespace Privavio.Ocr
{
	public class Choice
	{
		public string Text { get; private set; }
		public float Confidence { get; private set; }
		public Choice(string text, float confidence)
		{
			this.Text = text;
			this.Confidence = confidence;
		}
	}
}
