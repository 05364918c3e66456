using System.Drawing;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    partial class frm_Rpt_MaterialStoring
    {
        private System.ComponentModel.IContainer components = null;
        private DataGridView dgvStoring;
        private DataGridViewTextBoxColumn MaterialNo;
        private DataGridViewTextBoxColumn PartName;
        private DataGridViewTextBoxColumn StorageQty;
        private DataGridViewTextBoxColumn ConsumptionQty;
        private DataGridViewTextBoxColumn AdjustQty;
        private DataGridViewTextBoxColumn StockQty;
        private Panel panel1;
        private Button btnExport;
        private ComboBox cbDateRange;
        private Button btnQuery;
        private DateTimePicker dtpTo;
        private DateTimePicker dtpFrom;
        private TextBox txtMaterialNo;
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
            DataGridViewCellStyle StorageQtyStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle ConsumptionQtyStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle AdjustQtyStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle StockQtyStyle = new DataGridViewCellStyle();
            this.dgvStoring = new DataGridView();
            this.MaterialNo = new DataGridViewTextBoxColumn();
            this.PartName = new DataGridViewTextBoxColumn();
            this.StorageQty = new DataGridViewTextBoxColumn();
            this.ConsumptionQty = new DataGridViewTextBoxColumn();
            this.AdjustQty = new DataGridViewTextBoxColumn();
            this.StockQty = new DataGridViewTextBoxColumn();
            this.panel1 = new Panel();
            this.btnExport = new Button();
            this.cbDateRange = new ComboBox();
            this.btnQuery = new Button();
            this.dtpTo = new DateTimePicker();
            this.dtpFrom = new DateTimePicker();
            this.txtMaterialNo = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStoring)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvStoring
            // 
            this.dgvStoring.AllowUserToAddRows = false;
            this.dgvStoring.AllowUserToDeleteRows = false;
            this.dgvStoring.AllowUserToResizeRows = false;
            this.dgvStoring.BackgroundColor = Color.White;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvStoring.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvStoring.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvStoring.Columns.AddRange(new DataGridViewColumn[] {
                this.MaterialNo,
                this.PartName,
                this.StorageQty,
                this.ConsumptionQty,
                this.AdjustQty,
                this.StockQty});
            this.dgvStoring.Dock = DockStyle.Fill;
            this.dgvStoring.Location = new Point(0, 77);
            this.dgvStoring.Name = "dgvStoring";
            this.dgvStoring.ReadOnly = true;
            this.dgvStoring.RowHeadersWidth = 60;
            this.dgvStoring.RowTemplate.Height = 23;
            this.dgvStoring.Size = new Size(961, 584);
            this.dgvStoring.TabIndex = 5;
            this.dgvStoring.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dgvStoring_RowStateChanged);
            // 
            // MaterialNo
            // 
            this.MaterialNo.DataPropertyName = "MaterialNo";
            this.MaterialNo.HeaderText = "原料编号";
            this.MaterialNo.Name = "MaterialNo";
            this.MaterialNo.ReadOnly = true;
            this.MaterialNo.Width = 120;
            // 
            // PartName
            // 
            this.PartName.DataPropertyName = "PartName";
            this.PartName.HeaderText = "原料名称";
            this.PartName.Name = "PartName";
            this.PartName.ReadOnly = true;
            this.PartName.Width = 200;
            // 
            // StorageQty
            // 
            this.StorageQty.DataPropertyName = "StorageQty";
            StorageQtyStyle.Format = "N2";
            this.StorageQty.DefaultCellStyle = StorageQtyStyle;
            this.StorageQty.HeaderText = "入料量";
            this.StorageQty.Name = "StorageQty";
            this.StorageQty.ReadOnly = true;
            this.StorageQty.Width = 100;
            // 
            // ConsumptionQty
            // 
            this.ConsumptionQty.DataPropertyName = "ConsumptionQty";
            ConsumptionQtyStyle.Format = "N2";
            this.ConsumptionQty.DefaultCellStyle = ConsumptionQtyStyle;
            this.ConsumptionQty.HeaderText = "用量";
            this.ConsumptionQty.Name = "ConsumptionQty";
            this.ConsumptionQty.ReadOnly = true;
            this.ConsumptionQty.Width = 100;
            // 
            // AdjustQty
            // 
            this.AdjustQty.DataPropertyName = "AdjustQty";
            AdjustQtyStyle.Format = "N2";
            this.AdjustQty.DefaultCellStyle = AdjustQtyStyle;
            this.AdjustQty.HeaderText = "调整量";
            this.AdjustQty.Name = "AdjustQty";
            this.AdjustQty.ReadOnly = true;
            this.AdjustQty.Width = 100;
            // 
            // StockQty
            // 
            this.StockQty.DataPropertyName = "StockQty";
            StockQtyStyle.Format = "N2";
            this.StockQty.DefaultCellStyle = StockQtyStyle;
            this.StockQty.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.StockQty.HeaderText = "当前存量";
            this.StockQty.Name = "StockQty";
            this.StockQty.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.cbDateRange);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Controls.Add(this.dtpTo);
            this.panel1.Controls.Add(this.dtpFrom);
            this.panel1.Controls.Add(this.txtMaterialNo);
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
            // txtMaterialNo
            // 
            this.txtMaterialNo.MaxLength = 50;
            this.txtMaterialNo.Location = new Point(113, 13);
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
            this.label2.Text = "统计时间";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(95, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "原料编号";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // frm_Rpt_MaterialStoring
            // 
            this.AcceptButton = this.btnQuery;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(961, 661);
            this.Controls.Add(this.dgvStoring);
            this.Controls.Add(this.panel1);
            this.Name = "frm_Rpt_MaterialStoring";
            this.Text = "原料用量盘存";
            this.Load += new System.EventHandler(this.frm_Rpt_MaterialStoring_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStoring)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
