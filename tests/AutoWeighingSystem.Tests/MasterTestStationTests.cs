/*
 * Checks the MasterTest metering helpers against seeded MariaDB rows and a local FatekPlcServer
 * that the test reads and writes as the PLC. The first two tests call ScaleMaterialBusiness
 * directly. The other two register a device service in the static LoadDeviceXml lists, drive
 * WeighFunc or MainScale, and read back the PLC addresses those calls write. Every registration
 * and seeded row is removed in a finally block, so the next test in the shared "DeviceConfig"
 * collection starts from the same lists and table.
 */
using System;
using System.Collections.Generic;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.StationUI;
using DevStation.Common;
using FatekPlc;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// MasterTest's tag-driven metering helpers: the bucket group's material on MariaDB, the discharge request on the PLC stand-in; its multi-section scale (MainScale) on the PLC stand-in.
    /// </summary>
    [Collection("DeviceConfig")]
    public class MasterTestStationTests
    {
        [Fact]
        public void BucketGroupGivesTheMaterialToWeighAndNothingToWeighWithoutQuantity()
        {
            // Clears any row left by an earlier run that failed before its finally block, so the
            // INSERT below cannot add a duplicate bucket.
            Db.Exec("DELETE FROM Buckets WHERE BucketNo='T_MT_B1'");
            // Bucket group 98711 holds material T_MT_MAT; GetINBucket is expected to resolve the
            // material from that group number in the first array slot.
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketGroup, BucketNo, PlcBucketNo, PartNo) VALUES (0, 98711, 'T_MT_B1', 7, 'T_MT_MAT')");
            try
            {
                // as MeasurementON hands it: the P_MaterialQty tag in the bucket-group slot, bulk (IsCover 1), no quantity of its own
                AutoScaleModel model = ScaleMaterialBusiness.GetIns().GetINBucket(new[] { 98711, 1, 0, 0, 0 }, new VerBuckets { Scale = "1" });
                Assert.Equal("T_MT_MAT", model.MaterialNo);
                Assert.Equal("1", model.Scale);
                // The two GetINBucket calls differ only in the array's second element (1 here, 0
                // below), so that element alone decides whether WeighingIndex reports something to
                // weigh.
                Assert.False(ScaleMaterialBusiness.GetIns().WeighingIndex(model));
                Assert.True(ScaleMaterialBusiness.GetIns().WeighingIndex(ScaleMaterialBusiness.GetIns().GetINBucket(new[] { 98711, 0, 0, 0, 0 }, new VerBuckets { Scale = "1" })));
            }
            finally
            {
                Db.Exec("DELETE FROM Buckets WHERE BucketNo='T_MT_B1'");
            }
        }

        [Fact]
        public void WeighingNumberStillFitsTheBytesMasterTestWritesAfter255Weighings()
        {
            // 256 successive calls, so the returned ScaleWeighingNo must keep fitting the byte
            // split after the 255th weighing.
            for (int i = 0; i < 256; i++)
            {
                // as MasterTest.GetMaterialQty writes it: P_ScaleWeighingIndex_H / _L, each through Convert.ToByte
                int no = ScaleMaterialBusiness.GetIns().GetINBucket(new[] { 98712, 0, 1, 0, 0 }, new VerBuckets { Scale = "1" }).ScaleWeighingNo;
                // Convert.ToByte(string) throws OverflowException above 255: a ScaleWeighingNo of
                // 300 gives 300 / 65536 = 0 but 300 % 65536 = 300, which throws; the test has no
                // Assert, so it passes only if no call throws.
                Convert.ToByte((no / 65536).ToString());
                Convert.ToByte((no % 65536).ToString());
            }
        }

        [Fact]
        public void DischargeIsRequestedOnlyOnceEveryMaterialOfTheSectionIsMetered()
        {
            // Constructed with 0 and its Port read after Start; the using block shuts the server
            // down even when an assertion fails.
            using (var plc = new FatekPlcServer(0))
            {
                plc.Start();
                // A single tag, P_DischargeMode_T9 at D09100, whose title ends with the "T9" that
                // the DischargeValue carries as DeviceName.
                var ds = new Business.Common.SystemClass.DeviceService
                {
                    Name = "T_MasterTestTags",
                    IP = "127.0.0.1",
                    Port = plc.Port.ToString(),
                    StationNo = "1",
                    listGroups = new List<Group> { new Group { Name = "Tags", listDevices = new List<Device> { new Device { Title = "P_DischargeMode_T9", IO_Address = "D09100" } } } }
                };
                // listDeviceServices is static and shared by the whole test assembly; the finally
                // below removes this entry so later tests never resolve its tags.
                LoadDeviceXml.listDeviceServices.Add(ds);
                try
                {
                    // Section 1 has three details: a metered one (Content 120), one not yet
                    // metered, and a blank one with no material.
                    var first = new FormulaDetail { MaterialNo = "A", Content = 120 };
                    var second = new FormulaDetail { MaterialNo = "B" };
                    var sft = new ScaleFormulaType { FormulaType = "9" };
                    sft.listSectionFormulas.Add(new SectionFormula { Section = 1, meteringState = MeteringState.Metering, listFormulaDetails = { first, second, new FormulaDetail() } });
                    var dv = new DischargeValue { listScaleFormulaScale = sft, DeviceName = "T9" };

                    // The first call writes 0 because "B" has no Content. Once it has 80 the
                    // second call writes 1, so the blank third detail must not hold the request
                    // back.
                    WeighFunc.GetIns.GetDischarge(dv);
                    Assert.Equal("0", plc.Get(1, "D09100"));
                    second.Content = 80;
                    WeighFunc.GetIns.GetDischarge(dv);
                    Assert.Equal("1", plc.Get(1, "D09100"));
                }
                finally
                {
                    LoadDeviceXml.listDeviceServices.Remove(ds);
                }
            }
        }

        [Fact]
        public void MultiSectionScaleMetersTheNextSectionOnceTheLastIsCheckedInTheMiddleBucket()
        {
            using (var plc = new FatekPlcServer(0))
            {
                plc.Start();
                var ds = new Business.Common.SystemClass.DeviceService
                {
                    Name = "T_MasterTestScale",
                    IP = "127.0.0.1",
                    Port = plc.Port.ToString(),
                    StationNo = "1",
                    listGroups = new List<Group>
                    {
                        new Group { Name = "Host", listDevices = new List<Device> { new Device { Title = "HostMeteringFlag", IO_Address = "M0607" }, new Device { Title = "HostDischargeFlag", IO_Address = "M0600" },
                            new Device { Title = "HostMiddleCheck", IO_Address = "M0614" }, new Device { Title = "HostFunctionFlag", IO_Address = "R00700" } } },
                        new Group { Name = "Formula_Host", listDevices = new List<Device> { new Device { Title = "Formula_HostData", IO_Address = "R01000" } } }
                    }
                };
                // Mirrors ds by Name in the second device list; both entries are removed together
                // in the finally block.
                var ds1 = new global::DeviceService.Device.DeviceService { Name = ds.Name };
                LoadDeviceXml.listDeviceServices.Add(ds);
                LoadDeviceXml.listDeviceServices_1.Add(ds1);
                try
                {
                    // Section 1 waits in the middle-bucket check and section 2 has its formula
                    // (one conduit, 4.5) ready to download.
                    var first = new SectionFormula { Section = 1, meteringState = MeteringState.MiddleChecking };
                    var second = new SectionFormula { Section = 2, meteringState = MeteringState.DownloadFormula, listFormulaDetails = { new FormulaDetail { ConduitNoSort = 1, Weight = 4.5m } } };
                    var wo = new WorkOrder();
                    wo.listScaleFormulas.Add(new ScaleFormulaType { FormulaType = "1", listSectionFormulas = new List<SectionFormula> { first, second } });
                    var scale = new Business.StationUI.ScaleStation.MainScale(new Business.Common.Device.DeviceParam
                    {
                        ScaleType = "1",
                        Formula_Type = "Formula_Host",
                        MeteringFlag = "HostMeteringFlag",
                        DischargeFlag = "HostDischargeFlag"
                    }, new List<FormulaDetail>(), ds, wo);
                    // The PLC write below is picked up asynchronously, so the test blocks on this
                    // event for up to 5 seconds instead of asserting at once.
                    var middleChecked = new System.Threading.ManualResetEvent(false);
                    scale.MiddleDischargeCheck += type => middleChecked.Set();

                    // PLC 报中间桶检测完成（功能号 3）：第一段在中间桶，磅秤下载第二段并启动计量
                    Assert.True(scale.CheckWeighing());
                    // Function number 3 in HostFunctionFlag (R00700) is the value this test writes
                    // to make MainScale raise MiddleDischargeCheck.
                    plc.Set(1, "R00700", "3");
                    Assert.True(middleChecked.WaitOne(5000));
                    Assert.Equal(MeteringState.MiddleDischarge, first.meteringState);
                    Assert.Equal(MeteringState.Metering, second.meteringState);
                    // Section 2's weight of 4.5 reaches Formula_HostData as 4.5 × 100 = 450, and
                    // HostMeteringFlag (M0607) is set to start metering.
                    Assert.Equal("450", plc.Get(1, "R01000"));
                    Assert.Equal("1", plc.Get(1, "M0607"));
                }
                finally
                {
                    LoadDeviceXml.listDeviceServices.Remove(ds);
                    LoadDeviceXml.listDeviceServices_1.Remove(ds1);
                }
            }
        }
    }
}
