/*
 * Describes a named destination's page and position; each Has flag says whether its paired X, Y or
 * Zoom value holds data.
 */
using System;

namespace Privavio.PDFium {
    public struct Destination {
        public IntPtr Handle;

        public string Name;

        public int PageNumber;

        public bool HasX;
        public float X;

        public bool HasY;
        public float Y;

        public bool HasZoom;
        public float Zoom;
    }
}
