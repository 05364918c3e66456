/*
 * Drives MasterNotify, ReadMonitor with MasterMonitor, and MoreDeviceRead against an in-process
 * FatekPlcServer, with the test setting and reading PLC points itself to play the other side.
 * xUnit builds a new instance per test, so each test gets its own server on a port the OS picks
 * from port 0. The DeviceConfig collection keeps these tests from running in parallel with other
 * tests that change LoadDeviceXml.listDeviceServices.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AutoWeighingSystem.Business.Common.Device;
using AutoWeighingSystem.Business.Common.GroupDevice;
using AutoWeighingSystem.Business.Common.SystemClass;
using FatekPlc;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// The station monitors, handshakes and block reads against the PLC stand-in; the test plays the PLC's logic.
    /// </summary>
    [Collection("DeviceConfig")]
    public class DeviceLayerTests : IDisposable
    {
        private readonly FatekPlcServer plc = new FatekPlcServer(0);

        public DeviceLayerTests()
        {
            plc.Start();
        }

        public void Dispose()
        {
            plc.Dispose();
        }

        private static bool WaitUntil(Func<bool> done)
        {
            // Polls about every 50 ms for up to 100 tries (roughly 5 s) and returns one last
            // check, so a condition met just at the end still counts.
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
            return done();
        }

        [Fact]
        public void MasterNotifyRaisesRequestThenDropsItOnTheAnswer()
        {
            var group = new Group
            {
                Name = "Restart",
                listDevices = new List<Device> { new Device { Title = "RestartPC", IO_Address = "M0130" }, new Device { Title = "RestartPLC", IO_Address = "M0230" } }
            };
            var done = new ManualResetEvent(false);
            var mn = new MasterNotify(group, "127.0.0.1", plc.Port.ToString(), "1");
            mn.DeviceActionComplete += a => done.Set();
            // The handshake order checked below is as follows. The request point M0130 goes to 1.
            // Completion waits while the answer M0230 is 1 and the request drops back to 0.
            // Completion fires only once the answer returns to 0.
            mn.DeviceAction();

            Assert.True(WaitUntil(() => plc.Get(1, "M0130") == "1"));
            Assert.False(done.WaitOne(500));
            plc.Set(1, "M0230", "1");
            Assert.True(WaitUntil(() => plc.Get(1, "M0130") == "0"));
            Assert.False(done.WaitOne(500));
            plc.Set(1, "M0230", "0");
            Assert.True(done.WaitOne(5000));
        }

        [Fact]
        public void ReadMonitorReportsTheFirstValueAndEachChange()
        {
            LoadDeviceXml.listDeviceServices.Add(new Business.Common.SystemClass.DeviceService
            {
                Name = "T_Monitor",
                IP = "127.0.0.1",
                Port = plc.Port.ToString(),
                StationNo = "1",
                listGroups = new List<Group> { new Group { Name = "Monitor", listDevices = new List<Device> { new Device { Title = "PLCAUTO", IO_Address = "M0200" } } } }
            });
            var seen = new List<string>();
            var rm = new ReadMonitor("T_Monitor", "PLCAUTO");
            // Events arrive off the test thread, so every access to seen is locked.
            rm.DeviceChange += (a, v) => { lock (seen) seen.Add(a + "=" + v); };
            // The monitor is only constructed, never stored; the test expects it to start polling
            // T_Monitor on its own and to report M0200's initial 0 before any change.
            new MasterMonitor("T_Monitor");

            Assert.True(WaitUntil(() => { lock (seen) return seen.Count == 1; }));
            plc.Set(1, "M0200", "1");
            Assert.True(WaitUntil(() => { lock (seen) return seen.Count == 2; }));
            lock (seen) Assert.Equal(new[] { "M0200=0", "M0200=1" }, seen);
        }

        [Fact]
        public void MoreDeviceReadGivesEachPointInDecimalByAddress()
        {
            plc.Set(3, "M1505", "1");
            plc.Set(3, "DR00334", "-853");
            var blocks = new List<MoreDeviceValue>
            {
                new MoreDeviceValue { Title = "DataCollection", IO_Address = "M1504", Length = 3, Step = 1 },
                new MoreDeviceValue { Title = "ByteCollection", IO_Address = "DR00332", Length = 2, Step = 1 }
            };
            var read = new MoreDeviceRead(blocks, "127.0.0.1", plc.Port, "3");
            var done = new ManualResetEvent(false);
            read.DeviceActionComplete += b => done.Set();
            read.GetMoreDeviceValue();

            Assert.True(done.WaitOne(5000));
            Assert.True(read.isComplete);
            Assert.Equal(new[] { "0", "1", "0" }, blocks[0].Value);
            // 32-bit register values come back in decimal, keyed by address; with length 2, the
            // second value sits at DR00334, two R registers after DR00332.
            Assert.Equal("-853", blocks[1].AddressValue["DR00334"]);
            Assert.Equal("0", blocks[1].AddressValue["DR00332"]);
        }
    }
}
