/*
 * Checks two data paths on the database: a material change passed to Class1 must appear as one
 * MesOutbox row, and B_WorkOrder.GetWorkOrderEach must return one row per formula line of a
 * running work order. Each of those rows is joined with the formula number, blowdown interval,
 * default speed and the bucket and channel that feed its scale. Each test deletes its keys before
 * seeding and again at the end, so rows left by an aborted run do not change the counts.
 */
using System;
using System.Linq;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Forms.Classes;
using Common;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    public class DataRuleTests
    {
        [Fact]
        public void MaterialChangeOfTheHostMachineReachesTheMesTable()
        {
            Db.Exec("DELETE FROM MesOutbox WHERE MaterialNo='T-MES-1'");
            // The row is expected to be written after this call returns, so the loop polls every
            // 50 ms for up to 15 s; if the row never arrives, Single() below fails.
            new Class1().ms_HostMaterialChange("T-MES-1", 12.5m, 3);
            DateTime until = DateTime.Now.AddSeconds(15);
            while (Db.Int("SELECT COUNT(*) FROM MesOutbox WHERE MaterialNo='T-MES-1'") == 0 && DateTime.Now < until)
                System.Threading.Thread.Sleep(50);
            var row = Db.Query("SELECT Weight, Batch, Flag FROM MesOutbox WHERE MaterialNo='T-MES-1'").Rows.Cast<System.Data.DataRow>().Single();
            // The weight is compared with 12.5m.ToString(), so the expected text follows the
            // current culture's decimal separator.
            Assert.Equal(new object[] { 12.5m.ToString(), "3", "M1" }, row.ItemArray);
            Db.Exec("DELETE FROM MesOutbox WHERE MaterialNo='T-MES-1'");
        }

        private static void ClearDetail()
        {
            Db.Exec("DELETE FROM WorkOrders WHERE WorkOrderNo LIKE 'T-DQ-%'");
            Db.Exec("DELETE FROM WorkOrderFormula WHERE WorkOrderNo LIKE 'T-DQ-%'");
            Db.Exec("DELETE FROM Formulas WHERE FormulaGUID='T-DQ-G'");
            Db.Exec("DELETE FROM BlowdownRouting WHERE FormulaGUID='T-DQ-G'");
            Db.Exec("DELETE FROM Channels WHERE ChannelType IN ('91','92')");
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T-DQ-%'");
            Db.Exec("DELETE FROM DefaultParameters WHERE ScaleNo IN ('91','92')");
        }

        /// <summary>
        /// One row per formula line, with the columns the stations group on and the bucket/channel of its scale.
        /// </summary>
        [Fact]
        public void WorkOrderDetailDeliversTheGroupingColumnsOneRowPerFormulaLine()
        {
            ClearDetail();
            Db.Exec("INSERT INTO Formulas (FormulaGUID, FormulaNo) VALUES ('T-DQ-G','T-DQ-F')");
            Db.Exec("INSERT INTO WorkOrders (WorkOrderNo, FormulaGUID, `LineNo`, Batch, StartBatch, CurrentBatch, OrderState) VALUES " +
                "('T-DQ-1','T-DQ-G','T-DQ-L',10,1,4,2), ('T-DQ-2','T-DQ-G','T-DQ-L',5,1,5,3)");
            Db.Exec("INSERT INTO WorkOrderFormula (WorkOrderNo, FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance) VALUES " +
                "('T-DQ-1','T-DQ-G','91',1,1,'T-DQ-M1',10,2,0.3,0.1), ('T-DQ-1','T-DQ-G','91',2,1,'T-DQ-M2',6,2,0.3,0.1), ('T-DQ-1','T-DQ-G','92',1,1,'T-DQ-M1',4,1,0.2,0.05), " +
                "('T-DQ-2','T-DQ-G','91',1,1,'T-DQ-M1',1,1,1,1)");
            Db.Exec("INSERT INTO BlowdownRouting (FormulaGUID, StepNo, ScaleNo, `Interval`) VALUES ('T-DQ-G',2,'91',5)");
            Db.Exec("INSERT INTO DefaultParameters (ScaleNo, Speed2) VALUES ('91',1.5)");
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketNo, PlcBucketNo, PartNo, BucketGroup) VALUES (0,'T-DQ-B1',3,'T-DQ-M1',1), (0,'T-DQ-B2',4,'T-DQ-M1',1), (1,'T-DQ-B3',2,'T-DQ-M2',2)");
            // Bucket ids are generated by the database, so they are read back here before the
            // Channels rows can reference them.
            int b1 = Db.Int("SELECT id FROM Buckets WHERE BucketNo='T-DQ-B1'"), b2 = Db.Int("SELECT id FROM Buckets WHERE BucketNo='T-DQ-B2'"), b3 = Db.Int("SELECT id FROM Buckets WHERE BucketNo='T-DQ-B3'");
            Db.Exec("INSERT INTO Channels (ChannelType, ChannelNo, BucketID) VALUES ('91',1,@b1), ('91',2,@b2), ('91',3,@b3), ('92',7,@b2), ('92',8,0)", new { b1, b2, b3 });

            // T-DQ-X has no work orders and is expected to add nothing. Of the two orders on
            // T-DQ-L, only T-DQ-1 (batch 4 of 10, state 2) is expected back, not T-DQ-2, whose
            // current batch already equals its batch count.
            var ds = new B_WorkOrder().GetWorkOrderEach(new[] { "T-DQ-L", "T-DQ-X" });
            var rows = new ConvertHelper<FormulaDetailModel>().ConvertToList(ds.Tables[0]);

            Assert.Equal(3, rows.Count);
            Assert.All(rows, r => Assert.Equal(("T-DQ-L", "T-DQ-1", 10, 4, "T-DQ-F"), (r.LineNo, r.WorkOrderNo, r.Batch, r.CurrentBatch, ds.Tables[0].Rows[0]["FormulaNo"].ToString())));
            // Rows come in scale-then-step order. Interval is 5 only for step 2 on scale 91, the
            // one routing row seeded, and 0 where no routing row exists.
            Assert.Equal(new[] { ("91", 1, 0), ("91", 2, 5), ("92", 1, 0) }, rows.Select(r => (r.FormulaType, r.Section, Convert.ToInt32(ds.Tables[0].Rows[rows.IndexOf(r)]["Interval"]))));
            // scale 91 takes M1 from the lowest bucket on its channels, scale 92 from the one piped to it
            Assert.Equal((3, "NO.01", 1, 1.5m, 10m), (rows[0].BarrelNo, rows[0].ConduitNo, rows[0].BucketGroupNo, rows[0].StopValue, rows[0].SetValue));
            Assert.Equal((2, 1, 3), (rows[1].BarrelNo, rows[1].AreaNo, rows[1].ConduitNoSort));
            // Scale 92's only bucketed channel is 7, which leads to T-DQ-B2 (PLC bucket 4). With
            // no DefaultParameters row for scale 92 the stop value is 0, while drop and tolerance
            // come from the line's DropDiff of 0.2 and Tolerance of 0.05.
            Assert.Equal((4, "NO.07", 0m, 0.2m, 0.05m), (rows[2].BarrelNo, rows[2].ConduitNo, rows[2].StopValue, rows[2].Drop, rows[2].OverproofUp));
            ClearDetail();
        }
    }
}
