/*
 * Loads each scale's default parameters from B_Config into a grid and saves them from the
 * context-menu save item. Only the speed, drop difference and tolerance columns can be edited.
 * Saving passes dtPara and the grid to SaveDefaultParameter, then reloads so the grid shows what
 * was stored.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 称重参数设置：各秤的默认一段速、落差、允差
    /// </summary>
    public partial class frm_SystemConfig : FrmTemp1
    {
        /// <summary>
        /// Replaced on every bind, so it is always the grid's current data source.
        /// </summary>
        DataTable dtPara = new DataTable();

        public frm_SystemConfig()
        {
            InitializeComponent();
        }

        private void frm_SystemConfig_Load(object sender, EventArgs e)
        {
            SetLanguage();
            BindDefaultParameter();
        }

        private void BindDefaultParameter()
        {
            try
            {
                AutoScale.BLL.AWS.B_Config bllCfg = new AutoScale.BLL.AWS.B_Config();
                dtPara = bllCfg.GetDefaultParameter();

                dgvPara.AutoGenerateColumns = false;
                dgvPara.DataSource = dtPara;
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
                // Commits the cell still in edit mode into dtPara before saving. Without this, the
                // last value typed could be left out of the save.
                this.Validate();
                AutoScale.BLL.AWS.B_Config bllCfg = new AutoScale.BLL.AWS.B_Config();
                bllCfg.SaveDefaultParameter(dtPara, dgvPara);
                // Rebinding swaps dtPara for a fresh table read back from the database.
                BindDefaultParameter();

                DataRow[] d = dtLang.Select("ControlName='W0140'");
                MessageBox.Show(d.Length > 0 ? d[0]["ControlText"].ToString() : "执行成功");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvPara_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Shows conversion errors, such as non-numeric text in a 0.00 column. Handling this
            // event replaces the grid's default error dialog.
            MessageBox.Show(e.Exception.Message);
        }
    }
}
