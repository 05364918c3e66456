/*
 * Polls machine status and the link to a packing device in the background, and forwards each
 * result as a machine-state update. Construction resolves two device entries by name, subscribes
 * to four FatekProtocol completion events, and then starts two endless tasks. The first task reads
 * one value per machine every 10 seconds. The second sends a loopback request and waits for its
 * reply. Results arrive through the completion handlers, not as return values. Every update goes
 * through RealTimeDataCollection. The isState flag is written by the loopback loop and by its
 * reply handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoScale.Model.AWS;
using Common;
using System.Threading.Tasks;
using System.ComponentModel;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// StationState.xaml 的交互逻辑
    /// </summary>
    public partial class StationState : UserControl
    {
        /// <summary>
        /// Supplies the IP, port, station number and device groups for the polling loop; it is null
        /// when no service is named "DataCollection01".
        /// </summary>
        private AutoWeighingSystem.Business.Common.SystemClass.DeviceService deviceService;
        /// <summary>
        /// 组装设备信息
        /// </summary>
        private AutoWeighingSystem.Business.Common.SystemClass.DeviceService packingdeviceService;
        private AutoScale.BLL.AWS.B_WeighingRecord b_WeighingRecord = new AutoScale.BLL.AWS.B_WeighingRecord();
        /// <summary>
        /// 搅拌机实时数据动态绑定
        /// </summary>
        private DeviceService.FatekProtocol FpmixerRealTimeValue;
        /// <summary>
        /// 混合机实时数据动态绑定
        /// </summary>
        private DeviceService.FatekProtocol FpmixingRealTimeValue;
        /// <summary>
        /// 冷却机实时数据动态绑定
        /// </summary>
        private DeviceService.FatekProtocol FpCoolingRealTimeValue;
        /// <summary>
        /// PLC连接状态接收
        /// </summary>
        private DeviceService.FatekProtocol FpPackingConnectionStatus;
        /// <summary>
        /// Cleared by the loopback loop before each request and set by
        /// FpPackingConnectionStatus_LoopBackComplete; the loop polls it to see whether a reply
        /// came in.
        /// </summary>
        private bool isState = false;
        /// <summary>
        /// Starts at 0 so the first connection check runs at once; after the first request it is
        /// 10000 ms.
        /// </summary>
        private int sleepTime = 0;
        public StationState()
        {
            InitializeComponent();
            deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == "DataCollection01").FirstOrDefault();
            packingdeviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == "DSPackingScale").FirstOrDefault();

            //初始化搅拌机实时数据绑定
            FpmixerRealTimeValue = new DeviceService.FatekProtocol();
            FpmixerRealTimeValue.ReadSeriesDataComplete += FpmixerRealTimeValue_ReadSeriesDataComplete;

            //初始化混合机实时数据绑定
            FpmixingRealTimeValue = new DeviceService.FatekProtocol();
            FpmixingRealTimeValue.ReadSeriesDataComplete += FpmixingRealTimeValue_ReadSeriesDataComplete;

            //初始化冷却机实时数据绑定
            FpCoolingRealTimeValue = new DeviceService.FatekProtocol();
            FpCoolingRealTimeValue.ReadSeriesDataComplete += FpCoolingRealTimeValue_ReadSeriesDataComplete;

            //初始化组装机状态
            FpPackingConnectionStatus = new DeviceService.FatekProtocol();
            FpPackingConnectionStatus.LoopBackComplete += FpPackingConnectionStatus_LoopBackComplete;
            // Both calls start loops with no exit condition and return at once, so the constructor
            // is not blocked.
            mixerRealTimeValue();
            TestPLCState();
        }
        /// <summary>
        /// 搅拌机实时数据监控
        /// </summary>
        private void mixerRealTimeValue()
        {
            try
            {

                // Each lookup takes the group by name, then its device titled "RunStop". Its
                // IO_Address is the start address for a one-point read.
                var mixerRealTimeDevice = deviceService.listGroups.Where(g => g.Name == "MixerCollection").FirstOrDefault().listDevices.Where(t => t.Title == "RunStop").FirstOrDefault();
                var mixingRealTimeDevice = deviceService.listGroups.Where(g => g.Name == "MixingCollection").FirstOrDefault().listDevices.Where(t => t.Title == "RunStop").FirstOrDefault();
                var coolingRealTimeDevice = deviceService.listGroups.Where(g => g.Name == "CoolingCollection").FirstOrDefault().listDevices.Where(t => t.Title == "RunStop").FirstOrDefault();

                // One pass reads the three machines in order and then sleeps 10 s. Each machine is
                // therefore read roughly every 10 s plus the time the three reads take.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        FpmixerRealTimeValue.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.StationD, mixerRealTimeDevice.IO_Address, 1);
                        FpmixingRealTimeValue.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.StationD, mixingRealTimeDevice.IO_Address, 1);
                        FpCoolingRealTimeValue.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.StationD, coolingRealTimeDevice.IO_Address, 1);
                        System.Threading.Thread.Sleep(10000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                // Covers the lookups and the task start; the loop body runs later on another
                // thread.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataCollection);
            }
        }
        /// <summary>
        /// 搅拌机实时数据接收
        /// </summary>
        private void FpmixerRealTimeValue_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // An empty result is ignored. Each read asks for one point, so only the first
                // entry's value is sent.
                if (pointValue.Count > 0)
                {
                    // MachineType 4 marks values from FpmixerRealTimeValue; the mixing and cooling
                    // handlers use 5 and 6.
                    RealTimeDataCollection(new DataCollectionModel()
                    {
                        AttributeValue = pointValue[pointValue.Keys.FirstOrDefault()],
                        LineID = SystemSetting.MachineID,
                        MachineType = 4,
                    });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataCollection);
            }
        }
        /// <summary>
        /// 混合机实时数据接收
        /// </summary>
        private void FpmixingRealTimeValue_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue.Count > 0)
                {
                    RealTimeDataCollection(new DataCollectionModel()
                    {
                        AttributeValue = pointValue[pointValue.Keys.FirstOrDefault()],
                        LineID = SystemSetting.MachineID,
                        MachineType = 5,
                    });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataCollection);
            }
        }
        /// <summary>
        ///冷却机实时数据接收
        /// </summary>
        private void FpCoolingRealTimeValue_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue.Count > 0)
                {
                    RealTimeDataCollection(new DataCollectionModel()
                    {
                        AttributeValue = pointValue[pointValue.Keys.FirstOrDefault()],
                        LineID = SystemSetting.MachineID,
                        MachineType = 6,
                    });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataCollection);
            }
        }
        /// <summary>
        /// 变化设备状态
        /// </summary>
        private void RealTimeDataCollection(DataCollectionModel dataCollectionModel)
        {

            try
            {
                // DoWork runs on a thread-pool thread, so UpdateMachineState does not block the
                // polling task or the protocol callback that called in.
                using (var backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (send, args) =>
                    {
                        try
                        {
                            b_WeighingRecord.UpdateMachineState(dataCollectionModel);
                        }
                        catch (Exception ex)
                        {
                            // Failures in the update itself are logged with the Debug type, not
                            // with DataCollection.
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Debug);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (send, args) =>
                    {
                        { backgroundWorker.Dispose(); }
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataCollection);
            }
        }

        /// <summary>
        /// 检测PLC是否联机成功
        /// </summary>
        private void TestPLCState()
        {
            try
            {
                // A reply after 350 ms is seen on the check at about 400 ms, and the next request
                // follows 10 s later. With no reply, all 100 checks run (10 s), "0" is sent, and
                // the next request follows after another 10 s, so requests go out about every 20
                // s.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        System.Threading.Thread.Sleep(sleepTime);

                        // Cleared before the request goes out, so the wait below counts only a
                        // reply that arrives after this point.
                        isState = false;

                        FpPackingConnectionStatus.LoopBack(packingdeviceService.IP, int.Parse(packingdeviceService.Port), packingdeviceService.StationNo, DeviceService.CommandCode.StationW, "ABC");
                        // Set after the first request, so every later pass waits 10 s before
                        // sending.
                        sleepTime = 10000;

                        // i runs from 0 to 99, giving at most 100 checks 100 ms apart.
                        for (int i = 0; (i * 100) < 10000; i++)
                        {
                            if (isState)
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(100);
                        };
                        if (isState)
                        {
                            sleepTime = 10000;//如果连接成功 10秒之后开始下次测试
                        }
                        else
                        {
                            // Only a timeout is reported here; a reply is reported by the handler,
                            // so "1" is sent on every reply and "0" after every timeout.
                            isPLCStateChange(false);
                        }
                    }
                });
                task.Start();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataCollection);
            }
        }

        private void FpPackingConnectionStatus_LoopBackComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue.Count > 0)
                {
                    // Any non-empty reply counts as connected; its content is not compared with
                    // the "ABC" that was sent.
                    isState = true;
                    isPLCStateChange(true);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataCollection);
            }
        }

        private void isPLCStateChange(bool isConnection)
        {
            //发送DataCollectionModel实体，用于设备状态变更
            try
            {
                // MachineType 7 carries the link status: "1" when a reply arrived, "0" when the
                // wait timed out.
                RealTimeDataCollection(new DataCollectionModel()
                {
                    AttributeValue = isConnection ? "1" : "0",
                    LineID = SystemSetting.MachineID,
                    MachineType = 7,
                });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataCollection);
            }
        }
    }
}
