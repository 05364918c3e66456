/*
 * Base form that applies translated text when it loads, using word-bank rows fetched by the form's
 * Name. After loading, ChgLang recurses through the controls and ChgLang2 uses reflection to find
 * context menus and status strips held in private fields. Each match pairs an item's Name with a
 * row's ControlName and sets the item's text from ControlText. The fetched table is kept in dtLang
 * so subclasses can read extra texts from it by key.
 */
using AutoScale.BLL;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms.frmTemplates
{
    public partial class FrmTemp2 : Form
    {
        /// <summary>
        /// Overwritten by each SetLanguage call with the word bank's result; subclasses read it
        /// as-is.
        /// </summary>
        protected DataTable dtLang = new DataTable();
        public FrmTemp2()
        {
            InitializeComponent();
            // Subscribed before any subclass's Load handler, so translation runs first, after all
            // constructors have built the controls.
            this.Load += AfterLoad;
        }

        private void AfterLoad(object sender, EventArgs e)
        {
            this.SetLanguage();
        }

        protected void SetLanguage()
        {
            try
            {
                B_WordBank bll = new B_WordBank();
                dtLang = bll.GetMultiLanguageWords(this.Name);
                // When the word bank has no rows for this form, the designer texts remain.
                if (dtLang != null && dtLang.Rows.Count > 0)
                {
                    ChgLang(this, dtLang);
                    ChgLang2(dtLang);
                }
            }
            catch (Exception ex)
            {
                // Failures while fetching or applying words appear in a message box and are not
                // rethrown.
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Lines up controls by Name against ControlName and uses the first matching row. It
        /// recurses into every child, so each control's Text, other than an exact Label or Button,
        /// is also set at the top of its own call.
        /// </summary>
        private void ChgLang(Control ctl, DataTable dt)
        {
            string key = string.Empty;

            key = ctl.Name;
            DataRow[] rows = dt.Select("ControlName='" + key + "'");
            if (rows.Length > 0 && ctl.GetType() != typeof(Label) && ctl.GetType() != typeof(Button)) ctl.Text = rows[0]["ControlText"].ToString();
            foreach (Control item in ctl.Controls)
            {
                if (item.GetType() == typeof(Label))
                {
                    key = ((Label)item).Name;
                    rows = dt.Select("ControlName='" + key + "'");

                    if (rows.Length > 0)
                    {
                        // The stored escape text backslash r backslash n becomes an actual line
                        // break in the label.
                        StringBuilder sb = new StringBuilder(rows[0]["ControlText"].ToString());
                        sb.Replace(@"\r\n", "\r\n");
                        ((Label)item).Text = sb.ToString();
                    }
                }
                else if (item.GetType() == typeof(Button))
                {
                    key = ((Button)item).Name;
                    rows = dt.Select("ControlName='" + key + "'");

                    if (rows.Length > 0)
                    {
                        StringBuilder sb = new StringBuilder(rows[0]["ControlText"].ToString());
                        sb.Replace(@"\r\n", "\r\n");
                        ((Button)item).Text = sb.ToString();
                    }
                }
                else if (item.GetType() == typeof(DataGridView))
                {
                    // A grid's columns are looked up by their Name, and the result sets the column
                    // header.
                    foreach (DataGridViewColumn col in ((DataGridView)item).Columns)
                    {
                        key = col.Name;
                        rows = dt.Select("ControlName='" + key + "'");
                        if (rows.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(rows[0]["ControlText"].ToString());
                            sb.Replace(@"\r\n", "\r\n");
                            col.HeaderText = sb.ToString();
                        }
                    }
                }
                // Recurses into every child, so nested containers and grids are covered at any
                // depth.
                ChgLang(item, dt);
            }
        }

        /// <summary>
        /// 更新右键菜单.StatusStrip项的语言
        /// </summary>
        /// <param name="dt"></param>
        private void ChgLang2(DataTable dt)
        {
            // Context menus and status strips sit outside the Controls tree, so they are located
            // through the non-public instance fields of the form's runtime type.
            var mType = this.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            for (int i = 0; i < mType.Length; i++)
            {
                // Compares exact type names; derived strip types fall through unchanged.
                switch (mType[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        var cms = (ContextMenuStrip)mType[i].GetValue(this);
                        // Only direct ToolStripMenuItem entries are visited; nested drop-down
                        // items are not.
                        foreach (ToolStripMenuItem item in cms.Items.OfType<ToolStripMenuItem>())
                        {
                            DataRow[] rows = dt.Select("ControlName='" + item.Name + "'");
                            if (rows.Length > 0)
                            {
                                StringBuilder sb = new StringBuilder(rows[0]["ControlText"].ToString());
                                sb.Replace(@"\r\n", "\r\n");
                                item.Text = sb.ToString();
                            }
                        }
                        break;

                    case "StatusStrip":
                        var status = (StatusStrip)mType[i].GetValue(this);
                        foreach (var item in status.Items)
                        {
                            // Status labels take the stored text directly, with no line-break
                            // conversion.
                            if (item.GetType() == typeof(ToolStripStatusLabel))
                            {
                                var tmp = (ToolStripStatusLabel)item;
                                DataRow[] rows = dt.Select("ControlName='" + tmp.Name + "'");
                                if (rows.Length > 0) tmp.Text = rows[0]["ControlText"].ToString();
                            }
                        }
                        break;
                }


            }
        }
    }
}
