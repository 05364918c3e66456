/*
 * Plays the PLC for Scales.MainStation through a FatekPlcServer the test reads and writes. The
 * test registers a "T_Scale" device service with its point addresses, builds MainStation from tag
 * names, and starts metering. It then writes the actual values and function numbers the scale
 * reacts to, and waits on the scale's events before checking section states, records and flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.Scales;
using AutoWeighingSystem.Business.StationUI;
using FatekPlc;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// 工作站的磅秤（Scales.MainStation）对 PLC 替身：计量与中间桶检测的交握，测试扮演 PLC。
    /// </summary>
    [Collection("DeviceConfig")]
    public class ScaleControlTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and calls Dispose afterwards, so every test
        /// gets its own started server.
        /// </summary>
        private readonly FatekPlcServer plc = new FatekPlcServer(0);

        public ScaleControlTests()
        {
            plc.Start();
        }

        public void Dispose()
        {
            plc.Dispose();
        }

        private static Device Point(string title, string address)
        {
            return new Device { Title = title, IO_Address = address };
        }

        [Fact]
        public void ScaleMetersTheNextSectionAndTakesTheActualValuesFromThePlc()
        {
            // Addresses used below: M0607 metering, M0600 discharge, M0614 middle check, R00700
            // function number, DR00600 middle-scale value, R01000 onward formula data.
            LoadDeviceXml.listDeviceServices.Add(new Business.Common.SystemClass.DeviceService
            {
                Name = "T_Scale",
                IP = "127.0.0.1",
                Port = plc.Port.ToString(),
                StationNo = "1",
                listGroups = new List<Group>
                {
                    new Group { Name = "Host", listDevices = new List<Device> { Point("HostMeteringFlag", "M0607"), Point("HostDischargeFlag", "M0600"), Point("HostMiddleCheck", "M0614"),
                        Point("HostMiddleDischargeStart", "M0609"), Point("HostFunctionFlag", "R00700"), Point("HostMiddleScaleValue", "DR00600") } },
                    new Group { Name = "Formula_Host", listDevices = new List<Device> { Point("Formula_HostData", "R01000") } }
                }
            });
            SectionFormula first = new SectionFormula { Section = 1, meteringState = MeteringState.DownloadFormula };
            first.listFormulaDetails.Add(new FormulaDetail { ConduitNoSort = 2, Weight = 3m, MaterialNo = "M2" });
            first.listFormulaDetails.Add(new FormulaDetail { ConduitNoSort = 1, Weight = 12.5m, Drop = 0.2m, MaterialNo = "M1", BarrelNo = 7 });
            WorkOrder wo = new WorkOrder { WorkOrderNo = "T-WO", CurrentBatch = 3 };
            wo.listScaleFormulas.Add(new ScaleFormulaType { FormulaType = "1", listSectionFormulas = new List<SectionFormula> { first, new SectionFormula { Section = 2 } } });

            // MainStation receives tag names only; it resolves them to addresses through the
            // service registered above under the same name "T_Scale".
            var scale = new MainStation(new ScaleGroupParam
            {
                ScaleType = "1",
                Fromula = "Formula_Host",
                MeteringStart = "HostMeteringFlag",
                DischargeStart = "HostDischargeFlag",
                MiddleCheck = "HostMiddleCheck",
                MiddleDischargeStart = "HostMiddleDischargeStart",
                FunctionFlag = "HostFunctionFlag",
                Measurement = "HostMiddleScaleValue"
            }, new global::DeviceService.Device.DeviceService { Name = "T_Scale" }, wo);
            var metered = new ManualResetEvent(false);
            var checkedMiddle = new ManualResetEvent(false);
            List<WeighingRecordModel> records = null;
            scale.WeighingRecord += (type, list) => records = list;
            scale.MeteringComplete += type => metered.Set();
            scale.MiddleCheckComplete += type => checkedMiddle.Set();

            // 第一段的配方按管道顺序下载（×100），计量启动，排料旗标保持
            Assert.True(scale.MeteringFlag("1"));
            Assert.Equal(MeteringState.Metering, first.meteringState);
            // Conduit 1 comes first although it was added second. Its weight 12.5 → 1250 and drop
            // 0.2 → 20 sit at R01000 and R01001, and conduit 2's weight 3 → 300 sits at R01005,
            // five registers on.
            Assert.Equal(new[] { "1250", "20", "300" }, new[] { plc.Get(1, "R01000"), plc.Get(1, "R01001"), plc.Get(1, "R01005") });
            Assert.Equal("1", plc.Get(1, "M0607"));
            Assert.Equal("1", plc.Get(1, "M0600"));

            // PLC 写回实际值并报计量完成
            plc.Set(1, "R01004", "1248");
            plc.Set(1, "R01009", "301");
            plc.Set(1, "R00700", "1");
            Assert.True(metered.WaitOne(5000));
            Assert.Equal(MeteringState.Discharge, first.meteringState);
            Assert.Equal(new[] { 12.48m, 3.01m }, first.listFormulaDetails.OrderBy(d => d.ConduitNoSort).Select(d => d.ActualValue));
            // The records follow conduit order. BucketNo is taken from the detail's BarrelNo (7)
            // and Batch from the work order's CurrentBatch (3).
            Assert.Equal(new[] { "M1", "M2" }, records.Select(r => r.MaterialNo));
            Assert.Equal(7, records[0].BucketNo);
            Assert.Equal(3, records[0].Batch);
            Assert.Equal("0", plc.Get(1, "M0607"));

            // 中间桶检测：校磅中的段进入中间桶待排料，中间桶重量取自 PLC
            first.meteringState = MeteringState.MiddleChecking;
            Assert.True(scale.CheckWeighing());
            Assert.Equal("1", plc.Get(1, "M0614"));
            // The middle-scale value is written before the function number, so 1549 is already
            // there when the scale reads it as 15.49.
            plc.Set(1, "DR00600", "1549");
            plc.Set(1, "R00700", "3");
            Assert.True(checkedMiddle.WaitOne(5000));
            Assert.Equal(MeteringState.MiddleDischarge, first.meteringState);
            Assert.Equal(15.49m, RealTimeValue.HostRealTimeValue.MiddleScaleValue);
            Assert.Equal("0", plc.Get(1, "M0614"));
            // The function flag is cleared asynchronously, so it is polled for up to 5 seconds
            // before the assertion.
            for (int i = 0; i < 50 && plc.Get(1, "R00700") != "0"; i++) Thread.Sleep(100);
            Assert.Equal("0", plc.Get(1, "R00700"));
        }
    }
}
