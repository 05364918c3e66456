/*
 * Manual control panel for one scale. After UcLoad, it polls the PLC once a second for every
 * address in the scale's device group and repaints the intake valve, air machine and blowdown
 * buttons from each reply. The reply also refreshes the on/off flags that the click handlers read,
 * so each click toggles a point according to the last known state. Intake valves are interlocked:
 * while any is open, opening another is refused, and opening one also writes the matched area and
 * bucket numbers. UcLoad must run before any click or OffButtonStatus, because it creates the
 * protocol objects and resolves the group; Dispose stops the polling.
 */
using AutoWeighingSystem.Business.Common.SystemClass;
using DeviceService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Data;
using System.Threading.Tasks;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// ucManualInterfaceP2.xaml 的交互逻辑
    /// </summary>
    public partial class ucManualInterfaceP2 : UserControl, IDisposable
    {
        public ucManualInterfaceP2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be set before UcLoad. "1" selects the master group and host value, "2" and "3" the
        /// assistant group with the deputy or liquid value. It is also parsed as an int for the
        /// bucket query.
        /// </summary>
        public string ScaleNo { get; set; }

        /// <summary>
        /// Device group of this scale, resolved in UcLoad. Every lookup from an image Tag or title
        /// to a PLC address goes through its listDevices.
        /// </summary>
        private Group gg;
        /// <summary>
        /// Polling reads and writes use separate protocol instances, each with its own completion
        /// handler.
        /// </summary>
        private FatekProtocol fpReadButtonStatus;
        private FatekProtocol fpWrite;
        public void UcLoad()
        {
            try
            {
                switch (ScaleNo)
                {
                    case "1":
                        ScaleValue.DataContext = RealTimeValue.HostRealTimeValue;
                        break;
                    case "2":
                        ScaleValue.DataContext = RealTimeValue.DeputyRealTimeValue;
                        break;
                    case "3":
                        ScaleValue.DataContext = RealTimeValue.LiquidRealTimeValue;
                        break;
                }
                // Any value other than "1", including "3", uses the AssistantScale group.
                DeviceGroupName = (ScaleNo == "1") ? "MasterScale" : "AssistantScale";

                fpWrite = new FatekProtocol();

                fpWrite.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpWrite_WriteMixedDataComplete);
                fpReadButtonStatus = new FatekProtocol();
                fpReadButtonStatus.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpReadButtonStatus_ReadMixedDataComplete);
                // If no group has this name, gg stays null and the loop below throws, which the
                // catch passes on to the caller.
                gg = ds.listGroups.Where(d => d.Name == DeviceGroupName).FirstOrDefault();
                List<string> listStrs = new List<string>();
                foreach (Device d in gg.listDevices)
                {
                    listStrs.Add(d.IO_Address);
                }
                string[] strArr = listStrs.ToArray();
                // Polls every address in the group, so each reply can cover all buttons on this
                // panel.
                ReadButtonStatus(strArr);
            }
            catch { throw; }


        }

        /// <summary>
        /// 读取按钮状态的异步方法
        /// </summary>
        /// <param name="strArr"></param>
        private void ReadButtonStatus(string[] strArr)
        {
            try
            {
                isRead = true;
                // Loops until Dispose clears isRead, reading once a second. Because the try
                // encloses the whole while, any exception ends polling for good, silently.
                Task t = new Task(() =>
                {
                    try
                    {
                        while (isRead)
                        {
                            // Reads use command code '0' against the ds station, and replies
                            // arrive in fpReadButtonStatus_ReadMixedDataComplete.
                            fpReadButtonStatus.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, (DeviceService.CommandCode)'0', strArr);
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                    catch (Exception e) { }
                }
                );
                t.Start();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 按钮状态读取完成后刷新界面
        /// </summary>
        private void fpReadButtonStatus_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The reply comes off the UI thread, so image and flag updates are marshalled to
                // it; Invoke waits until they finish.
                Dispatcher.Invoke(new Action(() =>
                {
                    int i = 0; int k = 0;
                    // Child k of the first grid is valve k+1 at IntakeValveStatus[k], and child k
                    // of the second grid is valve k+7 at index k+6. Every child must be an Image
                    // whose Tag matches a device Title.
                    for (k = 0; k < gdIntakeValve1.Children.Count; k++)
                    {
                        int n = 0;
                        Image img = (Image)gdIntakeValve1.Children[k];
                        BindReadValue(pointValue, img, ref n);
                        IntakeValveStatus[k] = n == 1;
                        i += n;
                    }
                    for (k = 0; k < gdIntakeValve2.Children.Count; k++)
                    {
                        int n = 0;
                        Image img = (Image)gdIntakeValve2.Children[k];
                        BindReadValue(pointValue, img, ref n);
                        IntakeValveStatus[k + 6] = n == 1;
                        i += n;
                    }
                    // i counts the open valves. For example, valves 2 and 9 open give i = 2, and
                    // the interlock stays on until both read 0.
                    HasWorkingIntakeValve = i > 0;
                    int m = 0;
                    BindReadValue(pointValue, imgAirMachine, ref m);
                    AirMachineStatus = m > 0;
                    m = 0;
                    BindReadValue(pointValue, imgBlowdownWeighingTank, ref m);
                    BlowdownValveStatus = m > 0;
                }
                ));
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 根据读取的点位值设置按钮图片
        /// </summary>
        /// <param name="img"></param>
        /// <param name="n"></param>
        private void BindReadValue(Dictionary<string, string> pointValue, Image img, ref int n)
        {
            try
            {
                // If no device has the image's Tag as its Title, d is null and reading IO_Address
                // throws.
                Device d = gg.listDevices.Where(p => p.Title == img.Tag.ToString()).FirstOrDefault();
                // Value "0" means off (ManualButton3, n = 0) and any other value means on
                // (ManualButton4, n = 1). A point missing from the reply is shown as off.
                if (pointValue.Keys.Contains<string>(d.IO_Address))
                {
                    if (pointValue[d.IO_Address] == "0")
                    {
                        img.Source = new BitmapImage(new Uri("/AutoWeighingSystem;component/Images/ManualButton3.png", UriKind.RelativeOrAbsolute));
                        n = 0;
                    }
                    else
                    {
                        img.Source = new BitmapImage(new Uri("/AutoWeighingSystem;component/Images/ManualButton4.png", UriKind.RelativeOrAbsolute));
                        n = 1;
                    }
                }
                else
                {
                    img.Source = new BitmapImage(new Uri("/AutoWeighingSystem;component/Images/ManualButton3.png", UriKind.RelativeOrAbsolute));
                    n = 0;
                }
            }
            catch { throw; }


        }

        /// <summary>
        /// 关闭当前界面用到的按钮位
        /// </summary>
        public void OffButtonStatus()
        {
            try
            {
                List<string> listStrs = new List<string>();
                foreach (Device d in gg.listDevices)
                {
                    // Only addresses starting with M, in either case, are reset; other points in
                    // the group keep their state.
                    if (d.IO_Address.Substring(0, 1).ToUpper() == "M")
                        listStrs.Add(d.IO_Address);
                }
                // Each row pairs an address with "0". With no M addresses, an empty array is sent.
                string[,] strArr = new string[listStrs.Count, 2];
                for (int i = 0; i < listStrs.Count; i++)
                {
                    strArr[i, 0] = listStrs[i];
                    strArr[i, 1] = "0";
                }
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, (DeviceService.CommandCode)'1', strArr);
            }
            catch { throw; }

        }

        //是否存在已经打开的进料阀
        private bool HasWorkingIntakeValve = false;
        //进料阀门的开关状态（与电控设备或PLC的状态一致）
        private bool[] IntakeValveStatus = new bool[12];

        /// <summary>
        /// 阀门按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgIntakeValve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = (Image)sender;

                string s = img.Tag.ToString();

                // The valve number is the last two characters of the Tag. For example, a Tag
                // ending in "07" gives valve 7, which maps to IntakeValveStatus[6], so valves run
                // from 1 to 12.
                WriteIntakeValveStatus(int.Parse(s.Substring(s.Length - 2, 2)), s);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }


        //业务逻辑
        AutoScale.BLL.AWS.B_MainForm bm = new AutoScale.BLL.AWS.B_MainForm();
        /// <summary>
        /// 进料阀门的控制
        /// </summary>
        /// <param name="i">阀门编号</param>
        /// <param name="s">阀门名称</param>
        private void WriteIntakeValveStatus(int i, string s)
        {
            try
            {
                // While another valve is open, only a click on an already open valve gets past
                // this check, and that click closes it.
                if (this.HasWorkingIntakeValve && this.IntakeValveStatus[i - 1] == false) //之前已经存在打开的阀门，那么，当下一个阀门打开时，当前界面应该屏蔽要打开的阀的动作
                {
                    MessageBox.Show("请先关闭其他打开的进料阀");
                    return;
                }

                int areaValue = 0;  //报警显示，此处匹配区号，当为投料状态时，区号为0，否则：区号 = 站别号 x 100 + 管道号
                int bucketNoValue = 0; //报警显示，此处匹配料桶编号

                //一个进料阀管道匹配一个料桶
                DataTable dt = bm.GetBucketNoForManualMode(int.Parse(ScaleNo), i);

                // The bucket match is checked even when closing, so a valve whose pipe lacks
                // exactly one matching bucket cannot be closed from here.
                if (dt.Rows.Count != 1)
                {
                    MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }

                areaValue = int.Parse(dt.Rows[0]["AreaNo"].ToString());
                bucketNoValue = int.Parse(dt.Rows[0]["PlcBucketNo"].ToString());

                if (areaValue < 0 || bucketNoValue < 1)
                {
                    MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }

                string[,] strArr = new string[3, 2];
                strArr[0, 0] = gg.listDevices.Where(p => p.Title == s).FirstOrDefault().IO_Address;
                // Writes "0" (close) only when this valve is marked open, otherwise "1" (open).
                // This toggles based on the last polled or locally set state.
                strArr[0, 1] = (HasWorkingIntakeValve && this.IntakeValveStatus[i - 1]) ? "0" : "1";
                if (strArr[0, 1] == "0")
                {
                    areaValue = 0; //阀门关闭，区号赋0
                    bucketNoValue = 0; //阀门关闭，料桶编号赋0
                }


                strArr[1, 0] = gg.listDevices.Where(p => p.Title == "AreaNo").FirstOrDefault().IO_Address;
                // Area and bucket numbers pass through Convert10To16 with 4 as its second argument
                // before being written.
                strArr[1, 1] = new Common.Function().Convert10To16(areaValue, 4);


                strArr[2, 0] = gg.listDevices.Where(p => p.Title == "BucketNo").FirstOrDefault().IO_Address;
                strArr[2, 1] = new Common.Function().Convert10To16(bucketNoValue, 4);

                // The valve, area and bucket points go out in one write with command code '1'.
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, (DeviceService.CommandCode)'1', strArr);

                // Opening sets the flags at once, so a second click before the next poll is
                // refused. Closing leaves the flags for the next poll to clear.
                if (strArr[0, 1] == "1")
                {
                    this.HasWorkingIntakeValve = true;
                    this.IntakeValveStatus[i - 1] = true;
                }

            }
            catch { throw; }


        }

        private void fpWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
        }


        private string DeviceGroupName = string.Empty;
        /// <summary>
        /// Every read and write uses the IP, port and station of the service named MasterScale01,
        /// whatever ScaleNo is. The lookup runs at construction, and Port is parsed on every call.
        /// </summary>
        private AutoWeighingSystem.Business.Common.SystemClass.DeviceService ds = AutoWeighingSystem.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MasterScale01").FirstOrDefault();
        private void imgOtherValve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = (Image)sender;

                string s = img.Tag.ToString();

                // Only the Tags AirMachine and BlowdownValve act; any other Tag is ignored.
                switch (s)
                {
                    case "AirMachine":
                        WriteOtherValveStatus(s, this.AirMachineStatus);
                        break;
                    case "BlowdownValve":
                        WriteOtherValveStatus(s, this.BlowdownValveStatus);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Both flags are set only by the poll handler, from imgAirMachine and
        /// imgBlowdownWeighingTank.
        /// </summary>
        private bool AirMachineStatus = false;
        private bool BlowdownValveStatus = false;

        /// <summary>
        /// 放气阀和平衡阀的控制
        /// </summary>
        /// <param name="s">阀门名称</param>
        /// <param name="b">阀门当前是否打开</param>
        private void WriteOtherValveStatus(string s, bool b)
        {
            try
            {
                string[,] strArr = new string[1, 2];
                strArr[0, 0] = gg.listDevices.Where(p => p.Title == s).FirstOrDefault().IO_Address;
                // b true (currently on) writes "0", otherwise "1", so the click toggles the polled
                // state. A Title missing from the group throws, and the click handler shows the
                // message.
                strArr[0, 1] = (b == true) ? "0" : "1";
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, (DeviceService.CommandCode)'1', strArr);
            }
            catch { throw; }

        }




        public void Dispose()
        {
            // Only stops polling. The loop sees the flag at its next check, up to about a second
            // later.
            this.isRead = false;
        }
        private bool isRead = false;

    }
}
