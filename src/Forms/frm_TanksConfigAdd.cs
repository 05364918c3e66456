/*
 * Dialog that adds one bucket from four text boxes through B_TanksConfig.AddBucket, then raises
 * AfterAdd and closes with OK. Any failure, including an area number or PLC bucket number that is
 * not an integer, is shown in a message box and the dialog stays open.
 */
using System;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 新增料桶：存档后触发 AfterAdd，由调用者重新读取料桶
    /// </summary>
    public partial class frm_TanksConfigAdd : FrmTemp1
    {
        public delegate void ParamEventArgs();
        public event ParamEventArgs AfterAdd;

        public frm_TanksConfigAdd()
        {
            InitializeComponent();
        }

        private void frm_TanksConfigAdd_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                B_TanksConfig bt = new B_TanksConfig();
                // 区号、PLC桶号须为整数，否则在 catch 中提示
                bt.AddBucket(int.Parse(txtAreaNo.Text.Trim()), txtBucketGroup.Text.Trim(), txtBucketNo.Text.Trim(), int.Parse(txtPlcBucketNo.Text.Trim()));
                // Runs only after AddBucket succeeded, and before DialogResult closes the dialog,
                // so subscribers act while it is still open.
                if (AfterAdd != null) AfterAdd();
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
