/*
 * Stand-in for the TSC label printer driver (TSCLIB), which is not had here: a label job in TSPL
 * is written to Print\<printer>_<time>.prn beside the program instead of being sent to the printer.
 */
using System;
using System.IO;
using System.Text;

namespace TscPrinter
{
    public static class TscPort
    {
        public static void Send(string printerName, string tspl)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Print");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, printerName + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".prn");
            File.WriteAllText(file, tspl, Encoding.UTF8);
        }
    }
}
