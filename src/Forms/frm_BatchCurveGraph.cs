/*
 * Lets the user find batches by work order and production time, loads the rows collected for the
 * selected batch, and draws one polyline per attribute on a panel. Load fills the date-range combo
 * and runs a first query. Selecting a grid row replaces dtCurve and invalidates the panel, and the
 * Paint handler rebuilds the whole chart from dtCurve on every repaint or resize.
 */
using AutoScale.BLL;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Forms.frmTemplates;
using Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    /// <summary>
    /// 稱重曲線：选一车（工单+车次）的过程数据（ProcessDataCollection，每 10 秒压力/转速/温度/功率/电流），画成曲线
    /// </summary>
    public partial class frm_BatchCurveGraph : FrmTemp2
    {
        /// <summary>
        /// Never null: it is replaced with an empty table before each load, so a failed load or an
        /// empty selection paints nothing.
        /// </summary>
        DataTable dtCurve = new DataTable();
        /// <summary>
        /// Colours are given to series in order of first appearance and repeat after seven.
        /// </summary>
        static readonly Color[] curveColors = { Color.Red, Color.Blue, Color.Green, Color.DarkOrange, Color.Purple, Color.Brown, Color.Teal };

        public frm_BatchCurveGraph()
        {
            InitializeComponent();
        }

        private void frm_BatchCurveGraph_Load(object sender, EventArgs e)
        {
            this.bindCB();
            SetLanguage();
            // Fills the grid on opening, using whatever range the pickers hold.
            btnQuery_Click(null, null);
        }

        private void bindCB()
        {
            try
            {
                B_WordBank bll = new B_WordBank();
                cbDateRange.DisplayMember = "WordName";
                cbDateRange.ValueMember = "WordCode";
                cbDateRange.DataSource = bll.GetWords("DateRange", 3);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                B_Process bll = new B_Process();
                // Only the designer's three columns are shown, bound by DataPropertyName.
                dgvBatch.AutoGenerateColumns = false;
                dgvBatch.DataSource = bll.GetProcessDataBatches(txtWorkOrderNo.Text.Trim(), dtpFrom.Value, dtpTo.Value);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BLL);
            }
        }

        /// <summary>
        /// 选中一车即读取其过程数据并重画
        /// </summary>
        private void dgvBatch_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                dtCurve = new DataTable();
                if (dgvBatch.CurrentRow != null)
                {
                    B_Process bll = new B_Process();
                    dtCurve = bll.GetProcessDataCollection(dgvBatch.CurrentRow.Cells["WorkOrderNo"].Value.ToString(),
                        int.Parse(dgvBatch.CurrentRow.Cells["Batch"].Value.ToString()));
                }
                pnlCurve.Invalidate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void pnlCurve_Resize(object sender, EventArgs e)
        {
            pnlCurve.Invalidate();
        }

        /// <summary>
        /// 横轴为自该车第一笔数据起的秒数，纵轴共用；每个 AttributeID 一条曲线，图例为 AttributeName
        /// </summary>
        private void pnlCurve_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Margins are 60 px left for value labels, 40 top for the legend, 20 right and 30
            // bottom for time labels.
            Rectangle area = new Rectangle(60, 40, pnlCurve.ClientSize.Width - 80, pnlCurve.ClientSize.Height - 70);
            if (area.Width <= 0 || area.Height <= 0 || dtCurve.Rows.Count == 0) return;

            // t0 is taken over all rows, including rows whose value is skipped below.
            DateTime t0 = dtCurve.Rows.Cast<DataRow>().Min(r => Convert.ToDateTime(r["CollectTime"]));
            var points = new List<Tuple<string, string, double, double>>();
            foreach (DataRow r in dtCurve.Rows)
            {
                double v;
                // Rows whose value is not a number are left out of the chart.
                if (!double.TryParse(r["AttributeValue"].ToString(), out v)) continue;
                points.Add(Tuple.Create(r["AttributeID"].ToString(), r["AttributeName"].ToString(),
                    (Convert.ToDateTime(r["CollectTime"]) - t0).TotalSeconds, v));
            }
            if (points.Count == 0) return;
            // The floors keep the scales from dividing by zero: a single sample time gives xMax 1,
            // and all-zero values give a y range of 0 to 1. The y axis always includes 0, so
            // values from 20 to 80 are plotted on a 0 to 80 scale.
            double xMax = Math.Max(1, points.Max(p => p.Item3));
            double yMin = Math.Min(0, points.Min(p => p.Item4));
            double yMax = Math.Max(yMin + 1, points.Max(p => p.Item4));

            using (Font font = new Font("宋体", 9F))
            {
                g.DrawRectangle(Pens.Black, area);
                for (int i = 0; i <= 5; i++)
                {
                    float y = area.Bottom - area.Height * i / 5f;
                    float x = area.Left + area.Width * i / 5f;
                    g.DrawLine(Pens.LightGray, area.Left, y, area.Right, y);
                    g.DrawString((yMin + (yMax - yMin) * i / 5).ToString("0.#"), font, Brushes.Black, 2, y - 6);
                    g.DrawString((xMax * i / 5).ToString("0") + "s", font, Brushes.Black, x - 10, area.Bottom + 4);
                }

                int n = 0;
                foreach (var series in points.GroupBy(p => p.Item1))
                {
                    Color c = curveColors[n % curveColors.Length];
                    // Points are sorted by time so each line runs left to right; y is flipped
                    // because screen y grows downward.
                    PointF[] pts = series.OrderBy(p => p.Item3).Select(p => new PointF(
                        area.Left + (float)(p.Item3 / xMax * area.Width),
                        area.Bottom - (float)((p.Item4 - yMin) / (yMax - yMin) * area.Height))).ToArray();
                    using (Pen pen = new Pen(c, 2))
                    {
                        // A series with a single point is drawn as a 4 px circle instead, since
                        // DrawLines needs at least two points.
                        if (pts.Length > 1) g.DrawLines(pen, pts);
                        else g.DrawEllipse(pen, pts[0].X - 2, pts[0].Y - 2, 4, 4);
                        // Legend entries sit 90 px apart along the top margin, each a short
                        // coloured line followed by the attribute name of the series's first
                        // point.
                        g.DrawLine(pen, area.Left + n * 90, 20, area.Left + n * 90 + 20, 20);
                    }
                    g.DrawString(series.First().Item2, font, Brushes.Black, area.Left + n * 90 + 24, 14);
                    n++;
                }
            }
        }

        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDateRange.SelectedValue == null)
                return;
            int selValue = int.Parse(cbDateRange.SelectedValue.ToString());
            // A selected value of N covers N calendar days ending today: 3 gives midnight two days
            // ago through 23:59:59 today.
            dtpFrom.Value = DateTime.Now.AddDays(-(selValue - 1)).Date;
            dtpTo.Value = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
            btnQuery_Click(null, null);
        }
    }
}
