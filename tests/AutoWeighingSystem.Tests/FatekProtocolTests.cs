/*
 * Exercises FatekProtocol's series write, series read and mixed read against a local
 * FatekPlcServer. Results arrive through Complete events, so each test waits on a ManualResetEvent
 * with a timeout instead of on the call itself.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DeviceService;
using FatekPlc;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// FatekProtocol against the PLC stand-in (stubs/FatekPlc) on 127.0.0.1.
    /// </summary>
    public class FatekProtocolTests : System.IDisposable
    {
        private readonly FatekPlcServer plc = new FatekPlcServer(0);

        public FatekProtocolTests()
        {
            plc.Start();
        }

        public void Dispose()
        {
            plc.Dispose();
        }

        [Fact]
        public void RegisterSeriesWrittenThenReadBack()
        {
            var fp = new FatekProtocol();
            Dictionary<string, string> written = null, read = null;
            var wDone = new ManualResetEvent(false);
            var rDone = new ManualResetEvent(false);
            fp.WriteSeriesDataComplete += (s, pv) => { written = pv; wDone.Set(); };
            fp.ReadSeriesDataComplete += (s, pv) => { read = pv; rDone.Set(); };

            // 32 位寄存器：-123 与 853，依次占 R00332/R00333、R00334/R00335
            fp.WriteSeriesData("127.0.0.1", plc.Port, "1", CommandCode.D_W, "DR00332", new[] { "FFFFFF85", "00000355" });
            Assert.True(wDone.WaitOne(5000));
            // The write reports its start address, and the server's decimal view of DR00334 shows
            // the second value, since 0x355 = 853.
            Assert.Equal("DR00332", new List<string>(written.Keys)[0]);
            Assert.Equal("853", plc.Get(1, "DR00334"));

            fp.ReadSeriesData("127.0.0.1", plc.Port, "1", CommandCode.RR, "DR00332", 2);
            Assert.True(rDone.WaitOne(5000));
            // Read values come back as 8-digit hex; Convert16To10 treats FFFFFF85 as signed and
            // gives -123.
            Assert.Equal(-123, global::Common.Function.GetIns().Convert16To10(read["DR00332"]));
            Assert.Equal("00000355", read["DR00334"]);
        }

        [Fact]
        public void RequestToClosedPortRaisesNothing()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            // Binding to port 0 and then stopping the listener yields a free port with nothing
            // listening on it.
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();

            var fp = new FatekProtocol();
            var done = new ManualResetEvent(false);
            fp.ReadMixedDataComplete += (s, pv) => done.Set();
            fp.ReadMixedData("127.0.0.1", port, "1", CommandCode.Read, new[] { "M0100" });
            // A refused connection is expected to raise no completion event within 3 s.
            Assert.False(done.WaitOne(3000));
        }
    }
}
