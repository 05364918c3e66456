/*
 * Controls one mixer station's PLC. On construction it finds the station named MixerScale01 in the
 * loaded device configuration, builds one writer, handshake or multi-point reader for each
 * configured group, and starts two endless background loops: one probes the connection every few
 * seconds, the other reads alarms, state and live values every second into
 * SystemClass.RealTimeValue. Callers invoke the public Run methods, WriteProcess and
 * GetUpLoadReadValue. Each one sends a request and later raises its matching event from a
 * completion callback. WriteProcess and GetUpLoadReadValue share a pattern: clear a flag, send,
 * poll the flag for up to ten seconds, and if it is still clear, rerun themselves on a
 * BackgroundWorker.
 */
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.Common.GroupDevice;
using AutoWeighingSystem.Business.CustomData;
using AutoWeighingSystem.Business.DAL;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.StationUI;
using AutoWeighingSystem.Model.BaseData;
using AutoWeighingSystem.Model.BussinessData;
using DeviceService;
using DeviceService.Device;
using DeviceService.Handshake;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Threading.Tasks;
using System.ComponentModel;
using Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.Scales
{
    /// <summary>
    /// MixerStation.xaml 的交互逻辑
    /// </summary>
    public partial class MixerStation : UserControl, IDisposable
    {
        #region 定义和继承
        /// <summary>
        /// Station configuration found by name in the constructor. Every IP, port, station number
        /// and group lookup below reads from it. When no station matches, the constructor returns
        /// early and every other field stays null.
        /// </summary>
        DeviceService.Device.DeviceService deviceService;
        /// <summary>
        /// Set once in the constructor and used only as the key for the configuration lookup.
        /// </summary>
        string StationName = "";//站台名称
        /// <summary>
        /// One entry per parameter write sent by WriteProcess, keyed by IO address. The shared
        /// completion handler marks entries done, and a pass counts as finished only when no entry
        /// is left pending. It is cleared at the start of every pass, retries included.
        /// </summary>
        List<FormulaSetComplete> listFormula = new List<FormulaSetComplete>();//工艺写入完成返回值
        /// <summary>
        /// True when no parameter write is pending. WriteProcess clears it, the write completion
        /// handler sets it once every entry is marked, and Dispose sets it to end a wait and stop
        /// further retries.
        /// </summary>
        bool isDownload = true;
        /// <summary>
        /// Cleared by GetUpLoadReadValue before each request and set as soon as the upload
        /// completion handler runs, whatever the reply holds. The wait loop in GetUpLoadReadValue
        /// polls it.
        /// </summary>
        bool isUpLoadReadValue = false;

        /// <summary>
        /// These three groups are looked up by GetRealTimeReadValue before its loop starts. They
        /// serve only to turn a returned IO address back into a device title, and each one is
        /// searched only by its own block of the reply.
        /// </summary>
        Group gMixerState;//密炼机状态
        Group gMixerAlarm;//密炼机报警
        Group gMixerRealTimeParameter;//密炼机实时参数

        /// <summary>
        /// Maps each address of the upload reply to a parameter title and its DecimalDigit. The
        /// group used for writing, MixerProcessParameter, is a different one and is fetched again
        /// on every WriteProcess call.
        /// </summary>
        Group gMixerProcessParameter;
        /// <summary>
        /// Replaced with a fresh list before every log call. It carries nothing from one call to
        /// the next.
        /// </summary>
        ArrayList arrLog;//添加LOG
        public delegate void MixerStationEventArgs(bool isConnection);//定义事件
        /// <summary>
        /// Raised with true by the loopback reply handler on every reply. Raised with false by the
        /// probe loop when no reply sets isState within about five seconds.
        /// </summary>
        public event MixerStationEventArgs PLCStateComplete;//定义事件

        FatekProtocol FpConnectionStatus;
        /// <summary>
        /// Reply flag for the current probe only: the loop clears it before each loopback and the
        /// reply handler sets it.
        /// </summary>
        bool isState = false;
        /// <summary>
        /// Delay before each probe. It is 0 on the first cycle, so the first probe goes out at
        /// once, and 5000 ms on every cycle after that.
        /// </summary>
        int sleepTime = 0;

        public delegate void ScaleEventArgs(string ScaleType);//定义事件
        /// <summary>
        /// Raised with the string "10" once every write of a WriteProcess pass has been confirmed.
        /// Every other completion event in this class passes the same string.
        /// </summary>
        public event ScaleEventArgs ProcessWriteComplete;//定义事件

        //ProcessType
        FatekProtocol FpProcessType;
        /// <summary>
        /// One writer per recipe parameter, all wired to the same completion handler. That handler
        /// tells replies apart by the first address in the reply, not by the sender.
        /// </summary>
        FatekProtocol FpProcessTime;
        FatekProtocol FpProcessTemperature;
        FatekProtocol FpProcessSpeed;
        FatekProtocol FpProcessPressure;
        FatekProtocol FpProcessCondition;
        FatekProtocol FpProcessTippingBucketTime;
        FatekProtocol FpProcessDownTime;
        FatekProtocol FpProcessUpTime;

        public event ScaleEventArgs ProcessStartComplete;//定义事件

        /// <summary>
        /// Each command below pairs a configured group with a PCRequestHandshake. The public Run
        /// method calls DeviceAction, and the handshake's completion handler logs and raises the
        /// matching event.
        /// </summary>
        Group ProcessStartGroup;
        PCRequestHandshake H_ProcessStart;

        public event ScaleEventArgs ProcessResetComplete;//定义事件

        Group ProcessResetGroup;
        PCRequestHandshake H_ProcessReset;

        /// <summary>
        /// Raised after MDRMixerReset has written zeros to every point of the MixerReset group.
        /// Unlike ProcessResetComplete, it comes from a plain multi-point write, not from a
        /// handshake.
        /// </summary>
        public event ScaleEventArgs MixerResetSignalComplete;//定义事件


        public event ScaleEventArgs ProcessEndComplete;//定义事件

        Group ProcessEndGroup;
        PCRequestHandshake H_ProcessEnd;

        public event ScaleEventArgs ProcessCancelComplete;//定义事件

        Group ProcessCancelGroup;
        PCRequestHandshake H_ProcessCancel;

        public event ScaleEventArgs ProcessContinueComplete;//定义事件

        Group ProcessContinueGroup;
        PCRequestHandshake H_ProcessContinue;

        public event ScaleEventArgs ProcessPauseComplete;//定义事件

        /// <summary>
        /// Its value is set from the MixerState case of the real-time handler each time a
        /// MixerPause bit is read. Its callback is what raises ProcessPauseComplete, so pause
        /// events depend on the one-second real-time loop.
        /// </summary>
        MonitorDevice mixerPauseDevice;

        /// <summary>
        /// Multi-point reader built from the MixerRealTime group and reused on every pass of the
        /// one-second loop. Its reply blocks are dispatched by block title.
        /// </summary>
        MoreDeviceRead RealTimeReadValue;

        /// <summary>
        /// Reader for the upload block. It is used only by GetUpLoadReadValue and disposed by
        /// Dispose.
        /// </summary>
        MoreDeviceRead UpLoadReadValue;

        /// <summary>
        /// Writer holding the fixed all-zero values for the MixerReset group, built once in the
        /// constructor.
        /// </summary>
        MoreDeviceWrite MDRMixerReset;

        public delegate void ProcessParameterEventArgs(ProcessParameters processParameters);
        /// <summary>
        /// Raised with a freshly parsed ProcessParameters for each UpLoadMixerProcessParameter
        /// block in an upload reply.
        /// </summary>
        public event ProcessParameterEventArgs UpLoadReadValueComplete;
        #endregion
        /// <summary>
        /// Builds every device object from configuration and then starts the probe and read loops.
        /// Those loops are the only PLC traffic this constructor starts; every other request waits
        /// for a public method call.
        /// </summary>
        public MixerStation()
        {
            InitializeComponent();

            // The station name is fixed, so every instance of this control works with the same
            // configured mixer.
            StationName = "MixerScale01";

            //获取Xml配置的站台名称
            deviceService = SystemClass.LoadDeviceXml.listDeviceServices_1.Where(N => N.Name == StationName).FirstOrDefault();
            // Returning here leaves every writer, handshake and reader null and starts no
            // background loop.
            if (deviceService == null) return;

            //工艺写入
            FpProcessType = new FatekProtocol();
            // Nine writers are created, each sharing FpProcess_WriteSeriesDataComplete. Adding a
            // parameter needs three things: a writer here, a case in WriteProcess, and a device
            // with that title in the MixerProcessParameter group.
            FpProcessType.WriteSeriesDataComplete += FpProcess_WriteSeriesDataComplete;

            FpProcessTime = new FatekProtocol();
            FpProcessTime.WriteSeriesDataComplete += FpProcess_WriteSeriesDataComplete;

            FpProcessTemperature = new FatekProtocol();
            FpProcessTemperature.WriteSeriesDataComplete += FpProcess_WriteSeriesDataComplete;

            FpProcessSpeed = new FatekProtocol();
            FpProcessSpeed.WriteSeriesDataComplete += FpProcess_WriteSeriesDataComplete;

            FpProcessPressure = new FatekProtocol();
            FpProcessPressure.WriteSeriesDataComplete += FpProcess_WriteSeriesDataComplete;

            FpProcessCondition = new FatekProtocol();
            FpProcessCondition.WriteSeriesDataComplete += FpProcess_WriteSeriesDataComplete;

            FpProcessTippingBucketTime = new FatekProtocol();
            FpProcessTippingBucketTime.WriteSeriesDataComplete += FpProcess_WriteSeriesDataComplete;

            FpProcessDownTime = new FatekProtocol();
            FpProcessDownTime.WriteSeriesDataComplete += FpProcess_WriteSeriesDataComplete;

            FpProcessUpTime = new FatekProtocol();
            FpProcessUpTime.WriteSeriesDataComplete += FpProcess_WriteSeriesDataComplete;


            //工艺启动
            ProcessStartGroup = deviceService.listGroups.Where(g => g.Name == "ProcessStart").FirstOrDefault();
            H_ProcessStart = new PCRequestHandshake(ProcessStartGroup, "", deviceService.IP, deviceService.Port, deviceService.StationNo);
            H_ProcessStart.DeviceActionComplete += H_ProcessStart_DeviceActionComplete;

            //工艺复归
            ProcessResetGroup = deviceService.listGroups.Where(g => g.Name == "MixerReset").FirstOrDefault();
            // The reset handshake and MDRMixerReset both use the MixerReset group. The handshake
            // drives a request exchange, while MDRMixerReset writes zeros straight to the same
            // points.
            H_ProcessReset = new PCRequestHandshake(ProcessResetGroup, "", deviceService.IP, deviceService.Port, deviceService.StationNo);
            H_ProcessReset.DeviceActionComplete += H_ProcessReset_DeviceActionComplete;

            //工艺初始化启动
            ProcessEndGroup = deviceService.listGroups.Where(g => g.Name == "MixerProcessEnd").FirstOrDefault();
            H_ProcessEnd = new PCRequestHandshake(ProcessEndGroup, "", deviceService.IP, deviceService.Port, deviceService.StationNo);
            H_ProcessEnd.DeviceActionComplete += H_ProcessEnd_DeviceActionComplete;

            //工艺取消启动
            ProcessCancelGroup = deviceService.listGroups.Where(g => g.Name == "MixerProcessCancel").FirstOrDefault();
            H_ProcessCancel = new PCRequestHandshake(ProcessCancelGroup, "", deviceService.IP, deviceService.Port, deviceService.StationNo);
            H_ProcessCancel.DeviceActionComplete += H_ProcessCancel_DeviceActionComplete;

            //当前工艺继续启动
            ProcessContinueGroup = deviceService.listGroups.Where(g => g.Name == "MixerProcessContinue").FirstOrDefault();
            H_ProcessContinue = new PCRequestHandshake(ProcessContinueGroup, "", deviceService.IP, deviceService.Port, deviceService.StationNo);
            H_ProcessContinue.DeviceActionComplete += H_ProcessContinue_DeviceActionComplete;

            //工艺暂停
            mixerPauseDevice = new MonitorDevice("process");
            mixerPauseDevice.DeviceActionComplete += mixerPauseDevice_DeviceActionComplete;
            mixerPauseDevice.MonitorName = "密炼机暂停";

             List<MoreDeviceValue> _moreDeviceValue = new List<MoreDeviceValue>();
            MoreDeviceValue _moreDeviceValues;
            // Builds the zero pattern that MixerResetSignalRun writes: one entry per device in the
            // MixerReset group, each holding Length copies of "0". For example, a device with
            // Length 2 gets {"0","0"}, and one with Length 0 gets an empty array. Unlike the
            // lookups above, a missing MixerReset group makes this line throw out of the
            // constructor.
            foreach (Device _device in deviceService.listGroups.FirstOrDefault(n => n.Name == "MixerReset").listDevices)
            {
                _moreDeviceValues = new MoreDeviceValue();
                _moreDeviceValues.IO_Address = _device.IO_Address;
                _moreDeviceValues.DataType = _device.DataType;
                _moreDeviceValues.Value = new string[_device.Length];
                for (int i = 0; i < _device.Length; i++)
                {
                    _moreDeviceValues.Value[i] = "0";
                }
                _moreDeviceValue.Add(_moreDeviceValues);
            }
            // The values are fixed here, so every reset signal writes the same zeros regardless of
            // the current process.
            MDRMixerReset = new MoreDeviceWrite(_moreDeviceValue, deviceService.IP, deviceService.Port, deviceService.StationNo);
            MDRMixerReset.DeviceActionComplete += MDRMixerReset_DeviceActionComplete;


            // Loopback probe. Its reply handler only sets isState and raises
            // PLCStateComplete(true); the timeout side lives in TestPLCState.
            FpConnectionStatus = new FatekProtocol();
            FpConnectionStatus.LoopBackComplete += FpConnectionStatus_LoopBackComplete;

            // Each device in the MixerRealTime group describes one read block, and its Title
            // becomes the block's Title. The real-time handler acts only on the block titles
            // MixerAlarm, MixerState and MixerRealTimeParameter, so this group's device titles
            // must use those names.
            Group _gMixerRealTimeParameter = deviceService.listGroups.Where(g => g.Name == "MixerRealTime").ToList().FirstOrDefault();
            List<MoreDeviceValue> _moreDeviceValue1 = new List<MoreDeviceValue>();
            MoreDeviceValue _moreDeviceValues1;
            // Only the description fields are copied and IsComplete starts false. The handler
            // later reads each block's AddressValue, a map from IO address to the string read
            // there.
            foreach (Device _device in _gMixerRealTimeParameter.listDevices)
            {
                Device _deviceValue = _device;
                _moreDeviceValues1 = new MoreDeviceValue();
                _moreDeviceValues1.IO_Address = _deviceValue.IO_Address;
                _moreDeviceValues1.DataType = _deviceValue.DataType;
                _moreDeviceValues1.Byte = _deviceValue.Byte;
                _moreDeviceValues1.DecimalDigit = _deviceValue.DecimalDigit;
                _moreDeviceValues1.IsComplete = false;
                _moreDeviceValues1.Length = _deviceValue.Length;
                _moreDeviceValues1.Step = _deviceValue.Step;
                _moreDeviceValues1.Title = _deviceValue.Title;
                _moreDeviceValue1.Add(_moreDeviceValues1);
            }
            RealTimeReadValue = new MoreDeviceRead(_moreDeviceValue1, deviceService.IP, deviceService.Port, deviceService.StationNo);
            RealTimeReadValue.DeviceActionComplete += RealTimeReadValue_DeviceActionComplete;

            // Same copying for the upload group. Its device must be titled
            // UpLoadMixerProcessParameter for the upload handler to parse the block.
            Group _UpLoadMixerParameter = deviceService.listGroups.Where(g => g.Name == "UpLoadMixerParameter").ToList().FirstOrDefault();
            List<MoreDeviceValue> _moreDeviceValue2 = new List<MoreDeviceValue>();
            MoreDeviceValue _moreDeviceValues2;
            foreach (Device _device in _UpLoadMixerParameter.listDevices)
            {
                Device _deviceValue = _device;
                _moreDeviceValues2 = new MoreDeviceValue();
                _moreDeviceValues2.IO_Address = _deviceValue.IO_Address;
                _moreDeviceValues2.DataType = _deviceValue.DataType;
                _moreDeviceValues2.Byte = _deviceValue.Byte;
                _moreDeviceValues2.DecimalDigit = _deviceValue.DecimalDigit;
                _moreDeviceValues2.IsComplete = false;
                _moreDeviceValues2.Length = _deviceValue.Length;
                _moreDeviceValues2.Step = _deviceValue.Step;
                _moreDeviceValues2.Title = _deviceValue.Title;
                _moreDeviceValue2.Add(_moreDeviceValues2);
            }
            UpLoadReadValue = new MoreDeviceRead(_moreDeviceValue2, deviceService.IP, deviceService.Port, deviceService.StationNo);
            UpLoadReadValue.DeviceActionComplete += UpLoadReadValue_DeviceActionComplete;

            // The upload handler searches this group to find each returned address's title and
            // DecimalDigit. If it is missing, the handler throws for that block and logs it.
            gMixerProcessParameter = deviceService.listGroups.Where(g => g.Name == "UpLoadMixerProcessParameter").ToList().FirstOrDefault();

            // TestPLCState and GetRealTimeReadValue each start their own endless task and return
            // at once, so this outer task ends almost immediately. The probe loop and the read
            // loop then keep running in parallel.
            Task task = new Task(() =>
            {
                TestPLCState();
                GetRealTimeReadValue();
            });
            task.Start();
        }

        /// <summary>
        /// Resolves the three mapping groups, then starts a loop that requests every real-time
        /// block once per cycle. Results arrive through RealTimeReadValue_DeviceActionComplete. The
        /// groups are assigned before the loop starts, so they are set by the time the first reply
        /// is handled.
        /// </summary>
        private void GetRealTimeReadValue()
        {
            try
            {
                // A missing group leaves its field null. The handler then fails only for that
                // block, and the failure is logged.
                gMixerAlarm = deviceService.listGroups.Where(g => g.Name == "MixerAlarm").ToList().FirstOrDefault();
                gMixerRealTimeParameter = deviceService.listGroups.Where(g => g.Name == "MixerRealTimeParameter").ToList().FirstOrDefault();
                gMixerState = deviceService.listGroups.Where(g => g.Name == "MixerState").ToList().FirstOrDefault();

                //获取读取密炼机状态值
                Task _task = new Task(() =>
                {
                    // The reader is disposed and reused on every pass, the same pattern used
                    // before each one-shot read in this class. The sleep follows each request
                    // call, so one cycle lasts one second plus however long GetMoreDeviceValue
                    // takes to return.
                    while (true)
                    {
                        RealTimeReadValue.Dispose();
                        RealTimeReadValue.GetMoreDeviceValue();
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                _task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// 实时读於更新数据
        /// </summary>
        /// <param name="moreDeviceValue"></param>
        private void RealTimeReadValue_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {

                foreach (MoreDeviceValue _moreDeviceValue in moreDeviceValue)
                {
                    if (_moreDeviceValue.AddressValue != null)
                    {
                        switch (_moreDeviceValue.Title)
                        {
                            case "MixerAlarm":
                                try
                                {
                                    // The outer loop walks the returned addresses and the inner
                                    // loop searches the group, so each block costs addresses times
                                    // devices every second.
                                    foreach (string address in _moreDeviceValue.AddressValue.Keys)
                                    {
                                        foreach (Device device in gMixerAlarm.listDevices)
                                            {
                                                if (device.IO_Address == address)
                                                {
                                                    switch (device.Title)
                                                    {
                                                        case "MixerRubberFeedingGateAbnormal":
                                                            // Bit readings map to a bool: exactly "1" gives
                                                            // true, and any other string, including "0" or an
                                                            // empty one, gives false.
                                                            SystemClass.RealTimeValue.MachineAlarm.MixerRubberFeedingGateAbnormal = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                        case "MixerTopRamAbnormal":
                                                            SystemClass.RealTimeValue.MachineAlarm.MixerTopRamAbnormal = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                        case "MixerDischargeGateAbnormal":
                                                            SystemClass.RealTimeValue.MachineAlarm.MixerDischargeGateAbnormal = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                        case "MixerDischargeGateBoltAbnormal":
                                                            SystemClass.RealTimeValue.MachineAlarm.MixerDischargeGateBoltAbnormal = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                        case "MixerTemperatureTooHigh":
                                                            SystemClass.RealTimeValue.MachineAlarm.MixerTemperatureTooHigh = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                        case "MixerCurrentTooHigh":
                                                            SystemClass.RealTimeValue.MachineAlarm.MixerCurrentTooHigh = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                        case "MixerCommunicationAbnormal":
                                                            SystemClass.RealTimeValue.MachineAlarm.MixerCommunicationAbnormal = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                        case "MixerPowerTooHigh":
                                                            SystemClass.RealTimeValue.MachineAlarm.MixerPowerTooHigh = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                        case "ConditionsNotSatisfied":
                                                            SystemClass.RealTimeValue.MachineAlarm.ConditionsNotSatisfied = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                        case "MixerHighCommunicationAbnormal":
                                                            SystemClass.RealTimeValue.MachineAlarm.MixerHighCommunicationAbnormal = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                            break;
                                                    }
                                                    // Leaves the device search at the first device with
                                                    // this address, so a second device sharing the
                                                    // address is never mapped.
                                                    break;
                                                }
                                            }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                                }
                                break;
                            case "MixerState":
                                try
                                {
                                    foreach (string address in _moreDeviceValue.AddressValue.Keys)
                                    {
                                        foreach (Device device in gMixerState.listDevices)
                                        {
                                            if (device.IO_Address == address)
                                            {
                                                switch (device.Title)
                                                {
                                                    case "FeedingDoorOpenEnough":
                                                        // State bits follow the same rule as alarms: only
                                                        // "1" is true. The switch on device.Title must match
                                                        // the titles configured in the MixerState group.
                                                        SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorOpenEnough = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "FeedingDoorCloseEnough":
                                                        SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorCloseEnough = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "TopRamUpEnough":
                                                        SystemClass.RealTimeValue.mixerStateNotify.TopRamUpEnough = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "TopRamMiddleEnough":
                                                        SystemClass.RealTimeValue.mixerStateNotify.TopRamMiddleEnough = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "OpenDischargeDoorEnough":
                                                        SystemClass.RealTimeValue.mixerStateNotify.OpenDischargeDoorEnough = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "CloseDischargeDoorEnough":
                                                        SystemClass.RealTimeValue.mixerStateNotify.CloseDischargeDoorEnough = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "MixerControlMode":
                                                        SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "DischargeDoorLockEnough":
                                                        SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorLockEnough = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "DischargeDoorUnLockEnough":
                                                        SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorUnLockEnough = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "HostMotorStop":
                                                        SystemClass.RealTimeValue.mixerStateNotify.HostMotorStop = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "HostMotorRun":
                                                        SystemClass.RealTimeValue.mixerStateNotify.HostMotorRun = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    // MixerPause is written to two places: the shared
                                                    // state object and mixerPauseDevice, whose callback
                                                    // raises ProcessPauseComplete. Dropping the second
                                                    // assignment would stop all pause events.
                                                    case "MixerPause":
                                                        SystemClass.RealTimeValue.mixerStateNotify.MixerPause = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        mixerPauseDevice.DeviceValue = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "FeedingDoorOpen":
                                                        SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorOpen = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "FeedingDoorClose":
                                                        SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorClose = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "TopRamUp":
                                                        SystemClass.RealTimeValue.mixerStateNotify.TopRamUp = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "TopRamDown":
                                                        SystemClass.RealTimeValue.mixerStateNotify.TopRamDown = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "OpenDischargeDoor":
                                                        SystemClass.RealTimeValue.mixerStateNotify.OpenDischargeDoor = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "CloseDischargeDoor":
                                                        SystemClass.RealTimeValue.mixerStateNotify.CloseDischargeDoor = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "DischargeDoorLock":
                                                        SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorLock = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "DischargeDoorUnLock":
                                                        SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorUnLock = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "ReverseOrFallen":
                                                        SystemClass.RealTimeValue.mixerStateNotify.ReverseOrFallen = _moreDeviceValue.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                }
                                                // Stops at the first device with this address, as in
                                                // the alarm block.
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                                }
                                break;
                            case "MixerRealTimeParameter":
                                try
                                {
                                    foreach (string address in _moreDeviceValue.AddressValue.Keys)
                                    {
                                        foreach (Device device in gMixerRealTimeParameter.listDevices)
                                        {
                                            if (device.IO_Address == address)
                                            {
                                                switch (device.Title)
                                                {
                                                    case "Pressure":
                                                        // Live readings are parsed as they arrive, with no
                                                        // DecimalDigit scaling, unlike the upload path; a
                                                        // reading of "123" stays 123. decimal.Parse uses the
                                                        // current culture and throws on non-numeric text,
                                                        // which ends this block through its catch.
                                                        SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Pressure = decimal.Parse(_moreDeviceValue.AddressValue[address]);
                                                        break;
                                                    case "Speed":
                                                        SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Speed = decimal.Parse(_moreDeviceValue.AddressValue[address]);
                                                        break;
                                                    case "Temperature":
                                                        SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Temperature = decimal.Parse(_moreDeviceValue.AddressValue[address]);
                                                        break;
                                                    case "Current":
                                                        SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Current = decimal.Parse(_moreDeviceValue.AddressValue[address]);
                                                        break;
                                                    case "Power":
                                                        SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Power = decimal.Parse(_moreDeviceValue.AddressValue[address]);
                                                        break;
                                                    case "Time":
                                                        SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Time = decimal.Parse(_moreDeviceValue.AddressValue[address]);
                                                        break;
                                                }
                                                // First matching device only, as in the blocks
                                                // above.
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                                }
                                break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }

        }

        /// <summary>
        /// 工艺数据
        /// </summary>
        public void WriteProcess()
        {
            try
            {
                // Cleared before anything is sent. The completion handler sets it again once every
                // entry is marked, and Dispose sets it to abandon the wait.
                isDownload = false;
                // Fetched again on each pass. If the group is missing, listDevices throws and the
                // catch logs it; no wait or retry follows, and isDownload stays false.
                Group gProcessParameter = deviceService.listGroups.Where(n => n.Name == "MixerProcessParameter").FirstOrDefault();
                // Cleared per pass so a retry tracks only its own writes. A late reply from an
                // earlier pass can still mark an entry here that has the same address.
                lock (listFormula)
                {
                listFormula.Clear();
                // Only devices whose Title matches a case are written and tracked; others in the
                // group are ignored. If none matches, nothing is sent, no completion can arrive,
                // and each pass times out and reruns.
                foreach (Device _device in gProcessParameter.listDevices)
                {
                    switch (_device.Title)
                    {
                        case "Type":
                            // Type is an integer sent as it stands. Every value in this switch is
                            // formatted by Convert10To16, with width argument 4 when the device's
                            // Byte is 1 and 8 otherwise, and written as one element with
                            // CommandCode.D_W to the device's address.
                            FpProcessType.WriteSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.D_W, _device.IO_Address, new string[] { 
                            global::Common.Function.GetIns().Convert10To16(SystemClass.RealTimeValue.processNotify.CurrentProcess.Type, _device.Byte == 1 ? 4 : 8)
                            });
                            // Each parameter gets one debug line with the line, title, address,
                            // length, value, work order and batch. For Type, the value is logged
                            // as Type:ProcessMassage.
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("产线:{0},配方属性:{1},点位:{2}，长度:{3},值:{4}，工单:{5},批次:{6} send",
                                deviceService.LineNo, _device.Title, _device.IO_Address, _device.Length, SystemClass.RealTimeValue.processNotify.CurrentProcess.Type + ":" + SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessMassage
                                , SystemClass.RealTimeValue.processNotify.WorkOrderNo, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                            // The pending entry uses the same address that the completion handler
                            // will look up from the reply.
                            listFormula.Add(new FormulaSetComplete() { IO_Address = _device.IO_Address, isSetComplete = false });
                            break;
                        case "MixingTime":
                            // Scaled parameters are multiplied by ten to the power of
                            // DecimalDigit, built as "1" padded with DecimalDigit zeros, then
                            // floored to an int. For example, MixingTime 12.35 with DecimalDigit 1
                            // gives "10", then 123.5, then 123, which goes to Convert10To16.
                            // Because it floors rather than rounds, 12.39 also sends 123.
                            FpProcessTime.WriteSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.D_W, _device.IO_Address, new string[] { 
                            ( global::Common.Function.GetIns().Convert10To16((int)Math.Floor(SystemClass.RealTimeValue.processNotify.CurrentProcess.MixingTime * Int32.Parse("1".PadRight(_device.DecimalDigit + 1, '0'))), _device.Byte == 1 ? 4 : 8))});
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("产线:{0},配方属性:{1},点位:{2}，长度:{3},值:{4}，工单:{5},批次:{6} send", 
                                deviceService.LineNo,_device.Title, _device.IO_Address, _device.Length, SystemClass.RealTimeValue.processNotify.CurrentProcess.MixingTime
                                , SystemClass.RealTimeValue.processNotify.WorkOrderNo, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                            listFormula.Add(new FormulaSetComplete() { IO_Address = _device.IO_Address, isSetComplete = false });
                            break;
                        case "Temperature":
                            FpProcessTemperature.WriteSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.D_W, _device.IO_Address, new string[] {
                            global::Common.Function.GetIns().Convert10To16((int)Math.Floor(SystemClass.RealTimeValue.processNotify.CurrentProcess.Temperature * Int32.Parse("1".PadRight(_device.DecimalDigit + 1, '0'))), _device.Byte == 1 ? 4 : 8)});
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("产线:{0},配方属性:{1},点位:{2}，长度:{3},值:{4}，工单:{5},批次:{6} send",
                                deviceService.LineNo, _device.Title, _device.IO_Address, _device.Length, SystemClass.RealTimeValue.processNotify.CurrentProcess.Temperature
                                , SystemClass.RealTimeValue.processNotify.WorkOrderNo, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                            listFormula.Add(new FormulaSetComplete() { IO_Address = _device.IO_Address, isSetComplete = false });
                            break;
                        case "Speed":
                            FpProcessSpeed.WriteSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.D_W, _device.IO_Address, new string[] {
                            global::Common.Function.GetIns().Convert10To16((int)Math.Floor(SystemClass.RealTimeValue.processNotify.CurrentProcess.Speed * Int32.Parse("1".PadRight(_device.DecimalDigit + 1, '0'))), _device.Byte == 1 ? 4 : 8)});
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("产线:{0},配方属性:{1},点位:{2}，长度:{3},值:{4}，工单:{5},批次:{6} send",
                                deviceService.LineNo, _device.Title, _device.IO_Address, _device.Length, SystemClass.RealTimeValue.processNotify.CurrentProcess.Speed
                                , SystemClass.RealTimeValue.processNotify.WorkOrderNo, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                            listFormula.Add(new FormulaSetComplete() { IO_Address = _device.IO_Address, isSetComplete = false });
                            break;
                        case "Pressure":
                            FpProcessPressure.WriteSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.D_W, _device.IO_Address, new string[] {
                            global::Common.Function.GetIns().Convert10To16((int)Math.Floor(SystemClass.RealTimeValue.processNotify.CurrentProcess.Pressure * Int32.Parse("1".PadRight(_device.DecimalDigit + 1, '0'))), _device.Byte == 1 ? 4 : 8)});
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("产线:{0},配方属性:{1},点位:{2}，长度:{3},值:{4}，工单:{5},批次:{6} send", 
                                deviceService.LineNo, _device.Title, _device.IO_Address, _device.Length, SystemClass.RealTimeValue.processNotify.CurrentProcess.Pressure
                                , SystemClass.RealTimeValue.processNotify.WorkOrderNo, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                            listFormula.Add(new FormulaSetComplete() { IO_Address = _device.IO_Address, isSetComplete = false });
                            break;
                        case "Condition":
                            // Condition, like Type and TippingBucketTime, is sent without
                            // DecimalDigit scaling, so its configured DecimalDigit has no effect.
                            FpProcessCondition.WriteSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.D_W, _device.IO_Address, new string[] {
                            global::Common.Function.GetIns().Convert10To16(SystemClass.RealTimeValue.processNotify.CurrentProcess.Condition, _device.Byte == 1 ? 4 : 8)});
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("产线:{0},配方属性:{1},点位:{2}，长度:{3},值:{4}，工单:{5},批次:{6} send",
                                deviceService.LineNo, _device.Title, _device.IO_Address, _device.Length, SystemClass.RealTimeValue.processNotify.CurrentProcess.Condition
                                , SystemClass.RealTimeValue.processNotify.WorkOrderNo, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                            listFormula.Add(new FormulaSetComplete() { IO_Address = _device.IO_Address, isSetComplete = false });
                            break;
                        case "TippingBucketTime":
                            // TippingBucketTime is passed unscaled, so its value must already be
                            // the integer the PLC expects.
                            FpProcessTippingBucketTime.WriteSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.D_W, _device.IO_Address, new string[] {
                            global::Common.Function.GetIns().Convert10To16(SystemClass.RealTimeValue.processNotify.CurrentProcess.TippingBucketTime, _device.Byte == 1 ? 4 : 8)});
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("产线:{0},配方属性:{1},点位:{2}，长度:{3},值:{4}，工单:{5},批次:{6} send",
                                deviceService.LineNo, _device.Title, _device.IO_Address, _device.Length, SystemClass.RealTimeValue.processNotify.CurrentProcess.TippingBucketTime
                                , SystemClass.RealTimeValue.processNotify.WorkOrderNo, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                            listFormula.Add(new FormulaSetComplete() { IO_Address = _device.IO_Address, isSetComplete = false });
                            break;
                        case "DownTime":
                            // DownTime and UpTime are scaled like MixingTime. With DecimalDigit 0
                            // the padded string is "1", so 5.7 is floored and sent as 5.
                            FpProcessDownTime.WriteSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.D_W, _device.IO_Address, new string[] {
                            global::Common.Function.GetIns().Convert10To16((int)Math.Floor(SystemClass.RealTimeValue.processNotify.CurrentProcess.DownTime * Int32.Parse("1".PadRight(_device.DecimalDigit + 1, '0'))), _device.Byte == 1 ? 4 : 8)});
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("产线:{0},配方属性:{1},点位:{2}，长度:{3},值:{4}，工单:{5},批次:{6} send",
                                deviceService.LineNo, _device.Title, _device.IO_Address, _device.Length, SystemClass.RealTimeValue.processNotify.CurrentProcess.DownTime
                                , SystemClass.RealTimeValue.processNotify.WorkOrderNo, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                            listFormula.Add(new FormulaSetComplete() { IO_Address = _device.IO_Address, isSetComplete = false });
                            break;
                        case "UpTime":
                            FpProcessUpTime.WriteSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.D_W, _device.IO_Address, new string[] {
                            global::Common.Function.GetIns().Convert10To16((int)Math.Floor(SystemClass.RealTimeValue.processNotify.CurrentProcess.UpTime * Int32.Parse("1".PadRight(_device.DecimalDigit + 1, '0'))), _device.Byte == 1 ? 4 : 8)});
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("产线:{0},配方属性:{1},点位:{2}，长度:{3},值:{4}，工单:{5},批次:{6} send",
                                deviceService.LineNo, _device.Title, _device.IO_Address, _device.Length, SystemClass.RealTimeValue.processNotify.CurrentProcess.UpTime
                                , SystemClass.RealTimeValue.processNotify.WorkOrderNo, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                            listFormula.Add(new FormulaSetComplete() { IO_Address = _device.IO_Address, isSetComplete = false });
                            break;
                    }
                }
                }

                // Polls isDownload every 100 ms, up to 100 checks, so the wait ends at most about
                // ten seconds after the writes went out, or sooner if the handler or Dispose sets
                // the flag. Task.Wait blocks the calling thread for that whole time, so calling
                // this from the UI thread stalls the UI until then.
                Task task = new Task(() =>
                {
                    //检查是否已经返回
                    int count = 0;
                    while (count * 100 < 10000)
                    {
                        if (isDownload)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(100);
                        count++;
                    }
                });
                task.Start();
                task.Wait();
                task.Dispose();

                // Still false means at least one write went unconfirmed. The retry reruns this
                // method from the top, which clears listFormula and resends every parameter, not
                // just the missing ones.
                if (!isDownload)
                {
                    // The retry runs on a BackgroundWorker thread, so this call returns at once
                    // while the next pass sends and waits in the background. Retries repeat every
                    // ten seconds until a pass is fully confirmed or Dispose sets isDownload
                    // during a wait.
                    BackgroundWorker bw = new BackgroundWorker();//实例化一个后台工作线程
                    try
                    {
                        bw.DoWork += new DoWorkEventHandler(delegate(object send, DoWorkEventArgs args)
                        {//新开线程去干的活
                            WriteProcess();
                        });
                        bw.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                        {//线程完成后干的活
                            bw.Dispose();
                        };
                        bw.RunWorkerAsync();
                    }
                    finally
                    {
                        if (bw != null) bw.Dispose();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        //工艺写入完成
        private void FpProcess_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                foreach (string k in pointValue.Keys)
                {
                    arrLog.Add(deviceService.LineNo + "工艺写入 " + k + " " + pointValue[k]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, "process");

                // If two parameters share an address, FirstOrDefault keeps finding the first
                // entry. The second entry then never gets marked, and the pass times out.
                bool _allSet;
                lock (listFormula)
                {
                FormulaSetComplete fsc = listFormula.Where(isc => isc.IO_Address==pointValue.Keys.First()).FirstOrDefault();
                if (fsc != null)
                {
                    fsc.isSetComplete = true;
                }

                // The all-done check runs after every reply, so writes may confirm in any order; a
                // pass with three entries completes on its third distinct address. A reply
                // arriving after completion passes this check again and raises the event again.
                _allSet = listFormula.Where(isc => isc.isSetComplete == false).Count() == 0;
                }
                if (_allSet)
                {
                    isDownload = true;
                    //向下闪烁工艺写入完成
                    try
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("{0},{1}:工艺写入成功", SystemClass.RealTimeValue.processNotify.CurrentProcess.Type, SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessMassage));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                        if (ProcessWriteComplete != null)
                        {
                            ProcessWriteComplete("10");
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// 工艺启动
        /// </summary>
        public void ProcessStartRun()
        {
            try
            {
                if (H_ProcessStart != null) 
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("{0},{1}:工艺启动交握启动", SystemClass.RealTimeValue.processNotify.CurrentProcess.Type.ToString(), SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessMassage));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");
                    H_ProcessStart.DeviceAction(); 
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }
        /// <summary>
        /// Logs the same Type and ProcessMassage as the request, so the request and its completion
        /// can be paired in the process log, then raises ProcessStartComplete.
        /// </summary>
        private void H_ProcessStart_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("{0},{1}:工艺启动交握启动完成", SystemClass.RealTimeValue.processNotify.CurrentProcess.Type.ToString(), SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessMassage));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                if (ProcessStartComplete != null)
                {
                    ProcessStartComplete("10");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// 工艺复归启动
        /// </summary>
        public void ProcessResetRun()
        {
            try
            {
                Dispose();

                if (H_ProcessReset != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("工艺复归启动交握启动"));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                    H_ProcessReset.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }
        /// <summary>
        /// Raises ProcessResetComplete once the reset handshake reports completion. It is the only
        /// signal that the reset exchange finished.
        /// </summary>
        private void H_ProcessReset_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("工艺复归启动交握启动完成"));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                if (ProcessResetComplete != null)
                {
                    ProcessResetComplete("10");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// Writes zero to every point of the MixerReset group with no handshake. It first calls
        /// Dispose, with the same effect on pending writes as in ProcessResetRun, then disposes and
        /// reuses MDRMixerReset before WriteMixedValue. The zeros were fixed in the constructor.
        /// </summary>
        public void MixerResetSignalRun()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("工艺复归PC交握讯号"));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                Dispose();

                if (MDRMixerReset != null)
                {
                    MDRMixerReset.Dispose();
                    MDRMixerReset.WriteMixedValue();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// Called when the zero write finishes. It logs the completion and raises
        /// MixerResetSignalComplete.
        /// </summary>
        private void MDRMixerReset_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("工艺复归PC交握讯号完成"));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                if (MixerResetSignalComplete != null)
                {
                    MixerResetSignalComplete("10");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }


        /// <summary>
        /// 工艺初始化启动
        /// </summary>
        public void ProcessEndRun()
        {
            try
            {
                if (H_ProcessEnd != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("工艺初始化启动交握启动"));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                    H_ProcessEnd.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
         }
        /// <summary>
        /// Raises ProcessEndComplete when the MixerProcessEnd handshake completes.
        /// </summary>
        private void H_ProcessEnd_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("工艺初始化启动交握启动完成"));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                if (ProcessEndComplete != null)
                {
                    ProcessEndComplete("10");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// 工艺取消启动
        /// </summary>
        public void ProcessCancelRun()
        {
            try
            {
                if (H_ProcessCancel != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("工艺取消启动交握启动"));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                    H_ProcessCancel.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }
        /// <summary>
        /// Raises ProcessCancelComplete when the cancel handshake completes.
        /// </summary>
        private void H_ProcessCancel_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("工艺取消启动交握启动完成"));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                if (ProcessCancelComplete != null)
                {
                    ProcessCancelComplete("10");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// 当前工艺继续启动
        /// </summary>

        public void ProcessContinueRun()
        {
            try
            {
                if (H_ProcessContinue != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("当前工艺继续启动交握启动"));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                    H_ProcessContinue.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }
        /// <summary>
        /// Raises ProcessContinueComplete when the continue handshake completes.
        /// </summary>
        private void H_ProcessContinue_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("当前工艺继续启动交握启动完成"));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                if (ProcessContinueComplete != null)
                {
                    ProcessContinueComplete("10");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// 工艺暂停
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void mixerPauseDevice_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                if (ActionEventArgs.ToString() == "1")
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("工艺暂停"));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");

                    if (ProcessPauseComplete != null)
                    {
                        ProcessPauseComplete("10");
                    }
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("工艺暂停取消"));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ParameterSetting, "process");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }


        /// <summary>
        /// Requests one read of the upload block and blocks the caller for up to ten seconds,
        /// waiting for the reply handler to set isUpLoadReadValue. If no reply arrives, it reruns
        /// itself on a BackgroundWorker and returns, so the request repeats every ten seconds until
        /// a reply comes. Parsed values arrive only through UpLoadReadValueComplete. Dispose does
        /// not touch this flag.
        /// </summary>
        public void GetUpLoadReadValue()
        {
            try
            {
                // Cleared before the request, so only a reply handled after this point ends the
                // wait.
                isUpLoadReadValue = false;
                UpLoadReadValue.Dispose();
                UpLoadReadValue.GetMoreDeviceValue();
                Task task = new Task(() =>
                {
                    //检查是否已经返回
                    int count = 0;
                    // Same polling as in WriteProcess: 100 ms steps and up to 100 checks, ending
                    // on the first check that sees the flag set.
                    while (count * 100 < 10000)
                    {
                        if (isUpLoadReadValue)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(100);
                        count++;
                    }
                });
                task.Start();
                task.Wait();
                task.Dispose();

                // Still false means no reply in about ten seconds. The rerun disposes the reader,
                // sends the request again and waits again on the worker thread.
                if (!isUpLoadReadValue)
                {
                    BackgroundWorker bw = new BackgroundWorker();//实例化一个后台工作线程
                    try
                    {
                        bw.DoWork += new DoWorkEventHandler(delegate(object send, DoWorkEventArgs args)
                        {//新开线程去干的活
                            GetUpLoadReadValue();
                        });
                        bw.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                        {//线程完成后干的活
                            bw.Dispose();
                        };
                        bw.RunWorkerAsync();
                    }
                    finally
                    {
                        if (bw != null) bw.Dispose();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }
        /// <summary>
        /// 上传读取公共工艺
        /// </summary>
        /// <param name="moreDeviceValue"></param>
        private void UpLoadReadValue_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {
                isUpLoadReadValue = true;
                foreach (MoreDeviceValue _moreDeviceValue in moreDeviceValue)
                {
                    if (_moreDeviceValue.AddressValue != null)
                    {
                        switch (_moreDeviceValue.Title)
                        {
                            case "UpLoadMixerProcessParameter":
                                try
                                {
                                    // A new object per block, so each raised event carries its own
                                    // instance.
                                    ProcessParameters _processParameters = new ProcessParameters();
                                    foreach (string address in _moreDeviceValue.AddressValue.Keys)
                                    {
                                        foreach (Device device in gMixerProcessParameter.listDevices)
                                        {
                                            if (device.IO_Address == address)
                                            {
                                                switch (device.Title)
                                                {
                                                    case "Type":
                                                        // Type and Condition are parsed as plain integers
                                                        // with no DecimalDigit scaling. Text that is not an
                                                        // integer throws, and no event is raised for this
                                                        // block.
                                                        _processParameters.Type = int.Parse(_moreDeviceValue.AddressValue[address]);
                                                        break;
                                                    case "Time":
                                                        // Scaled values are divided by ten to the power of
                                                        // DecimalDigit as a double, then turned back into a
                                                        // decimal through their string form. For example,
                                                        // raw "1235" with DecimalDigit 1 gives 1235 / 10 =
                                                        // 123.5, then "123.5", then 123.5m. With
                                                        // DecimalDigit 0 the divisor is 1 and the value is
                                                        // unchanged.
                                                        _processParameters.Time =decimal.Parse((double.Parse(_moreDeviceValue.AddressValue[address]) / (double.Parse("1".PadRight(device.DecimalDigit + 1, '0')))).ToString());
                                                        break;
                                                    case "Temperature":
                                                        _processParameters.Temperature =decimal.Parse((double.Parse(_moreDeviceValue.AddressValue[address]) / (double.Parse("1".PadRight(device.DecimalDigit + 1, '0')))).ToString());
                                                        break;
                                                    case "Speed":
                                                        _processParameters.Speed = decimal.Parse((double.Parse(_moreDeviceValue.AddressValue[address]) / (double.Parse("1".PadRight(device.DecimalDigit + 1, '0')))).ToString());
                                                        break;
                                                    case "Pressure":
                                                        _processParameters.Pressure = decimal.Parse((double.Parse(_moreDeviceValue.AddressValue[address]) / (double.Parse("1".PadRight(device.DecimalDigit + 1, '0')))).ToString());
                                                        break;
                                                    case "Condition":
                                                        _processParameters.Condition = int.Parse(_moreDeviceValue.AddressValue[address]);
                                                        break;
                                                    case "Current":
                                                        _processParameters.Current =decimal.Parse( (double.Parse(_moreDeviceValue.AddressValue[address]) / (double.Parse("1".PadRight(device.DecimalDigit + 1, '0')))).ToString());
                                                        break;
                                                    case "Power":
                                                        _processParameters.Power = decimal.Parse((double.Parse(_moreDeviceValue.AddressValue[address]) / (double.Parse("1".PadRight(device.DecimalDigit + 1, '0')))).ToString());
                                                        break;
                                                }
                                                // Stops at the first device with this address, so
                                                // each address fills at most one field.
                                                break;
                                            }
                                        }
                                    }
                                    // Raised once per matching block, even if none of its
                                    // addresses matched a device; in that case every field holds
                                    // its default.
                                    if (UpLoadReadValueComplete != null)
                                    {
                                        UpLoadReadValueComplete(_processParameters);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                                }
                                break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// PLC连接状态
        /// </summary>
        private void TestPLCState()
        {
            try
            {
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        // sleepTime is 0 on the first pass, so the first probe goes out as soon as
                        // the loop starts.
                        System.Threading.Thread.Sleep(sleepTime);
                        isState = false;
                        GC.Collect();
                        // CommandCode.M_W and the "ABC" payload are passed as they stand. The
                        // reply handler checks only that the reply dictionary is not empty, not
                        // what it holds.
                        FpConnectionStatus.LoopBack(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.M_W, "ABC");
                        sleepTime = 5000;
                        //检查是否已经返回
                        int count = 0;
                        while (count * 100 < 5000)
                        {
                            if (isState)
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(100);
                            count++;
                        }
                        // Only failure is reported here. A reply that arrives after the
                        // five-second wait has ended still raises PLCStateComplete(true) from the
                        // handler, so subscribers can see false followed by true within one cycle.
                        if (isState)
                        { }
                        else
                        {
                            if (PLCStateComplete != null)
                            {
                                PLCStateComplete(false);
                            }
                        }
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }
        /// <summary>
        /// An empty reply dictionary counts as no reply: isState stays false, and the loop reports
        /// false after its timeout. A non-empty reply raises PLCStateComplete(true) on every probe,
        /// not only when the state changes.
        /// </summary>
        private void FpConnectionStatus_LoopBackComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue.Count > 0)
                {
                    isState = true;
                    if (PLCStateComplete != null)
                    {
                        PLCStateComplete(true);
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// Sets isDownload, so a running WriteProcess wait ends at its next 100 ms check and starts
        /// no retry. It then disposes the five handshakes and the upload reader. The probe loop,
        /// the real-time loop, the parameter writers, MDRMixerReset and isUpLoadReadValue are left
        /// unchanged. ProcessResetRun and MixerResetSignalRun call this too, and the disposed
        /// objects are used again afterwards.
        /// </summary>
        public void Dispose()
        {
            isDownload = true;
            H_ProcessCancel.Dispose();
            H_ProcessContinue.Dispose();
            H_ProcessEnd.Dispose();
            H_ProcessReset.Dispose();
            H_ProcessStart.Dispose();
            UpLoadReadValue.Dispose();
        }
    }
}
