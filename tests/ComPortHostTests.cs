/*
 * Tests ComPort behaviour that depends on the host: device arrival and removal notifications, the
 * configuration dialogs and listing ports from the registry. Notifications come through the
 * message loop, so Pump runs Application.DoEvents until a condition holds or a timeout passes.
 * Being in the Ports collection keeps these tests from running alongside the other port tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Privavio.ComPort;
using Xunit;

namespace Privavio.Tests
{
    using ComPort = Privavio.ComPort.ComPort;

    [Collection("Ports")]
    public class ComPortHostTests
    {
        /// <summary>
        /// Runs the calling thread's message loop until the condition holds.
        /// </summary>
        static bool Pump(Func<bool> condition, int milliseconds = 5000)
        {
            // Polls every 20 ms. The last check reports whether the condition held even if the
            // time ran out during the final wait.
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        [Fact]
        public void DeviceArrivalAndRemovalOfAPort()
        {
            string com3 = Path.Combine(Ports.Folder, "COM3");
            var arrived = new List<string>();
            var removed = new List<string>();
            DeviceArrivalEventHandler onArrival = (s, e) => arrived.Add(e.DeviceName);
            DeviceRemovedEventHandler onRemoval = (s, e) => removed.Add(e.DeviceName);
            using (var port = new ComPort())
            {
                port.DeviceArrival += onArrival;
                port.DeviceRemoved += onRemoval;
                // A never-true condition makes Pump just run messages for the full 300 ms before
                // COM3 is created.
                Pump(() => false, 300);
                // Creating a COM3 file in the Ports folder is what this test treats as a device
                // arriving, and deleting it as a removal.
                File.WriteAllText(com3, "");
                Assert.True(Pump(() => arrived.Count > 0), "no arrival");
                Assert.Equal(new[] { "COM3" }, arrived);
                File.Delete(com3);
                Assert.True(Pump(() => removed.Count > 0), "no removal");
                Assert.Equal(new[] { "COM3" }, removed);

                port.DeviceArrival -= onArrival;
                port.DeviceRemoved -= onRemoval;
                File.WriteAllText(com3, "");
                Pump(() => false, 500);
                File.Delete(com3);
                // With the handlers removed, the second create and delete add nothing, so arrived
                // still holds only the first COM3.
                Assert.Single(arrived);
            }
        }

        [Fact]
        public void ConfigDialogsKeepSettingsAndDefaults()
        {
            using (var com1 = Ports.Port("COM1", p => { p.BaudRate = 4800; p.Parity = Parity.Odd; }))
            {
                Assert.True(com1.ConfigDialog());
                Assert.Equal(4800, com1.BaudRate);
                Assert.Equal(Parity.Odd, com1.Parity);
                Assert.Equal(DataBits.Eight, com1.DataBits);
            }
            using (var com2 = new ComPort { DeviceName = "COM2" })
            {
                Assert.True(com2.DefaultConfigDialog());
                Assert.True(com2.ConfigDialog());
                // COM2 was not configured here, so 9600 is the rate it shows after both dialogs
                // return true.
                Assert.Equal(9600, com2.BaudRate);
            }
        }

        [Fact]
        public void PortListFromTheRegistry()
        {
            const string key = @"HARDWARE\DEVICEMAP\SERIALCOMM";
            // Each value under SERIALCOMM has a port name as its data. The result must list only
            // COM1 and COM2, not the integer Count value.
            using (var serialComm = Registry.LocalMachine.CreateSubKey(key))
            {
                serialComm.SetValue(@"\Device\Serial0", "COM1");
                serialComm.SetValue(@"\Device\Serial1", "COM2");
                serialComm.SetValue("Count", 2);
            }
            try
            {
                var names = new ComPort().EnumComDevicesFromRegistry();
                // Sorting makes the check independent of the order in which the registry returns
                // values.
                Array.Sort(names);
                Assert.Equal(new[] { "COM1", "COM2" }, names);
            }
            finally
            {
                // The key is removed even when the assertion fails.
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
        }
    }
}
