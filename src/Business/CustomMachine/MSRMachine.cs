/*
 * Drives a rubber weighing scale alongside the mixer process run by MSMachine. On construction it
 * builds a RubberScales instance, subscribes to its completion events, and afterwards copies PLC
 * handshake property writes into that scale. Rubber sections in
 * CurrentRubberWorkOrder.listRubberSectionFormulas sit in the DownloadFormula, Discharge or
 * MiddleDischarge state, and the handlers decide what to start next by counting sections in each
 * state. RubberFeedingQueue marks a pending rubber call. A middle-bucket discharge starts only
 * while that call is pending and the current process step is RUBBER. In remote mode it also waits
 * until the process batch and step match the first MiddleDischarge section.
 */
#region Using Directives

using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.CustomScale;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Common;
using AutoScale.Common.ConvertHelper;
using AutoScale.Model;
using AutoScale.Model.AWS;
using DeviceService;
using DeviceService.DeviceCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;
using Log = Common.Log;

#endregion

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// A mixer machine that adds a rubber scale on top of MSMachine; the handlers below chain
    /// metering, metering-hopper discharge and middle-bucket discharge.
    /// </summary>
    public class MSRMachine : MSMachine
    {
        #region CallSelectModel
        /// <summary>
        /// Pending rubber calls. Every Add is guarded by a Contains check on "Rubber", so the list
        /// holds at most one entry. It is cleared on reset, on manual completion and when a middle
        /// discharge completes, and OnRubberDischargeRun does nothing while it is empty.
        /// </summary>
        protected List<CallSelectModel> RubberFeedingQueue = new List<CallSelectModel>();
        #endregion

        #region Scale Definition
        /// <summary>
        /// Maps each scale role to a PLC point name prefixed "Rubber"; RubberScales is built from
        /// this map.
        /// </summary>
        ScaleGroupParamModel rubberScaleGroupParamModel;
        RubberScales rubberScale;
        #endregion

        /// <summary>
        /// A static constructor runs once per type, before the first instance is created, so every
        /// MSRMachine looks up its default style under the CustomTemplate type key.
        /// </summary>
        static MSRMachine()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MSRMachine),
               new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        #region Constructors
        /// <summary>
        /// Runs the base setup first, then builds the rubber scale from the parameter map and
        /// subscribes its handlers.
        /// </summary>
        protected override void OnChildConstructors(DeviceService.Device.DeviceService deviceService)
        {
            base.OnChildConstructors(deviceService);
            #region Scale Constructors
            // RealTime is left empty and ScaleType is "0"; the object is passed to RubberScales as
            // built.
            rubberScaleGroupParamModel = new ScaleGroupParamModel()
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


            // The scale is given CurrentRubberWorkOrder, whose section list drives every decision
            // in the handlers below.
            rubberScale = new RubberScales(rubberScaleGroupParamModel, deviceService, CurrentRubberWorkOrder);

            // Call completion leads into the middle-bucket discharge logic, auto and discharge
            // completion restart metering, and metering completion may empty the metering hopper.
            rubberScale.AutoComplete += rubberScale_AutoComplete;
            rubberScale.CallComplete += rubberScale_CallComplete;
            rubberScale.MeteringComplete += rubberScale_MeteringComplete;
            rubberScale.DischargeComplete += rubberScale_DischargeComplete;
            rubberScale.WeighingRecord += rubberScale_WeighingRecord;
            rubberScale.ScaleWeighingRecordBarcode += rubberScale_ScaleWeighingRecordBarcode;
            rubberScale.MiddleDischargeComplete += rubberScale_MiddleDischargeComplete;
            rubberScale.ManualComplete += rubberScale_ManualComplete;

            #endregion
        }
        #endregion

        #region Override Methord
        /// <summary>
        /// Runs when the PLC signals run. It checks whether the first queued work order needs work
        /// from the process batch or from the rubber scale. If either started, it marks the machine
        /// RUNNING, reports order state 2 and starts the process chain; otherwise the ready signal
        /// is dropped.
        /// </summary>
        protected override void OnPLCRunning()
        {
            try
            {
                // With no queued work orders, the else branch below turns PC ready off and leaves
                // MState unchanged.
                if (listWorkOrders.Count > 0)
                {
                    bool NeedToStart = false;
                    //工艺
                    bool AutoState = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                    if (AutoState)
                    {
                        NeedToStart = true;
                        BatchStartMetering();
                    }

                    //胶料磅
                    if (SystemClass.SystemSetting.RubberScaleExist)
                    {
                        // The rubber work order is disposed and reloaded from the first order's
                        // WorkOrderNo on every run signal, before its sections are tested.
                        if (listWorkOrders.Count > 0)
                        {
                            CurrentRubberWorkOrder.Dispose();
                            UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }

                        // Metering starts only when a section waits in DownloadFormula and none
                        // sits in Discharge. For example, states [DownloadFormula, Discharge] skip
                        // metering, while [DownloadFormula, MiddleDischarge] start it. The
                        // completion handlers repeat this same two-part test.
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                NeedToStart = true;
                                rubberScale.MeteringRun();
                            }
                        }
                    }

                    // NeedToStart is true if either the batch formula or the rubber scale began
                    // metering. A failure in the start sequence is logged under PLC_AUTO and never
                    // reaches the outer catch.
                    if (NeedToStart)
                    {
                        try
                        {
                            MState = RunningState.RUNNING;
                            // The state update is sent only for the first queued work order.
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel()
                            {
                                OrderState = 2,
                                WorkOrderNo = listWorkOrders[0].WorkOrderNo
                            });

                            OnMixerProcessRun();
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC_AUTO);
                        }
                    }
                    else
                    {
                        // Nothing began metering, so the machine goes IDLE and PC ready is turned
                        // off.
                        MState = RunningState.IDLE;
                        OnSystemReadyOFF();
                    }
                }
                else
                {
                    OnSystemReadyOFF();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }

        /// <summary>
        /// Defers to the base handling for call A.
        /// </summary>
        protected override void OnCallA()
        {
            base.OnCallA();
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }

        /// <summary>
        /// Call B adds nothing beyond the base behaviour.
        /// </summary>
        protected override void OnCallB()
        {
            base.OnCallB();
        }

        /// <summary>
        /// The base reset runs first, then the rubber side is cleared: pending calls, scale state,
        /// the rubber and process notifications, and the rubber work order. An exception is logged,
        /// and the steps after the one that failed are skipped.
        /// </summary>
        protected override void OnSystemReset()
        {

            base.OnSystemReset();
            try
            {
                RubberFeedingQueue.Clear();
                rubberScale.Dispose();

                SystemClass.RealTimeValue.currentRubberNotify.Dispose();
                SystemClass.RealTimeValue.processNotify.Dispose();
                CurrentRubberWorkOrder.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }

        /// <summary>
        /// Records a finished batch count for a queued order, but only when it is the current
        /// process order or the current rubber order. Returns false if the order is not queued,
        /// matches neither current order, or anything throws. Example: for order "A" that is
        /// current on both sides, FinishBatch is set on the queue entry and on both current orders,
        /// and on the process side also on the live production batch.
        /// </summary>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            try
            {
                // FirstOrDefault means that if the same order number is queued twice, only the
                // first match is updated.
                CustomModel.WorkOrderModel dp_WorkOrder = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (dp_WorkOrder != null)
                {
                    // Both current orders can carry the same number, and in that case both are
                    // updated below.
                    if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO ||
                        CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                    {
                        dp_WorkOrder.FinishBatch = Batch;
                        dp_WorkOrder.isComplete = isComplete;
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
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {

                // The exception is swallowed without logging, so callers only see false.
                return false;
            }
        }
        #endregion

        #region Rubber Device
        /// <summary>
        /// Each rubber handshake property copies a written value into the matching rubberScale
        /// member before storing it in the base. Reads come only from the base.
        /// </summary>
        protected override bool RubberUploadStart
        {
            get
            {
                return base.RubberUploadStart;
            }
            set
            {
                rubberScale.H_RubberUpLoad.Start = value;
                base.RubberUploadStart = value;
            }
        }
        /// <summary>
        /// Same copying for the upload request flag.
        /// </summary>
        protected override bool RubberUploadRequest
        {
            get
            {
                return base.RubberUploadRequest;
            }
            set
            {
                rubberScale.H_RubberUpLoad.Request = value;
                base.RubberUploadRequest = value;
            }
        }
        /// <summary>
        /// Same copying for the call start flag.
        /// </summary>
        protected override bool RubberCallStart
        {
            get
            {
                return base.RubberCallStart;
            }
            set
            {
                rubberScale.H_RubberCall.Start = value;
                base.RubberCallStart = value;
            }
        }
        /// <summary>
        /// Same copying for the call request flag.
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
        /// <summary>
        /// The AUTO and MANUAL mode bits become the scale's device values.
        /// </summary>
        protected override bool Rubber_AUTO
        {
            get
            {
                return base.Rubber_AUTO;
            }
            set
            {
                rubberScale.rubberAuto.DeviceValue = value;
                base.Rubber_AUTO = value;
            }
        }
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
        /// The laser states go to the rubber notification object rather than to the scale.
        /// </summary>
        protected override bool RubberLaser
        {
            get
            {
                return base.RubberLaser;
            }
            set
            {
                SystemClass.RealTimeValue.currentRubberNotify.RubberLaser = value;
                base.RubberLaser = value;
            }
        }
        protected override bool RubberDeliverLaser
        {
            get
            {
                return base.RubberDeliverLaser;
            }
            set
            {
                SystemClass.RealTimeValue.currentRubberNotify.DeliverRubberLaser = value;
                base.RubberDeliverLaser = value;
            }
        }
        #endregion

        #region Scale Event
        /// <summary>
        /// Private event handlers go through this wrapper so they reach the overridable
        /// OnRubberDischargeRun.
        /// </summary>
        private void RubberDischargeRun()
        {
            OnRubberDischargeRun();
        }
        /// <summary>
        /// Call completion from the scale goes straight to the discharge decision logic.
        /// </summary>
        private void rubberScale_CallComplete(string ScaleType)
        {
            RubberProcessDischargeRun();
        }
        /// <summary>
        /// Decides whether a rubber call may start the middle-bucket discharge. Local mode needs a
        /// RUBBER step and a MiddleDischarge section; it then queues the call and discharges once.
        /// Remote mode always queues the call, but discharges only when the process batch and step
        /// number equal the first MiddleDischarge section's batch and section. If neither mode flag
        /// is set, nothing happens.
        /// </summary>
        private void RubberProcessDischargeRun()
        {
            try
            {
                //正在排料中  不做呼叫动作
                if (SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge)
                {
                    // The early return leaves RubberFeedingQueue untouched, so a call that arrives
                    // during a middle discharge is dropped, not queued.
                    arrLog = new ArrayList();
                    arrLog.Add("启动胶料叫料讯号时，胶料正在排料中");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In);
                    return;
                }
                //胶料磅处理
                if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    // In local mode a call outside a RUBBER step is ignored and not queued.
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type != (int)ProcessType.RUBBER)
                        return;

                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        SectionFormulaModel dp_SMS = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (dp_SMS != null)
                        {
                            // A pending "Rubber" entry blocks starting the discharge a second time
                            // for the same call.
                            if (!RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber"))
                            {
                                RubberFeedingQueue.Add(new CallSelectModel()
                                {
                                    LineNo = "Rubber",
                                });

                                RubberDischargeRun();
                            }
                        }
                    }
                }
                else if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {

                    // Remote calls are queued even outside a RUBBER step.
                    // OnMixerProcessRunComplete later replays them through this method when a
                    // RUBBER step completes.
                    if (!RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber"))
                    {
                        RubberFeedingQueue.Add(new CallSelectModel()
                        {
                            LineNo = "Rubber",
                        });
                    }
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == (int)ProcessType.RUBBER)
                    {
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                        {
                            SectionFormulaModel dp_SMS = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                            if (dp_SMS != null)
                            {
                                arrLog = new ArrayList();
                                arrLog.Add(string.Format("胶料当前批次:{0},工艺当前批次：{1}",
                                    dp_SMS.CurrentBatch, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                                arrLog.Add(string.Format("胶料当前段:{0},工艺当前段：{1}",
                                    dp_SMS.Section, SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo));
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "process");

                                arrLog = new ArrayList();
                                arrLog.Add("主磅当前为远端叫料");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "0");

                                // Example: process batch 3, step 5 against a section with
                                // CurrentBatch 3 and Section 5 discharges. Batch 3, step 4 leaves
                                // the call queued for a later replay.
                                if (SystemClass.RealTimeValue.processNotify.CurrentBatch == dp_SMS.CurrentBatch &&
                                    SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo == dp_SMS.Section)
                                {
                                    RubberDischargeRun();
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }
        /// <summary>
        /// Runs after an automatic scale cycle. If the hopper is free and a section waits in
        /// DownloadFormula, it meters again. If no section waits in DownloadFormula and
        /// CurrentRubberBatch is still below FinishBatch, it reloads the rubber formula for the
        /// first order and meters if that produced a DownloadFormula section.
        /// </summary>
        private void rubberScale_AutoComplete(string ScaleType)
        {
            try
            {

                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                    {
                        rubberScale.MeteringRun();
                    }

                }
                else
                {


                    // Example: CurrentRubberBatch 2 with FinishBatch 4 reloads the formula; 4 with
                    // 4 stops, leaving the remaining sections to the process side.
                    if (CurrentRubberWorkOrder.CurrentRubberBatch < CurrentRubberWorkOrder.FinishBatch)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }

                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                rubberScale.MeteringRun();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }
        /// <summary>
        /// A manual cycle drops any pending call. Only in local mode during a RUBBER step does it
        /// remove every section not in DownloadFormula and advance the process.
        /// </summary>
        private void rubberScale_ManualComplete(string ScaleType)
        {
            try
            {
                RubberFeedingQueue.Clear();
                //胶料磅处理
                if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == (int)ProcessType.RUBBER)
                    {

                        CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAll(meterState => meterState.meteringState != MeteringStateEnum.DownloadFormula);
                        OnUpdateProcessStateAndNextProcess();




                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }
        /// <summary>
        /// After metering finishes, the metering hopper is emptied only if fewer than RubberSNum
        /// sections are in MiddleDischarge and a section waits in Discharge. Example: with
        /// RubberSNum 1, one MiddleDischarge section blocks the discharge, while none lets it run.
        /// </summary>
        private void rubberScale_MeteringComplete(string ScaleType)
        {
            try
            {
                //中间桶不满足条件  不开门
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() >= SystemClass.SystemSetting.RubberSNum)
                {
                    return;
                }

                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                {
                    rubberScale.DischargeRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }

        }
        /// <summary>
        /// After the metering hopper empties, it first tries the middle-bucket discharge for any
        /// pending call, then refills the metering hopper by the same rules as
        /// rubberScale_AutoComplete.
        /// </summary>
        private void rubberScale_DischargeComplete(string ScaleType)
        {
            try
            {
                // The pending call is served before metering restarts, using the section list as
                // it stands at this point.
                RubberDischargeRun();

                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(wm => wm.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                    {
                        rubberScale.MeteringRun();
                    }
                }
                else
                {
                    if (CurrentRubberWorkOrder.CurrentRubberBatch < CurrentRubberWorkOrder.FinishBatch)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }

                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                rubberScale.MeteringRun();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }
        /// <summary>
        /// Goes through the overridable method so subclasses can change what happens after the
        /// middle bucket empties.
        /// </summary>
        private void rubberScale_MiddleDischargeComplete(string ScaleType)
        {
            OnRubberMiddleDischargeComplete(ScaleType);
        }

        /// <summary>
        /// Weighing records from the scale are passed unchanged to AddWeighingRecord.
        /// </summary>
        void rubberScale_WeighingRecord(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            AddWeighingRecord(listWeighingRecordModels);
        }
        /// <summary>
        /// Only the first record feeds the live value and the rubber value; an empty list passes
        /// null to both.
        /// </summary>
        void rubberScale_ScaleWeighingRecordBarcode(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            AddRubberWeighingRealTimeValue(listWeighingRecordModels.FirstOrDefault());
            AddRubberValue(listWeighingRecordModels.FirstOrDefault());
        }
        #endregion

        #region Scale Method

        /// <summary>
        /// Overridable wrapper that starts scale metering.
        /// </summary>
        protected virtual void OnRubberMeteringRun()
        {
            rubberScale.MeteringRun();

        }
        /// <summary>
        /// Overridable wrapper that starts the metering-hopper discharge.
        /// </summary>
        protected virtual void OnRubberScaleDischargeRun()
        {
            rubberScale.DischargeRun();
        }

        /// <summary>
        /// Starts the middle-bucket discharge only when a call is pending, the current step is
        /// RUBBER and a MiddleDischarge section exists. Setting isMiddleDischarge afterwards makes
        /// RubberProcessDischargeRun ignore further calls until OnRubberMiddleDischargeComplete
        /// clears it.
        /// </summary>
        protected virtual void OnRubberDischargeRun()
        {
            try
            {
                if (RubberFeedingQueue.Count > 0)
                {
                    #region 胶料磅处理

                    //如果当前工艺步序中含有中间桶排料步序   开始执行　胶料磅排料动作
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type != (int)ProcessType.RUBBER)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("当前工艺非胶料排料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "0");
                        return;
                    }
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        SectionFormulaModel dp_SMS = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (dp_SMS != null)
                        {
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "0");
                            OnRubberMiddleDischargeRun();
                            SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                        }
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("胶料中间桶没有可排的胶料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "0");
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }

        /// <summary>
        /// Overridable hook that starts the middle-bucket discharge on the scale.
        /// </summary>
        protected virtual void OnRubberMiddleDischargeRun()
        {
            rubberScale.MiddleDischargeRun();
        }

        /// <summary>
        /// Clears the pending call and the discharging flag first so a new call can be accepted. It
        /// then consumes one section and advances the process, and finally lets the metering hopper
        /// discharge if a section waits in Discharge.
        /// </summary>
        protected virtual void OnRubberMiddleDischargeComplete(string ScaleType)
        {
            try
            {
                RubberFeedingQueue.Clear();
                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = false;
                //胶料磅处理
                SectionFormulaModel dp_SMS = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                if (dp_SMS != null)
                {
                    // Removes the list's first entry once a MiddleDischarge section exists; the
                    // branches below differ only in the log text for local or remote main-scale
                    // mode.
                    CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAt(0);
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为本地端叫料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "0");

                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为远端端叫料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "0");
                    }
                    OnUpdateProcessStateAndNextProcess();

                }

                // The middle bucket has just emptied, so a section waiting in Discharge is dropped
                // now instead of waiting for the next metering completion.
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("中间桶排料完成，计量磅需要排料，执行排料动作");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "0");
                    rubberScale.DischargeRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }
        #endregion

        #region 工艺运作
        /// <summary>
        /// Adds nothing to the base process run.
        /// </summary>
        protected override void OnMixerProcessRun()
        {
            base.OnMixerProcessRun();

        }

        /// <summary>
        /// Ends the order only when both sides are done: rubber batches have reached FinishBatch
        /// with no sections left, and process batches have reached FinishBatch. Otherwise the
        /// process list is cleared and the chain restarted. Example: process 5 of 5 with one rubber
        /// section still listed keeps running.
        /// </summary>
        protected override void OnMixerProcessEnd()
        {

            try
            {
                bool RubberEnd = false;
                bool NormalEnd = false;
                // The rubber side counts as finished only when FinishBatch is at or below
                // CurrentRubberBatch and the section list is empty.
                if (CurrentRubberWorkOrder.FinishBatch <= CurrentRubberWorkOrder.CurrentRubberBatch)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Count == 0)
                    {
                        RubberEnd = true;
                    }
                }
                if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                {
                    NormalEnd = true;
                }

                if (RubberEnd && NormalEnd)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("PC Ready 讯号 OFF 启动");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In);


                    SystemClass.RealTimeValue.processNotify.Dispose();
                    OnSystemReadyOFF();
                }
                else
                {
                    SystemClass.RealTimeValue.processNotify.ClearProcess();
                    OnMixerProcessRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }

        /// <summary>
        /// Branches on the type of the step that just ran. Rubber steps may replay a pending remote
        /// call, weighing steps start the main-scale middle discharge, and the listed transport and
        /// mixing types advance straight to the next step. Any other type does nothing.
        /// </summary>
        protected override void OnMixerProcessRunComplete()
        {
            try
            {
                switch (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type)
                {

                    case (int)ProcessType.RUBBER:
                        //中间桶工艺
                        arrLog = new ArrayList();
                        arrLog.Add("胶料工艺执行中，开始执行胶料排料动作 MSR");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "process");
                        // In local mode nothing happens here; local calls act when they arrive in
                        // RubberProcessDischargeRun.
                        if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                        {
                            if (RubberFeedingQueue.Count > 0)
                            {
                                //远端手动
                                arrLog = new ArrayList();
                                arrLog.Add("胶料工艺执行中，开始执行胶料排料动作,执行中间桶排料");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "process");
                                RubberProcessDischargeRun();
                            }
                            else
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("胶料工艺执行中，开始执行胶料排料动作,没有排料讯号");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "process");
                            }
                        }
                        break;
                    case (int)ProcessType.NET_WEIGHT:
                    case (int)ProcessType.GROSS_WEIGHT:
                        //计量工艺
                        arrLog = new ArrayList();
                        arrLog.Add("主磅工艺执行中，开始执行主磅排料动作");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login_In, "process");
                        // Remote and local modes both call MiddleStartDischarge; with neither flag
                        // set, the step is not discharged.
                        if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                        {
                            //远端叫料
                            MiddleStartDischarge();
                        }
                        //本地
                        else if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                        {
                            //本端手动
                            MiddleStartDischarge();
                        }
                        break;
                    case (int)ProcessType.BANBURY_OPEN:
                    case (int)ProcessType.BANBURY_CLOSE:
                    case (int)ProcessType.MIDDLE:
                    case (int)ProcessType.EXTENDED:
                    case (int)ProcessType.FALServeO:
                    case (int)ProcessType.REFINE:
                    case (int)ProcessType.BATCHING_CURD:
                        //天车工艺、冷却送出、炼胶工艺、延伸工艺、复捏工艺
                        OnUpdateProcessStateAndNextProcess();
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }

        /// <summary>
        /// Adds nothing to the base step advance.
        /// </summary>
        protected override void OnUpdateProcessStateAndNextProcess()
        {
            base.OnUpdateProcessStateAndNextProcess();
        }
        #endregion
    }
}
