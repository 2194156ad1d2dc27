using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Privavio.PDFium;
using Xunit;
using SearchOption = Privavio.PDFium.SearchOption;

namespace Privavio.Tests
{
    public class PdfTests
    {
        /// <summary>
        /// A new document with one A4 page holding two lines of text.
        /// </summary>
        static Pdf TextDocument()
        {
            var pdf = new Pdf();
            pdf.CreateDocument();
            pdf.AddPage(1, 595, 842);
            pdf.AddText("Hello Privavio", "Helvetica", 24, 72, 720, Color.Black);
            pdf.AddText("hello again", "Helvetica", 24, 72, 680, Color.Black);
            return pdf;
        }

        static byte[] Saved(Pdf pdf, PdfVersion version = PdfVersion.Unknown)
        {
            using (var stream = new MemoryStream())
            {
                Assert.True(pdf.SaveAs(stream, 0, version));
                return stream.ToArray();
            }
        }

        static Pdf Load(byte[] data)
        {
            var pdf = new Pdf { PageNumber = 1 };
            pdf.LoadDocument(data);
            return pdf;
        }

        [Fact]
        public void TextSearchAndRendering()
        {
            using (var created = TextDocument())
            using (var pdf = Load(Saved(created)))
            {
                Assert.Equal(1, pdf.PageCount);
                Assert.Equal(595, pdf.PageWidth, 1);
                Assert.Equal(842, pdf.PageHeight, 1);
                string text = pdf.GetText();
                Assert.Equal("Hello Privavio\r\nhello again", text);
                Assert.Equal(text.Substring(6), pdf.GetText(6));
                Assert.Equal('P', pdf.GetCharacter(6));
                Assert.Equal('P', pdf.GetCharcode(6));
                Assert.Equal(24, pdf.GetFontSize(6), 1);
                Assert.Equal(0, pdf.FindFirst("hello"));
                Assert.Equal(16, pdf.FindNext());
                Assert.Equal(-1, pdf.FindNext());
                Assert.Equal(16, pdf.FindFirst("hello", SearchOption.CaseSensitive));

                var box = pdf.GetCharacterRectangle(6);
                int x, y;
                Assert.True(pdf.PageToDevice((box.Left + box.Right) / 2, (box.Top + box.Bottom) / 2, 0, 0, 595, 842, Rotation.Degree0, out x, out y));
                Assert.Equal(6, pdf.GetCharacterIndexAtPos((box.Left + box.Right) / 2, (box.Top + box.Bottom) / 2, 1, 1));
                using (var bitmap = pdf.RenderPage(0, 0, 595, 842, Color.White))
                {
                    Assert.True(Ink(bitmap, new Rectangle(x - 8, y - 8, 16, 16)));
                    Assert.False(Ink(bitmap, new Rectangle(300, 400, 100, 100)));
                }
            }
        }

        static bool Ink(Bitmap bitmap, Rectangle area)
        {
            for (int i = area.Left; i < area.Right; i++)
                for (int j = area.Top; j < area.Bottom; j++)
                    if (bitmap.GetPixel(i, j).GetBrightness() < 0.5)
                        return true;
            return false;
        }
    }
}
