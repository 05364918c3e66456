/*
 * Lets the user lower bucket stock quantities. On load, the grid is bound to the current stock
 * table and the user enters new amounts in the Qty2 column. The context-menu save turns each
 * changed row into an adjustment record, saves the whole list and reloads the grid. An increase on
 * any row cancels the save with a message.
 */
using AutoScale.BLL.AWS;
using AutoScale.Model;
using AutoWeighingSystem.Forms.frmTemplates;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    public partial class frm_BucketStockAdjust : FrmTemp1
    {
        public frm_BucketStockAdjust()
        {
            InitializeComponent();
        }

        DataTable dtStock = new DataTable();

        private void frm_BucketStockAdjust_Load(object sender, EventArgs e)
        {
            bindDgv();
            this.SetLanguage();
        }

        private void bindDgv()
        {
            try
            {
                B_BucketStockAdjust bll = new B_BucketStockAdjust();
                dtStock = bll.GetBucketStock();
                // Columns come from the designer and are tied to the table by DataPropertyName, so
                // no others are generated.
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
                // Commits any value still being edited in the grid before the rows are read.
                this.Validate();
                List<BucketStockAdjustmentModel> modelList = new List<BucketStockAdjustmentModel>();
                foreach (DataGridViewRow row in dgvStock.Rows)
                {
                    // A blank new amount becomes 0, so an untouched row with stock is recorded as
                    // emptying its bucket.
                    if (row.Cells["Qty2"].Value == null || string.IsNullOrEmpty(row.Cells["Qty2"].Value.ToString()))
                        row.Cells["Qty2"].Value = 0;
                    if (row.Cells["Qty"].Value == null || string.IsNullOrEmpty(row.Cells["Qty"].Value.ToString()))
                        continue;
                    //需要调整存量
                    decimal oldQty = row.Cells["Qty"].Value == null ? 0 : decimal.Parse(row.Cells["Qty"].Value.ToString());
                    decimal newQty = decimal.Parse(row.Cells["Qty2"].Value.ToString());//调整后存量
                    // One row above its current stock stops the whole save, including rows already
                    // checked.
                    if (newQty > oldQty)
                    {
                        // Message text comes from the word bank under key W0097, with a built-in
                        // fallback.
                        var tmpLang = dtLang.Select("ControlName='W0097'");
                        string msg = tmpLang.Length > 0 ? tmpLang[0]["ControlText"].ToString() : "修改后的存量不可大于当前存量";
                        MessageBox.Show(msg);
                        return;
                    }
                    if (oldQty != newQty)
                    {
                        BucketStockAdjustmentModel model = new BucketStockAdjustmentModel();
                        model.AreaNo = int.Parse(row.Cells["AreaNo"].Value.ToString());
                        model.BucketNo = row.Cells["BucketNo"].Value.ToString();
                        model.MaterialNo = row.Cells["PartNo"].Value.ToString();
                        // The decrease is stored as a positive amount with AdjustFlag -1; for
                        // example, 50 lowered to 30 records 20.
                        model.Qty = oldQty - newQty;
                        model.AdjustFlag = -1;
                        modelList.Add(model);
                    }
                }
                B_BucketStockAdjust bll = new B_BucketStockAdjust();
                // Called even when no row changed, and the grid is then reloaded from the store.
                bll.SaveBucketStockAdjustment(modelList);
                this.bindDgv();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
