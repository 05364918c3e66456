/*
 * Exercises data-layer forms end to end against the database. Each test removes and inserts its
 * own rows, named with a T- prefix, then opens the form. It sets grid cells or boxes, calls the
 * form's private click handlers by name and compares the texts the run produced, the grid and the
 * tables. Most tests delete their rows at the end, but SeedTanks clears every type 93 channel.
 * Being in the Dialogs collection, these tests never run in parallel with other classes of that
 * collection.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AutoWeighingSystem.Forms;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// The dialogs of the data layer, driven through Load and their handlers on the real MariaDB.
    /// </summary>
    [Collection("Dialogs")]
    public class DataDialogTests
    {
        /// <summary>
        /// Finds the one row whose cell in the given column reads as the given text. Single throws
        /// when no row or more than one row matches, and a null cell throws on ToString, so the
        /// seeded values must be unique and filled.
        /// </summary>
        private static DataGridViewRow Row(DataGridView dgv, string column, string value)
        {
            return dgv.Rows.Cast<DataGridViewRow>().Single(r => r.Cells[column].Value.ToString() == value);
        }

        /// <summary>
        /// Resets the two T-BSA buckets in area 7 to stock 50 and 120 and removes any adjustments
        /// left for them. The first test calls it again at the end, which drops the adjustment row
        /// it wrote but keeps both buckets.
        /// </summary>
        private static void SeedStock()
        {
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T-BSA-%'");
            Db.Exec("DELETE FROM BucketStockAdjustment WHERE BucketNo LIKE 'T-BSA-%'");
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketNo, PlcBucketNo, PartNo, Qty) VALUES (7,'T-BSA-1',1,'T-BSA-M1',50), (7,'T-BSA-2',2,'T-BSA-M2',120)");
        }

        [Fact]
        public void BucketStockAdjustSavesTheDecreaseAndLowersTheStock()
        {
            SeedStock();
            using (var frm = new frm_BucketStockAdjust())
            {
                var shown = Ui.Answering(() =>
                {
                    frm.Show();
                    var dgv = Ui.Field<DataGridView>(frm, "dgvStock");
                    // The Qty2 column opens at the current stock, 50, and is the target the user
                    // types.
                    Assert.Equal(50m, Row(dgv, "BucketNo", "T-BSA-1").Cells["Qty2"].Value);
                    Row(dgv, "BucketNo", "T-BSA-1").Cells["Qty2"].Value = 30m;
                    Ui.Call(frm, "tsmiSave_Click");
                });
                Assert.Empty(shown);
            }
            // Lowering 50 to 30 stores 30 and leaves the untouched bucket at 120. It writes one
            // adjustment: area 7, the bucket's PartNo as MaterialNo, the difference 50 - 30 = 20
            // and AdjustFlag -1 for the decrease.
            Assert.Equal(30, Db.Int("SELECT Qty FROM Buckets WHERE BucketNo='T-BSA-1'"));
            Assert.Equal(120, Db.Int("SELECT Qty FROM Buckets WHERE BucketNo='T-BSA-2'"));
            DataTable adj = Db.Query("SELECT AreaNo, MaterialNo, Qty, AdjustFlag FROM BucketStockAdjustment WHERE BucketNo LIKE 'T-BSA-%'");
            Assert.Single(adj.Rows);
            Assert.Equal(new object[] { 7, "T-BSA-M1", 20.000m, -1 }, adj.Rows[0].ItemArray);
            SeedStock();
        }

        [Fact]
        public void BucketStockAdjustRefusesATargetAboveTheStock()
        {
            SeedStock();
            using (var frm = new frm_BucketStockAdjust())
            {
                var shown = Ui.Answering(() =>
                {
                    frm.Show();
                    var dgv = Ui.Field<DataGridView>(frm, "dgvStock");
                    // A valid decrease (120 to 100) and a target above stock (60 over 50) go into
                    // the same save. The whole save is refused, so even the valid row keeps 120
                    // and no adjustment is written.
                    Row(dgv, "BucketNo", "T-BSA-2").Cells["Qty2"].Value = 100m;
                    Row(dgv, "BucketNo", "T-BSA-1").Cells["Qty2"].Value = 60m;
                    Ui.Call(frm, "tsmiSave_Click");
                });
                // The expected text says the modified stock may not exceed the current stock.
                Assert.Equal(new[] { "修改后的存量不可大于当前存量" }, shown);
            }
            Assert.Equal(120, Db.Int("SELECT Qty FROM Buckets WHERE BucketNo='T-BSA-2'"));
            Assert.Equal(0, Db.Int("SELECT COUNT(*) FROM BucketStockAdjustment WHERE BucketNo LIKE 'T-BSA-%'"));
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T-BSA-%'");
        }

        [Fact]
        public void BucketGroupModifyRefusesAGroupHoldingAnotherMaterialAndHandsOnAFreeOne()
        {
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T-BGM-%'");
            // Two buckets in area 8 hold different materials in groups 90101 and 90102. The dialog
            // edits T-BGM-2, which holds material B, and its id is passed as text.
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketNo, PlcBucketNo, PartNo, BucketGroup) VALUES (8,'T-BGM-1',1,'T-BGM-A',90101), (8,'T-BGM-2',2,'T-BGM-B',90102)");
            string id = Db.Int("SELECT id FROM Buckets WHERE BucketNo='T-BGM-2'").ToString();
            using (var frm = new frm_BucketGroupModify(id, "T-BGM-B"))
            {
                string handedOn = null;
                frm.FinishModify += s => handedOn = s;
                var txt = Ui.Field<TextBox>(frm, "txtBucketGroup");
                var shown = Ui.Answering(() =>
                {
                    frm.Show();
                    // Group 90101 is held by T-BGM-1 with material A, so the dialog refuses
                    // (different materials must be in different groups) and FinishModify is not
                    // raised.
                    txt.Text = "90101";
                    Ui.Call(frm, "btnOK_Click");
                });
                Assert.Equal(new[] { "不同料应属于不同组!" }, shown);
                Assert.Null(handedOn);

                // The padded input is handed on trimmed, as 90103, and the dialog result is OK.
                // The test checks the handed-on value and the result, not the table.
                txt.Text = " 90103 ";
                Assert.Empty(Ui.Answering(() => Ui.Call(frm, "btnOK_Click")));
                Assert.Equal("90103", handedOn);
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T-BGM-%'");
        }

        [Fact]
        public void WorkOrderFormulaShowsTheOrdersLines()
        {
            Db.Exec("DELETE FROM WorkOrderFormula WHERE WorkOrderNo LIKE 'T-WOF-%'");
            // Two lines are inserted for T-WOF-1, scale 2 first, plus a T-WOF-2 line that must not
            // appear. The grid lists M1 (scale 1, weight 10) before M2, the reverse of insertion
            // order.
            Db.Exec("INSERT INTO WorkOrderFormula (WorkOrderNo, FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance) VALUES " +
                "('T-WOF-1','G','2',1,1,'T-WOF-M2',5,1,0.2,0.1), ('T-WOF-1','G','1',1,1,'T-WOF-M1',10,2,0.3,0.1), ('T-WOF-2','G','1',1,1,'T-WOF-MX',1,1,1,1)");
            using (var frm = new frm_WorkOrderFormula("T-WOF-1"))
            {
                Assert.Empty(Ui.Answering(frm.Show));
                var dgv = Ui.Field<DataGridView>(frm, "dgvWoFormula");
                Assert.Equal(new[] { "T-WOF-M1", "T-WOF-M2" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["MaterialNo"].Value.ToString()));
                Assert.Equal(10m, dgv.Rows[0].Cells["MaterialWeight"].Value);
            }
            Db.Exec("DELETE FROM WorkOrderFormula WHERE WorkOrderNo LIKE 'T-WOF-%'");
        }

        [Fact]
        public void FormulaBlowdownSavesTheEditedDelay()
        {
            Db.Exec("DELETE FROM BlowdownRouting WHERE FormulaGUID='T-FB-G'");
            // Interval is quoted with backticks because INTERVAL is a reserved word in MySQL and
            // MariaDB. Steps 1 and 2 start at 3 and 4.
            Db.Exec("INSERT INTO BlowdownRouting (FormulaGUID, StepNo, ScaleNo, `Interval`) VALUES ('T-FB-G',1,'1',3), ('T-FB-G',2,'1',4)");
            using (var frm = new frm_FormulaBlowdown("T-FB-G"))
            {
                var shown = Ui.Answering(() =>
                {
                    frm.Show();
                    var dgv = Ui.Field<DataGridView>(frm, "dgvCraft");
                    Assert.Equal(2, dgv.Rows.Count);
                    // The new value is typed into the editing control and the cell is left in edit
                    // mode, so the save must take in an edit not yet committed. Only step 2
                    // becomes 9, and the expected text reports success.
                    dgv.CurrentCell = dgv.Rows[1].Cells["Interval"];
                    dgv.BeginEdit(true);
                    dgv.EditingControl.Text = "9";
                    Ui.Call(frm, "tsmiSave_Click");
                });
                Assert.Equal(new[] { "执行成功" }, shown);
            }
            Assert.Equal(9, Db.Int("SELECT `Interval` FROM BlowdownRouting WHERE FormulaGUID='T-FB-G' AND StepNo=2"));
            Assert.Equal(3, Db.Int("SELECT `Interval` FROM BlowdownRouting WHERE FormulaGUID='T-FB-G' AND StepNo=1"));
            Db.Exec("DELETE FROM BlowdownRouting WHERE FormulaGUID='T-FB-G'");
        }

        /// <summary>
        /// Lists the .csv files in the working directory whose path contains the given name. Tests
        /// delete the matches before exporting, so Single finds exactly the file just written.
        /// </summary>
        private static string[] Exported(string name)
        {
            return Directory.GetFiles(".").Where(f => f.Contains(name) && f.EndsWith(".csv")).ToArray();
        }

        [Fact]
        public void ErrorLogShowsTodaysAlarmsFiltersByGroupAndExports()
        {
            Db.Exec("DELETE FROM AlarmLog WHERE AlarmCode LIKE 'T-EL-%'");
            // INSERT IGNORE lets the group row survive from an earlier run without a duplicate-key
            // error. Group T-ELH gets no row.
            Db.Exec("INSERT IGNORE INTO AlarmGroups VALUES ('T-ELG','test group')");
            // Three alarms are inserted: T-EL-1 in group T-ELG and T-EL-2 in T-ELH, both dated
            // now, and T-EL-3 in T-ELG dated two days back.
            Db.Exec("INSERT INTO AlarmLog (AlarmGroup, AlarmTime, AlarmCode, AlarmMsg) VALUES ('T-ELG',NOW(),'T-EL-1','m1'), ('T-ELH',NOW(),'T-EL-2','m2'), ('T-ELG',NOW() - INTERVAL 2 DAY,'T-EL-3','m3')");
            foreach (string f in Exported("AlarmLog")) File.Delete(f);
            using (var frm = new frm_Rpt_ErrorLog())
            {
                var dgv = Ui.Field<DataGridView>(frm, "dgvAlarmLog");
                // Keeps only the T-EL codes, sorted, so other alarms in the table do not change
                // the result.
                Func<string[]> codes = () => dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["AlarmCode"].Value.ToString()).Where(c => c.StartsWith("T-EL-")).OrderBy(c => c).ToArray();
                string[] shown = null;
                var boxes = Ui.Answering(() =>
                {
                    frm.Show();
                    shown = codes();
                    Ui.Field<ComboBox>(frm, "cbErrorGroup").SelectedValue = "T-ELG";
                    Ui.Call(frm, "btnQuery_Click");
                });
                Assert.Empty(boxes);
                // On load the grid holds today's alarms of every group, T-EL-1 and T-EL-2, but not
                // the two-day-old T-EL-3. Querying group T-ELG leaves only T-EL-1.
                Assert.Equal(new[] { "T-EL-1", "T-EL-2" }, shown);
                Assert.Equal(new[] { "T-EL-1" }, codes());

                Assert.Equal(new[] { "执行成功" }, Ui.Answering(() => Ui.Call(frm, "btnExport_Click")));
                string file = Exported("AlarmLog").Single();
                string[] lines = File.ReadAllLines(file);
                File.Delete(file);
                // The header is checked after trimming a byte order mark, so the check holds
                // whether or not the reader strips it. A data line starts with the group, then the
                // time, then the code and the message.
                Assert.StartsWith("异常类别,异常时间,异常代码,异常内容,备注", lines[0].TrimStart('\uFEFF'));
                Assert.Contains(lines, l => l.StartsWith("T-ELG,") && l.Contains(",T-EL-1,m1,"));
            }
            Db.Exec("DELETE FROM AlarmLog WHERE AlarmCode LIKE 'T-EL-%'");
            Db.Exec("DELETE FROM AlarmGroups WHERE AlarmGroup='T-ELG'");
        }

        [Fact]
        public void FractionalWeighingRecordHidesRubberRowsAndExports()
        {
            Db.Exec("DELETE FROM WeighingRecords WHERE WorkOrderNo='T-FWR-1'");
            Db.Exec("DELETE FROM WorkOrders WHERE WorkOrderNo='T-FWR-1'");
            Db.Exec("DELETE FROM Formulas WHERE FormulaGUID='T-FWR-G'");
            // The formula number T-FWR-F can reach the grid only through the work order's
            // FormulaGUID, so all three tables are seeded.
            Db.Exec("INSERT INTO Formulas (FormulaGUID, FormulaNo) VALUES ('T-FWR-G','T-FWR-F')");
            Db.Exec("INSERT INTO WorkOrders (WorkOrderNo, FormulaGUID) VALUES ('T-FWR-1','T-FWR-G')");
            // One record is on scale 1 (type 1, material M1, 10.5) and one on scale 0 (type 3);
            // the grid must show only the first.
            Db.Exec("INSERT INTO WeighingRecords (WorkOrderNo, Batch, ScaleNo, StepNo, MaterialNo, WeighingValue, RecordType, WeighingTime) VALUES " +
                "('T-FWR-1',1,'1',1,'T-FWR-M1',10.5,1,NOW()), ('T-FWR-1',1,'0',1,'T-FWR-R',3,3,NOW())");
            foreach (string f in Exported("WeighingRecord")) File.Delete(f);
            using (var frm = new frm_Rpt_FractionalWeighingRecord())
            {
                var dgv = Ui.Field<DataGridView>(frm, "dgvWeighing");
                Assert.Empty(Ui.Answering(() =>
                {
                    frm.Show();
                    // the load runs the unfiltered query more than once on worker threads: let those land first
                    DateTime settled = DateTime.Now.AddSeconds(2);
                    Ui.WaitFor(() => DateTime.Now > settled);
                    Ui.Field<TextBox>(frm, "txtWorkOrderNo").Text = "T-FWR-1";
                    Ui.Call(frm, "btnQuery_Click");
                    Ui.WaitFor(() => dgv.Rows.Count == 1 && dgv.Rows[0].Cells["WorkOrderNo"].Value.ToString() == "T-FWR-1");
                }));
                Assert.Equal("T-FWR-F", dgv.Rows[0].Cells["FormulaCode"].Value);
                Assert.Equal("T-FWR-M1", dgv.Rows[0].Cells["MaterialNo"].Value);
                // StepNo is shown under the header 段序 (step order).
                Assert.Equal("段序", dgv.Columns["StepNo"].HeaderText);

                Assert.Equal(new[] { "执行成功" }, Ui.Answering(() => Ui.Call(frm, "btnExport_Click")));
                string file = Exported("WeighingRecord").Single();
                string[] lines = File.ReadAllLines(file);
                File.Delete(file);
                Assert.StartsWith("工单编号,配方编号,批次,ScaleNo,段序,MaterialNo", lines[0].TrimStart('\uFEFF'));
                // The first data row runs work order, formula number, batch 1, scale 1, step 1 and
                // material, matching the header's first six columns.
                Assert.StartsWith("T-FWR-1,T-FWR-F,1,1,1,T-FWR-M1,", lines[1]);
            }
            Db.Exec("DELETE FROM WeighingRecords WHERE WorkOrderNo='T-FWR-1'");
            Db.Exec("DELETE FROM WorkOrders WHERE WorkOrderNo='T-FWR-1'");
            Db.Exec("DELETE FROM Formulas WHERE FormulaGUID='T-FWR-G'");
        }
        [Fact]
        public void MaterialAndTanksChangesTheGroupThroughItsDialogAndClearsTheMaterial()
        {
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T-MT-%'");
            // Two buckets in area 6 hold materials A and B in groups 90301 and 90302.
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketNo, PlcBucketNo, PartNo, BucketGroup) VALUES (6,'T-MT-1',1,'T-MT-A',90301), (6,'T-MT-2',2,'T-MT-B',90302)");
            using (var frm = new frm_MaterialAndTanks())
            {
                var dgv = Ui.Field<DataGridView>(frm, "dgvBucket");
                // Clears the selection first, so the handlers see exactly one selected row.
                Action<string> select = no => { dgv.ClearSelection(); Row(dgv, "BucketNo", no).Selected = true; };
                Assert.Empty(Ui.Answering(frm.Show));
                Assert.Equal("T-MT-A", Row(dgv, "BucketNo", "T-MT-1").Cells["PartNo"].Value);
                // The first action selects T-MT-1 and calls the modify-group handler on the main
                // form. The second gets dlg, puts 90303 into its txtBucketGroup and calls its OK
                // handler.
                var shown = DialogDriver.Run(() =>
                {
                    select("T-MT-1");
                    Ui.Call(frm, "tsmiModifyMGN_Click");
                }, dlg =>
                {
                    Ui.Field<TextBox>(dlg, "txtBucketGroup").Text = "90303";
                    Ui.Call(dlg, "btnOK_Click");
                });
                Assert.Empty(shown);
                // The new group shows in the grid at once, and in the table as 90303 when checked
                // after the form closes.
                Assert.Equal("90303", Row(dgv, "BucketNo", "T-MT-1").Cells["BucketGroup"].Value.ToString());

                // Clearing T-MT-2's part number leaves DBNull in the grid and NULL in the table.
                Assert.Empty(Ui.Answering(() => { select("T-MT-2"); Ui.Call(frm, "tsmiClearPN_Click"); }));
                Assert.Equal(DBNull.Value, Row(dgv, "BucketNo", "T-MT-2").Cells["PartNo"].Value);
            }
            Assert.Equal(90303, Db.Int("SELECT BucketGroup FROM Buckets WHERE BucketNo='T-MT-1'"));
            Assert.Equal(0, Db.Int("SELECT COUNT(*) FROM Buckets WHERE BucketNo='T-MT-2' AND PartNo IS NOT NULL"));
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T-MT-%'");
        }

        /// <summary>
        /// Deletes every channel of type 93, not only test rows. It adds buckets T-TC-1 and T-TC-2
        /// in area 5 and channels 1 and 2 of type 93 with BucketID 0, which the asserts read as no
        /// bucket, and returns the two bucket ids in that order.
        /// </summary>
        private static int[] SeedTanks()
        {
            Db.Exec("DELETE FROM Channels WHERE ChannelType='93'");
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T-TC-%'");
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketNo, PlcBucketNo) VALUES (5,'T-TC-1',1), (5,'T-TC-2',2)");
            int[] ids = { Db.Int("SELECT id FROM Buckets WHERE BucketNo='T-TC-1'"), Db.Int("SELECT id FROM Buckets WHERE BucketNo='T-TC-2'") };
            Db.Exec("INSERT INTO Channels (ChannelType, ChannelNo, BucketID) VALUES ('93',1,0), ('93',2,0)");
            return ids;
        }

        private static void ClearTanks()
        {
            Db.Exec("DELETE FROM Channels WHERE ChannelType='93'");
            Db.Exec("DELETE FROM Buckets WHERE BucketNo LIKE 'T-TC-%'");
        }

        [Fact]
        public void TanksConfigSavesTheBucketChosenForAChannelAndRefusesATakenOne()
        {
            int[] ids = SeedTanks();
            using (var frm = new frm_TanksConfig())
            {
                var dgv = Ui.Field<DataGridView>(frm, "dgvChannels");
                Action<int, int> choose = (channelNo, bucketId) =>
                {
                    var row = dgv.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["ChannelType"].Value == "93" && Convert.ToInt32(r.Cells["ChannelNo"].Value) == channelNo);
                    // the value the combo commits, then the grid's end-of-edit event (Mono's combo cell cannot parse its display text back)
                    row.Cells["BucketID"].Value = bucketId;
                    // The handler is private, so it is called by reflection with the column and
                    // row index of the edited cell.
                    frm.GetType().GetMethod("dgvChannels_CellEndEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(frm, new object[] { dgv, new DataGridViewCellEventArgs(row.Cells["BucketID"].ColumnIndex, row.Index) });
                    Ui.Call(frm, "tsmiSave_Click");
                };
                var shown = Ui.Answering(() =>
                {
                    frm.Show();
                    Assert.Contains(Ui.Field<DataGridView>(frm, "dgvTanks").Rows.Cast<DataGridViewRow>(), r => (string)r.Cells["BucketNo"].Value == "T-TC-2");
                    choose(1, ids[0]);
                });
                Assert.Empty(shown);
                // Giving channel 2 the bucket that channel 1 already holds is refused as a
                // duplicate bucket number (桶号重复), and channel 2 stays at 0.
                Assert.Equal(new[] { "桶号重复" }, Ui.Answering(() => choose(2, ids[0])));
            }
            Assert.Equal(ids[0], Db.Int("SELECT BucketID FROM Channels WHERE ChannelType='93' AND ChannelNo=1 AND EditTime > NOW() - INTERVAL 1 MINUTE"));
            Assert.Equal(0, Db.Int("SELECT BucketID FROM Channels WHERE ChannelType='93' AND ChannelNo=2"));
            ClearTanks();
        }

        [Fact]
        public void TanksConfigDeletesOnlyATankNoChannelUses()
        {
            int[] ids = SeedTanks();
            // Channel 1 is linked to T-TC-1 beforehand, and T-TC-2 stays unused.
            Db.Exec("UPDATE Channels SET BucketID=@id WHERE ChannelType='93' AND ChannelNo=1", new { id = ids[0] });
            using (var frm = new frm_TanksConfig())
            {
                var dgv = Ui.Field<DataGridView>(frm, "dgvTanks");
                Func<string, string[]> delete = no => Ui.Answering(() =>
                {
                    dgv.ClearSelection();
                    Row(dgv, "BucketNo", no).Selected = true;
                    Ui.Call(frm, "tsmiDelete_Click");
                }).ToArray();
                Assert.Empty(Ui.Answering(frm.Show));
                // Both deletes first show the confirm prompt. T-TC-1 is then refused because a
                // machine channel uses it, while T-TC-2 leaves the grid and the table, so one T-TC
                // bucket remains.
                Assert.Equal(new[] { "确定删除?", "该桶号已关联机台管道,无法删除" }, delete("T-TC-1"));
                Assert.Equal(new[] { "确定删除?" }, delete("T-TC-2"));
                Assert.DoesNotContain(dgv.Rows.Cast<DataGridViewRow>(), r => (string)r.Cells["BucketNo"].Value == "T-TC-2");
            }
            Assert.Equal(1, Db.Int("SELECT COUNT(*) FROM Buckets WHERE BucketNo LIKE 'T-TC-%'"));
            ClearTanks();
        }
    }
}
