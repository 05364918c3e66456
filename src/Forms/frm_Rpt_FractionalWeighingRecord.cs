/*
 * Queries fractional weighing records by work order, formula code, time range and a
 * hide-rubber-scale flag, and binds the result table to the grid. Each query runs B_Reports on a
 * background task, then marshals back to the UI thread. The shared queryCount counter ensures that
 * only the newest query's result replaces dtRpt. Choosing a date range fills in both pickers and
 * queries at once. Export turns whatever the grid currently shows into a CSV file under the
 * configured path.
 */
namespace AutoWeighingSystem.Forms
{
    using AutoScale.BLL.AWS;
    using AutoWeighingSystem.Forms.frmTemplates;
    using Common;
    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.Data;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    public class frm_Rpt_FractionalWeighingRecord : FrmTemp2
    {
        private DataGridView dgvWeighing;
        private DataGridViewTextBoxColumn WorkOrderNo;
        private DataGridViewTextBoxColumn FormulaCode;
        private DataGridViewTextBoxColumn Batch;
        private Panel panel1;
        private CheckBox cbNotShowRubber;
        private Button btnExport;
        private ComboBox cbDateRange;
        private Button btnQuery;
        private DateTimePicker dtpTo;
        private DateTimePicker dtpFrom;
        private TextBox txtFormulaCode;
        private TextBox txtWorkOrderNo;
        private Label label3;
        private Label label2;
        private Label label4;
        private Label label1;
        /// <summary>
        /// Holds the table from the latest applied query and serves as the grid's data source.
        /// </summary>
        private DataTable dtRpt = new DataTable();
        /// <summary>
        /// Incremented on the UI thread each time a query starts; a finished query applies its
        /// result only if its captured id still equals this value, so slower, older queries are
        /// discarded.
        /// </summary>
        private int queryCount;
        private IContainer components = null;

        public frm_Rpt_FractionalWeighingRecord()
        {
            this.InitializeComponent();
        }

        private void bindCB()
        {
            try
            {
                AutoScale.BLL.B_WordBank bank = new AutoScale.BLL.B_WordBank();
                this.cbDateRange.DisplayMember = "WordName";
                this.cbDateRange.ValueMember = "WordCode";
                // Binding the data source can raise SelectedIndexChanged, which runs a query
                // before Load issues its own. Each WordCode value must parse as an integer day
                // count.
                this.cbDateRange.DataSource = bank.GetWords("DateRange", 3);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Timestamp to the second, so two exports in the same second target the same file
                // name.
                string fileName = DateTime.Now.ToString("yyMMddHHmmss");
                DataTable table = new AutoScale.BLL.B_Common().GetDgvToTable(this.dgvWeighing);
                // An empty grid produces no file and no message.
                if (table.Rows.Count > 0)
                {
                    // The path starts from the WorkOrderCompletionPath app setting. If that key is
                    // missing, ToString throws, and the catch below shows the error.
                    new CSVFileHelper().SaveCSV(table, ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString() + @"\Export\WeighingRecord\WeighingRecord" + fileName + ".csv");
                    DataRow[] rowArray = this.dtLang.Select("ControlName='W0140'");
                    string str2 = (rowArray.Length > 0) ? rowArray[0]["ControlText"].ToString() : "执行成功";
                    MessageBox.Show(str2);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            // All control values are read here on the UI thread, so the task body only touches the
            // captured copies.
            string sWorkOrderNo = txtWorkOrderNo.Text.Trim();
            DateTime? nullable = new DateTime?(dtpFrom.Value);
            DateTime? dtTo = new DateTime?(dtpTo.Value);
            string s_FormulaCode = txtFormulaCode.Text.Trim();
            bool notshowrubber = cbNotShowRubber.Checked;
            int queryId = ++queryCount;
            Task task = new Task(() =>
            {
                try
                {
                    B_Reports reports = new B_Reports();
                    DataTable result = reports.GetFractionalWeighingRecord(sWorkOrderNo, nullable, dtTo, s_FormulaCode, notshowrubber);
                    // Invoke runs the staleness check and the binding on the UI thread, the same
                    // thread that increments queryCount. The comparison therefore cannot race with
                    // a new click.
                    dgvWeighing.Invoke(new Action(() =>
                    {
                        if (queryId != queryCount)
                        {
                            return;
                        }
                        dtRpt = result;
                        dgvWeighing.DataSource = dtRpt;
                        // The StepNo column only exists when the result table supplies it, so its
                        // header is relabelled from key W0532 after each binding.
                        if (dgvWeighing.Columns.Contains("StepNo"))
                        {
                            DataRow[] langRow = dtLang.Select("ControlName='W0532'");
                            string headerText = (langRow.Length > 0) ? langRow[0]["ControlText"].ToString() : "段序";
                            dgvWeighing.Columns["StepNo"].HeaderText = headerText;
                        }
                    }));
                }
                catch (Exception exception)
                {
                    // Errors from the query or from the invoked binding are shown and also written
                    // to the SQLite error log.
                    MessageBox.Show(exception.Message);
                    Log.GetIns().WriteErrorLog(exception, Log.LogType.SQLite);
                }
            });
            task.Start();
        }

        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cbDateRange.SelectedValue != null)
            {
                // Example: a value of 1 gives today 00:00 to today 23:59:59. A value of 7 starts
                // six days earlier at midnight. A non-integer value throws FormatException.
                int num = int.Parse(this.cbDateRange.SelectedValue.ToString());
                this.dtpFrom.Value = DateTime.Now.AddDays((double)(-(num - 1))).Date;
                this.dtpTo.Value = DateTime.Now.AddDays(1.0).Date.AddSeconds(-1.0);
                // Each range change re-queries immediately using the new picker values.
                this.btnQuery_Click(null, null);
            }
        }

        private void cbNotShowRubber_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void dgvWeighing_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Row headers show 1-based row numbers, rewritten whenever a row's state changes.
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        private void frm_Rpt_FractionalWeighingRecord_Load(object sender, EventArgs e)
        {
            this.bindCB();
            base.SetLanguage();
            // The order matters: the combo is filled first, then texts are localized, so this
            // query's StepNo header lookup finds the language table loaded.
            this.btnQuery_Click(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle workOrderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle batchStyle = new DataGridViewCellStyle();
            this.dgvWeighing = new DataGridView();
            this.WorkOrderNo = new DataGridViewTextBoxColumn();
            this.FormulaCode = new DataGridViewTextBoxColumn();
            this.Batch = new DataGridViewTextBoxColumn();
            this.panel1 = new Panel();
            this.cbNotShowRubber = new CheckBox();
            this.btnExport = new Button();
            this.cbDateRange = new ComboBox();
            this.btnQuery = new Button();
            this.dtpTo = new DateTimePicker();
            this.dtpFrom = new DateTimePicker();
            this.txtFormulaCode = new TextBox();
            this.txtWorkOrderNo = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label4 = new Label();
            this.label1 = new Label();
            ((ISupportInitialize)this.dtLang).BeginInit();
            ((ISupportInitialize)this.dgvWeighing).BeginInit();
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            this.dgvWeighing.AllowUserToAddRows = false;
            this.dgvWeighing.AllowUserToDeleteRows = false;
            this.dgvWeighing.AllowUserToResizeRows = false;
            this.dgvWeighing.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvWeighing.BackgroundColor = Color.White;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvWeighing.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvWeighing.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWeighing.Columns.AddRange(new DataGridViewColumn[] { this.WorkOrderNo, this.FormulaCode, this.Batch });
            this.dgvWeighing.Dock = DockStyle.Fill;
            this.dgvWeighing.Location = new Point(0, 77);
            this.dgvWeighing.Name = "dgvWeighing";
            this.dgvWeighing.ReadOnly = true;
            this.dgvWeighing.RowHeadersWidth = 60;
            this.dgvWeighing.RowTemplate.Height = 23;
            this.dgvWeighing.Size = new Size(986, 650);
            this.dgvWeighing.TabIndex = 5;
            this.WorkOrderNo.DataPropertyName = "WorkOrderNo";
            workOrderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.WorkOrderNo.DefaultCellStyle = workOrderStyle;
            this.WorkOrderNo.HeaderText = "工单编号";
            this.WorkOrderNo.Name = "WorkOrderNo";
            this.WorkOrderNo.ReadOnly = true;
            this.WorkOrderNo.Width = 78;
            this.FormulaCode.DataPropertyName = "FormulaCode";
            this.FormulaCode.HeaderText = "配方编号";
            this.FormulaCode.Name = "FormulaCode";
            this.FormulaCode.ReadOnly = true;
            this.FormulaCode.Width = 78;
            this.Batch.DataPropertyName = "Batch";
            batchStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.Batch.DefaultCellStyle = batchStyle;
            this.Batch.HeaderText = "批次";
            this.Batch.Name = "Batch";
            this.Batch.ReadOnly = true;
            this.Batch.Width = 54;
            this.panel1.Controls.Add(this.cbNotShowRubber);
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.txtFormulaCode);
            this.panel1.Controls.Add(this.txtWorkOrderNo);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(986, 77);
            this.panel1.TabIndex = 4;
            this.cbNotShowRubber.AutoSize = true;
            this.cbNotShowRubber.Checked = true;
            this.cbNotShowRubber.CheckState = CheckState.Checked;
            this.cbNotShowRubber.Location = new Point(474, 15);
            this.cbNotShowRubber.Name = "cbNotShowRubber";
            this.cbNotShowRubber.Size = new Size(108, 16);
            this.cbNotShowRubber.TabIndex = 6;
            this.cbNotShowRubber.TabStop = false;
            this.cbNotShowRubber.Text = "隐藏胶料秤记录";
            this.cbNotShowRubber.UseVisualStyleBackColor = true;
            this.cbNotShowRubber.CheckedChanged += new EventHandler(this.cbNotShowRubber_CheckedChanged);
            this.btnExport.Location = new Point(633, 41);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(75, 23);
            this.btnExport.TabIndex = 5;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            this.cbDateRange.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDateRange.FormattingEnabled = true;
            this.cbDateRange.Location = new Point(113, 43);
            this.cbDateRange.Name = "cbDateRange";
            this.cbDateRange.Size = new Size(103, 20);
            this.cbDateRange.TabIndex = 3;
            this.cbDateRange.SelectedIndexChanged += new EventHandler(this.cbDateRange_SelectedIndexChanged);
            this.btnQuery.Location = new Point(552, 41);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new Size(75, 23);
            this.btnQuery.TabIndex = 4;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            this.dtpTo.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpTo.Format = DateTimePickerFormat.Custom;
            this.dtpTo.Location = new Point(399, 43);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new Size(147, 21);
            this.dtpTo.TabIndex = 2;
            this.dtpTo.TabStop = false;
            this.dtpFrom.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpFrom.Format = DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new Point(229, 43);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new Size(147, 21);
            this.dtpFrom.TabIndex = 1;
            this.dtpFrom.TabStop = false;
            this.txtFormulaCode.Location = new Point(344, 13);
            this.txtFormulaCode.MaxLength = 50;
            this.txtFormulaCode.Name = "txtFormulaCode";
            this.txtFormulaCode.Size = new Size(124, 21);
            this.txtFormulaCode.TabIndex = 1;
            this.txtWorkOrderNo.Location = new Point(113, 13);
            this.txtWorkOrderNo.MaxLength = 20;
            this.txtWorkOrderNo.Name = "txtWorkOrderNo";
            this.txtWorkOrderNo.Size = new Size(124, 21);
            this.txtWorkOrderNo.TabIndex = 0;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(382, 46);
            this.label3.Name = "label3";
            this.label3.Size = new Size(11, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "-";
            this.label2.Location = new Point(13, 43);
            this.label2.Name = "label2";
            this.label2.Size = new Size(94, 21);
            this.label2.TabIndex = 0;
            this.label2.Text = "称量时间";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            this.label4.Location = new Point(243, 12);
            this.label4.Name = "label4";
            this.label4.Size = new Size(95, 20);
            this.label4.TabIndex = 0;
            this.label4.Text = "配方编号";
            this.label4.TextAlign = ContentAlignment.MiddleCenter;
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(95, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "工单编号";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            base.AcceptButton = this.btnQuery;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(986, 727);
            base.Controls.Add(this.dgvWeighing);
            base.Controls.Add(this.panel1);
            base.Name = "frm_Rpt_FractionalWeighingRecord";
            this.Text = "分次称量记录查询";
            base.Load += new EventHandler(this.frm_Rpt_FractionalWeighingRecord_Load);
            ((ISupportInitialize)this.dtLang).EndInit();
            ((ISupportInitialize)this.dgvWeighing).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
