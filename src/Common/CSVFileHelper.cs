/*
 * Writes a DataTable to a CSV file as one UTF-8 text with a byte-order mark. The whole text is
 * built in memory, and any existing file at the path is replaced.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Common
{
    public class CSVFileHelper
    {
        /// <summary>
        /// 表头一行列名，之后每行一条；含逗号、引号或换行的字段加引号。缺少的目录会建立。
        /// </summary>
        public void SaveCSV(DataTable dt, string fullPath)
        {
            string dir = Path.GetDirectoryName(fullPath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => Field(c.ColumnName))));
            foreach (DataRow row in dt.Rows)
                sb.AppendLine(string.Join(",", row.ItemArray.Select(v => Field(v == null ? "" : v.ToString()))));
            File.WriteAllText(fullPath, sb.ToString(), new UTF8Encoding(true));
        }

        private static string Field(string s)
        {
            // Example: a"b becomes "a""b" and x,y becomes "x,y". A text with none of these
            // characters is returned as it is.
            return s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
        }
    }
}
