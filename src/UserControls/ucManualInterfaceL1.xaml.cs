/*
 * Provides a manual control panel for one scale. It polls a PLC once a second for the states of a
 * device group's points, shows each as an on or off image, and turns clicks on those images into
 * flag writes back to the PLC. ScaleNo must be set before UcLoad, which picks the group, creates
 * the reader and writer, and starts the polling task; the task runs until Dispose clears isRead.
 * Poll results are applied on the UI thread and refresh the cached valve states that the click
 * handlers use to choose between writing 1 or 0. A new intake valve is opened only when no other
 * is reported open.
 */
namespace AutoWeighingSystem.UserControls
{
    using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Common;
    using DeviceService;

    /// <summary>
    /// ucManualInterfaceL1.xaml 的交互逻辑
    /// </summary>
    public partial class ucManualInterfaceL1 : UserControl, IDisposable
    {
        #region 变量定义
        /// <summary>
        /// Device group chosen in UcLoad; its devices, matched by Title, supply every IO address
        /// this panel reads and writes.
        /// </summary>
        private SystemClass.Group gg;
        /// <summary>
        /// Polling and writing use separate protocol objects, each with its own completion event.
        /// </summary>
        private DeviceService.FatekProtocol fpReadButtonStatus;
        private DeviceService.FatekProtocol fpWrite;
        /// <summary>
        /// Last polled open state of each extra valve, set on the UI thread and used to choose the
        /// toggle value.
        /// </summary>
        private bool BlowdownValveStatus = false;
        private bool RelayTankBlowdownValveStatus = false;
        private bool AirBlowingValveForLiquidStatus = false;
        /// <summary>
        /// Keeps the background poll loop running; Dispose sets it false.
        /// </summary>
        private bool isRead = false;
        #endregion 变量定义

        #region Construct
        public ucManualInterfaceL1()
        {
            try
            {
                InitializeComponent();
            }
            catch
            {
                throw;
            }
        }
        #endregion Construct

        #region 内部属性
        /// <summary>
        /// The device service named MasterScale01 supplies the IP, port and station number for
        /// every read and write, whatever ScaleNo is; it is null if no such entry exists.
        /// </summary>
        private SystemClass.DeviceService ds = SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MasterScale01").FirstOrDefault();
        private string DeviceGroupName = string.Empty;

        /// <summary>
        /// Must be "1", "2" or "3" before UcLoad runs; it is also parsed as the scale number for
        /// the bucket lookup.
        /// </summary>
        public string ScaleNo { get; set; }
        #endregion 内部属性

        #region 私有方法

        #region 窗体绑定
        /// <summary>
        /// 控件通过UcLoad()方法进行加载
        /// </summary>
        public void UcLoad()
        {
            try
            {
                // 区分组
                switch (ScaleNo)
                {
                    // Each case sets the group name and points both value displays at that scale's
                    // real-time values; any other ScaleNo leaves the name empty, so no group
                    // matches and reading gg.listDevices below throws.
                    case "1":
                        DeviceGroupName = "MasterScale";

                        ScaleValue.DataContext = SystemClass.RealTimeValue.HostRealTimeValue;
                        middleScaleValue.DataContext = SystemClass.RealTimeValue.HostRealTimeValue;

                        break;
                    case "2":
                        DeviceGroupName = "AssistantScale";

                        ScaleValue.DataContext = SystemClass.RealTimeValue.DeputyRealTimeValue;
                        middleScaleValue.DataContext = SystemClass.RealTimeValue.DeputyRealTimeValue;
                        break;

                    case "3":
                        DeviceGroupName = "LiquidScale";

                        ScaleValue.DataContext = SystemClass.RealTimeValue.LiquidRealTimeValue;
                        middleScaleValue.DataContext = SystemClass.RealTimeValue.LiquidRealTimeValue;
                        break;
                }

                fpWrite = new DeviceService.FatekProtocol();
                fpWrite.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpWrite_WriteMixedDataComplete);

                // 再实例化后才绑定PLC返回事件
                fpReadButtonStatus = new DeviceService.FatekProtocol();
                // Both handlers are attached before ReadButtonStatus starts polling, so the first
                // response already has a handler.
                fpReadButtonStatus.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpReadButtonStatus_ReadMixedDataComplete);

