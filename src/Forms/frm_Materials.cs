/*
 * Material number, name and type are kept in one grid bound to a DataTable from
 * B_MaterialAndTanks. New and edited rows stay in memory until save passes the table and the grid
 * to SaveMaterials. Delete sends the selected MaterialNo to DeleteMaterial at once. Each of these
 * ends with a reload.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 物料资料：物料编号、名称、类型的新增、修改与删除
    /// </summary>
    public partial class frm_Materials : FrmTemp1
    {
        /// <summary>
        /// 表格绑定的物料表，存档时取其中新增与修改的行
        /// </summary>
        DataTable dtMaterials = new DataTable();

        public frm_Materials()
        {
            InitializeComponent();
        }

        private void frm_Materials_Load(object sender, EventArgs e)
        {
            SetLanguage();
            bindDgv();
        }

        /// <summary>
        /// 读取物料资料
        /// </summary>
        private void bindDgv()
        {
            try
            {
                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                // The table is replaced, not refilled, so unsaved rows vanish on each reload.
                dtMaterials = bll.GetMaterials();
                dgvMaterials.AutoGenerateColumns = false;
                dgvMaterials.DataSource = dtMaterials;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 新增一行，填好后存档
        /// </summary>
        private void tsmiAdd_Click(object sender, EventArgs e)
        {
            dtMaterials.Rows.Add(dtMaterials.NewRow());
            // Puts the cursor on the MaterialNo cell of the new row, which is the last row of the
            // grid.
            dgvMaterials.CurrentCell = dgvMaterials.Rows[dgvMaterials.Rows.Count - 1].Cells["MaterialNo"];
        }

        /// <summary>
        /// 存档：新增与改过的行
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate pushes the cell still being edited into dtMaterials before
                // SaveMaterials reads it.
                this.Validate();
                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                bll.SaveMaterials(dtMaterials, dgvMaterials);
                bindDgv();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 删除选中的物料
        /// </summary>
        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvMaterials.CurrentRow == null) return;
                // The material is identified by the MaterialNo shown in the selected row.
                string materialNo = dgvMaterials.CurrentRow.Cells["MaterialNo"].Value.ToString();

                // The W0237 prompt text comes from the language table, with built-in text when the
                // key is absent.
                DataRow[] dr = dtLang.Select("ControlName='W0237'");
                string Msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "确定删除?";
                if (MessageBox.Show(Msg, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                bll.DeleteMaterial(materialNo);
                // The reload after a delete drops unsaved additions and edits as well.
                bindDgv();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows the message of a value the grid could not commit, instead of the default error
        /// dialog.
        /// </summary>
        private void dgvMaterials_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }
    }
}
