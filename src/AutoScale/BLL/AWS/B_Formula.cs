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
            DbHelper.ExecuteEach("UPDATE BlowdownRouting SET `Interval`=@Interval WHERE id=@id",
                changes.Rows.Cast<DataRow>().Select(r => (object)new { id = r["id"], Interval = r["Interval"] }));
            dt.AcceptChanges();
        }

        /// <summary>
        /// 配方清单：FormulaGUID, FormulaNo, FormulaName
        /// </summary>
        public DataTable GetFormulas()
        {
            return DbHelper.Query("SELECT FormulaGUID, FormulaNo, FormulaName FROM Formulas ORDER BY FormulaNo");
        }
    }
}
