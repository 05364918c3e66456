/*
 * Login dialog that checks the entered name and password with B_MainForm.UserLogin. On no match it
 * shows a language-table message and reselects the password for retyping. On a match it stores the
 * first row's user name and level in the static Mtd fields, raises AfterLogin and closes with OK.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 登入：用户与密码对照 Users 表，通过后设定当前用户及其权限等级
    /// </summary>
    public partial class frm_UserLogin : FrmTemp1
    {
        public delegate void ParamEventArgs();
        /// <summary>
        /// 登入成功后、对话框关闭前触发
        /// </summary>
        public event ParamEventArgs AfterLogin;

        public frm_UserLogin()
        {
            InitializeComponent();
        }

        private void frm_UserLogin_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                B_MainForm bll = new B_MainForm();
                // The name is trimmed but the password is not, so leading or trailing spaces count
                // as part of it.
                DataTable dt = bll.UserLogin(txtUserName.Text.Trim(), txtPassword.Text);
                if (dt.Rows.Count == 0)
                {
                    // Message text comes from the language table under key W0601; the Chinese
                    // literal is used when that key is absent.
                    DataRow[] dr = dtLang.Select("ControlName='W0601'");
                    string msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "用户名或密码错误";
                    MessageBox.Show(msg);
                    txtPassword.Focus();
                    txtPassword.SelectAll();
                    return;
                }
                AutoWeighingSystem.Common.Mtd.UserName = dt.Rows[0]["UserName"].ToString();
                // Only the first returned row is used; a LevelID that is not an integer throws
                // into the catch and leaves the dialog open.
                AutoWeighingSystem.Common.Mtd.UserLevel = int.Parse(dt.Rows[0]["LevelID"].ToString());
                if (AfterLogin != null) AfterLogin();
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
