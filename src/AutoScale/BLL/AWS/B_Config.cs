/*
 * Database side of the settings screens: it loads factory PLC switches, default weighing
 * parameters and menu levels, writes grid edits back, and can wipe production data. Each save
 * method first commits the DataGridView's pending edit and sends only rows in the Modified state.
 * It then calls AcceptChanges, so the same edits are not sent again on a later save.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.DAL;

namespace AutoScale.BLL.AWS
{
    public class B_Config
    {
        /// <summary>
        /// 出厂设置的 PLC 开关：IOName, IOAddress, IOValue（0，由 PLC 读值填入）, IOGroup2（'B' = 密炼机 PLC）
        /// </summary>
        public DataTable GetConfigItems(string group)
        {
            // The PLC value is not stored, so the IOValue column is added locally after the query.
            DataTable dt = DbHelper.Query("SELECT id, IOName, IOAddress, IOGroup2 FROM ConfigItems WHERE IOGroup=@IOGroup ORDER BY id", new { IOGroup = group });
            // 勾选框写回整数 1/0，PLC 收到 "1"/"0"
            dt.Columns.Add("IOValue", typeof(int)).DefaultValue = 0;
            // DefaultValue only applies to rows added later, so the rows already loaded are set to
            // 0 here.
            foreach (DataRow dr in dt.Rows) dr["IOValue"] = 0;
            // Marks the zero fill as unchanged, so only a user's edits show up as modifications.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// 各秤默认称量参数：id, ScaleNo, Speed2（停止值）, Speed1, DropDiff, Tolerance
        /// </summary>
        public DataTable GetDefaultParameter()
        {
            return DbHelper.Query("SELECT id, ScaleNo, Speed2, Speed1, DropDiff, Tolerance FROM DefaultParameters ORDER BY ScaleNo");
        }

        /// <summary>
        /// 存回改过的一段速、落差、超差
        /// </summary>
        public void SaveDefaultParameter(DataTable dt, DataGridView dgv)
        {
            dgv.EndEdit();
            // Commits the current row's pending edit on the bound view; without it, the last
            // edited row may not yet count as Modified.
            dgv.BindingContext[dt].EndCurrentEdit();
            DataTable changes = dt.GetChanges(DataRowState.Modified);
            // GetChanges returns null, not an empty table, when nothing was modified.
            if (changes == null) return;
            // Only Speed1, DropDiff and Tolerance are written; edits to ScaleNo or Speed2 stay
            // local.
            DbHelper.ExecuteEach("UPDATE DefaultParameters SET Speed1=@Speed1, DropDiff=@DropDiff, Tolerance=@Tolerance WHERE id=@id",
                changes.Rows.Cast<DataRow>().Select(r => (object)new { id = r["id"], Speed1 = r["Speed1"], DropDiff = r["DropDiff"], Tolerance = r["Tolerance"] }));
            dt.AcceptChanges();
        }

        /// <summary>
        /// 菜单权限：id, MenuName, MenuHeader, LevelID
        /// </summary>
        public DataTable GetMenuLevels()
        {
            return DbHelper.Query("SELECT id, MenuName, MenuHeader, LevelID FROM MenuLevels ORDER BY id");
        }

        /// <summary>
        /// 存回改过的权限等级
        /// </summary>
        public void SaveMenuLevels(DataTable dt, DataGridView dgv)
        {
            dgv.EndEdit();
            dgv.BindingContext[dt].EndCurrentEdit();
            DataTable changes = dt.GetChanges(DataRowState.Modified);
            if (changes == null) return;
            // Only LevelID is written back, keyed by id.
            DbHelper.ExecuteEach("UPDATE MenuLevels SET LevelID=@LevelID WHERE id=@id",
                changes.Rows.Cast<DataRow>().Select(r => (object)new { id = r["id"], LevelID = r["LevelID"] }));
            dt.AcceptChanges();
        }

        /// <summary>
        /// 新增菜单权限项
        /// </summary>
        public void AddMenuLevel(string menuName, string menuHeader, int levelID)
        {
            DbHelper.Execute("INSERT INTO MenuLevels (MenuName, MenuHeader, LevelID) VALUES (@MenuName, @MenuHeader, @LevelID)",
                new { MenuName = menuName, MenuHeader = menuHeader, LevelID = levelID });
        }

        /// <summary>
        /// 恢复出厂：清除生产、配方、物料与料桶资料，秤道不接料桶；语言、菜单权限、默认参数、出厂开关保留
        /// </summary>
        public void ClearDatabase()
        {
            // Runs as one batch. ConfigItems, DefaultParameters and MenuLevels are untouched.
            // Channels rows stay but are set to BucketID 0, the no-bucket value, since Buckets is
            // emptied.
            DbHelper.Execute(
                "DELETE FROM WeighingRecords; DELETE FROM WeighingRecheckRecords; DELETE FROM WorkOrderCompletions; " +
                "DELETE FROM DataCollection; DELETE FROM DataCollectionRealTime; DELETE FROM MachineState; DELETE FROM RubberTemperature; " +
                "DELETE FROM ManHours; DELETE FROM ProcessDataCollection; DELETE FROM AlarmLog; DELETE FROM MesOutbox; " +
                "DELETE FROM WorkOrderFormula; DELETE FROM WorkOrders; DELETE FROM BlowdownRouting; DELETE FROM MixerProcess; DELETE FROM FormulaEntries; DELETE FROM Formulas; " +
                "DELETE FROM BucketStockAdjustment; DELETE FROM MaterialBarcode; DELETE FROM Buckets; DELETE FROM Materials; " +
                "UPDATE Channels SET BucketID=0");
        }

        /// <summary>
        /// 清除整厂共用数据库的上辅机与原料区配置关系及所有机台的料号（替身：同一 MariaDB 的表）
        /// </summary>
        public void ClearRemoteDatabase()
        {
            // Empties RemoteMachineArea and RemoteMachinePartNo in one call.
            DbHelper.Execute("DELETE FROM RemoteMachineArea; DELETE FROM RemoteMachinePartNo");
        }
    }
}
