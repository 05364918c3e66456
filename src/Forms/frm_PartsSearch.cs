/*
 * Lets the user pick one material and hands its number to the caller through the FinishSearch
 * event. Load reads all materials once into dtParts, and searching only re-filters that table in
 * memory. Confirming, by button or double-click, checks the tank-group rule when a group was
 * given, then raises FinishSearch and sets DialogResult to OK, which closes the dialog.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 物料查询：选中的物料编号经 FinishSearch 交给调用者
    /// </summary>
    public partial class frm_PartsSearch : FrmTemp1
    {
        public delegate void ParamEventArgs(string s);
        public event ParamEventArgs FinishSearch;

        //查询模式（"5" = 为料桶选料）
        private string s_Mode = string.Empty;
        //料桶id
        private string s_id = string.Empty;
        //料桶组号
        private string s_Group = string.Empty;

        /// <summary>
        /// Each search builds a fresh DataView over this table, so filters never stack.
        /// </summary>
        DataTable dtParts = new DataTable();

        public frm_PartsSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parameterless constructor leaves s_Group empty, which skips the group check on
        /// confirm.
        /// </summary>
        public frm_PartsSearch(string sMode, string sid, string sGroup) : this()
        {
            s_Mode = sMode;
            s_id = sid;
            s_Group = sGroup;
        }

        private void frm_PartsSearch_Load(object sender, EventArgs e)
        {
            SetLanguage();
            try
            {
                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                dtParts = bll.GetMaterials();
                // Only the three designer columns show, bound by DataPropertyName.
                dgvParts.AutoGenerateColumns = false;
                dgvParts.DataSource = new DataView(dtParts);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 按物料编号或名称查询
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // Doubling single quotes keeps the key one RowFilter literal, e.g. ab'c becomes
                // ab''c; an empty key shows all rows.
                string key = txtKey.Text.Trim().Replace("'", "''");
                DataView dv = new DataView(dtParts);
                if (key.Length > 0)
                    dv.RowFilter = string.Format("MaterialNo LIKE '%{0}%' OR PartName LIKE '%{0}%'", key);
                dgvParts.DataSource = dv;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 选定物料；同一料桶组内已有其他物料时不可选
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (dgvParts.CurrentRow == null) return;
            try
            {
                string partNo = dgvParts.CurrentRow.Cells["MaterialNo"].Value.ToString();
                B_TanksConfig config = new B_TanksConfig();
                // A clash reported for this tank, group and material keeps the dialog open; the
                // message comes from dtLang when W0567 exists.
                if (!string.IsNullOrWhiteSpace(s_Group) && config.IsBucketGroupExist(s_id, s_Group, partNo))
                {
                    DataRow[] rowArray = this.dtLang.Select("ControlName='W0567'");
                    string str = (rowArray.Length > 0) ? rowArray[0]["ControlText"].ToString() : "不同料应属于不同组!";
                    MessageBox.Show(str);
                    return;
                }
                // FinishSearch fires before DialogResult closes the dialog.
                if (FinishSearch != null) FinishSearch(partNo);
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void dgvParts_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Row index -1 is the header row, so its double-click is ignored.
            if (e.RowIndex >= 0) btnOK_Click(sender, e);
        }
    }
}
