/*
 * Plots live mixer readings in a draggable window. After loading, a one-second DispatcherTimer
 * copies the current values from RealTimeValue.mixerRealTimeParameterNotify into a list bound to
 * lineChart. It keeps the latest 50 points and refreshes the five series. Closing only hides the
 * window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoScale.BLL.AWS;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.PropertyUI;
using Common;
using System.Windows.Threading;

namespace AutoWeighingSystem.Business.WindowsForm
{
    /// <summary>
    /// MixerChart.xaml 的交互逻辑
    /// </summary>
    public partial class MixerChart : Window
    {
        /// <summary>
        /// The chart's data source; it holds at most 50 points, ranked 0 to n-1 by OrderRank.
        /// </summary>
        List<MixerRealTimeParameterNotify> mixerParam = new List<MixerRealTimeParameterNotify>();
        List<MixerRealTimeParameterNotify> listmixerParams = new List<MixerRealTimeParameterNotify>();
        public MixerChart()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) { DragMove(); }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Hide();
            // The timer is not stopped here, so sampling goes on while the window is hidden.
            e.Cancel = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // The chart gets the list object itself. A List raises no change events, so new
                // points appear only through the Refresh calls at the end of each tick.
                lineChart.DataContext = mixerParam;
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += AnimatedPlot;
                timer.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        System.Diagnostics.PerformanceCounter cpuPerformance = new System.Diagnostics.PerformanceCounter();
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Next OrderRank value; it is reset on every tick.
        /// </summary>
        int sort = 0;

        private void AnimatedPlot(object sender, EventArgs e)
        {
            try
            {
                // Stopping here and restarting in finally keeps ticks from piling up when one runs
                // longer than a second. It also keeps the timer alive after an exception.
                timer.Stop();
                cpuPerformance.CategoryName = "Processor";
                cpuPerformance.CounterName = "% Processor Time";
                cpuPerformance.InstanceName = "_Total";
                var cpuUsage = cpuPerformance.NextValue();
                // DispatcherTimer ticks already run on the UI thread, so this Invoke runs
                // synchronously.
                lineChart.Dispatcher.Invoke(new Action(()=>{
                    // With 50 points, the oldest is dropped, the remaining 49 are renumbered 0 to
                    // 48, and the new point gets 49.
                    if (mixerParam.Count >= 50 )
                    {
                        mixerParam.RemoveAt(0);
                    }
                    sort = 0;
                    foreach (var item in mixerParam)
                    {
                        item.OrderRank = sort;
                        sort += 1;
                    }
                    // Copies the current values into a new point, so later changes to the live
                    // object do not alter plotted history.
                    mixerParam.Add(new MixerRealTimeParameterNotify()
                    {
                        OrderRank = sort,
                        Current = RealTimeValue.mixerRealTimeParameterNotify.Current,
                        Power = RealTimeValue.mixerRealTimeParameterNotify.Power,
                        Pressure = RealTimeValue.mixerRealTimeParameterNotify.Pressure,
                        Speed = RealTimeValue.mixerRealTimeParameterNotify.Speed,
                        Temperature = RealTimeValue.mixerRealTimeParameterNotify.Temperature
                   
                    });

                    linePower.Refresh();
                    linePressure.Refresh();
                    lineSpeed.Refresh();
                    lineTemperature.Refresh();
                    lineCurrent.Refresh();
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            finally
            {
                timer.Start();
            }
        }

        private void winClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OnClosing cancels this close, so the window is only hidden.
            this.Close();
        }
    }
}
