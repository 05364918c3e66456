namespace AutoWeighingSystem.Forms
{
	partial class frm_FormulaBlowdown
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
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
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
			// dgvCraft
			// 
			this.dgvCraft.AllowUserToAddRows = false;
			this.dgvCraft.AllowUserToDeleteRows = false;
			this.dgvCraft.AllowUserToResizeRows = false;
			this.dgvCraft.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvCraft.BackgroundColor = System.Drawing.Color.White;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvCraft.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvCraft.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvCraft.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.StepNo,
            this.ScaleNo,
            this.Interval});
			this.dgvCraft.ContextMenuStrip = this.cms1;
			this.dgvCraft.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvCraft.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dgvCraft.Location = new System.Drawing.Point(0, 0);
			this.dgvCraft.Name = "dgvCraft";
			this.dgvCraft.RowHeadersVisible = false;
			this.dgvCraft.RowTemplate.Height = 23;
			this.dgvCraft.Size = new System.Drawing.Size(373, 308);
			this.dgvCraft.TabIndex = 0;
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
			this.cms1.Size = new System.Drawing.Size(116, 26);
			// 
			// tsmiSave
			// 
			this.tsmiSave.Name = "tsmiSave";
			this.tsmiSave.Size = new System.Drawing.Size(115, 22);
			this.tsmiSave.Text = "存档(&S)";
			this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
			// 
			// frm_FormulaBlowdown
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(373, 308);
			this.Controls.Add(this.dgvCraft);
			this.Name = "frm_FormulaBlowdown";
			this.Text = "排料设置";
			this.Load += new System.EventHandler(this.frm_FormulaBlowdown_Load);
			((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvCraft)).EndInit();
			this.cms1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
