namespace Privavio.PDFium {
    /// <summary>
    /// In the order of Pdf's blendModes names; Default leaves the blend mode unset.
    /// </summary>
    public enum PdfBlendMode {
        Default,
        Color,
        ColorBurn,
        ColorDodge,
        Darken,
        Difference,
        Exclusion,
        HardLight,
        Hue,
        Lighten,
        Luminosity,
        Multiply,
        Normal,
        Overlay,
        Saturation,
        Screen,
        SoftLight,
    }
}
