using System.Drawing;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    partial class frm_BatchCurveGraph
    {
        private System.ComponentModel.IContainer components = null;
        private DataGridView dgvBatch;
        private DataGridViewTextBoxColumn WorkOrderNo;
        private DataGridViewTextBoxColumn Batch;
        private DataGridViewTextBoxColumn StartTime;
        private Panel pnlCurve;
        private Panel panel1;
        private Label label1;
        private TextBox txtWorkOrderNo;
        private Label label2;
        private ComboBox cbDateRange;
        private DateTimePicker dtpFrom;
        private Label label3;
        private DateTimePicker dtpTo;
        private Button btnQuery;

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
            DataGridViewCellStyle startTimeStyle = new DataGridViewCellStyle();
            this.dgvBatch = new DataGridView();
            this.WorkOrderNo = new DataGridViewTextBoxColumn();
            this.Batch = new DataGridViewTextBoxColumn();
            this.StartTime = new DataGridViewTextBoxColumn();
            this.pnlCurve = new Panel();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.txtWorkOrderNo = new TextBox();
            this.label2 = new Label();
            this.cbDateRange = new ComboBox();
            this.dtpFrom = new DateTimePicker();
            this.label3 = new Label();
            this.dtpTo = new DateTimePicker();
            this.btnQuery = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBatch)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvBatch
            // 
            this.dgvBatch.AllowUserToAddRows = false;
            this.dgvBatch.AllowUserToDeleteRows = false;
            this.dgvBatch.AllowUserToResizeRows = false;
            this.dgvBatch.BackgroundColor = Color.White;
            this.dgvBatch.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBatch.Columns.AddRange(new DataGridViewColumn[] {
                this.WorkOrderNo,
                this.Batch,
                this.StartTime});
            this.dgvBatch.Dock = DockStyle.Left;
            this.dgvBatch.Location = new Point(0, 77);
            this.dgvBatch.MultiSelect = false;
            this.dgvBatch.Name = "dgvBatch";
            this.dgvBatch.ReadOnly = true;
            this.dgvBatch.RowHeadersVisible = false;
            this.dgvBatch.RowTemplate.Height = 23;
            this.dgvBatch.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvBatch.Size = new Size(300, 584);
            this.dgvBatch.TabIndex = 1;
            this.dgvBatch.SelectionChanged += new System.EventHandler(this.dgvBatch_SelectionChanged);
            // 
            // WorkOrderNo
            // 
            this.WorkOrderNo.DataPropertyName = "WorkOrderNo";
            this.WorkOrderNo.HeaderText = "工单编号";
            this.WorkOrderNo.Name = "WorkOrderNo";
            this.WorkOrderNo.ReadOnly = true;
            this.WorkOrderNo.Width = 100;
            // 
            // Batch
            // 
            this.Batch.DataPropertyName = "Batch";
            this.Batch.HeaderText = "批次";
            this.Batch.Name = "Batch";
            this.Batch.ReadOnly = true;
            this.Batch.Width = 50;
            // 
            // StartTime
            // 
            this.StartTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.StartTime.DataPropertyName = "StartTime";
            startTimeStyle.Format = "yyyy-MM-dd HH:mm:ss";
            this.StartTime.DefaultCellStyle = startTimeStyle;
            this.StartTime.HeaderText = "开始时间";
            this.StartTime.Name = "StartTime";
            this.StartTime.ReadOnly = true;
            // 
            // pnlCurve
            // 
            this.pnlCurve.BackColor = Color.White;
            this.pnlCurve.Dock = DockStyle.Fill;
            this.pnlCurve.Location = new Point(300, 77);
            this.pnlCurve.Name = "pnlCurve";
            this.pnlCurve.Size = new Size(661, 584);
            this.pnlCurve.TabIndex = 2;
            this.pnlCurve.Paint += new PaintEventHandler(this.pnlCurve_Paint);
            this.pnlCurve.Resize += new System.EventHandler(this.pnlCurve_Resize);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtWorkOrderNo);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(961, 77);
            this.panel1.TabIndex = 0;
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
            // txtWorkOrderNo
            // 
            this.txtWorkOrderNo.Location = new Point(113, 13);
            this.txtWorkOrderNo.MaxLength = 20;
            this.txtWorkOrderNo.Name = "txtWorkOrderNo";
            this.txtWorkOrderNo.Size = new Size(124, 21);
            this.txtWorkOrderNo.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new Point(13, 43);
            this.label2.Name = "label2";
            this.label2.Size = new Size(94, 21);
            this.label2.TabIndex = 0;
            this.label2.Text = "生产时间";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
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
            // dtpFrom
            // 
            this.dtpFrom.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpFrom.Format = DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new Point(229, 43);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new Size(147, 21);
            this.dtpFrom.TabIndex = 1;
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
            // dtpTo
            // 
            this.dtpTo.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpTo.Format = DateTimePickerFormat.Custom;
            this.dtpTo.Location = new Point(399, 43);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new Size(147, 21);
            this.dtpTo.TabIndex = 2;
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
            // frm_BatchCurveGraph
            // 
            this.AcceptButton = this.btnQuery;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(961, 661);
            this.Controls.Add(this.pnlCurve);
            this.Controls.Add(this.dgvBatch);
            this.Controls.Add(this.panel1);
            this.Name = "frm_BatchCurveGraph";
            this.Text = "称重曲线";
            this.Load += new System.EventHandler(this.frm_BatchCurveGraph_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBatch)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
