/*
 * Seeds a formula, two work orders on line TGL, material rows per scale and step, a blowdown
 * interval, and a bucket/channel pair for one material. It then loads the line's rows through
 * B_WorkOrder.GetWorkOrderEach and checks that both grouping paths, WorkOrderGroup and
 * WorkOrderModelGroup, build the tree work order → scale formula → section → material details.
 * xUnit creates a fresh instance per test, so each test runs the constructor's seeding and then
 * Dispose's cleanup. The seeded values drive every assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.StationUI;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// 工作站载入工单：B_WorkOrder 的工单明细分组成 工单 → 各磅配方 → 段配方（两种模型）
    /// </summary>
    public class WorkOrderGroupTests : IDisposable
    {
        private const string Line = "TGL";
        private const string Guid = "TG-F1";

        public WorkOrderGroupTests()
        {
            // Clears leftovers from an earlier aborted run first, so the inserts below don't
            // collide with existing keys.
            Dispose();
            Db.Exec("INSERT INTO Formulas (FormulaGUID, FormulaNo) VALUES ('TG-F1','TGF')");
            // TG-WO1 is in state 2 and TG-WO2 in state 3; only the first is expected to be loaded.
            Db.Exec("INSERT INTO WorkOrders (WorkOrderNo, FormulaGUID, `LineNo`, BU_Code, Batch, StartBatch, CurrentBatch, OrderState) VALUES " +
                "('TG-WO1','TG-F1','TGL','BU1',5,1,2,2), ('TG-WO2','TG-F1','TGL','BU1',3,1,0,3)");
            // 主磅两段（第 1 段两种料），胶料磅一段
            Db.Exec("INSERT INTO WorkOrderFormula (WorkOrderNo, FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance) VALUES " +
                "('TG-WO1','TG-F1','1',1,1,'TG-M1',12.5,1,0.2,0.1), ('TG-WO1','TG-F1','1',1,2,'TG-M2',3,1,0.2,0.1), " +
                "('TG-WO1','TG-F1','1',2,1,'TG-M3',7,1,0.2,0.1), ('TG-WO1','TG-F1','0',1,1,'TG-R1',20,0,0,0.5)");
            // The interval is attached only to step 1 of scale "1", so step 2 of that scale should
            // report 0.
            Db.Exec("INSERT INTO BlowdownRouting (FormulaGUID, StepNo, ScaleNo, `Interval`) VALUES ('TG-F1',1,'1',5)");
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketNo, PlcBucketNo, PartNo) VALUES (0,'TG-B1',7,'TG-M1')");
            // Uses INSERT…SELECT to pick up the bucket's generated id as the channel's BucketID.
            Db.Exec("INSERT INTO Channels (ChannelType, ChannelNo, BucketID) SELECT '1', 3, id FROM Buckets WHERE BucketNo='TG-B1'");
        }

        public void Dispose()
        {
            // Channels are found through their bucket, so they must be deleted before the bucket
            // row they join on.
            Db.Exec("DELETE c FROM Channels c JOIN Buckets b ON b.id=c.BucketID WHERE b.BucketNo='TG-B1'");
            Db.Exec("DELETE FROM Buckets WHERE BucketNo='TG-B1'");
            // Child rows keyed by FormulaGUID are removed before the Formulas row itself.
            Db.Exec("DELETE FROM BlowdownRouting WHERE FormulaGUID=@Guid", new { Guid });
            Db.Exec("DELETE FROM WorkOrderFormula WHERE FormulaGUID=@Guid", new { Guid });
            Db.Exec("DELETE FROM WorkOrders WHERE FormulaGUID=@Guid", new { Guid });
            Db.Exec("DELETE FROM Formulas WHERE FormulaGUID=@Guid", new { Guid });
        }

        [Fact]
        public void StationWorkOrdersAreGroupedByScaleAndSection()
        {
            // The global:: prefix forces lookup of the root Common namespace rather than a nested
            // one.
            var rows = new global::Common.ConvertHelper<FormulaDetail>().ConvertToList(new B_WorkOrder().GetWorkOrderEach(new[] { Line }).Tables[0]);
            List<WorkOrder> orders = WorkOrderGroup.GroupWorkOrders(rows);

            // 已完成的工单（状态 3）不载入
            WorkOrder wo = Assert.Single(orders);
            Assert.Equal("TG-WO1", wo.WorkOrderNo);
            Assert.Equal("TGF", wo.FormulaNo);
            Assert.Equal(2, wo.CurrentBatch);
            Assert.Equal(5, wo.FinishBatch);
            // Sorted so the check doesn't depend on the order in which scales were grouped.
            Assert.Equal(new[] { "0", "1" }, wo.listScaleFormulas.Select(f => f.FormulaType).OrderBy(t => t));

            ScaleFormulaType host = wo.listScaleFormulas.Single(f => f.FormulaType == "1");
            Assert.Equal(new[] { 1, 2 }, host.listSectionFormulas.Select(s => s.Section));
            SectionFormula first = host.listSectionFormulas[0];
            // Interval 5 comes from the BlowdownRouting row for step 1, scale "1".
            Assert.Equal(5, first.Interval);
            Assert.Equal(new[] { "TG-M1", "TG-M2" }, first.listFormulaDetails.Select(d => d.MaterialNo));
            FormulaDetail m1 = first.listFormulaDetails[0];
            Assert.Equal(12.5m, m1.Weight);
            // Channel 3 and PlcBucketNo 7 from the seeded bucket for TG-M1 are expected here as
            // "NO.03" and 7.
            Assert.Equal("NO.03", m1.ConduitNo);
            Assert.Equal(7, m1.BarrelNo);
            Assert.Equal(0, host.listSectionFormulas[1].Interval);
            Assert.Equal(20m, wo.listScaleFormulas.Single(f => f.FormulaType == "0").listSectionFormulas.Single().listFormulaDetails.Single().Weight);
        }

        [Fact]
        public void MachineWorkOrdersAreGroupedWithDischargeModeAndDownloadState()
        {
            var rows = new global::Common.ConvertHelper<FormulaDetailModel>().ConvertToList(new B_WorkOrder().GetWorkOrderEach(new[] { Line }).Tables[0]);
            WorkOrderModel wo = Assert.Single(WorkOrderModelGroup.GroupWorkOrders(rows));

            Assert.Equal("BU1", wo.BU_Code);
            Assert.Equal(1, wo.StartBatch);
            ScaleFormulaModel host = wo.listScaleFormulas.Single(f => f.FormulaType == "1");
            // Scale "1" is expected to map to automatic discharge and scale "0" to manual
            // discharge.
            Assert.Equal(ScaleFormulaTypeEnum.AutoDischarge, host.ScaleFormulaType);
            Assert.Equal(ScaleFormulaTypeEnum.ManualDischarge, wo.listScaleFormulas.Single(f => f.FormulaType == "0").ScaleFormulaType);
            // Every freshly loaded section is expected to start in the download-formula state.
            Assert.All(host.listSectionFormulas, s => Assert.Equal(MeteringStateEnum.DownloadFormula, s.meteringState));
            SectionFormulaModel second = host.listSectionFormulas.Single(s => s.Section == 2);
            FormulaDetailModel m3 = second.listFormulaDetails.Single();
            // Both SetValue and OriginalWeight are expected to carry MaterialWeight 7 for step 2.
            Assert.Equal(7m, m3.SetValue);
            Assert.Equal(7m, m3.OriginalWeight);
            Assert.Equal("TG-WO1", second.WorkOrderNo);
        }
    }
}
