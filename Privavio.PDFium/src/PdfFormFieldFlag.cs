/*
 * Holds form field bit flags that combine with OR; for example, ReadOnly | Required gives 3.
 */
using System;

namespace Privavio.PDFium {
    [Flags]
    public enum PdfFormFieldFlag {
        ReadOnly = 1,
        Required = 2,
        NoExport = 4,
        Multiline = 0x1000,
        ChoiceCombo = 0x20000,
        ChoiceEdit = 0x40000,
    }
}
