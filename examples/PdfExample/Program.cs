using System;
using System.Drawing;
using System.Windows.Forms;
using Privavio.PDFium;

// Opens the PDF file named on the command line, prints its page count and the first page's text,
// and shows the page in a PdfViewer until the window is closed.
class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        using (var pdf = new Pdf { FileName = args[0], PageNumber = 1 })
        using (var form = new Form { Text = args[0] })
        {
            pdf.Active = true;
            form.ClientSize = new Size((int)pdf.PageWidth * 2, (int)pdf.PageHeight * 2);
            Console.WriteLine("Pages: " + pdf.PageCount);
            Console.WriteLine(pdf.GetText());
            var viewer = new PdfViewer { Pdf = pdf, Dock = DockStyle.Fill };
            form.Controls.Add(viewer);
            viewer.Active = true;
            Application.Run(form);
        }
    }
}
