/*
 * Runs each report form as ucMenu shows it: seed rows under a test-only key, set the text filter
 * and a date window around now, call btnQuery_Click, and check the grid. Each test then calls
 * btnExport_Click and reads the CSV back. TakeExport finds the export by name, returns its lines
 * and deletes it, and SetRange supplies the date window every query shares. Each test deletes its
 * rows before seeding and again at the end.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AutoWeighingSystem.Forms;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// The report dialogs ucMenu opens: Load, a query over seeded rows, CSV export.
    /// </summary>
    public class ReportDialogTests
    {
        /// <summary>
        /// The CSV a report exported under WorkOrderCompletionPath ("."): the path joins with "\", which names one
        /// file in the working folder here. Returns its lines and deletes it.
        /// </summary>
        static string[] TakeExport(string name)
        {
            // The file name holds a literal backslash and ends in a 12-digit suffix. Single throws
            // on zero or several matches, so an export left by a failed run would break the next
            // one; that is why the file is deleted after reading.
            string file = Directory.GetFiles(".").Single(f => Regex.IsMatch(f, @"Export\\" + name + @"\d{12}\.csv$"));
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            return lines;
        }

        static void SetRange(Form frm)
        {
            // The window spans one hour either side of now, so rows inserted with NOW() (or a few
            // seconds earlier) fall inside it.
            Ui.Field<DateTimePicker>(frm, "dtpFrom").Value = DateTime.Now.AddHours(-1);
            Ui.Field<DateTimePicker>(frm, "dtpTo").Value = DateTime.Now.AddHours(1);
        }

        [Fact]
        public void WeighingRecordShowsAndExportsFinalWeighingsOfTheOrder()
        {
            // Deleting first clears leftovers from a run that failed before the closing DELETE,
            // which sits outside any finally block.
            Db.Exec("DELETE FROM WeighingRecords WHERE WorkOrderNo='T5-WR'; DELETE FROM Materials WHERE MaterialNo='T5-M1'");
            Db.Exec("INSERT INTO Materials (MaterialNo, PartName) VALUES ('T5-M1','试验料一')");
            // Two rows have RecordType 1 and one has RecordType 2 (weight 6); the grid is expected
            // to show only the two RecordType 1 rows.
            Db.Exec("INSERT INTO WeighingRecords (WorkOrderNo, Batch, ScaleNo, StepNo, MaterialNo, WeighingValue, RecordType, WeighingTime) VALUES " +
                "('T5-WR',1,'1',1,'T5-M1',12.5,1,NOW()), ('T5-WR',2,'1',1,'T5-M1',12.75,1,NOW()), ('T5-WR',2,'1',1,'T5-M1',6,2,NOW())");
            using (var frm = new frm_Rpt_WeighingRecord())
            {
                frm.Show();
                Ui.Field<TextBox>(frm, "txtWorkOrderNo").Text = "T5-WR";
                SetRange(frm);
                Ui.Call(frm, "btnQuery_Click");
                DataGridView dgv = Ui.Field<DataGridView>(frm, "dgvWeighing");
                Assert.Equal(2, dgv.Rows.Count);
                // PartName comes from the Materials row seeded above, joined to the record by
                // MaterialNo.
                Assert.Equal("试验料一", dgv.Rows[1].Cells["PartName"].Value);

                // Answering returns the text of every message box shown during the export; exactly
                // one, the success message, is expected.
                Assert.Equal(new[] { "执行成功" }, Ui.Answering(() => Ui.Call(frm, "btnExport_Click")));
                string[] csv = TakeExport("WeighingRecord");
                // Three lines are a header plus the two records; 12.75 in the third line means
                // batch 2 follows batch 1.
                Assert.Equal(3, csv.Length);
                Assert.Contains("12.75", csv[2]);
            }
            Db.Exec("DELETE FROM WeighingRecords WHERE WorkOrderNo='T5-WR'; DELETE FROM Materials WHERE MaterialNo='T5-M1'");
        }

        [Fact]
        public void WeighingRecheckRecordShowsAndExportsTheOrdersRechecks()
        {
            Db.Exec("DELETE FROM WeighingRecheckRecords WHERE WorkOrderNo='T5-RC'");
            Db.Exec("INSERT INTO WeighingRecheckRecords (WorkOrderNo, Batch, ScaleNo, StepNo, WeighingValue, RecheckTime) VALUES " +
                "('T5-RC',1,'2',1,30.25,NOW()), ('T5-RC',1,'2',2,18,NOW())");
            using (var frm = new frm_Rpt_WeighingRecheckRecord())
            {
                frm.Show();
                Ui.Field<TextBox>(frm, "txtWorkOrderNo").Text = "T5-RC";
                SetRange(frm);
                Ui.Call(frm, "btnQuery_Click");
                Assert.Equal(2, Ui.Field<DataGridView>(frm, "dgvRecheck").Rows.Count);

                Ui.Answering(() => Ui.Call(frm, "btnExport_Click"));
                string[] csv = TakeExport("WeighingRecheckRecord");
                Assert.Equal(3, csv.Length);
                // Fields run WorkOrderNo, Batch, ScaleNo, StepNo, WeighingValue, followed by the
                // time, which varies and so is left unchecked.
                Assert.StartsWith("T5-RC,1,2,1,30.25,", csv[1]);
            }
            Db.Exec("DELETE FROM WeighingRecheckRecords WHERE WorkOrderNo='T5-RC'");
        }

        [Fact]
        public void MaterialConsumptionSumsTheFinalWeighingsOfTheMaterial()
        {
            Db.Exec("DELETE FROM WeighingRecords WHERE WorkOrderNo='T5-MC'");
            // Only the RecordType 1 rows count: 1.5 + 2.5 + 3 = 7 over 3 weighings, while the
            // RecordType 2 row of 9 is excluded.
            Db.Exec("INSERT INTO WeighingRecords (WorkOrderNo, Batch, ScaleNo, StepNo, MaterialNo, WeighingValue, RecordType, WeighingTime) VALUES " +
                "('T5-MC',1,'1',1,'T5-M2',1.5,1,NOW()), ('T5-MC',2,'1',1,'T5-M2',2.5,1,NOW()), ('T5-MC',3,'1',1,'T5-M2',3,1,NOW()), ('T5-MC',3,'1',1,'T5-M2',9,2,NOW())");
            using (var frm = new frm_Rpt_MaterialConsumption())
            {
                frm.Show();
                Ui.Field<TextBox>(frm, "txtMaterialNo").Text = "T5-M2";
                SetRange(frm);
                Ui.Call(frm, "btnQuery_Click");
                DataGridView dgv = Ui.Field<DataGridView>(frm, "dgvConsumption");
                Assert.Equal(1, dgv.Rows.Count);
                Assert.Equal(3L, Convert.ToInt64(dgv.Rows[0].Cells["WeighingTimes"].Value));
                Assert.Equal(7m, Convert.ToDecimal(dgv.Rows[0].Cells["ConsumptionQty"].Value));

                Ui.Answering(() => Ui.Call(frm, "btnExport_Click"));
                // The second field is empty because no Materials row is seeded for T5-M2. The sum
                // of 7 is exported with two decimals.
                Assert.Equal("T5-M2,,3,7.00", TakeExport("MaterialConsumption")[1]);
            }
            Db.Exec("DELETE FROM WeighingRecords WHERE WorkOrderNo='T5-MC'");
        }

        [Fact]
        public void MaterialStoringBalancesStorageUseAdjustmentAndStock()
        {
            Db.Exec("DELETE FROM WeighingRecords WHERE MaterialNo='T5-M3'; DELETE FROM BucketStockAdjustment WHERE MaterialNo='T5-M3'; " +
                "DELETE FROM Buckets WHERE PartNo='T5-M3'; DELETE FROM Materials WHERE MaterialNo='T5-M3'");
            // The figures balance: 100 stored (flag 1), minus 12.5 weighed, minus 5 adjusted out
            // (flag -1), leaves the bucket's 82.5.
            Db.Exec("INSERT INTO Materials (MaterialNo, PartName) VALUES ('T5-M3','试验料三'); " +
                "INSERT INTO BucketStockAdjustment (AreaNo, BucketNo, MaterialNo, Qty, AdjustFlag, AdjustTime) VALUES (0,'T5-B3','T5-M3',100,1,NOW()), (0,'T5-B3','T5-M3',5,-1,NOW()); " +
                "INSERT INTO WeighingRecords (WorkOrderNo, Batch, ScaleNo, StepNo, MaterialNo, WeighingValue, RecordType, WeighingTime) VALUES ('T5-MS',1,'1',1,'T5-M3',12.5,1,NOW()); " +
                "INSERT INTO Buckets (AreaNo, BucketNo, PartNo, Qty) VALUES (0,'T5-B3','T5-M3',82.5)");
            using (var frm = new frm_Rpt_MaterialStoring())
            {
                frm.Show();
                Ui.Field<TextBox>(frm, "txtMaterialNo").Text = "T5-M3";
                SetRange(frm);
                Ui.Call(frm, "btnQuery_Click");
                Assert.Equal(1, Ui.Field<DataGridView>(frm, "dgvStoring").Rows.Count);

                Ui.Answering(() => Ui.Call(frm, "btnExport_Click"));
                Assert.Equal("T5-M3,试验料三,100.00,12.50,5.00,82.50", TakeExport("MaterialStoring")[1]);
            }
            Db.Exec("DELETE FROM WeighingRecords WHERE MaterialNo='T5-M3'; DELETE FROM BucketStockAdjustment WHERE MaterialNo='T5-M3'; " +
                "DELETE FROM Buckets WHERE PartNo='T5-M3'; DELETE FROM Materials WHERE MaterialNo='T5-M3'");
        }

        [Fact]
        public void BatchCurveGraphDrawsTheProcessDataOfTheChosenBatch()
        {
            Db.Exec("DELETE FROM ProcessDataCollection WHERE WorkOrderNo='T5-PD'");
            // Five points of one batch: three Temperature and two Pressure, spread over the last
            // 20 seconds.
            Db.Exec("INSERT INTO ProcessDataCollection (WorkOrderNo, Batch, AttributeID, AttributeName, AttributeValue, CollectTime) VALUES " +
                "('T5-PD',1,'Temperature','温度','80',NOW() - INTERVAL 20 SECOND), ('T5-PD',1,'Temperature','温度','95',NOW() - INTERVAL 10 SECOND), " +
                "('T5-PD',1,'Temperature','温度','110',NOW()), ('T5-PD',1,'Pressure','压力','5',NOW() - INTERVAL 20 SECOND), ('T5-PD',1,'Pressure','压力','6',NOW())");
            using (var frm = new frm_BatchCurveGraph())
            {
                frm.Show();
                Ui.Field<TextBox>(frm, "txtWorkOrderNo").Text = "T5-PD";
                SetRange(frm);
                Ui.Call(frm, "btnQuery_Click");
                DataGridView dgv = Ui.Field<DataGridView>(frm, "dgvBatch");
                Assert.Equal(1, dgv.Rows.Count);
                // Selecting the batch row is what loads dtCurve; all five points of both
                // attributes are expected.
                dgv.CurrentCell = dgv.Rows[0].Cells[0];
                Assert.Equal(5, Ui.Field<DataTable>(frm, "dtCurve").Rows.Count);

                Panel pnl = Ui.Field<Panel>(frm, "pnlCurve");
                using (var bmp = new System.Drawing.Bitmap(pnl.Width, pnl.Height))
                {
                    pnl.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, pnl.Width, pnl.Height));
                    bool red = false;
                    // Samples every second pixel in both directions and stops at the first pure
                    // red one.
                    for (int x = 0; x < bmp.Width && !red; x += 2)
                        for (int y = 0; y < bmp.Height && !red; y += 2)
                            red = bmp.GetPixel(x, y).ToArgb() == System.Drawing.Color.Red.ToArgb();
                    Assert.True(red, "the first curve is drawn in red");
                }
            }
            Db.Exec("DELETE FROM ProcessDataCollection WHERE WorkOrderNo='T5-PD'");
        }
    }
}
