/*
 * Exercises the Ocr wrapper on bitmaps it draws itself. Picture renders black text lines on white,
 * and each test hands one to an Ocr instance, makes it active and calls Recognize. The tests check
 * the recognized text and per-symbol choices, that a Progress handler can cancel recognition, and
 * that an unknown language makes both Recognize and activation throw.
 */
using System.Drawing;
using System.Linq;
using Privavio.Ocr;
using Xunit;

namespace Privavio.Tests
{
    public class OcrTests
    {
        /// <summary>
        /// Each line gets a 90-pixel band plus 40 pixels of margin, so two lines give a 900 by 220
        /// bitmap with text drawn at y 20 and 110.
        /// </summary>
        static Bitmap Picture(params string[] lines)
        {
            var bitmap = new Bitmap(900, 90 * lines.Length + 40);
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font("DejaVu Sans", 40))
            {
                g.Clear(Color.White);
                for (int i = 0; i < lines.Length; i++)
                    g.DrawString(lines[i], font, Brushes.Black, 20, 20 + 90 * i);
            }
            return bitmap;
        }

        [Fact]
        public void RecognizesTextAndSymbolChoices()
        {
            using (var picture = Picture("HELLO WORLD", "Privavio 2026"))
            using (var ocr = new Ocr.Ocr { Picture = picture })
            {
                ocr.Active = true;
                Assert.True(ocr.Recognize());
                // Each recognized line ends with a newline, the last one included.
                Assert.Equal("HELLO WORLD\nPrivavio 2026\n", ocr.Text);
                var symbols = ocr.SymbolChoices;
                // Symbols cover only the visible characters, so the spaces drop out of the joined
                // text.
                Assert.Equal("HELLOWORLDPrivavio2026", string.Concat(symbols.Select(s => s.Text)));
                var bounds = new Rectangle(Point.Empty, picture.Size);
                Assert.All(symbols, s =>
                {
                    Assert.True(bounds.Contains(s.Location) && s.Location.Width > 0, s.Location.ToString());
                    Assert.Equal(s.Text, s.Choices[0].Text);
                });
                // At least one symbol must offer alternative readings beyond its best one, which
                // is always first.
                Assert.Contains(symbols, s => s.Choices.Length > 1);
            }
        }

        [Fact]
        public void ProgressEventCanStopRecognition()
        {
            using (var picture = Picture("ONE TWO THREE", "FOUR FIVE SIX"))
            using (var ocr = new Ocr.Ocr { Picture = picture, Active = true })
            {
                int calls = 0;
                // Cancels at the first report that has counted a word, so exactly one call and a
                // false result are expected.
                ocr.Progress += (s, e) => { calls++; e.Cancel = e.WordCount > 0; };
                Assert.False(ocr.Recognize());
                Assert.Equal(1, calls);
            }
        }

        [Fact]
        public void WrongLanguageAndInactiveRecognizeThrow()
        {
            using (var ocr = new Ocr.Ocr { Language = "xx-none" })
            {
                Assert.Throws<OcrException>(() => ocr.Recognize());
                Assert.Throws<OcrException>(() => ocr.Active = true);
                Assert.False(ocr.Active);
            }
        }
    }
}
