/*
 * Bundles one annotation's subtype, flags, colors, attachment points, bounds and text.
 */
using System;
using System.Drawing;

namespace Privavio.PDFium {
    public struct PdfAnnotation {
        public PdfAnnotationSubtype Subtype;

        public PdfAnnotationFlag Flags;

        /// <summary>
        /// Each Has flag marks whether the value after it was filled; otherwise that value keeps
        /// its default.
        /// </summary>
        public bool HasColor;
        public Color Color;

        public bool HasInteriorColor;
        public Color InteriorColor;

        public bool HasAttachmentPoints;
        public QuadrilateralPoint AttachmentPoints;

        public PdfRectangle Rectangle;

        public string ContentsText;

        public string AuthorText;
    }
}
