namespace AutoWeighingSystem.Forms
{
    partial class frm_TanksConfig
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.dgvTanks = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AreaNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketGroup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PlcBucketNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EditTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.dgvChannels = new System.Windows.Forms.DataGridView();
            this.id2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChannelType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChannelNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketID = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.EditTime2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTanks)).BeginInit();
            this.cms1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvChannels)).BeginInit();
            this.cms2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(530, 603);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.dgvTanks);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(522, 577);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "料桶配置";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // dgvTanks
            // 
            this.dgvTanks.AllowUserToAddRows = false;
            this.dgvTanks.AllowUserToDeleteRows = false;
            this.dgvTanks.AllowUserToResizeRows = false;
            this.dgvTanks.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvTanks.BackgroundColor = System.Drawing.Color.White;
            this.dgvTanks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTanks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.AreaNo,
            this.BucketGroup,
            this.BucketNo,
            this.PlcBucketNo,
            this.EditTime});
            this.dgvTanks.ContextMenuStrip = this.cms1;
            this.dgvTanks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvTanks.Location = new System.Drawing.Point(3, 3);
            this.dgvTanks.MultiSelect = false;
            this.dgvTanks.Name = "dgvTanks";
            this.dgvTanks.ReadOnly = true;
            this.dgvTanks.RowHeadersVisible = false;
            this.dgvTanks.RowTemplate.Height = 23;
            this.dgvTanks.Size = new System.Drawing.Size(516, 571);
            this.dgvTanks.TabIndex = 0;
            this.dgvTanks.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTanks_CellContentClick);
            this.dgvTanks.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvTanks_CellMouseDown);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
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
            this.BucketGroup.HeaderText = "料桶组号";
            this.BucketGroup.Name = "BucketGroup";
            this.BucketGroup.ReadOnly = true;
            // 
            // BucketNo
            // 
            this.BucketNo.DataPropertyName = "BucketNo";
            this.BucketNo.HeaderText = "桶号";
            this.BucketNo.Name = "BucketNo";
            this.BucketNo.ReadOnly = true;
            // 
            // PlcBucketNo
            // 
            this.PlcBucketNo.DataPropertyName = "PlcBucketNo";
            this.PlcBucketNo.HeaderText = "PLC桶号";
            this.PlcBucketNo.Name = "PlcBucketNo";
            this.PlcBucketNo.ReadOnly = true;
            // 
            // EditTime
            // 
            this.EditTime.DataPropertyName = "EditTime";
            this.EditTime.HeaderText = "编辑时间";
            this.EditTime.Name = "EditTime";
            this.EditTime.ReadOnly = true;
            // 
            // cms1
            // 
            this.cms1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAdd,
            this.tsmiDelete});
            this.cms1.Name = "cms1";
            this.cms1.Size = new System.Drawing.Size(118, 48);
            // 
            // tsmiAdd
            // 
            this.tsmiAdd.Name = "tsmiAdd";
            this.tsmiAdd.Size = new System.Drawing.Size(117, 22);
            this.tsmiAdd.Text = "新增(&A)";
            this.tsmiAdd.Click += new System.EventHandler(this.tsmiAdd_Click);
            // 
            // tsmiDelete
            // 
            this.tsmiDelete.Name = "tsmiDelete";
            this.tsmiDelete.Size = new System.Drawing.Size(117, 22);
            this.tsmiDelete.Text = "删除(&D)";
            this.tsmiDelete.Click += new System.EventHandler(this.tsmiDelete_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.dgvChannels);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(522, 577);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "管道配置";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // dgvChannels
            // 
            this.dgvChannels.AllowUserToAddRows = false;
            this.dgvChannels.AllowUserToDeleteRows = false;
            this.dgvChannels.AllowUserToResizeRows = false;
            this.dgvChannels.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvChannels.BackgroundColor = System.Drawing.Color.White;
            this.dgvChannels.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvChannels.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id2,
            this.ChannelType,
            this.ChannelNo,
            this.BucketID,
            this.EditTime2});
            this.dgvChannels.ContextMenuStrip = this.cms2;
            this.dgvChannels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvChannels.Location = new System.Drawing.Point(3, 3);
            this.dgvChannels.MultiSelect = false;
            this.dgvChannels.Name = "dgvChannels";
            this.dgvChannels.RowHeadersVisible = false;
            this.dgvChannels.RowTemplate.Height = 23;
            this.dgvChannels.Size = new System.Drawing.Size(516, 571);
            this.dgvChannels.TabIndex = 0;
            this.dgvChannels.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvChannels_CellEndEdit);
            this.dgvChannels.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvChannels_DataError);
            // 
            // id2
            // 
            this.id2.DataPropertyName = "id";
            this.id2.HeaderText = "id";
            this.id2.Name = "id2";
            this.id2.ReadOnly = true;
            this.id2.Visible = false;
            // 
            // ChannelType
            // 
            this.ChannelType.DataPropertyName = "ChannelType";
            this.ChannelType.HeaderText = "管道类型";
            this.ChannelType.Name = "ChannelType";
            this.ChannelType.ReadOnly = true;
            // 
            // ChannelNo
            // 
            this.ChannelNo.DataPropertyName = "ChannelNo";
            this.ChannelNo.HeaderText = "管道编号";
            this.ChannelNo.Name = "ChannelNo";
            this.ChannelNo.ReadOnly = true;
            // 
            // BucketID
            // 
            this.BucketID.DataPropertyName = "BucketID";
            dataGridViewCellStyle3.NullValue = "0";
            this.BucketID.DefaultCellStyle = dataGridViewCellStyle3;
            this.BucketID.HeaderText = "桶号";
            this.BucketID.Name = "BucketID";
            // 
            // EditTime2
            // 
            this.EditTime2.DataPropertyName = "EditTime";
            this.EditTime2.HeaderText = "编辑时间";
            this.EditTime2.Name = "EditTime2";
            this.EditTime2.ReadOnly = true;
            this.EditTime2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.EditTime2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cms2
            // 
            this.cms2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave});
            this.cms2.Name = "cms2";
            this.cms2.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // frm_TanksConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 603);
            this.Controls.Add(this.tabControl1);
            this.Name = "frm_TanksConfig";
            this.Text = "料桶与管道";
            this.Load += new System.EventHandler(this.frm_TanksConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTanks)).EndInit();
            this.cms1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvChannels)).EndInit();
            this.cms2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.DataGridView dgvTanks;
        private System.Windows.Forms.ContextMenuStrip cms1;
        private System.Windows.Forms.ToolStripMenuItem tsmiAdd;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelete;
        private System.Windows.Forms.DataGridView dgvChannels;
        private System.Windows.Forms.DataGridViewTextBoxColumn id2;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChannelType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChannelNo;
        private System.Windows.Forms.DataGridViewComboBoxColumn BucketID;
        private System.Windows.Forms.DataGridViewTextBoxColumn EditTime2;
        private System.Windows.Forms.ContextMenuStrip cms2;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn AreaNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketGroup;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn PlcBucketNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn EditTime;
    }
}
