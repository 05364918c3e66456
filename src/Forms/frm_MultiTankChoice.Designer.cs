using System.Drawing;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    partial class frm_MultiTankChoice
    {
        private System.ComponentModel.IContainer components = null;
        private DataGridView dgvTanks;
        private DataGridViewTextBoxColumn PartNo;
        private DataGridViewTextBoxColumn AreaNo;
        private DataGridViewTextBoxColumn BucketGroup;
        private DataGridViewTextBoxColumn BucketNo;
        private DataGridViewTextBoxColumn Qty;
        private DataGridViewCheckBoxColumn InService;
        private ContextMenuStrip cms1;
        private ToolStripMenuItem tsmiSave;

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
            DataGridViewCellStyle qtyStyle = new DataGridViewCellStyle();
            this.dgvTanks = new DataGridView();
            this.PartNo = new DataGridViewTextBoxColumn();
            this.AreaNo = new DataGridViewTextBoxColumn();
            this.BucketGroup = new DataGridViewTextBoxColumn();
            this.BucketNo = new DataGridViewTextBoxColumn();
            this.Qty = new DataGridViewTextBoxColumn();
            this.InService = new DataGridViewCheckBoxColumn();
            this.cms1 = new ContextMenuStrip(this.components);
            this.tsmiSave = new ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTanks)).BeginInit();
            this.cms1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvTanks
            // 
            this.dgvTanks.AllowUserToAddRows = false;
            this.dgvTanks.AllowUserToDeleteRows = false;
            this.dgvTanks.AllowUserToResizeRows = false;
            this.dgvTanks.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvTanks.BackgroundColor = Color.White;
            this.dgvTanks.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTanks.Columns.AddRange(new DataGridViewColumn[] {
                this.PartNo,
                this.AreaNo,
                this.BucketGroup,
                this.BucketNo,
                this.Qty,
                this.InService});
            this.dgvTanks.ContextMenuStrip = this.cms1;
            this.dgvTanks.Dock = DockStyle.Fill;
            this.dgvTanks.Location = new Point(0, 0);
            this.dgvTanks.Name = "dgvTanks";
            this.dgvTanks.RowHeadersVisible = false;
            this.dgvTanks.RowTemplate.Height = 23;
            this.dgvTanks.Size = new Size(551, 527);
            this.dgvTanks.TabIndex = 0;
            this.dgvTanks.CellValueChanged += new DataGridViewCellEventHandler(this.dgvTanks_CellValueChanged);
            this.dgvTanks.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvTanks_CurrentCellDirtyStateChanged);
            // 
            // PartNo
            // 
            this.PartNo.DataPropertyName = "PartNo";
            this.PartNo.HeaderText = "原料编号";
            this.PartNo.Name = "PartNo";
            this.PartNo.ReadOnly = true;
            // 
            // AreaNo
            // 
            this.AreaNo.DataPropertyName = "AreaNo";
            this.AreaNo.HeaderText = "区号";
            this.AreaNo.Name = "AreaNo";
            this.AreaNo.ReadOnly = true;
            // 
            // BucketGroup
            // 
            this.BucketGroup.DataPropertyName = "BucketGroup";
            this.BucketGroup.HeaderText = "料槽组别";
            this.BucketGroup.Name = "BucketGroup";
            this.BucketGroup.ReadOnly = true;
            // 
            // BucketNo
            // 
            this.BucketNo.DataPropertyName = "BucketNo";
            this.BucketNo.HeaderText = "料槽编号";
            this.BucketNo.Name = "BucketNo";
            this.BucketNo.ReadOnly = true;
            // 
            // Qty
            // 
            this.Qty.DataPropertyName = "Qty";
            qtyStyle.Format = "N2";
            this.Qty.DefaultCellStyle = qtyStyle;
            this.Qty.HeaderText = "存量";
            this.Qty.Name = "Qty";
            this.Qty.ReadOnly = true;
            // 
            // InService
            // 
            this.InService.DataPropertyName = "InService";
            this.InService.HeaderText = "服务中";
            this.InService.Name = "InService";
            // 
            // cms1
            // 
            this.cms1.Items.AddRange(new ToolStripItem[] {
                this.tsmiSave});
            this.cms1.Name = "cms1";
            this.cms1.Size = new Size(116, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new Size(115, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // frm_MultiTankChoice
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(551, 527);
            this.Controls.Add(this.dgvTanks);
            this.Name = "frm_MultiTankChoice";
            this.Text = "多槽服务配置";
            this.Load += new System.EventHandler(this.frm_MultiTankChoice_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTanks)).EndInit();
            this.cms1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
