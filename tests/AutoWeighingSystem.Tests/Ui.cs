/*
 * Static reflection helpers that let tests run WinForms dialogs without a user. Answering and
 * WaitFor keep the calling thread's message loop running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// Drives dialogs under Mono: message boxes are answered with their first button (OK / Yes) and their texts
    /// returned; private handlers are called by name.
    /// </summary>
    public static class Ui
    {
        public static List<string> Answering(Action act)
        {
            var shown = new List<string>();
            // A WinForms timer ticks on this thread while a modal message box pumps messages.
            // MessageBoxForm and its private msgbox_text are looked up by name at run time.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        shown.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.Controls.OfType<Button>().First().PerformClick();
                    }
            };
            timer.Start();
            try { act(); }
            finally { timer.Stop(); timer.Dispose(); }
            return shown;
        }

        public static void Call(object form, string handler)
        {
            // Handlers receive a null sender and EventArgs.Empty. A wrong name makes GetMethod
            // return null, and Invoke then throws NullReferenceException.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        public static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void WaitFor(Func<bool> done)
        {
            // Gives up silently after 15 seconds, so callers must check the condition themselves.
            DateTime until = DateTime.Now.AddSeconds(15);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
