/*
 * 机台（CustomMachine 的 *Machine）的基类：一个启动按钮的控件（Themes/Generic.xaml 的 PART_ButtonStart），
 * 连接配料秤站台（MasterScale01）的 PLC。建构时建立主磅、副磅、液磅，再调用 OnChildConstructors 让子类建立
 * 胶料磅、密炼机等；PLC 讯号（运转中、叫料 A/B、本地/远端、自动/手动、胶料交握）与磅秤的完成回报分别调用
 * 对应的 On 方法，子类覆写这些方法实现各机台的流程。工单经 B_WorkOrder 载入并分组，称量记录经 B_WeighingRecord
 * 写入。密炼工艺按 RealTimeValue.processNotify 的步骤清单逐步执行（OnMixerProcessRun → OnMixerProcessRunComplete →
 * OnUpdateProcessStateAndNextProcess … → OnMixerProcessEnd）。PLC 讯号的回报在站台轮询的背景线程上依序调用。
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AutoScale.BLL.AWS;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.CustomScale;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.Scales;
using global::DeviceService.Handshake;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;
using Log = global::Common.Log;

namespace AutoWeighingSystem.Business.CustomMachine
{
    [TemplatePart(Name = "PART_ButtonStart", Type = typeof(Button))]
    public class CustomTemplate : ContentControl
    {
        #region 事件（主窗口处理）
        public delegate void RefreshScheduleEventArgs();
        public delegate void WorkBatchEventArgs();
        public delegate void MaterialMeterChangeEventArgs(string MaterialNo, decimal MaterialWeight, int Batch);
        /// <summary>
        /// 工单队列改变
        /// </summary>
        public event RefreshScheduleEventArgs RefreshSchedule;
        /// <summary>
        /// 当前批次配方改变
        /// </summary>
        public event WorkBatchEventArgs UpdateWorkBatch;
        /// <summary>
        /// 主机物料称量记录
        /// </summary>
        public event MaterialMeterChangeEventArgs HostMaterialChange;
        /// <summary>
        /// 胶料称量记录
        /// </summary>
        public event MaterialMeterChangeEventArgs RubberMaterialChange;
        #endregion

        #region 字段
        /// <summary>
        /// 站台名称（设备设定）
        /// </summary>
        protected string StationName = "MasterScale01";
        private StationSignals station;
        private PCRequestHandshake H_Restart;
        private PCRequestHandshake H_MeteringStop;
        private PCRequestHandshake H_DischargeComplete;
        private Button btnStart;

        protected ArrayList arrLog;
        /// <summary>
        /// 线体号（系统设定 LineNo）
        /// </summary>
        protected string[] strLineNo = new string[0];
        /// <summary>
        /// 管道号 NO.01 ~ NO.12
        /// </summary>
        protected string[] strConduitNo = new string[12];
        /// <summary>
        /// 当前生产的工单（本批次）
        /// </summary>
        protected WorkOrderModel CurrentWorkOrder = new WorkOrderModel();
        /// <summary>
        /// 胶料的工单（胶料段队列 listRubberSectionFormulas）
        /// </summary>
        protected WorkOrderModel CurrentRubberWorkOrder = new WorkOrderModel();
        /// <summary>
        /// 排队中的工单
        /// </summary>
        protected List<WorkOrderModel> listWorkOrders = new List<WorkOrderModel>();
        /// <summary>
        /// 供料叫料队列
        /// </summary>
        protected List<CallSelectModel> FeedingSelectQueue = new List<CallSelectModel>();
        /// <summary>
        /// 排料的段
        /// </summary>
        protected int AutoScaleStep = 0;
        protected MainScales HostScale;
        protected MainScales DeputyScale;
        protected MainScales LiquidScale;
        /// <summary>
        /// 站台当前状态（PLC 断线时为 Error，MState 保留断线前的状态）
        /// </summary>
        protected RunningState runningState = RunningState.Error;
        protected B_WorkOrder b_WorkOrder = new B_WorkOrder();
        protected B_Process b_Process = new B_Process();
        protected B_WeighingRecord b_WeighingRecord = new B_WeighingRecord();
        protected global::Common.ConvertHelper<FormulaDetailModel> chFormulaDetailModel = new global::Common.ConvertHelper<FormulaDetailModel>();
        protected global::Common.ConvertHelper<MixerProcessModel> chMixerProcessModel = new global::Common.ConvertHelper<MixerProcessModel>();
        #endregion

        #region 胶料讯号（PLC 写入，子类转给胶料磅）
        protected virtual bool RubberUploadStart { get; set; }
        protected virtual bool RubberUploadRequest { get; set; }
        protected virtual bool RubberCallStart { get; set; }
        protected virtual bool RubberCallRequest { get; set; }
        protected virtual bool Rubber_AUTO { get; set; }
        protected virtual bool Rubber_MANUAL { get; set; }
        protected virtual bool RubberLaser { get; set; }
        protected virtual bool RubberDeliverLaser { get; set; }
        #endregion

        #region 运行状态
        public static readonly DependencyProperty xStateMachine =
            DependencyProperty.Register("MState", typeof(RunningState), typeof(CustomTemplate), new PropertyMetadata(RunningState.IDLE));

        /// <summary>
        /// 机台状态：设定时更新 runningState、RealTimeValue.runningState 与启动按钮（任一线程皆可设定）
        /// </summary>
        public RunningState MState
        {
            get
            {
                if (!Dispatcher.CheckAccess()) return (RunningState)Dispatcher.Invoke(new Func<object>(() => GetValue(xStateMachine)));
                return (RunningState)GetValue(xStateMachine);
            }
            set
            {
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.Invoke(new Action(() => MState = value));
                    return;
                }
                SetValue(xStateMachine, value);
                runningState = value;
                SystemClass.RealTimeValue.runningState = value;
                ShowState();
            }
        }

        private void ShowState()
        {
            if (btnStart == null) return;
            switch (runningState)
            {
                case RunningState.IDLE:
                    ShowButton("W0510", Colors.White, Color.FromRgb(230, 146, 4));
                    break;
                case RunningState.Ready:
                    ShowButton("W0511", Colors.White, Color.FromRgb(0, 51, 153));
                    break;
                case RunningState.RUNNING:
                    ShowButton("W0512", Colors.Black, Color.FromRgb(102, 204, 0));
                    break;
                case RunningState.Pause:
                    ShowButton("W0513", Colors.Black, Color.FromRgb(102, 204, 0));
                    break;
                case RunningState.MANUAL:
                    ShowButton("W0515", Colors.White, Color.FromRgb(230, 146, 4));
                    break;
                case RunningState.Error:
                    ShowButton("W0514", Colors.White, Color.FromRgb(255, 0, 0));
                    btnStart.IsEnabled = false;
                    return;
            }
            btnStart.IsEnabled = true;
        }

        private void ShowButton(string resourceKey, Color foreground, Color background)
        {
            btnStart.SetResourceReference(Button.ContentProperty, resourceKey);
            btnStart.Foreground = new SolidColorBrush(foreground);
            btnStart.Background = new SolidColorBrush(background);
        }
        #endregion

        static CustomTemplate()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTemplate), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        public CustomTemplate()
        {
            try
            {
                for (int i = 0; i < strConduitNo.Length; i++)
                {
                    strConduitNo[i] = "NO." + (i + 1).ToString("00");
                }
                strLineNo = SystemClass.SystemSetting.LineNo.Split(',');
                station = new StationSignals(StationName);
                global::DeviceService.Device.DeviceService deviceService = station.DeviceService;
                if (deviceService == null)
                {
                    WriteLog("设备设定中没有站台 " + StationName);
                    return;
                }

                #region 磅秤
                HostScale = new MainScales(ScaleParam("Host", "1"), deviceService, CurrentWorkOrder);
                DeputyScale = new MainScales(ScaleParam("Deputy", "2"), deviceService, CurrentWorkOrder);
                LiquidScale = new MainScales(ScaleParam("Liquid", "3"), deviceService, CurrentWorkOrder);
                foreach (MainScales scale in new[] { HostScale, DeputyScale, LiquidScale })
                {
                    scale.MeteringComplete += OnScaleMeteringComplete;
                    scale.DischargeComplete += OnScaleDischargeComplete;
                    scale.MiddleCheckComplete += OnScaleMiddleCheckComplete;
                    scale.MiddleDischargeComplete += OnScaleMiddleDischargeComplete;
                }
                #endregion

                OnChildConstructors(deviceService);

                #region 交握
                H_Restart = station.Handshake("Restart", Restarted);
                H_MeteringStop = station.Handshake("MeteringStop", null);
                H_DischargeComplete = station.Handshake("DischargeComplete", OnDischargeComplete);
                #endregion

                #region PLC 讯号
                station.Watch("Running", value =>
                {
                    if (value == "1")
                    {
                        WriteLog("PLC RUNNING 讯号 ON");
                        OnPLCRunning();
                    }
                    else if (runningState == RunningState.RUNNING || runningState == RunningState.Pause)
                    {
                        WriteLog("PLC RUNNING 讯号 OFF");
                        MState = RunningState.IDLE;
                    }
                });
                station.Watch("PLCAUTO", value =>
                {
                    if (value != "1") return;
                    SystemClass.RealTimeValue.autoNotify.AutoModel = true;
                    if (runningState == RunningState.MANUAL) MState = RunningState.IDLE;
                });
                station.Watch("PLCMANUAL", value =>
                {
                    if (value != "1") return;
                    SystemClass.RealTimeValue.autoNotify.AutoModel = false;
                    if (runningState == RunningState.IDLE) MState = RunningState.MANUAL;
                });
                station.Watch("MainLocal", value =>
                {
                    SystemClass.RealTimeValue.systemParametersNotify.MainLocal = value == "1";
                    OnCallLocal(value);
                });
                station.Watch("MainRemote", value =>
                {
                    SystemClass.RealTimeValue.systemParametersNotify.MainRemote = value == "1";
                    OnCallRemote(value);
                });
                station.Call("A", OnCallA);
                station.Call("B", OnCallB);
                station.Watch("RubberUploadStart", value => RubberUploadStart = value == "1");
                station.Watch("RubberUploadRequest", value => RubberUploadRequest = value == "1");
                station.Watch("RubberCallStart", value => RubberCallStart = value == "1");
                station.Watch("RubberCallRequest", value => RubberCallRequest = value == "1");
                station.Watch("Rubber_AUTO", value => Rubber_AUTO = value == "1");
                station.Watch("Rubber_MANUAL", value => Rubber_MANUAL = value == "1");
                station.Watch("RubberLaser", value => RubberLaser = value == "1");
                station.Watch("DeliverRubberLaser", value => RubberDeliverLaser = value == "1");
                #endregion

                // 复位后以复归交握进入待机；通讯中断时按钮为 ERROR，恢复后还原
                Task.Factory.StartNew(() =>
                {
                    Reset();
                    station.Monitor(connected =>
                    {
                        if (connected && runningState == RunningState.Error)
                        {
                            Dispatcher.Invoke(new Action(() => MState = MState));
                        }
                        else if (!connected && runningState != RunningState.Error)
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                                runningState = RunningState.Error;
                                ShowState();
                            }));
                        }
                    });
                }, TaskCreationOptions.LongRunning);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        private ScaleGroupParamModel ScaleParam(string prefix, string scaleType)
        {
            return new ScaleGroupParamModel
            {
                ScaleType = scaleType,
                Fromula = "Formula_" + prefix,
                MeteringStart = prefix + "MeteringFlag",
                DischargeStart = prefix + "DischargeFlag",
                MiddleCheck = prefix + "MiddleCheck",
                MiddleDischargeStart = prefix + "MiddleDischargeStart",
                FunctionFlag = prefix + "FunctionFlag",
                Measurement = prefix + "MiddleScaleValue"
            };
        }

        #region 模板
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            try
            {
                btnStart = GetTemplateChild("PART_ButtonStart") as Button;
                if (btnStart != null)
                {
                    btnStart.Click += (sender, e) => OnBtnStartClick();
                    ShowState();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UserControl);
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (btnStart != null && sizeInfo.NewSize.Height > 0)
            {
                btnStart.FontSize = sizeInfo.NewSize.Height / 2.5;
            }
        }

        /// <summary>
        /// 启动按钮：待机时载入工单并发出 PC Ready；Ready 时复位；运行中暂停；暂停时继续
        /// </summary>
        protected virtual void OnBtnStartClick()
        {
            try
            {
                switch (runningState)
                {
                    case RunningState.IDLE:
                        listWorkOrders.Clear();
                        OnGetWorkOrder(strLineNo);
                        if (listWorkOrders.Count > 0)
                        {
                            OnSystemReadyON();
                        }
                        break;
                    case RunningState.Ready:
                        MState = RunningState.IDLE;
                        SystemReset();
                        break;
                    case RunningState.RUNNING:
                        OnPauseON();
                        break;
                    case RunningState.Pause:
                        OnPauseOFF();
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }
        #endregion

        #region 系统讯号
        /// <summary>
        /// PC Ready ON（背景写入，成功后为 Ready）
        /// </summary>
        protected void OnSystemReadyON()
        {
            Task.Factory.StartNew(() =>
            {
                if (station.Write("PCReady", "1")) MState = RunningState.Ready;
            });
        }

        /// <summary>
        /// PC Ready OFF：停止秤量，清除当前工单与磅秤
        /// </summary>
        protected virtual void OnSystemReadyOFF()
        {
            try
            {
                if (!station.Write("PCReady", "0")) return;
                H_MeteringStop.DeviceAction();
                SystemClass.RealTimeValue.currentProductionNotify.WorkOrderNo = "";
                SystemClass.RealTimeValue.currentProductionNotify.FormulaNo = "";
                SystemClass.RealTimeValue.currentProductionNotify.Batch = 0;
                SystemClass.RealTimeValue.currentProductionNotify.CurrentBatch = 0;
                CurrentWorkOrder.Dispose();
                HostScale.Dispose();
                DeputyScale.Dispose();
                LiquidScale.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// 暂停送料（背景写入，成功后为 Pause）
        /// </summary>
        protected void OnPauseON()
        {
            Task.Factory.StartNew(() =>
            {
                if (station.Write("PCPaused", "1")) MState = RunningState.Pause;
            });
        }

        /// <summary>
        /// 继续送料（背景写入，成功后为 RUNNING）
        /// </summary>
        protected void OnPauseOFF()
        {
            Task.Factory.StartNew(() =>
            {
                if (station.Write("PCPaused", "0")) MState = RunningState.RUNNING;
            });
        }

        /// <summary>
        /// 系统复位（背景）：复位组写 0，机台复位（OnSystemReset、OnMixerReset），再以复归交握回到待机
        /// </summary>
        protected void SystemReset()
        {
            Task.Factory.StartNew(Reset);
        }

        private void Reset()
        {
            try
            {
                station.Reset();
                OnSystemReset();
                OnMixerReset();
                try
                {
                    b_WorkOrder.UpdateWorkOrderResetState(new AutoScale.Model.WorkOrderModel());
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                }
                H_Restart.DeviceAction();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// 复归交握完成：回到待机（手动时为手动）
        /// </summary>
        private void Restarted()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (runningState == RunningState.Error)
                {
                    ShowState();
                }
                else
                {
                    MState = runningState == RunningState.MANUAL ? RunningState.MANUAL : RunningState.IDLE;
                }
            }));
        }

        /// <summary>
        /// 复位：清除叫料队列、工单队列、当前工单、胶料工单与磅秤，熄灭排料灯
        /// </summary>
        protected virtual void OnSystemReset()
        {
            FeedingSelectQueue.Clear();
            listWorkOrders.Clear();
            CurrentWorkOrder.Dispose();
            CurrentRubberWorkOrder.Dispose();
            AutoScaleStep = 0;
            HostScale.Dispose();
            DeputyScale.Dispose();
            LiquidScale.Dispose();
            SystemClass.RealTimeValue.lightsNotify.ADischarge = false;
            SystemClass.RealTimeValue.lightsNotify.ADischargeReady = false;
            RefreshSchedule?.Invoke();
        }

        /// <summary>
        /// 密炼机复位（有密炼机的机台覆写）
        /// </summary>
        public virtual void OnMixerReset()
        {
        }

        /// <summary>
        /// 子类建立自己的设备（胶料磅、密炼机等）
        /// </summary>
        protected virtual void OnChildConstructors(global::DeviceService.Device.DeviceService deviceService)
        {
        }

        /// <summary>
        /// PLC 运转中（开始生产）
        /// </summary>
        protected virtual void OnPLCRunning()
        {
        }

        /// <summary>
        /// 叫料 A（出库站）
        /// </summary>
        protected virtual void OnCallA()
        {
        }

        /// <summary>
        /// 叫料 B（进料站）
        /// </summary>
        protected virtual void OnCallB()
        {
        }

        /// <summary>
        /// 本地叫料讯号（"1"/"0"）
        /// </summary>
        protected virtual void OnCallLocal(object ActionEventArgs)
        {
        }

        /// <summary>
        /// 远端叫料讯号（"1"/"0"）
        /// </summary>
        protected virtual void OnCallRemote(object ActionEventArgs)
        {
        }

        public virtual void test1()
        {
        }

        public virtual void test2()
        {
        }
        #endregion

        #region 线圈（PC 写出，亮灯）
        protected void OnAMeteringON()
        {
            station.Write("MeteringA", "1");
        }

        protected void OnADischargeON()
        {
            if (station.Write("DischargeA", "1")) SystemClass.RealTimeValue.lightsNotify.ADischarge = true;
        }

        protected void OnADischargeOFF()
        {
            if (station.Write("DischargeA", "0")) SystemClass.RealTimeValue.lightsNotify.ADischarge = false;
        }

        protected void OnADischargeReadyON()
        {
            if (station.Write("DischargeReady", "1")) SystemClass.RealTimeValue.lightsNotify.ADischargeReady = true;
        }

        protected void OnADischargeReadyOFF()
        {
            if (station.Write("DischargeReady", "0")) SystemClass.RealTimeValue.lightsNotify.ADischargeReady = false;
        }
        #endregion

        #region 排料完成交握
        /// <summary>
        /// 排料完成交握；PLC 回应后调用 OnDischargeComplete
        /// </summary>
        protected void OnDischargeCompleteRun()
        {
            H_DischargeComplete.DeviceAction();
        }

        /// <summary>
        /// 排料完成交握完成
        /// </summary>
        protected virtual void OnDischargeComplete()
        {
        }
        #endregion

        #region 磅秤回报
        /// <summary>
        /// 磅秤计量完成（段已进入排料，实际值已写入）
        /// </summary>
        protected virtual void OnScaleMeteringComplete(string ScaleType)
        {
            WriteLog(ScaleType + " 计量完成");
        }

        /// <summary>
        /// 磅秤排料完成
        /// </summary>
        protected virtual void OnScaleDischargeComplete(string ScaleType)
        {
            WriteLog(ScaleType + " 排料完成");
        }

        /// <summary>
        /// 中间桶校磅完成（段已进入中间桶待排料）
        /// </summary>
        protected virtual void OnScaleMiddleCheckComplete(string ScaleType)
        {
            WriteLog(ScaleType + " 中间桶校磅完成");
        }

        /// <summary>
        /// 中间桶排料完成（中间桶的段已排料完成）
        /// </summary>
        protected virtual void OnScaleMiddleDischargeComplete(string ScaleType)
        {
            WriteLog(ScaleType + " 中间桶排料完成");
        }
        #endregion

        #region 密炼工艺
        /// <summary>
        /// 执行下一个待执行的工艺步骤（状态 0 → 10，成为当前步骤）；没有时本批工艺结束
        /// </summary>
        protected virtual void OnMixerProcessRun()
        {
            try
            {
                ProcessNotify processNotify = SystemClass.RealTimeValue.processNotify;
                WorkOrderProcessNotify step = processNotify.listWorkOrderProcessDetails == null ? null :
                    processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0).FirstOrDefault();
                if (step == null)
                {
                    OnMixerProcessEnd();
                    return;
                }
                step.ProcessState = 10;
                processNotify.CurrentProcess = step;
                processNotify.UpdateShowProcess();
                WriteLog("工艺步骤 " + step.StepNo + " " + step.ConfigCode + " 开始");
                OnMixerProcessRunComplete();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Process);
            }
        }

        /// <summary>
        /// 当前工艺步骤已开始（子类按步骤类型动作）
        /// </summary>
        protected virtual void OnMixerProcessRunComplete()
        {
        }

        /// <summary>
        /// 当前工艺步骤完成（状态 1），执行下一步骤
        /// </summary>
        protected virtual void OnUpdateProcessStateAndNextProcess()
        {
            try
            {
                WorkOrderProcessNotify step = SystemClass.RealTimeValue.processNotify.CurrentProcess;
                if (step != null && step.ProcessState == 10)
                {
                    step.ProcessState = 1;
                }
                OnMixerProcessRun();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Process);
            }
        }

        /// <summary>
        /// 本批工艺全部完成：工艺批次加 1
        /// </summary>
        protected virtual void OnMixerProcessEnd()
        {
            WriteLog("密炼机当前批次所有工艺完成");
            if (listWorkOrders.Count > 0)
            {
                listWorkOrders[0].CurrentProcessBatch += 1;
            }
            SystemClass.RealTimeValue.processNotify.CurrentBatch += 1;
        }
        #endregion

        #region 工单
        /// <summary>
        /// 当前批次配方已更新：通知主窗口
        /// </summary>
        protected virtual void OnUpdateWorkBatch()
        {
            UpdateWorkBatch?.Invoke();
        }

        /// <summary>
        /// 更新工单状态（1 已下达、2 生产中、3 完成）
        /// </summary>
        protected virtual void OnUpdateWorkOrderState(AutoScale.Model.WorkOrderModel workOrderModel)
        {
            b_WorkOrder.UpdateWorkOrderState(workOrderModel);
            RefreshSchedule?.Invoke();
        }

        /// <summary>
        /// 载入这些线体的工单：明细分组成 工单 → 各磅配方 → 段配方
        /// </summary>
        protected virtual void OnGetWorkOrder(string[] strLineNo)
        {
            try
            {
                DataSet ds = b_WorkOrder.GetWorkOrderEach(strLineNo);
                if (ds != null && ds.Tables.Count > 0)
                {
                    listWorkOrders.AddRange(WorkOrderModelGroup.GroupWorkOrders(chFormulaDetailModel.ConvertToList(ds.Tables[0])));
                }
                RefreshSchedule?.Invoke();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }

        /// <summary>
        /// 以该线体的工单建立当前批次（批次为已完成批次 + 1）：自动排料的段每个管道一项配方明细，
        /// 所有段为待下载；有自动排料的磅时为 true，并更新生产显示
        /// </summary>
        protected virtual bool UpdateCurrentBatchFormula(string LineNo)
        {
            try
            {
                WorkOrderModel workOrder = listWorkOrders.Where(ln => ln.LineNo == LineNo).FirstOrDefault();
                CurrentWorkOrder.Dispose();
                if (workOrder == null) return false;
                CurrentWorkOrder.WorkOrderNo = workOrder.WorkOrderNo;
                CurrentWorkOrder.FinishBatch = workOrder.FinishBatch;
                CurrentWorkOrder.Batch = workOrder.Batch;
                CurrentWorkOrder.isComplete = workOrder.isComplete;
                CurrentWorkOrder.BU_Code = workOrder.BU_Code;
                CurrentWorkOrder.FormulaNo = workOrder.FormulaNo;
                CurrentWorkOrder.LineNo = workOrder.LineNo;
                CurrentWorkOrder.StartBatch = workOrder.StartBatch;
                CurrentWorkOrder.CurrentBatch = workOrder.CurrentBatch + 1;
                foreach (ScaleFormulaModel sfm in workOrder.listScaleFormulas)
                {
                    ScaleFormulaModel scaleFormula = new ScaleFormulaModel();
                    scaleFormula.FormulaType = sfm.FormulaType;
                    scaleFormula.ScaleFormulaType = sfm.ScaleFormulaType;
                    foreach (SectionFormulaModel section in sfm.listSectionFormulas)
                    {
                        SectionFormulaModel sectionFormula = new SectionFormulaModel();
                        sectionFormula.WorkOrderNo = workOrder.WorkOrderNo;
                        sectionFormula.FormulaNo = workOrder.FormulaNo;
                        sectionFormula.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                        sectionFormula.Section = section.Section;
                        sectionFormula.Interval = section.Interval;
                        sectionFormula.DischargeIndex = 0;
                        sectionFormula.meteringState = MeteringStateEnum.DownloadFormula;
                        if (scaleFormula.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge)
                        {
                            // 每个管道一项，按管道顺序；配方中没有的管道为空项
                            for (int j = 0; j < strConduitNo.Length; j++)
                            {
                                FormulaDetailModel detail = new FormulaDetailModel();
                                detail.ConduitNoSort = j + 1;
                                detail.ConduitNo = strConduitNo[j];
                                detail.Sequence = 13;
                                FormulaDetailModel fd = section.listFormulaDetails.Where(d => d.ConduitNo == strConduitNo[j]).LastOrDefault();
                                if (fd != null) CopyDetail(fd, detail, CurrentWorkOrder.CurrentBatch);
                                sectionFormula.listFormulaDetails.Add(detail);
                            }
                        }
                        else
                        {
                            foreach (FormulaDetailModel fd in section.listFormulaDetails)
                            {
                                FormulaDetailModel detail = new FormulaDetailModel();
                                detail.ConduitNoSort = fd.ConduitNoSort;
                                detail.ConduitNo = fd.ConduitNo;
                                CopyDetail(fd, detail, CurrentWorkOrder.CurrentBatch);
                                sectionFormula.listFormulaDetails.Add(detail);
                            }
                        }
                        scaleFormula.listSectionFormulas.Add(sectionFormula);
                    }
                    CurrentWorkOrder.listScaleFormulas.Add(scaleFormula);
                }
                if (CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge).Count() == 0)
                {
                    return false;
                }
                SystemClass.RealTimeValue.currentProductionNotify.LineNo = CurrentWorkOrder.LineNo;
                SystemClass.RealTimeValue.currentProductionNotify.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                SystemClass.RealTimeValue.currentProductionNotify.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                SystemClass.RealTimeValue.currentProductionNotify.Batch = CurrentWorkOrder.FinishBatch;
                SystemClass.RealTimeValue.currentProductionNotify.FormulaNo = CurrentWorkOrder.FormulaNo;
                OnUpdateWorkBatch();
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                return false;
            }
        }

        private static void CopyDetail(FormulaDetailModel fd, FormulaDetailModel detail, int currentBatch)
        {
            detail.LineNo = fd.LineNo;
            detail.WorkOrderNo = fd.WorkOrderNo;
            detail.Batch = fd.Batch;
            detail.CurrentBatch = currentBatch;
            detail.FormulaType = fd.FormulaType;
            detail.Section = fd.Section;
            detail.Sequence = fd.Sequence;
            detail.MaterialNo = fd.MaterialNo;
            detail.SetValue = fd.SetValue;
            detail.OriginalWeight = fd.SetValue;
            detail.AreaNo = fd.AreaNo;
            detail.BarrelNo = fd.BarrelNo;
            detail.BucketNo = fd.BucketNo;
            detail.BucketGroupNo = fd.BucketGroupNo;
            detail.Speed = fd.Speed;
            detail.Drop = fd.Drop;
            detail.OverproofUp = fd.OverproofUp;
            detail.OverproofDown = fd.OverproofDown;
            detail.StopValue = fd.StopValue;
        }

        /// <summary>
        /// 胶料下一批：胶料工单换成这张工单（复位后的第一次），胶料批次小于完成批次时加 1，
        /// 把胶料配方（类型 0）各段以待下载加入胶料段队列
        /// </summary>
        protected void UpdateRubberFormula(string workOrderNo)
        {
            try
            {
                WorkOrderModel workOrder = listWorkOrders.Where(wo => wo.WorkOrderNo == workOrderNo).FirstOrDefault();
                if (workOrder == null) return;
                if (CurrentRubberWorkOrder.WorkOrderNo != workOrder.WorkOrderNo)
                {
                    CurrentRubberWorkOrder.Dispose();
                    CurrentRubberWorkOrder.WorkOrderNo = workOrder.WorkOrderNo;
                    CurrentRubberWorkOrder.LineNo = workOrder.LineNo;
                    CurrentRubberWorkOrder.BU_Code = workOrder.BU_Code;
                    CurrentRubberWorkOrder.FormulaNo = workOrder.FormulaNo;
                    CurrentRubberWorkOrder.StartBatch = workOrder.StartBatch;
                    CurrentRubberWorkOrder.CurrentBatch = workOrder.CurrentBatch;
                    CurrentRubberWorkOrder.CurrentRubberBatch = workOrder.CurrentBatch;
                }
                CurrentRubberWorkOrder.Batch = workOrder.Batch;
                CurrentRubberWorkOrder.FinishBatch = workOrder.FinishBatch;
                CurrentRubberWorkOrder.isComplete = workOrder.isComplete;
                ScaleFormulaModel rubber = workOrder.listScaleFormulas.Where(ft => ft.FormulaType == "0").FirstOrDefault();
                if (rubber == null || CurrentRubberWorkOrder.CurrentRubberBatch >= CurrentRubberWorkOrder.FinishBatch) return;
                CurrentRubberWorkOrder.CurrentRubberBatch += 1;
                foreach (SectionFormulaModel section in rubber.listSectionFormulas)
                {
                    SectionFormulaModel sectionFormula = new SectionFormulaModel();
                    sectionFormula.WorkOrderNo = workOrder.WorkOrderNo;
                    sectionFormula.FormulaNo = workOrder.FormulaNo;
                    sectionFormula.CurrentBatch = CurrentRubberWorkOrder.CurrentRubberBatch;
                    sectionFormula.Section = section.Section;
                    sectionFormula.Interval = section.Interval;
                    sectionFormula.meteringState = MeteringStateEnum.DownloadFormula;
                    foreach (FormulaDetailModel fd in section.listFormulaDetails)
                    {
                        FormulaDetailModel detail = new FormulaDetailModel();
                        detail.ConduitNoSort = fd.ConduitNoSort;
                        detail.ConduitNo = fd.ConduitNo;
                        CopyDetail(fd, detail, CurrentRubberWorkOrder.CurrentRubberBatch);
                        sectionFormula.listFormulaDetails.Add(detail);
                    }
                    CurrentRubberWorkOrder.listRubberSectionFormulas.Add(sectionFormula);
                }
                SystemClass.RealTimeValue.currentRubberNotify.WorkOrderNo = CurrentRubberWorkOrder.WorkOrderNo;
                SystemClass.RealTimeValue.currentRubberNotify.FormulaNo = CurrentRubberWorkOrder.FormulaNo;
                SystemClass.RealTimeValue.currentRubberNotify.Batch = CurrentRubberWorkOrder.Batch;
                SystemClass.RealTimeValue.currentRubberNotify.FinishBatch = CurrentRubberWorkOrder.FinishBatch;
                SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentRubberWorkOrder.CurrentRubberBatch;
                if (rubber.listSectionFormulas.Count > 0)
                {
                    SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberMaxSection = rubber.listSectionFormulas.Max(s => s.Section);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }

        /// <summary>
        /// 重新读取工单配方（参数修改或目标批次改变后），再把落差、允差、慢速、停止值更新到当前批次尚未计量的段
        /// </summary>
        public virtual bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            try
            {
                WorkOrderModel upWorkOrder = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (upWorkOrder == null) return false;
                DataSet ds = b_WorkOrder.GetUpdateWorkOrderEach(strWorkOrderNO);
                if (ds == null || ds.Tables.Count == 0) return true;
                WorkOrderModel reloaded = WorkOrderModelGroup.GroupWorkOrders(chFormulaDetailModel.ConvertToList(ds.Tables[0])).FirstOrDefault();
                if (reloaded == null) return true;
                upWorkOrder.LineNo = reloaded.LineNo;
                upWorkOrder.Batch = reloaded.Batch;
                upWorkOrder.listScaleFormulas = reloaded.listScaleFormulas;
                if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                {
                    CurrentWorkOrder.Batch = reloaded.Batch;
                    foreach (ScaleFormulaModel sfm in CurrentWorkOrder.listScaleFormulas)
                    {
                        ScaleFormulaModel upSfm = reloaded.listScaleFormulas.Where(ft => ft.FormulaType == sfm.FormulaType).FirstOrDefault();
                        if (upSfm == null) continue;
                        foreach (SectionFormulaModel sf in sfm.listSectionFormulas.Where(s => s.meteringState == MeteringStateEnum.DownloadFormula || s.meteringState == MeteringStateEnum.TimeFormula))
                        {
                            SectionFormulaModel upSf = upSfm.listSectionFormulas.Where(s => s.Section == sf.Section).FirstOrDefault();
                            if (upSf == null) continue;
                            foreach (FormulaDetailModel fd in sf.listFormulaDetails)
                            {
                                FormulaDetailModel upFd = upSf.listFormulaDetails.Where(d => d.ConduitNo == fd.ConduitNo).FirstOrDefault();
                                if (upFd == null) continue;
                                fd.Drop = upFd.Drop;
                                fd.OverproofDown = upFd.OverproofDown;
                                fd.OverproofUp = upFd.OverproofUp;
                                fd.Speed = upFd.Speed;
                                fd.StopValue = upFd.StopValue;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                return false;
            }
        }

        /// <summary>
        /// 改变当前工单的结束批次与是否强制完成
        /// </summary>
        public virtual bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            try
            {
                WorkOrderModel workOrder = listWorkOrders.Where(w => w.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (workOrder == null || CurrentWorkOrder.WorkOrderNo != strWorkOrderNO) return false;
                workOrder.FinishBatch = Batch;
                workOrder.isComplete = isComplete;
                CurrentWorkOrder.FinishBatch = Batch;
                CurrentWorkOrder.isComplete = isComplete;
                if (CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                {
                    CurrentRubberWorkOrder.FinishBatch = Batch;
                    CurrentRubberWorkOrder.isComplete = isComplete;
                    SystemClass.RealTimeValue.currentRubberNotify.FinishBatch = Batch;
                }
                SystemClass.RealTimeValue.currentProductionNotify.Batch = Batch;
                if (SystemClass.RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                {
                    SystemClass.RealTimeValue.processNotify.FinishBatch = Batch;
                    SystemClass.RealTimeValue.processNotify.isComplete = isComplete;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                return false;
            }
        }
        #endregion

        #region 存储数据库（背景执行）
        /// <summary>
        /// 批次完成记录
        /// </summary>
        protected void AddWorkOrderCompletion(WorkOrderCompletionModel workOrderCompletionModel)
        {
            Background(() => b_WeighingRecord.AddWorkOrderCompletion(workOrderCompletionModel));
        }

        /// <summary>
        /// 称量记录，并通知主窗口物料改变（胶料磅 / 主机）
        /// </summary>
        protected void AddWeighingRecord(List<WeighingRecordModel> listWeighingRecordModels)
        {
            if (listWeighingRecordModels == null || listWeighingRecordModels.Count == 0) return;
            Background(() => b_WeighingRecord.AddWeighingRecord(listWeighingRecordModels));
            foreach (WeighingRecordModel record in listWeighingRecordModels)
            {
                if (record.ScaleNo == "0")
                {
                    RubberMaterialChange?.Invoke(record.MaterialNo, record.WeighingValue, record.Batch);
                }
                else
                {
                    HostMaterialChange?.Invoke(record.MaterialNo, record.WeighingValue, record.Batch);
                }
            }
        }

        /// <summary>
        /// 胶料上传的分次计量记录
        /// </summary>
        protected void AddRubberWeighingRealTimeValue(WeighingRecordModel weighingRecordModel)
        {
            if (weighingRecordModel == null) return;
            Background(() => b_WeighingRecord.AddRealTimeWeighingRecord(weighingRecordModel));
        }

        /// <summary>
        /// 胶料上传（条码）记录，并显示胶料磅的值
        /// </summary>
        protected void AddRubberValue(WeighingRecordModel weighingRecordModel)
        {
            if (weighingRecordModel == null) return;
            SystemClass.RealTimeValue.currentRubberNotify.ScaleValue = weighingRecordModel.WeighingValue;
            Background(() => b_WeighingRecord.AddRubberBarcode(weighingRecordModel));
        }

        private void Background(Action save)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
            {
                try
                {
                    save();
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                }
            };
            bw.RunWorkerCompleted += (s, e) => bw.Dispose();
            bw.RunWorkerAsync();
        }
        #endregion

        private void WriteLog(string message)
        {
            if (station != null) station.Log(message);
        }
    }
}
