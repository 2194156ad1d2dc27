/*
 * Tests the Obr barcode reader on images that external tools make through Tool.Image. It covers a
 * QR code with its location points and orientation, Code 128 text and raw bytes, and turning a
 * symbology off by Configure and by setting strings. It also checks the exceptions for an inactive
 * scan and bad settings. Reader returns an active Obr that already holds the picture.
 */
using System.Drawing;
using System.Linq;
using Privavio.Obr;
using Xunit;

namespace Privavio.Tests
{
    public class ObrTests
    {
        /// <summary>
        /// {0} follows -o and is left for Tool.Image to fill.
        /// </summary>
        static Bitmap QrCode(string data) => Tool.Image("qrencode", "-s 6 -o {0} " + data);

        static Obr.Obr Reader(Image picture)
        {
            var obr = new Obr.Obr();
            obr.Active = true;
            obr.Picture = picture;
            return obr;
        }

        [Fact]
        public void ReadsQrCodeWithLocationAndOrientation()
        {
            using (var picture = QrCode("Privavio-QR"))
            using (var obr = Reader(picture))
            {
                obr.Scan();
                var symbol = Assert.Single(obr.Barcodes);
                Assert.Equal(Symbology.QrCode, symbol.Symbology);
                Assert.Equal("QR-Code", symbol.SymbologyName);
                Assert.Equal("Privavio-QR", symbol.DataUtf8);
                Assert.Equal(Orientation.Up, symbol.Orientation);
                // The QR code yields four location points, each within the picture's bounds.
                Assert.Equal(4u, symbol.LocationCount);
                for (uint i = 0; i < symbol.LocationCount; i++)
                {
                    Assert.InRange(symbol.LocationX(i), 0, picture.Width);
                    Assert.InRange(symbol.LocationY(i), 0, picture.Height);
                }

                // Rotating the same Bitmap by 180 degrees and assigning it again clears the
                // results: Image is null and Barcodes empty until Scan, which then reports Down.
                picture.RotateFlip(RotateFlipType.Rotate180FlipNone);
                obr.Picture = picture;
                Assert.Null(obr.Image);
                Assert.Empty(obr.Barcodes);
                obr.Scan();
                Assert.Equal(Orientation.Down, Assert.Single(obr.Barcodes).Orientation);
            }
        }

        [Fact]
        public void ReadsCode128()
        {
            using (var picture = Tool.Image("zint", "-b 20 --scale=2 -o {0} -d Code128-42"))
            using (var obr = Reader(picture))
            {
                obr.Scan();
                var symbol = Assert.Single(obr.Barcodes);
                Assert.Equal(Symbology.Code128, symbol.Symbology);
                Assert.Equal("Code128-42", symbol.DataAnsi);
                // DataLength must match the length of the Data byte array.
                Assert.Equal((uint)symbol.Data.Length, symbol.DataLength);
            }
            // With --esc, \0 in the input becomes a zero byte, so Data must keep all five bytes,
            // 97 98 0 99 100, including the zero.
            using (var picture = Tool.Image("zint", "-b 20 --scale=2 --esc -o {0} -d 'ab\\0cd'"))
            using (var obr = Reader(picture))
            {
                obr.Scan();
                Assert.Equal(new byte[] { 97, 98, 0, 99, 100 }, Assert.Single(obr.Barcodes).Data);
            }
        }


        [Fact]
        public void ConfigureDisablesSymbology()
        {
            using (var picture = QrCode("off"))
            using (var obr = Reader(picture))
            {
                // Setting QrCode's EnableSymbology config to 0 turns QR decoding off, so the scan
                // finds nothing.
                obr.Configure(Symbology.QrCode, SymbologyAddon.None, Config.EnableSymbology, 0);
                obr.Scan();
                Assert.Empty(obr.Barcodes);
            }
            using (var picture = QrCode("off"))
            using (var obr = Reader(picture))
            {
                // The same switch as setting strings: qrcode.disable turns QR off, and
                // qrcode.enable=1 turns it back on for the next Scan of the same picture.
                obr.ImageScanner.Configure("qrcode.disable");
                obr.Scan();
                Assert.Empty(obr.Barcodes);
                obr.ImageScanner.Configure("qrcode.enable=1");
                obr.Scan();
                Assert.Equal("off", obr.Barcodes.Single().DataUtf8);
            }
        }

        [Fact]
        public void BadSettingAndInactiveScanThrow()
        {
            using (var obr = new Obr.Obr())
            {
                // Scan on an inactive Obr throws ObrException.
                Assert.Throws<ObrException>(() => obr.Scan());
                obr.Active = true;
                Assert.Throws<ObrException>(() => obr.ImageScanner.Configure("no-such-setting=1"));
                // A Config cast from an arbitrary number must also be rejected.
                Assert.Throws<ObrException>(() => obr.Configure(Symbology.QrCode, SymbologyAddon.None, (Config)0x7777, 1));
            }
        }
    }
}
