namespace AutoWeighingSystem.Forms
{
    partial class frm_Formula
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
            this.dgvFormula = new System.Windows.Forms.DataGridView();
            this.FormulaGUID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SpecCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiBlowdown = new System.Windows.Forms.ToolStripMenuItem();
            this.dgvEntries = new System.Windows.Forms.DataGridView();
            this.ScaleNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StepNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Sequence = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAdd2 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSave2 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDelete2 = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormula)).BeginInit();
            this.cms1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEntries)).BeginInit();
            this.cms2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvFormula
            // 
            this.dgvFormula.AllowUserToAddRows = false;
            this.dgvFormula.AllowUserToDeleteRows = false;
            this.dgvFormula.AllowUserToResizeRows = false;
            this.dgvFormula.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvFormula.BackgroundColor = System.Drawing.Color.White;
            this.dgvFormula.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFormula.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FormulaGUID,
            this.FormulaNo,
            this.FormulaName,
            this.SpecCode});
            this.dgvFormula.ContextMenuStrip = this.cms1;
            this.dgvFormula.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvFormula.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvFormula.Location = new System.Drawing.Point(0, 0);
            this.dgvFormula.MultiSelect = false;
            this.dgvFormula.Name = "dgvFormula";
            this.dgvFormula.RowHeadersVisible = false;
            this.dgvFormula.RowTemplate.Height = 23;
            this.dgvFormula.Size = new System.Drawing.Size(740, 220);
            this.dgvFormula.TabIndex = 0;
            this.dgvFormula.CurrentCellChanged += new System.EventHandler(this.dgvFormula_CurrentCellChanged);
            this.dgvFormula.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            // 
            // FormulaGUID
            // 
            this.FormulaGUID.DataPropertyName = "FormulaGUID";
            this.FormulaGUID.HeaderText = "FormulaGUID";
            this.FormulaGUID.Name = "FormulaGUID";
            this.FormulaGUID.ReadOnly = true;
            this.FormulaGUID.Visible = false;
            // 
            // FormulaNo
            // 
            this.FormulaNo.DataPropertyName = "FormulaNo";
            this.FormulaNo.HeaderText = "配方编号";
            this.FormulaNo.Name = "FormulaNo";
            // 
            // FormulaName
            // 
            this.FormulaName.DataPropertyName = "FormulaName";
            this.FormulaName.HeaderText = "配方名称";
            this.FormulaName.Name = "FormulaName";
            // 
            // SpecCode
            // 
            this.SpecCode.DataPropertyName = "SpecCode";
            this.SpecCode.HeaderText = "规格";
            this.SpecCode.Name = "SpecCode";
            // 
            // cms1
            // 
            this.cms1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAdd,
            this.tsmiSave,
            this.tsmiDelete,
            this.tsmiBlowdown});
            this.cms1.Name = "cms1";
            this.cms1.Size = new System.Drawing.Size(142, 92);
            // 
            // tsmiAdd
            // 
            this.tsmiAdd.Name = "tsmiAdd";
            this.tsmiAdd.Size = new System.Drawing.Size(141, 22);
            this.tsmiAdd.Text = "新增(&A)";
            this.tsmiAdd.Click += new System.EventHandler(this.tsmiAdd_Click);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(141, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // tsmiDelete
            // 
            this.tsmiDelete.Name = "tsmiDelete";
            this.tsmiDelete.Size = new System.Drawing.Size(141, 22);
            this.tsmiDelete.Text = "删除(&D)";
            this.tsmiDelete.Click += new System.EventHandler(this.tsmiDelete_Click);
            // 
            // tsmiBlowdown
            // 
            this.tsmiBlowdown.Name = "tsmiBlowdown";
            this.tsmiBlowdown.Size = new System.Drawing.Size(141, 22);
            this.tsmiBlowdown.Text = "排料设置(&B)";
            this.tsmiBlowdown.Click += new System.EventHandler(this.tsmiBlowdown_Click);
            // 
            // dgvEntries
            // 
            this.dgvEntries.AllowUserToAddRows = false;
            this.dgvEntries.AllowUserToDeleteRows = false;
            this.dgvEntries.AllowUserToResizeRows = false;
            this.dgvEntries.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvEntries.BackgroundColor = System.Drawing.Color.White;
            this.dgvEntries.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvEntries.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ScaleNo,
            this.StepNo,
            this.Sequence,
            this.MaterialNo,
            this.MaterialWeight,
            this.Speed1,
            this.DropDiff,
            this.Tolerance});
            this.dgvEntries.ContextMenuStrip = this.cms2;
            this.dgvEntries.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvEntries.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvEntries.Location = new System.Drawing.Point(0, 220);
            this.dgvEntries.Name = "dgvEntries";
            this.dgvEntries.RowHeadersVisible = false;
            this.dgvEntries.RowTemplate.Height = 23;
            this.dgvEntries.Size = new System.Drawing.Size(740, 340);
            this.dgvEntries.TabIndex = 1;
            this.dgvEntries.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            // 
            // ScaleNo
            // 
            this.ScaleNo.DataPropertyName = "ScaleNo";
            this.ScaleNo.HeaderText = "磅秤序号";
            this.ScaleNo.Name = "ScaleNo";
            // 
            // StepNo
            // 
            this.StepNo.DataPropertyName = "StepNo";
            this.StepNo.HeaderText = "排料段序";
            this.StepNo.Name = "StepNo";
            // 
            // Sequence
            // 
            this.Sequence.DataPropertyName = "Sequence";
            this.Sequence.HeaderText = "顺序";
            this.Sequence.Name = "Sequence";
            // 
            // MaterialNo
            // 
            this.MaterialNo.DataPropertyName = "MaterialNo";
            this.MaterialNo.HeaderText = "物料编号";
            this.MaterialNo.Name = "MaterialNo";
            // 
            // MaterialWeight
            // 
            this.MaterialWeight.DataPropertyName = "MaterialWeight";
            this.MaterialWeight.HeaderText = "重量";
            this.MaterialWeight.Name = "MaterialWeight";
            // 
            // Speed1
            // 
            this.Speed1.DataPropertyName = "Speed1";
            this.Speed1.HeaderText = "一段速";
            this.Speed1.Name = "Speed1";
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            this.DropDiff.HeaderText = "落差";
            this.DropDiff.Name = "DropDiff";
            // 
            // Tolerance
            // 
            this.Tolerance.DataPropertyName = "Tolerance";
            this.Tolerance.HeaderText = "允差";
            this.Tolerance.Name = "Tolerance";
            // 
            // cms2
            // 
            this.cms2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAdd2,
            this.tsmiSave2,
            this.tsmiDelete2});
            this.cms2.Name = "cms2";
            this.cms2.Size = new System.Drawing.Size(118, 70);
            // 
            // tsmiAdd2
            // 
            this.tsmiAdd2.Name = "tsmiAdd2";
            this.tsmiAdd2.Size = new System.Drawing.Size(117, 22);
            this.tsmiAdd2.Text = "新增(&A)";
            this.tsmiAdd2.Click += new System.EventHandler(this.tsmiAdd2_Click);
            // 
            // tsmiSave2
            // 
            this.tsmiSave2.Name = "tsmiSave2";
            this.tsmiSave2.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave2.Text = "存档(&S)";
            this.tsmiSave2.Click += new System.EventHandler(this.tsmiSave2_Click);
            // 
            // tsmiDelete2
            // 
            this.tsmiDelete2.Name = "tsmiDelete2";
            this.tsmiDelete2.Size = new System.Drawing.Size(117, 22);
            this.tsmiDelete2.Text = "删除(&D)";
            this.tsmiDelete2.Click += new System.EventHandler(this.tsmiDelete2_Click);
            // 
            // frm_Formula
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(740, 560);
            this.Controls.Add(this.dgvEntries);
            this.Controls.Add(this.dgvFormula);
            this.Name = "frm_Formula";
            this.Text = "配方资料";
            this.Load += new System.EventHandler(this.frm_Formula_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormula)).EndInit();
            this.cms1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvEntries)).EndInit();
            this.cms2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvFormula;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaGUID;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaName;
        private System.Windows.Forms.DataGridViewTextBoxColumn SpecCode;
        private System.Windows.Forms.ContextMenuStrip cms1;
        private System.Windows.Forms.ToolStripMenuItem tsmiAdd;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelete;
        private System.Windows.Forms.ToolStripMenuItem tsmiBlowdown;
        private System.Windows.Forms.DataGridView dgvEntries;
        private System.Windows.Forms.DataGridViewTextBoxColumn ScaleNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn StepNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Sequence;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed1;
        private System.Windows.Forms.DataGridViewTextBoxColumn DropDiff;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tolerance;
        private System.Windows.Forms.ContextMenuStrip cms2;
        private System.Windows.Forms.ToolStripMenuItem tsmiAdd2;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave2;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelete2;
    }
}
