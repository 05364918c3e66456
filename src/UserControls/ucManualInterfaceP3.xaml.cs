/*
 * A WPF control for operating one scale's intake valves, mixer, blowdown valve and A/B switch
 * valves by hand through a PLC, using two FatekProtocol objects. UcLoad binds the weight display
 * by scale number, selects the device group, and starts a background loop that reads every address
 * in that group once a second. Each read result is passed to the UI thread, where the button
 * images are swapped and the status fields are refreshed. Clicks use those fields to decide
 * whether to write "0" or "1" through the write object. UcLoad must run before any click or
 * OffButtonStatus, because gg, fpWrite and fpReadButtonStatus are only assigned there, and Dispose
 * ends the polling loop.
 */
namespace AutoWeighingSystem.UserControls {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using AutoWeighingSystem.Business.Common.SystemClass;
    using DeviceService;
    using DeviceService.NetWork.ReceiveEvent;

    /// <summary>
    /// ucManualInterfaceP3.xaml 的交互逻辑
    /// </summary>
    public partial class ucManualInterfaceP3 : UserControl, IDisposable {
        /// <summary>
        /// 设备组
        /// </summary>
        private Group gg;

        /// <summary>
        /// 读取按钮的界面显示状态
        /// </summary>
        FatekProtocol fpReadButtonStatus;

        /// <summary>
        /// 向PLC写值
        /// </summary>
        FatekProtocol fpWrite;

        /// <summary>
        /// 搅拌机启停状态。false停止，true启动
        /// </summary>
        private bool AirMachineStatus;

        /// <summary>
        /// 计量槽排料阀气动阀启停状态。false停止，true启动
        /// </summary>
        private bool BlowdownValveStatus;

        /// <summary>
        /// 切换气动阀到A筒状态。false停止，true启动
        /// </summary>
        private bool ValveToAStatus;

        /// <summary>
        /// 切换气动阀到B筒状态。false停止，true启动
        /// </summary>
        private bool ValveToBStatus;

        /// <summary>
        /// 秤管理器
        /// </summary>
        private DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MasterScale01").FirstOrDefault();

        /// <summary>
        /// 秤编号
        /// </summary>
        public string ScaleNo {
            // Read by UcLoad and WriteIntakeValveStatus, so it must be set before UcLoad and must
            // parse as an int for the bucket lookup.
            get;
            set;
        }

        /// <summary>
        /// 秤分组名称
        /// </summary>
        private string DeviceGroupName = string.Empty;

        /// <summary>
        /// 是否有进料阀打开
        /// </summary>
        private bool HasWorkingIntakeValve = false;

        /// <summary>
        /// 进料管道阀状态数组，12个管道阀
        /// </summary>
        private bool[] IntakeValveStatus = new bool[12];

        /// <summary>
        /// 数据库计算类
        /// </summary>
        private AutoScale.BLL.AWS.B_MainForm bm = new AutoScale.BLL.AWS.B_MainForm();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ucManualInterfaceP3() {
            InitializeComponent();
        }

        /// <summary>
        /// 执行秤管理器线程状态
        /// </summary>
        private bool isRead = false;

