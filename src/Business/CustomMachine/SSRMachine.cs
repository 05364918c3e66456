/*
 * Runs a mixer line's rubber scale beside the base machine's main scales: it creates a
 * RubberScales subsystem, handles its events, and moves each rubber formula section through
 * metering, scale discharge and middle-bucket discharge. The section states in
 * CurrentRubberWorkOrder.listRubberSectionFormulas decide each next step. A middle-bucket
 * discharge needs both a pending "Rubber" entry in RubberFeedingQueue, set when a call completes,
 * and a current mixer process step of type 1. Base-class hooks for PLC running, step completion
 * and process end start, replay or stop this cycle, while overridden signal properties copy PLC
 * values into the rubber scale and notify objects.
 */
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.CustomScale;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Model.General;
using Common;
using DeviceService.Device;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AutoWeighingSystem.Business.Common.DB;
using AutoWeighingSystem.Business.Common.Destroy;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;
namespace AutoWeighingSystem.Business.CustomMachine
{
    public class SSRMachine : SSMachine
    {
        /// <summary>
        /// 胶料排料缓存队列
        /// </summary>
        protected List<CallSelectModel> RubberFeedingQueue = new List<CallSelectModel>();
        /// <summary>
        /// Signal-name set for the rubber scale, built once in OnChildConstructors and handed to
        /// the RubberScales constructor.
        /// </summary>
        private ScaleGroupParamModel rubberScaleGroupParamModel;

        /// <summary>
        /// Null until OnChildConstructors runs. OnSystemReset disposes it but does not replace it.
        /// </summary>
        private AutoWeighingSystem.Business.CustomScale.RubberScales rubberScale;

