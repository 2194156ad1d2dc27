using System;

namespace Privavio.PDFium {
    /// <summary>
    /// Marked Serializable, as event delegate types often are.
    /// </summary>
    [Serializable]
    public delegate void FormFieldEnterEventHandler(object sender, FormFieldEnterEventArgs e);
}
