/*
 * Raw-material barcodes per bucket are kept in one grid bound to a DataTable from
 * B_MaterialAndTanks, and the bucket column is a dropdown over the tanks from B_TanksConfig. Added
 * and edited rows stay in memory until save, while delete goes to B_MaterialAndTanks at once. Both
 * end in a full reload.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 原料条码集中管理：投入各料桶的原料条码（料桶内物料即条码所属物料）
    /// </summary>
    public partial class frm_MaterialBarcode : FrmTemp1
    {
        /// <summary>
        /// Rows bound to the grid; each reload replaces the table.
        /// </summary>
        DataTable dtBarcode = new DataTable();

        public frm_MaterialBarcode()
        {
            InitializeComponent();
        }

        private void frm_MaterialBarcode_Load(object sender, EventArgs e)
        {
            SetLanguage();
            bindDgv();
        }

        private void bindDgv()
        {
            try
            {
                B_TanksConfig TanksConfig = new B_TanksConfig();
                // The members are set before DataSource, so the list binds showing BucketNo and
                // storing id. Every BucketID in the rows must match an id in this list, or the
                // grid raises DataError.
                this.BucketID.DisplayMember = "BucketNo";
                this.BucketID.ValueMember = "id";
                this.BucketID.DataSource = TanksConfig.GetTanksForChannels();

                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                dtBarcode = bll.GetMaterialBarcodes();
                dgvBarcode.AutoGenerateColumns = false;
                dgvBarcode.DataSource = dtBarcode;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 新增一行，光标停在条码栏（可直接扫码），选好桶号后存档
        /// </summary>
        private void tsmiAdd_Click(object sender, EventArgs e)
        {
            DataRow dr = dtBarcode.NewRow();
            // 0 = 桶号下拉的空白项
            dr["BucketID"] = 0;
            dtBarcode.Rows.Add(dr);
            dgvBarcode.CurrentCell = dgvBarcode.Rows[dgvBarcode.Rows.Count - 1].Cells["Barcode"];
        }

        /// <summary>
        /// 存档：新增与改过的行，新条码的投料时间取存档时间
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate commits the cell still being edited, such as a just-scanned barcode,
                // before saving.
                this.Validate();
                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                bll.SaveMaterialBarcodes(dtBarcode, dgvBarcode);
                // The reload refreshes both the bucket list and the rows.
                bindDgv();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvBarcode.CurrentRow == null) return;
                // The row is identified by its hidden id column, which is read before the
                // confirmation.
                string id = dgvBarcode.CurrentRow.Cells["id"].Value.ToString();

                DataRow[] dr = dtLang.Select("ControlName='W0237'");
                string Msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "确定删除?";
                if (MessageBox.Show(Msg, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                bll.DeleteMaterialBarcode(id);
                // The reload also drops any other unsaved rows along with the deleted one.
                bindDgv();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows the message of a cell value error, such as a BucketID that is missing from the
        /// dropdown list.
        /// </summary>
        private void dgvBarcode_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }
    }
}
