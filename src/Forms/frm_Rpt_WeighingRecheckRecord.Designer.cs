using System.Drawing;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    partial class frm_Rpt_WeighingRecheckRecord
    {
        private System.ComponentModel.IContainer components = null;
        private DataGridView dgvRecheck;
        private DataGridViewTextBoxColumn WorkOrderNo;
        private DataGridViewTextBoxColumn Batch;
        private DataGridViewTextBoxColumn ScaleNo;
        private DataGridViewTextBoxColumn StepNo;
        private DataGridViewTextBoxColumn WeighingValue;
        private DataGridViewTextBoxColumn RecheckTime;
        private Panel panel1;
        private Button btnExport;
        private ComboBox cbDateRange;
        private Button btnQuery;
        private DateTimePicker dtpTo;
        private DateTimePicker dtpFrom;
        private TextBox txtWorkOrderNo;
        private Label label3;
        private Label label2;
        private Label label1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle WeighingValueStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle RecheckTimeStyle = new DataGridViewCellStyle();
            this.dgvRecheck = new DataGridView();
            this.WorkOrderNo = new DataGridViewTextBoxColumn();
            this.Batch = new DataGridViewTextBoxColumn();
            this.ScaleNo = new DataGridViewTextBoxColumn();
            this.StepNo = new DataGridViewTextBoxColumn();
            this.WeighingValue = new DataGridViewTextBoxColumn();
            this.RecheckTime = new DataGridViewTextBoxColumn();
            this.panel1 = new Panel();
            this.btnExport = new Button();
            this.cbDateRange = new ComboBox();
            this.btnQuery = new Button();
            this.dtpTo = new DateTimePicker();
            this.dtpFrom = new DateTimePicker();
            this.txtWorkOrderNo = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRecheck)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvRecheck
            // 
            this.dgvRecheck.AllowUserToAddRows = false;
            this.dgvRecheck.AllowUserToDeleteRows = false;
            this.dgvRecheck.AllowUserToResizeRows = false;
            this.dgvRecheck.BackgroundColor = Color.White;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvRecheck.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvRecheck.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRecheck.Columns.AddRange(new DataGridViewColumn[] {
                this.WorkOrderNo,
                this.Batch,
                this.ScaleNo,
                this.StepNo,
                this.WeighingValue,
                this.RecheckTime});
            this.dgvRecheck.Dock = DockStyle.Fill;
            this.dgvRecheck.Location = new Point(0, 77);
            this.dgvRecheck.Name = "dgvRecheck";
            this.dgvRecheck.ReadOnly = true;
            this.dgvRecheck.RowHeadersWidth = 60;
            this.dgvRecheck.RowTemplate.Height = 23;
            this.dgvRecheck.Size = new Size(961, 584);
            this.dgvRecheck.TabIndex = 5;
            this.dgvRecheck.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dgvRecheck_RowStateChanged);
            // 
            // WorkOrderNo
            // 
            this.WorkOrderNo.DataPropertyName = "WorkOrderNo";
            this.WorkOrderNo.HeaderText = "工单编号";
            this.WorkOrderNo.Name = "WorkOrderNo";
            this.WorkOrderNo.ReadOnly = true;
            this.WorkOrderNo.Width = 90;
            // 
            // Batch
            // 
            this.Batch.DataPropertyName = "Batch";
            this.Batch.HeaderText = "批次";
            this.Batch.Name = "Batch";
            this.Batch.ReadOnly = true;
            this.Batch.Width = 54;
            // 
            // ScaleNo
            // 
            this.ScaleNo.DataPropertyName = "ScaleNo";
            this.ScaleNo.HeaderText = "磅秤序号";
            this.ScaleNo.Name = "ScaleNo";
            this.ScaleNo.ReadOnly = true;
            this.ScaleNo.Width = 70;
            // 
            // StepNo
            // 
            this.StepNo.DataPropertyName = "StepNo";
            this.StepNo.HeaderText = "排料段序";
            this.StepNo.Name = "StepNo";
            this.StepNo.ReadOnly = true;
            this.StepNo.Width = 70;
            // 
            // WeighingValue
            // 
            this.WeighingValue.DataPropertyName = "WeighingValue";
            WeighingValueStyle.Format = "N2";
            this.WeighingValue.DefaultCellStyle = WeighingValueStyle;
            this.WeighingValue.HeaderText = "检查重量";
            this.WeighingValue.Name = "WeighingValue";
            this.WeighingValue.ReadOnly = true;
            this.WeighingValue.Width = 90;
            // 
            // RecheckTime
            // 
            this.RecheckTime.DataPropertyName = "RecheckTime";
            RecheckTimeStyle.Format = "yyyy-MM-dd HH:mm:ss";
            this.RecheckTime.DefaultCellStyle = RecheckTimeStyle;
            this.RecheckTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.RecheckTime.HeaderText = "检查时间";
            this.RecheckTime.Name = "RecheckTime";
            this.RecheckTime.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.txtWorkOrderNo);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(961, 77);
            this.panel1.TabIndex = 4;
            // 
            // btnExport
            // 
            this.btnExport.Location = new Point(633, 41);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(75, 23);
            this.btnExport.TabIndex = 5;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // cbDateRange
            // 
            this.cbDateRange.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDateRange.FormattingEnabled = true;
            this.cbDateRange.Location = new Point(113, 43);
            this.cbDateRange.Name = "cbDateRange";
            this.cbDateRange.Size = new Size(103, 20);
            this.cbDateRange.TabIndex = 3;
            this.cbDateRange.SelectedIndexChanged += new System.EventHandler(this.cbDateRange_SelectedIndexChanged);
            // 
            // btnQuery
            // 
            this.btnQuery.Location = new Point(552, 41);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new Size(75, 23);
            this.btnQuery.TabIndex = 4;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // dtpTo
            // 
            this.dtpTo.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpTo.Format = DateTimePickerFormat.Custom;
            this.dtpTo.Location = new Point(399, 43);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new Size(147, 21);
            this.dtpTo.TabIndex = 2;
            // 
            // dtpFrom
            // 
            this.dtpFrom.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpFrom.Format = DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new Point(229, 43);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new Size(147, 21);
            this.dtpFrom.TabIndex = 1;
            // 
            // txtWorkOrderNo
            // 
            this.txtWorkOrderNo.MaxLength = 20;
            this.txtWorkOrderNo.Location = new Point(113, 13);
            this.txtWorkOrderNo.Name = "txtWorkOrderNo";
            this.txtWorkOrderNo.Size = new Size(124, 21);
            this.txtWorkOrderNo.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(382, 46);
            this.label3.Name = "label3";
            this.label3.Size = new Size(11, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "-";
            // 
            // label2
            // 
            this.label2.Location = new Point(13, 43);
            this.label2.Name = "label2";
            this.label2.Size = new Size(94, 21);
            this.label2.TabIndex = 0;
            this.label2.Text = "检查时间";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(95, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "工单编号";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // frm_Rpt_WeighingRecheckRecord
            // 
            this.AcceptButton = this.btnQuery;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(961, 661);
            this.Controls.Add(this.dgvRecheck);
            this.Controls.Add(this.panel1);
            this.Name = "frm_Rpt_WeighingRecheckRecord";
            this.Text = "称重检查记录查询";
            this.Load += new System.EventHandler(this.frm_Rpt_WeighingRecheckRecord_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRecheck)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
