/*
 * Reads live values from a mixing line's PLC and follows each batch from the internal mixer to the
 * open mill, its sheet output and the cooler. OnChildConstructors finds the data-collection device
 * service, builds four timers and a discharge monitor, and starts a loop that reads the RealTime
 * group about once a second into dataCollectionModel. A batch enters when a step with ConfigCode
 * IN0 or IN1 is reached while isProcessRun is set. It then moves through ProcessMixerChange,
 * ProcessMixingChange and ProcessCoolingChange, each storing work order and batch and setting a
 * flag in processNotify. Timer callbacks and the discharge handler, on other threads, clear those
 * flags and pass the batch on.
 */
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.Common.GroupDevice;
using AutoWeighingSystem.Business.CustomData;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Model.Parameter;
using Common;
using DeviceService.Device;
using LEDDeviceService.SerialPortPTL;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Business.CustomData.Cool;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// Adds PLC data polling and three-stage batch timing to MSRMachine. Stage state lives in the
    /// fields below and in the static SystemClass.RealTimeValue.processNotify, so it is shared with
    /// any code that reads that member.
    /// </summary>
    public  class MSRCMachine:MSRMachine
    {
        /// <summary>
        /// 部站名
        /// </summary>
        private string StationName = "";
        /// <summary>
        /// 保存进料口PLC数据采集的数据对象
        /// </summary>
        private DataCollectionModel dataCollectionModel = new DataCollectionModel();

        private B_WeighingRecord b_WeighingRecord = new B_WeighingRecord();

        #region 密炼机双接触和计时功能
        /// <summary>
        /// 密炼机参数   用于计时打印
        /// </summary>
        private ProcessParameters mixerParameters = new ProcessParameters();
        /// <summary>
        /// 开炼机参数   用于计时打印
        /// </summary>
        private ProcessParameters mixingParameters = new ProcessParameters();
        /// <summary>
        /// 冷却机参数   用于计时打印
        /// </summary>
        private ProcessParameters coolingParameters = new ProcessParameters();

        /// <summary>
        /// Device service whose Name is MixerRubberDataCollection. It is null when none is
        /// configured, and then OnChildConstructors stops before building the timers, the monitor
        /// or the reader.
        /// </summary>
        private DeviceService.Device.DeviceService DataCollectiondeviceService;

        /// <summary>
        /// Receives the PLC's MixerDischargeOk bit through DeviceValue. Its DeviceActionComplete
        /// event is handled by DischargeDevice_DeviceActionComplete, which moves the mixer batch on
        /// to the open mill.
        /// </summary>
        private DeviceService.Handshake.MonitorDevice DischargeDevice;

        /// <summary>
        /// byte 数据组
        /// </summary>
        private Group gByteCollection;


        /// <summary>
        /// 数据点 数据组
        /// </summary>
        private Group gDataCollection;

        /// <summary>
        /// Reader built from every device of the RealTime group and polled by the loop in
        /// GetRealTimeReadValue.
        /// </summary>
        private MoreDeviceRead RealTimeReadValue;

        /// <summary>
        /// Set by OnMixerProcessRun. Cleared by OnMixerProcessEnd or when a batch is started, so
        /// one process run starts at most one ProcessMixerChange.
        /// </summary>
        bool isProcessRun = false;

        /// <summary>
        /// Batch number passed to ProcessMixerChange. It is incremented before each use, so the
        /// first batch is 1, and nothing in this class resets it.
        /// </summary>
        int kkkk = 0;

        /// <summary>
        /// 排料延时时间
        /// </summary>
        private System.Timers.Timer timersTimer;

        /// <summary>
        /// Ends the open-mill stage MixingCollectionTime seconds after a batch arrives there.
        /// </summary>
        private System.Timers.Timer mixingTimer;

        /// <summary>
        /// Marks the end of sheet output for the batch on the open mill and hands that batch to the
        /// cooler.
        /// </summary>
        private System.Timers.Timer mixingSliceTimer;

        /// <summary>
        /// Ends the cooling stage ColdCollectionTime seconds after a batch enters the cooler.
        /// </summary>
        private System.Timers.Timer coolongTimer;

        #endregion



        /// <summary>
        /// WPF static constructor. It makes every instance of this control use the default style
        /// keyed by typeof(CustomTemplate) instead of one keyed by its own type.
        /// </summary>
        static MSRCMachine()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSRCMachine), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        /// <summary>
        /// Runs the base setup, then wires the data-collection side: service lookup, the four stage
        /// timers, the discharge monitor and the polling reader. It ends by starting the polling
        /// loop. The order matters because GetRealTimeReadValue uses DataCollectiondeviceService
        /// and RealTimeReadValue, both assigned above that call.
        /// </summary>
        protected override void OnChildConstructors(DeviceService.Device.DeviceService deviceService)
        {
            base.OnChildConstructors(deviceService);

            // The station is found by this fixed name among listDeviceServices_1. If several
            // services share the name, FirstOrDefault takes the first.
            this.StationName = @"MixerRubberDataCollection";
            this.DataCollectiondeviceService = SystemClass.LoadDeviceXml.listDeviceServices_1.Where(N => N.Name == this.StationName).FirstOrDefault();
            // When the service is missing, nothing below runs, so the timers, DischargeDevice and
            // RealTimeReadValue stay null.
            if (this.DataCollectiondeviceService == null) return;

            //密炼机排料时间计算
            timersTimer = new System.Timers.Timer();
            // Mixer stage timer. OnMixerProcessEnd starts it, and it ends the mixer stage one
            // minute (60000 ms) later unless the discharge signal arrives first.
            timersTimer.Enabled = false;
            timersTimer.Interval = 60000;
            timersTimer.Elapsed += new System.Timers.ElapsedEventHandler(timersTimer_Elapsed);


            //开炼机排片时间计算
            mixingTimer = new System.Timers.Timer();
            mixingTimer.Enabled = false;
            // Settings are in seconds, so a MixingCollectionTime of 45 gives 45000 ms.
            // System.Timers.Timer rejects an interval of zero or less with ArgumentException.
            mixingTimer.Interval = SystemClass.SystemSetting.MixingCollectionTime*1000;//混炼时间
            mixingTimer.Elapsed += new System.Timers.ElapsedEventHandler(mixingTimer_Elapsed);

            //混炼机出片时间计算
            mixingSliceTimer = new System.Timers.Timer();
            mixingSliceTimer.Enabled = false;
            // When MixingSliceTime is below MixingCollectionTime, it is used as it is. Otherwise
            // DataCollectionIntervalTime is subtracted first. Example: slice 30 and collection 60
            // give 30000 ms, while slice 90, collection 60 and interval 10 give 80000 ms.
            mixingSliceTimer.Interval = (SystemClass.SystemSetting.MixingSliceTime<SystemClass.SystemSetting.MixingCollectionTime) ? (SystemClass.SystemSetting.MixingSliceTime * 1000) : ((SystemClass.SystemSetting.MixingSliceTime - SystemClass.SystemSetting.DataCollectionIntervalTime) * 1000);//出片时间
            mixingSliceTimer.Elapsed += new System.Timers.ElapsedEventHandler(mixingSliceTimer_Elapsed);


            coolongTimer = new System.Timers.Timer();
            coolongTimer.Enabled = false;
            // Cooling stage length, also converted from seconds to milliseconds.
            coolongTimer.Interval = SystemClass.SystemSetting.ColdCollectionTime * 1000;//冷却时间
            coolongTimer.Elapsed += new System.Timers.ElapsedEventHandler(coolongTimer_Elapsed);


            // Discharge monitor named DischargeSign. Its value is set from the MixerDischargeOk
            // bit in the read handler, and by hand through test1 and test2.
            DischargeDevice = new DeviceService.Handshake.MonitorDevice("123");
            DischargeDevice.DeviceActionComplete +=new DeviceService.Handshake.MonitorDevice.DeviceActionEventArgs(DischargeDevice_DeviceActionComplete);
            DischargeDevice.MonitorName = "DischargeSign";



           
            // The RealTime group decides which addresses the reader fetches; each of its devices
            // becomes one MoreDeviceValue.
            Group gRealTime = this.DataCollectiondeviceService.listGroups.Where(g => g.Name == "RealTime").ToList().FirstOrDefault();


            List<MoreDeviceValue> moreDeviceValue = new List<MoreDeviceValue>();
            MoreDeviceValue moreDeviceValueTemp;
            //遍历实时数据组组中的数据
            foreach (var device in gRealTime.listDevices)
            {  
                //分别配置需要多个数据操作的对象
                moreDeviceValueTemp = new MoreDeviceValue();
                // Copies the device's address, type, size, scaling and title. Title is what the
                // read handler later uses to choose how the returned values are decoded, and
                // IsComplete starts false for every entry.
                moreDeviceValueTemp.IO_Address = device.IO_Address;
                moreDeviceValueTemp.DataType = device.DataType;
                moreDeviceValueTemp.Byte = device.Byte;
                moreDeviceValueTemp.DecimalDigit = device.DecimalDigit;
                moreDeviceValueTemp.IsComplete = false;
                moreDeviceValueTemp.Length = device.Length;
                moreDeviceValueTemp.Step = device.Step;
                moreDeviceValueTemp.Title = device.Title;

                moreDeviceValue.Add(moreDeviceValueTemp);
            }

            // A single reader serves all entries and connects with the service's IP, port and
            // station number.
            RealTimeReadValue = new MoreDeviceRead(moreDeviceValue, this.DataCollectiondeviceService.IP, this.DataCollectiondeviceService.Port, this.DataCollectiondeviceService.StationNo);
            RealTimeReadValue.DeviceActionComplete += RealTimeReadValue_DeviceActionComplete;

            // Started last, after the completion handler is attached, so no read result arrives
            // before a handler is in place.
            GetRealTimeReadValue();

        }

        /// <summary>
        /// Handles the discharge monitor. It acts only when the mixer section is flagged running
        /// and the reported value's text is 1. It then closes that section, passes the current
        /// mixer batch to the open mill, stops the one-minute timer and logs. Any other value, or a
        /// repeated signal after the flag is cleared, does nothing, so one batch is moved on once
        /// until ProcessMixerChange sets the flag again.
        /// </summary>
        private void DischargeDevice_DeviceActionComplete(object ActionEventArgs)
        {
            if (SystemClass.RealTimeValue.processNotify.isSectionProcesRun)
            {
                if (ActionEventArgs.ToString() == "1")
                {
                    SystemClass.RealTimeValue.processNotify.isSectionProcesRun = false;
                    ProcessMixingChange(this.mixerParameters.WorkOrderNo, this.mixerParameters.Batch);
                    // Stopping the timer keeps timersTimer_Elapsed, the other way out of the mixer
                    // stage, from firing for this batch as well.
                    this.timersTimer.Close();
                    this.timersTimer.Stop();
                   
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("密炼机结束 排料到位{0}", this.mixerParameters.Batch));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.UserControl);
                    // Dispose runs only after WorkOrderNo and Batch have been passed as arguments
                    // to ProcessMixingChange, stored in mixingParameters and written to the log.
                    this.mixerParameters.Dispose();

                }
            }
        }

        /// <summary>
        /// test1 and test2 drive the discharge monitor by hand with the same values the
        /// MixerDischargeOk bit would set: false here, true in test2.
        /// </summary>
        public override void test1()
        {
            DischargeDevice.DeviceValue = false;
        }

        public override void test2()
        {
            DischargeDevice.DeviceValue = true;
        }

        protected override void OnPLCRunning()
        {
            base.OnPLCRunning();
            try
            {
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }
        }

        /// <summary>
        /// 获取实时数据的方法
        /// </summary>
        private void GetRealTimeReadValue()
        {
            // Finds the ByteCollection and DataCollection groups, which the read handler uses to
            // map addresses to titles, then starts the polling task. The catch covers only these
            // lookups and the task start; the loop body runs later on a thread-pool thread,
            // outside it.
            try
            {
                //byte
                gByteCollection = this.DataCollectiondeviceService.listGroups.Where(g => g.Name == "ByteCollection").ToList().FirstOrDefault();

                //开关量
                this.gDataCollection = this.DataCollectiondeviceService.listGroups.Where(g => g.Name == "DataCollection").ToList().FirstOrDefault();

                // The loop has no exit condition, so it keeps reading for the life of the process.
                // Each pass calls Dispose and then GetMoreDeviceValue on the same reader and
                // sleeps 1000 ms, so a cycle takes one second plus the read time.
                Task task = new Task(
                        () =>
                        {
                            while (true)
                            {

                                this.RealTimeReadValue.Dispose();
                                this.RealTimeReadValue.GetMoreDeviceValue();

                                System.Threading.Thread.Sleep(1000);
                            }
                        });
                task.Start();

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }


        }

        /// <summary>
        /// Decodes the reader's results into dataCollectionModel. Each entry's Title picks the
        /// decoding: DataCollection entries are read as switches, ByteCollection entries as decimal
        /// measurements. Entries with a null AddressValue or any other title are skipped. Each
        /// returned address is matched against the IO_Address of a device in a group, and that
        /// device's Title names the model property to set.
        /// </summary>
        private void RealTimeReadValue_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {
                string address;
                //数据组相应操作
                foreach (var item in moreDeviceValue)
                {
                    if (item.AddressValue != null)
                    {
                        switch (item.Title)
                        {
                            // Switch values: addresses are looked up among gByteCollection's
                            // devices. The text 1 means true, and any other text, including 0 or
                            // empty, means false.
                            case "DataCollection":
                                try
                                {
                                    foreach (string addr in item.AddressValue.Keys)
                                    {
                                        address = addr;
                                        foreach (var device in gByteCollection.listDevices)
                                        {
                                            if (device.IO_Address == address)
                                            {
                                                switch (device.Title)
                                                {
                                                    case "MixerFeedingOpening":
                                                        dataCollectionModel.MixerFeedingOpening = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "MixerFallDown":
                                                        dataCollectionModel.MixerFallDown = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "MixerRunStop":
                                                        dataCollectionModel.MixerRunStop = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "MixerDischargeOk":
                                                        dataCollectionModel.MixerDischargeOk = item.AddressValue[address] == "1" ? true : false;
                                                        // 排料到位讯号交给排料监视（密炼机批次移往开炼机）
                                                        DischargeDevice.DeviceValue = dataCollectionModel.MixerDischargeOk;
                                                        break;
                                                    case "MixerError":
                                                        dataCollectionModel.MixerError = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "MixingRunStop":
                                                        dataCollectionModel.MixingRunStop = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "MixingError":
                                                        dataCollectionModel.MixingError = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "MixingZeroThickness":
                                                        dataCollectionModel.MixingZeroThickness = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "MixingSpare1":
                                                        dataCollectionModel.MixingSpare1 = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "MixingPromoteOk":
                                                        dataCollectionModel.MixingPromoteOk = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "CoolingRunStop":
                                                        dataCollectionModel.CoolingRunStop = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "CoolingError":
                                                        dataCollectionModel.CoolingError = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "CoolingTemperatureTooHigh":
                                                        dataCollectionModel.CoolingTemperatureTooHigh = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    case "CoolingMaterialReceivingTemperatureTooHigh":
                                                        dataCollectionModel.CoolingMaterialReceivingTemperatureTooHigh = item.AddressValue[address] == "1" ? true : false;
                                                        break;
                                                    default:
                                                        break;
                                                }
                                                // Stops at the first device whose address matches,
                                                // so if two devices share an address only the first
                                                // in the list is applied.
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception here abandons the rest of this entry's
                                    // addresses, but later entries in the list are still
                                    // processed.
                                    global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);

                                }
                                break;
                            // Measurement values: addresses are looked up among gDataCollection's
                            // devices and parsed with decimal.Parse, which follows the current
                            // culture's decimal separator.
                            case "ByteCollection":
                                try
                                {
                                    foreach (string addr in item.AddressValue.Keys)
                                    {
                                        address = addr;
                                        foreach (var device in gDataCollection.listDevices)
                                        {
                                            if (device.IO_Address == address)
                                            {
                                                switch (device.Title)
                                                {
                                                    case "MixerHostCurrent":
                                                        // A null or non-numeric value makes decimal.Parse
                                                        // throw, which ends this entry in the catch below.
                                                        // Properties already set from the same entry keep
                                                        // their new values.
                                                        dataCollectionModel.MixerHostCurrent = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixerSpeed":
                                                        dataCollectionModel.MixerSpeed = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixerTemperature":
                                                        dataCollectionModel.MixerTemperature = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixerWaterTemperature":
                                                        dataCollectionModel.MixerWaterTemperature = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixerOutletTemperature":
                                                        dataCollectionModel.MixerOutletTemperature = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixerInputState":
                                                        dataCollectionModel.MixerInputState = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "Spare01":
                                                        dataCollectionModel.Spare01 = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "Spare02":
                                                        dataCollectionModel.Spare02 = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "Spare03":
                                                        dataCollectionModel.Spare03 = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixingHostCurrent":
                                                        dataCollectionModel.MixingHostCurrent = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixingSpeed":
                                                        dataCollectionModel.MixingSpeed = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixingTemperature":
                                                        dataCollectionModel.MixingTemperature = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixingFilmThicknessR":
                                                        dataCollectionModel.MixingFilmThicknessR = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixingFilmThicknessL":
                                                        dataCollectionModel.MixingFilmThicknessL = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixingWaterTemperature":
                                                        dataCollectionModel.MixingWaterTemperature = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixingOutletTemperature":
                                                        dataCollectionModel.MixingOutletTemperature = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "MixingInputState":
                                                        dataCollectionModel.MixingInputState = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "Spare04":
                                                        dataCollectionModel.Spare04 = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "CoolingWaterTemperature":
                                                        dataCollectionModel.CoolingWaterTemperature = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "CoolingOutletTemperature":
                                                        dataCollectionModel.CoolingOutletTemperature = decimal.Parse(item.AddressValue[address]);
                                                        break;
                                                    case "CoolingInputState":
                                                        dataCollectionModel.CoolingInputState = decimal.Parse(item.AddressValue[address]);
                                                        break;

                                                    default:
                                                        break;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);

                                }
                                break;

                            default:
                                break;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }


        }
       
        protected override void OnSystemReadyOFF()
        {
            base.OnSystemReadyOFF();
            try
            {
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }
        }

        /// <summary>
        /// Test entry point. Testload fills processNotify with a sample work order, and then a
        /// mixer process is marked as running.
        /// </summary>
        public override void OnMixerReset()
        {
            Testload();  
            
            OnMixerProcessRun();
        }
        /// <summary>
        /// The arguments, including isComplete, are not used. The call only advances the process
        /// state through OnUpdateProcessStateAndNextProcess and always reports true.
        /// </summary>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {

            OnUpdateProcessStateAndNextProcess();
            return true;  
        }
        /// <summary>
        /// Replaces processNotify's work order with fixed sample data: order Test111, batch 1, and
        /// two detail entries. The first entry has ConfigCode IN0, one of the two codes
        /// OnUpdateProcessStateAndNextProcess treats as starting a mixer batch.
        /// </summary>
        public void Testload()
        {
            SystemClass.RealTimeValue.processNotify.WorkOrderNo = "Test111";
            SystemClass.RealTimeValue.processNotify.CurrentBatch = 1;

            // A new list discards any earlier details instead of adding to them.
            SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails = new List<WorkOrderProcessNotify>();
            WorkOrderProcessNotify a = new WorkOrderProcessNotify();

            a.Type = 1;
            a.ConfigCode = "IN0";
            SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Add(a);

            a = new WorkOrderProcessNotify();
            a.Type = 8;
            SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Add(a);
            a.ConfigCode = "0";
        }


        /// <summary>
        /// 密炼机工艺开始
        /// </summary>
        protected override void OnMixerProcessRun()
        {
            // isProcessRun is set after the base call, which arms
            // OnUpdateProcessStateAndNextProcess to start one mixer batch.
            base.OnMixerProcessRun();
            //需要进行的具体操作都写在子类中
            isProcessRun = true;
        }
        /// <summary>
        /// 密炼机工艺结束
        /// </summary>
        protected override void OnMixerProcessEnd()
        {
            // Clearing isProcessRun first means a step update that arrives after the process ends
            // cannot start another batch.
            isProcessRun = false;
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机工艺结束开始计时");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.UserControl);

                // Restarts the one-minute mixer timer. If no discharge signal comes first,
                // timersTimer_Elapsed moves the batch to the open mill when it fires.
                this.timersTimer.Close();
                this.timersTimer.Stop();
                this.timersTimer.Start();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);

            }
            // The base end handling runs only after the timer has been started.
            base.OnMixerProcessEnd();
        }

        /// <summary>
        /// 密炼机更新工艺状态与下一条工艺
        /// </summary>
        protected override void OnUpdateProcessStateAndNextProcess()
        {

            // The step's code goes to the log, so the batch check and the base call below run at once.
            Log.GetIns().WriteReadmeLog(SystemClass.RealTimeValue.processNotify.CurrentProcess.ConfigCode, Log.LogType.UserControl);
            // Only the first IN0 or IN1 step after OnMixerProcessRun starts a batch. isProcessRun
            // is cleared inside, so later steps in the same run fall through.
            if (isProcessRun)
            {
                if (SystemClass.RealTimeValue.processNotify.CurrentProcess.ConfigCode == "IN1" || SystemClass.RealTimeValue.processNotify.CurrentProcess.ConfigCode == "IN0" ) //添加胶料材料
                {
                    isProcessRun = false;
                    // Example: the first batch started since construction gets kkkk 1 and the next
                    // gets 2, regardless of processNotify.CurrentBatch.
                    kkkk++;
                    ProcessMixerChange(SystemClass.RealTimeValue.processNotify.WorkOrderNo, kkkk);
                }
                else  //其他为物料时候 材料时候
                {

                }
            }

            // The base call runs on every path, whether or not a batch was started.
            base.OnUpdateProcessStateAndNextProcess();
        }

        /// <summary>
        /// Puts a new batch into the mixer stage. If the mixer section is still flagged running,
        /// the batch already there is first pushed to the open mill so it is not overwritten. Then
        /// the section is flagged running, the mixer timer is stopped and the new work order and
        /// batch are stored. The timer is not restarted here; OnMixerProcessEnd starts it.
        /// </summary>
        private void ProcessMixerChange(string WorkOrderNo, int Batch)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("密炼机批次改变{0}", Batch));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.UserControl);
                //改变批次必定会使用开炼机
                if (SystemClass.RealTimeValue.processNotify.isSectionProcesRun)
                {
                    // Uses the fields that still hold the previous batch, because they are
                    // overwritten only after this call.
                    ProcessMixingChange(mixerParameters.WorkOrderNo, mixerParameters.Batch);
                }
                SystemClass.RealTimeValue.processNotify.isSectionProcesRun = true;


                //密炼机参数更新时，应该停止计时
                this.timersTimer.Close();
                this.timersTimer.Stop();


                //更新密炼机的 参数信息
                this.mixerParameters.WorkOrderNo = WorkOrderNo;
                this.mixerParameters.Batch = Batch;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }
        }

        /// <summary>
        /// Moves a batch onto the open mill. It flags the mixing and slice sections running, after
        /// first pushing any batch still in slice output to the cooler. It then stores the batch
        /// and restarts both the mixing and slice timers. Example: if batch 3 arrives while batch 2
        /// is in slice output, batch 2 goes to the cooler, mixingParameters then holds batch 3, and
        /// both timers count again from now.
        /// </summary>
        private void ProcessMixingChange(string WorkOrderNo, int Batch)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("开炼机批次改变{0}", Batch));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.UserControl);

                SystemClass.RealTimeValue.processNotify.isSectionMixingProcesRun = true;


                if (SystemClass.RealTimeValue.processNotify.isSectionMixingSliceProcesRun)
                {
                    //上一个批次出片还没结束，开始下一次批次作业，就完结上一次
                    ProcessCoolingChange(mixingParameters.WorkOrderNo, mixingParameters.Batch);
                }
                SystemClass.RealTimeValue.processNotify.isSectionMixingSliceProcesRun = true;

                //更新开炼机的参数信息
                this.mixingParameters.WorkOrderNo = WorkOrderNo;
                // These values are read later by mixingSliceTimer_Elapsed, to hand the batch to
                // the cooler, and by mixingTimer_Elapsed for its log line before it disposes
                // mixingParameters.
                this.mixingParameters.Batch = Batch;

                //开始计时
                this.mixingTimer.Close();
                // Restarting means both timers measure from this batch's arrival, so a new batch
                // cuts the previous batch's timing short. That is why the previous batch was
                // handed to the cooler above.
                this.mixingTimer.Stop();
                this.mixingTimer.Start();


                //开始计时
                this.mixingSliceTimer.Close();
                this.mixingSliceTimer.Stop();
                this.mixingSliceTimer.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }
        }

        /// <summary>
        /// Moves a batch into the cooler: flags the cooling section running, stores the batch and
        /// restarts the cooling timer. A batch that is already cooling is not passed anywhere; its
        /// values in coolingParameters are replaced and the timer starts again.
        /// </summary>
        private void ProcessCoolingChange(string WorkOrderNo, int Batch)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("冷却机批次改变{0}", Batch));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.UserControl);

                SystemClass.RealTimeValue.processNotify.isSectionCoolingProcesRun = true;//更新为冷却机状态true

                //更新冷却机的参数信息
                this.coolingParameters.WorkOrderNo = WorkOrderNo;
                this.coolingParameters.Batch = Batch;

                //开始计时
                this.coolongTimer.Close();
                this.coolongTimer.Stop();
                this.coolongTimer.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }
        }
        #region 密炼机开炼机冷却机的计时处理
        /// <summary>
        /// 密炼机计时器触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timersTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Runs on a thread-pool thread when the one-minute mixer span ends. The flag is
                // cleared and the batch moves to the open mill without testing isSectionProcesRun
                // first, whereas the discharge handler does test it.
                SystemClass.RealTimeValue.processNotify.isSectionProcesRun = false;//更新为密炼机状态false
                ProcessMixingChange(this.mixerParameters.WorkOrderNo, this.mixerParameters.Batch);

                this.timersTimer.Close();
                this.timersTimer.Stop();

                //打印时间记录
                arrLog = new ArrayList();
                arrLog.Add(string.Format("密炼机结束时间到{0}", this.mixerParameters.Batch));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.UserControl);
                // Disposed only after ProcessMixingChange has taken WorkOrderNo and Batch and the
                // log line has used Batch.
                this.mixerParameters.Dispose();

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }
        }

        /// <summary>
        /// 开炼机计时器触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mixingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Clears only the mixing flag. Handing the batch to the cooler is left to
                // mixingSliceTimer_Elapsed.
                SystemClass.RealTimeValue.processNotify.isSectionMixingProcesRun = false;//更新为开炼机状态false
                this.mixingTimer.Close();
                this.mixingTimer.Stop();

                //打印时间记录
                arrLog = new ArrayList();
                arrLog.Add(string.Format("开炼机结束时间到{0}", this.mixingParameters.Batch));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.UserControl);
                // mixingParameters is shared with mixingSliceTimer_Elapsed, which reads
                // WorkOrderNo and Batch from it when it fires.
                this.mixingParameters.Dispose();

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }
        }

        /// <summary>
        /// 混炼机出片计时器触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mixingSliceTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Clearing the slice flag stops the next ProcessMixingChange from handing this
                // same batch to the cooler a second time.
                SystemClass.RealTimeValue.processNotify.isSectionMixingSliceProcesRun = false;//更新为开炼机状态false
                // Hands the open mill's batch to the cooler using the values still held in
                // mixingParameters.
                ProcessCoolingChange(this.mixingParameters.WorkOrderNo, this.mixingParameters.Batch);
                this.mixingSliceTimer.Close();
                this.mixingSliceTimer.Stop();

                //打印时间记录
                arrLog = new ArrayList();
                arrLog.Add(string.Format("出片时间到{0}", this.mixingParameters.Batch));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.UserControl);

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }
        }
        /// <summary>
        /// 冷却机计时器触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void coolongTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Ends the cooling stage, which is the last stage; the batch is logged and
            // coolingParameters disposed. Unlike the other timer handlers, this one has no
            // try/catch, so an exception here is not written to the error log.
            SystemClass.RealTimeValue.processNotify.isSectionCoolingProcesRun = false;//更新为冷却机状态false
            this.coolongTimer.Close();
            this.coolongTimer.Stop();

            //打印时间记录
            arrLog = new ArrayList();
            arrLog.Add(string.Format("冷却时间到{0}", this.coolingParameters.Batch));
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.UserControl);
            this.coolingParameters.Dispose();
        }

        #endregion
    }
}
