/*
 * Maintains production work orders in a WinForms grid. A date-range query loads them from
 * B_WorkOrder into dtWorkOrder, which the grid shows and edits. Issuing checks the input and the
 * order number's uniqueness, inserts the order, then re-queries. Saving takes the modified rows of
 * dtWorkOrder, checks all of them, writes each new planned batch count, re-queries and raises
 * ChangeTargetBatch once per row. StartPacking is raised for the current row, and both events
 * carry a WorkOrderModel built by GetModel. Every re-query replaces dtWorkOrder, so grid edits not
 * yet saved are dropped.
 */
using AutoScale.BLL;
using AutoScale.BLL.AWS;
using AutoScale.Model;
using AutoWeighingSystem.Forms.frmTemplates;
using Common;
using System;
using System.Data;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 生產工單：列出工单，按配方与生产线下达新工单（计划车数，状态 1 等待），修改计划车数，查看工单配方，开始包装
    /// </summary>
    public partial class frm_WorkOrder : FrmTemp1
    {
        public delegate void ParamEventArgs(WorkOrderModel w);
        /// <summary>
        /// 计划车数修改存档后，每张改动的工单一次
        /// </summary>
        public event ParamEventArgs ChangeTargetBatch;
        /// <summary>
        /// 选定工单开始包装
        /// </summary>
        public event ParamEventArgs StartPacking;

        /// <summary>
        /// Grid data source, replaced by each query; it is the only place tsmiSave_Click looks for
        /// edited rows.
        /// </summary>
        DataTable dtWorkOrder = new DataTable();

        public frm_WorkOrder()
        {
            InitializeComponent();
        }

        private void frm_WorkOrder_Load(object sender, EventArgs e)
        {
            this.bindFormula();
            this.bindCB();
            SetLanguage();
            btnQuery_Click(null, null);
        }

        private void bindCB()
        {
            try
            {
                B_WordBank bll = new B_WordBank();
                cbDateRange.DisplayMember = "WordName";
                cbDateRange.ValueMember = "WordCode";
                // WordCode values are later parsed with int.Parse in
                // cbDateRange_SelectedIndexChanged, so they must be whole numbers of days.
                cbDateRange.DataSource = bll.GetWords("DateRange", 3);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void bindFormula()
        {
            try
            {
                B_Formula bll = new B_Formula();
                cbFormula.DisplayMember = "FormulaNo";
                cbFormula.ValueMember = "FormulaGUID";
                cbFormula.DataSource = bll.GetFormulas();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                B_WorkOrder bll = new B_WorkOrder();
                dtWorkOrder = bll.GetWorkOrders(dtpFrom.Value, dtpTo.Value);
                // Only the designer's columns show, and cells are looked up by the names
                // WorkOrderNo and OrderState, so those columns must exist.
                dgvWorkOrder.AutoGenerateColumns = false;
                dgvWorkOrder.DataSource = dtWorkOrder;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BLL);
            }
        }

        /// <summary>
        /// 下达工单：工单编号不可重复，配方、生产线、计划车数必填
        /// </summary>
        private void btnIssue_Click(object sender, EventArgs e)
        {
            try
            {
                string wo = txtWorkOrderNo.Text.Trim();
                string lineNo = txtLineNo.Text.Trim();
                // An nudBatch value below 1, for example 0, fails here, so every order issued from
                // this form plans at least one batch.
                if (wo == string.Empty || lineNo == string.Empty || cbFormula.SelectedValue == null || nudBatch.Value < 1)
                {
                    MessageBox.Show(this.GetLangText("W0601", "请输入工单编号、配方、生产线与计划车数"));
                    return;
                }
                B_WorkOrder bll = new B_WorkOrder();
                // The existence check and the insert are separate calls, so the check covers only
                // orders already stored when it runs.
                if (bll.IsWorkOrderExist(wo))
                {
                    MessageBox.Show(this.GetLangText("W0602", "工单编号已存在"));
                    return;
                }
                // The cast truncates the decimal from nudBatch, so 3.7 would become 3.
                bll.AddWorkOrder(wo, cbFormula.SelectedValue.ToString(), lineNo, (int)nudBatch.Value);
                txtWorkOrderNo.Text = string.Empty;
                // Re-querying shows the new row but also discards any grid edits not yet saved.
                btnQuery_Click(null, null);
                MessageBox.Show(this.GetLangText("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 存档计划车数：已完成的工单不改，计划车数不可小于已完成车数
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // These three calls push a cell that is still being edited into its DataRow.
                // Without them that row would not yet count as Modified, and GetChanges would miss
                // it.
                this.Validate();
                dgvWorkOrder.EndEdit();
                dgvWorkOrder.BindingContext[dtWorkOrder].EndCurrentEdit();
                DataTable dtChanged = dtWorkOrder.GetChanges(DataRowState.Modified);
                // GetChanges returns null when no row was modified, so nothing is saved and no
                // message is shown.
                if (dtChanged == null) return;
                foreach (DataRow row in dtChanged.Rows)
                {
                    // Every changed row is checked before any is written, so one bad row stops the
                    // whole save. For example, Batch 5 with CurrentBatch 7 is rejected, and so is
                    // any row whose OrderState is 3. An empty cell makes int.Parse throw, which
                    // ends in the catch below.
                    if (int.Parse(row["OrderState"].ToString()) == 3
                        || int.Parse(row["Batch"].ToString()) < int.Parse(row["CurrentBatch"].ToString())
                        || int.Parse(row["Batch"].ToString()) < 1)
                    {
                        MessageBox.Show(this.GetLangText("W0603", "已完成的工单不可修改，计划车数不可小于已完成车数") + ": " + row["WorkOrderNo"]);
                        return;
                    }
                }
                B_WorkOrder bll = new B_WorkOrder();
                // Rows are written one call at a time, so an exception partway leaves the earlier
                // rows stored and skips the refresh and the events.
                foreach (DataRow row in dtChanged.Rows)
                {
                    bll.UpdateWorkOrderBatch(row["WorkOrderNo"].ToString(), int.Parse(row["Batch"].ToString()));
                }
                // GetChanges made dtChanged as a separate copy, so its rows still hold the saved
                // values after this re-query replaces dtWorkOrder.
                btnQuery_Click(null, null);
                foreach (DataRow row in dtChanged.Rows)
                {
                    if (this.ChangeTargetBatch != null) this.ChangeTargetBatch(this.GetModel(row));
                }
                MessageBox.Show(this.GetLangText("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void tsmiFormula_Click(object sender, EventArgs e)
        {
            if (dgvWorkOrder.CurrentRow == null) return;
            frm_WorkOrderFormula frm = new frm_WorkOrderFormula(dgvWorkOrder.CurrentRow.Cells["WorkOrderNo"].Value.ToString());
            frm.ShowDialog();
        }

        private void tsmiStartPacking_Click(object sender, EventArgs e)
        {
            if (dgvWorkOrder.CurrentRow == null) return;
            // The grid is bound to a DataTable, so each row's bound item is a DataRowView over a
            // row of dtWorkOrder.
            DataRowView drv = (DataRowView)dgvWorkOrder.CurrentRow.DataBoundItem;
            if (this.StartPacking != null) this.StartPacking(this.GetModel(drv.Row));
        }

        /// <summary>
        /// Fills only the order number, the state and the finished batch count (taken from the
        /// CurrentBatch column); int.Parse throws on an empty cell.
        /// </summary>
        private WorkOrderModel GetModel(DataRow row)
        {
            WorkOrderModel w = new WorkOrderModel();
            w.WorkOrderNo = row["WorkOrderNo"].ToString();
            w.OrderState = int.Parse(row["OrderState"].ToString());
            w.FinishBatchNum = int.Parse(row["CurrentBatch"].ToString());
            return w;
        }

        private string GetLangText(string code, string text)
        {
            // The code is placed directly inside the filter string, and every caller here passes a
            // fixed code. When no row matches, the given default text is returned.
            DataRow[] dr = dtLang.Select("ControlName='" + code + "'");
            return dr.Length > 0 ? dr[0]["ControlText"].ToString() : text;
        }

        private void dgvWorkOrder_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // 状态 1 等待、2 生产中、3 完成
            if (dgvWorkOrder.Columns[e.ColumnIndex].Name != "OrderState" || e.Value == null || e.Value == DBNull.Value) return;
            switch (e.Value.ToString())
            {
                case "1": e.Value = this.GetLangText("W0604", "等待"); e.FormattingApplied = true; break;
                case "2": e.Value = this.GetLangText("W0605", "生产中"); e.FormattingApplied = true; break;
                case "3": e.Value = this.GetLangText("W0606", "完成"); e.FormattingApplied = true; break;
            }
        }

        private void dgvWorkOrder_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Row headers show 1-based positions (index 0 shows 1) and are set again whenever a
            // row's state changes.
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDateRange.SelectedValue == null)
                return;
            int selValue = int.Parse(cbDateRange.SelectedValue.ToString());
            // For example, a value of 7 gives a range from today minus 6 days at 00:00:00 to today
            // at 23:59:59, which is seven whole days; a value of 1 gives today only.
            dtpFrom.Value = DateTime.Now.AddDays(-(selValue - 1)).Date;
            dtpTo.Value = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
            btnQuery_Click(null, null);
        }
    }
}
