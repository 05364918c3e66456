using System.Windows;

namespace AutoWeighingSystem
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 工作站在窗口载入后建立（工作站把弹出窗口的 Owner 设为主窗口）
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
