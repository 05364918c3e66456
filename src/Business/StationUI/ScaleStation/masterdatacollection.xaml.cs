/*
 * Polls the mixing line's controllers and turns each reading into DataCollectionModel rows tagged
 * with a work order and batch, handing them to DataCollectionComplete subscribers. Every stage
 * runs the same loop: a Run method resets its reader's flags and requests values. The reader's
 * completion handler builds rows on a BackgroundWorker, sleeps a configured interval, and calls
 * the Run method again while that stage's flag is still set. Kneading and cooling are bounded by
 * timers that count 100 ms ticks and clear isMixing or isCold when their window ends; the kneading
 * timer starts cooling for its batch at the slice point. Discharge is a separate path:
 * DischargeOkRun arms a watcher whose signal fills a shared model, requests the discharge
 * temperature, updates labour hours and marks the discharge step ended, and the temperature reply
 * stores that model through B_WeighingRecord.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using AutoWeighingSystem.Business.Common.Device;
using AutoWeighingSystem.Business.Common.GroupDevice;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.PropertyUI;
using Common.Data;
using DeviceService;
using AutoScale.Model.AWS;
using AutoScale.BLL.AWS;

namespace AutoWeighingSystem.Business.StationUI.ScaleStation
{
    public partial class MasterDataCollection : UserControl
    {
        /// <summary>
        /// The DischargeOk point looked up in the MixerCollection group; RNDischargeDevice watches
        /// it and reports through RNDischargeDevice_DeviceActionComplete.
        /// </summary>
        Device DischargeDevice = null;
        ReceiveNotify RNDischargeDevice = null;
        /// <summary>
        /// One multi-point reader per stage, each built from its own group's point list; each is
        /// re-triggered from its own completion handler to form a polling loop.
        /// </summary>
        MoreDeviceRead mixerReadValue = null;
        MoreDeviceRead mixingReadValue = null;
        MoreDeviceRead coldReadValue = null;
        /// <summary>
        /// Both protocol objects read the same tDevice address. fpTemperature serves the timed
        /// temperature loop, while fpRubberTemperature is sent one request per discharge signal, so
        /// each reply reaches its own handler.
        /// </summary>
        FatekProtocol fpTemperature = null;
        FatekProtocol fpRubberTemperature = null;
        /// <summary>
        /// Raised from BackgroundWorker DoWork code, which runs on a thread-pool thread, so a
        /// subscriber that touches WPF elements has to marshal to the UI thread itself.
        /// </summary>
        public event DataCollectionEventArgs DataCollectionComplete;
        /// <summary>
        /// The batch that kneading rows are tagged with; each kneading Restart overwrites it in
        /// place, so rows read afterwards carry the new batch.
        /// </summary>
        private ProcessNotify process = new ProcessNotify();
        /// <summary>
        /// Copied from the kneading batch when the kneading timer starts or restarts, and passed to
        /// the cooling stage when the slice point is reached.
        /// </summary>
        private ProcessNotify WaitColdProcess = new ProcessNotify();
        /// <summary>
        /// The batch that cooling rows are tagged with; set only by a cooling Restart.
        /// </summary>
        private ProcessNotify ColdProcess = new ProcessNotify();
        B_WeighingRecord b_WeighingRecord = new  B_WeighingRecord();
        /// <summary>
        /// tMixingTime counts 100 ms ticks of the kneading window, and isMixing stays true while
        /// that window is open. isMixingExecution stays true while a kneading read loop is alive,
        /// so a second Restart does not start a parallel loop.
        /// </summary>
        int tMixingTime = 0;
        bool isMixing = false;
        bool isMixingExecution = false;
        /// <summary>
        /// Same tick counter, window flag and loop flag as the kneading fields, but for the cooling
        /// stage.
        /// </summary>
        int tcoldTime = 0;
        bool isCold = false;
        bool iscoldExecution = false;
        /// <summary>
        /// Supplies the controller IP, port (kept as a string and parsed where an int is needed),
        /// station number and the named point groups.
        /// </summary>
        Common.SystemClass.DeviceService deviceService = null;
        ArrayList arrLog = null;

        /// <summary>
        /// 卸料温度
        /// </summary>
        DataCollectionModel DataCollectionModelDischargeTemp = new DataCollectionModel();

        /// <summary>
        ///  胶料温度
        /// </summary>
        Device tDevice = null;
        /// <summary>
        /// Tick counter, window flag and loop flag for the timed temperature reads, following the
        /// same pattern as kneading and cooling.
        /// </summary>
        int tTemperatureTime = 0;
        ProcessNotify TProcess = new ProcessNotify();
        bool isTemperature = false;
        bool isTemperatureExecution = false;

        /// <summary>
        /// Creates no readers and sets no device service, so only the other constructor prepares
        /// the control for collection.
        /// </summary>
        public MasterDataCollection()
        {
            InitializeComponent();
        }

        public MasterDataCollection(Common.SystemClass.DeviceService deviceService)
        {
            InitializeComponent();

            // Each group lookup uses FirstOrDefault and then reads listDevices, so a missing group
            // or point makes the constructor throw here. The exception is logged, and every reader
            // assigned after the failing step stays null.
            try
            {
                this.deviceService = deviceService;

                //密闭室有料信号
                DischargeDevice = deviceService.listGroups.Where(g => g.Name == "MixerCollection").FirstOrDefault().listDevices.Where(d => d.Title == "DischargeOk").FirstOrDefault();
                // The port is passed on as a string here but parsed with int.Parse for the other
                // readers. This watcher's completion event is handled as the discharge signal
                // being on.
                RNDischargeDevice = new ReceiveNotify(DischargeDevice, deviceService.IP, deviceService.Port, deviceService.StationNo, "1");
                RNDischargeDevice.DeviceActionComplete += new ReceiveNotify.DeviceActionEventArgs(RNDischargeDevice_DeviceActionComplete);

                //密炼机
                var mixerListDevices = deviceService.listGroups.Where(g => g.Name == "MixerCollection").FirstOrDefault().listDevices;
                // Each configured point is copied into a fresh MoreDeviceValue with IsComplete
                // false; the Run methods reset the same flags again before every read.
                var mixerMoreDevicesValue = new List<MoreDeviceValue>();
                foreach (var item in mixerListDevices)
                {
                    var moreDeviceValue = new MoreDeviceValue();
                    moreDeviceValue.DataType = item.DataType;
                    moreDeviceValue.DecimalDigit = item.DecimalDigit;
                    moreDeviceValue.IO_Address = item.IO_Address;
                    moreDeviceValue.IsComplete = false;
                    moreDeviceValue.Length = item.Length;
                    moreDeviceValue.Step = item.Step;
                    moreDeviceValue.Title = item.Title;
                    mixerMoreDevicesValue.Add(moreDeviceValue);
                }
                // A port that is not numeric throws here and ends construction through the catch
                // below.
                mixerReadValue = new MoreDeviceRead(mixerMoreDevicesValue, deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
                // The completion handler re-requests values, so once mixerReadValueRun is called
                // the mixer stage keeps polling without further calls.
                mixerReadValue.DeviceActionComplete += new MoreDeviceRead.DeviceActionEventArgs(mixerReadValue_DeviceActionComplete);

                //捏炼机
                var mixingListDevices = deviceService.listGroups.Where(g => g.Name == "MixingCollection").FirstOrDefault().listDevices;
                // Builds the kneading point list the same way as the mixer list; its rows are
                // tagged with MachineType 2 and with the kneading batch held in process.
                var mixingMoreDevicesValue = new List<MoreDeviceValue>();
                foreach (var item in mixingListDevices)
                {
                    var moreDeviceValue = new MoreDeviceValue();
                    moreDeviceValue.DataType = item.DataType;
                    moreDeviceValue.DecimalDigit = item.DecimalDigit;
                    moreDeviceValue.IO_Address = item.IO_Address;
                    moreDeviceValue.IsComplete = false;
                    moreDeviceValue.Length = item.Length;
                    moreDeviceValue.Step = item.Step;
                    moreDeviceValue.Title = item.Title;
                    mixingMoreDevicesValue.Add(moreDeviceValue);
                }
                mixingReadValue = new MoreDeviceRead(mixingMoreDevicesValue, deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
                mixingReadValue.DeviceActionComplete += new MoreDeviceRead.DeviceActionEventArgs(mixingReadValue_DeviceActionComplete);

                //冷片机
                var coldListDevices = deviceService.listGroups.Where(g => g.Name == "CoolingCollection").FirstOrDefault().listDevices;
                // Builds the cooling point list the same way; its rows are tagged with MachineType
                // 3 and with the batch held in ColdProcess.
                var coldmoreDevicesValue = new List<MoreDeviceValue>();
                foreach (var item in coldListDevices)
                {
                    var moreDeviceValue = new MoreDeviceValue();
                    moreDeviceValue.DataType = item.DataType;
                    moreDeviceValue.DecimalDigit = item.DecimalDigit;
                    moreDeviceValue.IO_Address = item.IO_Address;
                    moreDeviceValue.IsComplete = false;
                    moreDeviceValue.Length = item.Length;
                    moreDeviceValue.Step = item.Step;
                    moreDeviceValue.Title = item.Title;
                    coldmoreDevicesValue.Add(moreDeviceValue);
                }
                coldReadValue = new MoreDeviceRead(coldmoreDevicesValue, deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
                coldReadValue.DeviceActionComplete += new MoreDeviceRead.DeviceActionEventArgs(coldReadValue_DeviceActionComplete);

                //胶料温度设置
                tDevice = deviceService.listGroups.Where(g => g.Name == "MixerCollection").FirstOrDefault().listDevices.Where(d => d.Title == "Temperature").FirstOrDefault();
                fpTemperature = new FatekProtocol();
                fpTemperature.ReadSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpTemperature_ReadSeriesDataComplete);

                //卸料温度
                fpRubberTemperature = new FatekProtocol();
                fpRubberTemperature.ReadSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpRubberTemperature_ReadSeriesDataComplete);

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }


        /// <summary>
        /// 排料到位
        /// </summary>
        public void DischargeOkRun()
        {
            try
            {
                // Each log call gets a fresh ArrayList because arrLog is a single field shared by
                // every handler and worker in this class.
                arrLog = new ArrayList();
                arrLog.Add("开始获取排料到位信号");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Others, "Mixer");

                // The worker stops the previous watch and waits 1.5 s on a pool thread, so the
                // caller is not blocked. The watch is re-armed only in the completion handler,
                // which guarantees InitLoad runs before DeviceAction.
                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    RunWorkerCompletedEventHandler worker_RunWorkerCompletedEventHandler = null;

                    worker.DoWork += delegate(object send, DoWorkEventArgs args)
                    {
                        DischargeOkStop();
                        System.Threading.Thread.Sleep(1500);
                    };
                    worker.RunWorkerCompleted += worker_RunWorkerCompletedEventHandler = delegate(object send, RunWorkerCompletedEventArgs args)
                    {
                        if (RNDischargeDevice != null)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("开始执行获取排料到位信号");
                            global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Others, "Mixer");

                            // Starts watching the discharge point; the signal arrives later in
                            // RNDischargeDevice_DeviceActionComplete.
                            RNDischargeDevice.DeviceAction();
                        }
                        worker.Dispose();
                    };
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Handles one discharge signal. The order of steps is: tag the shared model, request the
        /// temperature, record labour hours, and finally mark the discharge step ended.
        /// </summary>
        private void RNDischargeDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {

                arrLog = new ArrayList();
                arrLog.Add("排料到位信号ON");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Others, "Mixer");

                // The shared model is filled before the temperature request because the reply
                // handler adds this same object to storage. Its batch is taken from the line's
                // current batch at the moment the signal arrives.
                DataCollectionModelDischargeTemp.WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo;
                DataCollectionModelDischargeTemp.Batch = RealTimeValue.processNotify.CurrentBatch;
                DataCollectionModelDischargeTemp.LineID = SystemSetting.MachineID;
                DataCollectionModelDischargeTemp.MachineType = 4;//密炼机
                DataCollectionModelDischargeTemp.AttributeID = "DischargeOk";
                DataCollectionModelDischargeTemp.AttributeName = "M1507";
                DataCollectionModelDischargeTemp.AttributeValue = "1";

                // Only sends the read request; the temperature is written into the model and
                // stored when fpRubberTemperature replies.
                GetRubberTemperature();

                //更新工时           
                bool istrue = b_WeighingRecord.UpdateManHours(new ManHours() { Batch = RealTimeValue.processNotify.CurrentBatch, Corp = RealTimeValue.processNotify.BU_Code, MachineID = SystemSetting.MachineID, WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo });
                arrLog = new ArrayList();
                arrLog.Add(String.Format("更新工时,Corp:{0}", RealTimeValue.processNotify.BU_Code));
                arrLog.Add(String.Format("更新工时,Batch:{0}", RealTimeValue.processNotify.CurrentBatch));
                arrLog.Add(String.Format("更新工时,MachineID:{0}", SystemSetting.MachineID));
                arrLog.Add(String.Format("更新工时,WorkOrderNo:{0}", RealTimeValue.processNotify.WorkOrderNo));
                arrLog.Add(String.Format("更新工时,是否成功:{0}", istrue.ToString()));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Others, "Mixer");

                // Reached only when no earlier step threw; if something above throws, the
                // exception is logged and the flag is left unchanged.
                RealTimeValue.processNotify.isDischargeProcessEnd = true;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 获取信号灯停止
        /// </summary>
        public void DischargeOkStop()
        {
            // Resets the watcher. Nothing happens when construction failed before the watcher was
            // created.
            if (RNDischargeDevice != null)
            {
                RNDischargeDevice.InitLoad();
            }
        }


        /// <summary>
        /// 获取配料监控点位信息（密炼机重量）
        /// </summary>
        public void mixerReadValueRun()
        {
            try
            {
                // Reads only while the section process is running; once that flag clears, the
                // completion handler also stops re-triggering, which ends the loop.
                if (RealTimeValue.processNotify.isSectionProcesRun)
                {
                    // Clears the reader-level flag and every point's flag so all points are read
                    // again instead of reusing the previous completion.
                    mixerReadValue.isComplete = false;
                    mixerReadValue.moreDeviceValue.ForEach(ic => ic.IsComplete = false);
                    mixerReadValue.GetMoreDeviceValue();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Handles one completed mixer read and schedules the next read once the configured
        /// interval has passed.
        /// </summary>
        private void mixerReadValue_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {

                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    RunWorkerCompletedEventHandler handler = null;

                    // Runs on a pool thread. It builds one row per point with the line's current
                    // work order and batch, raises the event, then sleeps; for example, a
                    // DataCollectionIntervalTime of 5 gives 5000 ms between reads.
                    worker.DoWork += delegate(object send, DoWorkEventArgs args)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("密炼机");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Fatal);

                        List<DataCollectionModel> listDataCollectionModels = new List<DataCollectionModel>();

                        // A null result still raises the event, with an empty list.
                        if (moreDeviceValue != null)
                        {
                            foreach (MoreDeviceValue item in moreDeviceValue)
                            {
                                listDataCollectionModels.Add(new DataCollectionModel()
                                {
                                    WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo,
                                    Batch = RealTimeValue.processNotify.CurrentBatch,
                                    LineID = SystemSetting.MachineID,
                                    MachineType = 1,//密炼机
                                    AttributeID = item.Title,
                                    AttributeName = item.IO_Address,
                                    AttributeValue = string.Join("", item.Value)
                                });
                            }
                        }

                        if (DataCollectionComplete != null)
                        {
                            DataCollectionComplete(listDataCollectionModels);
                        }

                        System.Threading.Thread.Sleep(SystemSetting.DataCollectionIntervalTime * 1000);
                    };

                    // Runs after the interval sleep and re-polls only while the section is
                    // running. Once the loop has stopped, only a new call to mixerReadValueRun
                    // starts it again.
                    worker.RunWorkerCompleted += handler = delegate(object send, RunWorkerCompletedEventArgs args)
                    {

                        //执行称量实绩采集
                        if (RealTimeValue.processNotify.isSectionProcesRun)
                        {
                            mixerReadValueRun();
                        }

                        worker.Dispose();
                    };
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }


        /// <summary>
        /// 捏炼实绩等待时间计时器
        /// </summary>
        private void mixingTimer(ProcessNotify process, bool isRunAsync)
        {
            try
            {
                // Resetting the counter to 0 also lengthens a window that is already running,
                // because the existing worker loop reads this same field.
                tMixingTime = 0;
                // The batch is captured now so the cooling stage later receives this batch, not
                // whatever process holds when the slice point arrives.
                WaitColdProcess.CurrentBatch = process.CurrentBatch;
                WaitColdProcess.WorkOrderNo = process.WorkOrderNo;

                // With isRunAsync false, only the counter reset and the batch copy happen; the
                // worker that is already counting keeps the window open.
                if (isRunAsync)
                {
                    isMixing = true;

                    using (BackgroundWorker worker = new BackgroundWorker())
                    {
                        RunWorkerCompletedEventHandler handler = null;

                        worker.DoWork += delegate(object send, DoWorkEventArgs args)
                        {
                            // The window lasts MixingCollectionTime × 10 ticks. For example, 60
                            // gives 600 ticks of 100 ms, about 60 s plus sleep overhead; a value
                            // of 0 or less ends it at once.
                            while (tMixingTime * 100 < SystemSetting.MixingCollectionTime * 1000)
                            {
                                System.Threading.Thread.Sleep(100);
                                tMixingTime++;

                                //表示捏炼实绩已采集到冷片时间点，并开始冷片实绩的采集
                                if (tMixingTime * 100 == SystemSetting.MixingSliceTime * 1000)
                                {
                                    // Called from the worker thread with Restart true: this
                                    // restarts the cooling window for the batch and starts cooling
                                    // reads if none are running.
                                    coldReadValueRun(WaitColdProcess, true);
                                }
                            }
                        };

                        worker.RunWorkerCompleted += handler = delegate(object send, RunWorkerCompletedEventArgs args)
                        {
                            // Closing the window makes the next kneading completion handler stop
                            // polling and clear isMixingExecution.
                            isMixing = false;
                            tMixingTime = 0;
                            worker.Dispose();
                        };

                        worker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 获取配料监控点位信息(捏炼机)
        /// </summary> 
        /// <param name="process">当前批次信息</param>
        /// <param name="Restart">是否从新请求数据采集</param>
        public void mixingReadValueRun(ProcessNotify process, Boolean Restart)
        {
            try
            {
                // Restart marks a new batch entering kneading; the steps below decide what happens
                // to the batch already in progress.
                if (Restart)
                {

                    //若处于数据产出时间段内并请求新数据（生产新一锅胶料），此时移交上一锅胶料的密炼时间冷片时间数据
                    if (isMixing)
                    {
                        //授权切换排胶时，冷片开始实绩取采集未完成时，转储实绩
                        if (tMixingTime * 100 < SystemSetting.MixingSliceTime * 1000)
                        {
                            if (this.process != null)
                            {
                                coldReadValueRun(this.process, true);
                            }
                        }
                        this.process.WorkOrderNo = process.WorkOrderNo;
                        this.process.CurrentBatch = process.CurrentBatch;
                        isMixing = true;
                        // Reuses the running timer: the counter goes back to 0 and WaitColdProcess
                        // takes the new batch, without starting a second worker.
                        mixingTimer(this.process, false);
                    }
                    else
                    {
                        this.process.WorkOrderNo = process.WorkOrderNo;
                        this.process.CurrentBatch = process.CurrentBatch;
                        isMixing = true;
                        // No window is open, so a new timer worker starts for this batch.
                        mixingTimer(this.process, true);
                    }

                    //在开始采集密炼信息时，将采集名称改为密炼机
                    arrLog = new ArrayList();
                    arrLog.Add(String.Format("当前执行的批次是：{0}", this.process.CurrentBatch));
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Fatal, "Mixing");
                }

                //执行称量实绩采集
                if (isMixing)
                {
                    if (Restart)
                    {
                        // If a read loop is already alive, this Restart only changes the batch and
                        // window; the running loop picks them up on its next pass.
                        if (!isMixingExecution)
                        {
                            isMixingExecution = true;
                            mixingReadValue.isComplete = false;
                            mixingReadValue.moreDeviceValue.ForEach(ic => ic.IsComplete = false);
                            mixingReadValue.GetMoreDeviceValue();
                        }
                    }
                    else
                    {
                        // The non-Restart branch is reached from the completion handler to
                        // continue the loop, and it never touches the process argument, so null is
                        // accepted here.
                        isMixingExecution = true;
                        mixingReadValue.isComplete = false;
                        mixingReadValue.moreDeviceValue.ForEach(ic => ic.IsComplete = false);
                        mixingReadValue.GetMoreDeviceValue();
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }

        }

        /// <summary>
        /// Handles one completed kneading read and schedules the next read after the interval.
        /// </summary>
        private void mixingReadValue_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {
                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    RunWorkerCompletedEventHandler handler = null;

                    worker.DoWork += delegate(object send, DoWorkEventArgs args)
                    {
                        try
                        {
                            List<DataCollectionModel> listDataCollectionModels = new List<DataCollectionModel>();

                            if (moreDeviceValue != null)
                            {
                                foreach (MoreDeviceValue item in moreDeviceValue)
                                {
                                    listDataCollectionModels.Add(new DataCollectionModel()
                                    {
                                        WorkOrderNo = process==null?"":process.WorkOrderNo,
                                        Batch = process == null ? 0:process.CurrentBatch,
                                        LineID = SystemSetting.MachineID,
                                        MachineType = 2,//捏炼机
                                        AttributeID = item.Title,
                                        AttributeName = item.IO_Address,
                                        AttributeValue = string.Join("", item.Value)
                                    });
                                }
                            }

                            if (DataCollectionComplete != null)
                            {
                                DataCollectionComplete(listDataCollectionModels);
                            }

                        }
                        catch (Exception ex)
                        {
                            // Errors while building or raising rows are logged inside DoWork, so
                            // the interval sleep and the completion handler still run and the loop
                            // continues.
                            global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
                        }

                        System.Threading.Thread.Sleep(SystemSetting.DataCollectionIntervalTime * 1000);

                    };

                    worker.RunWorkerCompleted += handler = delegate(object send, RunWorkerCompletedEventArgs args)
                    {
                        //执行称量实绩采集
                        if (isMixing)
                        {
                            mixingReadValueRun(null, false);
                        }
                        else
                        {
                            isMixingExecution = false;
                        }
                        worker.Dispose();
                    };
                    worker.RunWorkerAsync();
                }


            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 冷片机实绩等待时间计时器
        /// </summary>
        private void coldTimer()
        {
            try
            {
                // isCold is set before the worker starts, so a read requested right after this
                // call already sees the window as open.
                tcoldTime = 0;
                isCold = true;

                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    RunWorkerCompletedEventHandler handler = null;

                    worker.DoWork += delegate(object send, DoWorkEventArgs args)
                    {
                        // The window lasts ColdCollectionTime × 10 ticks; for example, 30 gives
                        // 300 ticks of 100 ms, about 30 s.
                        while (tcoldTime * 100 < SystemSetting.ColdCollectionTime * 1000)
                        {
                            System.Threading.Thread.Sleep(100);
                            tcoldTime++;
                        }
                    };

                    worker.RunWorkerCompleted += handler = delegate(object send, RunWorkerCompletedEventArgs args)
                    {
                        // Clearing isCold lets the cooling completion handler stop the loop and
                        // clear iscoldExecution.
                        isCold = false;
                        tcoldTime = 0;
                        worker.Dispose();
                    };

                    worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 获取配料监控点位信息(冷片机)
        /// </summary> 
        /// <param name="process">当前批次信息</param>
        /// <param name="Restart">是否从新请求数据采集</param>
        public void coldReadValueRun(ProcessNotify process, Boolean Restart)
        {
            try
            {
                if (Restart)
                {
                    // Resetting the tick counter extends a running window for the new batch, and a
                    // timer is started only when none is running. This way repeated hand-offs do
                    // not create extra workers.
                    tcoldTime = 0;
                    if (!isCold)
                    {
                        isCold = true;
                        coldTimer();
                    }

                    // With Restart true the process argument is read here, so callers pass a
                    // non-null batch; the non-Restart path never reads it.
                    ColdProcess.Batch = process.Batch;
                    ColdProcess.CurrentBatch = process.CurrentBatch;
                    ColdProcess.WorkOrderNo = process.WorkOrderNo;

                    //在开始采集冷片信息时，将采集名称改为冷片机
                    arrLog = new ArrayList();
                    arrLog.Add(String.Format("当前执行的批次是：{0}", ColdProcess.CurrentBatch));
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Fatal, "Cold");
                }

                //执行称量实绩采集
                if (isCold)
                {
                    if (Restart)
                    {
                        // An existing cooling loop just continues with the batch that is now in
                        // ColdProcess.
                        if (!iscoldExecution)
                        {
                            iscoldExecution = true;
                            coldReadValue.isComplete = false;
                            coldReadValue.moreDeviceValue.ForEach(ic => ic.IsComplete = false);
                            coldReadValue.GetMoreDeviceValue();
                        }
                    }
                    else
                    {
                        // Continuation from the completion handler: the flags are reset and the
                        // next read is requested.
                        iscoldExecution = true;
                        coldReadValue.isComplete = false;
                        coldReadValue.moreDeviceValue.ForEach(ic => ic.IsComplete = false);
                        coldReadValue.GetMoreDeviceValue();
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }

        }

        /// <summary>
        /// Handles one completed cooling read and schedules the next read after the interval.
        /// </summary>
        private void coldReadValue_DeviceActionComplete(List<MoreDeviceValue> moreDeviceValue)
        {
            try
            {

                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    RunWorkerCompletedEventHandler handler = null;

                    worker.DoWork += delegate(object send, DoWorkEventArgs args)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("冷片机");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Fatal);

                        List<DataCollectionModel> listDataCollectionModels = new List<DataCollectionModel>();

                        if (moreDeviceValue != null)
                        {
                            foreach (MoreDeviceValue item in moreDeviceValue)
                            {
                                listDataCollectionModels.Add(new DataCollectionModel()
                                {
                                    WorkOrderNo = ColdProcess == null? "":ColdProcess.WorkOrderNo,
                                    Batch = ColdProcess == null ? 0:ColdProcess.CurrentBatch,
                                    LineID = SystemSetting.MachineID,
                                    MachineType = 3,//冷片机
                                    AttributeID = item.Title,
                                    AttributeName = item.IO_Address,
                                    AttributeValue = string.Join("", item.Value)
                                });
                            }
                        }

                        if (DataCollectionComplete != null)
                        {
                            DataCollectionComplete(listDataCollectionModels);
                        }

                        // The interval sleep on the pool thread sets the pace of the cooling loop.
                        System.Threading.Thread.Sleep(SystemSetting.DataCollectionIntervalTime * 1000);
                    };

                    worker.RunWorkerCompleted += handler = delegate(object send, RunWorkerCompletedEventArgs args)
                    {
                        //执行称量实绩采集
                        if (isCold)
                        {
                            // Continues with Restart false, which skips the batch copy, so passing
                            // null is accepted.
                            coldReadValueRun(null, false);
                        }
                        else
                        {
                            iscoldExecution = false;
                        }
                        worker.Dispose();
                    };
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        #region 转储温度相关系方法
        /// <summary>
        /// 胶料温度获取
        /// </summary>
        private void GetRubberTemperature()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("开始获取卸料温度");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Others, "Mixer");

                // Sends the read for the Temperature point and returns; the value arrives in
                // fpRubberTemperature_ReadSeriesDataComplete. If tDevice is null or the port is
                // not numeric, the exception is logged and nothing is stored.
                fpRubberTemperature.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RR, tDevice.IO_Address, tDevice.Length);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 温度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void fpRubberTemperature_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("卸料温度返回");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Others, "Mixer");


                // An empty reply stores nothing, and the shared model is not passed on for this
                // discharge.
                if (pointValue.Count > 0)
                {
                    using (BackgroundWorker worker = new BackgroundWorker())
                    {
                        RunWorkerCompletedEventHandler handler = null;

                        worker.DoWork += delegate(object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                List<DataCollectionModel> listDataCollectionModels = new List<DataCollectionModel>();

                                if (pointValue != null)
                                {
                                    foreach (var key in pointValue.Keys)
                                    {
                                        // A value is written only when the reply contains the
                                        // Temperature point's address.
                                        if (key == tDevice.IO_Address)
                                        {
                                            // Scales by 10 to the power DecimalDigit. For example,
                                            // DecimalDigit 1 gives "1".PadRight(2,'0') = "10", so
                                            // a converted 853 becomes 85.3; DecimalDigit 0 divides
                                            // by 1.
                                            DataCollectionModelDischargeTemp.DischargeTemp = decimal.Parse
                                            (global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / decimal.Parse("1".PadRight(tDevice.DecimalDigit+1, '0'));

                                            arrLog = new ArrayList();
                                            arrLog.Add(String.Format("卸料温度{0},批次:{1}",
                                                DataCollectionModelDischargeTemp.DischargeTemp, DataCollectionModelDischargeTemp.Batch));
                                            global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Others, "Mixer");
                                        }
                                    }
                                }

                                // The model is stored even when no key matched; in that case
                                // DischargeTemp keeps whatever value it held before.
                                listDataCollectionModels.Add(DataCollectionModelDischargeTemp);
                                // Storage errors are logged as warnings inside DoWork and do not
                                // reach the outer catch.
                                b_WeighingRecord.AddRubberTemperature(listDataCollectionModels);
                            }
                            catch (Exception ex)
                            {
                                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Warn);
                            }
                        };

                        worker.RunWorkerCompleted += handler = delegate(object send, RunWorkerCompletedEventArgs args)
                        {
                            worker.Dispose();
                        };
                        worker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 温度计时器
        /// </summary>
        private void TemperatureTimer()
        {
            try
            {
                // The counter is not reset here; ReadTemperature sets it to 0 before starting the
                // timer, and the completion handler resets it afterwards.
                isTemperature = true;

                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    RunWorkerCompletedEventHandler handler = null;

                    worker.DoWork += delegate(object send, DoWorkEventArgs args)
                    {
                        // The window lasts TemperatureTime × 10 ticks; for example, 15 gives 150
                        // ticks of 100 ms, about 15 s.
                        while (tTemperatureTime * 100 < SystemSetting.TemperatureTime * 1000)
                        {
                            System.Threading.Thread.Sleep(100);
                            tTemperatureTime++;
                        }
                    };

                    worker.RunWorkerCompleted += handler = delegate(object send, RunWorkerCompletedEventArgs args)
                    {
                        // Clearing the window flag makes the next temperature completion handler
                        // stop the loop and clear isTemperatureExecution.
                        isTemperature = false;
                        tTemperatureTime = 0;
                        worker.Dispose();
                    };

                    worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 开立实数器读取
        /// </summary>
        /// <param name="TProcess"></param>
        /// <param name="Restart"></param>
        private void ReadTemperature(ProcessNotify TProcess, Boolean Restart)
        {
            try
            {
                // Restart resets the tick counter, starts the timer only if no window is open, and
                // copies the batch into the TProcess field. The parameter shadows that field, so
                // it is reached as this.TProcess.
                if (Restart)
                {
                    tTemperatureTime = 0;
                    if (!isTemperature)
                    {
                        isTemperature = true;
                        TemperatureTimer();
                    }

                    this.TProcess.CurrentBatch = TProcess.CurrentBatch;
                    this.TProcess.WorkOrderNo = TProcess.WorkOrderNo;
                }
                if (isTemperature)
                {
                    if (Restart)
                    {
                        if (!isTemperatureExecution)
                        {
                            isTemperatureExecution = true;
                            // If a read loop is already alive, only the window and batch are
                            // refreshed.
                            fpTemperature.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RR, tDevice.IO_Address, tDevice.Length);
                        }
                    }
                    else
                    {
                        isTemperatureExecution = true;
                        // Continuation from the completion handler: the next read is requested as
                        // long as the window is open.
                        fpTemperature.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RR, tDevice.IO_Address, tDevice.Length);
                    }
                }

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 温度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void fpTemperature_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Handles one temperature reply and schedules the next read.
            try
            {
                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    RunWorkerCompletedEventHandler handler = null;

                    worker.DoWork += delegate(object send, DoWorkEventArgs args)
                    {
                        arrLog = new ArrayList();

                        List<DataCollectionModel> listDataCollectionModels = new List<DataCollectionModel>();

                        if (pointValue != null)
                        {
                            foreach (var key in pointValue.Keys)
                            {
                                // Only the Temperature point's key produces a row, so a reply
                                // without it raises the event with an empty list.
                                if (key == tDevice.IO_Address)
                                {
                                    listDataCollectionModels.Add(new DataCollectionModel()
                                    {
                                        WorkOrderNo = TProcess == null ? "" : TProcess.WorkOrderNo,
                                        Batch = TProcess == null ? 0:TProcess.CurrentBatch,
                                        LineID = SystemSetting.MachineID,
                                        MachineType = 4,//密炼机
                                        AttributeID = tDevice.Title,
                                        AttributeName = tDevice.IO_Address,
                                        AttributeValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()
                                    });
                                }
                            }
                        }

                        if (DataCollectionComplete != null)
                        {
                            DataCollectionComplete(listDataCollectionModels);
                        }

                        // This pause is TemperatureIntervalTime × 100 ms; for example, 10 gives
                        // 1000 ms between reads.
                        System.Threading.Thread.Sleep(SystemSetting.TemperatureIntervalTime * 100);

                    };

                    worker.RunWorkerCompleted += handler = delegate(object send, RunWorkerCompletedEventArgs args)
                    {
                        //执行称量实绩采集
                        if (isTemperature)
                        {
                            ReadTemperature(null, false);
                        }
                        else
                        {
                            isTemperatureExecution = false;
                        }
                        worker.Dispose();
                    };
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }
        #endregion

        /// <summary>
        /// Signature of DataCollectionComplete: every poll delivers one list of rows, which can be
        /// empty.
        /// </summary>
        public delegate void DataCollectionEventArgs(List<DataCollectionModel> listDataCollectionModels);
    }
}
