namespace AutoWeighingSystem.Forms
{
    partial class frm_SystemConfig2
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.cbFormula = new System.Windows.Forms.ComboBox();
            this.dgvCraft = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StepNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ScaleNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Interval = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCraft)).BeginInit();
            this.cms1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "配方：";
            // 
            // cbFormula
            // 
            this.cbFormula.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFormula.Location = new System.Drawing.Point(70, 11);
            this.cbFormula.Name = "cbFormula";
            this.cbFormula.Size = new System.Drawing.Size(200, 20);
            this.cbFormula.TabIndex = 1;
            this.cbFormula.SelectedIndexChanged += new System.EventHandler(this.cbFormula_SelectedIndexChanged);
            // 
            // dgvCraft
            // 
            this.dgvCraft.AllowUserToAddRows = false;
            this.dgvCraft.AllowUserToDeleteRows = false;
            this.dgvCraft.AllowUserToResizeRows = false;
            this.dgvCraft.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvCraft.BackgroundColor = System.Drawing.Color.White;
            this.dgvCraft.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCraft.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.StepNo,
            this.ScaleNo,
            this.Interval});
            this.dgvCraft.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvCraft.ContextMenuStrip = this.cms1;
            this.dgvCraft.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvCraft.Location = new System.Drawing.Point(0, 40);
            this.dgvCraft.MultiSelect = false;
            this.dgvCraft.Name = "dgvCraft";
            this.dgvCraft.RowHeadersVisible = false;
            this.dgvCraft.RowTemplate.Height = 23;
            this.dgvCraft.Size = new System.Drawing.Size(373, 308);
            this.dgvCraft.TabIndex = 2;
            this.dgvCraft.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvCraft_DataError);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            // 
            // StepNo
            // 
            this.StepNo.DataPropertyName = "StepNo";
            this.StepNo.HeaderText = "排料段序";
            this.StepNo.Name = "StepNo";
            this.StepNo.ReadOnly = true;
            // 
            // ScaleNo
            // 
            this.ScaleNo.DataPropertyName = "ScaleNo";
            this.ScaleNo.HeaderText = "磅秤序号";
            this.ScaleNo.Name = "ScaleNo";
            this.ScaleNo.ReadOnly = true;
            // 
            // Interval
            // 
            this.Interval.DataPropertyName = "Interval";
            this.Interval.HeaderText = "排料延时";
            this.Interval.Name = "Interval";
            // 
            // cms1
            // 
            this.cms1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave});
            this.cms1.Name = "cms1";
            this.cms1.Size = new System.Drawing.Size(118, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(117, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // frm_SystemConfig2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(373, 348);
            this.Controls.Add(this.dgvCraft);
            this.Controls.Add(this.cbFormula);
            this.Controls.Add(this.label1);
            this.Name = "frm_SystemConfig2";
            this.Text = "冲洗参数设置";
            this.Load += new System.EventHandler(this.frm_SystemConfig2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCraft)).EndInit();
            this.cms1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbFormula;
        private System.Windows.Forms.DataGridView dgvCraft;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn StepNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ScaleNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Interval;
        private System.Windows.Forms.ContextMenuStrip cms1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
    }
}
