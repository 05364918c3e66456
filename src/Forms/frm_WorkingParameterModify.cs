/*
 * Shows the working parameters of the current work order in a grid, where only Speed1, DropDiff
 * and Tolerance can be edited, and writes changed rows back. On load, bindDgv takes the work order
 * number from SystemClass.RealTimeValue.currentProductionNotify and fills dtWorkingParameter
 * through bm. Saving from the context menu first commits any pending edit. It then turns each
 * modified row into a FormulaEntryModel, sends the list through bm, raises AfterModify with the
 * work order number and reloads the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoScale.Common;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Forms
{
    public partial class frm_WorkingParameterModify : AutoWeighingSystem.Forms.frmTemplates.FrmTemp1
    {
        B_MainForm bm = new B_MainForm();
        public delegate void ParamEventArgs(string s);
        private ParamEventArgs ewm;
        public event ParamEventArgs AfterModify
        {
            add
            {
                // Lock-free add: combines onto the current delegate and retries if another thread
                // replaced ewm between the read and the CompareExchange.
                ParamEventArgs mW2;
                ParamEventArgs ewm2 = this.ewm;
                do
                {
                    mW2 = ewm2;
                    ParamEventArgs mW3 = (ParamEventArgs)Delegate.Combine(mW2, value);
                    ewm2 = Interlocked.CompareExchange<ParamEventArgs>(ref this.ewm, mW3, mW2);
                }
                while ((ewm2 != mW2));
            }
            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove instead of Combine.
                ParamEventArgs mW2;
                ParamEventArgs ewm2 = this.ewm;
                do
                {
                    mW2 = ewm2;
                    ParamEventArgs mW3 = (ParamEventArgs)Delegate.Remove(mW2, value);
                    ewm2 = Interlocked.CompareExchange<ParamEventArgs>(ref this.ewm, mW3, mW2);
                }
                while ((ewm2 != mW2));
            }
        }
        public frm_WorkingParameterModify()
        {
            InitializeComponent();
        }
        DataTable dtWorkingParameter = new DataTable();

        private void frm_WorkingParameterModify_Load(object sender, EventArgs e)
        {
            this.SetLanguage();
            this.bindDgv();
        }
        /// <summary>
        /// Stays empty, or keeps the previous value, when the current production notice has no work
        /// order number.
        /// </summary>
        string wo = String.Empty;
        private void bindDgv()
        {
            try{
                if (SystemClass.RealTimeValue.currentProductionNotify.WorkOrderNo != null)
                    wo = SystemClass.RealTimeValue.currentProductionNotify.WorkOrderNo;
                // Replacing the table on each reload resets every row state, so the next save
                // sends only rows edited after this load.
                dtWorkingParameter = bm.GetWorkingParameter(wo);
                dgvWorkingParameter.AutoGenerateColumns = false;
                dgvWorkingParameter.DataSource = dtWorkingParameter;
            }catch(Exception ex){
                MessageBox.Show(ex.Message);
            }
        }

        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                if(dgvWorkingParameter.Rows.Count>0)
                {
                    // These three calls push the cell still being edited into the DataTable.
                    // Without them the last edit would not be marked Modified and the filter below
                    // would skip it.
                    this.Validate();
                    dgvWorkingParameter.EndEdit();
                    this.BindingContext[dtWorkingParameter].EndCurrentEdit();
                    List<FormulaEntryModel> feml = new List<FormulaEntryModel>();
                    DataView dv = new DataView(dtWorkingParameter);
                    // Only rows whose values changed since loading are collected; unedited rows
                    // are not sent.
                    dv.RowStateFilter = DataViewRowState.ModifiedCurrent;
                    foreach (DataRowView drv in dv)
                    {
                        FormulaEntryModel fem = new FormulaEntryModel();
                        // A blank or non-numeric value makes Parse throw before
                        // UpdateWorkingParameter is called, so nothing from this save is written.
                        fem.id = int.Parse(drv["id"].ToString());
                        fem.MFormulaGUID = drv["FormulaGUID"].ToString();
                        fem.Speed1 = decimal.Parse(drv["Speed1"].ToString());
                        fem.DropDiff = decimal.Parse(drv["DropDiff"].ToString());
                        fem.Tolerance = decimal.Parse(drv["Tolerance"].ToString());
                        fem.MaterialNo = drv["MaterialNo"].ToString();
                        fem.StepNo = int.Parse(drv["StepNo"].ToString());
                        feml.Add(fem);
                    }
                    bm.UpdateWorkingParameter(feml);
                    // Subscribers receive the work order number only after the update call returns
                    // without throwing.
                    if (ewm != null) ewm(wo);
                    bindDgv();
                }
            }catch(Exception ex){
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Conversion failures when the grid commits a value land here, and only the exception
        /// message is shown.
        /// </summary>
        private void dgvWorkingParameter_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        private void dgvWorkingParameter_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            try
            {
                string sColumnName = dgvWorkingParameter.Columns[e.ColumnIndex].Name;
                if (sColumnName== "Speed1" || sColumnName== "DropDiff"
                    || sColumnName== "Tolerance" )
                {
                    // Cancelling keeps focus in the cell, so the three editable columns cannot be
                    // left blank.
                    if(string.IsNullOrWhiteSpace(e.FormattedValue.ToString()))
                        e.Cancel = true;
                }
            }catch(Exception ex){
                MessageBox.Show(ex.Message);
            }
        }
    }
}
