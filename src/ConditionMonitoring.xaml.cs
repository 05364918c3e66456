/*
 * Shows live readings from the MixerCollection, MixingCollection and CoolingCollection groups of
 * the "DataCollection01" device. On load it gathers the IO addresses of those three groups and
 * starts a background task that reads all of them in one call about once a second. Each completed
 * read comes back through ReadMixedDataComplete and is written into the matching TextBoxes on the
 * window's thread. The task stops when isRead is cleared or readGeneration moves on, and the start
 * button toggles polling by rerunning the load handler.
 */
using AutoWeighingSystem.Business.Common.SystemClass;
using DeviceService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AutoWeighingSystem
{
    /// <summary>
    /// ConditionMonitoring.xaml 的交互逻辑
    /// </summary>
    public partial class ConditionMonitoring : Window
    {
        /// <summary>
        /// Looked up once when the window is created; every read uses its Port and listGroups.
        /// </summary>
        Business.Common.SystemClass.DeviceService ds = Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "DataCollection01").FirstOrDefault();
        /// <summary>
        /// A single protocol instance is reused by every polling task, and its completion event is
        /// wired only once, in the constructor.
        /// </summary>
        DeviceService.FatekProtocol fpRead;
        /// <summary>
        /// Scratch reference, reassigned to each of the three groups in turn while the addresses
        /// are gathered.
        /// </summary>
        Group gg;
        /// <summary>
        /// Cleared by the stop button and on closing, so the running loop exits after its current
        /// read and sleep.
        /// </summary>
        bool isRead = false;
        /// <summary>
        /// Incremented on each start so that only the newest polling task keeps running.
        /// </summary>
        volatile int readGeneration = 0;
        public ConditionMonitoring()
        {
            InitializeComponent();
            fpRead = new DeviceService.FatekProtocol();
            // Subscribing here rather than in Window_Loaded matters, because Window_Loaded runs
            // again on every restart and would otherwise add a duplicate handler each time.
            fpRead.ReadMixedDataComplete += fpRead_ReadMixedDataComplete;
            // 自动开始的第一次读取用设备设定的 IP 与站号
            IP.Text = ds?.IP;
            StationNo.Text = ds?.StationNo;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Addresses are appended in group order: mixer, then mixing, then cooling. If a
                // group is missing, gg is null and the loop throws; the catch shows the message
                // and polling never starts, since isRead is set only afterwards.
                gg = ds.listGroups.Where(d => d.Name == "MixerCollection").FirstOrDefault();
                List<string> p = new List<string>();//PLC读取的地址列表.
                foreach (Device d in gg.listDevices)
                {
                    p.Add(d.IO_Address);
                }

                gg = ds.listGroups.Where(d => d.Name == "MixingCollection").FirstOrDefault();
                foreach (Device d in gg.listDevices)
                {
                    p.Add(d.IO_Address);
                }

                gg = ds.listGroups.Where(d => d.Name == "CoolingCollection").FirstOrDefault();
                foreach (Device d in gg.listDevices)
                {
                    p.Add(d.IO_Address);
                }
                string[] sArr = p.ToArray();

                isRead = true;
                // Bumping the generation before the task starts lets an older task that is still
                // sleeping see the mismatch and end, even though isRead is true again. For
                // example, stop then start within one second leaves the old task holding gen 1
                // against readGeneration 2.
                int gen = ++readGeneration;

                // IP and station are captured once, so text edited while polling has no effect
                // until the next start.
                string sIP = IP.Text.Trim();
                string sSN = StationNo.Text.Trim();

                Task readTask = new Task(() =>
                {
                    while (isRead && gen == readGeneration)
                    {
                        //读.
                        fpRead.ReadMixedData(sIP, int.Parse(ds.Port), sSN, DeviceService.CommandCode.Read, sArr);
                        Thread.Sleep(1 * 1000);//每隔1秒读一次数据.
                    }
                });
                readTask.Start();

                // Also set on the automatic first start, so the button offers to stop polling that
                // is already running.
                btnStart.Content = "STOP";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void fpRead_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Invoke runs the update on the window's thread and blocks the raising thread until
            // the update finishes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                #region 界面赋值.
                // Only direct children whose type is exactly TextBox are checked. A box's Name
                // must equal a returned point key, and its Tag must parse as an integer. Tag 0
                // marks an on/off lamp, grey for "0" and green otherwise. Any other Tag divides
                // the Convert16To10 result; for example, 1234 with Tag 10 shows 123.4.
                for (int i = 0; i < gMixer.Children.Count; i++)
                {
                    var ctr = gMixer.Children[i];
                    if (ctr.GetType() == typeof(TextBox))
                    {
                        TextBox tb = (TextBox)ctr;
                        string sName = tb.Name.ToString();
                        int tag = int.Parse(tb.Tag.ToString());
                        if ((pointValue.Keys).Contains(sName))
                        {
                            if (tag == 0)
                                tb.Background = pointValue[sName] == "0" ? Brushes.LightGray : Brushes.Green;
                            else
                                tb.Text = ((decimal)(new Common.Function().Convert16To10(pointValue[sName])) / tag).ToString();
                        }
                    }
                }

                // The mixing panel uses the same name-to-key and Tag rules as the mixer panel.
                for (int i = 0; i < gMixing.Children.Count; i++)
                {
                    var ctr = gMixing.Children[i];
                    if (ctr.GetType() == typeof(TextBox))
                    {
                        TextBox tb = (TextBox)ctr;
                        string sName = tb.Name.ToString();
                        int tag = int.Parse(tb.Tag.ToString());
                        if ((pointValue.Keys).Contains(sName))
                        {
                            if (tag == 0)
                                tb.Background = pointValue[sName] == "0" ? Brushes.LightGray : Brushes.Green;
                            else
                                tb.Text = ((decimal)(new Common.Function().Convert16To10(pointValue[sName])) / tag).ToString();
                        }
                    }
                }

                for (int i = 0; i < gCooling.Children.Count; i++)
                {
                    var ctr = gCooling.Children[i];
                    if (ctr.GetType() == typeof(TextBox))
                    {
                        TextBox tb = (TextBox)ctr;
                        string sName = tb.Name.ToString();
                        int tag = int.Parse(tb.Tag.ToString());
                        if ((pointValue.Keys).Contains(sName))
                        {
                            if (tag == 0)
                                tb.Background = pointValue[sName] == "0" ? Brushes.LightGray : Brushes.Green;
                            else
                                tb.Text = ((decimal)(new Common.Function().Convert16To10(pointValue[sName])) / tag).ToString();
                        }
                    }
                }
                #endregion
            }));
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Lets the polling loop end on its next check, so no reads continue after the window
            // is gone.
            isRead = false;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // isRead also serves as the running state, so the button text and the field locks
                // follow it.
                if (isRead)
                {
                    isRead = false;

                    btnStart.Content = "START";

                    IP.IsEnabled = true;
                    StationNo.IsEnabled = true;
                }
                else
                {
                    btnStart.Content = "STOP";

                    IP.IsEnabled = false;
                    StationNo.IsEnabled = false;

                    // A restart reuses the load handler, which rebuilds the address list and takes
                    // IP and station from the now-locked fields.
                    this.Window_Loaded(null, null);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }

    /// <summary>
    /// Process-wide strings, one per reading named in its comment, each starting at "0".
    /// </summary>
    public class ConditionMonitoringValues
    {
        public static string MixerCurrent = "0"; //密炼机-电流.
        public static string MixerRotateSpeed = "0"; //密炼机-转速.
        public static string MixerTemperatureOfRubber = "0"; //密炼机-胶温.
        public static string MixerTemperatureOfIn = "0"; //密炼机-水温入.
        public static string MixerTemperatureOfOut = "0"; //密炼机-水温出.
        public static string MixingCurrent = "0"; //开炼机-电流.
        public static string MixingRotateSpeed = "0"; //开炼机-转速.
        public static string MixingTemperatureOfRubber = "0"; //开炼机-胶温.
        public static string MixingThicknessR = "0"; //开炼机-厚度(右).
        public static string MixingThicknessL = "0"; //开炼机-厚度(左).
        public static string MixingTemperatureOfIn = "0"; //开炼机-水温入.
        public static string MixingTemperatureOfOut = "0"; //开炼机-水温出.
        public static string CoolingTemperatureOfIn = "0"; //冷锭机-水温入.
        public static string CoolingTemperatureOfOut = "0";// 冷锭机-水温出.
    }
}
