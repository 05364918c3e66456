/*
 * Shows alarm log records in a grid, filtered by alarm group and a time window, and exports the
 * shown rows to CSV. On load it binds the alarm-group and date-range combo boxes, applies language
 * text, then runs a first query. Picking a date range resets both pickers and queries again. Each
 * query reads the pickers and the selected group and binds the result to the grid. Export copies
 * the grid into a DataTable and writes a time-stamped file under a configured folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AutoScale.BLL;
using AutoScale.BLL.AWS;
using Common;
using System.Configuration;

namespace AutoWeighingSystem.Forms
{
    public class frm_Rpt_ErrorLog : AutoWeighingSystem.Forms.frmTemplates.FrmTemp1
    {
        private DataGridView dgvAlarmLog;
        private DataGridViewTextBoxColumn AlarmGroup;
        private DataGridViewTextBoxColumn AlarmTime;
        private DataGridViewTextBoxColumn AlarmCode;
        private DataGridViewTextBoxColumn AlarmMsg;
        private DataGridViewTextBoxColumn Notes;
        private Panel panel1;
        private Button btnExport;
        private ComboBox cbDateRange;
        private DateTimePicker dtpTo;
        private DateTimePicker dtpFrom;
        private Button btnQuery;
        private ComboBox cbErrorGroup;
        private Label label3;
        private Label label2;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        public frm_Rpt_ErrorLog()
        {
            InitializeComponent();
        }

        private void frm_Rpt_ErrorLog_Load(object sender, EventArgs e)
        {
            // Alarm groups are bound before the date ranges so that a query triggered by a
            // date-range selection already has a group to filter by.
            this.bindAlarmGroup();
            this.bindCB();
            SetLanguage();
            // Runs one query directly so the grid is filled even if binding the date ranges
            // triggered no query.
            btnQuery_Click(null, null);
        }

        private void bindCB()
        {
            try
            {
                B_WordBank bll = new B_WordBank();
                cbDateRange.DisplayMember = "WordName";
                cbDateRange.ValueMember = "WordCode";
                cbDateRange.DataSource = bll.GetWords("DateRange", 3);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void bindAlarmGroup()
        {
            try
            {
                B_Reports bll = new B_Reports();

                cbErrorGroup.DisplayMember = "GroupDescription";
                cbErrorGroup.ValueMember = "AlarmGroup";
                cbErrorGroup.DataSource = bll.GetAlarmGroup();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BLL);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            DateTime dtFrom = dtpFrom.Value;
            DateTime dtTo = dtpTo.Value;
            // SelectedValue is null when no alarm group is selected; nothing is queried then.
            if (cbErrorGroup.SelectedValue == null)
                return;
            string strAlarmGroup = cbErrorGroup.SelectedValue.ToString();
            try
            {
                B_Reports bll = new B_Reports();
                dgvAlarmLog.AutoGenerateColumns = false;
                // With auto generation off, only the five designer columns appear, each filled
                // from the result field named by its DataPropertyName.
                dgvAlarmLog.DataSource = bll.GetAlarmLog(dtFrom, dtTo, strAlarmGroup);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // A stamp to the second, so exports made in different seconds get distinct file
                // names.
                string strDate = System.DateTime.Now.ToString("yyMMddHHmmss");
                B_Common bll = new B_Common();
                DataTable dt = bll.GetDgvToTable(dgvAlarmLog);

                // An empty grid writes no file and shows no message.
                if (dt.Rows.Count > 0)
                {
                    CSVFileHelper csv = new CSVFileHelper();
                    csv.SaveCSV(dt, ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString() + "\\Export\\AlarmLog" + strDate + ".csv");

                    // The success text comes from the language table by control name, with a
                    // built-in message when no row matches.
                    DataRow[] dr = dtLang.Select("ControlName='W0140'");
                    string info = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行成功";
                    System.Windows.Forms.MessageBox.Show(info);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void dgvAlarmLog_RowStateChanged(object sender, System.Windows.Forms.DataGridViewRowStateChangedEventArgs e)
        {
            // Row headers show 1-based row numbers, so index 0 displays "1".
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDateRange.SelectedValue == null)
                return;
            int selValue = int.Parse(cbDateRange.SelectedValue.ToString());
            // The word code is read as a day count: 1 starts the window at today's midnight, and 7
            // starts it six days back at midnight, covering seven calendar days.
            dtpFrom.Value = System.DateTime.Now.AddDays(-(selValue - 1)).Date;
            // The window ends at 23:59:59 today, one second before tomorrow's midnight.
            dtpTo.Value = System.DateTime.Now.AddDays(1).Date.AddSeconds(-1);
            btnQuery_Click(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a toolbar panel docked at the top and a read-only grid filling the rest. The
        /// first four grid columns are frozen and Notes takes the remaining width.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            this.dgvAlarmLog = new DataGridView();
            this.AlarmGroup = new DataGridViewTextBoxColumn();
            this.AlarmTime = new DataGridViewTextBoxColumn();
            this.AlarmCode = new DataGridViewTextBoxColumn();
            this.AlarmMsg = new DataGridViewTextBoxColumn();
            this.Notes = new DataGridViewTextBoxColumn();
            this.panel1 = new Panel();
            this.btnExport = new Button();
            this.cbDateRange = new ComboBox();
            this.dtpTo = new DateTimePicker();
            this.dtpFrom = new DateTimePicker();
            this.btnQuery = new Button();
            this.cbErrorGroup = new ComboBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlarmLog)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvAlarmLog
            // 
            this.dgvAlarmLog.AllowUserToAddRows = false;
            this.dgvAlarmLog.AllowUserToDeleteRows = false;
            this.dgvAlarmLog.BackgroundColor = Color.White;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvAlarmLog.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvAlarmLog.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAlarmLog.Columns.AddRange(new DataGridViewColumn[] {
                this.AlarmGroup,
                this.AlarmTime,
                this.AlarmCode,
                this.AlarmMsg,
                this.Notes});
            this.dgvAlarmLog.Dock = DockStyle.Fill;
            this.dgvAlarmLog.Location = new Point(0, 81);
            this.dgvAlarmLog.Name = "dgvAlarmLog";
            this.dgvAlarmLog.ReadOnly = true;
            this.dgvAlarmLog.RowHeadersWidth = 60;
            this.dgvAlarmLog.RowTemplate.Height = 23;
            this.dgvAlarmLog.Size = new Size(961, 580);
            this.dgvAlarmLog.TabIndex = 3;
            this.dgvAlarmLog.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dgvAlarmLog_RowStateChanged);
            // 
            // AlarmGroup
            // 
            this.AlarmGroup.DataPropertyName = "AlarmGroup";
            this.AlarmGroup.Frozen = true;
            this.AlarmGroup.HeaderText = "异常类别";
            this.AlarmGroup.Name = "AlarmGroup";
            this.AlarmGroup.ReadOnly = true;
            this.AlarmGroup.Width = 80;
            // 
            // AlarmTime
            // 
            this.AlarmTime.DataPropertyName = "AlarmTime";
            this.AlarmTime.Frozen = true;
            this.AlarmTime.HeaderText = "异常时间";
            this.AlarmTime.Name = "AlarmTime";
            this.AlarmTime.ReadOnly = true;
            this.AlarmTime.Width = 150;
            // 
            // AlarmCode
            // 
            this.AlarmCode.DataPropertyName = "AlarmCode";
            this.AlarmCode.Frozen = true;
            this.AlarmCode.HeaderText = "异常代码";
            this.AlarmCode.Name = "AlarmCode";
            this.AlarmCode.ReadOnly = true;
            this.AlarmCode.Width = 80;
            // 
            // AlarmMsg
            // 
            this.AlarmMsg.DataPropertyName = "AlarmMsg";
            this.AlarmMsg.Frozen = true;
            this.AlarmMsg.HeaderText = "异常内容";
            this.AlarmMsg.Name = "AlarmMsg";
            this.AlarmMsg.ReadOnly = true;
            this.AlarmMsg.Width = 450;
            // 
            // Notes
            // 
            this.Notes.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Notes.DataPropertyName = "Notes";
            this.Notes.HeaderText = "备注";
            this.Notes.Name = "Notes";
            this.Notes.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Controls.Add(this.cbErrorGroup);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(961, 81);
            this.panel1.TabIndex = 2;
            // 
            // btnExport
            // 
            this.btnExport.Location = new Point(607, 42);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(75, 23);
            this.btnExport.TabIndex = 5;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // cbDateRange
            // 
            this.cbDateRange.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDateRange.FormattingEnabled = true;
            this.cbDateRange.Location = new Point(94, 44);
            this.cbDateRange.Name = "cbDateRange";
            this.cbDateRange.Size = new Size(103, 20);
            this.cbDateRange.TabIndex = 4;
            this.cbDateRange.SelectedIndexChanged += new EventHandler(this.cbDateRange_SelectedIndexChanged);
            // 
            // dtpTo
            // 
            this.dtpTo.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpTo.Format = DateTimePickerFormat.Custom;
            this.dtpTo.Location = new Point(373, 43);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new Size(147, 21);
            this.dtpTo.TabIndex = 2;
            // 
            // dtpFrom
            // 
            this.dtpFrom.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpFrom.Format = DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new Point(203, 44);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new Size(147, 21);
            this.dtpFrom.TabIndex = 1;
            // 
            // btnQuery
            // 
            this.btnQuery.Location = new Point(526, 42);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new Size(75, 23);
            this.btnQuery.TabIndex = 3;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            // 
            // cbErrorGroup
            // 
            this.cbErrorGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbErrorGroup.FormattingEnabled = true;
            this.cbErrorGroup.Location = new Point(94, 14);
            this.cbErrorGroup.Name = "cbErrorGroup";
            this.cbErrorGroup.Size = new Size(426, 20);
            this.cbErrorGroup.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(356, 47);
            this.label3.Name = "label3";
            this.label3.Size = new Size(11, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "-";
            // 
            // label2
            // 
            this.label2.Location = new Point(10, 44);
            this.label2.Name = "label2";
            this.label2.Size = new Size(78, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "异常时间";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Location = new Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new Size(76, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "异常类别";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // frm_Rpt_ErrorLog
            // 
            this.AcceptButton = this.btnQuery;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new Size(961, 661);
            this.Controls.Add(this.dgvAlarmLog);
            this.Controls.Add(this.panel1);
            this.Name = "frm_Rpt_ErrorLog";
            this.Text = "异常记录查询";
            this.Load += new EventHandler(this.frm_Rpt_ErrorLog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlarmLog)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
