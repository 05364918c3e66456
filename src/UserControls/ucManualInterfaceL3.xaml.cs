/*
 * Drives a manual valve panel for one of three scales. UcLoad needs ScaleNo set first. It binds
 * the live weight display, picks the matching device group, and starts a background loop that
 * reads every address in that group from the PLC once a second. Each read result is applied on the
 * UI thread: button images are swapped and the cached valve states are refreshed. Click handlers
 * use those cached states to decide whether to write 1 or 0. The handlers and OffButtonStatus rely
 * on gg and fpWrite, which UcLoad assigns. Dispose clears isRead, which stops the polling loop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Common;
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using AutoScale.BLL.AWS;
using System.Windows.Media.Imaging;

namespace AutoWeighingSystem.UserControls
{
    public partial class ucManualInterfaceL3: IDisposable
    {
        /// <summary>
        /// Device group for the selected scale, assigned in UcLoad. Every lookup from a button
        /// Title to its IO_Address goes through its listDevices.
        /// </summary>
        private Business.Common.SystemClass.Group gg;
        /// <summary>
        /// Two protocol instances are used: this one only polls reads, and fpWrite only sends
        /// writes, so each has its own completion event.
        /// </summary>
        private FatekProtocol fpReadButtonStatus;
        private FatekProtocol fpWrite;

        /// <summary>
        /// Resolved once when the control is built, by matching the name in
        /// LoadDeviceXml.listDeviceServices. It supplies the IP, port and station number for every
        /// read and write.
        /// </summary>
        private Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MasterScale01").FirstOrDefault();

        string strScaleNo;
        public string ScaleNo
        {
            get { return strScaleNo; }
            set { strScaleNo = value; }
        }

        string strDeviceGroupName = string.Empty;

        /// <summary>
        /// True when the last poll or the last open command found any intake valve open.
        /// WriteIntakeValveStatus uses it to allow only one open intake valve at a time.
        /// </summary>
        bool HasWorkingIntakeValve = false;
        /// <summary>
        /// Slots 0-3 hold the children of gdIntakeValve1 and slots 4-7 hold the children of
        /// gdIntakeValve2, so each grid must hold at most four images.
        /// </summary>
        bool[] IntakeValveStatus = new bool[8];


        /// <summary>
        /// These open/closed flags come from the last poll. A click on one of these valves writes
        /// the opposite value.
        /// </summary>
        bool BlowdownValveStatus;
        bool RelayTankBlowdownValveStatus;
        bool AirBlowingValveForLiquidStatus;
        bool ValveToAStatus;
        bool ValveToBStatus;
        B_MainForm bm = new B_MainForm();

        public ucManualInterfaceL3()
        {
            InitializeComponent();
        }

        #region 页面加载
        public void UcLoad()
        {
            try
            {
                // Only "1", "2" and "3" choose a group name and a live value source. Any other
                // value leaves strDeviceGroupName empty.
                switch (ScaleNo)
                {
                    case "1":
                        strDeviceGroupName = "MasterScale";
                        ScaleValue.DataContext = RealTimeValue.HostRealTimeValue;
                        middleScaleValue.DataContext = RealTimeValue.HostRealTimeValue;
                        break;
                    case "2":
                        strDeviceGroupName = "AssistantScale";
                        ScaleValue.DataContext = RealTimeValue.DeputyRealTimeValue;
                        middleScaleValue.DataContext = RealTimeValue.DeputyRealTimeValue;
                        break;
                    case "3":
                        strDeviceGroupName = "LiquidScale";
                        ScaleValue.DataContext = RealTimeValue.LiquidRealTimeValue;
                        middleScaleValue.DataContext = RealTimeValue.LiquidRealTimeValue;
                        break;
                }

                fpWrite = new FatekProtocol();
                // The write-complete handler is empty, so a write's result is seen only through
                // the next poll.
                fpWrite.WriteMixedDataComplete += new PLCRespondHandler(fpWrite_WriteMixedDataComplete);

                fpReadButtonStatus = new FatekProtocol();
                fpReadButtonStatus.ReadMixedDataComplete += new PLCRespondHandler(fpReadButtonStatus_ReadMixedDataComplete);
                gg = ds.listGroups.Where(d => d.Name == strDeviceGroupName).FirstOrDefault();

                // The polled list holds every device address in the group, not only the valve
                // bits.
                List<String> listButton = new List<string>();
                foreach (var item in gg.listDevices)
                {
                    listButton.Add(item.IO_Address);
                }
                string[] strArr = listButton.ToArray();
                ReadButtonStatus(strArr);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        private void ReadButtonStatus(string[] strArr)
        {
            try
            {
                // This flag is shared with Dispose. The loop below runs until Dispose sets it to
                // false.
                isRead = true;
                Task task = new Task(() =>
                {
                    try
                    {
                        while (isRead)
                        {
                            // Issues one read per second. The values arrive through the
                            // ReadMixedDataComplete event rather than as a return value.
                            fpReadButtonStatus.ReadMixedData(ds.IP, Int32.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.ReadDataBlockWord, strArr);
                            Thread.Sleep(1000);
                        }
                    }
                    catch(Exception)
                    {

                    }
                });
                task.Start();
            }
            catch (Exception)
            {

            }
        }

        void fpReadButtonStatus_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The images and status fields are updated through the Dispatcher, so this work
                // runs on the UI thread no matter which thread raised the event.
                this.Dispatcher.Invoke(new Action(() =>
                {

                    // nCount adds up the open intake valves across both grids. For example, reads
                    // of 0,1,0,0 and 0,0,0,0 give nCount 1, so HasWorkingIntakeValve becomes true.
                    int nCount = 0;
                    for (int i = 0; i < gdIntakeValve1.Children.Count; i++)
                    {
                        int n = 0;
                        System.Windows.Controls.Image img = (System.Windows.Controls.Image)gdIntakeValve1.Children[i];
                        BindReadValue(pointValue, img, ref n);
                        IntakeValveStatus[i] = n == 1;
                        nCount += n;
                    }

                    for (int i = 0; i < gdIntakeValve2.Children.Count; i++)
                    {
                        int n = 0;
                        System.Windows.Controls.Image img = (System.Windows.Controls.Image)gdIntakeValve2.Children[i];
                        BindReadValue(pointValue, img, ref n);
                        IntakeValveStatus[i + 4] = n == 1;
                        nCount += n;
                    }
                    HasWorkingIntakeValve = nCount > 0;
                    // nCount is reused as a 0/1 result for each single valve, so it is reset
                    // before each call.
                    nCount = 0;
                    BindReadValue(pointValue, imgBlowdownWeighingTank, ref nCount);
                    BlowdownValveStatus = nCount > 0;
                    nCount = 0;
                    BindReadValue(pointValue, imgBlowdownRelayTank, ref nCount);
                    RelayTankBlowdownValveStatus = nCount > 0;
                    nCount = 0;
                    BindReadValue(pointValue, imgAirBlowingValveForLiquid, ref nCount);
                    AirBlowingValveForLiquidStatus = nCount > 0;
                    nCount = 0;
                    BindReadValue(pointValue, imgValveToA, ref nCount);
                    ValveToAStatus = nCount > 0;
                    nCount = 0;
                    BindReadValue(pointValue, imgValveToB, ref nCount);
                    ValveToBStatus = nCount > 0;
                }));

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 设置按钮图片状态
        /// </summary>
        /// <param name="pointValue"></param>
        /// <param name="img"></param>
        private void BindReadValue(Dictionary<string, string> pointValue, System.Windows.Controls.Image img, ref int n)
        {
            try
            {
                // An image's Tag must equal a device Title. That device's IO_Address is the key
                // into the polled values.
                var d = gg.listDevices.Where(p => p.Title == img.Tag.ToString()).FirstOrDefault();
                if (pointValue.Keys.Contains(d.IO_Address))
                {
                    // "0" means closed and shows ManualButton3. Any other value means open and
                    // shows ManualButton4. An address missing from the result is treated as
                    // closed.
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
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 断开连接时关闭所有按钮
        /// </summary>
        public void OffButtonStatus()
        {
            try
            {
                List<String> listButton = new List<string>();
                foreach (var item in gg.listDevices)
                {
                    // Only addresses that start with M (in either case) are collected, and each is
                    // written as "0". For example, two M addresses produce a 2x2 array of address
                    // and "0" pairs.
                    if (item.IO_Address.Substring(0, 1).ToUpper() == "M")
                        listButton.Add(item.IO_Address);
                }
                string[,] strArr = new string[listButton.Count, 2];
                for (int i = 0; i < listButton.Count; i++)
                {
                    strArr[i, 0] = listButton[i];
                    strArr[i, 1] = "0";
                }

                fpWrite.WriteMixedData(ds.IP, Int32.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteDataBlockWord, strArr);
            }
            catch
            {
                throw;
            }

        }
        #region 点击进料阀按钮
        private void imgIntakeValve_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Controls.Image image = (System.Windows.Controls.Image)sender;
                string s = image.Tag.ToString();
                // The last two characters of the Tag give a 1-based valve number. For example, a
                // Tag ending in "03" gives i = 3, which maps to IntakeValveStatus[2].
                WriteIntakeValveStatus(Int32.Parse(s.Substring(s.Length - 2, 2)), s);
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
                    // If any intake valve is open and it is not this one, the click is refused.
                    // Clicking the valve that is already open falls through and closes it.
                    if (HasWorkingIntakeValve && IntakeValveStatus[i - 1] == false)
                    {
                        MessageBox.Show("请先关闭其他打开的进料阀");
                        return;
                    }
                    int intAreaNo = 0;
                    int intBucketNo = 0;

                    //判断进料管道与料桶产品直接匹配问题
                    DataTable dtCheck = bm.GetBucketNoForManualMode(Int32.Parse(ScaleNo), i);
                    if (dtCheck.Rows.Count != 1)
                    {
                        MessageBox.Show("进料管道与料桶匹配出错");
                        return;
                    }

                    intAreaNo = Int32.Parse(dtCheck.Rows[0]["AreaNo"].ToString()); ;
                    intBucketNo = Int32.Parse(dtCheck.Rows[0]["PlcBucketNo"].ToString()); ;
                    //管道与秤没有对应关系就不让下料
                    if (intAreaNo < 0 || intBucketNo < 1)
                    {
                        MessageBox.Show("进料管道与料桶匹配出错");
                        return;
                    }
                    string[,] strArr = new string[3, 2];
                    var dd = gg.listDevices.Where(p => p.Title == s).FirstOrDefault();
                    strArr[0, 0] = dd.IO_Address;
                    // This makes the click a toggle. For example, if valve 3 is the open one, it
                    // writes "0" and zeroes both area and bucket. Otherwise it writes "1" with the
                    // matched area and bucket.
                    strArr[0, 1] = HasWorkingIntakeValve && IntakeValveStatus[i - 1] ? "0" : "1";
                    if (strArr[0, 1] == "0")
                    {
                        intAreaNo = 0;
                        intBucketNo = 0;
                    }
                    dd = gg.listDevices.Where(p => p.Title == "AreaNo").FirstOrDefault();
                    strArr[1, 0] = dd.IO_Address;
                    // The area and bucket numbers are converted with Convert10To16 and sent to the
                    // AreaNo and BucketNo devices in the same write batch as the valve bit.
                    strArr[1, 1] = new Function().Convert10To16(intAreaNo, 4);
                    dd = gg.listDevices.Where(p => p.Title == "BucketNo").FirstOrDefault();
                    strArr[2, 0] = dd.IO_Address;
                    strArr[2, 1] = new Function().Convert10To16(intBucketNo, 4);
                    fpWrite.WriteMixedData(ds.IP, Int32.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteDataBlockWord, strArr);
                    // After an open, the caches are set at once, so a second click before the next
                    // poll already sees this valve as open. A close leaves the caches for the next
                    // poll to clear.
                    if (strArr[0, 1] == "1")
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

        void fpWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
        }
        #endregion
        #region 点击其它按钮
        private void imgOtherValve_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Controls.Image image = (System.Windows.Controls.Image)sender;
                string s = image.Tag.ToString();
                // The Tag selects which cached state is passed on. A Tag not listed here writes
                // nothing.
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
                    case "ValveToA":
                        WriteOtherValveStatus(s, ValveToAStatus);
                        break;
                    case "ValveToB":
                        WriteOtherValveStatus(s, ValveToBStatus);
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
                string[,] strArr = new string[1, 2];
                var dd = gg.listDevices.Where(p => p.Title == s).FirstOrDefault();
                strArr[0, 0] = dd.IO_Address;
                // The value written is the inverse of the cached state: an open valve gets "0" and
                // a closed one gets "1".
                strArr[0, 1] = b ? "0" : "1";
                fpWrite.WriteMixedData(ds.IP, Int32.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteDataBlockWord, strArr);
            }
            catch
            {
                throw;
            }
        }
        #endregion
        bool isRead = false;
        public void Dispose()
        {
            // Only the polling loop stops here, after its current sleep, so at most one more read
            // may be sent. The event handlers stay attached.
            isRead = false;
        }
    }
}
