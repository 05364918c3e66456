/*
 * For each raw material stocked in several tanks, the user picks the one tank that supplies it by
 * ticking InService in a grid bound to GetMultiTanks. Ticking a tank unticks that material's other
 * tanks at once. Save refuses to proceed unless every PartNo has exactly one ticked row. After
 * SaveMultiTankChoice the grid reloads and AfterModify is raised.
 */
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 多槽服務配置：同一原料放在多个料槽时，选定由哪一个料槽供料（InService）
    /// </summary>
    public partial class frm_MultiTankChoice : FrmTemp1
    {
        /// <summary>
        /// Parameterless callback type for AfterModify, which is raised only after a successful
        /// save.
        /// </summary>
        public delegate void ParamEventArgs();
        /// <summary>
        /// 存档后通知，料槽服务已改变
        /// </summary>
        public event ParamEventArgs AfterModify;

        DataTable dtTanks = new DataTable();

        public frm_MultiTankChoice()
        {
            InitializeComponent();
        }

        private void frm_MultiTankChoice_Load(object sender, EventArgs e)
        {
            bindDgv();
            this.SetLanguage();
        }

        private void bindDgv()
        {
            try
            {
                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                dtTanks = bll.GetMultiTanks();
                dgvTanks.AutoGenerateColumns = false;
                dgvTanks.DataSource = dtTanks;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Without this commit, a checkbox's new value reaches CellValueChanged only when the cell
        /// loses focus.
        /// </summary>
        private void dgvTanks_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // 勾选即提交，好让同原料的其他料槽立刻取消
            if (dgvTanks.IsCurrentCellDirty) dgvTanks.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgvTanks_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || dgvTanks.Columns[e.ColumnIndex].Name != "InService") return;
            DataGridViewRow row = dgvTanks.Rows[e.RowIndex];
            // Only ticking reacts here. Setting another row to false below fires this handler
            // again for that row, which then returns here, so the handler does not loop.
            if (!Convert.ToBoolean(row.Cells["InService"].Value)) return;
            // 一种原料只由一个料槽服务
            foreach (DataGridViewRow other in dgvTanks.Rows)
            {
                // Example: PartNo A sits in tanks 1 and 2 with tank 1 ticked; ticking tank 2 sets
                // tank 1 to false.
                if (other.Index != row.Index && other.Cells["PartNo"].Value.ToString() == row.Cells["PartNo"].Value.ToString()
                    && Convert.ToBoolean(other.Cells["InService"].Value))
                    other.Cells["InService"].Value = false;
            }
        }

        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                this.Validate();
                dgvTanks.EndEdit();
                // EndCurrentEdit pushes the current row's edit into its DataRow, so the check
                // below reads the ticked value.
                dgvTanks.BindingContext[dtTanks].EndCurrentEdit();
                // 每种原料须且仅须一个料槽服务
                var noService = dtTanks.Rows.Cast<DataRow>().GroupBy(r => r["PartNo"].ToString())
                    .Where(g => g.Count(r => Convert.ToBoolean(r["InService"])) != 1).Select(g => g.Key).ToList();
                // Example: if A has no ticked tank and loaded data gives B two, the counts are 0
                // and 2, so the message ends ": A,B" and nothing is saved.
                if (noService.Count > 0)
                {
                    DataRow[] dr = dtLang.Select("ControlName='W0607'");
                    string msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "每种原料须指定一个服务料槽";
                    MessageBox.Show(msg + ": " + string.Join(",", noService));
                    return;
                }
                B_MaterialAndTanks bll = new B_MaterialAndTanks();
                bll.SaveMultiTankChoice(dtTanks, dgvTanks);
                this.bindDgv();
                // Subscribers are notified after the reload and before the success message.
                if (this.AfterModify != null) this.AfterModify();

                DataRow[] d = dtLang.Select("ControlName='W0140'");
                string info = d.Length > 0 ? d[0]["ControlText"].ToString() : "执行成功";
                MessageBox.Show(info);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
