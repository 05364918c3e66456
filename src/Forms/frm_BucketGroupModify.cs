/*
 * Shows a small dialog where the user types a bucket group number and confirms it. When a part
 * number was supplied, the dialog first asks B_TanksConfig.IsBucketGroupExist whether that group
 * clashes; on a clash it shows a warning and stays open. Otherwise it passes the trimmed text to
 * FinishModify subscribers and then closes with DialogResult.OK.
 */
namespace AutoWeighingSystem.Forms
{
    using AutoScale.BLL.AWS;
    using AutoWeighingSystem.Forms.frmTemplates;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class frm_BucketGroupModify : FrmTemp1
    {
        /// <summary>
        /// Backing delegate for FinishModify; btnOK_Click invokes it directly after a null check.
        /// </summary>
        private ParamEventArgs exc;
        private Label label1;
        private TextBox txtBucketGroup;
        private Button btnOK;
        private Button btnCancle;
        private string s_id = "";
        private string s_PartNo = "";
        private IContainer components = null;

        public event ParamEventArgs FinishModify
        {
            // Synchronized makes add and remove lock on the instance, so handlers subscribing at
            // the same time cannot overwrite each other's combined delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.exc = (ParamEventArgs)Delegate.Combine(this.exc, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.exc = (ParamEventArgs)Delegate.Remove(this.exc, value);
            }
        }

        public frm_BucketGroupModify()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Both values are used only by the clash check in btnOK_Click; leaving sPartNo empty or
        /// whitespace skips that check entirely.
        /// </summary>
        public frm_BucketGroupModify(string sid, string sPartNo) : this()
        {
            this.s_id = sid;
            this.s_PartNo = sPartNo;
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.txtBucketGroup.Text.Trim()))
            {
                B_TanksConfig config = new B_TanksConfig();
                // The warning branch runs only when the part number is non-blank and the lookup
                // returns true; every other case falls through to accept the input.
                if (!(string.IsNullOrWhiteSpace(this.s_PartNo) || !config.IsBucketGroupExist(this.s_id, this.txtBucketGroup.Text.Trim(), this.s_PartNo)))
                {
                    // The warning text comes from the language table under key W0567, with a
                    // built-in fallback when no row matches.
                    DataRow[] rowArray = this.dtLang.Select("ControlName='W0567'");
                    string str = (rowArray.Length > 0) ? rowArray[0]["ControlText"].ToString() : "不同料应属于不同组!";
                    MessageBox.Show(str);
                    this.txtBucketGroup.Focus();
                    this.txtBucketGroup.SelectAll();
                }
                else
                {
                    if (this.exc != null)
                    {
                        // Subscribers get the trimmed text before DialogResult is set, so they run
                        // while the dialog is still open.
                        this.exc(this.txtBucketGroup.Text.Trim());
                    }
                    base.DialogResult = DialogResult.OK;
                }
            }
            else
            {
                // Blank or whitespace-only input just returns focus to the text box without a
                // message.
                this.txtBucketGroup.Focus();
            }
        }

        private void frm_BucketGroupModify_Load(object sender, EventArgs e)
        {
            this.SetLanguage();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.txtBucketGroup = new TextBox();
            this.btnOK = new Button();
            this.btnCancle = new Button();
            ((ISupportInitialize)this.dtLang).BeginInit();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(19, 26);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "料桶组号：";
            this.txtBucketGroup.Location = new Point(104, 23);
            this.txtBucketGroup.Name = "txtBucketGroup";
            this.txtBucketGroup.Size = new Size(95, 21);
            this.txtBucketGroup.TabIndex = 1;
            this.btnOK.Location = new Point(22, 99);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定(O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancle.DialogResult = DialogResult.Cancel;
            this.btnCancle.Location = new Point(124, 99);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new Size(75, 23);
            this.btnCancle.TabIndex = 2;
            this.btnCancle.Text = "取消(C)";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new EventHandler(this.btnCancle_Click);
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.CancelButton = this.btnCancle;
            base.ClientSize = new Size(223, 134);
            base.Controls.Add(this.btnCancle);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.txtBucketGroup);
            base.Controls.Add(this.label1);
            base.Name = "frm_BucketGroupModify";
            this.Text = "frm_BucketGroupModify";
            base.Load += new EventHandler(this.frm_BucketGroupModify_Load);
            ((ISupportInitialize)this.dtLang).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        public delegate void ParamEventArgs(string s);
    }
}
