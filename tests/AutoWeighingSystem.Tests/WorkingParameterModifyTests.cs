/*
 * Seeds three material rows for one work order and points the shared
 * RealTimeValue.currentProductionNotify at that order. It then opens the parameter form and checks
 * that its grid shows those rows. One row is edited through the DataTable and another through an
 * open cell editor, and the private save handler is invoked. Reading back from the database
 * confirms both edits were stored and the untouched row kept its value. The finally block resets
 * the shared state and removes the rows so other tests don't see them.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using AutoScale.DAL;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Forms;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// 工作参数修改：载入当前生产工单（RealTimeValue.currentProductionNotify）的参数，存回修改的行
    /// </summary>
    public class WorkingParameterModifyTests
    {
        private const string Wo = "CORE-WPM-01";

        [Fact]
        public void LoadsTheCurrentWorkOrderAndSavesEditedRows()
        {
            // Removes rows left from an earlier failed run before reseeding.
            Db.Exec("DELETE FROM WorkOrderFormula WHERE WorkOrderNo=@Wo", new { Wo });
            Db.Exec("INSERT INTO WorkOrderFormula (WorkOrderNo, FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance) VALUES " +
                    "(@Wo,'G-CORE','1',1,1,'CORE-M1',10,50,0.2,0.1),(@Wo,'G-CORE','1',1,2,'CORE-M2',5,40,0.1,0.1),(@Wo,'G-CORE','1',1,3,'CORE-M3',5,30,0.1,0.1)", new { Wo });
            try
            {
                // Set before the form is shown, because the form loads parameters for this work
                // order.
                RealTimeValue.currentProductionNotify.WorkOrderNo = Wo;
                string saved = null;
                using (frm_WorkingParameterModify frm = new frm_WorkingParameterModify())
                {
                    frm.AfterModify += s => saved = s;
                    // Showing the form loads the grid; the Find below expects the grid to be
                    // present and bound.
                    frm.Show();
                    DataGridView dgv = (DataGridView)frm.Controls.Find("dgvWorkingParameter", true)[0];
                    DataTable dt = (DataTable)dgv.DataSource;
                    Assert.Equal(3, dt.Rows.Count);

                    // Row 1 is CORE-M2 given the sequence order, which the 35 asserted later
                    // confirms.
                    dt.Rows[1]["Speed1"] = 35m;
                    // A cell still being edited when Save is clicked is saved too.
                    dgv.CurrentCell = dgv.Rows[2].Cells["Speed1"];
                    dgv.BeginEdit(true);
                    dgv.EditingControl.Text = "45";
                    // The handler is private, so it is invoked by reflection with a null sender.
                    typeof(frm_WorkingParameterModify).GetMethod("tsmiSave_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(frm, new object[] { null, EventArgs.Empty });
                }
                // AfterModify should have reported the work order number before the form was
                // disposed.
                Assert.Equal(Wo, saved);
                Assert.Equal(35m, Convert.ToDecimal(DbHelper.Scalar("SELECT Speed1 FROM WorkOrderFormula WHERE WorkOrderNo=@Wo AND MaterialNo='CORE-M2'", new { Wo })));
                // CORE-M1 was not edited and must keep its seeded 50.
                Assert.Equal(50m, Convert.ToDecimal(DbHelper.Scalar("SELECT Speed1 FROM WorkOrderFormula WHERE WorkOrderNo=@Wo AND MaterialNo='CORE-M1'", new { Wo })));
                Assert.Equal(45m, Convert.ToDecimal(DbHelper.Scalar("SELECT Speed1 FROM WorkOrderFormula WHERE WorkOrderNo=@Wo AND MaterialNo='CORE-M3'", new { Wo })));
            }
            finally
            {
                RealTimeValue.currentProductionNotify.Dispose();
                Db.Exec("DELETE FROM WorkOrderFormula WHERE WorkOrderNo=@Wo", new { Wo });
            }
        }
    }
}
