/*
 * Lists bucket rows from B_MaterialAndTanks in a read-only grid and lets the user set, clear or
 * change data for the selected row. Loading and every successful save go through
 * BindTanksMaterial, which fetches a fresh table and rebinds the grid. Double-click or the Select
 * menu item opens a part search dialog, and its FinishSearch callback saves the chosen part for
 * the row's id. The Modify item works the same way through a group modify dialog. The context menu
 * is shown from a right mouse-down so that the clicked row becomes the selection first, and each
 * action reports exceptions in a message box.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    public partial class frm_MaterialAndTanks : FrmTemp1
    {
        /// <summary>
        /// Holds the table last read by BindTanksMaterial; each rebind replaces it with a new one.
        /// </summary>
        DataTable dtBucket = new DataTable();

        public frm_MaterialAndTanks()
        {
            InitializeComponent();
        }

        private void frm_MaterialAndTanks_Load(object sender, EventArgs e)
        {
            SetLanguage();
            BindTanksMaterial();
        }

        #region 绑定备料信息

        private void BindTanksMaterial()
        {
            try
            {
                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                dtBucket = bll.GetBuckets();
                
                // With column generation off, only the designer's columns appear, each taking its
                // field from the table through DataPropertyName.
                dgvBucket.AutoGenerateColumns = false;
                dgvBucket.DataSource = dtBucket;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }


        /// <summary>
        /// Reads neither sender nor e and acts only on the selected row, which is why
        /// tsmiSelectPN_Click can call it with nulls.
        /// </summary>
        private void dgvBucket_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgvBucket.SelectedRows.Count <= 0)
            {
                return;
            }
            try
            {
                //获取当前点击行料桶组
                string sGroup = dgvBucket.SelectedRows[0].Cells["BucketGroup"].Value.ToString();
                string sid = dgvBucket.SelectedRows[0].Cells["id"].Value.ToString();
                frm_PartsSearch frm = new frm_PartsSearch("5", sid,sGroup);
                // The handler captures sid, so the chosen part is saved against the row that was
                // selected when the dialog opened.
                frm.FinishSearch += delegate(string s)
                {
                    SaveMaterial(sid, s);
                };
                frm.ShowDialog();
                // A form shown with ShowDialog is not disposed when it closes, so it is released
                // here.
                frm.Dispose();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        /// <summary>
        /// 保存调点物料选择信息
        /// </summary>
        private void SaveMaterial(string sid, string spn)
        {
            try
            {
                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                bll.UpdateTanksMaterial(sid, spn);
                BindTanksMaterial();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }
        #endregion

        #region 被称物料的选择和清空
        private void tsmiSelectPN_Click(object sender, EventArgs e)
        {
            // The menu item reuses the double-click path; with MultiSelect off, SelectedRows holds
            // at most one row.
            dgvBucket_CellMouseDoubleClick(null, null);         
        }

        private void tsmiClearPN_Click(object sender, EventArgs e)
        {
            if (dgvBucket.SelectedRows.Count <= 0)
            {
                return;
            }

            try
            {
                string sid=dgvBucket.SelectedRows[0].Cells["id"].Value.ToString();

                // An empty part number clears the row's material through the same save-and-rebind
                // path.
                SaveMaterial(sid, "");
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }
        #endregion 

        private void dgvBucket_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // Header cells have index -1, so a right-click there opens no menu.
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                {
                    // A right-click on an unselected row moves the selection to it, because every
                    // menu action reads SelectedRows[0].
                    if (!dgvBucket.Rows[e.RowIndex].Selected)
                    {
                        dgvBucket.ClearSelection();
                        dgvBucket.Rows[e.RowIndex].Selected = true;
                    }
                    if (dgvBucket.SelectedRows.Count == 1)
                    {
                        dgvBucket.CurrentCell = dgvBucket.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    }
                    // Control.MousePosition is in screen coordinates, which this Show overload
                    // expects.
                    cms1.Show(Control.MousePosition.X, Control.MousePosition.Y);
                }
            }
        }

        /// <summary>
        /// 保存料桶组号修改信息
        /// </summary>
        private void SaveBucketGroup(string sid, string spn)
        {
            try
            {
                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                bll.UpdateBucketGroup(sid, spn);
                // Rebinding pulls the updated group value back from the data layer instead of
                // editing the grid cell.
                BindTanksMaterial();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }
        private void tsmiModifyMGN_Click(object sender, EventArgs e)
        {
            if (dgvBucket.SelectedRows.Count <= 0)
            {
                return;
            }
            try
            {
                string sid = dgvBucket.SelectedRows[0].Cells["id"].Value.ToString();
                string BucketGroup = dgvBucket.SelectedRows[0].Cells["PartNo"].Value.ToString();

                frm_BucketGroupModify frm = new frm_BucketGroupModify(sid, BucketGroup);
                // As with the part search, sid is captured so the new group is saved for the row
                // that opened the dialog.
                frm.FinishModify += delegate(string s)
                {
                    SaveBucketGroup(sid, s);
                };
                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

    }
}
