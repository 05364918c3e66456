/*
 * Shows the formula rows of one work order in a read-only grid. The constructor keeps the work
 * order number, and the Load handler fetches rows for it and binds them; on any error it shows the
 * message and sets the dialog result to Cancel.
 */
using AutoScale.BLL.AWS;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Forms.frmTemplates;
using System;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    public partial class frm_WorkOrderFormula : FrmTemp1
    {
        private string WorkOrderNo = string.Empty;


        public frm_WorkOrderFormula(string _WorkOrderNo)
        {
            WorkOrderNo = _WorkOrderNo;
            InitializeComponent();
        }


        private void frm_WorkOrderFormula_Load(object sender, EventArgs e)
        {
            try
            {
                B_WorkOrder bll = new B_WorkOrder();
                // Keeps the grid to the designer's columns, which bind to the data by
                // DataPropertyName; left on, every other data field would get its own column.
                dgvWoFormula.AutoGenerateColumns = false;
                dgvWoFormula.DataSource = bll.GetWorkOrderFormula(WorkOrderNo);
                SetLanguage();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
        }
    }
}
