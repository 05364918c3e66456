/*
 * Edits the discharge delay of each step and scale in the blowdown routing of a chosen formula.
 * Load applies the language texts, fills the formula combo from B_Formula, then binds the grid.
 * Changing the formula rebinds the grid. dt holds the selected formula's routing and is passed
 * with the grid to SaveBlowdownRouting, after which the grid is reloaded.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 冲洗参数设置：选定配方各段、各秤的排料延时
    /// </summary>
    public partial class frm_SystemConfig2 : FrmTemp1
    {
        DataTable dt = new DataTable();

        public frm_SystemConfig2()
        {
            InitializeComponent();
        }

        private void frm_SystemConfig2_Load(object sender, EventArgs e)
        {
            SetLanguage();
            try
            {
                B_Formula bf = new B_Formula();
                cbFormula.DisplayMember = "FormulaNo";
                cbFormula.ValueMember = "FormulaGUID";
                cbFormula.DataSource = bf.GetFormulas();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Runs even if filling the formula list failed, so the grid is still bound once.
            bindDgv();
        }

        private void cbFormula_SelectedIndexChanged(object sender, EventArgs e)
        {
            bindDgv();
        }

        private void bindDgv()
        {
            try
            {
                B_Formula bf = new B_Formula();
                this.dgvCraft.AutoGenerateColumns = false;
                // Convert.ToString is used so a null SelectedValue does not throw.
                dt = bf.GetBlowdownRouting(Convert.ToString(cbFormula.SelectedValue));
                this.dgvCraft.DataSource = dt;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                B_Formula bf = new B_Formula();
                // Commits the delay cell still in edit mode into dt before it is saved.
                this.Validate();
                bf.SaveBlowdownRouting(dt, dgvCraft);
                // Reloads the same formula's routing so the grid shows the stored values.
                bindDgv();

                DataRow[] d = dtLang.Select("ControlName='W0140'");
                MessageBox.Show(d.Length > 0 ? d[0]["ControlText"].ToString() : "执行成功");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvCraft_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Shows conversion errors, such as non-numeric delay text, in place of the grid's
            // default dialog.
            MessageBox.Show(e.Exception.Message);
        }
    }
}
