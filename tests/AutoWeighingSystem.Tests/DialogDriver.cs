using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// For dialogs that open further dialogs (besides Ui): while an action runs, a timer answers message boxes
    /// (Yes / OK), records their texts, and hands every other form that opens to onDialog once.
    /// </summary>
    public static class DialogDriver
    {
        public static List<string> Run(Action act, Action<Form> onDialog = null)
        {
            var shown = new List<string>();
            var before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var handled = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        if (!handled.Add(f)) continue;
                        shown.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.DialogResult = DialogResult.Yes;
                    }
                    else if (onDialog != null && f.Visible && !before.Contains(f) && handled.Add(f))
                    {
                        onDialog(f);
                        if (f.Visible) f.DialogResult = DialogResult.Cancel;
                    }
                }
            };
            timer.Start();
            try { act(); }
            finally { timer.Stop(); timer.Dispose(); }
            return shown;
        }

        public static void Call(object form, string handler, EventArgs e)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, e });
        }

        /// <summary>
        /// Enters a value into the grid's current cell as typing would (through its editing control when one is open,
        /// since ending the edit writes that control's text back).
        /// </summary>
        public static void Type(DataGridView dgv, object value)
        {
            if (dgv.EditingControl != null) dgv.EditingControl.Text = value.ToString();
            else dgv.CurrentCell.Value = value;
        }
    }
}
