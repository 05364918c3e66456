using System.Drawing;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    partial class frm_Rpt_WeighingRecord
    {
        private System.ComponentModel.IContainer components = null;
        private DataGridView dgvWeighing;
        private DataGridViewTextBoxColumn WorkOrderNo;
        private DataGridViewTextBoxColumn Batch;
        private DataGridViewTextBoxColumn ScaleNo;
        private DataGridViewTextBoxColumn StepNo;
        private DataGridViewTextBoxColumn MaterialNo;
        private DataGridViewTextBoxColumn PartName;
        private DataGridViewTextBoxColumn BucketNo;
        private DataGridViewTextBoxColumn WeighingValue;
        private DataGridViewTextBoxColumn WeighingTime;
        private Panel panel1;
        private Button btnExport;
        private ComboBox cbDateRange;
        private Button btnQuery;
        private DateTimePicker dtpTo;
        private DateTimePicker dtpFrom;
        private TextBox txtWorkOrderNo;
        private TextBox txtMaterialNo;
        private Label label3;
        private Label label2;
        private Label label1;
        private Label label4;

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
            DataGridViewCellStyle WeighingTimeStyle = new DataGridViewCellStyle();
            this.dgvWeighing = new DataGridView();
            this.WorkOrderNo = new DataGridViewTextBoxColumn();
            this.Batch = new DataGridViewTextBoxColumn();
            this.ScaleNo = new DataGridViewTextBoxColumn();
            this.StepNo = new DataGridViewTextBoxColumn();
            this.MaterialNo = new DataGridViewTextBoxColumn();
            this.PartName = new DataGridViewTextBoxColumn();
            this.BucketNo = new DataGridViewTextBoxColumn();
            this.WeighingValue = new DataGridViewTextBoxColumn();
            this.WeighingTime = new DataGridViewTextBoxColumn();
            this.panel1 = new Panel();
            this.btnExport = new Button();
            this.cbDateRange = new ComboBox();
            this.btnQuery = new Button();
            this.dtpTo = new DateTimePicker();
            this.dtpFrom = new DateTimePicker();
            this.txtWorkOrderNo = new TextBox();
            this.txtMaterialNo = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.label4 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWeighing)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvWeighing
            // 
            this.dgvWeighing.AllowUserToAddRows = false;
            this.dgvWeighing.AllowUserToDeleteRows = false;
            this.dgvWeighing.AllowUserToResizeRows = false;
            this.dgvWeighing.BackgroundColor = Color.White;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvWeighing.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvWeighing.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWeighing.Columns.AddRange(new DataGridViewColumn[] {
                this.WorkOrderNo,
                this.Batch,
                this.ScaleNo,
                this.StepNo,
                this.MaterialNo,
                this.PartName,
                this.BucketNo,
                this.WeighingValue,
                this.WeighingTime});
            this.dgvWeighing.Dock = DockStyle.Fill;
            this.dgvWeighing.Location = new Point(0, 77);
            this.dgvWeighing.Name = "dgvWeighing";
            this.dgvWeighing.ReadOnly = true;
            this.dgvWeighing.RowHeadersWidth = 60;
            this.dgvWeighing.RowTemplate.Height = 23;
            this.dgvWeighing.Size = new Size(961, 584);
            this.dgvWeighing.TabIndex = 5;
            this.dgvWeighing.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dgvWeighing_RowStateChanged);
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
            // MaterialNo
            // 
            this.MaterialNo.DataPropertyName = "MaterialNo";
            this.MaterialNo.HeaderText = "原料编号";
            this.MaterialNo.Name = "MaterialNo";
            this.MaterialNo.ReadOnly = true;
            this.MaterialNo.Width = 100;
            // 
            // PartName
            // 
            this.PartName.DataPropertyName = "PartName";
            this.PartName.HeaderText = "原料名称";
            this.PartName.Name = "PartName";
            this.PartName.ReadOnly = true;
            this.PartName.Width = 150;
            // 
            // BucketNo
            // 
            this.BucketNo.DataPropertyName = "BucketNo";
            this.BucketNo.HeaderText = "料槽";
            this.BucketNo.Name = "BucketNo";
            this.BucketNo.ReadOnly = true;
            this.BucketNo.Width = 54;
            // 
            // WeighingValue
            // 
            this.WeighingValue.DataPropertyName = "WeighingValue";
            WeighingValueStyle.Format = "N2";
            this.WeighingValue.DefaultCellStyle = WeighingValueStyle;
            this.WeighingValue.HeaderText = "称重值";
            this.WeighingValue.Name = "WeighingValue";
            this.WeighingValue.ReadOnly = true;
            this.WeighingValue.Width = 80;
            // 
            // WeighingTime
            // 
            this.WeighingTime.DataPropertyName = "WeighingTime";
            WeighingTimeStyle.Format = "yyyy-MM-dd HH:mm:ss";
            this.WeighingTime.DefaultCellStyle = WeighingTimeStyle;
            this.WeighingTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.WeighingTime.HeaderText = "称量时间";
            this.WeighingTime.Name = "WeighingTime";
            this.WeighingTime.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.txtWorkOrderNo);
            this.panel1.Controls.Add(this.txtMaterialNo);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label4);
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
            // txtMaterialNo
            // 
            this.txtMaterialNo.MaxLength = 50;
            this.txtMaterialNo.Location = new Point(344, 13);
            this.txtMaterialNo.Name = "txtMaterialNo";
            this.txtMaterialNo.Size = new Size(124, 21);
            this.txtMaterialNo.TabIndex = 0;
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
            this.label2.Text = "称量时间";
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
            // label4
            // 
            this.label4.Location = new Point(243, 12);
            this.label4.Name = "label4";
            this.label4.Size = new Size(95, 20);
            this.label4.TabIndex = 0;
            this.label4.Text = "原料编号";
            this.label4.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // frm_Rpt_WeighingRecord
            // 
            this.AcceptButton = this.btnQuery;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(961, 661);
            this.Controls.Add(this.dgvWeighing);
            this.Controls.Add(this.panel1);
            this.Name = "frm_Rpt_WeighingRecord";
            this.Text = "称重记录查询";
            this.Load += new System.EventHandler(this.frm_Rpt_WeighingRecord_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWeighing)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
