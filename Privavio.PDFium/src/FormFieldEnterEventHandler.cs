/*
 * Declares the callback signature for events that carry FormFieldEnterEventArgs.
 */
using System;

namespace Privavio.PDFium {
    public delegate void FormFieldEnterEventHandler(object sender, FormFieldEnterEventArgs e);
}
