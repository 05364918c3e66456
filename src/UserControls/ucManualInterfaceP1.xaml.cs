/*
 * Shows live scale readings and lets an operator switch PLC-driven intake valves, an air machine
 * and blowdown valves by clicking images. UcLoad binds the weight displays for the chosen scale,
 * resolves the device group into gg and starts a loop that reads every address in the group once a
 * second. Each read reply repaints the icons and refreshes the cached status fields on the
 * control's thread. The click handlers use those cached fields to decide whether to write "1" or
 * "0" through fpWrite. gg stays null until UcLoad runs, so clicks, OffButtonStatus and replies
 * depend on UcLoad having run first, and Dispose ends the polling loop.
 */
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Business.Common.SystemClass;
using Common;
using DeviceService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace AutoWeighingSystem.UserControls
{
    public partial class ucManualInterfaceP1 : UserControl, IDisposable
    {
        /// <summary>
        /// "1", "2" and "3" pick the display source in UcLoad; "1" selects group MasterScale and
        /// any other value selects AssistantScale.
        /// </summary>
        public string ScaleNo { get; set; }

        /// <summary>
        /// Device group resolved in UcLoad; every Title and address lookup below goes through it.
        /// </summary>
        Group gg;
        /// <summary>
        /// Resolved when the control is constructed; its IP, Port and StationNo address every read
        /// and write, and Port is parsed with int.Parse on each call.
        /// </summary>
        AutoWeighingSystem.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MasterScale01").FirstOrDefault();
        /// <summary>
        /// Reads and writes use separate instances, so read replies and write replies reach
        /// different handlers.
        /// </summary>
        FatekProtocol fpReadButtonStatus;
        FatekProtocol fpWrite;
        /// <summary>
        /// Refreshed by each poll reply; imgOtherValve_MouseLeftButtonDown passes them on so the
        /// opposite state is written.
        /// </summary>
        bool AirMachineStatus;
        bool BlowdownValveStatus;
        bool RelayTankBlowdownValveStatus;

        public ucManualInterfaceP1()
        {
            InitializeComponent();

            fpWrite = new FatekProtocol();
            fpWrite.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpWrite_WriteMixedDataComplete);

            fpReadButtonStatus = new FatekProtocol();
            fpReadButtonStatus.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpReadButtonStatus_ReadMixedDataComplete);
        }

        string DeviceGroupName = string.Empty;
        public void UcLoad()
        {
            try
            {
                // Any other ScaleNo leaves both DataContexts unchanged, but loading still
                // continues.
                switch (ScaleNo)
                {
                    case "1":
                        ScaleValue.DataContext = RealTimeValue.HostRealTimeValue;
                        middleScaleValue.DataContext = RealTimeValue.HostRealTimeValue;
                        break;
                    case "2":
                        ScaleValue.DataContext = RealTimeValue.DeputyRealTimeValue;
                        middleScaleValue.DataContext = RealTimeValue.DeputyRealTimeValue;
                        break;
                    case "3":
                        ScaleValue.DataContext = RealTimeValue.LiquidRealTimeValue;
                        middleScaleValue.DataContext = RealTimeValue.LiquidRealTimeValue;
                        break;
                }

                DeviceGroupName = (ScaleNo == "1") ? "MasterScale" : "AssistantScale";

                // If no group has this name, gg is null and the loop below throws, which reaches
                // the caller.
                gg = ds.listGroups.Where(d => d.Name == DeviceGroupName).FirstOrDefault();

                List<string> list = new List<string>();
                foreach (Device d in gg.listDevices)
                {
                    list.Add(d.IO_Address);
                }

                string[] strArr = list.ToArray();
                // Every device address in the group is polled, including the AreaNo and BucketNo
                // entries.
                ReadButtonStatus(strArr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Set by ReadButtonStatus and cleared by Dispose; the background loop checks it before
        /// each read.
        /// </summary>
        bool isRead = false;

        private void ReadButtonStatus(string[] strArr)
        {
            try
            {
                isRead = true;
                // Each pass sends one read and then sleeps 1000 ms, so at most one request is sent
                // per second. Results arrive through ReadMixedDataComplete. Any exception ends the
                // loop with no message, for example a non-numeric Port.
                Task task = new Task(() =>
                {
                    try
                    {
                        while (isRead)
                        {
                            fpReadButtonStatus.ReadMixedData(
                                ds.IP,
                                int.Parse(ds.Port),
                                ds.StationNo,
                                CommandCode.Function30H,
                                strArr);

                            Thread.Sleep(1000);
                        }
                    }
                    catch (Exception) { }
                });

                task.Start();
            }
            catch (Exception) { }
        }

        void fpReadButtonStatus_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Dispatcher.Invoke runs the updates on the control's thread, which owns the
                // images and the status fields.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    int num = 0;
                    
                    int k = 0;
                    for (; k < gdIntakeValve1.Children.Count; k++)
                    {
                        int temp = 0;
                        Image img = (Image)gdIntakeValve1.Children[k];
                        BindReadValue(pointValue, img, ref temp);
                        // Child k of the first grid maps to slot k and child k of the second grid
                        // maps to slot k+6. The array has 12 slots, so each grid can hold at most
                        // six images.
                        IntakeValveStatus[k] = (temp == 1);
                        num += temp;
                    }

                    k = 0;
                    for (; k < gdIntakeValve2.Children.Count; k++)
                    {
                        int temp = 0;
                        Image img = (Image)gdIntakeValve2.Children[k];
                        BindReadValue(pointValue, img, ref temp);
                        IntakeValveStatus[k + 6] = (temp == 1);
                        num += temp;
                    }

                    // True when any intake valve reads 1; with valves 3 and 8 open, num is 2.
                    HasWorkingIntakeValve = num > 0;

                    // num is reset before each single read because BindReadValue leaves n
                    // untouched when its lookup fails, so a failed lookup counts as off.
                    num = 0;
                    BindReadValue(pointValue, imgAirMachine, ref num);
                    AirMachineStatus = (num > 0);

                    num = 0;
                    BindReadValue(pointValue, imgBlowdownWeighingTank, ref num);
                    BlowdownValveStatus = (num > 0);

                    num = 0;
                    BindReadValue(pointValue, imgBlowdownRelayTank, ref num);
                    RelayTankBlowdownValveStatus = (num > 0);
                }));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Finds the device whose Title equals the image Tag. A value of "0" or a missing address
        /// shows ManualButton3 and sets n to 0. Any other value shows ManualButton4 and sets n to
        /// 1. If no device matches, the exception is swallowed and neither the image nor n changes.
        /// </summary>
        void BindReadValue(Dictionary<string, string> pointValue, Image img, ref int n)
        {
            try
            {
                Device device = gg.listDevices.Where(p => p.Title == img.Tag.ToString()).FirstOrDefault();
                if (pointValue.Keys.Contains(device.IO_Address))
                {
                    if (pointValue[device.IO_Address] == "0")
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
            catch { }
        }

        /// <summary>
        /// Writes "0" in one request to every address whose first letter is M in either case. The
        /// cached status fields are not changed here; the next poll reflects the result.
        /// </summary>
        public void OffButtonStatus()
        {
            try
            {
                List<string> list = new List<string>();
                foreach (Device d in gg.listDevices)
                {
                    if (d.IO_Address.Substring(0, 1).ToUpper() == "M")
                        list.Add(d.IO_Address);
                }

                // Each row is an address/value pair, the layout every WriteMixedData call here
                // uses.
                string[,] outPutPare = new string[list.Count, 2];

                for (int j = 0; j < list.Count; j++)
                {
                    outPutPare[j, 0] = list[j];
                    outPutPare[j, 1] = "0";
                }

                fpWrite.WriteMixedData(
                                ds.IP,
                                int.Parse(ds.Port),
                                ds.StationNo,
                                CommandCode.Function31H,
                                outPutPare);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        bool HasWorkingIntakeValve = false;
        /// <summary>
        /// Valve number i (1 to 12) is stored at index i-1.
        /// </summary>
        bool[] IntakeValveStatus = new bool[12];

        private void imgIntakeValve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = (Image)sender;
                string s = img.Tag.ToString();
                // The last two characters of the tag give the valve number, so a tag ending "07"
                // gives 7. A shorter tag or non-digits throw, and the error is shown below.
                WriteIntakeValveStatus(int.Parse(s.Substring(s.Length - 2, 2)), s);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        B_MainForm bm = new B_MainForm();

        void WriteIntakeValveStatus(int i, string s)
        {
            try
            {
                // Opening is refused while another valve is open; clicking the valve that is
                // already open passes this check and closes it.
                if (HasWorkingIntakeValve && !IntakeValveStatus[i - 1])
                {
                    MessageBox.Show("请先关闭其他打开的进料阀");
                    return;
                }

                int AreaNo = 0;
                int BucketNo = 0;

                DataTable dt = bm.GetBucketNoForManualMode(int.Parse(ScaleNo), i);
                // The scale and valve must map to exactly one bucket row, with AreaNo at least 0
                // and PlcBucketNo at least 1.
                if (dt.Rows.Count != 1)
                {
                    MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }

                AreaNo = int.Parse(dt.Rows[0]["AreaNo"].ToString());
                BucketNo = int.Parse(dt.Rows[0]["PlcBucketNo"].ToString());

                if (AreaNo < 0 || BucketNo < 1)
                {
                    MessageBox.Show("进料管道与料桶匹配出错");
                    return;
                }

                string[,] arr = new string[3, 2];
                Device device = gg.listDevices.Where(p => p.Title == s).FirstOrDefault();
                arr[0, 0] = device.IO_Address;
                // "0" (close) only when this valve is the open one; otherwise "1" (open).
                arr[0, 1] = (HasWorkingIntakeValve && IntakeValveStatus[i - 1]) ? "0" : "1";

                // Closing also writes area and bucket 0 to their registers.
                if (arr[0, 1] == "0")
                {
                    AreaNo = 0;
                    BucketNo = 0;
                }

                device = gg.listDevices.Where(p => p.Title == "AreaNo").FirstOrDefault();
                arr[1, 0] = device.IO_Address;
                arr[1, 1] = new Function().Convert10To16(AreaNo, 4);

                device = gg.listDevices.Where(p => p.Title == "BucketNo").FirstOrDefault();
                arr[2, 0] = device.IO_Address;
                arr[2, 1] = new Function().Convert10To16(BucketNo, 4);
  
                // The valve bit, area and bucket go out together in a single write request.
                fpWrite.WriteMixedData(
                                ds.IP,
                                int.Parse(ds.Port),
                                ds.StationNo,
                                CommandCode.Function31H,
                                arr);

                // Opening sets the flags at once, so a second click before the next poll is
                // treated as a close. Closing leaves them set until the next poll, so another
                // valve is refused for up to a second.
                if (arr[0, 1] == "1")
                {
                    HasWorkingIntakeValve = true;
                    IntakeValveStatus[i - 1] = true;
                }
            }
            catch
            {
                // Rethrown errors reach imgIntakeValve_MouseLeftButtonDown, which shows them.
                throw;
            }
        }

        /// <summary>
        /// Write replies are not used; state is taken only from the polling loop.
        /// </summary>
        void fpWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue) { }

        private void imgOtherValve_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = (Image)sender;
                string s = img.Tag.ToString();
                // Tags not listed here are ignored.
                switch (s)
                {
                    case "AirMachine":
                        WriteOtherValveStatus(s, AirMachineStatus);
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

        /// <summary>
        /// b is the cached state: true writes "0" and false writes "1". The cached value is updated
        /// only by the next poll, so a quick second click writes the same value again.
        /// </summary>
        void WriteOtherValveStatus(string s, bool b)
        {
            try
            {
                string[,] arr = new string[1, 2];
                Device device = gg.listDevices.Where(p => p.Title == s).FirstOrDefault();
                arr[0, 0] = device.IO_Address;
                arr[0, 1] = (b == true) ? "0" : "1";

                fpWrite.WriteMixedData(
                                ds.IP,
                                int.Parse(ds.Port),
                                ds.StationNo,
                                CommandCode.Function31H,
                                arr);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Only stops polling; a read already sent may still raise its reply handler.
        /// </summary>
        public void Dispose()
        {
            isRead = false;
        }
    }
}
