/*
 * A pause dialog that offers three choices and hands each one to a subscriber through a
 * bool-returning event. The window goes away only when that subscriber returns true. Closing is
 * turned into hiding, so the same instance keeps its subscriptions and can be shown again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AutoWeighingSystem.Business.WindowsForm
{
    /// <summary>
    /// MixerPause.xaml 的交互逻辑
    /// </summary>
    public partial class MixerPause : Window
    {
        public MixerPause()
        {
            InitializeComponent();
        }
        public delegate bool WindowEventArgs(object EventArgs);
        //回调.
        public event WindowEventArgs ProcessContinue;
        public event WindowEventArgs ProcessSkip;
        public event WindowEventArgs ProcessCancel;
        private void btnContinue_Click(object sender, RoutedEventArgs e)//暂停继续
        {
            // With no subscriber the click does nothing. With several subscribers, only the last
            // handler's return value decides whether the window goes away.
            if (null != ProcessContinue)
            {
                //托管事件
                if (ProcessContinue(this))
                {
                    this.Close();
                }
            }
        }

        private void btnSkip_Click(object sender, RoutedEventArgs e)//称量跳过
        {
            if (null != ProcessSkip)
            {
                //托管事件
                if (ProcessSkip(this))
                {
                    this.Close();
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)//取消混炼下一锅
        {
            if (null != ProcessCancel)
            {
                //托管事件
                if (ProcessCancel(this))
                {
                    this.Close();
                }
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check; it lets the user
            // drag the window from any point on it.
            if (e.LeftButton == MouseButtonState.Pressed) this.DragMove();
        }

        /// <summary>
        /// The Close() calls in the click handlers end up here too, so every close request only
        /// hides the window.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)//关闭按钮隐藏
        {
            Hide();
            e.Cancel = true;
        }
    }
}
