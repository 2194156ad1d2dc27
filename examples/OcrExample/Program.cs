using System;
using System.Drawing;

// Reads the image file named on the command line and prints its text.
class Program
{
    static void Main(string[] args)
    {
        using (var ocr = new Privavio.Ocr.Ocr())
        using (var picture = Image.FromFile(args[0]))
        {
            ocr.Active = true;
            ocr.Picture = picture;
            ocr.Recognize();
            Console.Write(ocr.Text);
        }
    }
}
