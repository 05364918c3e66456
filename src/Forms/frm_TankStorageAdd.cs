/*
 * Lets the operator type, per bucket, a quantity to add and saves each positive entry as a
 * stock-increase adjustment. bindDgv loads current bucket stock through B_BucketStockAdjust and
 * appends an AddQty column that exists only in the form's table. Saving reads that column row by
 * row, builds one model per positive quantity with AdjustFlag 1, hands the whole list to
 * SaveBucketStockAdjustment and then reloads the grid. Errors from loading or saving are shown in
 * a message box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoScale.Model;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 料槽入料：在入料量一栏填入加入料桶的数量，存档后存量增加并留下入料记录
    /// </summary>
    public partial class frm_TankStorageAdd : FrmTemp1
    {
        /// <summary>
        /// Replaced by a fresh table on every bindDgv call, so entered AddQty values never survive
        /// a reload.
        /// </summary>
        DataTable dtStock = new DataTable();

        public frm_TankStorageAdd()
        {
            InitializeComponent();
        }

        private void frm_TankStorageAdd_Load(object sender, EventArgs e)
        {
            SetLanguage();
            bindDgv();
        }

        private void bindDgv()
        {
            try
            {
                B_BucketStockAdjust bll = new B_BucketStockAdjust();
                dtStock = bll.GetBucketStock();
                //入料量，仅在界面上填写
                dtStock.Columns.Add("AddQty", typeof(decimal));
                // Only designer-defined columns are shown, and save reads cells by the names
                // AddQty, AreaNo, BucketNo and PartNo, so those grid columns must keep these
                // names.
                dgvStock.AutoGenerateColumns = false;
                dgvStock.DataSource = dtStock;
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
                // Commits the cell still being edited so its AddQty value is visible to the loop
                // below.
                this.Validate();
                List<BucketStockAdjustmentModel> modelList = new List<BucketStockAdjustmentModel>();
                foreach (DataGridViewRow row in dgvStock.Rows)
                {
                    //未填入料量的料桶不变
                    if (row.Cells["AddQty"].Value == null || string.IsNullOrEmpty(row.Cells["AddQty"].Value.ToString()))
                        continue;
                    // For example "2.5" becomes 2.5, while "0" or "-3" are skipped next; text that
                    // is not a decimal throws to the catch, and then no row is saved because the
                    // list is only saved after the loop.
                    decimal addQty = decimal.Parse(row.Cells["AddQty"].Value.ToString());
                    if (addQty <= 0) continue;

                    BucketStockAdjustmentModel model = new BucketStockAdjustmentModel();
                    model.AreaNo = int.Parse(row.Cells["AreaNo"].Value.ToString());
                    model.BucketNo = row.Cells["BucketNo"].Value.ToString();
                    model.MaterialNo = row.Cells["PartNo"].Value.ToString();
                    // AdjustFlag 1 = 入料（增加）
                    model.Qty = addQty;
                    model.AdjustFlag = 1;
                    modelList.Add(model);
                }
                // Reached even when no row qualified, in which case an empty list is passed.
                B_BucketStockAdjust bll = new B_BucketStockAdjust();
                bll.SaveBucketStockAdjustment(modelList);
                // Reloading refreshes the stock figures and clears every entered quantity.
                this.bindDgv();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows binding errors, such as non-numeric text typed into the decimal AddQty column, as
        /// a plain message.
        /// </summary>
        private void dgvStock_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }
    }
}
