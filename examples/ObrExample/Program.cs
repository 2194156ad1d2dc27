using System;
using System.Drawing;

// Scans the image file named on the command line and prints each barcode's symbology and data.
class Program
{
    static void Main(string[] args)
    {
        using (var obr = new Privavio.Obr.Obr())
        using (var picture = Image.FromFile(args[0]))
        {
            obr.Active = true;
            obr.Picture = picture;
            obr.Scan();
            foreach (var barcode in obr.Barcodes)
                Console.WriteLine(barcode.SymbologyName + ": " + barcode.DataUtf8);
        }
    }
}
