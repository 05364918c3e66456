/*
 * Drives a rubber scale on top of SP_ML_Machine. It builds a RubberScales instance over the device
 * service and the current rubber work order, subscribes to its completion events, and starts the
 * first queued work order when the PLC reports running. PLC flag setters pass each value to the
 * scale's handshakes or to the shared rubber notify object before storing it in the base. The
 * handlers only read the meteringState of each section in
 * CurrentRubberWorkOrder.listRubberSectionFormulas to choose the next step. Metering starts when a
 * section waits in DownloadFormula and none is in Discharge. The scale discharges while the middle
 * bucket holds fewer than RubberSNum sections. A rubber call releases a MiddleDischarge section
 * into the mixer, after which the head of the list is removed, and callSelectsModels marks that
 * call as pending until a completion or reset clears it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using Common;
using Common.CommonControl;
using Common.CommonMethod.ClassMethod;
using DeviceService.Device;
using System.Timers;
using AutoWeighingSystem.Business.PropertyUI;
using AutoScale.Model;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.CustomScale;
using AutoWeighingSystem.Business.CustomModel;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// Every override here either calls the base member first or also stores the value in the base,
    /// so the base behaviour is kept and rubber handling is added on top.
    /// </summary>
    public class SP_ML_RMachine : SP_ML_Machine
    {
        public SP_ML_RMachine()
            : base()
        {

        }

        #region //注册自定义控件 - 1、加载时将对于ControlTemplate改为CustomTemplate

        /// <summary>
        /// Points DefaultStyleKey at the CustomTemplate type, so WPF resolves this control's
        /// default style under that key instead of one keyed by SP_ML_RMachine; a static
        /// constructor runs once for the type before any instance exists.
        /// </summary>
        static SP_ML_RMachine()
        {
            // OverrideMetadata to force the element to re-evaluate which style it should use.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SP_ML_RMachine), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        #endregion

        #region //构造函数

        /// <summary>
        /// Holds the set of rubber-prefixed keys handed to the RubberScales instance in
        /// OnChildConstructors.
        /// </summary>
        private ScaleGroupParamModel rubberScaleGroupParamModel;
        /// <summary>
        /// Created in OnChildConstructors; the PLC setters below dereference it outside any try, so
        /// they throw if they run before OnChildConstructors has.
        /// </summary>
        private RubberScales rubberScale;
        #region // 胶料筒仓

        /// <summary>
        /// Calls the base first, then builds the key set, creates the scale on the same device
        /// service as the base, and subscribes each scale event to a handler below.
        /// </summary>
        protected override void OnChildConstructors(DeviceService.Device.DeviceService deviceService)
        {
            base.OnChildConstructors(deviceService);
            //胶料秤组
            #region //胶料秤组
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
                ScanBarcodeStart = "RubberScanBarcodeStart"
            };
            rubberScale = new RubberScales(rubberScaleGroupParamModel, deviceService, CurrentRubberWorkOrder);
            // Each event goes to a private handler that either forwards to a virtual On... method
            // or picks the next metering or discharge step from the section states.
            rubberScale.AutoComplete += new RubberScales.ScaleEventArgs(rubberScale_AutoComplete);
            rubberScale.CallComplete += new RubberScales.ScaleEventArgs(rubberScale_CallComplete);
            rubberScale.MeteringComplete += new RubberScales.ScaleEventArgs(rubberScale_MeteringComplete);
            rubberScale.DischargeComplete += new RubberScales.ScaleEventArgs(rubberScale_DischargeComplete);
            rubberScale.WeighingRecord += new RubberScales.WeighingRecordEventArgs(rubberScale_WeighingRecord);
            rubberScale.ScaleWeighingRecordBarcode += new RubberScales.WeighingRecordEventArgs(rubberScale_ScaleWeighingRecordBarcode);
            rubberScale.MiddleDischargeComplete += new RubberScales.ScaleEventArgs(rubberScale_MiddleDischargeComplete);
            rubberScale.ManualComplete += new RubberScales.ScaleEventArgs(rubberScale_ManualComplete);
            #endregion
        }

        #endregion


        #endregion

        #region //重写父类----------

        #region //开始投料检测

        /// <summary>
        /// Starts the first queued work order. It updates the batch formula for the order's line
        /// and, when the rubber scale is enabled, reloads the rubber formula. The machine goes
        /// RUNNING and the order is marked state 2 if either of them started; otherwise it goes
        /// IDLE and the ready signal is turned off. Example: the batch formula update fails, but a
        /// rubber section waits in DownloadFormula with none in Discharge, so only the rubber scale
        /// meters and the order still starts.
        /// </summary>
        protected override void OnPLCRunning()
        {
            bool isUpdate;
            bool issuccess;
            try
            {
                base.OnPLCRunning();
                if (listWorkOrders.Count > 0)
                {
                    isUpdate = false;
                    // isUpdate records whether anything started; a successful batch formula update
                    // starts batch metering at once.
                    issuccess = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                    if (issuccess == true)
                    {
                        isUpdate = true;
                        BatchStartMetering();
                    }
                    if (SystemClass.SystemSetting.RubberScaleExist == true)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            // Dispose runs before UpdateRubberFormula reloads the sections for the
                            // first order, so the checks below read the state that reload leaves.
                            CurrentRubberWorkOrder.Dispose();
                            UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        // Metering starts only when a section waits for its formula and none is in
                        // Discharge, the same guard the completion handlers apply before
                        // MeteringRun.
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.DownloadFormula)).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.Discharge)).Count() == 0)
                            {
                                #region
                                isUpdate = true;
                                rubberScale.MeteringRun();
                                #endregion
                            }
                        }
                    }
                    if (isUpdate == true)
                    {
                        // Errors while switching to RUNNING are logged as normal errors here and
                        // do not reach the outer handler.
                        try
                        {
                            MState = RunningState.RUNNING;
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel()
                            {
                                OrderState = 2,
                                WorkOrderNo = listWorkOrders[0].WorkOrderNo
                            });
                            OnMixerProcessRun();
                        }
                        catch (Exception exz)
                        { Log.GetIns().WriteErrorLog(exz, Log.LogType.Normal_Errors); }
                    }
                    else
                    {
                        MState = RunningState.IDLE;
                        OnSystemReadyOFF();
                    }
                }
                else
                {
                    // With no queued order only the ready signal is turned off; MState is left
                    // unchanged.
                    OnSystemReadyOFF();
                }

            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }

        }

        #endregion

        /// <summary>
        /// 系统复位
        /// </summary>
        protected override void OnSystemReset()
        {
            // The base reset runs outside the try, so its exceptions propagate. The rubber cleanup
            // after it is logged on failure, and a failure in one step skips the steps after it.
            base.OnSystemReset();
            try
            {
                // Emptying the call list lets the next call completion start a middle discharge
                // again.
                callSelectsModels.Clear();
                rubberScale.Dispose();
                SystemClass.RealTimeValue.currentRubberNotify.Dispose();
                CurrentRubberWorkOrder.Dispose();
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }
        #region //开始投料检测

        /// <summary>
        /// After the base call, loads the mixer process steps for every queued order in one query.
        /// Only the first table is converted, and it is assigned to the first order alone before
        /// the process display list is rebuilt from it.
        /// </summary>
        protected override void OnGetWorkOrder(string[] strLineNo)
        {
            try
            {
                base.OnGetWorkOrder(strLineNo);
                if (listWorkOrders.Count > 0)
                {
                    // The query receives all queued work order numbers and the configured
                    // language.
                    DataSet mixerProcessds = b_Process.GetWorkOrderMixerProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(), SystemClass.SystemSetting.Language);
                    if (mixerProcessds.Tables.Count > 0)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            listWorkOrders[0].listMixerProcessModels = chMixerProcessModel.ConvertToList(mixerProcessds.Tables[0]);
                            UpdateWorkProcessDetail();
                        }

                    }
                }

            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }
        /// <summary>
        /// Replaces the shared process detail list with a copy of the first order's mixer steps,
        /// each set to ProcessContinue and state 0; when the steps are null, the previous list is
        /// kept. listWorkOrders[0] is read without a count check, so an empty list raises an index
        /// error that is caught and logged; OnGetWorkOrder calls it only after checking the count.
        /// </summary>
        protected virtual void UpdateWorkProcessDetail()
        {
            try
            {
                if (listWorkOrders[0].listMixerProcessModels != null)
                {
                    // A new list is assigned instead of clearing the old one, so steps from an
                    // earlier order never mix with the new ones.
                    SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails = new List<WorkOrderProcessNotify>();
                    WorkOrderProcessNotify processNotify;
                    foreach (var item in listWorkOrders[0].listMixerProcessModels)
                    {
                        processNotify = new WorkOrderProcessNotify();
                        processNotify.Condition = item.Condition;
                        processNotify.ConfigCode = item.ConfigCode;
                        processNotify.DownTime = item.DownTime;
                        processNotify.MixingTime = item.MixingTime;
                        processNotify.Pressure = item.Pressure;
                        processNotify.processExecute = ProcessExecute.ProcessContinue;
                        processNotify.ProcessMassage = item.ProcessMassage;
                        processNotify.ProcessState = 0;
                        processNotify.SN = item.SN;
                        processNotify.Speed = item.Speed;
                        processNotify.StepNo = item.StepNo;
                        processNotify.Temperature = item.Temperature;
                        processNotify.TippingBucketTime = item.TippingBucketTime;
                        processNotify.Type = item.Type;
                        processNotify.UpTime = item.UpTime;
                        processNotify.WorkOrderNo = item.WorkOrderNo;
                        SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Add(processNotify);
                    }
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }

        #endregion

        #region //投料

        #region PLC投料变量
        /// <summary>
        /// 胶料投料开始
        /// </summary>
        protected override bool RubberUploadStart
        {
            get
            {
                return base.RubberUploadStart;
            }
            // The scale's upload handshake gets the value before the base stores it; the getter
            // returns only the base value.
            set
            {
                rubberScale.H_RubberUpLoad.Start = value;
                base.RubberUploadStart = value;
            }
        }

        /// <summary>
        /// 胶料投料请求
        /// </summary>
        protected override bool RubberUploadRequest
        {
            get
            {
                return base.RubberUploadRequest;
            }
            // Same order as the other setters: scale handshake first, then base.
            set
            {
                rubberScale.H_RubberUpLoad.Request = value;
                base.RubberUploadRequest = value;
            }
        }

        /// <summary>
        /// 胶料叫料上升开始
        /// </summary>
        protected override bool RubberCallStart
        {
            get
            {
                return base.RubberCallStart;
            }
            // Feeds the call handshake of the scale, then the base.
            set
            {
                rubberScale.H_RubberCall.Start = value;
                base.RubberCallStart = value;
            }
        }

        /// <summary>
        /// 胶料叫料上升请求
        /// </summary>
        protected override bool RubberCallRequest
        {
            get
            {
                return base.RubberCallRequest;
            }
            // Feeds the call request of the scale, then the base.
            set
            {
                rubberScale.H_RubberCall.Request = value;
                base.RubberCallRequest = value;
            }
        }
        /// <summary>
        /// 胶料回转秤自动
        /// </summary>
        protected override bool Rubber_AUTO
        {
            get
            {
                return base.Rubber_AUTO;
            }
            // The scale's auto device value follows this PLC flag.
            set
            {
                rubberScale.rubberAuto.DeviceValue = value;
                base.Rubber_AUTO = value;
            }
        }

        /// <summary>
        /// 胶料回转秤手动位
        /// </summary>
        protected override bool Rubber_MANUAL
        {
            get
            {
                return base.Rubber_MANUAL;
            }
            // The scale's manual device value follows this PLC flag.
            set
            {
                rubberScale.rubberManual.DeviceValue = value;
                base.Rubber_MANUAL = value;
            }
        }
        /// <summary>
        /// 胶料投料激光
        /// </summary>
        protected override bool RubberLaser
        {
            get
            {
                return base.RubberLaser;
            }
            // Laser state goes to the shared rubber notify object rather than the scale, then to
            // the base.
            set
            {
                SystemClass.RealTimeValue.currentRubberNotify.RubberLaser = value;
                base.RubberLaser = value;
            }
        }
        /// <summary>
        /// 胶料卸料激光
        /// </summary>
        protected override bool RubberDeliverLaser
        {
            get
            {
                return base.RubberDeliverLaser;
            }
            // Discharge laser state is mirrored to DeliverRubberLaser on the shared notify object.
            set
            {
                SystemClass.RealTimeValue.currentRubberNotify.DeliverRubberLaser = value;
                base.RubberDeliverLaser = value;
            }
        }
        #endregion

        #region //胶料投料方法
        /// <summary>
        /// The handlers in this class reach the virtual discharge step through this method, so an
        /// override of OnRubberDischargeRun applies to both the call completion and the scale
        /// discharge completion.
        /// </summary>
        private void RubberDischargeRun()
        {
            OnRubberDischargeRun();
        }
        #endregion

        #region//计量检测块

        private void rubberScale_CallComplete(string ScaleType)
        {
            try
            {
                OnRubberCallComplete();
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }

        /// <summary>
        /// On auto completion, if no section waits for a formula and batches remain, the rubber
        /// formula is reloaded for the first order. Metering then starts if a section waits and
        /// none is in Discharge. Example: CurrentRubberBatch 3 with FinishBatch 5 reloads the
        /// formula, while 5 and 5 leave the scale idle.
        /// </summary>
        private void rubberScale_AutoComplete(string ScaleType)
        {
            try
            {
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.DownloadFormula)).Count() == 0)
                {
                    if (CurrentRubberWorkOrder.CurrentRubberBatch < CurrentRubberWorkOrder.FinishBatch)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.DownloadFormula)).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.Discharge)).Count() == 0)
                            {
                                rubberScale.MeteringRun();
                            }
                        }
                    }
                }
                else
                {
                    // Sections already wait, so no reload is done; the scale meters only once no
                    // section is held in Discharge.
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.Discharge)).Count() == 0)
                    {
                        rubberScale.MeteringRun();
                    }

                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }

        private void rubberScale_ManualComplete(string ScaleType)
        {
            OnRubberManualComplete();
        }

        private void rubberScale_MeteringComplete(string ScaleType)
        {
            try
            {
                // The scale discharges into the middle bucket while fewer than RubberSNum sections
                // are in it (MiddleDischarge) and a section sits in Discharge. With RubberSNum 1 and
                // one section in the bucket, the scale keeps its load until the bucket has emptied.
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.MiddleDischarge)).Count() < SystemClass.SystemSetting.RubberSNum)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.Discharge)).Count() > 0)
                    {
                        // When the bucket is full the scale keeps its load;
                        // OnRubberMiddleDischargeComplete calls DischargeRun later if a section is
                        // still in Discharge.
                        rubberScale.DischargeRun();
                    }
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }

        /// <summary>
        /// After the scale empties into the middle bucket, a pending rubber call is served first.
        /// The scale then meters the next waiting section or, when none waits and batches remain,
        /// reloads the formula in the same way as auto completion.
        /// </summary>
        private void rubberScale_DischargeComplete(string ScaleType)
        {
            try
            {
                // OnRubberDischargeRun does nothing unless a rubber call is recorded in
                // callSelectsModels.
                RubberDischargeRun();
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((wm => wm.meteringState == MeteringStateEnum.DownloadFormula)).Count() > 0)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.Discharge)).Count() == 0)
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
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.DownloadFormula)).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.Discharge)).Count() == 0)
                            {
                                rubberScale.MeteringRun();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }

        private void rubberScale_MiddleDischargeComplete(string ScaleType)
        {
            OnRubberMiddleDischargeComplete(ScaleType);
        }

        private void rubberScale_WeighingRecord(string ScaleType, List<AutoScale.Model.AWS.WeighingRecordModel> listWeighingRecordModels)
        {
            // Scale weighing records are passed on unchanged to the shared record list.
            AddWeighingRecord(listWeighingRecordModels);
        }

        private void rubberScale_ScaleWeighingRecordBarcode(string ScaleType, List<AutoScale.Model.AWS.WeighingRecordModel> listWeighingRecordModels)
        {
            // Only the first record is used; an empty list passes the default value to both
            // methods.
            AddRubberWeighingRealTimeValue(listWeighingRecordModels.FirstOrDefault());
            AddRubberValue(listWeighingRecordModels.FirstOrDefault());
        }

        #endregion

        #endregion

        #region//投料方法
        /// <summary>
        /// Flags a pending rubber call. OnRubberCallComplete adds at most one "Rubber" entry, and
        /// middle discharge completion, manual completion and reset clear it.
        /// </summary>
        protected List<CallSelectModel> callSelectsModels = new List<CallSelectModel>();
        #region//胶料投料方法
        /// <summary>
        /// pk胶料投料完成方法
        /// </summary>
        protected virtual void OnRubberCallComplete()
        {
            try
            {
                // A call is served only when the main scale is local and a section is in
                // MiddleDischarge; otherwise it is dropped, not queued.
                if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal == true)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.MiddleDischarge)).Count() > 0)
                    {
                        SectionFormulaModel sectionFormulaModel = CurrentRubberWorkOrder.listRubberSectionFormulas.Where((meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge)).FirstOrDefault();
                        if (sectionFormulaModel != null)
                        {
                            // The "Rubber" entry stops repeated call signals from starting a
                            // second middle discharge; because it is added before
                            // RubberDischargeRun, OnRubberDischargeRun sees a non-empty list and
                            // goes ahead.
                            if (!(callSelectsModels.Select(ln => ln.LineNo).Contains("Rubber")))
                            {
                                callSelectsModels.Add(new CallSelectModel()
                                {
                                    LineNo = "Rubber",
                                });
                                RubberDischargeRun();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }

        /// <summary>
        /// Starts metering directly, without the DownloadFormula and Discharge checks that the
        /// event handlers apply.
        /// </summary>
        protected virtual void OnRubberMeteringRun()
        {
            rubberScale.MeteringRun();
        }

        /// <summary>
        /// Starts the scale discharge directly, without the RubberSNum bucket check used in the
        /// metering completion handler.
        /// </summary>
        protected virtual void OnRubberScaleDischargeRun()
        {
            rubberScale.DischargeRun();
        }

        /// <summary>
        /// Runs the middle discharge for a recorded call when a section is in MiddleDischarge and
        /// the main scale is local. With no recorded call it does nothing, with no MiddleDischarge
        /// section it only logs that the bucket is empty, and with a remote main scale it does
        /// nothing.
        /// </summary>
        protected virtual void OnRubberDischargeRun()
        {
            try
            {
                if (callSelectsModels.Count > 0)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.MiddleDischarge)).Count() > 0)
                    {
                        SectionFormulaModel sectionFormulaModel = CurrentRubberWorkOrder.listRubberSectionFormulas.Where((meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge)).FirstOrDefault();
                        if (sectionFormulaModel != null)
                        {
                            if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal == true)
                            {
                                arrLog = new System.Collections.ArrayList();
                                arrLog.Add("主磅当前为本地端叫料");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.BarcodeScanningLog, "0");
                                OnRubberMiddleDischargeRun();
                                // Set after the discharge has started and cleared in
                                // OnRubberMiddleDischargeComplete.
                                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                            }
                        }
                    }
                    else
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("胶料中间桶没有可排的胶料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.BarcodeScanningLog, "0");
                    }
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }

        #region//胶料中排
        protected virtual void OnRubberMiddleDischargeRun()
        {
            rubberScale.MiddleDischargeRun();
        }

        /// <summary>
        /// Clears the call and the isMiddleDischarge flag and drops the section that went into the
        /// mixer. It then advances the mixer process when the current step is of type 1, and lets a
        /// scale held full by the metering completion discharge into the emptied bucket.
        /// </summary>
        protected virtual void OnRubberMiddleDischargeComplete(string ScaleType)
        {
            try
            {
                callSelectsModels.Clear();
                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = false;
                SectionFormulaModel sectionFormulaModel = CurrentRubberWorkOrder.listRubberSectionFormulas.Where((meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge)).FirstOrDefault();
                if (sectionFormulaModel != null)
                {
                    // RemoveAt(0) drops the list's first entry, not the matched section, so it
                    // relies on the MiddleDischarge section being at the head of the list.
                    CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAt(0);
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal == true)
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为本地端叫料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.BarcodeScanningLog, "0");
                    }
                    // 胶料已投入密炼机：胶料工艺步骤完成，执行下一工艺（同手动完成）
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 1)
                    {
                        OnUpdateProcessStateAndNextProcess();
                    }
                }
                // A section still in Discharge means the scale kept its load while the bucket was
                // full; it can discharge now.
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where((sms => sms.meteringState == MeteringStateEnum.Discharge)).Count() > 0)
                {
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("中间桶排料完成，计量磅需要排料，执行排料动作");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.BarcodeScanningLog, "0");
                    rubberScale.DischargeRun();
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }

        #endregion

        #region//胶料手动计量
        /// <summary>
        /// Clears the call flag. When the main scale is local and the current process step is of
        /// type 1, the process moves on, as it does after a middle discharge.
        /// </summary>
        protected virtual void OnRubberManualComplete()
        {
            try
            {
                callSelectsModels.Clear();
                if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal == true)
                {
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 1)
                    {
                        OnUpdateProcessStateAndNextProcess();
                    }
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Require_Attention); }
        }
        #endregion
        #endregion

        #endregion
        #endregion
    }
}
