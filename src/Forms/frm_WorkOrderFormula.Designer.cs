using System.Drawing;
using System.Windows.Forms;
namespace AutoWeighingSystem.Forms
{
    partial class frm_WorkOrderFormula
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DataGridView dgvWoFormula;
        private DataGridViewTextBoxColumn ScaleNo;
        private DataGridViewTextBoxColumn StepNo;
        private DataGridViewTextBoxColumn MaterialNo;
        private DataGridViewTextBoxColumn MaterialWeight;
        private DataGridViewTextBoxColumn Speed1;
        private DataGridViewTextBoxColumn DropDiff;
        private DataGridViewTextBoxColumn Tolerance;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvWoFormula = new System.Windows.Forms.DataGridView();
            this.ScaleNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StepNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWoFormula)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvWoFormula
            // 
            this.dgvWoFormula.AllowUserToAddRows = false;
            this.dgvWoFormula.AllowUserToDeleteRows = false;
            this.dgvWoFormula.AllowUserToResizeRows = false;
            this.dgvWoFormula.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvWoFormula.BackgroundColor = System.Drawing.Color.White;
            this.dgvWoFormula.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWoFormula.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ScaleNo,
            this.StepNo,
            this.MaterialNo,
            this.MaterialWeight,
            this.Speed1,
            this.DropDiff,
            this.Tolerance});
            this.dgvWoFormula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvWoFormula.Location = new System.Drawing.Point(0, 0);
            this.dgvWoFormula.Name = "dgvWoFormula";
            this.dgvWoFormula.ReadOnly = true;
            this.dgvWoFormula.RowHeadersVisible = false;
            this.dgvWoFormula.RowTemplate.Height = 23;
            this.dgvWoFormula.Size = new System.Drawing.Size(676, 476);
            this.dgvWoFormula.TabIndex = 1;
            // 
            // ScaleNo
            // 
            this.ScaleNo.DataPropertyName = "ScaleNo";
            this.ScaleNo.HeaderText = "磅秤序号";
            this.ScaleNo.Name = "ScaleNo";
            this.ScaleNo.ReadOnly = true;
            // 
            // StepNo
            // 
            this.StepNo.DataPropertyName = "StepNo";
            this.StepNo.HeaderText = "排料段序";
            this.StepNo.Name = "StepNo";
            this.StepNo.ReadOnly = true;
            // 
            // MaterialNo
            // 
            this.MaterialNo.DataPropertyName = "MaterialNo";
            this.MaterialNo.HeaderText = "原料编号";
            this.MaterialNo.Name = "MaterialNo";
            this.MaterialNo.ReadOnly = true;
            // 
            // MaterialWeight
            // 
            this.MaterialWeight.DataPropertyName = "MaterialWeight";
            dataGridViewCellStyle2.Format = "N2";
            this.MaterialWeight.DefaultCellStyle = dataGridViewCellStyle2;
            this.MaterialWeight.HeaderText = "原料重量";
            this.MaterialWeight.Name = "MaterialWeight";
            this.MaterialWeight.ReadOnly = true;
            // 
            // Speed1
            // 
            this.Speed1.DataPropertyName = "Speed1";
            dataGridViewCellStyle3.Format = "N2";
            this.Speed1.DefaultCellStyle = dataGridViewCellStyle3;
            this.Speed1.HeaderText = "一段速";
            this.Speed1.Name = "Speed1";
            this.Speed1.ReadOnly = true;
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            dataGridViewCellStyle4.Format = "N2";
            this.DropDiff.DefaultCellStyle = dataGridViewCellStyle4;
            this.DropDiff.HeaderText = "落差";
            this.DropDiff.Name = "DropDiff";
            this.DropDiff.ReadOnly = true;
            // 
            // Tolerance
            // 
            this.Tolerance.DataPropertyName = "Tolerance";
            dataGridViewCellStyle5.Format = "N2";
            this.Tolerance.DefaultCellStyle = dataGridViewCellStyle5;
            this.Tolerance.HeaderText = "超差";
            this.Tolerance.Name = "Tolerance";
            this.Tolerance.ReadOnly = true;
            // 
            // frm_WorkOrderFormula
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(676, 476);
            this.Controls.Add(this.dgvWoFormula);
            this.Name = "frm_WorkOrderFormula";
            this.Text = "工单配方及参数";
            this.Load += new System.EventHandler(this.frm_WorkOrderFormula_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWoFormula)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
