/*
 * Round-trips PDF documents through the Pdf wrapper and the raw PDFium bindings. TextDocument
 * builds a one-page document in memory, Saved writes any Pdf to bytes with SaveAs, and Load
 * reopens those bytes, so most tests create, save and reload before they check what was kept.
 * Structured is a hand-built two-page file assembled with MiniPdf. Its catalog, outlines, names,
 * annotations and form fields feed the structure, form-fill, save-version, import and viewer
 * tests. Ink decides whether a rendered area holds any dark pixel, and the viewer tests use it
 * too.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Privavio.PDFium;
using Xunit;
using SearchOption = Privavio.PDFium.SearchOption;
using Action = Privavio.PDFium.Action;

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
            // Page 1 is A4 in points, 595 by 842, and the text baselines at y 720 and 680 are
            // measured from the bottom edge.
            pdf.AddPage(1, 595, 842);
            pdf.AddText("Hello Privavio", "Helvetica", 24, 72, 720, Color.Black);
            pdf.AddText("hello again", "Helvetica", 24, 72, 680, Color.Black);
            return pdf;
        }

        static byte[] Saved(Pdf pdf, PdfVersion version = PdfVersion.Unknown)
        {
            using (var stream = new MemoryStream())
            {
                // Flags 0 and the requested version are passed through, and the test fails here if
                // SaveAs reports false.
                Assert.True(pdf.SaveAs(stream, 0, version));
                return stream.ToArray();
            }
        }

        static Pdf Load(byte[] data)
        {
            // PageNumber is set before LoadDocument, and the tests that use Load then query page
            // 1.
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
                // The two text objects come back as one string joined by CR and LF.
                Assert.Equal("Hello Privavio\r\nhello again", text);
                // With a start index, GetText returns the rest of the page text from that index
                // on.
                Assert.Equal(text.Substring(6), pdf.GetText(6));
                // Index 6 is the P of Privavio: H is at 0 and the space at 5.
                Assert.Equal('P', pdf.GetCharacter(6));
                Assert.Equal('P', pdf.GetCharcode(6));
                Assert.Equal(24, pdf.GetFontSize(6), 1);
                // Search is case-insensitive by default. The first hello is at 0, and the second
                // is at 16 because the first line has 14 characters and CR and LF sit at 14 and
                // 15. A third FindNext returns -1, and with CaseSensitive only the lowercase match
                // at 16 is found.
                Assert.Equal(0, pdf.FindFirst("hello"));
                Assert.Equal(16, pdf.FindNext());
                Assert.Equal(-1, pdf.FindNext());
                Assert.Equal(16, pdf.FindFirst("hello", SearchOption.CaseSensitive));

                // The centre of character 6's box is mapped to device pixels for a 595 by 842
                // render at 1:1. Hit-testing the same centre in page space with a tolerance of 1
                // must give back index 6.
                var box = pdf.GetCharacterRectangle(6);
                int x, y;
                Assert.True(pdf.PageToDevice((box.Left + box.Right) / 2, (box.Top + box.Bottom) / 2, 0, 0, 595, 842, Rotation.Degree0, out x, out y));
                Assert.Equal(6, pdf.GetCharacterIndexAtPos((box.Left + box.Right) / 2, (box.Top + box.Bottom) / 2, 1, 1));
                using (var bitmap = pdf.RenderPage(0, 0, 595, 842, Color.White))
                {
                    // There must be ink around the mapped centre. The area x 300 to 400, y 400 to
                    // 500 lies below both text lines, whose baselines sit near device y 122 and
                    // 162, so it must stay white.
                    Assert.True(Ink(bitmap, new Rectangle(x - 8, y - 8, 16, 16)));
                    Assert.False(Ink(bitmap, new Rectangle(300, 400, 100, 100)));
                }
            }
        }

        /// <summary>
        /// Returns true at the first pixel whose brightness is under 0.5. GetPixel is called for
        /// each pixel, so the area must lie inside the bitmap.
        /// </summary>
        internal static bool Ink(Bitmap bitmap, Rectangle area)
        {
            for (int i = area.Left; i < area.Right; i++)
                for (int j = area.Top; j < area.Bottom; j++)
                    if (bitmap.GetPixel(i, j).GetBrightness() < 0.5)
                        return true;
            return false;
        }
    
        /// <summary>
        /// Two pages with bookmarks, a named destination, page labels, viewer preferences, a text
        /// fields, a URI and a Launch link, a web address in the text and document information.
        /// </summary>
        internal static readonly byte[] Structured = MiniPdf.Build("/Root 1 0 R /Info 14 0 R",
            "<< /Type /Catalog /Pages 2 0 R /Outlines 5 0 R /PageMode /UseOutlines /Names << /Dests 8 0 R >> " +
                "/PageLabels << /Nums [0 << /S /r >>] >> /ViewerPreferences << /Duplex /DuplexFlipLongEdge >> " +
                "/AcroForm << /Fields [10 0 R 15 0 R] /DA (/Helv 12 Tf 0 g) /DR << /Font << /Helv 12 0 R >> >> >> >>",
            "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 200] /Annots [10 0 R 15 0 R 9 0 R 11 0 R] /Contents 13 0 R /Resources << /Font << /F1 12 0 R >> >> >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 200] >>",
            "<< /Type /Outlines /First 6 0 R /Last 6 0 R /Count 2 >>",
            "<< /Title (Chapter 1) /Parent 5 0 R /Dest [3 0 R /XYZ 0 200 0] /First 7 0 R /Last 7 0 R /Count 1 >>",
            "<< /Title (Section 1.1) /Parent 6 0 R /Dest [4 0 R /Fit] >>",
            "<< /Names [(intro) [4 0 R /XYZ 10 150 2]] >>",
            "<< /Type /Annot /Subtype /Link /Rect [10 10 60 30] /A << /S /URI /URI (https://example.com/a) >> >>",
            "<< /Type /Annot /Subtype /Widget /FT /Tx /T (name) /V (Ann) /Ff 2 /Rect [10 100 190 130] /P 3 0 R /DA (/Helv 12 Tf 0 g) /F 4 >>",
            "<< /Type /Annot /Subtype /Link /Rect [70 10 120 30] /A << /S /Launch /F (notes.txt) >> >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            MiniPdf.Stream("BT /F1 12 Tf 10 60 Td (See https://privavio.example/docs now) Tj ET"),
            "<< /Author (Ada) /Title (Privavio test) /CreationDate (D:20240102030405+01'00') >>",
            "<< /Type /Annot /Subtype /Widget /FT /Tx /T (city) /V (Rome) /Rect [10 140 190 170] /P 3 0 R /DA (/Helv 12 Tf 0 g) /F 4 >>");

        [Fact]
        public void DocumentStructureIsRead()
        {
            using (var pdf = Load(Structured))
            {
                Assert.Equal(PdfVersion.Pdf17, pdf.PdfVersion);
                Assert.Equal("Ada", pdf.Author);
                Assert.Equal("Privavio test", pdf.Title);
                DateTime date;
                int offset;
                // The zone suffix +01'00' comes back as a separate offset of 60 minutes, while
                // date holds the time as written, without the offset applied.
                Assert.True(Pdf.DecodeDate(pdf.CreationDate, out date, out offset));
                Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), date);
                Assert.Equal(60, offset);
                // /PageMode /UseOutlines maps to PageMode.Outline, and the /AcroForm entry maps to
                // PdfFormType.AcroForm.
                Assert.Equal(PageMode.Outline, pdf.PageMode);
                Assert.Equal(PdfFormType.AcroForm, pdf.FormType);
                Assert.Equal("DuplexFlipLongEdge", pdf.GetViewerPreference("Duplex"));
                // The single /PageLabels range starting at page index 0 uses style /r, which
                // numbers pages in lowercase roman and gives i and ii.
                Assert.Equal(new[] { "i", "ii" }, new[] { pdf.GetPageLabel(1), pdf.GetPageLabel(2) });

                // The outline has one top-level item, Chapter 1, aimed at object 3, the first
                // page. Its one child, Section 1.1, is aimed at object 4, the second page, and
                // looking it up by title must return the same handle.
                var chapter = Assert.Single(pdf.Bookmarks);
                Assert.Equal("Chapter 1", chapter.Title);
                Assert.Equal(1, chapter.PageNumber);
                Assert.True(pdf.HasBookmarkChildren(chapter));
                var section = Assert.Single(pdf.GetBookmarkChildren(chapter));
                Assert.Equal(2, section.PageNumber);
                Assert.Equal(section.Handle, pdf.GetBookmark("Section 1.1").Handle);

                // The name tree holds one destination, intro, with an /XYZ view of left 10, top
                // 150 and zoom 2 on the second page.
                Assert.Equal(1, pdf.DestinationCount);
                var intro = pdf.GetDestination(0);
                Assert.Equal("intro", intro.Name);
                Assert.Equal(2, intro.PageNumber);
                Assert.Equal(new[] { 10f, 150f, 2f }, new[] { intro.X, intro.Y, intro.Zoom });
                var view = new float[4];
                // The raw call returns the view kind, 1 for XYZ, and fills the parameter array,
                // leaving the unused fourth slot at 0.
                Assert.Equal(1u, PdfDoc.FPDFDest_GetView(intro.Handle, out uint viewCount, view));
                Assert.Equal(new[] { 10f, 150f, 2f, 0f }, view);
                Assert.Equal(2, pdf.GetDestinationByName("intro").PageNumber);

                Assert.Equal(2, pdf.LinkAnnotationCount);
                // Sorting by left edge makes the check independent of the order in which the two
                // link annotations are returned; the URI link starts at x 10 and the Launch link
                // at x 70.
                var links = new[] { pdf.GetLinkAnnotation(0), pdf.GetLinkAnnotation(1) }.OrderBy(l => l.Rectangle.Left).ToArray();
                Assert.Equal(Action.Uri, links[0].Action);
                Assert.Equal("https://example.com/a", links[0].ActionPath);
                Assert.Equal(Action.Launch, links[1].Action);
                Assert.Equal("notes.txt", links[1].ActionPath);
                // The web link is found in the page text of the content stream, not in an
                // annotation.
                Assert.Equal(1, pdf.WebLinkCount);
                Assert.Equal("https://privavio.example/docs", pdf.GetWebLink(0).Url);
            }
        }

        [Fact]
        public void FormFieldIsSetAndReadWithFormFill()
        {
            // FormFill is set before LoadDocument, ahead of every form-field call.
            var pdf = new Pdf { PageNumber = 1, FormFill = true };
            using (pdf)
            {
                pdf.LoadDocument(Structured);
                Assert.Equal(4, pdf.FormFieldCount);
                Assert.Equal("Ann", pdf.GetFormField(0));
                // Field 0 is the name widget. Its /Ff 2 is the Required bit, and its value Ann is
                // replaced and read back.
                Assert.Equal(PdfFormFieldFlag.Required, pdf.GetFormFieldFlags(0));
                pdf.SetFormField(0, "Bob");
                Assert.Equal("Bob", pdf.GetFormField(0));
            }
        }
    
        [Fact]
        public void SaveAsWithVersionKeepsMetadata()
        {
            // Saving with Pdf14 changes the header version, while the document information and
            // both pages survive the reload.
            using (var pdf = Load(Structured))
            using (var saved = Load(Saved(pdf, PdfVersion.Pdf14)))
            {
                Assert.Equal(PdfVersion.Pdf14, saved.PdfVersion);
                Assert.Equal("Ada", saved.Author);
                Assert.Equal(2, saved.PageCount);
            }
        }

        [Fact]
        public void AnnotationIsCreatedChangedAndDeleted()
        {
            using (var pdf = TextDocument())
            {
                var note = new PdfAnnotation
                {
                    Subtype = PdfAnnotationSubtype.Square,
                    Flags = PdfAnnotationFlag.Print,
                    HasColor = true,
                    Color = Color.Red,
                    Rectangle = new PdfRectangle { Left = 50, Bottom = 50, Right = 150, Top = 100 },
                    ContentsText = "Check this",
                    AuthorText = "Ada",
                };
                // The same PdfAnnotation is changed after creation and written back to index 0
                // with SetAnnotation, so the saved copy must show the second contents and colour,
                // not the first.
                pdf.CreateAnnotation(note);
                note.ContentsText = "Checked";
                note.Color = Color.Blue;
                pdf.SetAnnotation(0, note);
                using (var saved = Load(Saved(pdf)))
                {
                    var read = saved.GetAnnotation(0);
                    Assert.Equal(PdfAnnotationSubtype.Square, read.Subtype);
                    Assert.Equal(PdfAnnotationFlag.Print, read.Flags);
                    Assert.Equal(Color.Blue.ToArgb(), read.Color.ToArgb());
                    // The rectangle is compared as doubles in Left, Bottom, Right, Top order.
                    Assert.Equal(new[] { 50.0, 50, 150, 100 }, new[] { read.Rectangle.Left, read.Rectangle.Bottom, read.Rectangle.Right, read.Rectangle.Top });
                    Assert.Equal("Checked", read.ContentsText);
                    Assert.Equal("Ada", read.AuthorText);
                    saved.DeleteAnnotation(0);
                    Assert.Equal(0, saved.AnnotationCount);
                    // Once the only annotation is gone, deleting at index 0 again throws
                    // PDFiumException.
                    Assert.Throws<PDFiumException>(() => saved.DeleteAnnotation(0));
                }
            }
        }

        /// <summary>
        /// Reads a string through a PDFium getter that takes a buffer and its length in bytes. The
        /// first call, with no buffer, returns the size needed. The second fills an unmanaged
        /// buffer of that size, which is read as UTF-16 up to its terminator and then freed in
        /// every case.
        /// </summary>
        static string Utf16(Func<IntPtr, uint, uint> get)
        {
            uint length = get(IntPtr.Zero, 0);
            IntPtr buffer = Marshal.AllocHGlobal((int)length);
            try
            {
                get(buffer, length);
                return Marshal.PtrToStringUni(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        [Fact]
        public void AttachmentAndAppearanceStringsGoOutAsUtf16()
        {
            using (var pdf = TextDocument())
            {
                // The attachment is added under a plain .NET string name, and the name read back
                // further down must match it.
                IntPtr attachment = PdfAttachment.FPDFDoc_AddAttachment(pdf.Document, "notes.txt");
                // The key Desc is passed as a pointer to ANSI bytes, and SetFile also uses those
                // same four bytes as the attachment's file contents.
                IntPtr key = Marshal.StringToHGlobalAnsi("Desc");
                try
                {
                    Assert.Equal(1, PdfAttachment.FPDFAttachment_SetFile(attachment, pdf.Document, key, 4));
                    // A non-ASCII value checks that the text goes out and comes back as UTF-16
                    // without loss.
                    Assert.Equal(1, PdfAttachment.FPDFAttachment_SetStringValue(attachment, key, "Für Ann"));
                    Assert.Equal("Für Ann", Utf16((b, l) => PdfAttachment.FPDFAttachment_GetStringValue(attachment, key, b, l)));
                }
                finally
                {
                    Marshal.FreeHGlobal(key);
                }
                Assert.Equal("notes.txt", Utf16((b, l) => PdfAttachment.FPDFAttachment_GetName(attachment, b, l)));

                pdf.CreateAnnotation(new PdfAnnotation { Subtype = PdfAnnotationSubtype.Square, Rectangle = new PdfRectangle { Right = 10, Top = 10 } });
                IntPtr annotation = PdfAnnot.FPDFPage_GetAnnot(pdf.Page, 0);
                // Appearance mode 0 is set from a content-stream string and read back unchanged,
                // and the annotation handle is closed after use.
                Assert.Equal(1, PdfAnnot.FPDFAnnot_SetAP(annotation, 0, "0 0 1 rg 0 0 10 10 re f"));
                Assert.Equal("0 0 1 rg 0 0 10 10 re f", Utf16((b, l) => PdfAnnot.FPDFAnnot_GetAP(annotation, 0, b, l)));
                PdfAnnot.FPDFPage_CloseAnnot(annotation);
            }
        }

        [Fact]
        public void HighlightIsCreatedWithAttachmentPointsThatCanBeChanged()
        {
            using (var pdf = TextDocument())
            {
                // The four corners span x 72 to 240 and y 715 to 745, the band of the first text
                // line, and match the annotation's rectangle.
                var quad = new QuadrilateralPoint();
                quad.Point1 = new PdfPoint { X = 72, Y = 745 };
                quad.Point2 = new PdfPoint { X = 240, Y = 745 };
                quad.Point3 = new PdfPoint { X = 72, Y = 715 };
                quad.Point4 = new PdfPoint { X = 240, Y = 715 };
                var highlight = new PdfAnnotation
                {
                    Subtype = PdfAnnotationSubtype.Highlight,
                    Rectangle = new PdfRectangle { Left = 72, Bottom = 715, Right = 240, Top = 745 },
                    HasAttachmentPoints = true,
                    AttachmentPoints = quad,
                };
                pdf.CreateAnnotation(highlight);
                Assert.Equal(quad, pdf.GetAnnotation(0).AttachmentPoints);
                // Moving the two right-hand corners to x 200 narrows the quad. SetAnnotation must
                // replace the stored points, so the read-back must equal the changed value.
                highlight.AttachmentPoints.Point2.X = highlight.AttachmentPoints.Point4.X = 200;
                pdf.SetAnnotation(0, highlight);
                Assert.Equal(highlight.AttachmentPoints, pdf.GetAnnotation(0).AttachmentPoints);
            }
        }

        [Fact]
        public void GrayImageBitmapKeepsItsGrayValues()
        {
            // A 20 by 10 page draws a 2 by 1 DeviceGray image with 8 bits per sample, hex-encoded
            // and stretched across the page. GetObjectBitmap(0) must return its two samples as
            // pixels with equal red, green and blue.
            using (var pdf = Load(MiniPdf.Build("/Root 1 0 R",
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 20 10] /Contents 4 0 R /Resources << /XObject << /Im0 5 0 R >> >> >>",
                MiniPdf.Stream("q 20 0 0 10 0 0 cm /Im0 Do Q"),
                "<< /Type /XObject /Subtype /Image /Width 2 /Height 1 /ColorSpace /DeviceGray /BitsPerComponent 8 /Filter /ASCIIHexDecode /Length 5 >>\nstream\n8040>\nendstream")))
            using (var bitmap = pdf.GetObjectBitmap(0))
            {
                Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(64, 64, 64).ToArgb(), bitmap.GetPixel(1, 0).ToArgb());
            }
        }

        [Fact]
        public void PagesPathsAndBitmapsAreEdited()
        {
            using (var pdf = TextDocument())
            using (var picture = new Bitmap(4, 2))
            {
                // Marking opposite corners of the 4 by 2 bitmap lets the read-back detect flipped
                // or shifted rows.
                picture.SetPixel(0, 0, Color.Red);
                picture.SetPixel(3, 1, Color.Blue);
                pdf.AddBitmap(picture, 300, 300, 40, 20);
                // The path runs from (100,100) to (200,100), curves out to the right and up to
                // (200,200), goes back to (100,200) and closes. The filled region contains page
                // point (150,160).
                pdf.CreatePath(100, 100, PdfFillMode.Winding, Color.Black, false, Color.Black, 1, PdfLineCap.Default, PdfLineJoin.Default, PdfBlendMode.Default);
                pdf.LineTo(200, 100);
                pdf.BezierTo(220, 120, 220, 180, 200, 200);
                pdf.LineTo(100, 200);
                pdf.ClosePath();
                pdf.AddPath();
                // A second page is added and then deleted, and PageNumber goes back to 1 before
                // page 2 is removed.
                pdf.AddPage(2, 200, 100);
                Assert.Equal(2, pdf.PageCount);
                pdf.PageNumber = 1;
                pdf.DeletePage(2);
                Assert.Equal(1, pdf.PageCount);

                using (var saved = Load(Saved(pdf)))
                {
                    Assert.Equal(1, saved.ImageCount);
                    var image = saved.GetImage(0);
                    Assert.Equal(new[] { 4, 2 }, new[] { image.Width, image.Height });
                    using (var bitmap = saved.GetBitmap(0))
                    {
                        Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
                        Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(3, 1).ToArgb());
                    }
                    // Device y counts from the top, so the area around page y 160 inside the
                    // filled path is checked starting at 842 - 160.
                    using (var rendered = saved.RenderPage(0, 0, 595, 842, Color.White))
                        Assert.True(Ink(rendered, new Rectangle(140, 842 - 160, 20, 20)));

                    // Importing the range "2" appends the second page of Structured, which brings
                    // the count to two.
                    saved.ImportPages(Load(Structured), "2");
                    Assert.Equal(2, saved.PageCount);
                }
            }
        }

        [Fact]
        public void MissingFileAndDamagedDataRaisePDFiumException()
        {
            // Activating with a file that does not exist must throw PDFiumException and leave the
            // Pdf inactive, and LoadDocument must also refuse three arbitrary bytes.
            var missing = new Pdf { FileName = "/no/such/file.pdf" };
            Assert.Throws<PDFiumException>(() => missing.Active = true);
            Assert.False(missing.Active);
            Assert.Throws<PDFiumException>(() => new Pdf().LoadDocument(new byte[] { 1, 2, 3 }));
        }
    
        [Fact]
        public void UnsupportedFeatureIsReported()
        {
            var features = new System.Collections.Generic.List<PdfFeature>();
            using (var pdf = new Pdf())
            {
                // The handler is attached before LoadDocument, and a catalog with a /Collection
                // entry must be reported as PortableCollection.
                pdf.UnsupportedFeature += (s, e) => features.Add(e.PdfFeature);
                pdf.LoadDocument(MiniPdf.Build("/Root 1 0 R",
                    "<< /Type /Catalog /Pages 2 0 R /Collection << /Type /Collection >> >>",
                    "<< /Type /Pages /Kids [] /Count 0 >>"));
                Assert.Contains(PdfFeature.PortableCollection, features);
            }
        }
    }
}