                gg = ds.listGroups.Where(d => d.Name == DeviceGroupName).FirstOrDefault();
                List<string> listAddress = new List<string>();
                // Every device in the group is polled, including the AreaNo and BucketNo entries
                // that the intake writes look up.
                foreach (SystemClass.Device dev in gg.listDevices)
                {
                    listAddress.Add(dev.IO_Address);
                }
                string[] strArr = listAddress.ToArray();
                ReadButtonStatus(strArr);
            }
            catch
            {
                throw;
            }
        }
        #endregion 窗体绑定

        #region 读PLC状态
        private void ReadButtonStatus(string[] strArr)
        {
            try
            {
                isRead = true;
                // Polling runs on a task so the UI thread never waits for the PLC; the same
                // address array is reused on each pass.
                Task ts = new Task(() =>
                {
                    // Any exception inside the loop ends polling for good, and nothing is
                    // reported.
                    try
                    {
                        // A change to isRead is seen only at the top of the loop, after the
                        // current request and sleep finish.
                        while (isRead)
                        {
                            // 把需要读的状态量点位的IO地址数组strArr交给PLC读取
                            fpReadButtonStatus.ReadMixedData(ds.IP,
                                int.Parse(ds.Port), 
                                ds.StationNo,
                                DeviceService.CommandCode.ReadComputerFlag, 
                                strArr);

                            // One request per second; results come back through
                            // ReadMixedDataComplete, not from the call.
                            Thread.Sleep(1000);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                });
                ts.Start();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion 读PLC状态

        #region PLC 连接并返回状态值
        private void fpReadButtonStatus_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The response is raised off the UI thread, so image and state updates are
                // marshalled with Dispatcher.Invoke, which waits until they have run.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    int sum = 0;
                    int n = 0;
                    // Every child of both grids must be an Image; child i of gdIntakeValve1 fills
                    // IntakeValveStatus[i] and child i of gdIntakeValve2 fills slot i+4, so with
                    // four per grid they take slots 0-3 and 4-7.
                    for (int i = 0; i < gdIntakeValve1.Children.Count; i++)
                    {
                        int x = 0;
                        Image im = (Image)gdIntakeValve1.Children[i];
                        BindReadValue(pointValue, im, ref x);
                        IntakeValveStatus[i] = (x == 1);
                        sum = sum + x;
                    }
                    for (int i = 0; i < gdIntakeValve2.Children.Count; i++)
                    {
                        int x = 0;
                        Image im = (Image)gdIntakeValve2.Children[i];
                        BindReadValue(pointValue, im, ref x);
                        IntakeValveStatus[i+4] = (x == 1);
                        sum = sum + x;
                    }
                    // sum counts open intake valves; one or more arms the interlock in
                    // WriteIntakeValveStatus.
                    HasWorkingIntakeValve = (sum > 0);

                    n = 0;
                    // These three updates refresh the cached states that
                    // imgOtherValve_MouseLeftButtonDown toggles from.
                    BindReadValue(pointValue, this.imgBlowdownWeighingTank, ref n);
                    BlowdownValveStatus = (n > 0);
                    n = 0;
                    BindReadValue(pointValue, this.imgBlowdownRelayTank, ref n);
                    RelayTankBlowdownValveStatus = (n > 0);
                    n = 0;
                    BindReadValue(pointValue, this.imgAirBlowingValveForLiquid, ref n);
                    AirBlowingValveForLiquidStatus = (n > 0);
                }));
            }
            catch (Exception ex)
            {
                // Exceptions from the UI update, such as an image whose Tag matches no device,
                // surface here as a message box.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Finds the device whose Title equals the image Tag. Any value other than "0" shows the
        /// open image and sets n to 1; "0" or a missing address shows the closed image and sets n
        /// to 0. For example, a response holding that address with "1" gives ManualButton4 and n =
        /// 1.
        /// </summary>
        private void BindReadValue(Dictionary<string, string> pointValue, System.Windows.Controls.Image img, ref int n)
        {
            //添加【根据Image控件Tag中文名获取IO地址】步骤，并绑定在界面显示
            SystemClass.Device dev = gg.listDevices.Where(p => p.Title == img.Tag.ToString()).FirstOrDefault();

            if (pointValue.Keys.Contains(dev.IO_Address)) 
            {
                if (pointValue[dev.IO_Address] == "0")
                {
                    img.Source = new BitmapImage(new Uri(@"/AutoWeighingSystem;component/Images/ManualButton3.png", UriKind.RelativeOrAbsolute));
                    n = 0;
                }
                else
                {
                    img.Source = new BitmapImage(new Uri(@"/AutoWeighingSystem;component/Images/ManualButton4.png", UriKind.RelativeOrAbsolute));
                    n = 1;
                }
            }
            else
            {
                img.Source = new BitmapImage(new Uri(@"/AutoWeighingSystem;component/Images/ManualButton3.png", UriKind.RelativeOrAbsolute));
                n = 0;
            }
        }


        /// <summary>
        /// Only stops the polling loop; the event handlers stay attached.
        /// </summary>
        public void Dispose()
        {
            isRead = false;
        }
        #endregion PLC 连接并返回状态值
  
        #region 写PLC状态
        /// <summary>
        /// 【停止抢料】按钮函数
        /// </summary>
        public void OffButtonStatus()
        {
            try
            {
                List<string> daoAddress = new List<string>();
                // Keeps addresses whose first character is M in either case; for example, M10, m11
                // and D5 give a two-row array writing 0 to M10 and m11. An empty IO_Address makes
                // Substring throw.
                foreach (SystemClass.Device dev in gg.listDevices)
                {
                    //hard code 用于限制只有M类型的数据，还有其他类型的数据
                    //如果PLC配置地址类型【引用】发生了变化，这里需要修改
                    if (dev.IO_Address.Substring(0, 1).ToUpper() == "M") daoAddress.Add(dev.IO_Address);
                }

                // 定义一个二维数组，每个数组就有两个值
                string[,] devValueArr = new string[daoAddress.Count, 2];
                for (int i = 0; i < daoAddress.Count; i++)
                {
                    devValueArr[i, 0] = daoAddress[i];
                    devValueArr[i, 1] = "0";// 关闭【重启抢料】
                }
                // All pairs go out in one write; with no M addresses, the array has zero rows and
                // is still sent.
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteComputerFlag, devValueArr);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 生料区域L1进料阀门按钮触发方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgIntakeValve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //界面控件对应编号
                Image img = (Image)sender;
                string s = img.Tag.ToString();

                // The last two Tag characters give the valve number, so a Tag ending in 03 selects
                // valve 3; the full Tag is passed on to find its device.
                WriteIntakeValveStatus(int.Parse(s.Substring(s.Length - 2, 2)), s);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Intake interlock state, refreshed by each poll and also set as soon as an open is
        /// written, so a second click before the next poll is already checked.
        /// </summary>
        private bool HasWorkingIntakeValve = false;
        /// <summary>
        /// Slot i-1 holds valve i, so valve numbers must lie between 1 and 8.
        /// </summary>
        private bool[] IntakeValveStatus = new bool[8];

        /// <summary>
        /// Supplies the area number and PLC bucket number for a scale and valve.
        /// </summary>
        private AutoScale.BLL.AWS.B_MainForm bm = new AutoScale.BLL.AWS.B_MainForm();

        private void WriteIntakeValveStatus(int i, string s)
        {
            try
            {
                // Refuses to open a valve while another is reported open; the valve that is open
                // passes through so it can be closed.
                if (HasWorkingIntakeValve && !IntakeValveStatus[i - 1])
                {
                    MessageBox.Show("请先关闭其他打开的进料阀");
                    return;
                }
                int n1 = 0;
                int n2 = 0;
                // The lookup runs before the open or close choice. A valve without exactly one
                // matching row, or with AreaNo below 0 or PlcBucketNo below 1, can therefore be
                // neither opened nor closed here.
                System.Data.DataTable dt = bm.GetBucketNoForManualMode(int.Parse(ScaleNo), i);
                if (dt.Rows.Count != 1)
                {
                    System.Windows.MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }
                n1 = int.Parse(dt.Rows[0]["AreaNo"].ToString());
                n2 = int.Parse(dt.Rows[0]["PlcBucketNo"].ToString());
                if (n1 < 0 || n2 < 1)
                {
                    System.Windows.MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }
                // 写寄存器值：IO地址 + 寄存器写入值
                string[,] devValueArr = new string[3, 2];
                devValueArr[0, 0] = gg.listDevices.Where(p => p.Title == s).FirstOrDefault().IO_Address;
                // Writes 0 only when this valve is the open one and 1 otherwise; a close also
                // zeroes the area and bucket numbers sent with it.
                devValueArr[0, 1] = HasWorkingIntakeValve && IntakeValveStatus[i - 1] ? "0" : "1";
                if (devValueArr[0, 1] == "0")
                {
                    n1 = 0;
                    n2 = 0;
                }


                // AreaNo and BucketNo are found by fixed Titles in the same group and sent with
                // the valve flag in one three-pair write, each value passed through Convert10To16
                // with 4.
                devValueArr[1, 0] = gg.listDevices.Where(p => p.Title == "AreaNo").FirstOrDefault().IO_Address;
                devValueArr[1, 1] = new Function().Convert10To16(n1, 4);
                devValueArr[2, 0] = gg.listDevices.Where(p => p.Title == "BucketNo").FirstOrDefault().IO_Address;
                devValueArr[2, 1] = new Function().Convert10To16(n2, 4);
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteComputerFlag, devValueArr);
                // Only an open updates the cached state at once; after a close, the flags stay set
                // until the next poll reports the valve shut.
                if (devValueArr[0, 1] == "1")
                {
                    HasWorkingIntakeValve = true;
                    IntakeValveStatus[i - 1] = true;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 写PLC连接，连接成功则返回信息调用fpWrite_WriteMixedDataComplete函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void fpWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {

        }
        #endregion 写PLC状态

        private void imgOtherValve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = (Image)sender;
                string s = img.Tag.ToString();
                // Tags other than these three are ignored.
                switch (s)
                {
                    case "AirBlowingValveForLiquid":
                        WriteOtherValveStatus(s, AirBlowingValveForLiquidStatus);
                        break;
                    case "BlowdownValve":
                        WriteOtherValveStatus(s, BlowdownValveStatus);
                        break;
                    case "RelayTankBlowdownValve":
                        WriteOtherValveStatus(s, RelayTankBlowdownValveStatus);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void WriteOtherValveStatus(string s, bool b)
        {
            try
            {
                string[,] devValueArr = new string[1, 2];
                devValueArr[0, 0] = gg.listDevices.Where(p => p.Title == s).FirstOrDefault().IO_Address;
                // Toggles from the last polled state: b true (open) writes 0 and false writes 1.
                // The cached state changes only when the next poll reports the result.
                devValueArr[0, 1] = b ? "0" : "1";
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteComputerFlag, devValueArr);
            }
            catch
            {
                throw;
            }
        }
        #endregion 内部方法
    }
}