        /// <summary>
        /// 初始化
        /// </summary>
        public void UcLoad() {
            try {
                // A ScaleNo other than "1", "2" or "3" leaves the display's DataContext unchanged.
                switch (this.ScaleNo) {
                    case "1":
                        this.ScaleValue.DataContext = RealTimeValue.HostRealTimeValue;
                        break;
                    case "2":
                        this.ScaleValue.DataContext = RealTimeValue.DeputyRealTimeValue;
                        break;
                    case "3":
                        this.ScaleValue.DataContext = RealTimeValue.LiquidRealTimeValue;
                        break;
                }

                // Every value except "1", including "2" and "3", selects the "AssistantScale"
                // group.
                this.DeviceGroupName = ScaleNo == "1" ? "MasterScale" : "AssistantScale";

                fpWrite = new FatekProtocol();
                // Reads and writes use separate protocol instances, each with its own completion
                // handler; the write handler has an empty body.
                fpWrite.WriteMixedDataComplete += new PLCRespondHandler(fpWrite_WriteMixedDataComplete);

                fpReadButtonStatus = new FatekProtocol();
                fpReadButtonStatus.ReadMixedDataComplete += new PLCRespondHandler(fpReadButtonStatus_ReadMixedDataComplete);

                // If no group has this name, gg is null and the foreach below throws; the
                // exception is rethrown to the caller.
                gg = ds.listGroups.Where(d => d.Name == DeviceGroupName).FirstOrDefault();

                List<string> ioList = new List<string>();
                foreach (Device d in gg.listDevices)
                {
                    ioList.Add(d.IO_Address);
                }

                string[] arr = ioList.ToArray();
                // The polled list holds every device address in the group, so the reply dictionary
                // can hold entries for all the images' devices.
                ReadButtonStatus(arr);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 读取按钮的界面显示状态
        /// </summary>
        /// <param name="strArr">按钮编码数组</param>
        private void ReadButtonStatus(string[] strArr) {
            // Set before the task starts so the loop's first check passes; Dispose clears it.
            isRead = true;
            try {
                // Each pass sends one RDD read for all addresses and then sleeps 1000 ms; any
                // exception, such as a Port that does not parse, is swallowed and ends the loop,
                // so polling stops until UcLoad runs again.
                Task t = new Task(() => {
                    try {
                        while (isRead) {
                            fpReadButtonStatus.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.RDD, strArr);
                            Thread.Sleep(1000);
                        }
                    } catch (Exception) {
                    }
                });

                t.Start();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 读取指定的位数据后
        /// </summary>
        /// <param name="sender">线程对象</param>
        /// <param name="pointValue">读取指定的位数据集合。/// Dictionary：key 传送的地址值，Dictionary：value 返回的值</param>
        private void fpReadButtonStatus_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue) {
            try {
                // Invoke runs the updates on the UI thread, where Image sources must be set, and
                // blocks the calling thread until they finish.
                this.Dispatcher.Invoke(new Action(() => {
                    int v = 0;
                    //进料管道阀1-6
                    for (int i = 0; i < gdIntakeValve1.Children.Count; i++) {
                        int n = 0;
                        Image img = (Image)gdIntakeValve1.Children[i];
                        BindReadValue(pointValue, img, ref n);
                        IntakeValveStatus[i] = n == 1 ? true : false;
                        // v counts the open intake valves; for example, if valves 3 and 8 report
                        // non-zero, v is 2 and HasWorkingIntakeValve becomes true.
                        v = v + n;
                    }
                    //进料管道阀7-12
                    for (int i = 0; i < gdIntakeValve2.Children.Count; i++) {
                        int n = 0;
                        Image img = (Image)gdIntakeValve2.Children[i];
                        BindReadValue(pointValue, img, ref n);
                        IntakeValveStatus[i + 6] = n == 1 ? true : false;
                        v = v + n;
                    }

                    HasWorkingIntakeValve = v > 0;

                    //搅拌机
                    v = 0;
                    // v is reset and reused as a 0/1 flag for each single device below.
                    BindReadValue(pointValue, this.imgAirMachine, ref v);
                    AirMachineStatus = v > 0;

                    //计量槽排料阀气动阀
                    v = 0;
                    BindReadValue(pointValue, this.imgBlowdownWeighingTank, ref v);
                    BlowdownValveStatus = v > 0;

                    //切换阀到A桶
                    v = 0;
                    BindReadValue(pointValue, this.imgValveToA, ref v);
                    ValveToAStatus = v > 0;

                    //切换阀到B桶
                    v = 0;
                    BindReadValue(pointValue, this.imgValveToB, ref v);
                    ValveToBStatus = v > 0;
                }));
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 触发给按钮的界面显示赋值
        /// </summary>
        private void BindReadValue(Dictionary<string, string> pointValue, Image img, ref int n) {
            try {
                // The image Tag must equal a device Title; if none matches, d is null, reading its
                // address throws, and the exception goes back to the caller.
                Device d = gg.listDevices.Where(p => p.Title == img.Tag.ToString()).FirstOrDefault();
                if (pointValue.Keys.Contains(d.IO_Address)) {
                    // Only "0" counts as off; any other returned string shows ManualButton4 and
                    // sets n to 1, and an address missing from the reply is shown as off.
                    if (pointValue[d.IO_Address] == "0") {
                        img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoWeighingSystem;component/Images/ManualButton3.png", UriKind.RelativeOrAbsolute));
                        n = 0;
                    } else {
                        img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoWeighingSystem;component/Images/ManualButton4.png", UriKind.RelativeOrAbsolute));
                        n = 1;
                    }
                } else {
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AutoWeighingSystem;component/Images/ManualButton3.png", UriKind.RelativeOrAbsolute));
                    n = 0;
                }
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 将相关的P区按钮写为停止状态
        /// </summary>
        public void OffButtonStatus() {
            try {
                List<string> ioList = new List<string>();
                foreach (Device d in gg.listDevices) {
                    // Only addresses whose first letter is M, in either case, are reset; each
                    // address must be non-empty for Substring to work.
                    if (d.IO_Address.Substring(0, 1).ToUpper() == "M")
                        ioList.Add(d.IO_Address);
                }
                // Each row pairs an address with "0"; for example, three M addresses give a 3×2
                // array.
                string[,] ptArr = new string[ioList.Count, 2];
                for (int i = 0; i < ioList.Count; i++) {
                    ptArr[i, 0] = ioList[i];
                    ptArr[i, 1] = "0";
                }
                // All resets go out as one WRD request, even when the list is empty.
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.WRD, ptArr);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 进料阀按钮点击事件
        /// </summary>
        private void imgIntakeValve_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                Image img = (Image)sender;
                string s = img.Tag.ToString();
                // The last two characters of the Tag give the pipe number; for example, a Tag
                // ending in "07" gives 7, which maps to IntakeValveStatus[6]. Any parse error is
                // shown in the message box.
                WriteIntakeValveStatus(int.Parse(s.Substring(s.Length - 2, 2)), s);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 计算写入值后，写入
        /// </summary>
        /// <param name="i">管道号</param>
        /// <param name="s">进料阀图片标识</param>
        private void WriteIntakeValveStatus(int i, string s) {
            // Interlock: while one intake valve is open, only that same valve can be clicked,
            // which closes it; clicking any other valve writes nothing.
            if (HasWorkingIntakeValve && !IntakeValveStatus[i - 1]) {
                MessageBox.Show("请先关闭其他打开的进料阀");
                return;
            }

            int AreaNo = 0;
            int BucketId = 0;

            try {
                // The lookup must return exactly one row; zero or several rows stop the write.
                var v = bm.GetBucketNoForManualMode(int.Parse(this.ScaleNo), i);
                if (v.Rows.Count != 1) {
                    MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }

                AreaNo = int.Parse(v.Rows[0]["AreaNo"].ToString());
                BucketId = int.Parse(v.Rows[0]["PlcBucketNo"].ToString());
                // AreaNo may be 0, but the bucket number must be at least 1.
                if (AreaNo < 0 || BucketId < 1) {
                    MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }

                string[,] ptArr = new string[3, 2];
                Device d = gg.listDevices.Where(p => p.Title == s).FirstOrDefault();
                ptArr[0, 0] = d.IO_Address;
                // When the interlock check passes and HasWorkingIntakeValve is true, this valve
                // must be the open one, so "0" closes it; otherwise "1" opens it.
                ptArr[0, 1] = HasWorkingIntakeValve && IntakeValveStatus[i - 1] ? "0" : "1";
                if (ptArr[0, 1] == "0") //关闭阀，AreaNo和BucketId为默认值0
                {
                    AreaNo = 0;
                    BucketId = 0;
                }

                ptArr[1, 0] = gg.listDevices.Where(p => p.Title == "AreaNo").FirstOrDefault().IO_Address;
                // AreaNo and BucketNo go out in the same request as the valve bit, each converted
                // by Convert10To16 with a width argument of 4.
                ptArr[1, 1] = new Common.Function().Convert10To16(AreaNo, 4);
                ptArr[2, 0] = gg.listDevices.Where(p => p.Title == "BucketNo").FirstOrDefault().IO_Address;
                ptArr[2, 1] = new Common.Function().Convert10To16(BucketId, 4);
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.WRD, ptArr);
                // Only an opening updates the local fields at once, so a second click before the
                // next poll is treated as a close; after a close, the fields are cleared only by
                // the next poll.
                if (ptArr[0, 1] == "1") {
                    HasWorkingIntakeValve = true;
                    IntakeValveStatus[i - 1] = true;
                }
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 写入指定的位数据后
        /// </summary>
        /// <param name="sender">线程对象</param>
        /// <param name="pointValue">写入指定的位数据集合。/// Dictionary：key 传送的地址值，Dictionary：value 返回的值</param>
        private void fpWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue) {
        }

        /// <summary>
        /// 其他阀控制
        /// </summary>
        private void imgOtherValve_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                Image img = (Image)sender;
                string s = img.Tag.ToString();

                // Tags other than these four are ignored; each case passes the state from the
                // latest poll.
                switch (s) {
                    case "AirMachine":
                        WriteOtherValveStatus(s, AirMachineStatus);
                        break;
                    case "BlowdownValve":
                        WriteOtherValveStatus(s, BlowdownValveStatus);
                        break;
                    case "ValveToA":
                        WriteOtherValveStatus(s, ValveToAStatus);
                        break;
                    case "ValveToB":
                        WriteOtherValveStatus(s, ValveToBStatus);
                        break;
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 计算写入值后，写入
        /// </summary>
        /// <param name="s">阀图片标识</param>
        /// <param name="b">阀状态</param>
        private void WriteOtherValveStatus(string s, bool b) {
            try {
                string[,] ptArr = new string[1, 2];
                Device d = gg.listDevices.Where(p => p.Title == s).FirstOrDefault();
                ptArr[0, 0] = d.IO_Address;
                // This toggles the last polled state: on writes "0" and off writes "1". The status
                // field is not changed here, so two clicks within one poll interval write the same
                // value twice.
                ptArr[0, 1] = b ? "0" : "1";
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.WRD, ptArr);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 释放所有资源
        /// </summary>
        public void Dispose() {
            // The loop sees false at its next check, which can be up to one read plus a 1000 ms
            // sleep later; the protocol objects and their handlers stay attached.
            isRead = false;
        }

    }
}
