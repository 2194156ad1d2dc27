/*
 * Builds test PDF bytes in memory. Build numbers the objects from 1 and records each one's offset.
 * It then writes the xref table, a trailer with the caller's extra entries, and startxref. Stream
 * wraps content as a stream object with its Length.
 */
using System.Collections.Generic;
using System.Text;

namespace Privavio.Tests
{
    /// <summary>
    /// Writes a small PDF file from its numbered objects, with the cross-reference table a reader
    /// needs.
    /// </summary>
    static class MiniPdf
    {
        public static byte[] Build(string trailer, params string[] objects)
        {
            var text = new StringBuilder("%PDF-1.7\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                // text.Length is the byte offset only because the whole file is encoded as ASCII,
                // one byte per character.
                offsets.Add(text.Length);
                text.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            int xref = text.Length;
            // The section starts at object 0, the free-list head, and has one more entry than
            // there are objects, so two objects give "0 3".
            text.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Length + 1);
            foreach (int offset in offsets)
                text.AppendFormat("{0:D10} 00000 n \n", offset);
            text.AppendFormat("trailer\n<< /Size {0} {1} >>\nstartxref\n{2}\n%%EOF\n", objects.Length + 1, trailer, xref);
            return Encoding.ASCII.GetBytes(text.ToString());
        }

        public static string Stream(string content)
        {
            return string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", content.Length, content);
        }
    }
}
