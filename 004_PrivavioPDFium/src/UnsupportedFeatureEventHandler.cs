using System;

namespace Privavio.PDFium {
    /// <summary>
    /// Marked Serializable like the other event handler delegate.
    /// </summary>
    [Serializable]
    public delegate void UnsupportedFeatureEventHandler(object sender, UnsupportedFeatureEventArgs e);
}
