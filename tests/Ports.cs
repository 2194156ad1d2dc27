/*
 * Prepares the serial ports that the protocol tests open. A folder unique to each run holds empty
 * COM1 and COM2 files and is published in PRIVAVIO_PORTS before any port is created. Port creates
 * a ComPort, lets the caller configure it and then opens it, and Wait gives up on an event after
 * five seconds with a TimeoutException.
 */
using System;
using System.IO;
using System.Threading;
using Privavio.ComPort;

namespace Privavio.Tests
{
    using ComPort = Privavio.ComPort.ComPort;

    /// <summary>
    /// The kernel32 stand-in's port folder with COM1 and COM2, joined by its null-modem cable.
    /// </summary>
    static class Ports
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "privavio-ports-" + Guid.NewGuid().ToString("N"));

        static Ports()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "COM1"), "");
            File.WriteAllText(Path.Combine(Folder, "COM2"), "");
            Environment.SetEnvironmentVariable("PRIVAVIO_PORTS", Folder);
        }

        public static ComPort Port(string name, Action<ComPort> beforeOpen = null)
        {
            var port = new ComPort { DeviceName = name };
            beforeOpen?.Invoke(port);
            port.Open();
            return port;
        }

        public static void Wait(ManualResetEventSlim signal)
        {
            if (!signal.Wait(5000))
                throw new TimeoutException("the event was not raised");
        }
    }
}
