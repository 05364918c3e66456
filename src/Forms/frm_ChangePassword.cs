/*
 * Lets the logged-in user change their password. On load, the read-only user-name box is filled
 * from Mtd.UserName. On OK, the two new entries must match before B_MainForm.ChangePassword is
 * asked to check the old password and store the new one. Each message comes from the dtLang row
 * whose ControlName holds a code, with the Chinese text as fallback when no row matches.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 变更当前登入用户的密码，须先核对旧密码
    /// </summary>
    public partial class frm_ChangePassword : FrmTemp1
    {
        public frm_ChangePassword()
        {
            InitializeComponent();
        }

        private void frm_ChangePassword_Load(object sender, EventArgs e)
        {
            SetLanguage();
            txtUserName.Text = AutoWeighingSystem.Common.Mtd.UserName;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                DataRow[] dr;
                // The match is checked before the business layer is called, so entries such as
                // "abc" and "abd" stop here and no change is attempted.
                if (txtNewPassword.Text != txtNewPassword2.Text)
                {
                    dr = dtLang.Select("ControlName='W0603'");
                    MessageBox.Show(dr.Length > 0 ? dr[0]["ControlText"].ToString() : "两次输入的新密码不一致");
                    txtNewPassword2.Focus();
                    return;
                }
                B_MainForm bll = new B_MainForm();
                // A false result is reported as a wrong old password. The user name sent is
                // Mtd.UserName, not the text box.
                if (!bll.ChangePassword(AutoWeighingSystem.Common.Mtd.UserName, txtOldPassword.Text, txtNewPassword.Text))
                {
                    dr = dtLang.Select("ControlName='W0602'");
                    MessageBox.Show(dr.Length > 0 ? dr[0]["ControlText"].ToString() : "旧密码错误");
                    txtOldPassword.Focus();
                    txtOldPassword.SelectAll();
                    return;
                }
                dr = dtLang.Select("ControlName='W0140'");
                MessageBox.Show(dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行成功");
                // Only success sets DialogResult, which closes the modal dialog; every failure
                // path leaves it open for another try.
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
