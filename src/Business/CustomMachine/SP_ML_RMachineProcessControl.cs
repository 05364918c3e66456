/*
 * Runs a mixer's recipe steps and ties the main and rubber scale discharges to them, showing the
 * step state on a templated button. A process-button click while the machine runs loads the first
 * work order's steps into the shared SystemClass.RealTimeValue.processNotify. Each step is written
 * through mixerStation, and its completion events close it and write the next, until
 * MixerProcessEnd starts another batch or closes the order. In remote mode a scale discharges only
 * when its batch and section match the running step; in local mode the scales discharge on their
 * own and LocalWorkOrderEnd closes the order. A background task stores mixer readings every ten
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Threading.Tasks;
using Log = Common.Log;
using LogType = Common.Log.LogType;
using AutoWeighingSystem.Business.Common;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Scales;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.WindowsForm;
using AutoWeighingSystem.Business.CustomData;
using AutoWeighingSystem.Business.PropertyUI;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// 实现密炼机，称量，排料过程
    /// </summary>
    [TemplatePart(Name = "PART_ButtonProcess", Type = typeof(Button))]
    public class SP_ML_RMachineProcessControl : SP_ML_RMachine
    {
        /// <summary>
        /// Sends steps to the controller and reports back through the events wired in
        /// OnChildConstructors. The usual cycle is WriteProcess, then ProcessStartRun once writing
        /// completes, then ProcessEndRun when no step is left. It is only created in
        /// OnChildConstructors, and most calls check it for null.
        /// </summary>
        protected MixerStation mixerStation;                  //密练机工艺过程 

        /// <summary>
        /// Holds at most one entry, with LineNo "Rubber", and so works as a pending flag.
        /// ProcessCallRubber and OnRubberCallComplete start a rubber discharge only when no entry
        /// is present. The discharge completion, a manual completion, a skipped rubber step or a
        /// local call with argument 1 clear it again.
        /// </summary>
        protected List<CallSelectModel> RubberFeedingQueue = new List<CallSelectModel>();         //胶料段数状态队列
        /// <summary>
        /// Last process state the button was actually set to. It starts as Error and goes back to
        /// Error when the controller connection drops. The process button, OnBtnStartClick and the
        /// data collection task all branch on it, so it must match what the button shows.
        /// </summary>
        public RunningState runningStateProcess = RunningState.Error;                             //当前运行状态
        /// <summary>
        /// Backing value of MStateProcess. It is stored even when no button exists yet, so a later
        /// reconnect can apply it again.
        /// </summary>
        private RunningState _MStateProcess = RunningState.IDLE;

        /// <summary>
        /// Pause dialog, shown when the controller reports a pause. Its continue, skip and cancel
        /// events return true only when the mixer is in control mode.
        /// </summary>
        private MixerPause mixerPasuse;                         //密练机暂停 
        /// <summary>
        /// Set only by the cancel handler and cleared by every process-button click. When a reset
        /// completes while it is set, the reset completion ends the batch through ProcessEndRun
        /// instead of only returning the mixer.
        /// </summary>
        private bool isMixerPasuse = false;                     //是否结束上一批次密练工艺
        /// <summary>
        /// Remote call dialog; its continue-next handler always answers false.
        /// </summary>
        private AutomaticScaleRemote CallRemote;                  //远程表单
        /// <summary>
        /// Monitoring chart window, opened when the process button is clicked while a step is
        /// running.
        /// </summary>
        private MixerChart mc;                                  //密练机工艺范围监控


        #region 依赖属性

        /// <summary>
        /// Applies a process state to the button: each case sets the caption resource, title,
        /// colors and enabled flag, then copies the state into runningStateProcess. The work runs
        /// synchronously through the button's Dispatcher.Invoke, so it may be set from controller
        /// event callbacks on any thread. With no button yet, or for Error, which has no case, only
        /// the backing value changes and runningStateProcess keeps its old value.
        /// </summary>
        public RunningState MStateProcess
        {
            get { return _MStateProcess; }
            set
            {
                _MStateProcess = value;
                if (btnProcess != null)
                {
                    btnProcess.Dispatcher.Invoke((Action)(() =>
                        {
                            switch (value)
                            {
                                case RunningState.IDLE:
                                    btnProcess.SetResourceReference(ContentProperty, "W0510");//"SP.Language.Resources.MIdleCaption");
                                    TitleNameProcess = "IDLE";
                                    b_ColorProcess = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                                    f_ColorProcess = new SolidColorBrush(Colors.White);
                                    btnEnableProcess = true;
                                    // runningStateProcess is written inside the invoked action, so
                                    // it changes together with the button.
                                    runningStateProcess = RunningState.IDLE;
                                    break;
                                case RunningState.Ready:
                                    btnProcess.SetResourceReference(ContentProperty, "W0511");//"SP.Language.Resources.MReadyCaption");
                                    TitleNameProcess = "READY";
                                    b_ColorProcess = new SolidColorBrush(Color.FromRgb(0, 51, 153));
                                    f_ColorProcess = new SolidColorBrush(Colors.White);
                                    btnEnableProcess = true;
                                    runningStateProcess = RunningState.Ready;
                                    break;
                                case RunningState.RUNNING:
                                    btnProcess.SetResourceReference(ContentProperty, "W0512");//"SP.Language.Resources.MRunningCaption");
                                    TitleNameProcess = "RUNNING";
                                    b_ColorProcess = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                                    f_ColorProcess = new SolidColorBrush(Colors.Black);
                                    btnEnableProcess = true;
                                    runningStateProcess = RunningState.RUNNING;
                                    break;
                                case RunningState.Pause:
                                    btnProcess.SetResourceReference(ContentProperty, "W0513");//"SP.Language.Resources.MPauseCaption");
                                    TitleNameProcess = "PAUSE";
                                    b_ColorProcess = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                                    f_ColorProcess = new SolidColorBrush(Colors.Black);
                                    btnEnableProcess = true;
                                    runningStateProcess = RunningState.Pause;
                                    break;
                                case RunningState.MANUAL:
                                    btnProcess.SetResourceReference(ContentProperty, "W0515");//"SP.Language.Resources.MManualCaption");
                                    TitleNameProcess = "MANUAL";
                                    b_ColorProcess = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                                    f_ColorProcess = new SolidColorBrush(Colors.White);
                                    btnEnableProcess = true;
                                    runningStateProcess = RunningState.MANUAL;
                                    break;
                            }
                        }));
                }
            }
        }

        /// <summary>
        /// Keeps the button text in proportion to the control height: a height of 50 gives a font
        /// size of 50 / 2.5 = 20. Zero or negative sizes leave the font size unchanged.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            try
            {
                var width = sizeInfo.NewSize.Width;
                var height = sizeInfo.NewSize.Height;
                if (width <= 0 || height <= 0) return;
                btnFontSizeProcess = height / 2.5;
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        /// <summary>
        /// Button caption text, bound to the button's content in OnApplyTemplate; the MStateProcess
        /// setter writes the state name here.
        /// </summary>
        public static readonly DependencyProperty xTitleNameProcess = DependencyProperty.Register("TitleNameProcess", typeof(string), typeof(SP_ML_RMachineProcessControl), new PropertyMetadata("IDEL", (p, args) =>
        {
            SP_ML_RMachineProcessControl sp = (SP_ML_RMachineProcessControl)p;
            sp.TitleNameProcess = (string)args.NewValue;
        }));
        public string TitleNameProcess
        {
            get { return (string)GetValue(xTitleNameProcess); }
            set { SetValue(xTitleNameProcess, value); }
        }

        /// <summary>
        /// Button background, bound in OnApplyTemplate; it is set to red while the controller is
        /// disconnected.
        /// </summary>
        public static readonly DependencyProperty xb_ColorProcess = DependencyProperty.Register("b_ColorProcess", typeof(Brush), typeof(SP_ML_RMachineProcessControl), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(230, 146, 4)), (p, args) =>
        {
            SP_ML_RMachineProcessControl sp = (SP_ML_RMachineProcessControl)p;
            sp.b_ColorProcess = (Brush)args.NewValue;
        }));
        public Brush b_ColorProcess
        {
            get { return (Brush)GetValue(xb_ColorProcess); }
            set { SetValue(xb_ColorProcess, value); }
        }

        /// <summary>
        /// Button text color, bound in OnApplyTemplate and set for each state by MStateProcess.
        /// </summary>
        public static readonly DependencyProperty xf_ColorProcess = DependencyProperty.Register("f_ColorProcess", typeof(Brush), typeof(SP_ML_RMachineProcessControl), new PropertyMetadata(new SolidColorBrush(Colors.White), (p, args) =>
        {
            SP_ML_RMachineProcessControl sp = (SP_ML_RMachineProcessControl)p;
            sp.f_ColorProcess = (Brush)args.NewValue;
        }));
        public Brush f_ColorProcess
        {
            get { return (Brush)GetValue(xf_ColorProcess); }
            set { SetValue(xf_ColorProcess, value); }
        }

        /// <summary>
        /// Whether the button can be clicked. It is false until the controller connection is
        /// reported, and again after the connection drops.
        /// </summary>
        public static readonly DependencyProperty xbtnEnableProcess = DependencyProperty.Register("btnEnableProcess", typeof(bool), typeof(SP_ML_RMachineProcessControl), new PropertyMetadata(true, (p, args) =>
        {
            SP_ML_RMachineProcessControl sp = (SP_ML_RMachineProcessControl)p;
            sp.btnEnableProcess = (bool)args.NewValue;
        }));
        public bool btnEnableProcess
        {
            get { return (bool)GetValue(xbtnEnableProcess); }
            set { SetValue(xbtnEnableProcess, value); }
        }

        /// <summary>
        /// Button font size, bound to the button and recomputed from the control height in
        /// OnRenderSizeChanged; it stays 12 until the first size change.
        /// </summary>
        public static readonly DependencyProperty xbtnFontSizeProcess = DependencyProperty.Register("btnFontSizeProcess", typeof(double), typeof(SP_ML_RMachineProcessControl), new PropertyMetadata(12.0, (p, args) =>
        {
            SP_ML_RMachineProcessControl sp = (SP_ML_RMachineProcessControl)p;
            sp.btnFontSizeProcess = (double)args.NewValue;
        }));
        public double btnFontSizeProcess
        {
            get { return (double)GetValue(xbtnFontSizeProcess); }
            set { SetValue(xbtnFontSizeProcess, value); }
        }

        /// <summary>
        /// Template part found in OnApplyTemplate and null before that; every method here that
        /// updates it checks for null first.
        /// </summary>
        private Button btnProcess;
        #endregion 依赖属性

        /// <summary>
        /// Points the default style key at this type, so the theme style that supplies
        /// PART_ButtonProcess is used instead of the base control's.
        /// </summary>
        static SP_ML_RMachineProcessControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SP_ML_RMachineProcessControl), new FrameworkPropertyMetadata(typeof(SP_ML_RMachineProcessControl)));
        }

        /// <summary>
        /// Looks up the button part, subscribes to its clicks and binds its content, background,
        /// foreground, enabled state and font size to this control's properties, so later changes
        /// to those properties redraw the button. The caption then starts with the resource keyed
        /// W0514, the same key the disconnect handler uses. A template without the part leaves
        /// btnProcess null, and all button updates are skipped.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            try
            {
                btnProcess = (Button)GetTemplateChild("PART_ButtonProcess");
                if (btnProcess != null)
                {
                    btnProcess.Click += new RoutedEventHandler(btnProcess_Click);
                    BindingOperations.SetBinding(btnProcess, ContentControl.ContentProperty, new Binding("TitleNameProcess") { Source = this });
                    BindingOperations.SetBinding(btnProcess, Control.BackgroundProperty, new Binding("b_ColorProcess") { Source = this });
                    BindingOperations.SetBinding(btnProcess, Control.ForegroundProperty, new Binding("f_ColorProcess") { Source = this });
                    BindingOperations.SetBinding(btnProcess, Control.IsEnabledProperty, new Binding("btnEnableProcess") { Source = this });
                    BindingOperations.SetBinding(btnProcess, Control.FontSizeProperty, new Binding("btnFontSizeProcess") { Source = this });
                    btnProcess.SetResourceReference(ContentProperty, "W0514");//"SP.Language.Resources.MErrorCaption");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.RunningService);
            }
        }

        /// <summary>
        /// 子类初始化构造函数
        /// </summary>
        protected override void OnChildConstructors(DeviceService.Device.DeviceService deviceService)
        {
            // Runs when the machine is built with its device service. The base setup runs first.
            // Then the pause, remote and chart windows are created and owned by the main window,
            // and every mixerStation completion event is routed to a handler here. The button ends
            // up red, disabled and in Error until mixerStation reports a live connection.
            base.OnChildConstructors(deviceService);

            mixerPasuse = new MixerPause();
            mixerPasuse.ProcessContinue += new MixerPause.WindowEventArgs(mixerPasuse_ProcessContinue);
            mixerPasuse.ProcessSkip += new MixerPause.WindowEventArgs(mixerPasuse_ProcessSkip);
            mixerPasuse.ProcessCancel += new MixerPause.WindowEventArgs(mixerPasuse_ProcessCancel);
            mixerPasuse.Owner = Application.Current.MainWindow;

            CallRemote = new AutomaticScaleRemote();
            CallRemote.ProcessContinueNext += new AutomaticScaleRemote.WindowEventArgs(CallRemote_ProcessContinueNext);
            CallRemote.Owner = Application.Current.MainWindow;

            mc = new MixerChart();
            mc.Owner = Application.Current.MainWindow;

            // The handlers wired below form the step cycle. Write complete starts the step, start
            // complete decides how the step advances, and end complete finishes the batch. The
            // reset events serve both cancel and mixer reset.
            mixerStation = new MixerStation();
            mixerStation.PLCStateComplete += new MixerStation.MixerStationEventArgs(mixerStation_PLCStateComplete);
            mixerStation.ProcessStartComplete += new MixerStation.ScaleEventArgs(mixerStation_ProcessStartComplete);
            mixerStation.ProcessResetComplete += new MixerStation.ScaleEventArgs(mixerStation_ProcessResetComplete);
            mixerStation.ProcessEndComplete += new MixerStation.ScaleEventArgs(mixerStation_ProcessEndComplete);
            mixerStation.ProcessCancelComplete += new MixerStation.ScaleEventArgs(mixerStation_ProcessCancelComplete);
            mixerStation.ProcessContinueComplete += new MixerStation.ScaleEventArgs(mixerStation_ProcessContinueComplete);
            mixerStation.ProcessWriteComplete += new MixerStation.ScaleEventArgs(mixerStation_ProcessWriteComplete);
            mixerStation.ProcessPauseComplete += new MixerStation.ScaleEventArgs(mixerStation_ProcessPauseComplete);
            mixerStation.MixerResetSignalComplete += new MixerStation.ScaleEventArgs(mixerStation_MixerResetSignalComplete);
            mixerStation.UpLoadReadValueComplete += new MixerStation.ProcessParameterEventArgs(mixerStation_UpLoadReadValueComplete);

            // Starts the endless ten-second collection task once per construction; it stores
            // nothing until runningStateProcess becomes RUNNING.
            AddProcessDataCollectionRealTime();//密炼机工艺参数过程抓取

            // Error is what mixerStation_PLCStateComplete checks for, so the first connected
            // report replaces it with the stored IDLE state.
            btnEnableProcess = false;
            b_ColorProcess = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            f_ColorProcess = new SolidColorBrush(Colors.White);
            runningStateProcess = RunningState.Error;

        }

        /// <summary>
        /// Called when the controller reports running. For the first loaded work order it downloads
        /// the current main-scale batch formula and, if a rubber scale is configured, reloads the
        /// rubber formula. Metering counts as started if the main formula downloaded or the rubber
        /// side started. In that case the machine goes RUNNING and order state 2 is written;
        /// otherwise the machine returns to IDLE and system ready is switched off. With no loaded
        /// order, ready is switched off at once.
        /// </summary>
        protected override void OnPLCRunning()
        {
            try
            {
                //打开生产订单 准备生产中间桶 预缴料 下载工艺 执行工艺 准备主磅计量
                //预缴料------缺料信号------暂停工艺-------等待缺料信号解除
                //排料-------缺料信号-------下料门关闭-------停止称量--------等待缺料信号解除
                //称量,微料,排料过程

                if (listWorkOrders.Count > 0)
                {
                    bool isStartMetering = false;
                    // Uses the line number of the first order. A false result means no batch
                    // formula was made ready, so main-scale metering is not started.
                    bool isDownLoadFormula = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);

                    if (isDownLoadFormula)
                    {
                        isStartMetering = true;
                        BatchStartMetering();
                    }

                    if (SystemClass.SystemSetting.RubberScaleExist)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            CurrentRubberWorkOrder.Dispose();
                            UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }

                        // Rubber metering starts only when some section waits in DownloadFormula
                        // and none is in Discharge. For example, sections in DownloadFormula and
                        // MiddleDischarge start it, while any section still in Discharge holds it
                        // back.
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                isStartMetering = true;
                                OnRubberMeteringRun();//启动胶料计量过程
                            }
                        }
                    }

                    if (isStartMetering)
                    {
                        try
                        {
                            // Both steps share one catch, logged as a database error. If writing
                            // the order state fails, MState has already been set and the run
                            // continues.
                            MState = RunningState.RUNNING;
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel() { OrderState = 2, WorkOrderNo = listWorkOrders[0].WorkOrderNo });
                        }
                        catch (Exception exp)
                        {
                            Log.GetIns().WriteErrorLog(exp, LogType.DataBase);
                        }
                    }
                    else
                    {
                        MState = RunningState.IDLE;
                        OnSystemReadyOFF();
                    }
                }
                else
                {
                    OnSystemReadyOFF();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        /// <summary>
        /// Start button logic keyed on the machine state runningState, not the process state. IDLE
        /// reloads the line's work orders and turns system ready on when at least one exists. Ready
        /// cancels back to IDLE with a reset, RUNNING requests a pause and Pause lifts it. Error
        /// does nothing.
        /// </summary>
        protected override void OnBtnStartClick()
        {
            try
            {
                switch (runningState)
                {
                    case RunningState.IDLE:
                        // A hydraulic oil shortage alarm blocks starting; the click is ignored
                        // with no other effect.
                        if (SystemClass.RealTimeValue.MachineAlarm.LiquidStressShortage) return;//液压缺油 提示不能生产

                        // Only starts when the mixer process is idle too. While a process step is
                        // Ready or running, or the controller is in Error, the click does nothing.
                        if (runningStateProcess == RunningState.IDLE)
                        {
                            // The list is emptied before reloading so orders from the previous run
                            // are not kept; OnGetWorkOrder refills it for strLineNo.
                            listWorkOrders.Clear();
                            OnGetWorkOrder(strLineNo);

                            if (listWorkOrders.Count > 0)
                            {
                                OnSystemReadyON();
                            }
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
                    case RunningState.Error:

                        break;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        /// <summary>
        /// Decides whether the main scale may discharge now. DischargeJudge yields the section to
        /// discharge, which becomes AutoScaleStep. A pending call in FeedingSelectQueue is
        /// required. In remote mode the discharge also waits until both batch and step match the
        /// running process, while local mode discharges at once. Without a pending call, the A
        /// discharge ready signal is raised unless it is already on.
        /// </summary>
        protected override void MeteringCompleteDischargeJudge()
        {
            try
            {
                int dischargeSteps = 0;
                if (DischargeJudge(out dischargeSteps))
                {
                    AutoScaleStep = dischargeSteps;
                    if (FeedingSelectQueue.Count > 0)
                    {
                        arrLog = new System.Collections.ArrayList();
                        // Logged under process, so batch and step mismatches between the scale and
                        // the mixer can be traced.
                        arrLog.Add(string.Format("主磅当前批次:{0},工艺当前批次：{1}", CurrentWorkOrder.CurrentBatch, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                        arrLog.Add(string.Format("主磅当前段:{0},工艺当前段：{1}", AutoScaleStep, SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo));
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "process");

                        // Example: main scale at batch 3 section 2 while the process is at batch 3
                        // step 1 gives no discharge. The scale stays weighed and the call stays
                        // queued until this method runs again with the process at step 2.
                        if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)//主磅为远程叫料  主磅批次和段数与当前过程批次和段数一致才做排料
                        {
                            if (CurrentWorkOrder.CurrentBatch == SystemClass.RealTimeValue.processNotify.CurrentBatch &&
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo == AutoScaleStep)
                            {
                                MainSacleDischarge(AutoScaleStep);//主磅是远程模式 并且主磅段数和过程统一 做排料 
                            }
                            else
                            {
                                //主磅称量速度大于过程 维持状态到过程统一在称量 主磅为称量完成状态 准备做排料
                            }
                        }
                        else
                        {
                            MainSacleDischarge(AutoScaleStep);//主磅本地模式排料
                        }
                    }
                    else
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("没有排料讯号");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug);

                        // OnADischargeReadyON is only called while the signal is off, so repeated
                        // checks do not raise it twice.
                        if (!SystemClass.RealTimeValue.lightsNotify.ADischargeReady)//批次都称量完毕 排料后没有排料讯号是正常的  此时不用执行OnADischargeReadyON
                        {
                            OnADischargeReadyON();
                        }
                    }
                }
                else
                {
                    //不执行排料
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        //称量完成，A料仓排料动作结束信号
        protected override void OnALLScaleDischargeComplete()
        {
            // Runs when the A scales have finished discharging. The batch counts as discharged
            // only when every section of every AutoDischarge scale formula is DischargeComplete.
            // In local mode the finished batch is then stored. If FinishBatch has been reached,
            // the main side ends through LocalWorkOrderEnd(true); otherwise the next batch formula
            // is loaded and metering restarts. In remote mode the running process step is closed
            // and the next one written, whether or not the batch was complete.
            try
            {
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("本地排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug);
                decimal dischargeary = 0;
                bool isArrDischarge = true;

                // While scanning, the actual weights of all sections are summed into dischargeary.
                // The scan stops at the first formula that has a section not yet
                // DischargeComplete.
                foreach (ScaleFormulaModel sf in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (sf.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.DischargeComplete).Count() > 0)
                    { isArrDischarge = false; break; }
                    foreach (SectionFormulaModel sectionFormula in sf.listSectionFormulas)
                    {
                        dischargeary += sectionFormula.listFormulaDetails.Sum(av => av.ActualValue);
                    }
                }

                if (isArrDischarge)
                {
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            try
                            {
                                bool isSuccess = b_WorkOrder.UpdateWorkOrderFinishBatch(new AutoScale.Model.WorkOrderModel() { FinishBatchNum = CurrentWorkOrder.CurrentBatch, WorkOrderNo = CurrentWorkOrder.WorkOrderNo });
                            }
                            catch (Exception exp)
                            {
                                Log.GetIns().WriteErrorLog(exp, LogType.DataBase);
                            }
                        }
                    }

                    // Example: FinishBatch 5 with CurrentBatch 5 ends the main side, and
                    // CurrentBatch 3 downloads the next batch formula for the first order's line.
                    // This check also runs in remote mode, but only local mode ends the order
                    // here.
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                        {
                            //结束生产订单
                            arrLog = new System.Collections.ArrayList();
                            arrLog.Add("主磅计量结束");
                            Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug);
                            LocalWorkOrderEnd(true);
                        }
                    }
                    else
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            bool isDownLoadFormula = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                            if (isDownLoadFormula)
                            {
                                BatchStartMetering();
                            }
                            else
                            {
                                //保持等待下一配方下载信号传入 如果排机使用 A称重复排料
                            }
                        }
                        else
                        {
                            //没有批次需要执行 
                        }
                    }
                }
                else
                {
                    //排料没有完成 批次内有料仓未排料
                }

                //远端模式排料完成后更新主磅工艺   
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    // In remote mode the scale discharge is what finishes a continued type 2 step,
                    // so the process advances here rather than in the start-completion handler.
                    UpdateProcessStateAndNextProcess();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        protected override void OnSystemReset()
        {
            // Disposes the shared process notify after the base reset; a failure in that step is
            // logged and does not undo the reset.
            base.OnSystemReset();

            try { SystemClass.RealTimeValue.processNotify.Dispose(); }
            catch (Exception exp) { Log.GetIns().WriteErrorLog(exp, LogType.RunningService); }
        }
        /// <summary>
        /// 摇表A
        /// </summary>
        protected override void OnCallA()
        {
            // Handles the A call in local mode outside mixer control mode only. After the base
            // handling, the first line number is queued once and the discharge judge runs, but
            // only if DischargeJudge already finds a section ready. A call while the line is still
            // queued, or before any section is ready, is dropped rather than kept for later.
            base.OnCallA();
            try
            {
                if (!SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode && SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (strLineNo.Length > 0)
                    {
                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                        {
                            int dischargeSteps = 0;
                            if (DischargeJudge(out dischargeSteps))
                            {
                                // The entry stays queued after the judge runs, so later A calls
                                // for the same line are ignored until the queues are cleared.
                                FeedingSelectQueue.Add(new CallSelectModel() { LineNo = strLineNo[0] });
                                MeteringCompleteDischargeJudge();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }
        /// <summary>
        /// 摇表B
        /// </summary>
        protected override void OnCallB()
        {
            base.OnCallB();
        }
        /// <summary>
        ///模拟排料--会触发摇表事件
        /// </summary>
        protected override void OnCallLocal(object ActionEventArgs)
        {
            // After the base handling, an argument whose text is 1 empties both call queues, so
            // the next main or rubber call is accepted again. Any other value leaves the queues
            // untouched. A null argument throws on ToString and is only logged.
            try
            {
                base.OnCallLocal(ActionEventArgs);
                if (ActionEventArgs.ToString() == "1")
                {
                    FeedingSelectQueue.Clear();
                    RubberFeedingQueue.Clear();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        //用于中控主磅读取段数
        protected override void OnCallRemote(object ActionEventArgs)
        {
            try
            {
                base.OnCallRemote(ActionEventArgs);
                if (ActionEventArgs.ToString() == "1")
                {
                }
                else
                {

                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        /// <summary>
        /// Always answers false to the remote dialog's continue-next request.
        /// </summary>
        private bool CallRemote_ProcessContinueNext(object EventArgs)
        {
            try
            {
                return false;
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
                return false;
            }
        }

        /// <summary>
        /// 过程准备 远程叫料发送给PLC
        /// </summary>
        private void ProcessCallHost()
        {
            // Called for a type 2 step that continues. In remote mode the first line number is
            // queued once and the discharge judge runs; it discharges only if the scale's batch
            // and section already match the step. The step itself is finished later by
            // OnALLScaleDischargeComplete. In local mode nothing happens.
            try
            {
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    if (strLineNo.Length > 0)
                    {
                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                        {
                            FeedingSelectQueue.Add(new CallSelectModel() { LineNo = strLineNo[0] });
                            MeteringCompleteDischargeJudge();
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        private void ProcessCallRubber()
        {
            // Called for a type 1 step that continues. In remote mode it sets the single Rubber
            // entry and starts the rubber discharge check, unless an entry is already pending. The
            // step is finished when the middle bucket discharge completes or a manual rubber
            // completion arrives.
            try
            {
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    if (!RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber"))
                    {
                        RubberFeedingQueue.Add(new CallSelectModel() { LineNo = "Rubber" });
                        OnRubberDischargeRun();
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        /// <summary>
        /// Changes a loaded order's finish batch and completion flag and copies them into every
        /// live model running that order. The new finish batch is the largest of the requested
        /// batch and the current main, rubber and process batches, so it never falls below a batch
        /// already in work. For example, asking for 4 while main is at 6 and rubber and process are
        /// at 5 gives 6. Returns false when the order is not loaded or not running on the side
        /// checked, or when anything throws.
        /// </summary>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            try
            {
                var work = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (work != null)
                {
                    int finishbatch = MaxBatch(Batch, CurrentWorkOrder.CurrentBatch, CurrentRubberWorkOrder.CurrentRubberBatch, SystemClass.RealTimeValue.processNotify.CurrentBatch);

                    // In local mode outside mixer control mode, the order must be the current main
                    // or rubber order; otherwise it must be the order the mixer process is
                    // running.
                    if (!SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode && SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO || CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                        {
                            work.FinishBatch = finishbatch;
                            work.isComplete = isComplete;
                            if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO) { CurrentWorkOrder.isComplete = isComplete; CurrentWorkOrder.FinishBatch = finishbatch; }
                            if (CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO) { CurrentRubberWorkOrder.isComplete = isComplete; CurrentRubberWorkOrder.FinishBatch = finishbatch; }
                            if (SystemClass.RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO) { SystemClass.RealTimeValue.processNotify.FinishBatch = finishbatch; SystemClass.RealTimeValue.processNotify.isComplete = isComplete; }
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                        {
                            work.FinishBatch = finishbatch;
                            work.isComplete = isComplete;
                            if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO) { CurrentWorkOrder.isComplete = isComplete; CurrentWorkOrder.FinishBatch = finishbatch; }
                            if (CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO) { CurrentRubberWorkOrder.isComplete = isComplete; CurrentRubberWorkOrder.FinishBatch = finishbatch; }
                            if (SystemClass.RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO) { SystemClass.RealTimeValue.processNotify.FinishBatch = finishbatch; SystemClass.RealTimeValue.processNotify.isComplete = isComplete; }
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the largest of the four batches: 2, 6, 5 and 5 give 6.
        /// </summary>
        private int MaxBatch(int Batch_01, int Batch_02, int Batch_03, int Batch_04)
        {
            int minBatch = Batch_01;
            try
            {
                if (Batch_01 < Batch_02)
                    minBatch = Batch_02;
                if (minBatch < Batch_03)
                    minBatch = Batch_03;
                if (minBatch < Batch_04)
                    minBatch = Batch_04;
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.RunningService);
                throw;
            }
            return minBatch;
        }

        #region 胶料桶排料过程

        /// <summary>
        /// Handles a manual finish of the rubber side. In remote mode it only acts during a type 1
        /// step with a pending rubber call: the queue is cleared, every rubber section not in
        /// DownloadFormula is dropped, and the process moves to its next step. In local mode it
        /// clears the queue and drops the sections in the same way, then checks whether the order
        /// can be closed from the rubber side.
        /// </summary>
        protected override void OnRubberManualComplete()
        {
            try
            {
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 1)
                    {
                        if (RubberFeedingQueue.Count > 0)
                        {
                            RubberFeedingQueue.Clear();
                            CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAll(meterState => meterState.meteringState != MeteringStateEnum.DownloadFormula);
                            UpdateProcessStateAndNextProcess();
                        }
                    }
                }
                else if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    RubberFeedingQueue.Clear();
                    CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAll(meterState => meterState.meteringState != MeteringStateEnum.DownloadFormula);
                    LocalWorkOrderEnd(false);
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        /// <summary>
        /// 密炼机工艺开始胶料桶排料
        /// </summary>
        protected override void OnRubberCallComplete()
        {
            // Starts the middle bucket discharge when a rubber section is in MiddleDischarge and
            // no rubber call is pending. Both branches run the same steps, and together they cover
            // every case with MainLocal set, whatever the mixer control mode. With MainLocal off
            // nothing happens.
            try
            {
                //远程叫料远程排料
                //远程叫料本地排料
                if (!SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode && SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        SectionFormulaModel sf = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (sf != null)
                        {
                            if (!RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber"))
                            {
                                RubberFeedingQueue.Add(new CallSelectModel() { LineNo = "Rubber" });
                                OnRubberDischargeRun();
                            }
                        }
                    }
                }
                else if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        SectionFormulaModel sf = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (sf != null)
                        {
                            if (!RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber"))
                            {
                                RubberFeedingQueue.Add(new CallSelectModel() { LineNo = "Rubber" });
                                OnRubberDischargeRun();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }
        //检查下一批次无料段
        // 发送本批次下料指令
        protected override void OnRubberScaleDischargeRun()
        {
            base.OnRubberScaleDischargeRun();
        }
        /// <summary>
        /// Discharges the rubber middle bucket for a pending rubber call, using the first section
        /// in MiddleDischarge. In remote mode it discharges only if that section's batch and
        /// section equal the process batch and StepNo; otherwise it logs and waits, and the pending
        /// entry stays. In local mode it discharges at once and sets isMiddleDischarge, which the
        /// completion handler clears. Without a pending call or a MiddleDischarge section, nothing
        /// is discharged.
        /// </summary>
        protected override void OnRubberDischargeRun()
        {
            try
            {
                if (RubberFeedingQueue.Count > 0)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        SectionFormulaModel sectionFormula = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (sectionFormula != null)
                        {
                            arrLog = new System.Collections.ArrayList();
                            arrLog.Add(string.Format("胶料当前批次:{0},工艺当前批次：{1}", sectionFormula.CurrentBatch, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            arrLog.Add(string.Format("胶料当前段:{0},工艺当前段：{1}", sectionFormula.Section, SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo));
                            Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "process");

                            if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                            {
                                arrLog = new System.Collections.ArrayList();
                                arrLog.Add("主磅当前为远端叫料");
                                Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");

                                // Example: a section at batch 4 section 1 against process batch 4
                                // step 1 discharges; against process step 3 it does not.
                                if (SystemClass.RealTimeValue.processNotify.CurrentBatch == sectionFormula.CurrentBatch && SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo == sectionFormula.Section)
                                {
                                    arrLog = new System.Collections.ArrayList();
                                    arrLog.Add("当前的胶料批次、段数和工艺的批次、段数相同，可以执行排料");
                                    Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");
                                    OnRubberMiddleDischargeRun();
                                }
                                else
                                {
                                    arrLog = new System.Collections.ArrayList();
                                    arrLog.Add("当前的胶料批次、段数和工艺的批次、段数不相同，不可以执行排料");
                                    Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");
                                }
                            }
                            else if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                            {
                                //排料
                                arrLog = new System.Collections.ArrayList();
                                arrLog.Add("主磅当前为本地端叫料");
                                Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");
                                OnRubberMiddleDischargeRun();

                                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                            }
                        }
                    }
                    else
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("胶料中间桶没有可排的胶料");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        //排完后对工艺做处理
        protected override void OnRubberMiddleDischargeRun()
        {
            base.OnRubberMiddleDischargeRun();
        }

        protected override void OnRubberMiddleDischargeComplete(string ScaleType)
        {
            // Runs after the middle bucket has emptied. The pending call and the discharge flag
            // are reset. If a section was in MiddleDischarge, the first rubber section is removed
            // and either the process advances (remote) or the order end is checked from the rubber
            // side (local). Then, if a section still waits in Discharge and fewer than RubberSNum
            // sections sit in MiddleDischarge, the rubber scale discharges into the bucket;
            // otherwise it keeps its load.
            try
            {
                RubberFeedingQueue.Clear();
                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = false;

                SectionFormulaModel listfarm_01 = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                if (listfarm_01 != null)
                {
                    CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAt(0);
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为远端叫料，执行下一工艺步序");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");
                        UpdateProcessStateAndNextProcess();
                    }
                    else
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为本地端叫料");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");
                        LocalWorkOrderEnd(false);
                    }
                }

                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                {
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add(string.Format("存在下料段数为：{0}", CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count()));
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");

                    // Example: with RubberSNum 2 and one section in MiddleDischarge, 1 < 2 and the
                    // scale discharges. With two sections, the bucket counts as full and the scale
                    // waits.
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() < SystemClass.SystemSetting.RubberSNum)
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("中间桶排料完成，计量磅需要排料，执行排料动作");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");
                        OnRubberScaleDischargeRun();
                    }
                    else
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("中间桶排料完成，计量磅需要排料，中间桶有料");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug, "0");
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        #endregion

        #region 密炼机工艺设置

        /// <summary>
        /// 密练机工艺调整
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProcess_Click(object sender, RoutedEventArgs e)
        {
            // Process button clicks only act while the machine itself is RUNNING, and what they do
            // depends on the process state. IDLE loads the first order into the shared process
            // notify, fetches its steps and goes Ready; if no mixer alarm is set and every start
            // condition holds, it goes RUNNING and writes the first step. Ready clears the
            // start-condition alarms and returns to IDLE. RUNNING opens the chart window, and the
            // other states do nothing.
            try
            {
                // Any click drops a cancel still waiting for its reset, so the next reset
                // completion will not end the batch.
                isMixerPasuse = false;

                if (runningState == RunningState.RUNNING)
                {
                    switch (runningStateProcess)
                    {
                        case RunningState.IDLE:
                            // The process batch follows the count of batches the mixer has already
                            // finished, so CurrentProcessBatch 2 starts batch 3. An empty order
                            // list throws here and the click is only logged.
                            SystemClass.RealTimeValue.processNotify.WorkOrderNo = listWorkOrders[0].WorkOrderNo;
                            SystemClass.RealTimeValue.processNotify.CurrentBatch = listWorkOrders[0].CurrentProcessBatch + 1;
                            SystemClass.RealTimeValue.processNotify.Batch = listWorkOrders[0].Batch;
                            SystemClass.RealTimeValue.processNotify.FinishBatch = listWorkOrders[0].FinishBatch;
                            SystemClass.RealTimeValue.processNotify.FormulaNo = listWorkOrders[0].FormulaNo;
                            UpdateWorkProcessDetail();//获取工艺
                            // Ready is set before the checks, so when a condition fails the button
                            // stays Ready with the matching alarms set, and the next click clears
                            // them.
                            MStateProcess = RunningState.Ready;
                            if (!SystemClass.RealTimeValue.MachineAlarm.MixerCommunicationAbnormal
                     && !SystemClass.RealTimeValue.MachineAlarm.MixerCurrentTooHigh
                     && !SystemClass.RealTimeValue.MachineAlarm.MixerDischargeGateAbnormal
                     && !SystemClass.RealTimeValue.MachineAlarm.MixerDischargeGateBoltAbnormal
                     && !SystemClass.RealTimeValue.MachineAlarm.MixerRubberFeedingGateAbnormal
                     && !SystemClass.RealTimeValue.MachineAlarm.MixerTemperatureTooHigh
                     && !SystemClass.RealTimeValue.MachineAlarm.MixerTopRamAbnormal
                            )
                            {
                                // Starting needs the host motor running, the ram up, the feed door
                                // open, the discharge door closed, the mixer in control mode and
                                // the main scale in remote mode.
                                if (SystemClass.RealTimeValue.mixerStateNotify.HostMotorRun &&
                                    SystemClass.RealTimeValue.mixerStateNotify.TopRamUpEnough &&
                                    SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorOpenEnough &&
                                    SystemClass.RealTimeValue.mixerStateNotify.CloseDischargeDoorEnough &&
                                    SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode &&
                                    SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                                {
                                    // ReverseOrFallen lets the step start without checking the
                                    // discharge door lock. Otherwise the lock must be in place, or
                                    // the lock alarm is raised and the process stays Ready.
                                    if (SystemClass.RealTimeValue.mixerStateNotify.ReverseOrFallen)
                                    {
                                        MStateProcess = RunningState.RUNNING;
                                        ProcessInit();//工艺准备好 发送到PLC
                                    }
                                    else
                                    {
                                        if (SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorLockEnough)//下料门锁降 通过 
                                        {
                                            MStateProcess = RunningState.RUNNING;
                                            ProcessInit();//工艺准备好 发送到PLC
                                        }
                                        else
                                        {
                                            SystemClass.RealTimeValue.MachineAlarm.MixerAdvanceNotPlace = SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorLockEnough ? false : true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Each alarm is set to the opposite of its condition, so only
                                    // failed conditions show; a stopped motor with everything else
                                    // in order sets just MixerHostMotorStop.
                                    SystemClass.RealTimeValue.MachineAlarm.MixerHostMotorStop = SystemClass.RealTimeValue.mixerStateNotify.HostMotorRun ? false : true;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = SystemClass.RealTimeValue.mixerStateNotify.TopRamUpEnough ? false : true;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorOpenEnough ? false : true;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = SystemClass.RealTimeValue.mixerStateNotify.CloseDischargeDoorEnough ? false : true;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerControlMode = SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode ? false : true;
                                    SystemClass.RealTimeValue.MachineAlarm.HostCallLocal = SystemClass.RealTimeValue.systemParametersNotify.MainRemote ? false : true;
                                }
                            }
                            break;
                        case RunningState.Ready:
                            SystemClass.RealTimeValue.MachineAlarm.MixerHostMotorStop = false;
                            SystemClass.RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = false;
                            SystemClass.RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = false;
                            SystemClass.RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = false;
                            SystemClass.RealTimeValue.MachineAlarm.MixerControlMode = false;
                            SystemClass.RealTimeValue.MachineAlarm.HostCallLocal = false;
                            MStateProcess = RunningState.IDLE;
                            break;
                        case RunningState.RUNNING:
                            try
                            {
                                // Shown through the chart's own dispatcher so the window opens on
                                // its thread.
                                mc.Dispatcher.Invoke((Action)(() =>
                                {
                                    mc.Show();
                                }));
                            }
                            catch (Exception exp)
                            {
                                Log.GetIns().WriteErrorLog(exp, LogType.RunningService);
                            }
                            break;
                        case RunningState.Pause:

                            break;
                        case RunningState.MANUAL:

                            break;
                        case RunningState.Error:

                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.RunningService);
            }
        }

        private void ProcessInit()
        {
            // Starts a batch's steps: the first step still in state 0 is made current and written
            // to the controller. If no such step exists, nothing is written while the button
            // already shows RUNNING. From here the write-complete handler starts the step, and
            // each step's completion leads to the next.
            try
            {
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("密炼机初始化完成");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");
                if (UpdateCurrentProcessStep())
                {
                    if (mixerStation != null)
                    {
                        mixerStation.WriteProcess();//密炼机初始化完成 写工艺到密炼机
                    }
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.RunningService);
            }
        }

        private void mixerStation_PLCStateComplete(bool isConnection)
        {
            try
            {
                // Tracks the controller connection on the button. On disconnect, any other state
                // is replaced by Error, with a red, disabled button and caption W0514. The stored
                // _MStateProcess is left as it was, so reconnecting brings it back.
                if (isConnection)
                {
                    if (runningStateProcess == RunningState.Error)
                    {
                        // Assigning the property to itself runs the setter again with the stored
                        // state, which restores the caption, colors and enabled button after
                        // Error.
                        MStateProcess = MStateProcess;
                    }
                }
                else
                {
                    if (runningStateProcess != RunningState.Error)
                    {
                        if (btnProcess != null)
                        {
                            // Marshalled to the button's thread like the MStateProcess setter.
                            // runningStateProcess is set to Error directly here because
                            // MStateProcess has no Error case.
                            btnProcess.Dispatcher.Invoke((Action)(() =>
                            {
                                btnProcess.SetResourceReference(ContentProperty, "W0514");//"SP.Language.Resources.MErrorCaption");
                                runningStateProcess = RunningState.Error;
                                btnEnableProcess = false;
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                                f_ColorProcess = new SolidColorBrush(Colors.White);
                            }));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        private void mixerStation_ProcessEndComplete(string ScaleType)
        {
            // The controller has finished its end sequence, so the batch is closed and counted.
            MixerProcessEnd();//整个批次工艺执行完毕
        }

        private void mixerStation_ProcessStartComplete(string ScaleType)
        {
            //更新工艺 写工艺到下一工艺 
            try
            {
                // Runs when the controller has started the current step. It first requests the
                // readings that mixerStation_UpLoadReadValueComplete logs, then advances by step
                // type. Types 1 and 2 continue by calling the rubber or main scale and are
                // finished later by the discharge completion; if skipped, that call queue is
                // cleared and the next step follows. Types 3 to 10 move on at once on continue or
                // skip. Any other type, or a cancel, leaves the step waiting.
                mixerStation.GetUpLoadReadValue();

                switch (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type)
                {
                    case 1:
                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessContinue)
                        {
                            ProcessCallRubber();
                        }
                        else if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessSkip)
                        {
                            RubberFeedingQueue.Clear();
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                    case 2:
                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessContinue)
                        {
                            ProcessCallHost();
                        }
                        else if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessSkip)
                        {
                            FeedingSelectQueue.Clear();
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessContinue
                            || SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessSkip)
                        {
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        private void mixerStation_ProcessWriteComplete(string ScaleType)
        {
            try
            {
                // The step's parameters are now in the controller, so it is told to run the step;
                // the start completion comes back to mixerStation_ProcessStartComplete.
                arrLog = new System.Collections.ArrayList();
                arrLog.Add(string.Format("{0},{1}:密炼机参数及命令写入完成", SystemClass.RealTimeValue.processNotify.CurrentProcess.Type, SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessMassage));
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");

                if (mixerStation != null)
                {
                    mixerStation.ProcessStartRun();//命令写入PLC完成 开始执行工艺
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        private void mixerStation_ProcessContinueComplete(string ScaleType)
        {
            try
            {
                // Only records that the controller accepted the continue; no state changes here.
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("密炼机工艺继续执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        private void mixerStation_ProcessCancelComplete(string ScaleType)
        {
            try
            {
                // Only records that the controller accepted the skip command; no state changes
                // here.
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("密炼机工艺取消执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        private bool mixerPasuse_ProcessContinue(object EventArgs)
        {
            // Continue from the pause dialog, allowed only in mixer control mode: it marks the
            // current step ProcessContinue and resumes it on the controller. Outside control mode
            // it returns false and sends nothing.
            try
            {
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("密炼机工艺继续");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");
                    SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute = ProcessExecute.ProcessContinue;
                    if (mixerStation != null)
                    {
                        mixerStation.ProcessContinueRun();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
                return false;
            }
        }

        private bool mixerPasuse_ProcessSkip(object EventArgs)
        {
            // Skip from the pause dialog: in control mode it marks the current step ProcessSkip
            // and sends the cancel-run command. The start-completion handler treats a ProcessSkip
            // step as done and moves on to the next step.
            try
            {
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("密炼机工艺取消");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");
                    SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute = ProcessExecute.ProcessSkip;
                    if (mixerStation != null)
                    {
                        mixerStation.ProcessCancelRun();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
                return false;
            }
        }

        private bool mixerPasuse_ProcessCancel(object EventArgs)
        {
            // Cancel from the pause dialog ends the whole batch in control mode. isMixerPasuse is
            // set, the step is marked ProcessCancel and the handshake reset is sent. The chain
            // then runs through mixerStation_MixerResetSignalComplete, ProcessResetRun and
            // mixerStation_ProcessResetComplete, which sees the flag and calls ProcessEndRun, and
            // ends in MixerProcessEnd. Outside control mode it only logs and returns false.
            try
            {
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    isMixerPasuse = true;
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("密炼机工艺取消，密炼机复归");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");
                    if (mixerStation != null)
                    {
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute = ProcessExecute.ProcessCancel;
                        mixerStation.MixerResetSignalRun();
                    }
                    return true;
                }
                else
                {
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("取消工艺必须在工控状态下，本空状态下无法取消工艺");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
                return false;
            }
        }

        private void mixerStation_ProcessPauseComplete(string ScaleType)
        {
            try
            {
                // Shows the pause dialog through its own dispatcher once the controller confirms
                // the pause.
                mixerPasuse.Dispatcher.Invoke((Action)(() =>
                {
                    mixerPasuse.Show();
                }));
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.RunningService);
            }
        }

        public override void OnMixerReset()
        {
            // Resets the mixer process: the shared process notify is disposed, the start-condition
            // alarms are cleared, the controller is told to reset and the button goes back to
            // IDLE. Unless a cancel is pending, the reset completion only logs, so no batch is
            // ended or counted.
            try
            {

                SystemClass.RealTimeValue.processNotify.Dispose();
                //开始批次超时报警 批次超时提示 密炼机复归报警
                SystemClass.RealTimeValue.MachineAlarm.MixerHostMotorStop = false;
                SystemClass.RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = false;
                SystemClass.RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = false;
                SystemClass.RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = false;
                SystemClass.RealTimeValue.MachineAlarm.MixerControlMode = false;
                SystemClass.RealTimeValue.MachineAlarm.HostCallLocal = false;

                mixerStation.ProcessResetRun();
                MStateProcess = RunningState.IDLE;
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        private void mixerStation_ProcessResetComplete(string ScaleType)
        {
            try
            {
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("密炼机复归完成");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");

                // The flag separates a cancel-triggered reset from an ordinary one. It is cleared
                // before ProcessEndRun, so the end is requested only once per cancel.
                if (isMixerPasuse)
                {
                    isMixerPasuse = false;
                    //复归完成 并且密炼机处于工控状态 
                    if (mixerStation != null)
                    {
                        mixerStation.ProcessEndRun();
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        private void mixerStation_MixerResetSignalComplete(string ScaleType)
        {
            try
            {
                // Second stage of a cancel: once the handshake signals are reset, the mixer itself
                // is reset, and that completion reaches mixerStation_ProcessResetComplete.
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("密炼机交握讯号复归完成");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");

                if (mixerStation != null)
                {
                    mixerStation.ProcessResetRun();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        /// <summary>
        /// 更新当前工艺状态为完成状态 同时检查工艺是否已经全部完成
        /// </summary>
        /// <returns></returns>
        private bool UpdateCurrentProcessComplete()
        {
            // Step states go from 0, to 10 when a step is made current, to 20 here. Every step in
            // 10 becomes 20, so states 20, 10, 0 turn into 20, 20, 0. The result is true for any
            // non-empty list, even one with no step in 10. It is false only for a missing or empty
            // list or an exception. The display is refreshed in every case.
            bool isSuccess = false;
            try
            {
                if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails != null && SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    WorkOrderProcessNotify wop = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).FirstOrDefault();
                    if (wop != null)
                    {
                        SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).ToList().ForEach(pss => pss.ProcessState = 20);//将正在执行的工艺设置为完成状态
                    }

                    isSuccess = true;//工序更新完成
                }
                else
                {
                    isSuccess = false;//工序为空 不完成
                }

                SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
            }
            catch (Exception e)
            {
                isSuccess = false;
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
            return isSuccess;
        }

        /// <summary>
        /// 更新当前工序状态是否结束
        /// </summary>
        /// <returns></returns>
        private bool CurrentProcessIsEnd()
        {
            // True only when the list has steps and none is in state 0 or 10: 20, 20, 20 gives
            // true, while 20, 20, 0 gives false. A missing or empty list gives false, so an order
            // without steps never counts as ended here.
            bool isSuccess = false;
            try
            {
                if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails != null && SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0 || ps.ProcessState == 10) != null)
                    {
                        if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0 || ps.ProcessState == 10).Count() == 0)
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            isSuccess = false;//本批次工序还有未执行的工序
                        }
                    }
                    else
                    {
                        isSuccess = false;
                    }
                }
                else
                {
                    isSuccess = false;//工序为空
                }
            }
            catch (Exception e)
            {
                isSuccess = false;
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
            return isSuccess;
        }
        /// <summary>
        /// 更新当前下一工艺状态为执行中状态
        /// </summary>
        /// <returns></returns>
        private bool UpdateCurrentProcessStep()
        {
            // Makes the first step in state 0, in list order, the running one. It is set to 10 and
            // its fields are copied into CurrentProcess, which the other methods read for type,
            // step number and execute mode. False means no step is left, the list is missing or
            // empty, or the copy failed; callers then write nothing to the controller.
            bool isSuccess = false;
            try
            {
                if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails != null && SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    WorkOrderProcessNotify wop = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0).FirstOrDefault();
                    if (wop != null)
                    {
                        wop.ProcessState = 10;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.Condition = wop.Condition;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.ConfigCode = wop.ConfigCode;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.DownTime = wop.DownTime;
                        // Mixing time, pressure, speed and temperature pass through their text
                        // form as a double before becoming decimal. A value that does not parse
                        // throws, and the method returns false after logging, with the step
                        // already set to 10.
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.MixingTime = decimal.Parse(double.Parse(wop.MixingTime.ToString()).ToString());
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.Pressure = decimal.Parse(double.Parse(wop.Pressure.ToString()).ToString());
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute = wop.processExecute;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessMassage = wop.ProcessMassage;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessState = wop.ProcessState;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.SN = wop.SN;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.Speed = decimal.Parse(double.Parse(wop.Speed.ToString()).ToString());
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.Sort = wop.Sort;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo = wop.StepNo;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.Temperature = decimal.Parse(double.Parse(wop.Temperature.ToString()).ToString());
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.TippingBucketTime = wop.TippingBucketTime;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.Type = wop.Type;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.UpTime = wop.UpTime;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.WorkOrderNo = wop.WorkOrderNo;
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;//工序全部执行完成
                    }
                }
                else
                {
                    isSuccess = false;//工序为空
                }

                SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
            }
            catch (Exception e)
            {
                isSuccess = false;
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
            return isSuccess;
        }

        private void UpdateProcessStateAndNextProcess()
        {
            // Closes the running step and moves on. If no step is left, the controller runs its
            // end sequence, whose completion reaches MixerProcessEnd; otherwise the next state-0
            // step is made current and written. With steps 20, 10, 0 the third becomes current;
            // with 20, 10 the end sequence starts. A missing or empty step list sends nothing.
            try
            {
                UpdateCurrentProcessComplete();//更新工艺为完成态
                if (CurrentProcessIsEnd())
                {
                    if (mixerStation != null)
                    {
                        mixerStation.ProcessEndRun();//工艺执行完毕 整个批次结束 密炼机复归
                    }
                }
                else
                {
                    if (UpdateCurrentProcessStep())
                    {
                        if (mixerStation != null)
                        {
                            mixerStation.WriteProcess();//写下一工艺
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        // 工艺结束 
        private void MixerProcessEnd()
        {
            // Closes one mixer batch: it records a completion for the process order and batch,
            // counts the batch on the first loaded order and stores it as finished. If the process
            // batch is below FinishBatch, the next batch starts with its first step. Otherwise the
            // order state is written, the process notify is disposed, system ready is switched off
            // and the button goes to IDLE.
            try
            {
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("密炼机当前批次所有工艺完成");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "process");
                // The completion is recorded against the process notify's order, while the batch
                // count goes to the first loaded order. Both refer to the same order when the
                // process was started from the button.
                if (listWorkOrders.Count > 0)
                {
                    try
                    {
                        AutoScale.Model.AWS.WorkOrderCompletionModel wcm = new AutoScale.Model.AWS.WorkOrderCompletionModel();
                        wcm.WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo;
                        wcm.Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch;
                        AddWorkOrderCompletion(wcm);
                        listWorkOrders[0].CurrentProcessBatch += 1;
                        bool isSuccess = b_WorkOrder.UpdateWorkOrderFinishBatch(new AutoScale.Model.WorkOrderModel() { FinishBatchNum = SystemClass.RealTimeValue.processNotify.CurrentBatch, WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo });
                    }
                    catch (Exception exp)
                    {
                        Log.GetIns().WriteErrorLog(exp, LogType.DataBase);
                    }
                }
                //没有全部执行完毕 继续执行下一批次工艺
                if (SystemClass.RealTimeValue.processNotify.CurrentBatch < SystemClass.RealTimeValue.processNotify.FinishBatch)
                {
                    SystemClass.RealTimeValue.processNotify.CurrentBatch += 1;
                    SystemClass.RealTimeValue.processNotify.ClearProcess();
                    if (UpdateCurrentProcessStep())
                    {
                        if (mixerStation != null)
                        {
                            mixerStation.WriteProcess();//写下一工艺
                        }
                    }
                }
                else //工艺执行完成 复归密炼机
                {
                    try
                    {
                        // State 3 when all planned batches are done or the order is flagged
                        // complete, else 1. Batch 10 with FinishBatch 10 gives 3; FinishBatch 6
                        // without the flag gives 1. A failure here is logged, and the reset below
                        // still happens.
                        OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel() { OrderState = SystemClass.RealTimeValue.processNotify.FinishBatch >= SystemClass.RealTimeValue.processNotify.Batch ? 3 : (SystemClass.RealTimeValue.processNotify.isComplete ? 3 : 1), WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo });
                    }
                    catch (Exception exp)
                    { Log.GetIns().WriteErrorLog(exp, LogType.DataBase); }
                    SystemClass.RealTimeValue.processNotify.Dispose();
                    OnSystemReadyOFF();
                    MStateProcess = RunningState.IDLE;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }
        //添加工艺记录到数据库
        private void mixerStation_UpLoadReadValueComplete(ProcessParameters processParameters)
        {
            try
            {
                // Writes the uploaded step readings to the Parameters log only; nothing is stored
                // in the database here.
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("工单号：" + processParameters.WorkOrderNo);
                arrLog.Add("批次：" + processParameters.Batch);
                arrLog.Add("歩序：" + processParameters.Type);
                arrLog.Add("时间：" + processParameters.Time);
                arrLog.Add("功率：" + processParameters.Power);
                arrLog.Add("压力：" + processParameters.Pressure);
                arrLog.Add("速度：" + processParameters.Speed);
                arrLog.Add("温度：" + processParameters.Temperature);
                arrLog.Add("电流：" + processParameters.Current);

                Log.GetIns().WriteReadmeLog(arrLog, LogType.MixerService, "Parameters");

            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        private void AddProcessDataCollectionRealTime()
        {
            // Starts a task that never ends. Every ten seconds, while the process state is RUNNING
            // and a process order with a current step exists, it stores pressure, speed,
            // temperature, power and current for that order, batch and step type. Errors in a pass
            // are logged and the loop keeps going. The sleep runs after every pass, so the period
            // is ten seconds plus the time a store takes.
            try
            {
                // One list is reused by the loop and cleared on each pass, so each store gets only
                // the five rows of that pass.
                List<ProcessDataCollectionModel> listProcessDataCollectionModels = new List<ProcessDataCollectionModel>();
                Task taskProcessParaStart = new Task(delegate
                {
                    try
                    {
                        while (true)
                        {
                            try
                            {
                                if (runningStateProcess == RunningState.RUNNING)
                                {
                                    if (!string.IsNullOrEmpty(SystemClass.RealTimeValue.processNotify.WorkOrderNo))
                                    {
                                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess != null)
                                        {
                                            listProcessDataCollectionModels.Clear();
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel() { WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo, Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch, LineID = 1, MachineType = 1, ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type, AttributeID = "Pressure", AttributeName = "压力", AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Pressure.ToString() });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel() { WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo, Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch, LineID = 1, MachineType = 1, ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type, AttributeID = "Speed", AttributeName = "转速", AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Speed.ToString() });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel() { WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo, Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch, LineID = 1, MachineType = 1, ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type, AttributeID = "Temperature", AttributeName = "温度", AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Temperature.ToString() });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel() { WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo, Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch, LineID = 1, MachineType = 1, ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type, AttributeID = "Power", AttributeName = "功率", AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Power.ToString() });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel() { WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo, Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch, LineID = 1, MachineType = 1, ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type, AttributeID = "Current", AttributeName = "电流", AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Current.ToString() });
                                            b_Process.AddProcessDataCollection(listProcessDataCollectionModels, false);
                                        }
                                    }
                                }
                            }
                            catch (Exception exp)
                            {
                                Log.GetIns().WriteErrorLog(exp, LogType.DataBase);
                            }
                            System.Threading.Thread.Sleep(10000);
                        }
                    }
                    catch (Exception exp)
                    {
                        Log.GetIns().WriteErrorLog(exp, LogType.DataBase);
                    }
                });
                taskProcessParaStart.Start();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        #endregion

        /// <summary>
        /// 本地模式 主磅与胶磅计量都结束后 更新订单状态并关闭PC Ready
        /// </summary>
        /// <param name="isHostOrRubber">true 主磅结束；false 胶磅结束</param>
        private void LocalWorkOrderEnd(bool isHostOrRubber)
        {
            // Closes a local order once both scales are finished, and whichever side finishes last
            // does it. When the main side ends, the rubber side must have reached its finish batch
            // with no sections left. When the rubber side ends, the main side must have reached
            // its finish batch with every AutoDischarge section in DischargeComplete. The
            // order state then uses the finishing side's own order, with 3 when FinishBatch
            // reaches Batch or the order is flagged complete, else 1. System ready is then
            // switched off.
            try
            {
                if (isHostOrRubber)
                {
                    if (CurrentRubberWorkOrder.FinishBatch <= CurrentRubberWorkOrder.CurrentRubberBatch)
                    {
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Count == 0)
                        {
                            arrLog = new System.Collections.ArrayList();
                            arrLog.Add("主磅计量和胶磅计量同时结束，PC Ready OFF");
                            Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug);
                            try
                            {
                                OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel() { OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? 3 : (CurrentWorkOrder.isComplete ? 3 : 1), WorkOrderNo = CurrentWorkOrder.WorkOrderNo });
                            }
                            catch (Exception exp)
                            { Log.GetIns().WriteErrorLog(exp, LogType.DataBase); }
                            OnSystemReadyOFF();
                        }
                    }
                }
                else
                {
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        bool isHostEnd = true;
                        foreach (ScaleFormulaModel sf in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                        {
                            if (sf.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.DischargeComplete).Count() > 0)
                            { isHostEnd = false; break; }
                        }

                        if (isHostEnd)
                        {
                            arrLog = new System.Collections.ArrayList();
                            arrLog.Add("主磅计量和胶磅计量同时结束，PC Ready OFF");
                            Log.GetIns().WriteReadmeLog(arrLog, LogType.ServiceDebug);
                            try
                            {
                                OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel() { OrderState = CurrentRubberWorkOrder.FinishBatch >= CurrentRubberWorkOrder.Batch ? 3 : (CurrentRubberWorkOrder.isComplete ? 3 : 1), WorkOrderNo = CurrentRubberWorkOrder.WorkOrderNo });
                            }
                            catch (Exception exp)
                            { Log.GetIns().WriteErrorLog(exp, LogType.DataBase); }
                            OnSystemReadyOFF();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, LogType.RunningService);
            }
        }

        protected override void OnUpdateWorkOrderState(AutoScale.Model.WorkOrderModel workOrderModel)
        {
            base.OnUpdateWorkOrderState(workOrderModel);
        }

        /// <summary>
        /// （1）有下料请求。称量磅和胶料磅同时下称时PC需要判断及相关条件。
        /// 1）PLC请示下料，判断胶料有误可下料。如有则称量完成后继续配方称量。（PC准备称量，PLC Ready ON ）。
        /// 2）如无料等待下料段胶料完成计量。（PC Ready OFF 。料完成后配方主磅称量）
        /// （2）本地胶料过程：无工艺过程省略送料和下料过程。
        /// 1）当本地检测到有下料请求，直接追加检查条件进行排料
        /// 2）会直接把上一批次的中间桶的排料。如果前两者不符则称量配方中不需要开的斗。
        /// 如有则开完后执行当前配方的下料过程。确定中间桶有空余后提醒PLC可执行下段配方称量。
        /// 如胶料斗有空余时提醒PLC中间桶有空余可称量配方（更新PC 上配方结束和PLC（READYON））。间桶排完斗之后没关之前，就让PLC继续称量，当称量完成后发送READY。
        /// 3）称完继续更新批次状态 如果满足批次数量 更新PC状态结束生产 PLC结束称量。如还有批次料更新PC当前生产记录PLC需要点”进入下一批次“
        /// 4）远程过程A方：有工艺希望主磅胶磅的称量和下料均由工艺远端叫料操作。
        /// </summary>
    }
}
