/*
 * Queries weighing check records by work order number and check time, lists them in a grid, and
 * exports the grid to a CSV file. Loading the form binds the date-range combo, applies the
 * language and runs an initial query. Picking a range rewrites both pickers and queries again.
 * Export works from the rows already in the grid, with no new query.
 */
using AutoScale.BLL;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;
using Common;
using System;
using System.Configuration;
using System.Data;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 稱重檢查紀錄：按工单与检查时间查询称重检查记录，可导出 CSV
    /// </summary>
    public partial class frm_Rpt_WeighingRecheckRecord : FrmTemp2
    {
        public frm_Rpt_WeighingRecheckRecord()
        {
            InitializeComponent();
        }

        private void frm_Rpt_WeighingRecheckRecord_Load(object sender, EventArgs e)
        {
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
                // The combo's members are assigned before DataSource, so its SelectedValue is the
                // WordCode that the range handler converts into a day count.
                cbDateRange.DataSource = bll.GetWords("DateRange", 3);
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
                B_Reports bll = new B_Reports();
                // Only the designer's six columns are shown, bound by DataPropertyName, because
                // automatic column generation is turned off.
                dgvRecheck.AutoGenerateColumns = false;
                // The work order number comes first here, ahead of the two dates. The text is
                // trimmed, and the picker values keep their time of day.
                dgvRecheck.DataSource = bll.GetWeighingRecheckRecord(txtWorkOrderNo.Text.Trim(), dtpFrom.Value, dtpTo.Value);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Query failures are both shown to the user and written to the error log under the
                // BLL type.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BLL);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                string strDate = DateTime.Now.ToString("yyMMddHHmmss");
                B_Common bll = new B_Common();
                DataTable dt = bll.GetDgvToTable(dgvRecheck);
                // Nothing is written or announced when the grid has no rows.
                if (dt.Rows.Count > 0)
                {
                    CSVFileHelper csv = new CSVFileHelper();
                    // The file name is the WeighingRecheckRecord prefix plus a yyMMddHHmmss stamp,
                    // placed under the Export folder of the configured path.
                    csv.SaveCSV(dt, ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString() + "\\Export\\WeighingRecheckRecord" + strDate + ".csv");

                    // The message text comes from language row W0140, with the fixed fallback text
                    // when that row is absent.
                    DataRow[] dr = dtLang.Select("ControlName='W0140'");
                    string info = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行成功";
                    MessageBox.Show(info);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvRecheck_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // The header shows Index + 1, so numbering starts at 1.
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDateRange.SelectedValue == null)
                return;
            // 天数 N：今天及之前 N-1 天
            int selValue = int.Parse(cbDateRange.SelectedValue.ToString());
            // A day count N spans today plus the N-1 days before it. With N = 3, From is midnight
            // two days ago.
            dtpFrom.Value = DateTime.Now.AddDays(-(selValue - 1)).Date;
            // Midnight tomorrow minus one second gives 23:59:59 today as the upper bound.
            dtpTo.Value = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
            btnQuery_Click(null, null);
        }
    }
}
