namespace AutoWeighingSystem.Forms
{
    partial class frm_MaterialAndTanks
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dgvBucket = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AreaNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketGroup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PartNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSelectPN = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiClearPN = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiModifyMGN = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBucket)).BeginInit();
            this.cms1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvBucket
            // 
            this.dgvBucket.AllowUserToAddRows = false;
            this.dgvBucket.AllowUserToDeleteRows = false;
            this.dgvBucket.AllowUserToResizeRows = false;
            this.dgvBucket.BackgroundColor = System.Drawing.Color.White;
            this.dgvBucket.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBucket.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.AreaNo,
            this.BucketGroup,
            this.BucketNo,
            this.PartNo});
            this.dgvBucket.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBucket.Location = new System.Drawing.Point(0, 0);
            this.dgvBucket.MultiSelect = false;
            this.dgvBucket.Name = "dgvBucket";
            this.dgvBucket.ReadOnly = true;
            this.dgvBucket.RowHeadersVisible = false;
            this.dgvBucket.RowTemplate.Height = 23;
            this.dgvBucket.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvBucket.Size = new System.Drawing.Size(554, 557);
            this.dgvBucket.TabIndex = 2;
            this.dgvBucket.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvBucket_CellMouseDoubleClick);
            this.dgvBucket.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvBucket_CellMouseDown);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.Frozen = true;
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            // 
            // AreaNo
            // 
            this.AreaNo.DataPropertyName = "AreaNo";
            this.AreaNo.HeaderText = "原料区号";
            this.AreaNo.Name = "AreaNo";
            this.AreaNo.ReadOnly = true;
            // 
            // BucketGroup
            // 
            this.BucketGroup.DataPropertyName = "BucketGroup";
            this.BucketGroup.HeaderText = "料桶组号";
            this.BucketGroup.Name = "BucketGroup";
            this.BucketGroup.ReadOnly = true;
            // 
            // BucketNo
            // 
            this.BucketNo.DataPropertyName = "BucketNo";
            this.BucketNo.HeaderText = "料桶编号";
            this.BucketNo.Name = "BucketNo";
            this.BucketNo.ReadOnly = true;
            // 
            // PartNo
            // 
            this.PartNo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.PartNo.DataPropertyName = "PartNo";
            this.PartNo.HeaderText = "物料编号";
            this.PartNo.Name = "PartNo";
            this.PartNo.ReadOnly = true;
            this.PartNo.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PartNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cms1
            // 
            this.cms1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSelectPN,
            this.tsmiClearPN,
            this.tsmiModifyMGN});
            this.cms1.Name = "cms1";
            this.cms1.Size = new System.Drawing.Size(169, 92);
            // 
            // tsmiSelectPN
            // 
            this.tsmiSelectPN.Name = "tsmiSelectPN";
            this.tsmiSelectPN.Size = new System.Drawing.Size(168, 22);
            this.tsmiSelectPN.Text = "选取物料(&S)";
            this.tsmiSelectPN.Click += new System.EventHandler(this.tsmiSelectPN_Click);
            // 
            // tsmiClearPN
            // 
            this.tsmiClearPN.Name = "tsmiClearPN";
            this.tsmiClearPN.Size = new System.Drawing.Size(168, 22);
            this.tsmiClearPN.Text = "清空物料(&C)";
            this.tsmiClearPN.Click += new System.EventHandler(this.tsmiClearPN_Click);
            // 
            // tsmiModifyMGN
            // 
            this.tsmiModifyMGN.Name = "tsmiModifyMGN";
            this.tsmiModifyMGN.Size = new System.Drawing.Size(168, 22);
            this.tsmiModifyMGN.Text = "料桶组号修改(M)";
            this.tsmiModifyMGN.Click += new System.EventHandler(this.tsmiModifyMGN_Click);
            // 
            // frm_MaterialAndTanks
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(554, 557);
            this.Controls.Add(this.dgvBucket);
            this.Name = "frm_MaterialAndTanks";
            this.Text = "原料和料桶";
            this.Load += new System.EventHandler(this.frm_MaterialAndTanks_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBucket)).EndInit();
            this.cms1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvBucket;
        private System.Windows.Forms.ContextMenuStrip cms1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSelectPN;
        private System.Windows.Forms.ToolStripMenuItem tsmiClearPN;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn AreaNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketGroup;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn PartNo;
        private System.Windows.Forms.ToolStripMenuItem tsmiModifyMGN;
    }
}
