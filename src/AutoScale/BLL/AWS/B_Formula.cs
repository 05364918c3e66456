/*
 * Maintains formulas, their weighing entries and their per-step blowdown delays. A formula is
 * keyed by FormulaGUID, and its entries and blowdown rows are stored under that key.
 * SaveFormulaEntries keeps the blowdown table at one row for each scale and step that the entries
 * still use. The save methods commit pending grid edits, write Added, Modified or Deleted rows,
 * then call AcceptChanges so the table matches the database.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.DAL;

namespace AutoScale.BLL.AWS
{
    public class B_Formula
    {
        /// <summary>
        /// 配方排料：id, StepNo, ScaleNo, Interval（排料延时）；formulaGuid = 配方名 + 版本
        /// </summary>
        public DataTable GetBlowdownRouting(string formulaGuid)
        {
            // Interval is back-quoted because INTERVAL is a reserved word in MySQL and MariaDB.
            return DbHelper.Query("SELECT id, StepNo, ScaleNo, `Interval` FROM BlowdownRouting WHERE FormulaGUID=@FormulaGUID ORDER BY ScaleNo, StepNo",
                new { FormulaGUID = formulaGuid });
        }

        /// <summary>
        /// 存回改过的排料延时
        /// </summary>
        public void SaveBlowdownRouting(DataTable dt, DataGridView dgv)
        {
            dgv.EndEdit();
            dgv.BindingContext[dt].EndCurrentEdit();
            DataTable changes = dt.GetChanges(DataRowState.Modified);
            if (changes == null) return;
            // Only the delay is written, keyed by id; changes to step or scale in this grid are
            // not saved.
            DbHelper.ExecuteEach("UPDATE BlowdownRouting SET `Interval`=@Interval WHERE id=@id",
                changes.Rows.Cast<DataRow>().Select(r => (object)new { id = r["id"], Interval = r["Interval"] }));
            dt.AcceptChanges();
        }

        /// <summary>
        /// 配方：FormulaGUID, FormulaNo, FormulaName, SpecCode
        /// </summary>
        public DataTable GetFormulas()
        {
            // FormulaGUID is returned so it can be passed to the entry and blowdown methods as
            // formulaGuid.
            return DbHelper.Query("SELECT FormulaGUID, FormulaNo, FormulaName, SpecCode FROM Formulas ORDER BY FormulaNo");
        }

        /// <summary>
        /// 存回新增（取得新的 FormulaGUID）与改过的配方
        /// </summary>
        public void SaveFormulas(DataTable dt, DataGridView dgv)
        {
            dgv.EndEdit();
            dgv.BindingContext[dt].EndCurrentEdit();
            // Each added row gets a new GUID, generated here and sent in the insert; any
            // FormulaGUID typed into the grid is not used.
            DataTable added = dt.GetChanges(DataRowState.Added);
            if (added != null)
                DbHelper.ExecuteEach("INSERT INTO Formulas (FormulaGUID, FormulaNo, FormulaName, SpecCode) VALUES (@FormulaGUID, @FormulaNo, @FormulaName, @SpecCode)",
                    added.Rows.Cast<DataRow>().Select(r => (object)new { FormulaGUID = Guid.NewGuid().ToString(), FormulaNo = r["FormulaNo"], FormulaName = r["FormulaName"], SpecCode = r["SpecCode"] }));
            DataTable modified = dt.GetChanges(DataRowState.Modified);
            if (modified != null)
                DbHelper.ExecuteEach("UPDATE Formulas SET FormulaNo=@FormulaNo, FormulaName=@FormulaName, SpecCode=@SpecCode WHERE FormulaGUID=@FormulaGUID",
                    modified.Rows.Cast<DataRow>().Select(r => (object)new { FormulaGUID = r["FormulaGUID"], FormulaNo = r["FormulaNo"], FormulaName = r["FormulaName"], SpecCode = r["SpecCode"] }));
            // Called last, since afterwards GetChanges would report nothing.
            dt.AcceptChanges();
        }

        /// <summary>
        /// 删除配方及其明细、排料设置
        /// </summary>
        public void DeleteFormula(string formulaGuid)
        {
            // Entries and blowdown rows are removed before the formula itself, all under the same
            // GUID in one batch.
            DbHelper.Execute("DELETE FROM FormulaEntries WHERE FormulaGUID=@FormulaGUID; DELETE FROM BlowdownRouting WHERE FormulaGUID=@FormulaGUID; DELETE FROM Formulas WHERE FormulaGUID=@FormulaGUID",
                new { FormulaGUID = formulaGuid });
        }

        /// <summary>
        /// 配方明细：id, FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance
        /// </summary>
        public DataTable GetFormulaEntries(string formulaGuid)
        {
            // Ordered by scale, then step, then Sequence within a step.
            return DbHelper.Query("SELECT id, FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance FROM FormulaEntries WHERE FormulaGUID=@FormulaGUID ORDER BY ScaleNo, StepNo, Sequence",
                new { FormulaGUID = formulaGuid });
        }

        /// <summary>
        /// 存回新增、改过与删除的明细；排料设置随之为每个（秤, 段）留一行（新行延时 0）
        /// </summary>
        public void SaveFormulaEntries(string formulaGuid, DataTable dt, DataGridView dgv)
        {
            dgv.EndEdit();
            dgv.BindingContext[dt].EndCurrentEdit();
            // Deletions go first. A deleted row's current values cannot be read, so its id comes
            // from the Original version.
            DataTable deleted = dt.GetChanges(DataRowState.Deleted);
            if (deleted != null)
                DbHelper.ExecuteEach("DELETE FROM FormulaEntries WHERE id=@id",
                    deleted.Rows.Cast<DataRow>().Select(r => (object)new { id = r["id", DataRowVersion.Original] }));
            DataTable added = dt.GetChanges(DataRowState.Added);
            // IFNULL turns empty numeric cells into 0 on insert, and the GUID comes from the
            // argument, not from the row.
            if (added != null)
                DbHelper.ExecuteEach("INSERT INTO FormulaEntries (FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance) " +
                    "VALUES (@FormulaGUID, @ScaleNo, @StepNo, IFNULL(@Sequence,0), @MaterialNo, IFNULL(@MaterialWeight,0), IFNULL(@Speed1,0), IFNULL(@DropDiff,0), IFNULL(@Tolerance,0))",
                    added.Rows.Cast<DataRow>().Select(r => (object)new { FormulaGUID = formulaGuid, ScaleNo = r["ScaleNo"], StepNo = r["StepNo"], Sequence = r["Sequence"], MaterialNo = r["MaterialNo"], MaterialWeight = r["MaterialWeight"], Speed1 = r["Speed1"], DropDiff = r["DropDiff"], Tolerance = r["Tolerance"] }));
            // Modified rows are matched by id and may move to another scale or step; the sync
            // below then follows that move.
            DataTable modified = dt.GetChanges(DataRowState.Modified);
            if (modified != null)
                DbHelper.ExecuteEach("UPDATE FormulaEntries SET ScaleNo=@ScaleNo, StepNo=@StepNo, Sequence=IFNULL(@Sequence,0), MaterialNo=@MaterialNo, MaterialWeight=IFNULL(@MaterialWeight,0), " +
                    "Speed1=IFNULL(@Speed1,0), DropDiff=IFNULL(@DropDiff,0), Tolerance=IFNULL(@Tolerance,0) WHERE id=@id",
                    modified.Rows.Cast<DataRow>().Select(r => (object)new { id = r["id"], ScaleNo = r["ScaleNo"], StepNo = r["StepNo"], Sequence = r["Sequence"], MaterialNo = r["MaterialNo"], MaterialWeight = r["MaterialWeight"], Speed1 = r["Speed1"], DropDiff = r["DropDiff"], Tolerance = r["Tolerance"] }));
            // Syncs blowdown rows with the saved entries: it inserts each missing (StepNo,
            // ScaleNo) pair with delay 0, then deletes pairs that no entry uses. Example: entries
            // on scale 1, steps 1 and 2, and blowdown rows for steps 1 and 3 → step 1 keeps its
            // delay, step 2 is added at 0, step 3 is removed.
            DbHelper.Execute(
                "INSERT INTO BlowdownRouting (FormulaGUID, StepNo, ScaleNo, `Interval`) SELECT DISTINCT e.FormulaGUID, e.StepNo, e.ScaleNo, 0 FROM FormulaEntries e " +
                "WHERE e.FormulaGUID=@FormulaGUID AND NOT EXISTS (SELECT 1 FROM BlowdownRouting r WHERE r.FormulaGUID=e.FormulaGUID AND r.StepNo=e.StepNo AND r.ScaleNo=e.ScaleNo); " +
                "DELETE r FROM BlowdownRouting r WHERE r.FormulaGUID=@FormulaGUID AND NOT EXISTS (SELECT 1 FROM FormulaEntries e WHERE e.FormulaGUID=r.FormulaGUID AND e.StepNo=r.StepNo AND e.ScaleNo=r.ScaleNo)",
                new { FormulaGUID = formulaGuid });
            // Runs only after all writes; calling it earlier would empty the GetChanges results
            // above.
            dt.AcceptChanges();
        }
    }
}