        /// <summary>
        /// Points the WPF default style key of this control at the CustomTemplate type, so theme
        /// lookup for SSRMachine resolves to the style keyed by CustomTemplate.
        /// </summary>
        static SSRMachine()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SSRMachine),
              new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }
        
        /// <summary>
        /// Extends the base construction with the rubber subsystem. After base.OnChildConstructors
        /// it names the rubber scale's signals, creates the RubberScales instance with the device
        /// service and the current rubber work order, and wires its eight events to the handlers
        /// below.
        /// </summary>
        protected override void OnChildConstructors(DeviceService.Device.DeviceService deviceService)
        {
            base.OnChildConstructors(deviceService);
            // Each property pairs a scale function with its Rubber-prefixed variable name.
            this.rubberScaleGroupParamModel = new ScaleGroupParamModel()
            {
                ConduitNo = "RubberConduitNo",
                DischargeStart = "RubberDischargeStart",
                DownLoadFormula = "RubberDownLoadFormula",
                Fromula = "Formula_Rubber",
                FunctionFlag = "RubberFunctionFlag",
                GetWeighings = "RubberGetWeighings",
                Measurement = "RubberMeasurement",
                MeasurementConduitNo = "RubberMeasurementConduitNo",
                MeteringStart = "RubberMeteringStart",
                MiddleCheck = "RubberMiddleCheck",
                MiddleDischargeStart = "RubberMiddleDischargeStart",
                RealTime = "",
                ScaleType = "0",
                UploadWeighings = "RubberUploadWeighings",
                ScanBarcodeStart = "RubberScanBarcodeStart",
            };

            // This class later resets CurrentRubberWorkOrder with Dispose rather than reassigning
            // it.
            this.rubberScale = new AutoWeighingSystem.Business.CustomScale.RubberScales(this.rubberScaleGroupParamModel, deviceService, CurrentRubberWorkOrder);
            this.rubberScale.AutoComplete += new RubberScales.ScaleEventArgs(rubberScale_AutoComplete);
            rubberScale.CallComplete += new AutoWeighingSystem.Business.CustomScale.RubberScales.ScaleEventArgs(rubberScale_CallComplete);
            this.rubberScale.MeteringComplete += new RubberScales.ScaleEventArgs(rubberScale_MeteringComplete);
            this.rubberScale.DischargeComplete += new RubberScales.ScaleEventArgs(rubberScale_DischargeComplete);
            this.rubberScale.WeighingRecord += new AutoWeighingSystem.Business.CustomScale.RubberScales.WeighingRecordEventArgs(rubberScale_WeighingRecord);
            rubberScale.ScaleWeighingRecordBarcode += new AutoWeighingSystem.Business.CustomScale.RubberScales.WeighingRecordEventArgs(rubberScale_ScaleWeighingRecordBarcode);
            this.rubberScale.MiddleDischargeComplete += new RubberScales.ScaleEventArgs(rubberScale_MiddleDischargeComplete);
            rubberScale.ManualComplete += new RubberScales.ScaleEventArgs(rubberScale_ManualComplete);
        }


        /// <summary>
        /// Starts a production cycle for the first work order in listWorkOrders. The main batch
        /// formula is refreshed and metered if UpdateCurrentBatchFormula reports work. With a
        /// rubber scale configured, the rubber order is reset and reloaded, and rubber metering
        /// starts when a section is in DownloadFormula and none is in Discharge. If either side
        /// started, the machine goes RUNNING, the order is marked state 2 and the mixer process
        /// begins. Otherwise it goes IDLE and system-ready is switched off.
        /// </summary>
        protected override void OnPLCRunning()
        {

            try
            {
                if (listWorkOrders.Count > 0)
                {
                        //处理工单进料配方
                        bool isEnqueue = false;
                        // Only the head of listWorkOrders is used; its LineNo selects the main
                        // formula.
                        bool isProcess = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                        if (isProcess)
                        {
                            isEnqueue = true;
                            this.BatchStartMetering();//计量磅开始称量
                        }

                        // Without a rubber scale, isEnqueue depends only on the main formula
                        // result above.
                        if (SystemClass.SystemSetting.RubberScaleExist)//处理胶料称量配方
                        {
                        if (listWorkOrders.Count > 0)
                        {
                            // Calls Dispose on the rubber order before UpdateRubberFormula loads
                            // the head order's rubber formula into it.
                            CurrentRubberWorkOrder.Dispose();
                            this.UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        // Metering rule used here and in the scale event handlers: start only when
                        // at least one section waits in DownloadFormula and no section is in
                        // Discharge. This keeps a new section from being weighed while a weighed
                        // one still waits for discharge. Example: states [Discharge,
                        // DownloadFormula] do not start metering; [MiddleDischarge,
                        // DownloadFormula] do.
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                                sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                                sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                isEnqueue = true;
                                rubberScale.MeteringRun();//胶料清料桶主机开始称量
                            }
                        }
                        }
                        // isEnqueue is true when either the main scale or the rubber scale was
                        // started.
                        if (isEnqueue)
                        {
                            try
                            {
                                //排料控制器状态为待命并且需要排料，则改变生产状态为运行中
                                MState = RunningState.RUNNING;
                                // The whole batch moves to RUNNING and order state 2 even when
                                // only one of the two scales started.
                                OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel() { OrderState = 2, WorkOrderNo = listWorkOrders[0].WorkOrderNo });//执行中，状态为2
                                OnMixerProcessRun();
                            }
                            catch (Exception siex)
                            {
                                // A failure here is written to the device log; by then MState has
                                // already been set to RUNNING.
                                Log.GetIns().WriteErrorLog(siex, Log.LogType.Device);
                            }
                        }
                        else
                        {
                            //主磅有进料配方讯号，副磅没有，没有地方进料，改变信号状态为OFF
                            MState = RunningState.IDLE;
                            // Neither scale has anything to weigh, so system-ready goes off and
                            // the order state is left unchanged.
                            OnSystemReadyOFF();
                        }

                }
                else
                {
                    // No work orders remain, so system-ready is turned off without changing
                    // MState.
                    OnSystemReadyOFF();
                }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// Runs the base reset, then empties the pending feed request, disposes the rubber scale
        /// and each real-time notify object, and finally disposes both current work orders. All
        /// steps share one try block. An exception in any Dispose is logged and skips every later
        /// step, so the order of these calls decides what gets reset in that case.
        /// </summary>
        protected override void OnSystemReset()
        {
            base.OnSystemReset();
            try
            {
               RubberFeedingQueue.Clear();
                //设定混合机子系统间的数值
                rubberScale.Dispose();//电子秤子系统重置参数
                SystemClass.RealTimeValue.currentRubberNotify.Dispose();
                SystemClass.RealTimeValue.HostRealTimeValue.Dispose();//主电子秤参数属性
                SystemClass.RealTimeValue.DeputyRealTimeValue.Dispose();
                SystemClass.RealTimeValue.LiquidRealTimeValue.Dispose();
                SystemClass.RealTimeValue.currentProductionNotify.Dispose();
                SystemClass.RealTimeValue.processNotify.Dispose();
                CurrentRubberWorkOrder.Dispose();
                CurrentWorkOrder.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// 更新工单已生产批数
        /// </summary>
        /// <param name="strWorkOrderNO"></param>
        /// <param name="Batch"></param>
        /// <returns></returns>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            try
            {
                CustomModel.WorkOrderModel selectedWorkOrder = this.listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (selectedWorkOrder != null)
                {
                    // Only orders in production right now are updated. A queued order in
                    // listWorkOrders is left unchanged and false is returned.
                    if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO || CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                    {
                        selectedWorkOrder.FinishBatch = Batch;
                        selectedWorkOrder.isComplete = isComplete;
                        // Both ifs apply when the main and rubber scales run the same order
                        // number.
                        if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                        {
                            CurrentWorkOrder.isComplete = isComplete;
                            CurrentWorkOrder.FinishBatch = Batch;
                            SystemClass.RealTimeValue.currentProductionNotify.Batch = Batch;
                        }
                        if (CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                        {
                            CurrentRubberWorkOrder.isComplete = isComplete;
                            CurrentRubberWorkOrder.FinishBatch = Batch;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception)
            {
                // An exception is reported as false, the same as a missing or non-current order.
                return false;
            }
        }

        #region 设备变量

        /// <summary>
        /// 上料启动讯号
        /// </summary>
        protected override bool RubberUploadStart
        {
            get
            {
                return base.RubberUploadStart;
            }
            // The setter passes the value to rubberScale.H_RubberUpLoad first, then to the base.
            // The request, call and mode properties below follow the same pattern, so all of them
            // need rubberScale to exist already.
            set
            {
                rubberScale.H_RubberUpLoad.Start = value;
                base.RubberUploadStart = value;
            }

        }


        /// <summary>
        /// 上料请求讯号
        /// </summary>
        protected override bool RubberUploadRequest
        {
            get
            {
                return base.RubberUploadRequest;
            }
            // The request goes into the same H_RubberUpLoad object as the start signal, in its
            // Request field.
            set
            {
                rubberScale.H_RubberUpLoad.Request = value;
                base.RubberUploadRequest = value;
            }

        }


        /// <summary>
        /// 叫料启动讯号
        /// </summary>
        protected override bool RubberCallStart
        {
            get
            {
                return base.RubberCallStart;
            }
            // Call start and call request both go to H_RubberCall.
            set
            {
                rubberScale.H_RubberCall.Start = value;
                base.RubberCallStart = value;
            }

        }


        /// <summary>
        /// 叫料请求讯号
        /// </summary>
        protected override bool RubberCallRequest
        {
            get
            {
                return base.RubberCallRequest;
            }
            set
            {
                rubberScale.H_RubberCall.Request = value;
                base.RubberCallRequest = value;
            }

        }

        #region 胶料系统变量
        /// <summary>
        /// 胶料 自动模式锁定讯号
        /// </summary>
        protected override bool Rubber_AUTO
        {
            get
            {
                return base.Rubber_AUTO;
            }
            // Auto and manual mode flags are written separately to the DeviceValue of rubberAuto
            // and rubberManual; nothing here keeps them exclusive.
            set
            {
                rubberScale.rubberAuto.DeviceValue = value;
                base.Rubber_AUTO = value;
            }

        }

        /// <summary>
        /// 胶料 手动模式锁定讯号
        /// </summary>
        protected override bool Rubber_MANUAL
        {
            get
            {
                return base.Rubber_MANUAL;
            }
            set
            {
                rubberScale.rubberManual.DeviceValue = value;
                base.Rubber_MANUAL = value;
            }

        }

        /// <summary>
        /// 胶料扫码机激光灯
        /// </summary>
        protected override bool RubberLaser
        {
            get
            {
                return base.RubberLaser;
            }
            // Laser flags go to currentRubberNotify rather than to the scale.
            set
            {
                SystemClass.RealTimeValue.currentRubberNotify.RubberLaser = value;
                base.RubberLaser = value;
            }

        }

        /// <summary>
        /// 胶料排料扫码机激光灯
        /// </summary>
        protected override bool RubberDeliverLaser
        {
            get
            {
                return base.RubberDeliverLaser;
            }
            // The discharge-side laser is written to DeliverRubberLaser on the same notify object.
            set
            {
                SystemClass.RealTimeValue.currentRubberNotify.DeliverRubberLaser = value;
                base.RubberDeliverLaser = value;
            }

        }

        #endregion

        #endregion

        #region 电子秤机器相关事件

        /// <summary>
        /// 胶料电子秤开始排料
        /// </summary>
        private void RubberDischargeRun()
        {
            // Routes scale events through the virtual OnRubberDischargeRun, which a subclass may
            // override.
            OnRubberDischargeRun();
        }

        /// <summary>
        /// 胶料叫料控制器完成事件
        /// </summary>
        private void rubberScale_CallComplete(string ScaleType)
        {
            // Exceptions from the call handling are caught and logged here, so they do not reach
            // the scale's event raiser.
            try
            {
                OnRubberCallComplete();
            }
            catch (Exception scex)
            {
                Log.GetIns().WriteErrorLog(scex, Log.LogType.Common);
            }

        }

        /// <summary>
        /// 电子秤计量完成。执行清料动作
        /// </summary>
        private void rubberScale_AutoComplete(string ScaleType)
        {
            try
            {
                // Same decision as after a scale discharge. If a downloaded section waits and
                // nothing is in Discharge, it is metered. If no section waits and the rubber batch
                // counter is below FinishBatch, the head order's rubber formula is reloaded and
                // the same test runs again. Example: with CurrentRubberBatch 2, FinishBatch 3 and
                // an empty section list, the formula is reloaded, and metering starts if the new
                // sections are in DownloadFormula.
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                    {
                        rubberScale.MeteringRun();//胶料清料桶主机开始称量
                    }
                }
                else
                {
                    // Once CurrentRubberBatch has reached FinishBatch, nothing is started and the
                    // rubber side stays idle for this order.
                    if (CurrentRubberWorkOrder.CurrentRubberBatch < CurrentRubberWorkOrder.FinishBatch)//如果工单不为最后一批次
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            // With an empty listWorkOrders no reload happens, and the tests below
                            // see the old section list.
                            this.UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                            sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                                sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                rubberScale.MeteringRun();//胶料清料桶主机开始称量
                            }
                        }
                    }
                }
            }
            catch (Exception siex)
            {
                Log.GetIns().WriteErrorLog(siex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// 胶料电子秤手动操作完成
        /// </summary>
        private void rubberScale_ManualComplete(string ScaleType)
        {
            // No try block here; OnRubberManualComplete catches its own exceptions.
            OnRubberManualComplete();
        }

        /// <summary>
        /// 胶料电子秤称量完成
        /// </summary>
        private void rubberScale_MeteringComplete(string ScaleType)
        {
            try
            {
                // The metering scale discharges while fewer than RubberSNum sections are in the
                // middle bucket (MiddleDischarge) and a section is waiting in Discharge. With
                // RubberSNum 1, one section in the bucket leaves the load on the scale.
                // Otherwise discharge is started later from OnRubberMiddleDischargeComplete.
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() < SystemClass.SystemSetting.RubberSNum)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                    {
                        rubberScale.DischargeRun();//胶料清料桶主机开始排料
                    }
                }



            }
            catch (Exception siex)
            {
                Log.GetIns().WriteErrorLog(siex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// 胶料电子秤排料完成
        /// </summary>
        private void rubberScale_DischargeComplete(string ScaleType)
        {
            try
            {
                // First tries to empty the middle bucket. This only acts when a Rubber request is
                // pending in RubberFeedingQueue and the process step is type 1. The next section
                // is then metered by the same rules as after auto completion.
                RubberDischargeRun();//胶料清料桶继续执行排料动作
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        wm => wm.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)//跳过该段，执行下一段配方
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                    {
                        rubberScale.MeteringRun();//胶料清料桶主机开始称量
                    }
                }
                else//否则查看当前工单是否全部生产完成
                {
                    // Batch rollover: with no downloaded section left, a new rubber batch is
                    // loaded only while CurrentRubberBatch is below FinishBatch.
                    if (CurrentRubberWorkOrder.CurrentRubberBatch < CurrentRubberWorkOrder.FinishBatch)//如果工单不为最后一批次
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            this.UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                            sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                                sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                rubberScale.MeteringRun();//胶料清料桶主机开始称量
                            }
                        }
                    }
                }
            }
            catch (Exception siex)
            {
                Log.GetIns().WriteErrorLog(siex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// 胶料电子秤中间桶排料完成
        /// </summary>
        private void rubberScale_MiddleDischargeComplete(string ScaleType)
        {
           
            // The virtual middle-discharge handler catches and logs its own exceptions.
            OnRubberMiddleDischargeComplete(ScaleType);
        }

        /// <summary>
        /// 处理胶料电子秤称量记录
        /// </summary>
        private void rubberScale_WeighingRecord(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            // Passes the rubber records unchanged to AddWeighingRecord.
            AddWeighingRecord(listWeighingRecordModels);
        }
        private void rubberScale_ScaleWeighingRecordBarcode(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            // Only the first record is used; an empty list passes null to both calls.
            AddRubberWeighingRealTimeValue(listWeighingRecordModels.FirstOrDefault());
            AddRubberValue(listWeighingRecordModels.FirstOrDefault());
        }
        #endregion

        #region 上层事件
        protected virtual void OnRubberCallComplete()
        {
            // Handles a rubber call request. While a middle discharge is running, the request is
            // only logged and dropped. In local mode it is acted on only during a type 1 step with
            // a section in MiddleDischarge; it is then queued once and discharged. In remote mode
            // it is queued before any other test, so OnMixerProcessRunComplete can replay it
            // later. The remote discharge runs only when the section's batch and section number
            // match the current process batch and step. With neither mode flag set, nothing
            // happens.
            try
            {
                if (SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge == true)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("启动胶料叫料讯号时，胶料正在排料中");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other);
                    // The request is dropped, not queued; RubberFeedingQueue is left as it is.
                    return;

                }
                if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type != 1)//如果当前工艺段为非胶料投入称量，则不能清料
                        return;
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                         sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        SectionFormulaModel middlURubberSecndModelDis = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (middlURubberSecndModelDis != null)
                        {
                            // The Contains check keeps a single Rubber entry, so a repeated local
                            // call while one is pending does not start a second discharge.
                            if (!RubberFeedingQueue.Select(
                            ln => ln.LineNo).Contains("Rubber"))
                            {
                                RubberFeedingQueue.Add(new CallSelectModel() { LineNo = "Rubber" });
                                RubberDischargeRun();
                            }
                        }

                    }
                }
                else if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    // Queued even when the current step is not type 1. The entry stays pending
                    // until a middle discharge or a manual completion clears it.
                    if (!RubberFeedingQueue.Select(
                            ln => ln.LineNo).Contains("Rubber"))
                    {
                        RubberFeedingQueue.Add(new CallSelectModel() { LineNo = "Rubber" });
                    }
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type != 1)//如果当前工艺段为非胶料投入称量，则不能清料
                        return;
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                         sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        SectionFormulaModel middlURubberSecndModelDis = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (middlURubberSecndModelDis != null)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("胶料当前批次:{0},工艺当前批次：{1}", middlURubberSecndModelDis.CurrentBatch, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            arrLog.Add(string.Format("胶料当前段:{0},工艺当前段：{1}", middlURubberSecndModelDis.Section, SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "process");
                            arrLog = new ArrayList();
                            arrLog.Add("主磅当前为远端叫料");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "0");
                            // Example: middle section batch 3, section 2 with process batch 3,
                            // step 2 starts the discharge. Process step 1 leaves the request
                            // queued for a later replay.
                            if (SystemClass.RealTimeValue.processNotify.CurrentBatch
                                == middlURubberSecndModelDis.CurrentBatch
                                && SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo == middlURubberSecndModelDis.Section)
                            {
                                // Unlike local mode, this call runs even when a Rubber entry was
                                // already queued.
                                RubberDischargeRun();
                            }
                        }

                    }
                }

            }
            catch (Exception scex)
            {
                Log.GetIns().WriteErrorLog(scex, Log.LogType.Common);
            }

        }

      
        /// <summary>
        /// Starts metering without the DownloadFormula/Discharge test that the event handlers apply
        /// before calling MeteringRun.
        /// </summary>
        protected virtual void OnRubberMeteringRun()
        {
            rubberScale.MeteringRun();//胶料清料桶主机开始称量
        }

        /// <summary>
        /// Starts a scale discharge without the middle-bucket count check used in
        /// rubberScale_MeteringComplete.
        /// </summary>
        protected virtual void OnRubberScaleDischargeRun()
        {
            rubberScale.DischargeRun();//胶料清料桶主机开始排料
        }

        /// <summary>
        /// 胶料排料
        /// </summary>
        protected virtual void OnRubberDischargeRun()
        {
            // Starts the middle-bucket discharge when three conditions hold: a request is pending,
            // the current process step is type 1, and a section is in MiddleDischarge.
            // isMiddleDischarge is then set, so OnRubberCallComplete ignores new calls until the
            // discharge completes. Without a pending request it returns silently; the other two
            // failures are logged.
            try
            {
                if (RubberFeedingQueue.Count > 0)
                {
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type != 1)//如果当前工艺段为非胶料投入称量，则不能清料
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("当前工艺非胶料排料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "0");
                        return;
                    }
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                     sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        SectionFormulaModel middlURubberSecndModelDis = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (middlURubberSecndModelDis != null)
                        {
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "0");
                            OnRubberMiddleDischargeRun();
                            // Set after the start call; OnRubberMiddleDischargeComplete clears it
                            // again.
                            SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                        }
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("胶料中间桶没有可排的胶料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "0");

                    }
                }

            }
            catch (Exception siex)
            {
                Log.GetIns().WriteErrorLog(siex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// In this class, called only from OnRubberDischargeRun after its queue, step type and
        /// section checks.
        /// </summary>
        protected virtual void OnRubberMiddleDischargeRun()
        {
            rubberScale.MiddleDischargeRun();//胶料清料桶主机开始排料
        }

        protected virtual void OnRubberMiddleDischargeComplete(string ScaleType)
        {
            // Finishes one middle-bucket cycle. It clears the pending request and the in-progress
            // flag, drops the finished section from the rubber order, and advances the mixer
            // process. It then restarts a scale discharge if a weighed section waits in Discharge.
            // The queue and flag are cleared even when no section was in MiddleDischarge.
            try
            {
                RubberFeedingQueue.Clear();
                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = false;
                SectionFormulaModel middlURubberSecndModel = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                        meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                if (middlURubberSecndModel != null)
                {
                    // Index 0 is removed rather than the entry found above, so the head of
                    // listRubberSectionFormulas is taken as the section that left the bucket.
                    CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAt(0);
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为本地端叫料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "0");

                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为远端端叫料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "0");
                    }
                    // The process advances only when a section was actually finished.
                    this.OnUpdateProcessStateAndNextProcess();

                }
                // This is the deferred scale discharge that rubberScale_MeteringComplete skipped
                // while the middle bucket held RubberSNum sections.
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(
                       sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("中间桶排料完成，计量磅需要排料，执行排料动作");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "0");

                    rubberScale.DischargeRun();
                }

            }
            catch (Exception siex)
            {
                Log.GetIns().WriteErrorLog(siex, Log.LogType.Common);
            }
        }

        protected virtual void OnRubberManualComplete()
        {
            // A manual operation ends any pending rubber request. In local mode during a type 1
            // step, the mixer process moves to its next step; in remote mode only the queue is
            // cleared.
            try
            {
                RubberFeedingQueue.Clear();
                if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 1)//如果当前工艺段为胶料投入称量，则执行下一工艺
                    {
                        OnUpdateProcessStateAndNextProcess();

                    }

                }
            }
            catch (Exception scex)
            {
                Log.GetIns().WriteErrorLog(scex, Log.LogType.Common);
            }
        }
        protected override void OnMixerProcessRun()
        {
            base.OnMixerProcessRun();

        }
        protected override void OnMixerProcessEnd()
        {
            // Decides after each mixer process whether production continues. Rubber counts as done
            // when FinishBatch is below CurrentRubberBatch, or equal to it with no sections left;
            // main counts as done when FinishBatch is at most CurrentBatch. Only when both are
            // done is the process state disposed and system-ready switched off. Otherwise the
            // process list is cleared and the mixer process starts again. Example: rubber
            // FinishBatch 3, CurrentRubberBatch 3, one section left, main done; rubber is not
            // done, so the process restarts.
            try
            {
                bool isRubberMaterialTurnNothingRun = false;
                bool isMainMaterialTurnNothingRun = false;

                if (this.CurrentRubberWorkOrder.FinishBatch < this.CurrentRubberWorkOrder.CurrentRubberBatch)
                {
                    isRubberMaterialTurnNothingRun = true;
                }
                else if (this.CurrentRubberWorkOrder.FinishBatch ==
                    this.CurrentRubberWorkOrder.CurrentRubberBatch)
                {
                    isRubberMaterialTurnNothingRun = CurrentRubberWorkOrder.listRubberSectionFormulas.Count == 0;
                }

                // Unlike the rubber side, the main side has no section-list test.
                if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                {
                    isMainMaterialTurnNothingRun = true;
                }


                if (isRubberMaterialTurnNothingRun == true && isMainMaterialTurnNothingRun == true)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("PC Ready 讯号 OFF 启动");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other);
                    SystemClass.RealTimeValue.processNotify.Dispose();
                    OnSystemReadyOFF();
                }
                else
                {
                    SystemClass.RealTimeValue.processNotify.ClearProcess();
                    OnMixerProcessRun();
                }
            }
            catch (Exception scex)
            {
                Log.GetIns().WriteErrorLog(scex, Log.LogType.Common);
            }
        }

        protected override void OnMixerProcessRunComplete()
        {
            // Reacts to the end of a mixer process step according to its type. Type 1 may replay a
            // pending rubber request in remote mode. Types 2 and 3 hand over to
            // MeteringCompleteDischargeJudge in either mode, and types 4 to 10 advance directly.
            // Any other type does nothing, so the process stays on this step.
            try
            {

                switch (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type)
                {
                    //胶料加料 
                    case 1:
                        arrLog = new ArrayList();
                        arrLog.Add("胶料工艺执行中，开始执行胶料排料动作 SSR");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "process");
                        // In local mode a type 1 step only logs here; the discharge starts from
                        // OnRubberCallComplete when the call arrives.
                        if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                        {
                            if (RubberFeedingQueue.Count > 0)
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("胶料工艺执行中，开始执行胶料排料动作,执行中间桶排料");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "process");
                                // Replays the call queued while the step was not yet type 1. This
                                // runs the remote branch again, including its batch and step
                                // match.
                                OnRubberCallComplete();
                            }
                            else
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("胶料工艺执行中，开始执行胶料排料动作,没有排料讯号");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "process");
                            }
                        }
                        break;
                    //主料加料
                    case 2:
                    case 3:
                        arrLog = new ArrayList();
                        arrLog.Add("主磅工艺执行中，开始执行主磅排料动作");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Other, "process");
                        // With neither mode flag set, the main scale is not told to discharge.
                        if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                        {
                            MeteringCompleteDischargeJudge(); //通知主机排料
                        }
                        else if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                        {
                            MeteringCompleteDischargeJudge();
                        }
                        break;
                    //炭黑
                    case 4:
                    //胶含
                    case 5:
                    //碎胶
                    case 6:
                    //铁棍
                    case 7:
                    //其他
                    case 8:
                    //静止
                    case 9:
                    //上辅机架开
                    case 10:
                        // These step types need no scale action, so the process advances at once.
                        this.OnUpdateProcessStateAndNextProcess();
                        break;
                }
            }
            catch (Exception scex)
            {
                Log.GetIns().WriteErrorLog(scex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// Called here after a middle discharge, after a local manual completion during a type 1
        /// step, and for steps of types 4 to 10.
        /// </summary>
        protected override void OnUpdateProcessStateAndNextProcess()
        {
            base.OnUpdateProcessStateAndNextProcess();

        }
        #endregion

    }
}
