/*
 * Formulas and their entry lines are edited in two linked grids, each backed by a DataTable that
 * is loaded, saved and deleted through B_Formula. strGuid holds the GUID whose entries are shown,
 * and selecting another formula row reloads the lower grid. Entry actions, deletion and the
 * blowdown dialog all read strGuid and do nothing while it is empty, so a new formula must be
 * saved before it can take entries. Each save or delete ends with a reload, which also resets
 * strGuid.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 配方资料：上表为配方，下表为选中配方的明细（磅秤、段序、顺序、物料、重量、速度、落差、公差）
    /// </summary>
    public partial class frm_Formula : FrmTemp1
    {
        /// <summary>
        /// Formula rows bound to the upper grid; each reload replaces the table, so unsaved rows
        /// are dropped.
        /// </summary>
        DataTable dtFormula = new DataTable();
        /// <summary>
        /// Entry rows bound to the lower grid; bindEntries replaces the table each time it runs,
        /// which discards entry edits that were not saved.
        /// </summary>
        DataTable dtEntries = new DataTable();

        /// <summary>
        /// 下表所属配方的 FormulaGUID（空 = 尚未存档的新配方）
        /// </summary>
        string strGuid = string.Empty;

        public frm_Formula()
        {
            InitializeComponent();
        }

        private void frm_Formula_Load(object sender, EventArgs e)
        {
            SetLanguage();
            bindFormula();
        }

        #region 配方

        /// <summary>
        /// After binding, the entries are loaded for whichever row the grid has made current.
        /// </summary>
        private void bindFormula()
        {
            try
            {
                B_Formula bll = new B_Formula();
                dtFormula = bll.GetFormulas();
                dgvFormula.AutoGenerateColumns = false;
                dgvFormula.DataSource = dtFormula;
                bindEntries();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Entries reload only when the current row belongs to another formula, so moving between
        /// cells of one row keeps unsaved entry edits. A new, unsaved row reads as empty, because
        /// Convert.ToString turns DBNull into an empty string.
        /// </summary>
        private void dgvFormula_CurrentCellChanged(object sender, EventArgs e)
        {
            string guid = dgvFormula.CurrentRow == null ? string.Empty
                : Convert.ToString(dgvFormula.CurrentRow.Cells["FormulaGUID"].Value);
            if (guid == strGuid) return;
            bindEntries();
        }

        /// <summary>
        /// 新增配方行，填好后存档
        /// </summary>
        private void tsmiAdd_Click(object sender, EventArgs e)
        {
            dtFormula.Rows.Add(dtFormula.NewRow());
            // Moving to the new row fires CurrentCellChanged. The row has no GUID yet, so strGuid
            // is left empty and the entry actions are blocked.
            dgvFormula.CurrentCell = dgvFormula.Rows[dgvFormula.Rows.Count - 1].Cells["FormulaNo"];
        }

        /// <summary>
        /// 存档配方（新行取得新的 FormulaGUID）
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate commits the cell being edited into dtFormula, so the last typed value
                // reaches SaveFormulas.
                this.Validate();
                B_Formula bll = new B_Formula();
                bll.SaveFormulas(dtFormula, dgvFormula);
                bindFormula();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 删除选中配方及其明细、排料设置
        /// </summary>
        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // A new, unsaved row has no GUID, so no confirmation is shown and nothing is
                // deleted.
                if (string.IsNullOrEmpty(strGuid)) return;

                DataRow[] dr = dtLang.Select("ControlName='W0237'");
                string Msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "确定删除?";
                if (MessageBox.Show(Msg, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                B_Formula bll = new B_Formula();
                bll.DeleteFormula(strGuid);
                bindFormula();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 选中配方的排料设置
        /// </summary>
        private void tsmiBlowdown_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(strGuid)) return;
                frm_FormulaBlowdown frm = new frm_FormulaBlowdown(strGuid);
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 配方明细

        private void bindEntries()
        {
            try
            {
                // strGuid is set before loading, so the other handlers act on the formula whose
                // entries are requested.
                strGuid = dgvFormula.CurrentRow == null ? string.Empty
                    : Convert.ToString(dgvFormula.CurrentRow.Cells["FormulaGUID"].Value);
                B_Formula bll = new B_Formula();
                dtEntries = bll.GetFormulaEntries(strGuid);
                dgvEntries.AutoGenerateColumns = false;
                dgvEntries.DataSource = dtEntries;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 为已存档的配方新增明细行
        /// </summary>
        private void tsmiAdd2_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(strGuid)) return;
            DataRow dr = dtEntries.NewRow();
            // Each new entry carries the GUID of the formula selected above.
            dr["FormulaGUID"] = strGuid;
            dtEntries.Rows.Add(dr);
            dgvEntries.CurrentCell = dgvEntries.Rows[dgvEntries.Rows.Count - 1].Cells["ScaleNo"];
        }

        /// <summary>
        /// 删除选中的明细行（存档后生效）
        /// </summary>
        private void tsmiDelete2_Click(object sender, EventArgs e)
        {
            if (dgvEntries.CurrentRow == null) return;
            // EndEdit commits any pending cell edit before the row is deleted. Delete then removes
            // a row that was never saved outright, while a loaded row stays in dtEntries marked
            // Deleted until tsmiSave2 hands the table to SaveFormulaEntries.
            dgvEntries.EndEdit();
            ((DataRowView)dgvEntries.CurrentRow.DataBoundItem).Row.Delete();
        }

        /// <summary>
        /// 存档明细：新增、修改与删除的行
        /// </summary>
        private void tsmiSave2_Click(object sender, EventArgs e)
        {
            try
            {
                // Entries can be saved only under a saved formula. The reload that follows shows
                // the stored values and no longer holds the Deleted rows.
                if (string.IsNullOrEmpty(strGuid)) return;
                this.Validate();
                B_Formula bll = new B_Formula();
                bll.SaveFormulaEntries(strGuid, dtEntries, dgvEntries);
                bindEntries();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Shows the message of a value the grid could not commit; ThrowException stays false, so
        /// the exception is not rethrown.
        /// </summary>
        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }
    }
}
