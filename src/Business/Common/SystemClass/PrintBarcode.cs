/*
 * Describes a label layout and prints it. TSCBarcodePrint builds a TSPL job with a fixed 60×40 mm
 * label and 2 mm gap. It adds one TEXT line per word using its Content and one Code 128 BARCODE
 * line per code, then sends the job to the printer named PrintName.
 */
using System.Collections.Generic;
using System.Text;

namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 标签版面（DeviceConfig.xml 的 PrintBarcode）：文字栏位与条码栏位，以 TSC 标签打印机打印
    /// </summary>
    public class PrintBarcode
    {
        public string StationName { get; set; }
        public string PrintName { get; set; }
        public List<PrintWord> printWords { get; set; }
        public List<PrintCode> printCodes { get; set; }

        public class PrintWord
        {
            public string Key { get; set; }
            public string Text { get; set; }
            /// <summary>
            /// This is what gets printed, not Text; LoadDeviceXml fills it from the same Text
            /// attribute.
            /// </summary>
            public string Content { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
        }

        public class PrintCode
        {
            public string Code { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
        }

        /// <summary>
        /// 以 TSPL 命令打印一张标签：各文字栏位的 Content，各条码栏位的 Code（Code128）
        /// </summary>
        public void TSCBarcodePrint()
        {
            StringBuilder tspl = new StringBuilder();
            tspl.AppendLine("SIZE 60 mm, 40 mm");
            tspl.AppendLine("GAP 2 mm, 0 mm");
            tspl.AppendLine("CLS");
            // Null lists are skipped, so a layout with only words or only codes still prints a
            // label.
            if (printWords != null)
                foreach (PrintWord w in printWords)
                    tspl.AppendLine(string.Format("TEXT {0},{1},\"TSS24.BF2\",0,1,1,\"{2}\"", w.X, w.Y, w.Content));
            if (printCodes != null)
                foreach (PrintCode c in printCodes)
                    tspl.AppendLine(string.Format("BARCODE {0},{1},\"128\",60,1,0,2,2,\"{2}\"", c.X, c.Y, c.Code));
            // Prints one set of one copy.
            tspl.AppendLine("PRINT 1,1");
            TscPrinter.TscPort.Send(PrintName, tspl.ToString());
        }
    }
}
