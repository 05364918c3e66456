/*
 * Shows the bucket rows and channel rows from B_TanksConfig in two grids. On load, buckets are
 * bound first, then channels, then the language is set. Buckets are added or deleted from a
 * right-click menu, and each change rebinds the bucket grid. Channel rows can only change their
 * BucketID, a combo column whose item list is bound together with the bucket grid. Saving checks
 * for duplicate assignments, then passes the shared dtChannel table and the grid to SaveChannels.
 * Every user message is looked up in dtLang by ControlName, with a built-in default if no row
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using AutoWeighingSystem.Forms.frmTemplates;
using System.Data.SqlClient;
using AutoScale.BLL.AWS;
using AutoScale.Model;

namespace AutoWeighingSystem.Forms
{
    public partial class frm_TanksConfig : FrmTemp1
    {
        public frm_TanksConfig()
        {
            InitializeComponent();
        }

        #region 数据库字段定义
        /// <summary>
        /// The table bound to dgvChannels. Each BindChannels call replaces it, and saving hands it
        /// to SaveChannels.
        /// </summary>
        DataTable dtChannel = new DataTable();//Channels管道频道数据库
        #endregion

        #region 页面事件处理

        private void frm_TanksConfig_Load(object sender, EventArgs e)
        {
            // BindDGV runs before BindChannels, so the BucketID combo column already has its item
            // list when the channel rows bind their BucketID values to it.
            BindDGV();
            BindChannels();
            SetLanguage();
        }

        #endregion

        #region 自定义方法

        /// <summary>
        /// 读取数据库显示到界面上
        /// </summary>
        private void BindDGV()
        {

            try
            {
                B_TanksConfig TanksConfig = new B_TanksConfig();
                dgvTanks.AutoGenerateColumns = false;
                DataTable dt = TanksConfig.GetTanks();
                dgvTanks.DataSource = dt;

                // The combo shows each bucket's BucketNo but stores its id. A null BucketID is
                // displayed as "0" because of the column's NullValue style.
                this.BucketID.DisplayMember = "BucketNo";
                this.BucketID.ValueMember = "id";
                this.BucketID.DataSource = TanksConfig.GetTanksForChannels();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 读取数据库显示到界面上
        /// </summary>
        private void BindChannels()
        {

            try
            {
                B_TanksConfig TanksConfig = new B_TanksConfig();
                dgvChannels.AutoGenerateColumns = false;
                dtChannel = TanksConfig.GetChannels();
                dgvChannels.DataSource = dtChannel;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// A right-click on a data cell selects that row unless it is already selected, then makes
        /// the clicked cell current, so Delete acts on the clicked row. Header clicks have index -1
        /// and are ignored.
        /// </summary>
        private void dgvTanks_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if ((e.RowIndex >= 0) && (e.ColumnIndex >= 0))
                {
                    if (!dgvTanks.Rows[e.RowIndex].Selected)
                    {
                        dgvTanks.ClearSelection();
                        dgvTanks.Rows[e.RowIndex].Selected = true;
                    }
                    if (dgvTanks.SelectedRows.Count == 1)
                    {
                        dgvTanks.CurrentCell = dgvTanks.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    }
                    cms1.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
        }

        private void tsmiAdd_Click(object sender, EventArgs e)
        {
            try
            {
                frm_TanksConfigAdd add = new frm_TanksConfigAdd();
                // Rebinding after an add refreshes the bucket grid and the channel combo's item
                // list together.
                add.AfterAdd += (()=> { BindDGV(); });

                add.ShowDialog();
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
                if (dgvTanks.SelectedRows.Count <= 0) return;

                // The grid has MultiSelect off, so this reads the hidden id of the only selected
                // row.
                string id = dgvTanks.SelectedRows[0].Cells["id"].Value.ToString();

                DataRow[] dr = dtLang.Select("ControlName='W0237'");
                string Msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "确定删除?";

                if (MessageBox.Show(Msg, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                B_TanksConfig bt = new B_TanksConfig();

                // Deletion stops here when BucketNoCanBeDelete returns false, before
                // DeleteBucketNo is ever called.
                if (!bt.BucketNoCanBeDelete(id))
                {
                    DataRow[] dr1 = dtLang.Select("ControlName='W0236'");
                    string Msg1 = dr1.Length > 0 ? dr1[0]["ControlText"].ToString() : "该桶号已关联机台管道,无法删除";
                    MessageBox.Show(Msg1);
                    return;
                }
                bt.DeleteBucketNo(id);

                BindDGV();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Error);
                MessageBox.Show(ex.Message);

            }
        }


        private void dgvChannels_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate commits a cell still being edited, so its value is included in the
                // duplicate check and the save.
                this.Validate();

                List<string> list = new List<string>();
                foreach (DataGridViewRow dgvr in dgvChannels.Rows)
                {
                    // Each row builds a key "ChannelType-BucketID". For example, two rows of type
                    // A that both point to bucket 5 both give "A-5", and the second one stops the
                    // save before anything is written.
                    if (!string.IsNullOrEmpty(list.Find(o => { return o == string.Format("{0}-{1}", dgvr.Cells["ChannelType"].Value.ToString(), dgvr.Cells["BucketID"].Value.ToString()); })))
                    {
                        DataRow[] dr = dtLang.Select("ControlName='W0238'");
                        string Msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "桶号重复";
                        MessageBox.Show(Msg);
                        return;
                    }

                    // Keys with BucketID "0" are never stored, so any number of unassigned
                    // channels of the same type pass the check.
                    if (dgvr.Cells["BucketID"].Value.ToString() != "0")
                        list.Add(string.Format("{0}-{1}",dgvr.Cells["ChannelType"].Value.ToString(), dgvr.Cells["BucketID"].Value.ToString()));
                }

                B_TanksConfig bt = new B_TanksConfig();
                // Rebinding afterwards replaces dtChannel with freshly read rows.
                bt.SaveChannels(dtChannel, dgvChannels);

                BindChannels();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvChannels_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // BucketID is the only editable column, so this timestamp marks a bucket
                // reassignment. It is shown before saving.
                dgvChannels.Rows[e.RowIndex].Cells["EditTime2"].Value = DateTime.Now;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvTanks_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
    }
}
