/*
 * Copies the visible text of a WinForms grid into a DataTable for export.
 */
using System.Data;
using System.Windows.Forms;

namespace AutoScale.BLL
{
    public class B_Common
    {
        /// <summary>
        /// 把表格显示的内容转成 DataTable（导出用）：每个可见列一列，列名为表头文字，值为显示的文字
        /// </summary>
        public DataTable GetDgvToTable(DataGridView dgv)
        {
            DataTable dt = new DataTable();
            // Header texts of visible columns must be unique, because DataTable throws on a
            // duplicate column name.
            foreach (DataGridViewColumn col in dgv.Columns)
                if (col.Visible) dt.Columns.Add(col.HeaderText);
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // Skips the blank row the grid shows for user input.
                if (row.IsNewRow) continue;
                DataRow dr = dt.NewRow();
                int i = 0;
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    if (!col.Visible) continue;
                    // FormattedValue is the text as displayed, so the grid's formatting carries
                    // into the export. Because i counts only visible columns, it stays aligned
                    // with the DataTable's columns.
                    object v = row.Cells[col.Index].FormattedValue;
                    dr[i++] = v == null ? string.Empty : v.ToString();
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
