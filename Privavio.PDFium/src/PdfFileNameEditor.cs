using System.Windows.Forms.Design;

namespace Privavio.PDFium {
    /// <summary>
    /// File name editor for the Pdf's FileName that offers PDF files.
    /// </summary>
    internal class PdfFileNameEditor : FileNameEditor {
        protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog) {
            base.InitializeDialog(openFileDialog);
            openFileDialog.Filter = "PDF files (*.pdf)|*.pdf|All files (*.*)|*.*";
        }
    }
}
