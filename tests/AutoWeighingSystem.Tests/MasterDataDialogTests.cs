/*
 * Drives the master data, login, password and settings forms through their private handlers on the
 * real database, then checks the rows they wrote. Keys start with T4, and each test deletes them
 * before seeding and again at the end. Helpers come in through using static: Run answers message
 * boxes and returns their texts, so Assert.Empty(Run(...)) means no message box appeared at all.
 * The three-argument Call binds to DialogDriver.Call, while the two-argument Call and Field come
 * from Ui. Tests that set the static Mtd.UserName or Mtd.UserLevel reset them afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.DAL;
using AutoWeighingSystem.Forms;
using Xunit;
using static AutoWeighingSystem.Tests.DialogDriver;
using static AutoWeighingSystem.Tests.Ui;
using Mtd = AutoWeighingSystem.Common.Mtd;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// Master data, user and settings dialogs on the real database; keys start with T4.
    /// </summary>
    public class MasterDataDialogTests
    {
        /// <summary>
        /// Returns the raw provider value, so assertions must expect the exact boxed type: long for
        /// COUNT(*), decimal for decimal columns, and int for the integer columns checked here.
        /// </summary>
        static object Scalar(string sql, object param = null) { return DbHelper.Scalar(sql, param); }

        /// <summary>
        /// Replaces any bucket with this number by a fresh one in area 7 with PLC bucket 1, and
        /// returns its generated id.
        /// </summary>
        static int NewBucket(string bucketNo, string partNo = null, decimal qty = 0, string group = null)
        {
            Db.Exec("DELETE FROM Buckets WHERE BucketNo=@b", new { b = bucketNo });
            Db.Exec("INSERT INTO Buckets (AreaNo, BucketGroup, BucketNo, PlcBucketNo, PartNo, Qty) VALUES (7, @g, @b, 1, @p, @q)", new { g = group, b = bucketNo, p = partNo, q = qty });
            return Convert.ToInt32(Scalar("SELECT id FROM Buckets WHERE BucketNo=@b", new { b = bucketNo }));
        }

        [Fact]
        public void MaterialsAddsEditsAndDeletesAMaterial()
        {
            Db.Exec("DELETE FROM Materials WHERE MaterialNo='T4M1'");
            using (var frm = new frm_Materials())
            {
                frm.Show();
                var dgv = Field<DataGridView>(frm, "dgvMaterials");
                Call(frm, "tsmiAdd_Click");
                // Type writes through the open editing control, so ending the edit stores T4M1 as
                // the new row's key; PartName is then set on the bound DataRowView directly.
                Type(dgv, "T4M1");
                ((DataRowView)dgv.CurrentRow.DataBoundItem)["PartName"] = "Carbon black";
                Assert.Empty(Run(() => Call(frm, "tsmiSave_Click")));
                Assert.Equal("Carbon black", Scalar("SELECT PartName FROM Materials WHERE MaterialNo='T4M1'"));

                // The second edit goes straight into the form's DataTable; the save is expected to
                // update the existing row rather than add one.
                Field<DataTable>(frm, "dtMaterials").Select("MaterialNo='T4M1'")[0]["PartName"] = "N330";
                Assert.Empty(Run(() => Call(frm, "tsmiSave_Click")));
                Assert.Equal("N330", Scalar("SELECT PartName FROM Materials WHERE MaterialNo='T4M1'"));

                dgv.CurrentCell = dgv.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["MaterialNo"].Value == "T4M1").Cells["PartName"];
                // Exactly one message box is expected before the row is deleted, and Run answers
                // it Yes.
                var shown = Run(() => Call(frm, "tsmiDelete_Click"));
                Assert.Single(shown);
                Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM Materials WHERE MaterialNo='T4M1'"));
            }
        }

        [Fact]
        public void PartsSearchPicksTheMaterialForTheBucketOfMaterialAndTanks()
        {
            Db.Exec("DELETE FROM Materials WHERE MaterialNo IN ('T4P1','T4P2')");
            // Materials rows are inserted positionally; T4P1 is a second material that the search
            // for T4P2 should leave out.
            Db.Exec("INSERT INTO Materials VALUES ('T4P1','Sulfur','P'),('T4P2','Zinc oxide','P')");
            NewBucket("T4B1", group: "9041");
            int rowsFound = -1;
            using (var frm = new frm_MaterialAndTanks())
            {
                frm.Show();
                var dgv = Field<DataGridView>(frm, "dgvBucket");
                // Clearing the selection first leaves T4B1 as the only selected bucket, so the
                // picked part is written to that bucket alone.
                dgv.ClearSelection();
                dgv.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["BucketNo"].Value == "T4B1").Selected = true;
                // The search dialog is handed to the lambda once: searching T4P2 should list a
                // single material, which is then made current and confirmed.
                var shown = Run(() => Call(frm, "tsmiSelectPN_Click"), dlg =>
                {
                    Field<TextBox>(dlg, "txtKey").Text = "T4P2";
                    Call(dlg, "btnSearch_Click");
                    var parts = Field<DataGridView>(dlg, "dgvParts");
                    rowsFound = parts.Rows.Count;
                    parts.CurrentCell = parts.Rows[0].Cells["MaterialNo"];
                    Call(dlg, "btnOK_Click");
                });
                Assert.Empty(shown);
            }
            Assert.Equal(1, rowsFound);
            Assert.Equal("T4P2", Scalar("SELECT PartNo FROM Buckets WHERE BucketNo='T4B1'"));
            Db.Exec("DELETE FROM Buckets WHERE BucketNo='T4B1'");
            Db.Exec("DELETE FROM Materials WHERE MaterialNo IN ('T4P1','T4P2')");
        }

        [Fact]
        public void FormulaSavesFormulaAndLinesAndOpensItsBlowdownRouting()
        {
            // The multi-table DELETE removes the entries and routing rows of any earlier T4F1
            // formula; the formula row itself is removed by the next statement.
            Db.Exec("DELETE e, r FROM Formulas f LEFT JOIN FormulaEntries e ON e.FormulaGUID=f.FormulaGUID LEFT JOIN BlowdownRouting r ON r.FormulaGUID=f.FormulaGUID WHERE f.FormulaNo='T4F1'");
            Db.Exec("DELETE FROM Formulas WHERE FormulaNo='T4F1'");
            int routingRows = -1;
            using (var frm = new frm_Formula())
            {
                frm.Show();
                var dgv = Field<DataGridView>(frm, "dgvFormula");
                Call(frm, "tsmiAdd_Click");
                Type(dgv, "T4F1");
                ((DataRowView)dgv.CurrentRow.DataBoundItem)["FormulaName"] = "Tread";
                Assert.Empty(Run(() => Call(frm, "tsmiSave_Click")));
                // The GUID is created on save and is used as the key for all later checks and for
                // the cleanup.
                string guid = (string)Scalar("SELECT FormulaGUID FROM Formulas WHERE FormulaNo='T4F1'");
                Assert.False(string.IsNullOrEmpty(guid));

                // Making T4F1 the current formula selects the formula whose lines are added next.
                dgv.CurrentCell = dgv.Rows.Cast<DataGridViewRow>().First(r => (r.Cells["FormulaNo"].Value as string) == "T4F1").Cells["FormulaNo"];
                var lines = Field<DataGridView>(frm, "dgvEntries");
                foreach (var line in new[] { new object[] { "1", 1, 1, "T4M1", 12.5m }, new object[] { "2", 1, 1, "T4M2", 4m } })
                {
                    Call(frm, "tsmiAdd2_Click");
                    string[] cols = { "ScaleNo", "StepNo", "Sequence", "MaterialNo", "MaterialWeight" };
                    // ScaleNo is typed into the new line's current cell; the other columns are set
                    // on the bound row in the order given by cols.
                    Type(lines, line[0]);
                    for (int i = 1; i < cols.Length; i++) ((DataRowView)lines.CurrentRow.DataBoundItem)[cols[i]] = line[i];
                }
                Assert.Empty(Run(() => Call(frm, "tsmiSave2_Click")));
                Assert.Equal(12.5m, Scalar("SELECT MaterialWeight FROM FormulaEntries WHERE FormulaGUID=@g AND ScaleNo='1'", new { g = guid }));
                // The two lines, on scales 1 and 2, both with step 1, are expected to give two
                // routing rows.
                Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM BlowdownRouting WHERE FormulaGUID=@g", new { g = guid }));

                lines = Field<DataGridView>(frm, "dgvEntries");
                lines.CurrentCell = lines.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["ScaleNo"].Value == "2").Cells["ScaleNo"];
                Assert.Empty(Run(() => Call(frm, "tsmiDelete2_Click")));
                Assert.Empty(Run(() => Call(frm, "tsmiSave2_Click")));
                // After the scale 2 line is deleted and saved, one entry remains, and the blowdown
                // dialog is then expected to list a single routing row.
                Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM FormulaEntries WHERE FormulaGUID=@g", new { g = guid }));

                var shown = Run(() => Call(frm, "tsmiBlowdown_Click"), dlg => routingRows = Field<DataTable>(dlg, "dt").Rows.Count);
                Assert.Empty(shown);
                // The cleanup runs several statements in one call, all keyed by the saved GUID.
                Db.Exec("DELETE FROM FormulaEntries WHERE FormulaGUID=@g; DELETE FROM BlowdownRouting WHERE FormulaGUID=@g; DELETE FROM Formulas WHERE FormulaGUID=@g", new { g = guid });
            }
            Assert.Equal(1, routingRows);
        }

        [Fact]
        public void UserLoginSetsUserAndLevelAndRaisesAfterLogin()
        {
            Db.Exec("DELETE FROM Users WHERE UserName='T4USER'");
            // Users rows are inserted positionally as name, password and level.
            Db.Exec("INSERT INTO Users VALUES ('T4USER','pw',5)");
            int levelInEvent = -1;
            using (var frm = new frm_UserLogin())
            {
                frm.Show();
                // The handler reads Mtd.UserLevel while the event is being raised, which shows
                // that the level is already set by then.
                frm.AfterLogin += () => levelInEvent = Mtd.UserLevel;
                Field<TextBox>(frm, "txtUserName").Text = "T4USER";
                Field<TextBox>(frm, "txtPassword").Text = "pw";
                Call(frm, "btnOK_Click");
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            Assert.Equal(5, levelInEvent);
            Assert.Equal("T4USER", Mtd.UserName);
            Mtd.UserLevel = 0;
            Mtd.UserName = string.Empty;
            Db.Exec("DELETE FROM Users WHERE UserName='T4USER'");
        }

        [Fact]
        public void UserLoginRefusesAWrongPassword()
        {
            Db.Exec("DELETE FROM Users WHERE UserName='T4USER3'");
            Db.Exec("INSERT INTO Users VALUES ('T4USER3','pw',5)");
            bool raised = false;
            using (var frm = new frm_UserLogin())
            {
                frm.Show();
                frm.AfterLogin += () => raised = true;
                Field<TextBox>(frm, "txtUserName").Text = "T4USER3";
                // This differs from the stored pw only in letter case, and is expected to be
                // refused.
                Field<TextBox>(frm, "txtPassword").Text = "PW";
                var shown = Run(() => Call(frm, "btnOK_Click"));
                Assert.Equal(new[] { "用户名或密码错误" }, shown);
                // DialogResult stays None, so the dialog remains open after the refusal.
                Assert.Equal(DialogResult.None, frm.DialogResult);
            }
            Assert.False(raised);
            Assert.NotEqual("T4USER3", Mtd.UserName);
            Db.Exec("DELETE FROM Users WHERE UserName='T4USER3'");
        }

        [Fact]
        public void ChangePasswordChecksTheOldPassword()
        {
            Db.Exec("DELETE FROM Users WHERE UserName='T4USER2'");
            Db.Exec("INSERT INTO Users VALUES ('T4USER2','old',1)");
            // The form is expected to change the password of the user in Mtd.UserName, so the
            // seeded user is set here first.
            Mtd.UserName = "T4USER2";
            using (var frm = new frm_ChangePassword())
            {
                frm.Show();
                Field<TextBox>(frm, "txtOldPassword").Text = "wrong";
                Field<TextBox>(frm, "txtNewPassword").Text = "new";
                Field<TextBox>(frm, "txtNewPassword2").Text = "new";
                // A wrong old password gives one message and leaves the stored password unchanged.
                Assert.Equal(new[] { "旧密码错误" }, Run(() => Call(frm, "btnOK_Click")));
                Assert.Equal("old", Scalar("SELECT Password FROM Users WHERE UserName='T4USER2'"));

                Field<TextBox>(frm, "txtOldPassword").Text = "old";
                Assert.Equal(new[] { "执行成功" }, Run(() => Call(frm, "btnOK_Click")));
            }
            Assert.Equal("new", Scalar("SELECT Password FROM Users WHERE UserName='T4USER2'"));
            Mtd.UserName = string.Empty;
            Db.Exec("DELETE FROM Users WHERE UserName='T4USER2'");
        }

        [Fact]
        public void MaterialBarcodeRecordsABarcodeForABucket()
        {
            int bucket = NewBucket("T4BB", "T4M5");
            Db.Exec("DELETE FROM MaterialBarcode WHERE Barcode='BC-T4-1'");
            using (var frm = new frm_MaterialBarcode())
            {
                frm.Show();
                var dgv = Field<DataGridView>(frm, "dgvBarcode");
                Call(frm, "tsmiAdd_Click");
                Type(dgv, "BC-T4-1");
                ((DataRowView)dgv.CurrentRow.DataBoundItem)["BucketID"] = bucket;
                Assert.Empty(Run(() => Call(frm, "tsmiSave_Click")));
                // PartNo is never entered; after saving, the form's table is expected to show
                // T4M5, the part of the chosen bucket.
                Assert.Equal("T4M5", Field<DataTable>(frm, "dtBarcode").Select("Barcode='BC-T4-1'")[0]["PartNo"]);
            }
            Assert.Equal((long)bucket, Convert.ToInt64(Scalar("SELECT BucketID FROM MaterialBarcode WHERE Barcode='BC-T4-1'")));
            Db.Exec("DELETE FROM MaterialBarcode WHERE Barcode='BC-T4-1'");
            Db.Exec("DELETE FROM Buckets WHERE BucketNo='T4BB'");
        }

        [Fact]
        public void TankStorageAddRaisesTheStockAndKeepsARecord()
        {
            NewBucket("T4BS", "T4M6", 10m);
            Db.Exec("DELETE FROM BucketStockAdjustment WHERE BucketNo='T4BS'");
            using (var frm = new frm_TankStorageAdd())
            {
                frm.Show();
                // AddQty 5 on a stock of 10 should give Qty 15, plus one adjustment record of 5
                // with AdjustFlag 1.
                Field<DataTable>(frm, "dtStock").Select("BucketNo='T4BS'")[0]["AddQty"] = 5m;
                Assert.Empty(Run(() => Call(frm, "tsmiSave_Click")));
            }
            Assert.Equal(15m, Scalar("SELECT Qty FROM Buckets WHERE BucketNo='T4BS'"));
            Assert.Equal(1, Scalar("SELECT AdjustFlag FROM BucketStockAdjustment WHERE BucketNo='T4BS' AND MaterialNo='T4M6' AND Qty=5"));
            Db.Exec("DELETE FROM BucketStockAdjustment WHERE BucketNo='T4BS'");
            Db.Exec("DELETE FROM Buckets WHERE BucketNo='T4BS'");
        }

        [Fact]
        public void TanksConfigAddAddsATankThatTanksConfigShows()
        {
            Db.Exec("DELETE FROM Buckets WHERE BucketNo='T4BN'");
            using (var frm = new frm_TanksConfig())
            {
                frm.Show();
                var shown = Run(() => Call(frm, "tsmiAdd_Click"), dlg =>
                {
                    Field<TextBox>(dlg, "txtAreaNo").Text = "3";
                    // An empty bucket group is part of this case: the tank should still be saved
                    // and listed.
                    Field<TextBox>(dlg, "txtBucketGroup").Text = "";
                    Field<TextBox>(dlg, "txtBucketNo").Text = "T4BN";
                    Field<TextBox>(dlg, "txtPlcBucketNo").Text = "12";
                    Call(dlg, "btnOK_Click");
                });
                Assert.Empty(shown);
                var tanks = (DataTable)Field<DataGridView>(frm, "dgvTanks").DataSource;
                Assert.Single(tanks.Select("BucketNo='T4BN'"));
            }
            // Checking AreaNo 3 as well confirms that the dialog's area text went into the new
            // row.
            Assert.Equal(12, Scalar("SELECT PlcBucketNo FROM Buckets WHERE BucketNo='T4BN' AND AreaNo=3"));
            Db.Exec("DELETE FROM Buckets WHERE BucketNo='T4BN'");
        }

        [Fact]
        public void SystemConfigSavesTheDefaultWeighingParameters()
        {
            Db.Exec("DELETE FROM DefaultParameters WHERE ScaleNo='T4'");
            // Scale T4 exists only for this test, and the form is expected to list it in dtPara.
            Db.Exec("INSERT INTO DefaultParameters (ScaleNo, Speed1, Speed2, DropDiff, Tolerance) VALUES ('T4',1,2,3,4)");
            using (var frm = new frm_SystemConfig())
            {
                frm.Show();
                // Only DropDiff changes, from 3 to 0.35, and the save must show the success
                // message exactly once.
                Field<DataTable>(frm, "dtPara").Select("ScaleNo='T4'")[0]["DropDiff"] = 0.35m;
                Assert.Equal(new[] { "执行成功" }, Run(() => Call(frm, "tsmiSave_Click")));
            }
            Assert.Equal(0.35m, Scalar("SELECT DropDiff FROM DefaultParameters WHERE ScaleNo='T4'"));
            Db.Exec("DELETE FROM DefaultParameters WHERE ScaleNo='T4'");
        }

        [Fact]
        public void SystemConfig2SavesTheBlowdownDelayOfTheChosenFormula()
        {
            Db.Exec("DELETE FROM BlowdownRouting WHERE FormulaGUID='T4-GUID-2'; DELETE FROM Formulas WHERE FormulaGUID='T4-GUID-2'");
            Db.Exec("INSERT INTO Formulas VALUES ('T4-GUID-2','T4F2','Sidewall',NULL); INSERT INTO BlowdownRouting (FormulaGUID, StepNo, ScaleNo, `Interval`) VALUES ('T4-GUID-2',1,'1',0)");
            using (var frm = new frm_SystemConfig2())
            {
                frm.Show();
                // Choosing the formula loads its routing rows into dt; the one seeded row gets
                // Interval 7 before saving.
                Field<ComboBox>(frm, "cbFormula").SelectedValue = "T4-GUID-2";
                Field<DataTable>(frm, "dt").Rows[0]["Interval"] = 7;
                Assert.Equal(new[] { "执行成功" }, Run(() => Call(frm, "tsmiSave_Click")));
            }
            Assert.Equal(7, Scalar("SELECT `Interval` FROM BlowdownRouting WHERE FormulaGUID='T4-GUID-2'"));
            Db.Exec("DELETE FROM BlowdownRouting WHERE FormulaGUID='T4-GUID-2'; DELETE FROM Formulas WHERE FormulaGUID='T4-GUID-2'");
        }

        [Fact]
        public void FactoryConfigSubAddsAMenuLevelAndFactoryConfigReloads()
        {
            Db.Exec("DELETE FROM MenuLevels WHERE MenuName='T4Menu'");
            // The form is never shown. F6 on dgvMenuLevel opens the sub dialog, and after OK the
            // form's dtMenuLevels is expected to hold the new menu with level 3.
            using (var frm = new frm_FactoryConfig())
            {
                var shown = Run(() => Call(frm, "dgvMenuLevel_KeyDown", new KeyEventArgs(Keys.F6)), dlg =>
                {
                    Field<TextBox>(dlg, "txtMenuName").Text = "T4Menu";
                    Field<TextBox>(dlg, "txtMenuHeader").Text = "Test";
                    Field<TextBox>(dlg, "txtLevelID").Text = "3";
                    Call(dlg, "btnOK_Click");
                });
                Assert.Empty(shown);
                Assert.Single(Field<DataTable>(frm, "dtMenuLevels").Select("MenuName='T4Menu'"));
            }
            Assert.Equal(3, Scalar("SELECT LevelID FROM MenuLevels WHERE MenuName='T4Menu'"));
            Db.Exec("DELETE FROM MenuLevels WHERE MenuName='T4Menu'");
        }
    }
}
