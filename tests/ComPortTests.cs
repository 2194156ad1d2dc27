/*
 * Exercises ComPort over the connected pair COM1 and COM2. Ports.Port hands back ports ready for
 * use and takes an optional action that sets them up. The tests cover writes and typed reads, line
 * errors from mismatched settings and breaks, modem status lines, timeouts and purging, event
 * threading across a reopen, failing opens, the BeginInit and EndInit order, and the event
 * character and input buffer limits. Ports.Wait blocks on a ManualResetEventSlim that an event
 * handler sets. The Ports collection keeps these tests from running alongside the host tests.
 */
using System.Collections.Generic;
using System.Threading;
using Privavio.ComPort;
using Xunit;

namespace Privavio.Tests
{
    using ComPort = Privavio.ComPort.ComPort;

    [Collection("Ports")]
    public class ComPortTests
    {
        [Fact]
        public void WriteOnOneIsReadOnTheOtherWithRxChar()
        {
            var rxChar = new ManualResetEventSlim();
            var read = new List<int>();
            using (var com1 = Ports.Port("COM1"))
            using (var com2 = Ports.Port("\\\\.\\COM2", p => { p.RxChar += (s, e) => rxChar.Set(); p.AfterRead += (s, e) => read.Add(e.Bytes); }))
            {
                com1.WriteString("hello\r");
                Ports.Wait(rxChar);
                Assert.Equal("hello\r", com2.ReadLine());
                // -2 and 0x1234 check that signed 32-bit and unsigned 16-bit values come back as
                // written.
                com1.WriteInt32(-2);
                com1.WriteUInt16(0x1234);
                Assert.Equal(-2, com2.ReadInt32());
                Assert.Equal(0x1234, com2.ReadUInt16());
                // AfterRead reports each read's byte count: ReadLine takes "hello\r" one byte at a
                // time, giving six reads of 1, then ReadInt32 reads 4 and ReadUInt16 reads 2.
                Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 4, 2 }, read);
            }
        }

        [Fact]
        public void LineSettingsMismatchAndBreakReachLineError()
        {
            var errors = new List<LineErrors>();
            var lineError = new ManualResetEventSlim();
            var brk = new ManualResetEventSlim();
            using (var com1 = Ports.Port("COM1", p => { p.BaudRate = 19200; p.Parity = Parity.Even; p.DataBits = DataBits.Seven; }))
            using (var com2 = Ports.Port("COM2", p => { p.LineError += (s, e) => { errors.Add(e.Errors); lineError.Set(); }; p.Break += (s, e) => brk.Set(); }))
            {
                com1.WriteString("x");
                Ports.Wait(lineError);
                // COM1 sends at 19200 baud with even parity and seven data bits while COM2 is left
                // unchanged, so the byte arrives as a framing error and nothing is queued.
                Assert.Equal(LineErrors.RxFrame, errors[0]);
                Assert.Equal(0, com2.InputCount);

                // Once COM2 matches all three settings, the same line carries data again.
                com2.BaudRate = 19200;
                com2.Parity = Parity.Even;
                com2.DataBits = DataBits.Seven;
                com1.WriteString("ok");
                Assert.Equal("ok", com2.ReadString(2));

                com1.SetBreak();
                Ports.Wait(brk);
                // After the Break event, CheckLineErrors must report Break as the latest LineError
                // entry.
                com2.CheckLineErrors();
                Assert.Equal(LineErrors.Break, errors[errors.Count - 1]);
            }
        }

        [Fact]
        public void ModemLinesAreSeenOnTheOtherEnd()
        {
            var dsr = new ManualResetEventSlim();
            var cts = new ManualResetEventSlim();
            using (var com1 = Ports.Port("COM1"))
            using (var com2 = Ports.Port("COM2", p => { p.DsrChange += (s, e) => dsr.Set(); p.CtsChange += (s, e) => cts.Set(); }))
            {
                // With all lines raised on COM1, COM2 sees CTS, DSR and RLSD. The later asserts
                // show that COM1's DTR drives DSR and RLSD here and its RTS drives CTS.
                Assert.Equal(ModemStatus.Cts | ModemStatus.Dsr | ModemStatus.Rlsd, com2.ModemStatus);
                com1.ClearDtr();
                Ports.Wait(dsr);
                Assert.Equal(ModemStatus.Cts, com2.ModemStatus);
                com1.ClearRts();
                Ports.Wait(cts);
                Assert.Equal((ModemStatus)0, com2.ModemStatus);
                com1.SetDtr();
                Assert.Equal(ModemStatus.Dsr | ModemStatus.Rlsd, com2.ModemStatus);
            }
        }

        [Fact]
        public void ReadTimeoutPurgeAndInputCount()
        {
            using (var com1 = Ports.Port("COM1"))
            using (var com2 = Ports.Port("COM2", p => p.Timeouts.ReadConstant = 200))
            {
                com1.WriteString("abc");
                // InputCount counts the three bytes waiting on COM2, and PurgeInput discards them.
                Assert.Equal(3, com2.InputCount);
                com2.PurgeInput();
                Assert.Equal(0, com2.InputCount);
                // With a 200 ms constant read timeout and nothing to read, ReadBytes(4) throws a
                // ComException whose ErrorCode is 0.
                var e = Assert.Throws<ComException>(() => com2.ReadBytes(4));
                Assert.Equal(0, e.ErrorCode);
            }
        }

        [Fact]
        public void ImmediateShortReadTimesOutAndAbortEndsPendingRead()
        {
            // ReadInterval -1 makes a read on the empty port time out at once, so ReadBytes(5)
            // fails with the SComTimeout message.
            using (var com2 = Ports.Port("COM2", p => p.Timeouts.ReadInterval = -1))
            {
                Assert.Equal(ComPort.SComTimeout, Assert.Throws<ComException>(() => com2.ReadBytes(5)).Message);
                com2.Timeouts.ReadInterval = 0;
                // This Read leaves a read pending, which AbortInput, run on another thread, must
                // end within five seconds.
                com2.Read(new byte[5], false);
                var abort = new Thread(com2.AbortInput);
                abort.Start();
                Assert.True(abort.Join(5000));
            }
        }

        [Fact]
        public void PortReopenedWhileAHandlerRunsRaisesEventsFromOneThread()
        {
            var threads = new HashSet<int>();
            var rxChar = new ManualResetEventSlim();
            // Only the first RxChar handler sleeps, so the port is closed and reopened while that
            // handler is still running.
            bool first = true;
            using (var com1 = Ports.Port("COM1"))
            using (var com2 = Ports.Port("COM2", p => p.RxChar += (s, e) =>
            {
                lock (threads)
                    threads.Add(Thread.CurrentThread.ManagedThreadId);
                rxChar.Set();
                if (first)
                {
                    first = false;
                    Thread.Sleep(300);
                }
            }))
            {
                com1.WriteString("x");
                Ports.Wait(rxChar);
                com2.Close();
                com2.Open();
                // The 500 ms wait lets the sleeping handler finish before the thread set is
                // cleared.
                Thread.Sleep(500);
                lock (threads)
                    threads.Clear();
                for (int i = 0; i < 20; i++)
                {
                    rxChar.Reset();
                    com1.WriteString("x");
                    Ports.Wait(rxChar);
                }
                // All twenty events after the reopen must come from a single thread.
                Assert.Single(threads);
            }
        }

        [Fact]
        public void MissingPortAndDeviceNameWhileOpenThrow()
        {
            var missing = new ComPort { DeviceName = "COM9" };
            var e = Assert.Throws<ComException>(() => missing.Open());
            // COM9 does not exist, so Open fails with the system's missing-file message, and
            // Active stays false.
            Assert.Equal("The system cannot find the file specified", e.Message);
            Assert.False(missing.Active);
            Assert.Contains("COM1", missing.EnumComDevices());
            using (var com1 = Ports.Port("COM1"))
            {
                // DeviceName can't be changed while the port is open.
                Assert.Throws<ComException>(() => com1.DeviceName = "COM2");
                // Opening COM1 a second time while it is open fails with error code 5.
                Assert.Equal(5, Assert.Throws<ComException>(() => Ports.Port("COM1").Dispose()).ErrorCode);
            }
        }
    
        [Fact]
        public void OpenedAfterEndInitWithItsEventsInOrder()
        {
            var events = new List<string>();
            using (var com1 = new ComPort { DeviceName = "COM1" })
            {
                com1.Opening += (s, e) => events.Add("Opening");
                com1.Opened += (s, e) => events.Add("Opened");
                com1.Closing += (s, e) => events.Add("Closing");
                com1.Closed += (s, e) => events.Add("Closed");
                com1.BeginInit();
                // Between BeginInit and EndInit, Active = true is only recorded; EndInit opens the
                // port and raises Opening, then Opened.
                com1.Active = true;
                Assert.False(com1.Active);
                com1.EndInit();
                Assert.True(com1.Active);
                com1.Active = false;
                Assert.Equal(new[] { "Opening", "Opened", "Closing", "Closed" }, events);
                // Disposing here, before the using block disposes again, must not throw.
                com1.Dispose();
            }
        }

        [Fact]
        public void EventCharacterFullInputAndOverflow()
        {
            var rxFlag = new ManualResetEventSlim();
            var full = new ManualResetEventSlim();
            var txEmpty = new ManualResetEventSlim();
            var overflow = new ManualResetEventSlim();
            using (var com1 = Ports.Port("COM1", p => p.TxEmpty += (s, e) => txEmpty.Set()))
            using (var com2 = Ports.Port("COM2", p =>
            {
                // A received '\n' raises RxFlag, and the 10-byte input buffer is small enough to
                // fill and overflow.
                p.Characters.Event = (byte)'\n';
                p.BufferSizes.Input = 10;
                p.RxFlag += (s, e) => rxFlag.Set();
                p.Rx80PercentFull += (s, e) => full.Set();
                p.LineError += (s, e) => { if (e.Errors == LineErrors.RxOverflow) overflow.Set(); };
            }))
            {
                com1.WriteString("ab\n");
                Ports.Wait(rxFlag);
                Ports.Wait(txEmpty);
                // After "ab\n", 3 of the 10 bytes are queued, below the 80 percent mark.
                Assert.False(full.IsSet);
                com1.WriteString("cdefg");
                // 3 + 5 = 8 bytes is 80 percent of 10, which raises Rx80PercentFull.
                Ports.Wait(full);
                com1.WriteString("hijk");
                // Four more bytes make 12 for a 10-byte buffer, so j and k overflow and the buffer
                // holds "ab\ncdefghi".
                Ports.Wait(overflow);
                Assert.Equal(10, com2.InputCount);
                Assert.Equal("ab\ncdefghi", com2.ReadString(10));
            }
        }
    }
}
