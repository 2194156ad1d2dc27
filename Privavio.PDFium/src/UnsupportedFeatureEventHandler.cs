/*
 * Declares the callback signature for events that carry UnsupportedFeatureEventArgs.
 */
using System;

namespace Privavio.PDFium {
    public delegate void UnsupportedFeatureEventHandler(object sender, UnsupportedFeatureEventArgs e);
}
