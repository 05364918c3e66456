/*
 * Prints a packing record in one of two ways. PrintCard renders an RDLC report, with the model as
 * its only data row, into EMF pages held in memory, then sends those pages through a PrintDocument
 * to the configured printer. PrintCard_New fills a label template taken from device settings and
 * hands it to TSCBarcodePrint. Export must run before Print, because Print and the PrintPage
 * handler read the stream list that Export fills and the page index that PrintCard resets. Each
 * public method catches and logs its exceptions instead of passing them on.
 */
using AutoWeighingSystem.Business.Common.SystemClass;
using Common;
using Microsoft.Reporting.WinForms;
using Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;

namespace AutoWeighingSystem.Forms.Classes
{
    public class ReportPrintHelper
    {
        /// <summary>
        /// Bound to the report as its data source, so it holds at most the one model for the card
        /// being printed.
        /// </summary>
        private List<PrintModel> lists = new List<PrintModel>();

        /// <summary>
        /// Kept when the PrintName setting can't be read; both printing paths send to whatever
        /// value this holds.
        /// </summary>
        private string printerName = "LabelPrinter01";

        public ReportPrintHelper()
        {
            try
            {
                // A missing PrintName key makes the indexer return null and ToString throw; the
                // catch logs it and the default name stays.
                printerName = ConfigurationManager.AppSettings["PrintName"].ToString();
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, Log.LogType.Error);
            }
        }

