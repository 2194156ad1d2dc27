/*
 * Runs an external command and returns its standard output, throwing IOException on a nonzero exit
 * code; Image uses it to have the command write a PNG to a fresh temporary path, then loads that
 * image.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace Privavio.Tests
{
    /// <summary>
    /// Makes test input with a command-line tool that writes a file, and loads it.
    /// </summary>
    static class Tool
    {
        public static string Run(string file, string arguments)
        {
            var p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            // Output is read to the end before WaitForExit, so the process cannot block on a full
            // redirected pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0)
                throw new IOException(file + " " + arguments + " exited with " + p.ExitCode);
            return output;
        }

        public static Bitmap Image(string file, string arguments)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            // The arguments are a format string whose {0} receives the temporary path.
            Run(file, string.Format(arguments, path));
            using (var loaded = new Bitmap(path))
            {
                File.Delete(path);
                // The copy stays usable after the using block disposes loaded.
                return new Bitmap(loaded);
            }
        }
    }
}
