/*
 * Drives frm_WorkOrder and frm_MultiTankChoice through their private handlers, with message boxes
 * auto-answered by Ui.Answering. Results are checked three ways: in the grids, in the events the
 * forms raise, and in the database read back through DbHelper.Scalar. Every test deletes its
 * seeded rows before it starts, so leftovers from an aborted run do not change the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.DAL;
using AutoScale.Model;
using AutoWeighingSystem.Forms;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// frm_WorkOrder and frm_MultiTankChoice as ucMenu opens them.
    /// </summary>
    public class WorkOrderDialogTests
    {
        /// <summary>
        /// Removes everything these tests seed: orders whose numbers start with T5-WO together with
        /// their formula copies, and formula T5-F1 with its entries.
        /// </summary>
        const string Clean = "DELETE FROM WorkOrderFormula WHERE WorkOrderNo LIKE 'T5-WO%'; DELETE FROM WorkOrders WHERE WorkOrderNo LIKE 'T5-WO%'; " +
            "DELETE FROM FormulaEntries WHERE FormulaGUID='T5-F1'; DELETE FROM Formulas WHERE FormulaGUID='T5-F1'";

        [Fact]
        public void WorkOrderIssuesAnOrderWithItsFormulaThenChangesItsBatchesAndStartsPacking()
        {
            Db.Exec(Clean);
            Db.Exec("INSERT INTO Formulas (FormulaGUID, FormulaNo, FormulaName) VALUES ('T5-F1','T5-F','试验配方'); " +
                "INSERT INTO FormulaEntries (FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight) VALUES ('T5-F1','1',1,1,'T5-M1',10), ('T5-F1','2',1,1,'T5-M2',2.5)");
            var changed = new List<WorkOrderModel>();
            var packing = new List<WorkOrderModel>();
            using (var frm = new frm_WorkOrder())
            {
                frm.ChangeTargetBatch += delegate (WorkOrderModel w) { changed.Add(w); };
                frm.StartPacking += delegate (WorkOrderModel w) { packing.Add(w); };
                frm.Show();
                Ui.Field<TextBox>(frm, "txtWorkOrderNo").Text = "T5-WO1";
                Ui.Field<ComboBox>(frm, "cbFormula").SelectedValue = "T5-F1";
                Ui.Field<TextBox>(frm, "txtLineNo").Text = "A";
                Ui.Field<NumericUpDown>(frm, "nudBatch").Value = 5;
                Assert.Equal(new[] { "执行成功" }, Ui.Answering(() => Ui.Call(frm, "btnIssue_Click")));
                // The issued order must be stored with line A, 5 batches and OrderState 1.
                Assert.Equal(1, Convert.ToInt32(DbHelper.Scalar("SELECT OrderState FROM WorkOrders WHERE WorkOrderNo='T5-WO1' AND `LineNo`='A' AND Batch=5")));

                // 同号不能再下达
                Ui.Field<TextBox>(frm, "txtWorkOrderNo").Text = "T5-WO1";
                // Issuing the same number again shows only the duplicate message.
                Assert.Equal(new[] { "工单编号已存在" }, Ui.Answering(() => Ui.Call(frm, "btnIssue_Click")));

                DataGridView dgv = Ui.Field<DataGridView>(frm, "dgvWorkOrder");
                DataGridViewRow row = dgv.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["WorkOrderNo"].Value == "T5-WO1");
                Assert.Equal("试验配方", row.Cells["FormulaName"].Value);
                dgv.CurrentCell = row.Cells["WorkOrderNo"];

                // tsmiFormula_Click opens the formula dialog and returns only after it closes. The
                // timer counts its grid rows and closes it; the starting value of -1 makes the
                // assertion fail if no dialog appeared.
                int formulaRows = -1;
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        foreach (frm_WorkOrderFormula f in Application.OpenForms.OfType<frm_WorkOrderFormula>().ToList())
                        {
                            formulaRows = Ui.Field<DataGridView>(f, "dgvWoFormula").Rows.Count;
                            f.Close();
                        }
                    };
                    timer.Start();
                    Ui.Call(frm, "tsmiFormula_Click");
                }
                // Two rows, one for each FormulaEntries row seeded for T5-F1.
                Assert.Equal(2, formulaRows);

                // Raising the batches from 5 to 8 must raise ChangeTargetBatch exactly once and
                // store 8.
                row.Cells["Batch"].Value = 8;
                Ui.Answering(() => Ui.Call(frm, "tsmiSave_Click"));
                Assert.Equal("T5-WO1", changed.Single().WorkOrderNo);
                Assert.Equal(8, Convert.ToInt32(DbHelper.Scalar("SELECT Batch FROM WorkOrders WHERE WorkOrderNo='T5-WO1'")));

                // The row is found again after the save before packing starts from it.
                dgv.CurrentCell = dgv.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["WorkOrderNo"].Value == "T5-WO1").Cells["WorkOrderNo"];
                Ui.Call(frm, "tsmiStartPacking_Click");
                Assert.Equal(1, packing.Single().OrderState);
            }
            Db.Exec(Clean);
        }

        [Fact]
        public void WorkOrderRefusesFewerPlannedThanFinishedBatches()
        {
            Db.Exec(Clean);
            // Order T5-WO2 plans 6 batches and has finished 4.
            Db.Exec("INSERT INTO WorkOrders (WorkOrderNo, FormulaGUID, `LineNo`, Batch, CurrentBatch, OrderState, CreateTime) VALUES ('T5-WO2','T5-F1','A',6,4,2,NOW())");
            var changed = new List<WorkOrderModel>();
            using (var frm = new frm_WorkOrder())
            {
                frm.ChangeTargetBatch += delegate (WorkOrderModel w) { changed.Add(w); };
                frm.Show();
                DataRow row = Ui.Field<DataTable>(frm, "dtWorkOrder").Rows.Cast<DataRow>().Single(r => (string)r["WorkOrderNo"] == "T5-WO2");
                // 3 is fewer than the 4 already finished, so the save must be refused with no
                // event raised and the stored 6 left untouched.
                row["Batch"] = 3;
                Assert.StartsWith("已完成的工单不可修改", Ui.Answering(() => Ui.Call(frm, "tsmiSave_Click")).Single());
                Assert.Empty(changed);
                Assert.Equal(6, Convert.ToInt32(DbHelper.Scalar("SELECT Batch FROM WorkOrders WHERE WorkOrderNo='T5-WO2'")));
            }
            Db.Exec(Clean);
        }

        [Fact]
        public void MultiTankChoiceKeepsOneServingTankPerMaterial()
        {
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T5-T%'");
            // T5-MT has two tanks in different areas; T5-MU's single tank is removed from the
            // form's table below.
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketNo, PartNo, Qty) VALUES (0,'T5-T1','T5-MT',10), (1,'T5-T2','T5-MT',20), (0,'T5-T3','T5-MU',5)");
            int modified = 0;
            using (var frm = new frm_MultiTankChoice())
            {
                frm.AfterModify += delegate () { modified++; };
                frm.Show();
                // 只留本测试的料槽（库为共用）
                DataTable dt = Ui.Field<DataTable>(frm, "dtTanks");
                foreach (DataRow r in dt.Rows.Cast<DataRow>().Where(r => r["PartNo"].ToString() != "T5-MT").ToList()) r.Delete();
                // AcceptChanges drops the deleted rows from the table, so the grid and the save
                // see only the two T5-MT tanks.
                dt.AcceptChanges();
                DataGridView dgv = Ui.Field<DataGridView>(frm, "dgvTanks");
                var rows = dgv.Rows.Cast<DataGridViewRow>().ToList();
                Assert.Equal(new[] { "T5-T1", "T5-T2" }, rows.Select(r => (string)r.Cells["BucketNo"].Value));

                // 两槽都在服务中：存档被拒
                Assert.StartsWith("每种原料须指定一个服务料槽", Ui.Answering(() => Ui.Call(frm, "tsmiSave_Click")).Single());
                Assert.Equal(0, modified);

                // 勾选一槽即取消同料的另一槽
                rows[1].Cells["InService"].Value = false;
                rows[1].Cells["InService"].Value = true;
                Assert.False((bool)rows[0].Cells["InService"].Value);
                Ui.Answering(() => Ui.Call(frm, "tsmiSave_Click"));
                Assert.Equal(1, modified);
            }
            // The save must store the choice: T5-T1 out of service, T5-T2 in service.
            Assert.Equal(0, Convert.ToInt32(DbHelper.Scalar("SELECT InService FROM Buckets WHERE BucketNo='T5-T1'")));
            Assert.Equal(1, Convert.ToInt32(DbHelper.Scalar("SELECT InService FROM Buckets WHERE BucketNo='T5-T2'")));
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T5-T%'");
        }
    }
}
