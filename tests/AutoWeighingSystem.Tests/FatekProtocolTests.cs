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
        public void RelayWrittenThenReadBack()
        {
            var fp = new FatekProtocol();
            Dictionary<string, string> written = null, read = null;
            var wDone = new ManualResetEvent(false);
            var rDone = new ManualResetEvent(false);
            fp.WriteMixedDataComplete += (s, pv) => { written = pv; wDone.Set(); };
            fp.ReadMixedDataComplete += (s, pv) => { read = pv; rDone.Set(); };

            fp.WriteMixedData("127.0.0.1", plc.Port, "1", CommandCode.P_WRITE_BIT_MULTI, new string[,] { { "M0100", "1" }, { "M0101", "0" } });
            Assert.True(wDone.WaitOne(5000));
            Assert.Equal("0", written["M0100"]);
            Assert.Equal("1", plc.Get(1, "M0100"));

            plc.Set(1, "M0101", "1");
            fp.ReadMixedData("127.0.0.1", plc.Port, "1", CommandCode.P_READ_BIT_MULTI, new[] { "M0100", "M0101", "M0102" });
            Assert.True(rDone.WaitOne(5000));
            Assert.Equal(new[] { "1", "1", "0" }, new[] { read["M0100"], read["M0101"], read["M0102"] });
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
            Assert.Equal("DR00332", new List<string>(written.Keys)[0]);
            Assert.Equal("853", plc.Get(1, "DR00334"));

            fp.ReadSeriesData("127.0.0.1", plc.Port, "1", CommandCode.RR, "DR00332", 2);
            Assert.True(rDone.WaitOne(5000));
            Assert.Equal(-123, global::Common.Function.GetIns().Convert16To10(read["DR00332"]));
            Assert.Equal("00000355", read["DR00334"]);
        }

        [Fact]
        public void RequestToClosedPortRaisesNothing()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();

            var fp = new FatekProtocol();
            var done = new ManualResetEvent(false);
            fp.ReadMixedDataComplete += (s, pv) => done.Set();
            fp.ReadMixedData("127.0.0.1", port, "1", CommandCode.Read, new[] { "M0100" });
            Assert.False(done.WaitOne(3000));
        }
    }
}
