/*
 * Tests Prot3964R between COM1 and COM2, which the cable joins, either with two protocol ends or
 * with one end facing a bare ComPort that the test reads and writes byte by byte. End attaches a
 * protocol to a port before the port opens and queues received telegrams, errors and send
 * completion for the test thread, and Take waits up to five seconds for the next telegram. The
 * cases cover DLE doubling and the block check, NAK handling on both sides, error reports,
 * simultaneous sending resolved by priority, and a reply sent from inside DataReceived.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Privavio.ProtSuite;
using Xunit;

namespace Privavio.Tests
{
    using ComPort = Privavio.ComPort.ComPort;

    /// <summary>
    /// Every test here opens COM1 and COM2, and tests in the Ports collection are not run in
    /// parallel with each other.
    /// </summary>
    [Collection("Ports")]
    public class Prot3964RTests
    {
        const byte STX = 0x02, DLE = 0x10, ETX = 0x03, NAK = 0x15;

        /// <summary>
        /// A Prot3964R on COM1, given its port before the port opens, recording what it reports.
        /// </summary>
        class End : IDisposable
        {
            /// <summary>
            /// The acknowledge timeout of 300 and block timeout of 600 are well under the
            /// five-second waits the tests use.
            /// </summary>
            public readonly Prot3964R Prot = new Prot3964R { AcknowledgeTimout = 300, BlockTimeout = 600 };
            public readonly ComPort Port;
            public readonly BlockingCollection<byte[]> Received = new BlockingCollection<byte[]>();
            public readonly BlockingCollection<Error> Errors = new BlockingCollection<Error>();
            public readonly ManualResetEventSlim Sent = new ManualResetEventSlim();

            public End(string name, Action<Prot3964R> setup = null, Action<ComPort> port = null)
            {
                Prot.DataReceived += (s, e) => Received.Add(e.Data);
                Prot.DataSent += (s, e) => Sent.Set();
                Prot.Error += (s, e) => Errors.Add(e.Error);
                setup?.Invoke(Prot);
                // The caller's port setup runs first and the protocol is then given the port, both
                // before Open.
                Port = Ports.Port(name, p => { port?.Invoke(p); Prot.ComPort = p; });
            }

            public void Dispose()
            {
                // The port is disposed before the protocol.
                Port.Dispose();
                Prot.Dispose();
            }
        }

        static byte[] Take(BlockingCollection<byte[]> received)
        {
            byte[] data;
            Assert.True(received.TryTake(out data, 5000), "nothing was received");
            return data;
        }

        /// <summary>
        /// The telegram holds a single DLE and a DLE pair, so stuffing must double all three on the
        /// wire and undo that on receipt.
        /// </summary>
        static readonly byte[] Telegram = { 0x01, DLE, 0x02, DLE, DLE, ETX };

        [Fact]
        public void TelegramWithDleIsDeliveredWith3964RAnd3964()
        {
            // With BlockCheck on, each block ends with an XOR check byte; with it off, the same
            // exchange runs without one.
            foreach (bool blockCheck in new[] { true, false })
                using (var a = new End("COM1", p => p.BlockCheck = blockCheck))
                using (var b = new End("COM2", p => p.BlockCheck = blockCheck))
                {
                    a.Prot.Send(Telegram);
                    Assert.Equal(Telegram, Take(b.Received));
                    Ports.Wait(a.Sent);
                    Assert.Empty(b.Errors);
                }
        }

        [Fact]
        public void BytesOnTheWireAndRepeatAfterNak()
        {
            using (var a = new End("COM1"))
            using (var wire = Ports.Port("COM2", p => p.Timeouts.ReadConstant = 2000))
            {
                // A sends STX and waits for the DLE reply before the block goes out.
                a.Prot.Send(new byte[] { 0x41, DLE });
                Assert.Equal(STX, wire.ReadByte());
                wire.WriteByte(DLE);
                // The data DLE is doubled, DLE ETX closes the block, and the check byte is the XOR
                // of every byte after STX: 0x41, the three DLE bytes and ETX.
                byte[] block = { 0x41, DLE, DLE, DLE, ETX, 0x41 ^ DLE ^ DLE ^ DLE ^ ETX };
                Assert.Equal(block, wire.ReadBytes(block.Length));
                // NAK makes A repeat the whole exchange from STX. Sent stays unset until the final
                // DLE acknowledges the repeat.
                wire.WriteByte(NAK);
                Assert.Equal(STX, wire.ReadByte());
                wire.WriteByte(DLE);
                Assert.Equal(block, wire.ReadBytes(block.Length));
                Assert.False(a.Sent.IsSet);
                wire.WriteByte(DLE);
                Ports.Wait(a.Sent);
            }
        }

        [Fact]
        public void BadBlockCheckIsAnsweredByNakAndTheRepeatIsDeliveredOnce()
        {
            using (var a = new End("COM1"))
            using (var wire = Ports.Port("COM2", p => p.Timeouts.ReadConstant = 2000))
            {
                byte[] good = { 0x07, DLE, ETX, 0x07 ^ DLE ^ ETX };
                byte[] bad = { 0x07, DLE, ETX, 0x55 };
                wire.WriteByte(STX);
                Assert.Equal(DLE, wire.ReadByte());
                // The check byte 0x55 does not match the XOR of 0x07, DLE and ETX, so A answers
                // with NAK.
                wire.Write(bad, true);
                Assert.Equal(NAK, wire.ReadByte());
                wire.WriteByte(STX);
                Assert.Equal(DLE, wire.ReadByte());
                wire.Write(good, true);
                Assert.Equal(DLE, wire.ReadByte());
                Assert.Equal(new byte[] { 0x07 }, Take(a.Received));
                // Only the accepted repeat is delivered, and only once.
                Assert.Equal(0, a.Received.Count);
            }
        }

        [Fact]
        public void ErrorsForRetriesUsedUpBusyAndMissingPort()
        {
            var alone = new Prot3964R();
            var errors = new BlockingCollection<Error>();
            alone.Error += (s, e) => errors.Add(e.Error);
            // With no ComPort assigned, Send reports ComPortMissing through the Error event.
            alone.Send(Telegram);
            Assert.Equal(Error.ComPortMissing, errors.Take());

            using (var a = new End("COM1", p => { p.SendRetry = 2; p.AcknowledgeTimout = 100; }))
            using (var silent = Ports.Port("COM2"))
            {
                a.Prot.Send(Telegram);
                // The second Send comes while the first is still waiting for DLE and is refused
                // with Busy. The first send then gives up after its two attempts and reports Send.
                a.Prot.Send(Telegram);
                Error error;
                Assert.True(a.Errors.TryTake(out error, 1000));
                Assert.Equal(Error.Busy, error);
                Assert.True(a.Errors.TryTake(out error, 5000));
                Assert.Equal(Error.Send, error);
                // The silent port received one STX per attempt and nothing else.
                Assert.Equal(new[] { STX, STX }, silent.ReadBytes(silent.InputCount));
            }
        }

        [Fact]
        public void BothEndsSendingAtOnceAreResolvedByPriority()
        {
            // Each end, its input cleared, waits for the other before its STX goes out, so both STX
            // cross on the cable; COM1 then waits for COM2's DLE, so it reads STX and DLE at once.
            // One send attempt must do.
            var cross = new Barrier(2);
            // A write waits at the barrier only in phase 0, so the first write of each end meets
            // the other's and later writes pass straight through.
            Action<ComPort> crossing = p => p.Writing += (s, e) => { if (cross.CurrentPhaseNumber == 0) cross.SignalAndWait(5000); };
            int held = 0;
            using (var a = new End("COM1", p => { p.Priority = Priority.Higher; p.SendRetry = 1; }, p =>
            {
                crossing(p);
                // On the first character received, COM1's handler holds until two bytes are
                // queued, so COM1 sees COM2's STX and DLE together.
                p.RxChar += (s, e) => { if (Interlocked.Exchange(ref held, 1) == 0) SpinWait.SpinUntil(() => ((ComPort)s).InputCount >= 2, 5000); };
            }))
            using (var b = new End("COM2", null, crossing))
            {
                byte[] fromA = { 0xA1, 0xA2 }, fromB = { 0xB1, DLE };
                var sending = new Thread(() => b.Prot.Send(fromB));
                sending.Start();
                a.Prot.Send(fromA);
                sending.Join();
                Assert.Equal(fromA, Take(b.Received));
                Assert.Equal(fromB, Take(a.Received));
                Ports.Wait(a.Sent);
                Ports.Wait(b.Sent);
                // The pause gives any duplicate delivery time to appear before the counts are
                // checked.
                Thread.Sleep(1000);
                Assert.Equal(0, a.Received.Count + b.Received.Count);
                Assert.Empty(a.Errors.Concat(b.Errors));
            }
        }

        [Fact]
        public void ReplySentFromDataReceivedIsDeliveredOnce()
        {
            using (var a = new End("COM1"))
            using (var b = new End("COM2", p => p.DataReceived += (s, e) => ((Prot3964R)s).Send(e.Data.Reverse().ToArray())))
            {
                a.Prot.Send(new byte[] { 1, 2, 3 });
                Assert.Equal(new byte[] { 3, 2, 1 }, Take(a.Received));
                Ports.Wait(b.Sent);
                // After both sends have completed, one more second must bring no second copy of
                // the reply to A.
                Thread.Sleep(1000);
                Assert.Equal(0, a.Received.Count);
                Assert.Empty(a.Errors.Concat(b.Errors));
            }
        }
    }
}
