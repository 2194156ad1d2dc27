using System;
using System.Text;
using System.Threading;
using Privavio.ComPort;
using Privavio.ProtSuite;

// Two Prot3964R on COM1 and COM2: one sends a telegram, the other prints what it received.
class Program
{
    static void Main()
    {
        var received = new ManualResetEventSlim();
        using (var com1 = new ComPort { DeviceName = "COM1" })
        using (var com2 = new ComPort { DeviceName = "COM2" })
        using (var sender = new Prot3964R { ComPort = com1 })
        using (var receiver = new Prot3964R { ComPort = com2 })
        {
            receiver.DataReceived += (s, e) => { Console.WriteLine(Encoding.ASCII.GetString(e.Data)); received.Set(); };
            com1.Open();
            com2.Open();
            sender.Send(Encoding.ASCII.GetBytes("Telegram over 3964R"));
            received.Wait(5000);
        }
    }
}
