/*
 * Lets an operator open and close one scale's valves by hand through a PLC, and shows the live
 * weight and valve states. UcLoad picks a device group from ScaleNo and binds the weight display.
 * It then creates a reader and a writer FatekProtocol and starts a loop that polls all of the
 * group's addresses once a second. Each read result is moved onto the UI thread, where it redraws
 * the valve images and refreshes the status fields. The click handlers check those fields before
 * they write open or close commands. UcLoad must run before any other method, because every read
 * and write uses gg and fpWrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AutoWeighingSystem.Business.Common.SystemClass;
using DeviceService;
using AutoScale.BLL.AWS;
using System.ComponentModel;
using System.Data;
using AutoScale.Model;
using System.Threading.Tasks;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// ucManualInterfaceL2.xaml 的交互逻辑
    /// </summary>
    public partial class ucManualInterfaceL2 : UserControl
    {
        //设备服务器
        AutoWeighingSystem.Business.Common.SystemClass.DeviceService ds = AutoWeighingSystem.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MasterScale01").FirstOrDefault();
        //设备服务器中秤的设备组
        Group gg;
        //读工控机按钮状态
        FatekProtocol fpReadButtonStatus;
        //写工控机状态
        FatekProtocol fpWrite;
        //排污阀状态
        bool BlowdownValveStatus;
        //打气阀状态
        bool AirBlowingValveForLiquidStatus;

        /// <summary>
        /// Set by UcLoad from ScaleNo. For any ScaleNo other than "1" to "3" it stays empty, so no
        /// group is found.
        /// </summary>
        string DeviceGroupName = string.Empty;
        /// <summary>
        /// Used only to look up the area and bucket for an intake valve.
        /// </summary>
        B_MainForm bm = new B_MainForm();
        /// <summary>
        /// True when the last poll saw any intake valve on, or after this control wrote an open
        /// command.
        /// </summary>
        bool HasWorkingIntakeValve = false;
        /// <summary>
        /// Slots 0 to 3 come from the gdIntakeValve1 images and slots 4 onward from gdIntakeValve2.
        /// Clicks read it by valve number minus one.
        /// </summary>
        bool[] IntakeValveStatus = new bool[8];
        /// <summary>
        /// Held so that a later UcLoad call can stop the polling loop started by the previous one.
        /// </summary>
        System.Threading.CancellationTokenSource pollCts;

        public ucManualInterfaceL2()
        {
            InitializeComponent();
        }

        private string fey;
        /// <summary>
        /// Expected values are "1", "2" or "3". It is also parsed as an int for the bucket lookup.
        /// </summary>
        public string ScaleNo
        {
            get
            {
                return fey;
            }
            set
            {
                fey = value;
            }
        }


        /// <summary>
        /// gg设备组：OnOff开关按钮和正常动作反馈
        /// </summary>
        public void UcLoad()
        {
            try
            {
                // Each scale number selects both the PLC device group name and the real-time value
                // object shown in ScaleValue.
                switch (ScaleNo)
                {
                    case "1":
                        DeviceGroupName = "MasterScale";
                        this.ScaleValue.DataContext = RealTimeValue.HostRealTimeValue;
                        break;
                    case "2":
                        DeviceGroupName = "AssistantScale";
                        this.ScaleValue.DataContext = RealTimeValue.DeputyRealTimeValue;
                        break;
                    case "3":
                        DeviceGroupName = "LiquidScale";
                        this.ScaleValue.DataContext = RealTimeValue.LiquidRealTimeValue;
                        break;
                }

                //初始化plc写协议
                fpWrite = new FatekProtocol();
                fpWrite.WriteMixedDataComplete += fpWrite_WriteMixedDataComplete;

                //初始化plc读按钮状态协议
                fpReadButtonStatus = new FatekProtocol();
                fpReadButtonStatus.ReadMixedDataComplete += fpReadButtonStatus_ReadMixedDataComplete;

                // First group whose name matches. If none matches, gg is null, the loop below
                // throws, and the exception is rethrown to the caller.
                gg = ds.listGroups.Where(d => d.Name == DeviceGroupName).FirstOrDefault();


                //获取opc组的地址列表
                List<string> listStrNode = new List<string>();
                foreach (Device d in gg.listDevices)
                {
                    listStrNode.Add(d.IO_Address);
                }

                // The loop reuses this same address list on every pass.
                string[] sArr = listStrNode.ToArray();

                // Polls once a second until the next load. Each pass hands the read
                // to its own BackgroundWorker.
                if (pollCts != null) pollCts.Cancel();
                // The old loop only checks its token between one-second sleeps, so it may run one
                // more pass after this.
                pollCts = new System.Threading.CancellationTokenSource();
                System.Threading.CancellationToken token = pollCts.Token;
                // Runs on the thread pool, so the one-second sleep never blocks the UI thread.
                Task t = new Task(() =>
                    {
                        while (!token.IsCancellationRequested)
                        {
                            ReadButtonStatus(sArr);
                            System.Threading.Thread.Sleep(1000);
                        }
                    });
                t.Start();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 读取按钮状态
        /// </summary>
        /// <param name="strArr"></param>
        private void ReadButtonStatus(string[] strArr)
        {
            using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
            {
                bw.DoWork += delegate(object send, System.ComponentModel.DoWorkEventArgs args)
                {
                    try
                    {
                        // The reply arrives through ReadMixedDataComplete. Exceptions are
                        // swallowed here, so a failed pass leaves the display unchanged until a
                        // later pass succeeds.
                        fpReadButtonStatus.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.Read_DB_MultiWords, strArr);
                    }
                    catch
                    {
                    }
                };
                bw.RunWorkerCompleted+=delegate(object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
        }

        private void fpReadButtonStatus_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Invoke moves the work onto the UI thread, since the images and the status fields
                // read by the click handlers are used there.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    int nIntakeNum = 0;
                    int n = 0;
                    // Each child must be an Image whose Tag equals a device Title in gg.
                    for (n = 0; n < gdIntakeValve1.Children.Count; n++)
                    {
                        int nBTN = 0;
                        Image img = (Image)gdIntakeValve1.Children[n];
                        BindReadValue(pointValue, img, ref nBTN);
                        // Example: if the second child of gdIntakeValve1 reads on,
                        // IntakeValveStatus[1] becomes true and nIntakeNum rises by 1.
                        IntakeValveStatus[n]= nBTN==1;
                        nIntakeNum += nBTN;
                    }
                    for (n = 0; n < gdIntakeValve2.Children.Count; n++)
                    {
                        int nBTN = 0;
                        Image img = (Image)gdIntakeValve2.Children[n];
                        BindReadValue(pointValue, img, ref nBTN);
                        IntakeValveStatus[n+4] = nBTN == 1;
                        nIntakeNum += nBTN;
                    }

                    // This overwrites any flag set by a recent write, so the PLC's reported state
                    // wins after each poll.
                    HasWorkingIntakeValve = nIntakeNum > 0 ? true : false;
                   

                    int nNum = 0;
                    // The blowdown and air-blowing valves are tracked in their own fields and do
                    // not count toward HasWorkingIntakeValve.
                    BindReadValue(pointValue, imgBlowdownWeighingTank, ref nNum);
                    BlowdownValveStatus = nNum > 0 ? true : false;
                    nNum = 0;
                    BindReadValue(pointValue, imgAirBlowingValveForLiquid, ref nNum);
                    AirBlowingValveForLiquidStatus = nNum > 0 ? true : false;
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BindReadValue(Dictionary<string, string> pointValue, Image img, ref int n)
        {
            try
            {
                // Finds the device by matching Title to the image Tag. If none matches, d is null
                // and the access below throws, which is rethrown to the caller.
                Device d = gg.listDevices.Where(q => q.Title == img.Tag.ToString()).FirstOrDefault();
                // A value of "0" shows ManualButton3 and sets n to 0. Any other value shows
                // ManualButton4 and sets n to 1. An address missing from the reply counts as off.
                if (pointValue.Keys.Contains(d.IO_Address))
                {
                    if (pointValue[d.IO_Address] == "0")
                    {
                        img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/AutoWeighingSystem;component/Images/ManualButton3.png", UriKind.RelativeOrAbsolute));
                        n = 0;
                    }
                    else
                    {
                        img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/AutoWeighingSystem;component/Images/ManualButton4.png", UriKind.RelativeOrAbsolute));
                        n = 1;
                    }
                }
                else
                {
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/AutoWeighingSystem;component/Images/ManualButton3.png", UriKind.RelativeOrAbsolute));
                    n = 0;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 关闭页面时,复位按钮
        /// </summary>
        public void OffButtonStatus()
        {
            try
            {
                // Only addresses whose first character is M, in either case, are reset. All other
                // group addresses are left alone.
                List<string> listStrNode = new List<string>();
                foreach (Device d in gg.listDevices)
                {
                    if (d.IO_Address.Substring(0, 1).ToUpper() == "M")
                        listStrNode.Add(d.IO_Address);
                }

                // Each row is an address and its value, and all rows go out in one write.
                string[,] x = new string[listStrNode.Count, 2];
                for (int i = 0; i < listStrNode.Count; i++)
                {
                    x[i, 0] = listStrNode[i];
                    x[i, 1] = "0";
                }

                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.Write_DB_MultiWords, x);
            }
            catch
            {
                throw;
            }
        }

        //手动下料
        private void imgIntakeValve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = (Image)sender;
                string str = img.Tag.ToString();
                // The last two characters of the Tag give the valve number. For example, a Tag
                // ending in "03" gives valve 3 and slot IntakeValveStatus[2].
                WriteIntakeValveStatus(int.Parse(str.Substring(str.Length - 2, 2)), str);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void WriteIntakeValveStatus(int i, string s)
        {
            try
            {
                // Interlock: while any intake valve is on, only a valve that is itself on may be
                // clicked, which closes it.
                if (HasWorkingIntakeValve)//说明其他阀门已经打开了
                {
                    if (IntakeValveStatus[i - 1] == false) // 当前选中的阀门为关闭状态
                    {
                        MessageBox.Show("请先关闭其他打开的进料阀");
                        return;
                    }
                }

                int AreaNo = 0;
                int BucketNo = 0;
                // Looks up the area and bucket for this scale and valve. Anything other than
                // exactly one row is refused.
                DataTable dt = bm.GetBucketNoForManualMode(int.Parse(ScaleNo), i);
                if (!(dt.Rows.Count == 1))
                {
                    MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }
                AreaNo = int.Parse(dt.Rows[0]["AreaNo"].ToString());
                BucketNo = int.Parse(dt.Rows[0]["PlcBucketNo"].ToString());

                // AreaNo may be 0, but BucketNo must be at least 1.
                if (AreaNo < 0 || BucketNo < 1)
                {
                    MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }


                // The three rows hold the valve point, the area point and the bucket point.
                string[,] x = { { "", "" }, { "", "" }, { "", "" } };

                x[0, 0] = gg.listDevices.Where(p => p.Title == s).FirstOrDefault().IO_Address;
                // Writes "0" only when both flags show this valve on; otherwise it writes "1".
                // Example: if HasWorkingIntakeValve is false, the result is "1" even if this
                // valve's slot is true.
                x[0, 1] = HasWorkingIntakeValve && IntakeValveStatus[i - 1] ? "0" : "1";
                // A close command also writes zero for the area and the bucket.
                if (x[0, 1] == "0")
                {
                    AreaNo = 0;
                    BucketNo = 0;
                }
                x[1, 0] = gg.listDevices.Where(p => p.Title == "AreaNo").FirstOrDefault().IO_Address;
                // Both numbers go through Convert10To16 with a width argument of 4 before they are
                // written.
                x[1, 1] = new global::Common.Function().Convert10To16(AreaNo, 4);
                x[2, 0] = gg.listDevices.Where(p => p.Title == "BucketNo").FirstOrDefault().IO_Address;
                x[2, 1] = new global::Common.Function().Convert10To16(BucketNo, 4);

                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.Write_DB_MultiWords, x);

                // After an open command the state is set at once, so a second click before the
                // next poll is taken as a close. After a close, the next poll clears the flags.
                if (x[0, 1] == "1")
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
        /// The write reply is not used. Displayed states change only when the next poll reports
        /// them.
        /// </summary>
        void fpWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {

        }

        private void imgOtherValve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = (Image)sender;
                string str = img.Tag.ToString();
                // Tags other than these two do nothing.
                switch (str)
                {
                    case "AirBlowingValveForLiquid":
                        WriteOtherValveStatus(str, AirBlowingValveForLiquidStatus);
                        break;
                    case "BlowdownValve":
                        WriteOtherValveStatus(str, BlowdownValveStatus);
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
                string[,] x = { { "", "" } };
                x[0, 0] = gg.listDevices.Where(p =>p.Title == s).FirstOrDefault().IO_Address;
                // Toggles from the last polled state: an on valve gets "0" and an off valve gets
                // "1".
                x[0, 1] = b ? "0" : "1";
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.Write_DB_MultiWords, x);
            }
            catch
            {
                throw;
            }
        }
    }
}
