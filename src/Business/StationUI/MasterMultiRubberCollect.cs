/*
 * Collects process data for a rubber line in three stages (mixer, mixing and cooling) from one PLC
 * station and saves it through B_WeighingRecord. ON_ChildConstructors builds one multi-point
 * reader and one timer per stage and starts three endless polling loops. Each loop reads only
 * while its stage's flag on SystemClass.RealTimeValue.processNotify is true. The overridden
 * Process*Change methods pass a work order and batch from mixer to mixing to cooling, raising
 * those flags and starting timers, and the timers clear the flags again. After the feeding
 * countdown, either the discharge signal or a four-minute timeout hands the mixer batch on; the
 * discharge signal also triggers a one-off discharge temperature read.
 */
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.Common.GroupDevice;
using AutoWeighingSystem.Business.CustomData;
using AutoWeighingSystem.Business.PropertyUI;
using AutoScale.BLL.AWS;
using AutoScale.Model.AWS;
using Common;
using DeviceService;
using DeviceService.Device;
using DeviceService.Handshake;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Timer = System.Timers.Timer;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Timers;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// Extends MasterMultiRubber by adding PLC data collection and handing batches between stages.
    /// The overridden hooks are called by the base class, and the stage flags it reads and writes
    /// are global.
    /// </summary>
    public class MasterMultiRubberCollect : MasterMultiRubber
    {
        /// <summary>
        /// Set to "DataCollection01" in ON_ChildConstructors and used only to find the matching
        /// device service in the loaded device configuration.
        /// </summary>
        string StationName = "";

        /// <summary>
        /// Data-access object used for every write in this class: collection rows, real-time
        /// updates, machine state and discharge temperature.
        /// </summary>
        B_WeighingRecord b_WeighingRecord = new B_WeighingRecord();

        /// <summary>
        /// The device titled "DischargeOk" in the "MixerCollection" group.
        /// </summary>
        Device DischargeDevice;
        /// <summary>
        /// Watches DischargeDevice and raises DeviceActionComplete, which is handled by
        /// MDDischargeDevice_DeviceActionComplete.
        /// </summary>
        PLCMonitorDevice MDDischargeDevice;

        /// <summary>
        /// Each reader holds every device of one group and reports all values together through its
        /// DeviceActionComplete event.
        /// </summary>
        MoreDeviceRead mixerReadValue;
        MoreDeviceRead mixingReadValue;
        MoreDeviceRead coldReadValue;

        //显示温度变量
        FatekProtocol fpTemperature = null;
        /// <summary>
        /// Used once per discharge to read the Temperature device; its completion handler is
        /// attached through a cast to FatekProtocolYH.
        /// </summary>
        FatekProtocol fpRubberTemperature = null;
        /// <summary>
        /// The station found by StationName; its IP, Port and StationNo address every reader and
        /// the temperature read.
        /// </summary>
        DeviceService.Device.DeviceService deviceService = null;
        /// <summary>
        /// The "Temperature" device of the MixerCollection group. IO_Address and Length define what
        /// is read, and DecimalDigit sets the scaling.
        /// </summary>
        Device tDevice = null;

        /// <summary>
        /// Replaced with a new list before every log write.
        /// </summary>
        private ArrayList arrLog;

        /// <summary>
        /// Work order and batch currently owned by each stage. The read callbacks stamp rows with
        /// them, and the Process*Change overrides move them from one stage to the next.
        /// </summary>
        ProcessParameters mixerParameters = new ProcessParameters();
        ProcessParameters mixingParameters = new ProcessParameters();
        ProcessParameters coolingParameters = new ProcessParameters();
        
        /// <summary>
        /// Makes every instance use the default style keyed to CustomTemplate.
        /// </summary>
        static MasterMultiRubberCollect()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterMultiRubberCollect), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        /// <summary>
        /// The station and the MixerCollection, MixingCollection and CoolingCollection groups must
        /// all exist in the device configuration, because each lookup result is used directly
        /// without a null check.
        /// </summary>
        protected override void ON_ChildConstructors(DeviceService.Device.DeviceService deviceService, List<SectionFormula> listRubberSectionFormulaModels)
        {
            base.ON_ChildConstructors(deviceService, listRubberSectionFormulaModels);
            StationName = "DataCollection01";
            // Assigns both the field and the parameter, so the rest of this method uses the
            // service found by name rather than the one passed in.
            this.deviceService = deviceService = SystemClass.LoadDeviceXml.listDeviceServices_1.Where(N => N.Name == StationName).FirstOrDefault();
            DischargeDevice = deviceService.listGroups.Where(g => g.Name == "MixerCollection").FirstOrDefault().listDevices.Where(d => d.Title == "DischargeOk").FirstOrDefault();
            MDDischargeDevice = new PLCMonitorDevice(DischargeDevice, deviceService.IP, deviceService.Port, deviceService.StationNo, "1");
            MDDischargeDevice.DeviceActionComplete += new PLCMonitorDevice.DeviceActionEventArgs(MDDischargeDevice_DeviceActionComplete);

            // Discharge timeout of 4 * 60 * 1000 = 240000 ms, started by ProcessCountdown. If no
            // discharge signal arrives by then, timersTimer_Elapsed hands the batch on anyway.
            timersTimer = new System.Timers.Timer();
            timersTimer.Enabled = false;
            timersTimer.Interval = 4 * 60 * 1000;
            timersTimer.Elapsed += new System.Timers.ElapsedEventHandler(timersTimer_Elapsed);

            mixingTimer = new System.Timers.Timer();
            mixingTimer.Enabled = false;
            // Length of the mixing read window, converted from seconds to milliseconds.
            mixingTimer.Interval = SystemClass.SystemSetting.MixingCollectionTime * 1000;
            mixingTimer.Elapsed += new System.Timers.ElapsedEventHandler(mixingTimer_Elapsed);

            mixingSliceTimer = new System.Timers.Timer();
            mixingSliceTimer.Enabled = false;
            // If the slice time is below the collection time it is used as is. Otherwise one
            // collection interval is subtracted first: with slice 90, collection 60 and interval
            // 10, the result is (90 - 10) * 1000 = 80000 ms; with slice 30 it is simply 30000 ms.
            mixingSliceTimer.Interval = SystemClass.SystemSetting.MixingSliceTime < SystemClass.SystemSetting.MixingCollectionTime ? SystemClass.SystemSetting.MixingSliceTime * 1000 : (SystemClass.SystemSetting.MixingSliceTime - SystemClass.SystemSetting.DataCollectionIntervalTime) * 1000;
            mixingSliceTimer.Elapsed += new System.Timers.ElapsedEventHandler(mixingSliceTimer_Elapsed);

            coolongTimer = new System.Timers.Timer();
            coolongTimer.Enabled = false;
            // Length of the cooling read window in milliseconds.
            coolongTimer.Interval = SystemClass.SystemSetting.ColdCollectionTime * 1000;
            coolongTimer.Elapsed += new System.Timers.ElapsedEventHandler(coolongTimer_Elapsed);

            // Copies each device's read settings into a MoreDeviceValue with IsComplete false. The
            // mixing and cooling groups below follow the same pattern.
            List<MoreDeviceValue> mixerValue = new List<MoreDeviceValue>();
            MoreDeviceValue mixerModel;

            foreach (Device device in deviceService.listGroups.Where(g => g.Name == "MixerCollection").FirstOrDefault().listDevices)
            {
                mixerModel = new MoreDeviceValue();
                mixerModel.DataType = device.DataType;
                mixerModel.DecimalDigit = device.DecimalDigit;
                mixerModel.IO_Address = device.IO_Address;
                mixerModel.IsComplete = false;
                mixerModel.Length = device.Length;
                mixerModel.Step = device.Step;
                mixerModel.Title = device.Title;
                mixerValue.Add(mixerModel);
            }
            // Covers every device in MixerCollection, including the DischargeOk and Temperature
            // entries, because the whole group is copied.
            mixerReadValue = new MoreDeviceRead(mixerValue, deviceService.IP, deviceService.Port, deviceService.StationNo);
            mixerReadValue.DeviceActionComplete += new MoreDeviceRead.DeviceActionEventArgs(mixerReadValue_DeviceActionComplete);

            List<MoreDeviceValue> mixingValue = new List<MoreDeviceValue>();
            MoreDeviceValue mixingModel;

            foreach (Device device in deviceService.listGroups.Where(g => g.Name == "MixingCollection").FirstOrDefault().listDevices)
            {
                mixingModel = new MoreDeviceValue();
                mixingModel.DataType = device.DataType;
                mixingModel.DecimalDigit = device.DecimalDigit;
                mixingModel.IO_Address = device.IO_Address;
                mixingModel.IsComplete = false;
                mixingModel.Length = device.Length;
                mixingModel.Step = device.Step;
                mixingModel.Title = device.Title;
                mixingValue.Add(mixingModel);
            }
            mixingReadValue = new MoreDeviceRead(mixingValue, deviceService.IP, deviceService.Port, deviceService.StationNo);
            mixingReadValue.DeviceActionComplete += new MoreDeviceRead.DeviceActionEventArgs(mixingReadValue_DeviceActionComplete);

            List<MoreDeviceValue> coldValue = new List<MoreDeviceValue>();
            MoreDeviceValue coldModel;

            foreach (Device device in deviceService.listGroups.Where(g => g.Name == "CoolingCollection").FirstOrDefault().listDevices)
            {
                coldModel = new MoreDeviceValue();
                coldModel.DataType = device.DataType;
                coldModel.DecimalDigit = device.DecimalDigit;
                coldModel.IO_Address = device.IO_Address;
                coldModel.IsComplete = false;
                coldModel.Length = device.Length;
                coldModel.Step = device.Step;
                coldModel.Title = device.Title;
                coldValue.Add(coldModel);
            }
            coldReadValue = new MoreDeviceRead(coldValue, deviceService.IP, deviceService.Port, deviceService.StationNo);
            coldReadValue.DeviceActionComplete += new MoreDeviceRead.DeviceActionEventArgs(coldReadValue_DeviceActionComplete);

            // Looked up separately so GetRubberTemperature can read this one point on demand.
            tDevice = deviceService.listGroups.Where(g => g.Name == "MixerCollection").FirstOrDefault().listDevices.Where(d => d.Title == "Temperature").FirstOrDefault();

            // The fresh instance is used through the FatekProtocolYH cast both here and in
            // GetRubberTemperature.
            fpRubberTemperature = new FatekProtocol();
            ((FatekProtocolYH)fpRubberTemperature).ReadSeriesDataComplete += new PLCRespondHandler(fpRubberTemperature_ReadSeriesDataComplete);

            // 密炼、开炼、冷片的采集轮询各启动一次（各段旗标为 true 时才读取）
            mixerReadValueRun();
            // Each Run method starts a new endless loop, so calling it again would add a second
            // poller for the same stage.
            mixingReadValueRun();
            // The cooling loop checks the global processNotify flag on every pass.
            coldReadValueRun(SystemClass.RealTimeValue.processNotify, false);
        }

        /// <summary>
        /// Reports state "1" through the single-model RealTimeDataCollection, which writes it for
        /// machine type 1 and then for type 3.
        /// </summary>
        protected override void ON_PLCRunning()
        {
            base.ON_PLCRunning();
            try
            {
                // MachineType 1 is required here, because RealTimeDataCollection writes the given
                // type first and then overwrites it with 3.
                RealTimeDataCollection(new DataCollectionModel() { AttributeValue = "1", LineID = SystemClass.SystemSetting.MachineID, MachineType = 1 });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Reports state "0" in the same way when the base class resets.
        /// </summary>
        protected override void ON_Reset()
        {
            base.ON_Reset();
            try
            {
                RealTimeDataCollection(new DataCollectionModel() { AttributeValue = "0", LineID = SystemClass.SystemSetting.MachineID, MachineType = 1 });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        //开始混练时排料计时器
        Timer timersTimer;
        /// <summary>
        /// Ends the mixing read window by clearing isSectionMixingProcesRun.
        /// </summary>
        Timer mixingTimer;
        /// <summary>
        /// When it fires, the current mixing batch is handed to cooling.
        /// </summary>
        Timer mixingSliceTimer;
        /// <summary>
        /// Ends the cooling read window by clearing isSectionCoolingProcesRun.
        /// </summary>
        Timer coolongTimer;

        /// <summary>
        /// Starts watching the discharge signal. The result arrives later in
        /// MDDischargeDevice_DeviceActionComplete. Called from ProcessCountdown.
        /// </summary>
        public void DischargeOkRun()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("开始获取排料到位信号");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DATABUSINESS, "Mixer");
                if (MDDischargeDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("开始执行获取排料到位信号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DATABUSINESS, "Mixer");
                    MDDischargeDevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// 监视排料到位信号回调
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void MDDischargeDevice_DeviceActionComplete(object ActionEventArgs)
        {
            // Normal discharge path. It races with timersTimer_Elapsed, and whichever runs first
            // hands the mixer batch to mixing.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("排料到位信号ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DATABUSINESS, "Mixer");
                // Clearing the flag stops mixer polling. It also tells ProcessMixerChange that
                // this batch has already been handed on, so the next batch does not hand it over a
                // second time.
                SystemClass.RealTimeValue.processNotify.isSectionProcesRun = false;
                ProcessMixingChange(mixerParameters.WorkOrderNo, mixerParameters.Batch);
                // Stops the timeout so timersTimer_Elapsed does not hand the same batch on again.
                timersTimer.Close();
                timersTimer.Stop();
                // The temperature row is stamped with mixerParameters. That field still holds this
                // batch, because only ProcessMixerChange overwrites it.
                GetRubberTemperature();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// 读取密炼机采集间隔
        /// </summary>
        public void mixerReadValueRun()
        {
            try
            {
                // Checks isSectionProcesRun every DataCollectionIntervalTime seconds.
                // ProcessMixerChange sets the flag, and discharge or timeout clears it, so reads
                // happen only while a batch is in the mixer.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        if (SystemClass.RealTimeValue.processNotify.isSectionProcesRun)
                        {
                            mixerReadValue.Dispose();
                            mixerReadValue.GetMoreDeviceValue();
                        }
                        // The sleep runs whether or not a read happened, so a flag change takes
                        // effect within one interval.
                        Thread.Sleep(SystemClass.SystemSetting.DataCollectionIntervalTime * 1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        private void mixerReadValue_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {
                // RunWorkerAsync returns at once, and the work keeps running after this using
                // block ends; the worker is disposed again when it completes.
                using (BackgroundWorker b = new BackgroundWorker())
                {
                    b.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        // The work runs on a pool thread, and mixerParameters is read at that
                        // moment, not when the values arrived.
                        arrLog = new ArrayList();
                        arrLog.Add("密炼机");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DATACOLLECTION);

                        List<DataCollectionModel> listData = new List<DataCollectionModel>();
                        if (moreDeviceValue != null)
                        {
                            foreach (MoreDeviceValue model in moreDeviceValue)
                            {
                                // One row per device: AttributeID takes the title, AttributeName
                                // the IO address, and AttributeValue the parts of model.Value
                                // joined with no separator.
                                listData.Add(new DataCollectionModel()
                                {
                                    WorkOrderNo = mixerParameters.WorkOrderNo,
                                    Batch = mixerParameters.Batch,
                                    LineID = SystemClass.SystemSetting.MachineID,
                                    MachineType = 1, //机台类型 1 密炼 2 混炼 3 压片
                                    AttributeID = model.Title,
                                    AttributeName = model.IO_Address,
                                    AttributeValue = string.Join("", model.Value)
                                });
                            }
                        }
                        //数据采集存盘 
                        DataCollectionComplete(listData);
                        // DataCollectionComplete has already queued its own worker, so this sleep
                        // only holds this worker for one collection interval.
                        Thread.Sleep(SystemClass.SystemSetting.DataCollectionIntervalTime * 1000);
                    };
                    b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                    {
                        b.Dispose();
                    };
                    b.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Starts each mixing timer only when it is not already running, so a new mixing batch that
        /// arrives inside an open window does not extend that window. Called at the end of
        /// ProcessMixingChange.
        /// </summary>
        private void mixingResetRun()
        {
            try
            {
                if (!mixingTimer.Enabled)
                {
                    mixingTimer.Close();
                    mixingTimer.Stop();
                    mixingTimer.Start();
                }
                if (!mixingSliceTimer.Enabled)
                {
                    mixingSliceTimer.Close();
                    mixingSliceTimer.Stop();
                    mixingSliceTimer.Start();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Closes the mixing read window. The mixing polling loop stops reading on its next pass.
        /// </summary>
        private void mixingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                SystemClass.RealTimeValue.processNotify.isSectionMixingProcesRun = false;
                mixingTimer.Close();
                mixingTimer.Stop();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// The flag is cleared before the handover, so a later ProcessMixingChange sees the slice
        /// as finished and does not send the same batch to cooling a second time.
        /// </summary>
        private void mixingSliceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                SystemClass.RealTimeValue.processNotify.isSectionMixingSliceProcesRun = false;
                ProcessCoolingChange(mixingParameters.WorkOrderNo, mixingParameters.Batch);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// 读取混炼机采集间隔
        /// </summary>
        public void mixingReadValueRun()
        {
            try
            {
                // Same loop shape as the mixer poller, gated by isSectionMixingProcesRun.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        if (SystemClass.RealTimeValue.processNotify.isSectionMixingProcesRun)
                        {
                            mixingReadValue.Dispose();
                            mixingReadValue.GetMoreDeviceValue();
                        }
                        Thread.Sleep(SystemClass.SystemSetting.DataCollectionIntervalTime * 1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Same conversion as the mixer callback, but rows carry MachineType 2 and
        /// mixingParameters. Errors inside the worker are logged there, not by the outer catch.
        /// </summary>
        private void mixingReadValue_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {
                using (BackgroundWorker b = new BackgroundWorker())
                {
                    b.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        try
                        {
                            List<DataCollectionModel> listData = new List<DataCollectionModel>();
                            if (moreDeviceValue != null)
                            {
                                foreach (MoreDeviceValue model in moreDeviceValue)
                                {
                                    listData.Add(new DataCollectionModel()
                                    {
                                        WorkOrderNo = mixingParameters.WorkOrderNo,
                                        Batch = mixingParameters.Batch,
                                        LineID = SystemClass.SystemSetting.MachineID,
                                        MachineType = 2, //机台类型 1 密炼 2 混炼 3 压片
                                        AttributeID = model.Title,
                                        AttributeName = model.IO_Address,
                                        AttributeValue = string.Join("", model.Value)
                                    });
                                }
                            }
                            //数据采集存盘 
                            DataCollectionComplete(listData);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
                        }
                    };
                    b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                    {
                        b.Dispose();
                    };
                    b.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Closes the cooling read window. This handler has no try/catch, unlike the other timer
        /// handlers.
        /// </summary>
        private void coolongTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SystemClass.RealTimeValue.processNotify.isSectionCoolingProcesRun = false;
            coolongTimer.Close();
            coolongTimer.Stop();
        }

        /// <summary>
        /// 读取冷片机采集间隔
        /// </summary>
        public void coldReadValueRun(ProcessNotify process, bool Restart)
        {
            try
            {
                // Same loop shape as the other pollers, gated by isSectionCoolingProcesRun.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        if (SystemClass.RealTimeValue.processNotify.isSectionCoolingProcesRun)
                        {
                            coldReadValue.Dispose();
                            coldReadValue.GetMoreDeviceValue();
                        }
                        Thread.Sleep(SystemClass.SystemSetting.DataCollectionIntervalTime * 1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Rows carry MachineType 3 and coolingParameters, read when the worker runs.
        /// </summary>
        private void coldReadValue_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {
                using (BackgroundWorker b = new BackgroundWorker())
                {
                    b.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("冷片机");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DATACOLLECTION);
                        List<DataCollectionModel> listData = new List<DataCollectionModel>();
                        if (moreDeviceValue != null)
                        {
                            foreach (MoreDeviceValue model in moreDeviceValue)
                            {
                                listData.Add(new DataCollectionModel()
                                {
                                    WorkOrderNo = coolingParameters.WorkOrderNo,
                                    Batch = coolingParameters.Batch,
                                    LineID = SystemClass.SystemSetting.MachineID,
                                    MachineType = 3, //机台类型 1 密炼 2 混炼 3 压片
                                    AttributeID = model.Title,
                                    AttributeName = model.IO_Address,
                                    AttributeValue = string.Join("", model.Value)
                                });
                            }
                        }
                        //数据采集存盘 
                        DataCollectionComplete(listData);
                    };
                    b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                    {
                        b.Dispose();
                    };
                    b.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Requests tDevice.Length points starting at tDevice.IO_Address with COMMAND_46. The reply
        /// arrives in fpRubberTemperature_ReadSeriesDataComplete.
        /// </summary>
        private void GetRubberTemperature()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("开始获取卸料温度");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DATABUSINESS, "Mixer");
                ((FatekProtocolYH)fpRubberTemperature).ReadSeriesData(deviceService.IP, deviceService.Port, deviceService.StationNo, CommandCode.COMMAND_46, tDevice.IO_Address, tDevice.Length);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// The reply maps addresses to raw values. Only a non-empty reply starts the save worker.
        /// </summary>
        private void fpRubberTemperature_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("卸料温度返回");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DATABUSINESS, "Mixer");
                if (pointValue.Count > 0)
                {
                    using (BackgroundWorker b = new BackgroundWorker())
                    {
                        b.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                List<DataCollectionModel> listData = new List<DataCollectionModel>();

                                // Stays 0 when no key matches tDevice.IO_Address, and a row is
                                // still saved with 0.
                                decimal temperatureValue = 0;
                                if (pointValue != null)
                                {
                                    foreach (var key in pointValue.Keys)
                                    {
                                        if (key == tDevice.IO_Address)
                                        {
                                            // The divisor is 1 followed by DecimalDigit zeros:
                                            // with DecimalDigit 2, "1".PadRight(3, '0') is "100",
                                            // so a converted reading of 1234 becomes 12.34. With
                                            // DecimalDigit 0, the divisor is 1.
                                            temperatureValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / decimal.Parse("1".PadRight(tDevice.DecimalDigit + 1, '0'));
                                        }
                                    }
                                }

                                // Only the work order, batch and discharge temperature are set on
                                // this row.
                                listData.Add(new DataCollectionModel()
                                {
                                    WorkOrderNo = mixerParameters.WorkOrderNo,
                                    DischargeTemp = temperatureValue,
                                    Batch = mixerParameters.Batch
                                });

                                b_WeighingRecord.AddRubberTemperature(listData);
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.SUCCESS);
                            }
                        };
                        b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            b.Dispose();
                        };
                        b.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// A new batch enters the mixer. If the previous batch was never handed on by discharge or
        /// timeout, it is pushed to mixing here. This must happen before mixerParameters is
        /// overwritten below.
        /// </summary>
        protected override void ProcessMixerChange(string WorkOrderNo, int Batch)
        {
            try
            {
                base.ProcessMixerChange(WorkOrderNo, Batch);
                if (SystemClass.RealTimeValue.processNotify.isSectionProcesRun)
                {
                    ProcessMixingChange(mixerParameters.WorkOrderNo, mixerParameters.Batch);
                }
                // Ends any discharge watch left over from the previous batch.
                MDDischargeDevice.Dispose();
                // Re-enables mixer polling for the new batch and stops the previous timeout.
                SystemClass.RealTimeValue.processNotify.isSectionProcesRun = true;
                timersTimer.Close();
                timersTimer.Stop();

                mixerParameters.WorkOrderNo = WorkOrderNo;
                mixerParameters.Batch = Batch;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// A batch enters mixing. If the previous mixing batch is still inside its slice window, it
        /// is sent to cooling first, using the old mixingParameters.
        /// </summary>
        protected override void ProcessMixingChange(string WorkOrderNo, int Batch)
        {
            try
            {
                base.ProcessMixingChange(WorkOrderNo, Batch);
                SystemClass.RealTimeValue.processNotify.isSectionMixingProcesRun = true;
                if (SystemClass.RealTimeValue.processNotify.isSectionMixingSliceProcesRun)
                {
                    ProcessCoolingChange(mixingParameters.WorkOrderNo, mixingParameters.Batch);
                }
                // Marks the new batch as in its slice window, which mixingSliceTimer_Elapsed ends.
                SystemClass.RealTimeValue.processNotify.isSectionMixingSliceProcesRun = true;
                mixingParameters.WorkOrderNo = WorkOrderNo;
                mixingParameters.Batch = Batch;
                // The window timers start only if idle, so an already-running window is not
                // restarted.
                mixingResetRun();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Unlike mixing, the cooling window restarts on every call: the timer is stopped and
        /// started unconditionally, so the latest batch gets a full ColdCollectionTime.
        /// </summary>
        protected override void ProcessCoolingChange(string WorkOrderNo, int Batch)
        {
            try
            {
                base.ProcessCoolingChange(WorkOrderNo, Batch);
                SystemClass.RealTimeValue.processNotify.isSectionCoolingProcesRun = true;
                coolingParameters.WorkOrderNo = WorkOrderNo;
                coolingParameters.Batch = Batch;
                coolongTimer.Close();
                coolongTimer.Stop();
                coolongTimer.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }
        /// <summary>
        /// 投料倒计时结束定时器方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timersTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Timeout path. It does the same handover as the discharge signal but reads no
            // discharge temperature.
            try
            {
                MDDischargeDevice.Dispose();
                SystemClass.RealTimeValue.processNotify.isSectionProcesRun = false;
                ProcessMixingChange(mixerParameters.WorkOrderNo, mixerParameters.Batch);
                timersTimer.Close();
                timersTimer.Stop();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Runs when the feeding countdown ends. It starts the discharge watch and, if not already
        /// running, the four-minute timeout.
        /// </summary>
        protected override void ProcessCountdown(string WorkOrderNo, int Batch)
        {
            base.ProcessCountdown(WorkOrderNo, Batch);
            try
            {
                //投料倒计时结束，开始启动获取排料到位信号，如果获取到排料到位信号，本次排料非超时排料
                DischargeOkRun();
                //使用计时器，超时后处理
                if (!timersTimer.Enabled)
                {
                    timersTimer.Close();
                    timersTimer.Stop();
                    timersTimer.Start();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }
        
        /// <summary>
        /// Empty lists are skipped. Otherwise the rows go to both the real-time update and the
        /// stored collection; the two writes run on separate workers with no fixed order between
        /// them.
        /// </summary>
        private void DataCollectionComplete(List<DataCollectionModel> listDataCollectionModels)
        {
            try
            {
                if (listDataCollectionModels.Count > 0)
                {
                    using (BackgroundWorker b = new BackgroundWorker())
                    {
                        b.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                RealTimeDataCollection(listDataCollectionModels);
                                b_WeighingRecord.AddDataCollection(listDataCollectionModels);
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.SUCCESS);
                            }
                        };
                        b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            b.Dispose();
                        };
                        b.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Passes the rows to UpdateDataCollection on a background worker; an empty list writes
        /// nothing.
        /// </summary>
        private void RealTimeDataCollection(List<DataCollectionModel> listDataCollectionModels)
        {
            try
            {
                if (listDataCollectionModels.Count > 0)
                {
                    using (BackgroundWorker b = new BackgroundWorker())
                    {
                        b.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                b_WeighingRecord.UpdateDataCollection(listDataCollectionModels);
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.SUCCESS);
                            }
                        };
                        b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            b.Dispose();
                        };
                        b.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }

        /// <summary>
        /// Writes only when SystemSetting.DataCollection is on. The same model is written twice:
        /// first with the caller's MachineType, then changed to 3, so callers that pass 1 update
        /// machine types 1 and 3.
        /// </summary>
        private void RealTimeDataCollection(DataCollectionModel dataCollectionModel)
        {
            try
            {
                using (BackgroundWorker b = new BackgroundWorker())
                {
                    b.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        try
                        {
                            if (SystemClass.SystemSetting.DataCollection)
                            {
                                b_WeighingRecord.UpdateMachineState(dataCollectionModel);
                                dataCollectionModel.MachineType = 3;
                                b_WeighingRecord.UpdateMachineState(dataCollectionModel);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.SUCCESS);
                        }
                    };

                    b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                    {
                        b.Dispose();
                    };
                    b.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WRONG);
            }
        }
    }
}
