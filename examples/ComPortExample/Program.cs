using System;
using Privavio.ComPort;

// Opens COM1 and COM2, writes a line on one and prints what the other receives.
class Program
{
    static void Main()
    {
        using (var com1 = new ComPort { DeviceName = "COM1" })
        using (var com2 = new ComPort { DeviceName = "COM2" })
        {
            com1.Open();
            com2.Open();
            com1.WriteString("Hello over the null-modem cable\r");
            Console.WriteLine(com2.ReadLine());
        }
    }
}
