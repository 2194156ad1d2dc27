/*
 * Holds a link annotation's handle, bounds, page, action and target.
 */
using System;

namespace Privavio.PDFium {
    public struct LinkAnnotation {
        public IntPtr Handle;
        public PdfRectangle Rectangle;
        public int PageNumber;

        public Action Action;
        public int ActionPageNumber;
        public string ActionPath;

        /// <summary>
        /// An array, so one link can cover several quadrilaterals, unlike PdfAnnotation's single
        /// AttachmentPoints.
        /// </summary>
        public QuadrilateralPoint[] Points;
    }
}
