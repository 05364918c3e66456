/*
 * Provides a draggable confirmation window. OK asks the ProcessContinueNext subscribers whether to
 * close, and Cancel closes at once. Closing only hides the window, so the same instance can be
 * shown again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoScale.BLL.AWS;
using AutoScale.Common;

namespace AutoWeighingSystem.Business.WindowsForm
{
    /// <summary>
    /// AutomaticScaleRemote.xaml 的交互逻辑
    /// </summary>
    public partial class AutomaticScaleRemote : Window
    {
        /// <summary>
        /// With several subscribers, the return value of the last handler called decides.
        /// </summary>
        public delegate bool WindowEventArgs(object EventArgs);
        public event WindowEventArgs ProcessContinueNext;
        public AutomaticScaleRemote()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) { DragMove(); }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (ProcessContinueNext != null)
            {
                // The window is passed as the argument. True hides it and false keeps it open;
                // with no subscriber, OK does nothing.
                if (ProcessContinueNext(this))
                {
                    this.Close();
                }
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Hide();
            // Cancelling makes every Close call, including the ones here, only hide the window.
            e.Cancel = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
