// Stand-in for System.Windows.Controls.DataVisualization.Toolkit (WPF Toolkit charting), which is not
// served here. A plain WPF Chart that holds LineSeries, and a LineSeries that draws its ItemsSource as
// a polyline: only the members Business/WindowsForm/MixerChart.xaml(.cs) uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>A chart: its series lie over one another and inherit its DataContext.</summary>
    [ContentProperty("Series")]
    public class Chart : Grid
    {
        /// <summary>
        /// Lays series over one another in a Grid whose Children are the Series, unlike the
        /// toolkit's Chart, a Control with shared axes, a legend and a title; here each LineSeries
        /// draws its own title and polyline, scaled to its own data range, with no axes.
        /// </summary>
        public UIElementCollection Series { get { return Children; } }
    }

    /// <summary>One line: ItemsSource items, X from IndependentValuePath, Y from DependentValuePath.</summary>
    public class LineSeries : FrameworkElement
    {
        static readonly Brush[] Colors = { Brushes.Red, Brushes.Blue, Brushes.Green, Brushes.Orange, Brushes.Purple, Brushes.Brown };

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(LineSeries),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(LineSeries),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty IndependentValuePathProperty = DependencyProperty.Register("IndependentValuePath", typeof(string), typeof(LineSeries),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty DependentValuePathProperty = DependencyProperty.Register("DependentValuePath", typeof(string), typeof(LineSeries),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public string IndependentValuePath { get { return (string)GetValue(IndependentValuePathProperty); } set { SetValue(IndependentValuePathProperty, value); } }
        public string DependentValuePath { get { return (string)GetValue(DependentValuePathProperty); } set { SetValue(DependentValuePathProperty, value); } }

        /// <summary>Re-reads ItemsSource (a plain list raises no change notice) and redraws.</summary>
        public void Refresh()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Reads the path as one public property name of the item, where the toolkit evaluates it
        /// as a binding path; a dotted path is not followed here.
        /// </summary>
        static double ValueOf(object item, string path)
        {
            var p = item.GetType().GetProperty(path);
            return Convert.ToDouble(p.GetValue(item, null), CultureInfo.InvariantCulture);
        }

        protected override void OnRender(DrawingContext dc)
        {
            var parent = Parent as Panel;
            int index = parent == null ? 0 : parent.Children.IndexOf(this);
            Brush brush = Colors[Math.Max(index, 0) % Colors.Length];
            dc.DrawText(new FormattedText(Convert.ToString(Title), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 12, brush), new Point(4 + 70 * index, 0));

            var points = new List<Point>();
            if (ItemsSource != null && IndependentValuePath != null && DependentValuePath != null)
                foreach (object item in ItemsSource)
                    points.Add(new Point(ValueOf(item, IndependentValuePath), ValueOf(item, DependentValuePath)));
            if (points.Count < 2 || ActualWidth <= 0 || ActualHeight <= 20)
                return;

            double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
            foreach (var p in points)
            {
                minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
            }
            double w = maxX > minX ? maxX - minX : 1, h = maxY > minY ? maxY - minY : 1;
            var pen = new Pen(brush, 1.5);
            Point last = new Point();
            for (int i = 0; i < points.Count; i++)
            {
                var q = new Point((points[i].X - minX) / w * ActualWidth, 20 + (1 - (points[i].Y - minY) / h) * (ActualHeight - 20));
                if (i > 0)
                    dc.DrawLine(pen, last, q);
                last = q;
            }
        }
    }
}
