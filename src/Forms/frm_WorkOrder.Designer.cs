using System.Drawing;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    partial class frm_WorkOrder
    {
        private System.ComponentModel.IContainer components = null;
        private DataGridView dgvWorkOrder;
        private DataGridViewTextBoxColumn WorkOrderNo;
        private DataGridViewTextBoxColumn LineNo;
        private DataGridViewTextBoxColumn FormulaNo;
        private DataGridViewTextBoxColumn FormulaName;
        private DataGridViewTextBoxColumn Batch;
        private DataGridViewTextBoxColumn CurrentBatch;
        private DataGridViewTextBoxColumn OrderState;
        private DataGridViewTextBoxColumn CreateTime;
        private ContextMenuStrip cms1;
        private ToolStripMenuItem tsmiSave;
        private ToolStripMenuItem tsmiFormula;
        private ToolStripMenuItem tsmiStartPacking;
        private Panel panel1;
        private Label label1;
        private TextBox txtWorkOrderNo;
        private Label label4;
        private ComboBox cbFormula;
        private Label label5;
        private TextBox txtLineNo;
        private Label label6;
        private NumericUpDown nudBatch;
        private Button btnIssue;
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
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle batchStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle createTimeStyle = new DataGridViewCellStyle();
            this.dgvWorkOrder = new DataGridView();
            this.WorkOrderNo = new DataGridViewTextBoxColumn();
            this.LineNo = new DataGridViewTextBoxColumn();
            this.FormulaNo = new DataGridViewTextBoxColumn();
            this.FormulaName = new DataGridViewTextBoxColumn();
            this.Batch = new DataGridViewTextBoxColumn();
            this.CurrentBatch = new DataGridViewTextBoxColumn();
            this.OrderState = new DataGridViewTextBoxColumn();
            this.CreateTime = new DataGridViewTextBoxColumn();
            this.cms1 = new ContextMenuStrip(this.components);
            this.tsmiSave = new ToolStripMenuItem();
            this.tsmiFormula = new ToolStripMenuItem();
            this.tsmiStartPacking = new ToolStripMenuItem();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.txtWorkOrderNo = new TextBox();
            this.label4 = new Label();
            this.cbFormula = new ComboBox();
            this.label5 = new Label();
            this.txtLineNo = new TextBox();
            this.label6 = new Label();
            this.nudBatch = new NumericUpDown();
            this.btnIssue = new Button();
            this.label2 = new Label();
            this.cbDateRange = new ComboBox();
            this.dtpFrom = new DateTimePicker();
            this.label3 = new Label();
            this.dtpTo = new DateTimePicker();
            this.btnQuery = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWorkOrder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBatch)).BeginInit();
            this.cms1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvWorkOrder
            // 
            this.dgvWorkOrder.AllowUserToAddRows = false;
            this.dgvWorkOrder.AllowUserToDeleteRows = false;
            this.dgvWorkOrder.AllowUserToResizeRows = false;
            this.dgvWorkOrder.BackgroundColor = Color.White;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvWorkOrder.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvWorkOrder.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWorkOrder.Columns.AddRange(new DataGridViewColumn[] {
                this.WorkOrderNo,
                this.LineNo,
                this.FormulaNo,
                this.FormulaName,
                this.Batch,
                this.CurrentBatch,
                this.OrderState,
                this.CreateTime});
            this.dgvWorkOrder.ContextMenuStrip = this.cms1;
            this.dgvWorkOrder.Dock = DockStyle.Fill;
            this.dgvWorkOrder.Location = new Point(0, 77);
            this.dgvWorkOrder.MultiSelect = false;
            this.dgvWorkOrder.Name = "dgvWorkOrder";
            this.dgvWorkOrder.RowHeadersWidth = 50;
            this.dgvWorkOrder.RowTemplate.Height = 23;
            this.dgvWorkOrder.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            this.dgvWorkOrder.Size = new Size(840, 570);
            this.dgvWorkOrder.TabIndex = 1;
            this.dgvWorkOrder.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgvWorkOrder_CellFormatting);
            this.dgvWorkOrder.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dgvWorkOrder_RowStateChanged);
            // 
            // WorkOrderNo
            // 
            this.WorkOrderNo.DataPropertyName = "WorkOrderNo";
            this.WorkOrderNo.HeaderText = "工单编号";
            this.WorkOrderNo.Name = "WorkOrderNo";
            this.WorkOrderNo.ReadOnly = true;
            this.WorkOrderNo.Width = 110;
            // 
            // LineNo
            // 
            this.LineNo.DataPropertyName = "LineNo";
            this.LineNo.HeaderText = "生产线";
            this.LineNo.Name = "LineNo";
            this.LineNo.ReadOnly = true;
            this.LineNo.Width = 60;
            // 
            // FormulaNo
            // 
            this.FormulaNo.DataPropertyName = "FormulaNo";
            this.FormulaNo.HeaderText = "配方编号";
            this.FormulaNo.Name = "FormulaNo";
            this.FormulaNo.ReadOnly = true;
            // 
            // FormulaName
            // 
            this.FormulaName.DataPropertyName = "FormulaName";
            this.FormulaName.HeaderText = "配方名称";
            this.FormulaName.Name = "FormulaName";
            this.FormulaName.ReadOnly = true;
            this.FormulaName.Width = 140;
            // 
            // Batch
            // 
            this.Batch.DataPropertyName = "Batch";
            batchStyle.BackColor = Color.LightYellow;
            this.Batch.DefaultCellStyle = batchStyle;
            this.Batch.HeaderText = "计划车数";
            this.Batch.Name = "Batch";
            this.Batch.Width = 70;
            // 
            // CurrentBatch
            // 
            this.CurrentBatch.DataPropertyName = "CurrentBatch";
            this.CurrentBatch.HeaderText = "已完成车数";
            this.CurrentBatch.Name = "CurrentBatch";
            this.CurrentBatch.ReadOnly = true;
            this.CurrentBatch.Width = 80;
            // 
            // OrderState
            // 
            this.OrderState.DataPropertyName = "OrderState";
            this.OrderState.HeaderText = "状态";
            this.OrderState.Name = "OrderState";
            this.OrderState.ReadOnly = true;
            this.OrderState.Width = 60;
            // 
            // CreateTime
            // 
            this.CreateTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.CreateTime.DataPropertyName = "CreateTime";
            createTimeStyle.Format = "yyyy-MM-dd HH:mm:ss";
            this.CreateTime.DefaultCellStyle = createTimeStyle;
            this.CreateTime.HeaderText = "建立时间";
            this.CreateTime.Name = "CreateTime";
            this.CreateTime.ReadOnly = true;
            // 
            // cms1
            // 
            this.cms1.Items.AddRange(new ToolStripItem[] {
                this.tsmiSave,
                this.tsmiFormula,
                this.tsmiStartPacking});
            this.cms1.Name = "cms1";
            this.cms1.Size = new Size(153, 70);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new Size(152, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // tsmiFormula
            // 
            this.tsmiFormula.Name = "tsmiFormula";
            this.tsmiFormula.Size = new Size(152, 22);
            this.tsmiFormula.Text = "工单配方(&F)";
            this.tsmiFormula.Click += new System.EventHandler(this.tsmiFormula_Click);
            // 
            // tsmiStartPacking
            // 
            this.tsmiStartPacking.Name = "tsmiStartPacking";
            this.tsmiStartPacking.Size = new Size(152, 22);
            this.tsmiStartPacking.Text = "开始包装(&P)";
            this.tsmiStartPacking.Click += new System.EventHandler(this.tsmiStartPacking_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtWorkOrderNo);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.cbFormula);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.txtLineNo);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.nudBatch);
            this.panel1.Controls.Add(this.btnIssue);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(840, 77);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(70, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "工单编号";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // txtWorkOrderNo
            // 
            this.txtWorkOrderNo.Location = new Point(88, 13);
            this.txtWorkOrderNo.MaxLength = 20;
            this.txtWorkOrderNo.Name = "txtWorkOrderNo";
            this.txtWorkOrderNo.Size = new Size(110, 21);
            this.txtWorkOrderNo.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.Location = new Point(204, 12);
            this.label4.Name = "label4";
            this.label4.Size = new Size(60, 20);
            this.label4.TabIndex = 0;
            this.label4.Text = "配方";
            this.label4.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // cbFormula
            // 
            this.cbFormula.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFormula.FormattingEnabled = true;
            this.cbFormula.Location = new Point(270, 13);
            this.cbFormula.Name = "cbFormula";
            this.cbFormula.Size = new Size(130, 20);
            this.cbFormula.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.Location = new Point(406, 12);
            this.label5.Name = "label5";
            this.label5.Size = new Size(60, 20);
            this.label5.TabIndex = 0;
            this.label5.Text = "生产线";
            this.label5.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // txtLineNo
            // 
            this.txtLineNo.Location = new Point(472, 13);
            this.txtLineNo.MaxLength = 10;
            this.txtLineNo.Name = "txtLineNo";
            this.txtLineNo.Size = new Size(60, 21);
            this.txtLineNo.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.Location = new Point(538, 12);
            this.label6.Name = "label6";
            this.label6.Size = new Size(70, 20);
            this.label6.TabIndex = 0;
            this.label6.Text = "计划车数";
            this.label6.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // nudBatch
            // 
            this.nudBatch.Location = new Point(614, 13);
            this.nudBatch.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.nudBatch.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudBatch.Name = "nudBatch";
            this.nudBatch.Size = new Size(60, 21);
            this.nudBatch.TabIndex = 3;
            this.nudBatch.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnIssue
            // 
            this.btnIssue.Location = new Point(690, 11);
            this.btnIssue.Name = "btnIssue";
            this.btnIssue.Size = new Size(75, 23);
            this.btnIssue.TabIndex = 4;
            this.btnIssue.Text = "下达(&I)";
            this.btnIssue.UseVisualStyleBackColor = true;
            this.btnIssue.Click += new System.EventHandler(this.btnIssue_Click);
            // 
            // label2
            // 
            this.label2.Location = new Point(12, 43);
            this.label2.Name = "label2";
            this.label2.Size = new Size(70, 21);
            this.label2.TabIndex = 0;
            this.label2.Text = "建立时间";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // cbDateRange
            // 
            this.cbDateRange.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDateRange.FormattingEnabled = true;
            this.cbDateRange.Location = new Point(88, 43);
            this.cbDateRange.Name = "cbDateRange";
            this.cbDateRange.Size = new Size(103, 20);
            this.cbDateRange.TabIndex = 5;
            this.cbDateRange.SelectedIndexChanged += new System.EventHandler(this.cbDateRange_SelectedIndexChanged);
            // 
            // dtpFrom
            // 
            this.dtpFrom.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpFrom.Format = DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new Point(197, 43);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new Size(147, 21);
            this.dtpFrom.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(350, 46);
            this.label3.Name = "label3";
            this.label3.Size = new Size(11, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "-";
            // 
            // dtpTo
            // 
            this.dtpTo.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dtpTo.Format = DateTimePickerFormat.Custom;
            this.dtpTo.Location = new Point(367, 43);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new Size(147, 21);
            this.dtpTo.TabIndex = 7;
            // 
            // btnQuery
            // 
            this.btnQuery.Location = new Point(520, 41);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new Size(75, 23);
            this.btnQuery.TabIndex = 8;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // frm_WorkOrder
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(840, 647);
            this.Controls.Add(this.dgvWorkOrder);
            this.Controls.Add(this.panel1);
            this.Name = "frm_WorkOrder";
            this.Text = "生产工单";
            this.Load += new System.EventHandler(this.frm_WorkOrder_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWorkOrder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBatch)).EndInit();
            this.cms1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