        public void PrintCard(PrintModel printModel)
        {
            try
            {

                LocalReport report = new LocalReport();

                // Resolved from the application's base directory, so the report file must sit
                // under Forms\Reports beside the executable.
                report.ReportPath = AppDomain.CurrentDomain.BaseDirectory + @"Forms\Reports\Report1-new.rdlc";

                // The model list is cleared before each card and again in printDoc_EndPrint.
                lists.Clear();
                lists.Add(printModel);
                // The name DataSet1 must match the dataset name that the RDLC file declares.
                report.DataSources.Add(new ReportDataSource("DataSet1", lists));
                Export(report);

                // Reset so PrintPage begins with the first rendered stream.
                m_currentPageIndex = 0;
                Print();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        public void PrintCard_New(PrintModel printModel)
        {
            try
            {
                _PrintLabel(printModel);
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, Log.LogType.Error);
            }
        }

        /// <summary>
        /// When no printer name is set, this only logs a message. Otherwise it takes the first
        /// device entry whose StationName is ProductPackingLabel and overwrites that entry's
        /// printer name, word contents and barcode values from the model before printing it. With
        /// no matching entry, nothing is printed or logged.
        /// </summary>
        private void _PrintLabel(PrintModel printModel)
        {

            try
            {
                List<string> sl = new List<string>();
                if (string.IsNullOrWhiteSpace(printerName))
                {
                    sl.Add("打印小标签:打印机名称未配置");
                    Log.GetIns().WriteReadmeLog(sl, Log.LogType.ScaleMessage);
                    return;
                }
                PrintBarcode printBarcode = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == "ProductPackingLabel").FirstOrDefault();
                if (printBarcode != null)
                {
                    printBarcode.PrintName = printerName;
                    if (printBarcode.printWords != null)
                    {
                        // Content is the word's Text used as a prefix plus the model value; for
                        // example, Text "Batch: " with BatchNo "B01" gives "Batch: B01". A word
                        // with an unlisted Key keeps whatever Content it already had.
                        foreach (PrintBarcode.PrintWord item in printBarcode.printWords)
                        {
                            var tmptt = item.Text;
                            switch (item.Key)
                            {
                                case "WorkOrderNo":
                                    item.Content = tmptt + printModel.WorkOrderNo;
                                    break;
                                case "Date":
                                    item.Content = tmptt + DateTime.Now.Date.ToString("yyyy-MM-dd");
                                    break;
                                case "FormulaName":
                                    item.Content = tmptt + printModel.FormulaName;
                                    break;
                                case "BatchNo":
                                    item.Content = tmptt + printModel.BatchNo;
                                    break;
                                case "Weight":
                                    item.Content = tmptt + printModel.PackingWeight;
                                    break;
                                case "FormulaNo":
                                    item.Content = tmptt + printModel.FormulaNo;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    if (printBarcode.printCodes != null)
                    {
                        // Every barcode element on the label gets the same Barcode value.
                        printBarcode.printCodes.ForEach(b =>
                        {
                            b.Code = printModel.Barcode;
                        });
                    }

                    //条码打印
                    printBarcode.TSCBarcodePrint();

                    sl.Clear();
                    sl.Add("打印小标签：完成打印");
                    Log.GetIns().WriteReadmeLog(sl, Log.LogType.ScaleMessage);
                }
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, Log.LogType.ScaleMessage);
            }
        }

        private void Export(LocalReport report)
        {
            string deviceInfo =
              //纸张的尺寸
              "<DeviceInfo>" +
              "<OutputFormat>EMF</OutputFormat>" +
              "<PageWidth>8.27in</PageWidth>" +
              "<PageHeight>11in</PageHeight>" +
              "<MarginTop>0in</MarginTop>" +
              "<MarginLeft>0in</MarginLeft>" +
              "<MarginRight>0in</MarginRight>" +
              "<MarginBottom>0in</MarginBottom>" +
              "</DeviceInfo>";
            // A fresh list for each render, so pages from an earlier report are not printed again.
            this.m_streams = new List<Stream>();
            Warning[] warnings;
            // Render calls CreateStream for each page, so m_streams ends up holding the pages in
            // order.
            report.Render("Image", deviceInfo, CreateStream, out warnings);

            //重置流的位置
            foreach (Stream stream in this.m_streams)
                stream.Position = 0;
        }

        //流
        private Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek)
        {
            // Pages stay in memory; the name, extension, encoding and MIME type passed in by the
            // renderer are not used.
            Stream stream = new MemoryStream();
            this.m_streams.Add(stream);
            return stream;
        }

        private void Print()
        {
            try
            {
                // Nothing is printed if Export produced no pages or never ran.
                if (m_streams == null || m_streams.Count == 0)
                    return;
                PrintDocument printDoc = new PrintDocument();
                // 827 by 1100 hundredths of an inch is 8.27 by 11 inches, the page size Export
                // renders at.
                printDoc.DefaultPageSettings.PaperSize = new PaperSize("Default", 827, 1100);

                printDoc.DefaultPageSettings.Margins = new Margins(0, 0, 25, 25);

                printDoc.PrinterSettings.PrinterName = printerName;
                printDoc.PrintPage += new PrintPageEventHandler(this.PrintPage);
                printDoc.BeginPrint += printDoc_BeginPrint;
                printDoc.EndPrint += printDoc_EndPrint;
                // Runs the job synchronously: BeginPrint, then PrintPage once per page while
                // HasMorePages is true, then EndPrint.
                printDoc.Print();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Clears the page index and the bound model once the job ends.
        /// </summary>
        private void printDoc_EndPrint(object sender, PrintEventArgs e)
        {
            m_currentPageIndex = 0;
            lists.Clear();
        }

        private void printDoc_BeginPrint(object sender, PrintEventArgs e)
        {
        }

        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            try
            {
                using (Metafile metafile = new Metafile(m_streams[m_currentPageIndex]))
                {
                    // Coordinates are in hundredths of an inch. The page is drawn at full render
                    // size, from the paper's left edge and 0.25 inch from the top.
                    ev.Graphics.DrawImage(metafile, 0, 25, 827, 1100);
                    m_currentPageIndex++;
                    // With three pages, the index becomes 1, 2 and then 3, and HasMorePages is
                    // true, true and then false. If anything above throws, HasMorePages stays
                    // false and the job ends.
                    ev.HasMorePages = (m_currentPageIndex < m_streams.Count);
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Index of the next page for PrintPage, set back to 0 by PrintCard and EndPrint.
        /// </summary>
        private int m_currentPageIndex;
        private IList<Stream> m_streams;
    }
}
