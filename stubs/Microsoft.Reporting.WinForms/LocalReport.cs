// Stand-in for Microsoft.Reporting.WinForms (the ReportViewer runtime), which is not served here.
// Only the members that Forms/Classes/ReportPrintHelper.cs calls: LocalReport (ReportPath,
// DataSources, Render), ReportDataSource, Warning, CreateStreamCallback.
// Render reads the report definition and checks that every data set it names has a data source,
// as the real renderer does, but draws no pages: it asks CreateStreamCallback for no stream, so
// ReportPrintHelper prints nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public class Warning
    {
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class LocalReport
    {
        private readonly List<ReportDataSource> dataSources = new List<ReportDataSource>();

        public string ReportPath { get; set; }

        public IList<ReportDataSource> DataSources
        {
            get { return dataSources; }
        }

        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            XDocument rdl = XDocument.Load(ReportPath);
            foreach (XElement dataSet in rdl.Descendants().Where(x => x.Name.LocalName == "DataSet"))
            {
                string name = (string)dataSet.Attribute("Name");
                if (!dataSources.Any(d => d.Name == name))
                    throw new InvalidOperationException("A data source instance has not been supplied for the data source '" + name + "'.");
            }
            warnings = new Warning[0];
        }
    }
}
