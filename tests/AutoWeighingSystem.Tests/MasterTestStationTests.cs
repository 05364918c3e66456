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
    /// MasterTest's tag-driven metering helpers: the bucket group's material on MariaDB, the discharge request on the PLC stand-in.
    /// </summary>
    [Collection("DeviceConfig")]
    public class MasterTestStationTests
    {
        [Fact]
        public void BucketGroupGivesTheMaterialToWeighAndNothingToWeighWithoutQuantity()
        {
            Db.Exec("DELETE FROM Buckets WHERE BucketNo='T_MT_B1'");
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketGroup, BucketNo, PlcBucketNo, PartNo) VALUES (0, 98711, 'T_MT_B1', 7, 'T_MT_MAT')");
            try
            {
                // as MeasurementON hands it: the P_MaterialQty tag in the bucket-group slot, bulk (IsCover 1), no quantity of its own
                AutoScaleModel model = ScaleMaterialBusiness.GetIns().GetINBucket(new[] { 98711, 1, 0, 0, 0 }, new VerBuckets { Scale = "1" });
                Assert.Equal("T_MT_MAT", model.MaterialNo);
                Assert.Equal("1", model.Scale);
                Assert.False(ScaleMaterialBusiness.GetIns().WeighingIndex(model));
                Assert.True(ScaleMaterialBusiness.GetIns().WeighingIndex(ScaleMaterialBusiness.GetIns().GetINBucket(new[] { 98711, 0, 0, 0, 0 }, new VerBuckets { Scale = "1" })));
            }
            finally
            {
                Db.Exec("DELETE FROM Buckets WHERE BucketNo='T_MT_B1'");
            }
        }

        [Fact]
        public void DischargeIsRequestedOnlyOnceEveryMaterialOfTheSectionIsMetered()
        {
            using (var plc = new FatekPlcServer(0))
            {
                plc.Start();
                var ds = new Business.Common.SystemClass.DeviceService
                {
                    Name = "T_MasterTestTags",
                    IP = "127.0.0.1",
                    Port = plc.Port.ToString(),
                    StationNo = "1",
                    listGroups = new List<Group> { new Group { Name = "Tags", listDevices = new List<Device> { new Device { Title = "P_DischargeMode_T9", IO_Address = "D09100" } } } }
                };
                LoadDeviceXml.listDeviceServices.Add(ds);
                try
                {
                    var first = new FormulaDetail { MaterialNo = "A", Content = 120 };
                    var second = new FormulaDetail { MaterialNo = "B" };
                    var sft = new ScaleFormulaType { FormulaType = "9" };
                    sft.listSectionFormulas.Add(new SectionFormula { Section = 1, meteringState = MeteringState.Metering, listFormulaDetails = { first, second, new FormulaDetail() } });
                    var dv = new DischargeValue { listScaleFormulaScale = sft, DeviceName = "T9" };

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
    }
}
