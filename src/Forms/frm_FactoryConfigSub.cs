/*
 * Adds a menu permission entry. On OK, the three trimmed fields go to B_Config.AddMenuLevel, with
 * the level parsed as an int. FinishModified is then raised so subscribers can refresh, and the
 * dialog closes with OK.
 */
using System;
using System.Windows.Forms;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 新增菜单权限项（菜单名称 = ucMenu 的菜单项名）；存档后触发 FinishModified
    /// </summary>
    public partial class frm_FactoryConfigSub : FrmTemp1
    {
        public delegate void ParamEventArgs();
        public event ParamEventArgs FinishModified;

        public frm_FactoryConfigSub()
        {
            InitializeComponent();
        }

        private void frm_FactoryConfigSub_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                AutoScale.BLL.AWS.B_Config bllCfg = new AutoScale.BLL.AWS.B_Config();
                // int.Parse throws on an empty or non-numeric level such as "abc"; the catch shows
                // the message, nothing is stored and the dialog stays open.
                bllCfg.AddMenuLevel(txtMenuName.Text.Trim(), txtMenuHeader.Text.Trim(), int.Parse(txtLevelID.Text.Trim()));
                // Raised only after AddMenuLevel returns without throwing.
                if (FinishModified != null) FinishModified();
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
