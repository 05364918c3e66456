/*
 * Runs one mixing line from a WPF templated button. It starts metering on the automatic-discharge
 * scales (types 1, 2 and 3) and on a rubber scale, releases each section's middle bucket into the
 * mixer, and walks the mixer through its recipe steps. Base-class callbacks (OnPLCRunning,
 * OnBtnStartClick, the OnScale…Complete overrides, OnCallA) and the MixerStation and RubberScales
 * events all work on shared state: listWorkOrders, CurrentWorkOrder, CurrentRubberWorkOrder, the
 * RealTimeValue notifications, and two call queues that act as one-entry "call pending" flags. A
 * scale batch is finished only when every section of every auto-discharge formula reaches
 * MiddleDischargeComplete. Mixer steps move from ProcessState 0 to 10 (current) to 20 (done).
 * OnChildConstructors must run before the rubber property setters, OnSystemReset or OnMixerReset,
 * because those dereference rubberScale and mixerStation, which it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Common;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.CustomModel;
using System.Linq;
using AutoScale.Model.AWS;
using AutoScale.Model;
using AutoWeighingSystem.Business.CustomData;
using AutoWeighingSystem.Business.Scales;
using AutoWeighingSystem.Business.CustomScale;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.WindowsForm;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// The control template must supply a Button named PART_ButtonProcess. Without it,
    /// OnApplyTemplate leaves btnProcess null, no click handler is attached, and the MStateProcess
    /// setter only stores the value without touching the visuals or runningStateProcess.
    /// </summary>
    [TemplatePart(Name = "PART_ButtonProcess", Type = typeof(Button))]
    public class ProcessControl : CustomTemplate
    {
        /// <summary>
        /// 橡料磅指令集
        /// </summary>
        private ScaleGroupParamModel rubberScaleGroupParamModel;
        /// <summary>
        /// 橡料磅
        /// </summary>
        private RubberScales rubberScale;
        /// <summary>
        /// 橡料磅叫料记录
        /// </summary>
        protected List<CallSelectModel> RubberFeedingQueue = new List<CallSelectModel>();

        #region 密炼机属性

        /// <summary>
        /// 工艺运行状态
        /// </summary>
        public RunningState runningStateProcess = RunningState.Error;

        /// <summary>
        /// 密炼机
        /// </summary>
        protected MixerStation mixerStation;

        /// <summary>
        /// 密炼机暂停窗口
        /// </summary>
        private MixerPause mixerPasuse;

        /// <summary>
        /// 远端叫料窗口
        /// </summary>
        private AutomaticScaleRemote CallRemote;

        /// <summary>
        /// 密炼机曲线窗口
        /// </summary>
        private MixerChart mc;

        /// <summary>
        /// 工单状态
        /// </summary>
        private RunningState _MStateProcess = RunningState.IDLE;
        /// <summary>
        /// Mixer process state shown on the template button. The getter returns the stored field.
        /// The setter also sets the caption resource, colours and enabled flag, and copies the
        /// state into runningStateProcess, but only after the template button exists. Until
        /// OnApplyTemplate has found the button, runningStateProcess keeps its earlier value.
        /// </summary>
        public RunningState MStateProcess
        {
            get { return _MStateProcess; }
            set
            {
                // The field is stored before the button check, so the getter reports the new state
                // even when no template has been applied. mixerStation_PLCStateComplete later
                // reuses this stored value to restore the display.
                _MStateProcess = value;
                if (btnProcess != null)
                {
                    // Dispatcher.Invoke is synchronous. A caller on a PLC or worker thread blocks
                    // until the UI thread has applied the visuals, and the dependency properties
                    // below can only be written on the thread that owns the control.
                    btnProcess.Dispatcher.Invoke((Action)(() =>
                    {
                        // RunningState.Error has no case here. Assigning Error updates only
                        // _MStateProcess. The red disabled look for Error is set in
                        // OnChildConstructors and mixerStation_PLCStateComplete.
                        switch (value)
                        {
                            case RunningState.IDLE:
                                // The caption comes from a resource key, which replaces the
                                // Content binding made in OnApplyTemplate. The visible text
                                // therefore follows the resource, while TitleNameProcess still
                                // records the state name.
                                btnProcess.SetResourceReference(Button.ContentProperty,"W0510");
                                TitleNameProcess = "IDLE";
                                // Orange background for IDLE. It matches the b_ColorProcess
                                // default and the Pause colour, so the two states differ only in
                                // caption and text colour.
                                b_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 146, 4));
                                f_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                                // Every case in this switch enables the button. Once a state has
                                // been applied, clicks reach btnProcess_Click, which decides what
                                // each state allows.
                                btnEnableProcess = true;
                                // runningStateProcess is the copy that btnProcess_Click,
                                // OnBtnStartClick and the background data-collection loop read. It
                                // changes here only in step with the visuals.
                                runningStateProcess = RunningState.IDLE;
                                break;
                            case RunningState.Ready:
                                btnProcess.SetResourceReference(Button.ContentProperty, "W0511");
                                TitleNameProcess = "READY";
                                b_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 51, 153));
                                f_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                                btnEnableProcess = true;
                                runningStateProcess = RunningState.Ready;
                                break;
                            // Green with black text marks a running process. The sampling task in
                            // AddProcessDataCollectionRealTime posts data only while
                            // runningStateProcess equals RUNNING.
                            case RunningState.RUNNING:
                                btnProcess.SetResourceReference(Button.ContentProperty, "W0512");
                                TitleNameProcess = "RUNNING";
                                b_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(102, 204, 0));
                                f_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                                btnEnableProcess = true;
                                runningStateProcess = RunningState.RUNNING;
                                break;
                            case RunningState.Pause:
                                btnProcess.SetResourceReference(Button.ContentProperty, "W0513");
                                TitleNameProcess = "PAUSE";
                                b_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 146, 4));
                                f_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                                btnEnableProcess = true;
                                runningStateProcess = RunningState.Pause;
                                break;
                            // MANUAL shares the RUNNING green but uses white text. In this class
                            // MANUAL has no click behaviour, because btnProcess_Click ignores it.
                            case RunningState.MANUAL:
                                btnProcess.SetResourceReference(Button.ContentProperty, "W0515");
                                TitleNameProcess = "MANUAL";
                                b_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(102, 204, 0));
                                f_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                                btnEnableProcess = true;
                                runningStateProcess = RunningState.MANUAL;
                                break;
                        }
                    }));
                }
            }
        }

        #endregion 密炼机属性

        #region 字段
        /// <summary>
        /// 名称
        /// </summary>
        public static readonly DependencyProperty xTitleNameProcess =
            DependencyProperty.Register("TitleNameProcess", typeof(string), typeof(ProcessControl), new PropertyMetadata("IDEL", (p, args) =>
            {
                // Each property-changed callback writes the new value back to the same property.
                // The property already holds that value, so WPF raises no further change and the
                // callback ends here.
                var process = (ProcessControl)p;
                process.TitleNameProcess = (string)args.NewValue;
            }));

        /// <summary>
        /// 按键背景
        /// </summary>
        public static readonly DependencyProperty xb_ColorProcess =
            DependencyProperty.Register("b_ColorProcess", typeof(System.Windows.Media.Brush), typeof(ProcessControl), new PropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 146, 4)), (p, args) =>
            {
                // The brush passed in is stored as-is. The setters in MStateProcess and
                // mixerStation_PLCStateComplete create a new SolidColorBrush on each state change
                // instead of editing a shared one.
                var process = (ProcessControl)p;
                process.b_ColorProcess = (System.Windows.Media.Brush)args.NewValue;
            }));

        /// <summary>
        /// 按键前景
        /// </summary>
        public static readonly DependencyProperty xf_ColorProcess =
            DependencyProperty.Register("f_ColorProcess", typeof(System.Windows.Media.Brush), typeof(ProcessControl), new PropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White), (p, args) =>
            {
                var process = (ProcessControl)p;
                process.f_ColorProcess = (System.Windows.Media.Brush)args.NewValue;
            }));

        /// <summary>
        /// 按键是否可用
        /// </summary>
        public static readonly DependencyProperty xbtnEnableProcess =
            DependencyProperty.Register("btnEnableProcess", typeof(bool), typeof(ProcessControl), new PropertyMetadata(true, (p, args) =>
            {
                // Bound to the button's IsEnabled in OnApplyTemplate. A false value turns the
                // button off, so btnProcess_Click cannot run while the PLC link is down.
                var process = (ProcessControl)p;
                process.btnEnableProcess = (bool)args.NewValue;
            }));

        /// <summary>
        /// 按键字体大小
        /// </summary>
        public static readonly DependencyProperty xbtnFontSizeProcess =
            DependencyProperty.Register("btnFontSizeProcess", typeof(double), typeof(ProcessControl), new PropertyMetadata((double)12, (p, args) =>
            {
                // Default font size is 12 until the first layout pass. OnRenderSizeChanged then
                // sets it from the control's height.
                var process = (ProcessControl)p;
                process.btnFontSizeProcess = (double)args.NewValue;
            }));

        #endregion 字段

        #region 属性
        /// <summary>
        /// 按键
        /// </summary>
        private Button btnProcess;
        /// <summary>
        /// 名称
        /// </summary>
        public string TitleNameProcess
        {
            // Content of the button is bound to this property with the control itself as Source,
            // so the binding does not depend on any DataContext.
            get { return (string)GetValue(xTitleNameProcess); }
            set { SetValue(xTitleNameProcess, value); }
        }

        /// <summary>
        /// 按键背景
        /// </summary>
        public System.Windows.Media.Brush b_ColorProcess
        {
            get { return (System.Windows.Media.Brush)GetValue(xb_ColorProcess); }
            set { SetValue(xb_ColorProcess, value); }
        }

        /// <summary>
        /// 按键前景
        /// </summary>
        public System.Windows.Media.Brush f_ColorProcess
        {
            get { return (System.Windows.Media.Brush)GetValue(xf_ColorProcess); }
            set { SetValue(xf_ColorProcess, value); }
        }

        /// <summary>
        /// 按键是否可用
        /// </summary>
        public bool btnEnableProcess
        {
            get { return (bool)GetValue(xbtnEnableProcess); }
            // Setting false disables the template button through the IsEnabled binding.
            // OnChildConstructors does this until the PLC reports a connection.
            set { SetValue(xbtnEnableProcess, value); }
        }

        /// <summary>
        /// 按键字体大小
        /// </summary>
        public double btnFontSizeProcess
        {
            get { return (double)GetValue(xbtnFontSizeProcess); }
            set
            {
                SetValue(xbtnFontSizeProcess, value);
            }
        }

        #endregion 属性
        /// <summary>
        /// Overrides the default style key so WPF looks up the style keyed by this type. That style
        /// must hold the template containing PART_ButtonProcess.
        /// </summary>
        static ProcessControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProcessControl), new FrameworkPropertyMetadata(typeof(ProcessControl)));
        }

        public override void OnApplyTemplate()
        {
            // The base template is applied first so the template parts exist before
            // GetTemplateChild looks for the button.
            base.OnApplyTemplate();
            try
            {
                // If the part is missing, btnProcess becomes null and every button-related step is
                // skipped. If the part exists but is not a Button, the cast throws and the error
                // is logged.
                btnProcess = (Button)GetTemplateChild("PART_ButtonProcess");
                if (btnProcess != null)
                {
                    // The click handler is attached to the button found in this template. A
                    // re-applied template supplies a new button, which gets its own handler.
                    btnProcess.Click += new RoutedEventHandler(btnProcess_Click);
                    // All five bindings use Source = this, so they follow this control's
                    // dependency properties regardless of where the control sits in the visual
                    // tree.
                    btnProcess.SetBinding(Button.ContentProperty, new System.Windows.Data.Binding("TitleNameProcess") { Source = this });
                    btnProcess.SetBinding(Button.BackgroundProperty, new System.Windows.Data.Binding("b_ColorProcess") { Source = this });
                    btnProcess.SetBinding(Button.ForegroundProperty, new System.Windows.Data.Binding("f_ColorProcess") { Source = this });
                    btnProcess.SetBinding(Button.IsEnabledProperty, new System.Windows.Data.Binding("btnEnableProcess") { Source = this });
                    btnProcess.SetBinding(Button.FontSizeProperty, new System.Windows.Data.Binding("btnFontSizeProcess") { Source = this });
                    // The caption starts at the same resource key that
                    // mixerStation_PLCStateComplete uses for the disconnected state. This matches
                    // the red, disabled look set in OnChildConstructors until the PLC connects.
                    btnProcess.SetResourceReference(Button.ContentProperty, "W0514");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Scales the button font with the control's height: the font size is height divided by
        /// 2.5. For example, a 40-pixel-high control gets a 16-point font.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            try
            {
                double x = sizeInfo.NewSize.Width;
                double y = sizeInfo.NewSize.Height;
                // Zero or negative sizes occur before the first real layout. Using one would give
                // a font size of 0 or less, which WPF's FontSize rejects, so such sizes are
                // skipped.
                if (x <= 0 || y <= 0)
                    return;
                btnFontSizeProcess = y/2.5;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Set only by mixerPasuse_ProcessCancel. mixerStation_ProcessResetComplete reads it and,
        /// when true, follows the reset with ProcessEndRun. Any click on the process button clears
        /// it.
        /// </summary>
        private bool isMixerPasuse = false;

        /// <summary>
        /// Builds the mixer windows, the MixerStation and the rubber scale, and subscribes to all
        /// of their events. Every later handler in this class depends on these objects, so this
        /// must run once before the PLC starts reporting.
        /// </summary>
        protected override void OnChildConstructors(DeviceService.Device.DeviceService deviceService)
        {
            base.OnChildConstructors(deviceService);
            #region 初始化密炼机

            // The pause window is created once and reused. Its three buttons route to
            // mixerPasuse_ProcessContinue, ProcessSkip and ProcessCancel, and
            // mixerStation_ProcessPauseComplete shows it.
            mixerPasuse = new MixerPause();
            mixerPasuse.ProcessContinue += new MixerPause.WindowEventArgs(mixerPasuse_ProcessContinue);
            mixerPasuse.ProcessSkip += new MixerPause.WindowEventArgs(mixerPasuse_ProcessSkip);
            mixerPasuse.ProcessCancel += new MixerPause.WindowEventArgs(mixerPasuse_ProcessCancel);
            // Owner is set to the main window so the dialogs stay in front of it. This requires
            // Application.Current.MainWindow to exist when this method runs.
            mixerPasuse.Owner = Application.Current.MainWindow;
            // The remote call window's continue event advances the mixer step through
            // CallRemote_ProcessContinueNext, but only in MixerControlMode.
            CallRemote = new AutomaticScaleRemote();
            CallRemote.ProcessContinueNext += new AutomaticScaleRemote.WindowEventArgs(CallRemote_ProcessContinueNext);
            CallRemote.Owner = Application.Current.MainWindow;
            mc = new MixerChart();
            mc.Owner = Application.Current.MainWindow;

            // The MixerStation events drive the step chain. WriteProcess leads to
            // ProcessWriteComplete, then ProcessStartRun, then ProcessStartComplete. Reset and
            // cancel requests come back through ProcessResetComplete and MixerResetSignalComplete.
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
            // Starts the endless 10-second sampling loop. Calling this method again would start a
            // second loop.
            AddProcessDataCollectionRealTime();
            // The control starts disabled, red and in Error. It leaves this state only when
            // mixerStation_PLCStateComplete reports a connection and reapplies MStateProcess.
            btnEnableProcess = false;
            b_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));
            f_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            runningStateProcess = RunningState.Error;

            #endregion 初始化密炼机

            #region 胶料磅初始化
            // Tag names the rubber scale uses for its PLC handshake. RealTime is left empty, and
            // ScaleType "0" is the rubber-scale code given in the OnScaleMeteringComplete
            // parameter note.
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
            // The rubber scale is built with the device service passed in and the current rubber
            // work order, so it works on the same work order that the handlers below inspect.
            rubberScale = new RubberScales(rubberScaleGroupParamModel, deviceService, CurrentRubberWorkOrder);
            rubberScale.AutoComplete += new RubberScales.ScaleEventArgs(rubberScale_AutoComplete);
            rubberScale.CallComplete += new RubberScales.ScaleEventArgs(rubberScale_CallComplete);
            // Metering, discharge and middle-discharge completions from the rubber scale drive the
            // rubber loop. rubberScale_MeteringComplete leads to DischargeRun, then
            // rubberScale_DischargeComplete, then RubberDischargeRun, then
            // rubberScale_MiddleDischargeComplete.
            rubberScale.MeteringComplete += new RubberScales.ScaleEventArgs(rubberScale_MeteringComplete);            
            rubberScale.DischargeComplete += new RubberScales.ScaleEventArgs(rubberScale_DischargeComplete);
            rubberScale.WeighingRecord += new RubberScales.WeighingRecordEventArgs(rubberScale_WeighingRecord);
            rubberScale.ScaleWeighingRecordBarcode += new RubberScales.WeighingRecordEventArgs(rubberScale_ScaleWeighingRecordBarcode);
            rubberScale.MiddleDischargeComplete += new RubberScales.ScaleEventArgs(rubberScale_MiddleDischargeComplete);
            rubberScale.ManualComplete += new RubberScales.ScaleEventArgs(rubberScale_ManualComplete);
            #endregion

        }

        /// <summary>
        /// When the PLC reports running, starts the first work order's batch. The main scales start
        /// through UpdateCurrentBatchFormula and BatchStartMetering, and the rubber scale starts
        /// when a section is waiting to be weighed. If either part starts, the system goes RUNNING
        /// and the order state is written. Otherwise the system returns to IDLE and Ready is turned
        /// off.
        /// </summary>
        protected override void OnPLCRunning()
        {
            try
            {
                base.OnPLCRunning();
                if (listWorkOrders.Count > 0)
                {
                    bool isEnable = false;
                    // The batch formula is looked up by the first work order's line number.
                    // Metering starts only when that lookup reports success.
                    if (UpdateCurrentBatchFormula(listWorkOrders[0].LineNo))
                    {
                        isEnable = true;
                        BatchStartMetering();
                    }
                    #region 胶料磅
                    if (SystemSetting.RubberScaleExist)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            // The rubber work order is disposed before its formula is reloaded, so
                            // sections from an earlier run do not mix with the new batch.
                            CurrentRubberWorkOrder.Dispose();
                            UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        // Rubber metering starts only when a section is waiting for its formula
                        // and no section is in Discharge. The scale holds at most one weighed load
                        // that has not yet left it. rubberScale_AutoComplete and
                        // rubberScale_DischargeComplete apply the same guard.
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState ==
                            MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                isEnable = true;
                                rubberScale.MeteringRun();
                            }
                        }
                    }
                    #endregion
                    if (isEnable)
                    {
                        try
                        {
                            MState = RunningState.RUNNING;
                            // OrderState 2 is written for the first work order. A failure is
                            // logged under Service and does not undo the RUNNING state set just
                            // before.
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel
                            {
                                OrderState = 2,
                                WorkOrderNo = listWorkOrders[0].WorkOrderNo,
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Service);
                        }
                    }
                    else
                    {
                        // Neither the main scales nor the rubber scale had anything to weigh. The
                        // system goes back to IDLE and drops the Ready signal.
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Start button state machine on the overall runningState. IDLE loads work orders and
        /// raises Ready. Ready cancels and resets. RUNNING and Pause toggle pause. Error does
        /// nothing. Every branch can throw, and exceptions are only logged.
        /// </summary>
        protected override void OnBtnStartClick()
        {
            try
            {
                switch (runningState)
                {
                    case RunningState.IDLE:
                        // A liquid pressure shortage alarm blocks starting. The click is ignored
                        // with no message.
                        if (RealTimeValue.MachineAlarm.LiquidStressShortage)
                            return;
                        // New work orders are loaded only while the mixer process is also IDLE, so
                        // a batch still running on the mixer cannot be replaced under it.
                        if (runningStateProcess == RunningState.IDLE)
                        {
                            // The list is cleared before fetching, so Ready is raised only when
                            // OnGetWorkOrder actually finds work for this line.
                            listWorkOrders.Clear();
                            OnGetWorkOrder(strLineNo);
                            if (listWorkOrders.Count > 0)
                            {
                                OnSystemReadyON();
                            }
                        }
                        break;
                    case RunningState.Ready:
                        // Cancelling from Ready sets IDLE before SystemReset, which reaches
                        // OnSystemReset and disposes the scale and rubber state.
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
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// After the base class fills listWorkOrders, fetches the mixer recipe rows for every
        /// loaded order number in one call. The rows of the first returned table are converted and
        /// attached to the first work order only.
        /// </summary>
        protected override void OnGetWorkOrder(params string[] strLineNo)
        {
            try
            {
                base.OnGetWorkOrder(strLineNo);
                if (listWorkOrders.Count > 0)
                {
                    // The language setting is passed through, so recipe text such as
                    // ProcessMassage comes back in the current UI language.
                    var ds = b_Process.GetWorkOrderMixerProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(), SystemSetting.Language);
                    if (ds.Tables.Count > 0)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            listWorkOrders[0].listMixerProcessModels = chMixerProcessModel.ConvertToList(ds.Tables[0]);
                            // Rebuilds the shared step list from the new recipe, so the display
                            // shows the fetched steps before the process button is pressed.
                            UpdateWorkProcessDetail();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Copies the first work order's recipe steps into
        /// RealTimeValue.processNotify.listWorkOrderProcessDetails, which every step-advancing
        /// method reads. It runs on work order fetch and again on each IDLE click of the process
        /// button, so all step progress starts over. An empty listWorkOrders throws, and the error
        /// is logged.
        /// </summary>
        private void UpdateWorkProcessDetail()
        {
            try
            {
                #region 初始化工艺
                // When the first work order has no recipe list, the shared step list is left
                // exactly as it was.
                if (listWorkOrders[0].listMixerProcessModels != null)
                {
                    // A new list replaces the old one instead of being cleared, so any reference
                    // to the previous list keeps the old steps.
                    RealTimeValue.processNotify.listWorkOrderProcessDetails = new List<WorkOrderProcessNotify>();
                    foreach (var item in listWorkOrders[0].listMixerProcessModels)
                    {
                        WorkOrderProcessNotify processModel = new WorkOrderProcessNotify();
                        processModel.Condition = item.Condition;
                        processModel.ConfigCode = item.ConfigCode;
                        processModel.DownTime = item.DownTime;
                        processModel.MixingTime = item.MixingTime;
                        processModel.Pressure = item.Pressure;
                        // Every step starts as ProcessContinue. mixerStation_ProcessStartComplete
                        // therefore calls the scales for it unless the pause window changes it to
                        // Skip or Cancel.
                        processModel.processExecute = ProcessExecute.ProcessContinue;
                        processModel.ProcessMassage = item.ProcessMassage;
                        processModel.ProcessState = 0;//工艺默认等待
                        processModel.SN = item.SN;
                        processModel.Speed = item.Speed;
                        processModel.StepNo = item.StepNo;
                        processModel.Temperature = item.Temperature;
                        processModel.TippingBucketTime = item.TippingBucketTime;
                        processModel.Type = item.Type;
                        processModel.UpTime = item.UpTime;
                        processModel.WorkOrderNo = item.WorkOrderNo;
                        RealTimeValue.processNotify.listWorkOrderProcessDetails.Add(processModel);
                    }
                }
                #endregion 初始化工艺
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        #region 单个密炼机磅秤获取配方
        /// <summary>
        /// 批次进球配方
        /// </summary>
        private void BatchStartMetering()
        {
            // For each auto-discharge formula with a section waiting for its formula, writes
            // metering flag "1" to the matching scale. FormulaType "1" selects HostScale, "2"
            // DeputyScale and "3" LiquidScale. Other FormulaType values are skipped and do not
            // count as started.
            bool isEnable = false;
            foreach (var sform in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
            {
                // A formula with no section list, or with no section in DownloadFormula, has
                // nothing left to weigh this batch and is passed over.
                if (sform.listSectionFormulas != null && sform.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                {
                    switch (sform.FormulaType)
                    {
                        case "1":
                        #region 主磅
                            isEnable = true;
                            // arrLog is a shared field that is replaced for each log entry. It is
                            // not a running log.
                            arrLog = new ArrayList();
                            arrLog.Add("主磅计量旗标 1(通知PLC下载新的配方)");
                            arrLog.Add("开始写入计量旗标");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "1");
                            HostScale.MeteringFlag("1");
                            break;
                        #endregion
                        case "2":
                        #region 副磅
                            isEnable = true;
                            arrLog = new ArrayList();
                            arrLog.Add("副磅计量旗标 1(通知PLC下载新的配方)");
                            arrLog.Add("开始写入计量旗标");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "2");
                            DeputyScale.MeteringFlag("1");
                            break;
                        #endregion
                        case "3":
                        #region 液体磅
                            isEnable = true;
                            arrLog = new ArrayList();
                            arrLog.Add("液磅计量旗标 1(通知PLC下载新的配方)");
                            arrLog.Add("开始写入计量旗标");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "3");
                            LiquidScale.MeteringFlag("1");
                            break;
                        #endregion
                    }
                }
            }
            // OnAMeteringON is raised only if at least one scale was told to meter. If no formula
            // qualified, metering stays off.
            if (!isEnable)
                return;
            OnAMeteringON();
        }
        #endregion

        #region 单个密炼机磅秤计量完成
        /// <summary>
        /// 磅秤计量完成
        /// </summary>
        /// <param name="ScaleType">0：胶磅；1：主磅；2：副磅；3：液体磅； 4：催化剂磅</param>
        protected override void OnScaleMeteringComplete(string ScaleType)
        {
            // A scale has finished weighing a section. If its middle bucket still holds an earlier
            // section, the new load must wait: the occupied section is marked
            // MoreSectionDischargeWait. Otherwise the scale is told to discharge at once with flag
            // "0". For example, scale "1" finishes section 2 while section 1 sits in
            // MiddleDischarge. Section 1 becomes MoreSectionDischargeWait, and
            // ALLScaleDischargeComplete issues the discharge later.
            try
            {
                base.OnScaleMeteringComplete(ScaleType);
                // The first formula whose FormulaType equals the reported scale type is used.
                // Auto-discharge and other formula kinds are not told apart here.
                var sform = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (sform != null)
                {
                    var sec = sform.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                    if (sec != null)
                    {
                        // Marking the occupied section blocks the discharge branch in
                        // ALLScaleDischargeComplete. MiddleDischargeJudge still treats this state
                        // as ready to drop into the mixer.
                        sec.meteringState = MeteringStateEnum.MoreSectionDischargeWait;
                        arrLog = new ArrayList();
                        arrLog.Add(ScaleType + "中间桶有料,磅秤等待下料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, ScaleType);
                    }
                    else
                    {
                        switch (ScaleType)
                        {
                            case "1":
                                arrLog = new ArrayList();
                                arrLog.Add("多段主磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, ScaleType);
                                HostScale.DischargeFlag("0");
                                break;
                            case "2":
                                arrLog = new ArrayList();
                                arrLog.Add("多段副磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, ScaleType);
                                DeputyScale.DischargeFlag("0");
                                break;
                            case "3":
                                arrLog = new ArrayList();
                                arrLog.Add("多段液磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, ScaleType);
                                LiquidScale.DischargeFlag("0");
                                break;
                        }
                    }
                }
                else
                {
                    #region 如果磅数据为空，说明此类型下配方为空

                    #endregion
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion 

        #region 单个密炼机磅秤排料完成
        /// <summary>
        /// 磅秤排料完成
        /// </summary>
        /// <param name="ScaleType"></param>
        protected override void OnScaleDischargeComplete(string ScaleType)
        {
            // ScaleDischargeComplete runs first. It records the weights and sets the section to
            // MiddleChecking before the scale is asked to check the middle bucket. The answer
            // arrives in OnScaleMiddleCheckComplete, which expects that state.
            base.OnScaleDischargeComplete(ScaleType);
            ScaleDischargeComplete(ScaleType);
            try
            {
                switch (ScaleType)
                {
                    case "1":
                        arrLog = new ArrayList();
                        arrLog.Add("主磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, ScaleType);
                        HostScale.CheckWeighing();
                        break;
                    case "2":
                        arrLog = new ArrayList();
                        arrLog.Add("副磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, ScaleType);
                        DeputyScale.CheckWeighing();
                        break;
                    case "3":
                        arrLog = new ArrayList();
                        arrLog.Add("液磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, ScaleType);
                        LiquidScale.CheckWeighing();
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Handles a load leaving a scale. The first section in Discharge becomes MiddleChecking,
        /// and a weighing record is built for each detail that has a positive actual weight.
        /// Zero-weight lines are left out, and an empty list is still passed to AddWeighingRecord.
        /// </summary>
        private void ScaleDischargeComplete(string ScaleType)
        {
            try
            {
                var sform = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (sform != null)
                {
                    var sec = sform.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).FirstOrDefault();
                    if (sec != null)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("多段中间桶开始较磅");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, ScaleType);
                        sec.meteringState = MeteringStateEnum.MiddleChecking;
                        #region MyRegion

                        var listWeighingRecordModels = new List<WeighingRecordModel>();
                        foreach (var item in sec.listFormulaDetails)
                        {
                            if (item.ActualValue > 0)
                            {
                                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                                weighingRecordModel.WorkOrderNo = item.WorkOrderNo;
                                weighingRecordModel.WeighingValue = item.ActualValue;
                                // For example, a detail with AreaNo 0 is recorded as area 1.
                                weighingRecordModel.AreaNo = item.AreaNo + 1;//streaming soft area no is base 0
                                // The batch number comes from the work order's current batch at
                                // discharge time, not from the mixer process batch.
                                weighingRecordModel.Batch = CurrentWorkOrder.CurrentBatch;
                                weighingRecordModel.BucketNo = item.BarrelNo;
                                weighingRecordModel.ChannelNo = item.ConduitNoSort;
                                weighingRecordModel.MaterialNo = item.MaterialNo;
                                weighingRecordModel.ScaleNo = ScaleType;
                                // The section number is stored as the step number, which lines the
                                // record up with the step that MiddleDischargeJudge picks.
                                weighingRecordModel.StepNo = sec.Section;
                                listWeighingRecordModels.Add(weighingRecordModel);
                            }
                        }
                        AddWeighingRecord(listWeighingRecordModels);
                        #endregion
                    }
                    else
                    {
                        #region 如果磅数据为空，说明此类型下配方排料数据为空
                        #endregion
                    }
                }
                else
                {
                    #region 如果磅数据为空，说明此类型下配方为空
                    #endregion
                }
                arrLog = new ArrayList();
                arrLog.Add("排料讯号执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, ScaleType);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        #endregion 单个密炼机磅秤排料完成

        #region 单个密炼机磅秤校磅完成
        /// <summary>
        /// 磅秤较磅完成
        /// </summary>
        /// <param name="ScaleType"></param>
        protected override void OnScaleMiddleCheckComplete(string ScaleType)
        {
            // After a middle-bucket check, the scale is re-armed with metering flag "1" if its
            // formula still has sections waiting. The next section can then be weighed while this
            // one waits to drop. A discharge attempt follows in every case.
            base.OnScaleMiddleCheckComplete(ScaleType);
            try
            {
                var sform = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (sform != null)
                {
                    if (sform.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                    {
                        switch (ScaleType)
                        {
                            case "1":
                                HostScale.MeteringFlag("1");
                                break;
                            case "2":
                                DeputyScale.MeteringFlag("1");
                                break;
                            case "3":
                                LiquidScale.MeteringFlag("1");
                                break;
                        }
                    }
                }

                // Called even when no formula matched, so a completed check on any scale can
                // release a section that was waiting for this scale.
                MiddleStartDischarge();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Drops the lowest pending section into the mixer once every scale that has that section
        /// is ready. A queued call is also needed. In remote mode the work order batch and section
        /// must match the mixer's current batch and step. In local mode the discharge starts at
        /// once. With no call queued, only the ADischargeReady signal is raised.
        /// </summary>
        private void MiddleStartDischarge()
        {
            try
            {
                int Step = 0;
                if (MiddleDischargeJudge(out Step))
                {
                    // AutoScaleStep is stored before the queue check.
                    // OnScaleMiddleDischargeComplete uses it to decide whether this step has fully
                    // left every middle bucket.
                    AutoScaleStep = Step;
                    if (FeedingSelectQueue.Count > 0)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("主磅当前批次:{0},工艺当前批次：{1}", CurrentWorkOrder.CurrentBatch, RealTimeValue.processNotify.CurrentBatch));
                        arrLog.Add(string.Format("主磅当前段:{0},工艺当前段：{1}", AutoScaleStep, RealTimeValue.processNotify.CurrentProcess.StepNo));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "process");
                        if (RealTimeValue.systemParametersNotify.MainRemote)
                        {
                            #region 远端叫料
                            // For example, work order batch 5, process batch 5 and process step 2
                            // with AutoScaleStep 2 lets the discharge run. If the step were 3, the
                            // call stays queued until a later check matches.
                            if (CurrentWorkOrder.CurrentBatch == RealTimeValue.processNotify.CurrentBatch
                                && RealTimeValue.processNotify.CurrentProcess.StepNo == AutoScaleStep)
                            {
                                MainSacleMiddleDischarge(AutoScaleStep);
                                // The batch timer starts here only for the first feeding step.
                                // FirstFeedingStartJudge ignores the later ones.
                                FirstFeedingStartJudge();
                            }
                            #endregion
                        }
                        else
                        {
                            #region 本地叫料
                            MainSacleMiddleDischarge(AutoScaleStep);
                            #endregion
                        }
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("没有排料讯号");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale);
                        #region 设备状态查询
                        // The Ready signal is written only when it is off, so repeated checks do
                        // not resend the same handshake.
                        if (!RealTimeValue.lightsNotify.ADischargeReady)
                        {
                            OnADischargeReadyON();
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }


        /// <summary>
        /// 主磅开始下料
        /// </summary>
        /// <param name="Step"></param>
        private void MainSacleMiddleDischarge(int Step)
        {
            // Starts the middle-bucket discharge of section Step on every auto-discharge scale
            // that has it. Each scale waits its section's Interval in seconds on a
            // BackgroundWorker, so the delay does not block the caller. The ADischarge signal is
            // raised at once, before any delayed worker has run.
            try
            {
                foreach (var sfm in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (sfm.listSectionFormulas != null)
                    {
                        // Scales without this section number are skipped, so a section used by
                        // only some scales discharges from those scales alone.
                        var itemSf = sfm.listSectionFormulas.Where(sec => sec.Section == Step).FirstOrDefault();
                        if (itemSf != null)
                        {
                            #region V
                            switch (sfm.FormulaType)
                            {
                                case "1":
                                #region 主磅
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += (send, args) =>
                                        {
                                            // Interval is in seconds: an Interval of 3 sleeps 3000
                                            // ms, and 0 starts at once. A negative Interval makes
                                            // Thread.Sleep throw inside DoWork, and the exception
                                            // reaches only RunWorkerCompleted's Error.
                                            System.Threading.Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add("主磅中间桶排料启动");
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.Scale, "1");
                                            // The real-time flag stops a second start when the
                                            // bucket is already discharging, for example when a
                                            // local and a remote call both reach this method.
                                            if (!RealTimeValue.HostRealTimeValue.isMiddleDischarge)
                                            {
                                                HostScale.MiddleDischargeStartRun();
                                            }
                                            args.Result = 0;
                                        };
                                        b.RunWorkerCompleted += (send, args) =>
                                        {
                                            b.Dispose();
                                        };
                                        b.RunWorkerAsync();
                                    }
                                    break;
                                #endregion
                                case "2":
                                #region 副磅
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += (send, args) =>
                                        {
                                            System.Threading.Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add("副磅中间桶排料启动");
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.Scale, "2");
                                            if (!RealTimeValue.DeputyRealTimeValue.isMiddleDischarge)
                                            {
                                                DeputyScale.MiddleDischargeStartRun();
                                            }
                                            args.Result = 0;
                                        };
                                        b.RunWorkerCompleted += (send, args) =>
                                        {
                                            b.Dispose();
                                        };
                                        b.RunWorkerAsync();
                                    }
                                    break;
                                #endregion
                                case "3":
                                #region 液体磅
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += (send, args) =>
                                        {
                                            System.Threading.Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add("液磅中间桶排料启动");
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.Scale, "3");
                                            if (!RealTimeValue.LiquidRealTimeValue.isMiddleDischarge)
                                            {
                                                LiquidScale.MiddleDischargeStartRun();
                                            }
                                            args.Result = 0;
                                        };
                                        b.RunWorkerCompleted += (send, args) =>
                                        {
                                            b.Dispose();
                                        };
                                        b.RunWorkerAsync();
                                    }
                                    break;
                                #endregion
                            }
                            #endregion
                        }
                    }
                }
                // Raised only when it is off. OnScaleMiddleDischargeComplete lowers it again once
                // the whole step is done.
                if (!RealTimeValue.lightsNotify.ADischarge)
                {
                    OnADischargeON();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 判断中间桶是否可以叫料
        /// </summary>
        /// <param name="Step"></param>
        /// <returns></returns>
        private bool MiddleDischargeJudge(out int Step)
        {
            // Finds the lowest section number that has not reached MiddleDischargeComplete on any
            // auto-discharge scale. It returns true only if every scale holding that section has
            // it in MiddleDischarge or MoreSectionDischargeWait. For example, scale 1 has section
            // 2 in MiddleDischarge but scale 3 has section 2 in MiddleChecking: Step is 2 and the
            // result is false. Step is set even when the result is false.
            bool isQualified = true;
            int mSection = 0;
            try
            {
                #region 判断下料是否合格
                bool isFirst = true;
                foreach (var sfm in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    var item = sfm;
                    if (item.listSectionFormulas != null)
                    {
                        if (isFirst)
                        {
                            // The first scale with a pending section seeds the minimum. isFirst
                            // stays true when no scale has any pending section.
                            if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Count() > 0)
                            {
                                mSection = item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Min(s => s.Section);
                                isFirst = false;
                            }
                        }
                        else
                        {
                            if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Count() > 0)
                            {
                                int Temp_Min = item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Min(s => s.Section);
                                // Later scales can only lower the minimum. Sections 3 and 2
                                // pending on two scales give mSection 2.
                                if (Temp_Min < mSection)
                                    mSection = Temp_Min;
                            }
                        }
                    }
                }

                // The readiness pass runs only when a pending section was found. With none,
                // mSection stays 0 and the check below returns false.
                if (!isFirst)
                {
                    foreach (var sfm in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                    {
                        var item = sfm;
                        if (item.listSectionFormulas != null)
                        {
                            var itemSf = item.listSectionFormulas.Where(sec => sec.Section == mSection).FirstOrDefault();
                            if (itemSf != null)
                            {
                                // Any other state for the lowest section on any scale that has it,
                                // such as Discharge or MiddleChecking, makes the whole step wait.
                                if (itemSf.meteringState != MeteringStateEnum.MiddleDischarge &&
                                    itemSf.meteringState != MeteringStateEnum.MoreSectionDischargeWait)
                                {
                                    isQualified = false;
                                }
                            }
                        }
                    }
                }

                #endregion 判断下料是否合格
                #region 判断mSection是否大于0， mSection初始化为0，说明没有进行中间桶排料
                // A result of 0 means no scale has a pending section, and a section numbered 0 is
                // treated the same way. Either way nothing is released.
                if (mSection == 0)
                    isQualified = false;
                #endregion 判断mSection是否大于0

                Step = mSection;

                return isQualified;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                // On an exception, Step still returns the minimum found so far, but the result is
                // always false so no discharge starts.
                Step = mSection;
                return false;
            }
        }

        #endregion 单个密炼机磅秤校磅完成

        #region 单个密炼机磅秤中间桶排料完成
        /// <summary>
        /// 磅秤中间桶排料完成
        /// </summary>
        /// <param name="ScaleType"></param>
        protected override void OnScaleMiddleDischargeComplete(string ScaleType)
        {

            // A scale's middle bucket has emptied. The step is complete once no auto-discharge
            // formula has section AutoScaleStep short of MiddleDischargeComplete. Then both
            // discharge signals drop, the call queue is cleared and the handshake runs.
            // ALLScaleDischargeComplete is called whether or not the step is complete.
            base.OnScaleMiddleDischargeComplete(ScaleType);
            try
            {
                bool disChargeComplete = true;
                foreach (var sfm in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    // Only the step stored by MiddleStartDischarge is checked. Other sections
                    // still in flight do not keep this step open.
                    if (sfm.listSectionFormulas.Where(sms => sms.Section == AutoScaleStep && sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Count() > 0)
                    {
                        disChargeComplete = false;
                        break;
                    }
                }
                if (disChargeComplete)
                {
                    if (RealTimeValue.lightsNotify.ADischarge)
                    {
                        OnADischargeOFF();
                    }
                    if (RealTimeValue.lightsNotify.ADischargeReady)
                    {
                        OnADischargeReadyOFF();
                    }
                    arrLog = new ArrayList();
                    arrLog.Add("一段排料完成");
                    arrLog.Add("执行排料完成交握讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale);
                    // Clearing the queue lets the next OnCallA or ProcessCallHost enqueue again.
                    // Both skip when the line is already present.
                    FeedingSelectQueue.Clear();
                    OnDischargeCompleteRun();
                }
                ALLScaleDischargeComplete(disChargeComplete);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion 单个密炼机磅秤中间桶排料完成

        /// <summary>
        /// 所有磅排料完成
        /// </summary>
        /// <param name="disChargeComplete"></param>
        private void ALLScaleDischargeComplete(bool disChargeComplete)
        {
            // Decides what follows a middle-bucket discharge. When every section on every scale is
            // complete, it records the batch (local mode), then ends the order or loads and meters
            // the next batch. Otherwise it releases scales whose weighed load was held back. When
            // the current step finished in remote mode, it advances the mixer.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("本地排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale);
                #region 工单本地计量位置
                decimal BatchWeight = 0;
                bool isCheck = true;
                foreach (var sfm in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    var sform = sfm;
                    // One unfinished section on any scale stops the total. BatchWeight is used
                    // only when every scale completed, so a partial sum is never recorded.
                    if (sform.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Count() > 0)
                    {
                        isCheck = false;
                        break;
                    }
                    else
                    {
                        foreach (var item in sform.listSectionFormulas)
                        {
                            // For example, scale 1 details of 10.5 and 4.5 plus scale 3's 2.0 give
                            // a BatchWeight of 17.0.
                            BatchWeight += item.listFormulaDetails.Sum(av => av.ActualValue);
                        }
                    }
                }
                if (isCheck)
                {
                    // Batch records and the database finish batch are written here only in local
                    // mode. In remote mode MixerProcessEnd records the batch from the mixer side.
                    if (RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        WorkOrderCompletionModel workOrderCompletionModel = new WorkOrderCompletionModel();
                        workOrderCompletionModel.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                        workOrderCompletionModel.Batch = CurrentWorkOrder.CurrentBatch;
                        workOrderCompletionModel.BatchWeight = BatchWeight;
                        AddWorkOrderCompletion(workOrderCompletionModel);
                        if (listWorkOrders.Count > 0)
                        {
                            try
                            {
                                bool isSuccess = b_WorkOrder.UpdateWorkOrderFinishBatch(new AutoScale.Model.WorkOrderModel
                                {
                                    FinishBatchNum = CurrentWorkOrder.CurrentBatch,
                                    WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                                });
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Service);
                            }
                        }
                    }
                    // The order ends once the finished batch count reaches the current batch. In
                    // remote mode no local end is run here, and the mixer's MixerProcessEnd closes
                    // the order.
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        if (RealTimeValue.systemParametersNotify.MainLocal)
                        {
                            #region 本磅计量结束
                            arrLog = new ArrayList();
                            arrLog.Add("主磅计量结束");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale);

                            LocalWorkOrderEnd(true);
                            #endregion
                        }
                    }
                    else
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            // The next batch formula is loaded only when UpdateCurrentBatchFormula
                            // succeeds, and BatchStartMetering then re-arms each scale with
                            // waiting sections.
                            bool isEnable = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                            if (isEnable)
                            {
                                BatchStartMetering();
                            }
                        }
                    }
                }
                else
                {
                    #region 中间桶有料
                    foreach (var sfm in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                    {
                        var sform = sfm;
                        // A scale whose middle bucket is occupied or being checked keeps its
                        // weighed load. The load waits for that section to finish first.
                        if (sform.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MoreSectionDischargeWait ||
                            sms.meteringState == MeteringStateEnum.MiddleDischarge ||
                            sms.meteringState == MeteringStateEnum.MiddleChecking).Count() > 0)
                        {

                        }
                        else
                        {
                            // This is the discharge held back in OnScaleMeteringComplete. The
                            // scale's bucket is now clear and a load is waiting, so flag "0" lets
                            // it drop.
                            if (sform.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                            {
                                switch (sform.FormulaType)
                                {
                                    case "1":
                                        HostScale.DischargeFlag("0");
                                        break;
                                    case "2":
                                        DeputyScale.DischargeFlag("0");
                                        break;
                                    case "3":
                                        LiquidScale.DischargeFlag("0");
                                        break;
                                }
                            }
                        }
                    }
                    #endregion 中间桶有料
                }

                if (disChargeComplete)
                {
                    if (RealTimeValue.systemParametersNotify.MainRemote)
                    {
                        // In remote mode the finished step moves the mixer on. The step is marked
                        // done and the next one written, or the batch ends.
                        UpdateProcessStateAndNextProcess();
                    }
                }
                #endregion 工单本地计量位置
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Sets the finish batch of a listed work order and copies it to whichever current orders
        /// and the process display share that order number. In PC mode (MixerControlMode false and
        /// MainLocal) the order must be the current scale or rubber order. Otherwise it must be the
        /// mixer process's order. It returns true only when values were applied.
        /// </summary>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            try
            {
                var workOrderModel = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (workOrderModel != null)
                {
                    // The finish batch never falls below a batch already under way. Batch 3, scale
                    // batch 5, rubber batch 4 and process batch 6 give 6.
                    int mBatch = MaxBatch(Batch, CurrentWorkOrder.CurrentBatch, CurrentRubberWorkOrder.CurrentRubberBatch,
                        RealTimeValue.processNotify.CurrentBatch);
                    if (RealTimeValue.mixerStateNotify.MixerControlMode == false && RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO || CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                        {
                            workOrderModel.FinishBatch = mBatch;
                            workOrderModel.isComplete = isComplete;
                            if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                                CurrentWorkOrder.isComplete = isComplete;
                                CurrentWorkOrder.FinishBatch = mBatch;
                                // The production display is updated only in this mode. The other
                                // branch leaves currentProductionNotify untouched.
                                RealTimeValue.currentProductionNotify.Batch = mBatch;
                            }
                            if (CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                                CurrentRubberWorkOrder.isComplete = isComplete;
                                CurrentRubberWorkOrder.FinishBatch = mBatch;
                            }
                            if (RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                            {
                                RealTimeValue.processNotify.FinishBatch = mBatch;
                                RealTimeValue.processNotify.isComplete = isComplete;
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
                        if (RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                        {
                            workOrderModel.FinishBatch = mBatch;
                            workOrderModel.isComplete = isComplete;
                            if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                                CurrentWorkOrder.isComplete = isComplete;
                                CurrentWorkOrder.FinishBatch = mBatch;
                            }

                            if (CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                                CurrentRubberWorkOrder.isComplete = isComplete;
                                CurrentRubberWorkOrder.FinishBatch = mBatch;
                            }
                            if (RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                            {
                                RealTimeValue.processNotify.FinishBatch = mBatch;
                                RealTimeValue.processNotify.isComplete = isComplete;
                            }
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Returns the largest of the four batch numbers by comparing them in turn. For example, 2,
        /// 7, 4 and 5 give 7.
        /// </summary>
        private int MaxBatch(int Batch_01, int Batch_02, int Batch_03, int Batch_04)
        {
            int Batch = Batch_01;
            try
            {
                if (Batch_01 < Batch_02)
                {
                    Batch = Batch_02;
                }
                if (Batch < Batch_03)
                {
                    Batch = Batch_03;
                }
                if (Batch < Batch_04)
                {
                    Batch = Batch_04;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                throw;
            }

            return Batch;
        }

        /// <summary>
        /// Tears down the batch state after the base reset: the rubber scale, its call queue, the
        /// real-time scale and process notifications, and both current work orders. An exception at
        /// any step stops the remaining disposals, and the error is logged.
        /// </summary>
        protected override void OnSystemReset()
        {
            base.OnSystemReset();
            try
            {
                // Before OnChildConstructors has run, rubberScale is null, so this line throws and
                // none of the later state is cleared.
                rubberScale.Dispose();
                RubberFeedingQueue.Clear();
                RealTimeValue.HostRealTimeValue.Dispose();
                RealTimeValue.DeputyRealTimeValue.Dispose();
                RealTimeValue.LiquidRealTimeValue.Dispose();
                RealTimeValue.currentProductionNotify.Dispose();
                RealTimeValue.currentRubberNotify.Dispose();
                RealTimeValue.processNotify.Dispose();
                CurrentWorkOrder.Dispose();
                CurrentRubberWorkOrder.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        #region 叫A
        /// <summary>
        /// 叫A
        /// </summary>
        protected override void OnCallA()
        {
            // Handles an A-call in PC mode only (MixerControlMode false and MainLocal). The first
            // line number is queued, and a discharge is attempted, only when it is not already
            // queued and MiddleDischargeJudge reports the lowest section ready. A call that
            // arrives too early is dropped instead of queued.
            base.OnCallA();
            try
            {
                if (RealTimeValue.mixerStateNotify.MixerControlMode == false && RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (strLineNo.Length > 0)
                    {
                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                        {
                            int Step = 0;
                            if (MiddleDischargeJudge(out Step))
                            {
                                FeedingSelectQueue.Add(new CallSelectModel
                                {
                                    LineNo = strLineNo[0],
                                });
                                // The queue now holds an entry and the mode is local, so
                                // MiddleStartDischarge takes its local branch and starts the
                                // discharge at once.
                                MiddleStartDischarge();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion A下料
        #region 叫B
        /// <summary>
        /// 叫B
        /// </summary>
        protected override void OnCallB()
        {
            // Only the base behaviour runs. This class adds nothing for a B-call.
            base.OnCallB();
        }
        #endregion B下料

        #region 本地端叫料
        protected override void OnCallLocal(object ActionEventArgs)
        {
            try
            {
                base.OnCallLocal(ActionEventArgs);
                // An argument whose text is "1" clears both call queues. Any other value only runs
                // the base handler, and a null argument throws and is logged.
                if (ActionEventArgs.ToString() == "1")
                {
                    FeedingSelectQueue.Clear();
                    RubberFeedingQueue.Clear();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion 本地端叫料
        #region 远端叫料
        protected override void OnCallRemote(object ActionEventArgs)
        {
            try
            {
                base.OnCallRemote(ActionEventArgs);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 继续排料继续
        /// </summary>
        /// <param name="EventArgs"></param>
        /// <returns></returns>
        bool CallRemote_ProcessContinueNext(object EventArgs)
        {
            // Advances the mixer to its next step when the remote window asks, but only in
            // MixerControlMode. The return value tells the window whether the request was
            // accepted.
            try
            {
                if (RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    UpdateProcessStateAndNextProcess();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }
        /// <summary>
        /// 主磅叫料
        /// </summary>
        private void ProcessCallHost()
        {
            // Queues a host-scale call for the current mixer step in remote mode. Unlike OnCallA,
            // the call is queued before readiness is known. If MiddleStartDischarge cannot release
            // yet, the entry stays and a later middle-check completion releases it.
            try
            {
                if (RealTimeValue.systemParametersNotify.MainRemote)
                {
                    if (strLineNo.Length > 0)
                    {
                        // The line number acts as a one-shot flag. OnScaleMiddleDischargeComplete
                        // clears it after the step has left every bucket.
                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                        {
                            FeedingSelectQueue.Add(new CallSelectModel
                            {
                                LineNo = strLineNo[0],
                            });
                            MiddleStartDischarge();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 胶料叫料
        /// </summary>
        private void ProcessCallRubber()
        {
            // Queues a rubber call in remote mode and tries to drop the rubber middle bucket. The
            // fixed "Rubber" key keeps at most one rubber call pending.
            // rubberScale_MiddleDischargeComplete and the manual and skip paths clear it.
            try
            {
                if (RealTimeValue.systemParametersNotify.MainRemote)
                {
                    if (!RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber"))
                    {
                        RubberFeedingQueue.Add(new CallSelectModel
                        {
                            LineNo = "Rubber",
                        });
                        RubberDischargeRun();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion 远端叫料

        #region 本地下料

        /// <summary>
        /// 本地排料完成
        /// </summary>
        /// <param name="isHostOrRubber">true:工单完成 false：非工单完成</param>
        private void LocalWorkOrderEnd(bool isHostOrRubber)
        {
            // Decides whether both halves of the order are done and, if so, writes the order state
            // and drops Ready. With true (main scales finished) it waits for the rubber order to
            // reach its finish batch with no sections left. With false (rubber finished) it waits
            // for every main scale section to complete. Each branch reports the state of the other
            // side's work order.
            try
            {
                if (isHostOrRubber)
                {
                    #region MyRegion
                    if (CurrentRubberWorkOrder.FinishBatch <= CurrentRubberWorkOrder.CurrentRubberBatch)
                    {
                        // Rubber sections are removed as they leave the middle bucket, so an empty
                        // list means no rubber load is still in flight.
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Count == 0)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("主磅计量和胶磅计量同时结束，PC Ready OFF");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale);
                            try
                            {
                                // The state is 3 when the finish batch reached the planned Batch
                                // or the order was marked complete, and 1 otherwise. For example,
                                // FinishBatch 10 of Batch 10 gives 3, and FinishBatch 8 of 10 that
                                // is not complete gives 1.
                                OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel
                                {
                                    OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? 3 :
                                        CurrentWorkOrder.isComplete ? 3 : 1,
                                    WorkOrderNo = CurrentWorkOrder.WorkOrderNo,
                                });
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Service);
                            }
                            OnSystemReadyOFF();
                        }
                    }
                    #endregion
                }
                else
                {
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        bool isComplete = true;
                        foreach (var sform in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                        {
                            // Any main-scale section short of MiddleDischargeComplete means the
                            // main side is still busy, so the order stays open.
                            if (sform.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Count() > 0)
                            {
                                isComplete = false;
                                break;
                            }
                        }
                        if (isComplete)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("主磅计量和胶磅计量同时结束，PC Ready OFF");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale);
                            try
                            {
                                OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel
                                {
                                    OrderState = CurrentRubberWorkOrder.FinishBatch >= CurrentRubberWorkOrder.Batch ?
                                        3 :
                                        CurrentRubberWorkOrder.isComplete ? 3 :
                                        1,
                                    WorkOrderNo = CurrentRubberWorkOrder.WorkOrderNo,
                                });
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Service);
                            }
                            OnSystemReadyOFF();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        #endregion 本地下料

        #region 橡料磅计量逻辑控制部分
        #region 胶料磅料

        /// <summary>
        /// 胶料磅料
        /// </summary>
        protected override bool RubberUploadStart
        {
            get
            {
                return base.RubberUploadStart;
            }
            // Each rubber handshake setter pushes the value into the rubber scale before the base
            // class stores it. Setting one before OnChildConstructors throws, because rubberScale
            // is still null.
            set
            {
                rubberScale.H_RubberUpLoad.Start = value;
                base.RubberUploadStart = value;
            }
        }

        /// <summary>
        /// 胶料磅请求上传重量
        /// </summary>
        protected override bool RubberUploadRequest
        {
            get
            {
                return base.RubberUploadRequest;
            }
            // The upload request is mirrored into rubberScale.H_RubberUpLoad, so the scale sees
            // the request before the base class reacts to it.
            set
            {
                rubberScale.H_RubberUpLoad.Request = value;
                base.RubberUploadRequest = value;
            }
        }

        /// <summary>
        /// 胶料磅叫料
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
        /// 橡料磅叫料请求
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
        /// 胶料自动工作模式
        /// </summary>
        protected override bool Rubber_AUTO
        {
            get
            {
                return base.Rubber_AUTO;
            }
            // Auto and manual modes are written to the rubber scale's device values. The scale's
            // own logic reads them there.
            set
            {

                rubberScale.rubberAuto.DeviceValue = value;
                base.Rubber_AUTO = value;
            }
        }
        /// <summary>
        /// 胶料人工强制工作模式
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
        /// 胶料激光灯
        /// </summary>
        protected override bool RubberLaser
        {
            get
            {
                return base.RubberLaser;
            }
            // The laser flags go to the rubber display notification instead of the scale, so only
            // the UI reflects them here.
            set
            {
                RealTimeValue.currentRubberNotify.RubberLaser = value;
                base.RubberLaser = value;
            }
        }
        /// <summary>
        /// 送料系统激光灯
        /// </summary>
        protected override bool RubberDeliverLaser
        {
            get
            {
                return base.RubberDeliverLaser;
            }
            set
            {
                RealTimeValue.currentRubberNotify.DeliverRubberLaser = value;
                base.RubberDeliverLaser = value;
            }
        }


        #endregion 胶料磅料

        #region 橡料磅下料
        /// <summary>
        /// 胶料下料
        /// </summary>
        private void RubberDischargeRun()
        {
            // Drops the rubber middle bucket when a rubber call is queued and a section sits in
            // MiddleDischarge. In remote mode this happens only when that section's batch and
            // number match the mixer's current batch and step. In local mode it happens at once
            // and the bucket is flagged as discharging. The queue entry is not removed here.
            try
            {
                if (RubberFeedingQueue.Count > 0)
                {
                    // With no section waiting in the middle bucket, the call stays queued.
                    // rubberScale_DischargeComplete calls this method again once a load reaches
                    // the bucket.
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        #region V
                        var itemSf = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (itemSf != null)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("胶料当前批次:{0},工艺当前批次：{1}", itemSf.CurrentBatch, RealTimeValue.processNotify.CurrentBatch));
                            arrLog.Add(string.Format("胶料当前段:{0},工艺当前段：{1}", itemSf.Section, RealTimeValue.processNotify.CurrentProcess.StepNo));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "process");
                            if (RealTimeValue.systemParametersNotify.MainRemote)
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("主磅当前为远端叫料");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                                // For example, process batch 4, step 3 with rubber section 3 of
                                // batch 4 releases the bucket. A rubber load for step 5 waits
                                // until the mixer reaches step 5.
                                if (RealTimeValue.processNotify.CurrentBatch == itemSf.CurrentBatch &&
                                    RealTimeValue.processNotify.CurrentProcess.StepNo == itemSf.Section)
                                {
                                    arrLog = new ArrayList();
                                    arrLog.Add("当前的胶料批次、段数和工艺的批次、段数相同，可以执行排料");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                                    rubberScale.MiddleDischargeRun();
                                    FirstFeedingStartJudge();
                                }
                                else
                                {
                                    arrLog = new ArrayList();
                                    arrLog.Add("当前的胶料批次、段数和工艺的批次、段数不相同，不可以执行排料");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                                }
                            }
                            else if (RealTimeValue.systemParametersNotify.MainLocal)
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("主磅当前为本地端叫料");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                                rubberScale.MiddleDischargeRun();
                                // Only the local path sets this flag.
                                // rubberScale_MiddleDischargeComplete clears it whichever mode
                                // started the discharge.
                                RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("胶料中间桶没有可排的胶料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                    }

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 橡料磅叫料完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void rubberScale_CallComplete(string ScaleType)
        {
            // When the rubber scale reports a call in PC mode, queues the fixed "Rubber" call and
            // tries the discharge, but only if a section is already waiting in the middle bucket.
            // Outside PC mode the event is ignored.
            try
            {
                if (RealTimeValue.mixerStateNotify.MixerControlMode == false && RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        var itemSf = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (itemSf != null)
                        {
                            if (!RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber"))
                            {
                                RubberFeedingQueue.Add(new CallSelectModel
                                {
                                    LineNo = "Rubber",
                                });
                                RubberDischargeRun();
                            }
                        }
                    }
                }
                else
                {
                    return;
                }



            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 橡料磅自动计量完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void rubberScale_AutoComplete(string ScaleType)
        {
            // After automatic rubber metering, meters the next waiting section if no weighed load
            // is still in Discharge. When no section is waiting and batches remain, it reloads the
            // formula for the next batch and meters that. For example, rubber batch 4 of finish
            // batch 5 triggers a reload, and batch 5 of 5 stops.
            try
            {
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState ==
                     MeteringStateEnum.DownloadFormula).Count() > 0)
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
                            // The reload uses the first work order's number, so the rubber side
                            // always follows the head of listWorkOrders.
                            UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState ==
                        MeteringStateEnum.DownloadFormula).Count() > 0)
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 胶料手动计量完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void rubberScale_ManualComplete(string ScaleType)
        {
            // After manual rubber metering, every section not still waiting for its formula is
            // removed, including weighed and in-bucket loads. The flow then moves on: in remote
            // mode the mixer advances to its next step, and in local mode the order end check
            // runs.
            try
            {
                if (RealTimeValue.systemParametersNotify.MainRemote)
                {
                    // In remote mode the manual result is accepted only during a rubber step (Type
                    // 1) with a rubber call pending. Otherwise nothing changes.
                    if (RealTimeValue.processNotify.CurrentProcess.Type == 1)//如果是胶料工艺
                    {
                        if (RubberFeedingQueue.Count > 0)
                        {
                            RubberFeedingQueue.Clear();
                            CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAll(meterState => meterState.meteringState != MeteringStateEnum.DownloadFormula);
                            UpdateProcessStateAndNextProcess();
                        }
                    }
                }
                else if (RealTimeValue.systemParametersNotify.MainLocal)
                {
                    RubberFeedingQueue.Clear();
                    CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAll(meterState => meterState.meteringState != MeteringStateEnum.DownloadFormula);
                    LocalWorkOrderEnd(false);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 胶料磅计量完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void rubberScale_MeteringComplete(string ScaleType)
        {
            // After rubber metering, the weighed load is discharged only while fewer sections
            // occupy the middle bucket than RubberSNum allows. For example, with RubberSNum 1 and
            // one section already in MiddleDischarge, 1 < 1 fails and the load waits.
            // rubberScale_MiddleDischargeComplete releases it.
            try
            {
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState ==
                    MeteringStateEnum.MiddleDischarge).Count() < SystemSetting.RubberSNum)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                    {
                        rubberScale.DischargeRun();
                    }
                }
                else
                {
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 橡料磅下料完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void rubberScale_DischargeComplete(string ScaleType)
        {
            // After the rubber scale discharges into its middle bucket, first tries to drop that
            // bucket for a queued call. Then it keeps the scale busy: it meters the next waiting
            // section or reloads the next batch, using the same guards as
            // rubberScale_AutoComplete.
            try
            {
                #region 存在下一段涌出
                RubberDischargeRun();
                #endregion 存在下一段
                #region 继续排料，或者是更新批次
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(wm => wm.meteringState ==
                    MeteringStateEnum.DownloadFormula).Count() > 0)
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
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState ==
                        MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                rubberScale.MeteringRun();
                            }
                        }
                    }
                    else
                    {
                    }
                }
                #endregion 继续排料，或者是更新批次
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 橡料磅中间桶下料完成
        /// </summary>
        private void rubberScale_MiddleDischargeComplete(string ScaleType)
        {
            // The rubber middle bucket has emptied. The call queue and discharging flag are
            // cleared. If a section was in the bucket, the head of the section list is removed and
            // the flow moves on: the next mixer step in remote mode, the order end check in local
            // mode. A load held back on the scale is then discharged if the bucket now has room.
            try
            {
                RubberFeedingQueue.Clear();
                RealTimeValue.currentRubberNotify.isMiddleDischarge = false;
                var itemSf = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState ==
                    MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                if (itemSf != null)
                {
                    // The entry at index 0 is removed without a lookup by state, so the section
                    // list must keep the in-bucket section first.
                    CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAt(0);
                    #region 移除段数

                    if (RealTimeValue.systemParametersNotify.MainRemote)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为远端叫料，执行下一工艺步序");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                        UpdateProcessStateAndNextProcess();
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为本地端叫料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                        LocalWorkOrderEnd(false);
                    }
                    #endregion

                }

                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("存在下料段数为：{0}", CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count()));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                    // This is the release for the load held back in rubberScale_MeteringComplete.
                    // It uses the same RubberSNum comparison.
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() < SystemSetting.RubberSNum)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，计量磅需要排料，执行排料动作");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                        rubberScale.DischargeRun();
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，计量磅需要排料，中间桶有料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Scale, "0");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 橡料磅上传料单
        /// </summary>
        /// <param name="ScaleType"></param>
        /// <param name="listWeighingRecordModels"></param>
        private void rubberScale_WeighingRecord(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            // Rubber weighing records go to the same AddWeighingRecord store as the main scale
            // records built in ScaleDischargeComplete.
            AddWeighingRecord(listWeighingRecordModels);
        }

        /// <summary>
        /// 橡料磅上传料单和投入料单位
        /// </summary>
        /// <param name="ScaleType"></param>
        /// <param name="listWeighingRecordModels"></param>
        private void rubberScale_ScaleWeighingRecordBarcode(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            // Only the first record is used for the real-time value and the rubber value. An empty
            // list passes null to both.
            AddRubberWeighingRealTimeValue(listWeighingRecordModels.FirstOrDefault());
            AddRubberValue(listWeighingRecordModels.FirstOrDefault());
        }
        #endregion
        #endregion 橡料磅计量逻辑控制部分

        #region 密炼机逻辑
        /// <summary>
        /// Process button handler. It acts only while the overall system is RUNNING. From IDLE it
        /// loads the first work order into the process display and, if no mixer alarm is active and
        /// all interlocks hold, starts the first step. From Ready it clears the interlock alarms
        /// and returns to IDLE. From RUNNING it opens the chart window.
        /// </summary>
        private void btnProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared on every click, even an ignored one, so a stale cancel request cannot
                // end a later batch through mixerStation_ProcessResetComplete.
                isMixerPasuse = false;
                if (runningState != RunningState.RUNNING)
                    return;
                switch (runningStateProcess)
                {
                    case RunningState.IDLE:
                        #region 更新工艺工单信息
                        RealTimeValue.processNotify.WorkOrderNo = listWorkOrders[0].WorkOrderNo;
                        // The process resumes after the batches already mixed. For example,
                        // CurrentProcessBatch 3 starts the mixer on batch 4.
                        RealTimeValue.processNotify.CurrentBatch = listWorkOrders[0].CurrentProcessBatch + 1;
                        RealTimeValue.processNotify.Batch = listWorkOrders[0].Batch;
                        RealTimeValue.processNotify.FinishBatch = listWorkOrders[0].FinishBatch;
                        RealTimeValue.processNotify.FormulaNo = listWorkOrders[0].FormulaNo;
                        #endregion
                        UpdateWorkProcessDetail();
                        // Ready is entered before the alarm and interlock checks, so a failed
                        // check leaves the button in Ready. The next click then clears the alarms
                        // and returns to IDLE.
                        MStateProcess = RunningState.Ready;
                        if (!RealTimeValue.MachineAlarm.MixerCommunicationAbnormal
                            && !RealTimeValue.MachineAlarm.MixerCurrentTooHigh
                            && !RealTimeValue.MachineAlarm.MixerDischargeGateAbnormal
                            && !RealTimeValue.MachineAlarm.MixerDischargeGateBoltAbnormal
                            && !RealTimeValue.MachineAlarm.MixerRubberFeedingGateAbnormal
                            && !RealTimeValue.MachineAlarm.MixerTemperatureTooHigh
                            && !RealTimeValue.MachineAlarm.MixerTopRamAbnormal)
                        {
                            // All six conditions must hold: motor running, top ram up, feeding
                            // door open, discharge door closed, mixer in control mode, and main
                            // scale in remote mode.
                            if (RealTimeValue.mixerStateNotify.HostMotorRun && RealTimeValue.mixerStateNotify.TopRamUpEnough &&
                                RealTimeValue.mixerStateNotify.FeedingDoorOpenEnough && RealTimeValue.mixerStateNotify.CloseDischargeDoorEnough &&
                                RealTimeValue.mixerStateNotify.MixerControlMode && RealTimeValue.systemParametersNotify.MainRemote)
                            {
                                // When ReverseOrFallen is set, the discharge door lock is not
                                // required. Otherwise the lock must be engaged before the first
                                // step is written.
                                if (RealTimeValue.mixerStateNotify.ReverseOrFallen)
                                {
                                    MStateProcess = RunningState.RUNNING;
                                    ProcessInit();
                                }
                                else
                                {
                                    if (RealTimeValue.mixerStateNotify.DischargeDoorLockEnough)
                                    {
                                        MStateProcess = RunningState.RUNNING;
                                        ProcessInit();
                                    }
                                    else
                                    {
                                        // This branch runs only when the lock is not engaged, so
                                        // the assignment always raises MixerAdvanceNotPlace.
                                        RealTimeValue.MachineAlarm.MixerAdvanceNotPlace = !RealTimeValue.mixerStateNotify.DischargeDoorLockEnough;
                                    }
                                }
                            }
                            else
                            {
                                // Each failed interlock raises its own alarm and each passing one
                                // clears it, so the operator sees exactly which conditions blocked
                                // the start.
                                RealTimeValue.MachineAlarm.MixerHostMotorStop = !RealTimeValue.mixerStateNotify.HostMotorRun;
                                RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = !RealTimeValue.mixerStateNotify.TopRamUpEnough;
                                RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = !RealTimeValue.mixerStateNotify.FeedingDoorOpenEnough;
                                RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = !RealTimeValue.mixerStateNotify.CloseDischargeDoorEnough;
                                RealTimeValue.MachineAlarm.MixerControlMode = !RealTimeValue.mixerStateNotify.MixerControlMode;
                                RealTimeValue.MachineAlarm.HostCallLocal = !RealTimeValue.systemParametersNotify.MainRemote;
                            }
                        }
                        break;
                    case RunningState.Ready:
                        RealTimeValue.MachineAlarm.MixerHostMotorStop = false;
                        RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = false;
                        RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = false;
                        RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = false;
                        RealTimeValue.MachineAlarm.MixerControlMode = false;
                        RealTimeValue.MachineAlarm.HostCallLocal = false;
                        MStateProcess = RunningState.IDLE;
                        break;
                    case RunningState.RUNNING:
                        try
                        {
                            mc.Dispatcher.Invoke((Action)(() =>
                            {
                                // The chart window is shown on its own dispatcher. Because the
                                // window is reused, repeated clicks show the same instance.
                                mc.Show();
                            }));
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                        }
                        break;
                    case RunningState.Pause:
                        break;
                    case RunningState.MANUAL:
                        break;
                    case RunningState.Error:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 密炼机初始化
        /// </summary>
        /// <returns></returns>
        private void ProcessInit()
        {
            // Starts the first mixer step of a batch. The first waiting step is made current, and
            // its parameters are written to the mixer. MixerStation then reports
            // ProcessWriteComplete, which starts the step.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机初始化完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
                if (UpdateCurrentProcessStep())
                {
                    if (mixerStation != null)
                    {
                        mixerStation.WriteProcess();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 连接状态
        /// </summary>
        /// <param name="isConnection"></param>
        private void mixerStation_PLCStateComplete(bool isConnection)
        {
            // Follows the PLC link. On reconnect while in Error, MStateProcess is assigned its own
            // stored value, which reruns the setter and restores the last state's visuals and
            // runningStateProcess. On disconnect, the button turns red and disabled and
            // runningStateProcess becomes Error, while _MStateProcess keeps the state to restore.
            try
            {
                if (isConnection)
                {
                    if (runningStateProcess == RunningState.Error)
                    {
                        MStateProcess = MStateProcess;
                    }
                }
                else
                {
                    if (runningStateProcess != RunningState.Error)
                    {
                        if (btnProcess != null)
                        {
                            btnProcess.Dispatcher.Invoke((Action)(() =>
                            {
                                btnProcess.SetResourceReference(Button.ContentProperty, "W0514");
                                runningStateProcess = RunningState.Error;
                                btnEnableProcess = false;
                                b_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));
                                f_ColorProcess = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                            }));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 密炼机工艺步序段完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessEndComplete(string ScaleType)
        {
            // Reached after ProcessEndRun, whether the last step finished normally or the pause
            // window cancelled the process through the reset chain.
            MixerProcessEnd();

        }
        /// <summary>
        /// 工艺开始执行完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessStartComplete(string ScaleType)
        {
            // A step has started on the mixer. Type 1 calls the rubber scale and types 2 and 3
            // call the main scales when the step is set to continue. A skipped feeding step clears
            // its call queue and advances. Types 4 to 10 advance at once. For feeding steps that
            // continue, the advance comes later from the discharge-complete handlers.
            try
            {
                // Requests the step's uploaded process values. They arrive through
                // mixerStation_UpLoadReadValueComplete and are only logged.
                mixerStation.GetUpLoadReadValue();
                switch (RealTimeValue.processNotify.CurrentProcess.Type)
                {
                    case 1:
                        if (RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessContinue)
                        {
                            ProcessCallRubber();
                        }
                        else if (RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessSkip)
                        {
                            RubberFeedingQueue.Clear();
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                    case 2:
                    case 3:
                        if (RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessContinue)
                        {
                            ProcessCallHost();
                        }
                        else if (RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessSkip)
                        {
                            FeedingSelectQueue.Clear();
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                    case 4://开门信号   
                    case 5://卸料门开3秒后，密闭
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10://密炼机排胶
                        // Only type 10 changes anything here. It resets the first-feeding flag and
                        // stops the batch timer.
                        MixerDischargingComplete();
                        //如果工艺步序状态为工艺继续，或者是，工艺取消
                        if (RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessContinue ||
                            RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessSkip)
                        {
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 工艺开始执行，参数表中对所有参数写入完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessWriteComplete(string ScaleType)
        {
            // All parameters of the current step are in the mixer, so the step is started. Its
            // completion arrives as mixerStation_ProcessStartComplete.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(RealTimeValue.processNotify.CurrentProcess.Type + "," +
                    RealTimeValue.processNotify.CurrentProcess.ProcessMassage + ":" + "密炼机参数及命令写入完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
                if (mixerStation != null)
                {
                    mixerStation.ProcessStartRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 工艺继续执行完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessContinueComplete(string ScaleType)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机工艺继续执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 工艺取消执行完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessCancelComplete(string ScaleType)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机工艺取消执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 密炼机工艺继续方法
        /// </summary>
        /// <param name="EventArgs"></param>
        /// <returns></returns>
        bool mixerPasuse_ProcessContinue(object EventArgs)
        {
            // Pause window "continue": marks the current step ProcessContinue and tells the mixer
            // to resume. This is allowed only in MixerControlMode, and the return value tells the
            // window whether it took effect.
            try
            {
                if (RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("密炼机工艺继续");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
                    RealTimeValue.processNotify.CurrentProcess.processExecute = ProcessExecute.ProcessContinue;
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
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }
        /// <summary>
        /// 密炼机工艺取消方法
        /// </summary>
        /// <param name="EventArgs"></param>
        /// <returns></returns>
        bool mixerPasuse_ProcessSkip(object EventArgs)
        {
            // Pause window "skip": marks the current step ProcessSkip and asks the mixer to cancel
            // it. mixerStation_ProcessStartComplete treats a skipped step as done, clearing its
            // call queue and advancing.
            try
            {
                if (RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("密炼机工艺取消");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
                    RealTimeValue.processNotify.CurrentProcess.processExecute = ProcessExecute.ProcessSkip;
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
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }
        /// <summary>
        /// 密炼工艺复归方法
        /// </summary>
        /// <param name="EventArgs"></param>
        /// <returns></returns>
        bool mixerPasuse_ProcessCancel(object EventArgs)
        {
            // Pause window "cancel": sets isMixerPasuse and marks the step ProcessCancel, then
            // resets the mixer handshake. The chain runs MixerResetSignalComplete, then
            // ProcessResetRun, then ProcessResetComplete, then ProcessEndRun because of the flag,
            // then MixerProcessEnd. This is allowed only in MixerControlMode.
            try
            {
                if (RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    isMixerPasuse = true;
                    arrLog = new ArrayList();
                    arrLog.Add("密炼机工艺取消，密炼机复归");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
                    if (mixerStation != null)
                    {
                        // The step is marked Cancel only when mixerStation exists. Without it, the
                        // method still returns true but nothing changes on the mixer.
                        RealTimeValue.processNotify.CurrentProcess.processExecute = ProcessExecute.ProcessCancel;
                        mixerStation.MixerResetSignalRun();
                    }
                    return true;
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("取消工艺必须在工控状态下，本空状态下无法取消工艺");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        private void mixerStation_ProcessPauseComplete(string ScaleType)
        {
            try
            {
                // The pause window is shown through its own dispatcher because this event can
                // arrive on a non-UI thread.
                mixerPasuse.Dispatcher.Invoke((Action)(() =>
                {
                    mixerPasuse.Show();
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Returns the mixer to IDLE. It stops the batch timer, clears the process display and
        /// interlock alarms, and resets the mixer. isMixerPasuse is left unchanged, so the reset
        /// completion does not end the batch unless a cancel set it. If mixerStation is null, the
        /// call throws before IDLE is set.
        /// </summary>
        public override void OnMixerReset()
        {
            try
            {
                ProcessTimersModel.BatchtimerStop();//T1:批次T
                RealTimeValue.processNotify.Dispose();
                RealTimeValue.MachineAlarm.MixerHostMotorStop = false;
                RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = false;
                RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = false;
                RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = false;
                RealTimeValue.MachineAlarm.MixerControlMode = false;
                RealTimeValue.MachineAlarm.HostCallLocal = false;
                mixerStation.ProcessResetRun();
                MStateProcess = RunningState.IDLE;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 密炼机工艺复归完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessResetComplete(string ScaleType)
        {
            // A mixer reset has finished. Only a reset started by the pause window's cancel
            // (isMixerPasuse) goes on to end the process. The flag is cleared first so the end
            // runs once.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机复归完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
                if (isMixerPasuse)
                {
                    isMixerPasuse = false;
                    if (mixerStation != null)
                    {
                        mixerStation.ProcessEndRun();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 密炼机交握讯号复归完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_MixerResetSignalComplete(string ScaleType)
        {
            // Second link of the cancel chain: the handshake reset is followed by a process reset,
            // whose completion is mixerStation_ProcessResetComplete.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机交握讯号复归完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
                if (mixerStation != null)
                {
                    mixerStation.ProcessResetRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 配方完成
        /// </summary>
        /// <returns></returns>
        private bool UpdateCurrentProcessComplete()
        {
            // Marks every step in state 10 (current) as 20 (done). It returns true whenever the
            // step list is non-empty, even if no step was current, and refreshes the shown process
            // in all cases.
            bool isSuccess = false;
            try
            {
                if (RealTimeValue.processNotify.listWorkOrderProcessDetails != null &&
                    RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    var processDetail = RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).FirstOrDefault();
                    if (processDetail != null)
                    {
                        RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).ToList().ForEach(pss => pss.ProcessState = 20);
                    }
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                }
                RealTimeValue.processNotify.UpdateShowProcess();
            }
            catch (Exception ex)
            {
                isSuccess = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            return isSuccess;
        }

        /// <summary>
        /// 最后一段完成
        /// </summary>
        /// <returns></returns>
        private bool CurrentProcessIsEnd()
        {
            // Returns true when the step list is non-empty and no step is waiting (0) or current
            // (10). An empty or missing list returns false, so UpdateProcessStateAndNextProcess
            // then finds no next step and writes nothing.
            bool isSuccess = false;
            try
            {
                if (RealTimeValue.processNotify.listWorkOrderProcessDetails != null &&
                    RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    if (RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0 ||
                        ps.ProcessState == 10) != null)
                    {

                        if (RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0 ||
                        ps.ProcessState == 10).Count() == 0)
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            isSuccess = false;
                        }
                    }
                    else
                    {
                        isSuccess = false;
                    }
                }
                else
                {
                    isSuccess = false;
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            return isSuccess;
        }

        /// <summary>
        /// 更新下一工艺
        /// </summary>
        /// <returns></returns>
        private bool UpdateCurrentProcessStep()
        {
            // Makes the first waiting step (state 0), in list order, the current step (state 10)
            // and copies it into CurrentProcess. It returns false when no step is waiting. The
            // shown process is refreshed either way.
            bool isSuccess = false;
            try
            {
                if (RealTimeValue.processNotify.listWorkOrderProcessDetails != null &&
                    RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    var processDetail = RealTimeValue.processNotify.listWorkOrderProcessDetails.
                        Where(ps => ps.ProcessState == 0).FirstOrDefault();
                    if (processDetail != null)
                    {
                        // The state is set to 10 before the copy, so CurrentProcess.ProcessState
                        // also reads 10. UpdateCurrentProcessComplete later finds the step by this
                        // value.
                        processDetail.ProcessState = 10;
                        RealTimeValue.processNotify.CurrentProcess.Condition = processDetail.Condition;
                        RealTimeValue.processNotify.CurrentProcess.ConfigCode = processDetail.ConfigCode;
                        RealTimeValue.processNotify.CurrentProcess.DownTime = processDetail.DownTime;
                        // Numeric values pass through text, double and back to decimal. For
                        // example, a MixingTime of 45 becomes "45", then 45.0, then 45m. Text that
                        // does not parse as a number throws, and the step stays at 10 with the
                        // copy unfinished.
                        RealTimeValue.processNotify.CurrentProcess.MixingTime = decimal.Parse(double.Parse(processDetail.MixingTime.ToString()).ToString());
                        RealTimeValue.processNotify.CurrentProcess.Pressure = decimal.Parse(double.Parse(processDetail.Pressure.ToString()).ToString());
                        RealTimeValue.processNotify.CurrentProcess.processExecute = processDetail.processExecute;
                        RealTimeValue.processNotify.CurrentProcess.ProcessMassage = processDetail.ProcessMassage;
                        RealTimeValue.processNotify.CurrentProcess.ProcessState = processDetail.ProcessState;
                        RealTimeValue.processNotify.CurrentProcess.SN = processDetail.SN;
                        RealTimeValue.processNotify.CurrentProcess.Speed = decimal.Parse(double.Parse(processDetail.Speed.ToString()).ToString());
                        RealTimeValue.processNotify.CurrentProcess.Sort = processDetail.Sort;
                        RealTimeValue.processNotify.CurrentProcess.StepNo = processDetail.StepNo;
                        RealTimeValue.processNotify.CurrentProcess.Temperature = decimal.Parse(double.Parse(processDetail.Temperature.ToString()).ToString());
                        RealTimeValue.processNotify.CurrentProcess.TippingBucketTime = processDetail.TippingBucketTime;
                        RealTimeValue.processNotify.CurrentProcess.Type = processDetail.Type;
                        RealTimeValue.processNotify.CurrentProcess.UpTime = processDetail.UpTime;
                        RealTimeValue.processNotify.CurrentProcess.WorkOrderNo = processDetail.WorkOrderNo;
                        // The mixing timer is judged as the step becomes current, before its
                        // parameters are written to the mixer.
                        MixerTotalTimersJudge();
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                    }
                }
                else
                {
                    isSuccess = false;
                }
                #region
                RealTimeValue.processNotify.UpdateShowProcess();
                #endregion
            }
            catch (Exception ex)
            {
                isSuccess = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            return isSuccess;
        }

        /// <summary>
        /// 更新工艺为完成状态，并且更新下一工艺步序
        /// </summary>
        private void UpdateProcessStateAndNextProcess()
        {
            // Ends the current step and moves on. The current step is marked done first, so
            // CurrentProcessIsEnd no longer counts it. If nothing is left, ProcessEndRun closes
            // the batch through MixerProcessEnd. Otherwise the next step is made current and
            // written.
            try
            {
                UpdateCurrentProcessComplete();
                if (CurrentProcessIsEnd())
                {
                    if (mixerStation != null)
                    {
                        mixerStation.ProcessEndRun();
                    }
                }
                else
                {
                    if (UpdateCurrentProcessStep())
                    {
                        if (mixerStation != null)
                        {
                            mixerStation.WriteProcess();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 密炼机当前批次，所有工艺步序完成
        /// </summary>
        private void MixerProcessEnd()
        {
            // All steps of a mixer batch are done. The batch is recorded against the process's
            // order and batch, and the first work order's process batch counter advances. The
            // mixer then starts the next batch, or closes the order and returns to IDLE when the
            // finish batch is reached.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机当前批次所有工艺完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "process");
                #region 物理记录
                if (listWorkOrders.Count > 0)
                {
                    try
                    {
                        //添加批次记录
                        WorkOrderCompletionModel workOrderCompletionModel = new WorkOrderCompletionModel();
                        workOrderCompletionModel.WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo;
                        workOrderCompletionModel.Batch = RealTimeValue.processNotify.CurrentBatch;
                        AddWorkOrderCompletion(workOrderCompletionModel);
                        // A later IDLE click starts from the batch after this one, because
                        // btnProcess_Click adds 1 to this counter.
                        listWorkOrders[0].CurrentProcessBatch += 1;   //工艺默认完成
                        bool isSuccess = b_WorkOrder.UpdateWorkOrderFinishBatch(new AutoScale.Model.WorkOrderModel
                        {
                            FinishBatchNum = RealTimeValue.processNotify.CurrentBatch,
                            WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo
                        });
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Service);
                    }
                }
                #endregion
                #region 更新界面
                // Compared with FinishBatch, which UpdateWorkOrderBatch can raise. For example,
                // FinishBatch 10 with current batch 7 moves to batch 8, and at 10 the order
                // closes.
                if (RealTimeValue.processNotify.CurrentBatch < RealTimeValue.processNotify.FinishBatch)
                {
                    RealTimeValue.processNotify.CurrentBatch += 1;
                    RealTimeValue.processNotify.ClearProcess();
                    // The next batch starts from the first step in state 0. If ClearProcess leaves
                    // no waiting step, nothing is written and the mixer stays idle without
                    // changing state.
                    if (UpdateCurrentProcessStep())
                    {
                        if (mixerStation != null)
                        {
                            mixerStation.WriteProcess();
                        }
                    }
                }
                else
                {
                    try
                    {
                        // The state is 3 when the finish batch reached the planned Batch or the
                        // order is marked complete, and 1 otherwise, the same rule
                        // LocalWorkOrderEnd uses.
                        OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel
                        {
                            OrderState = RealTimeValue.processNotify.FinishBatch >= RealTimeValue.processNotify.Batch ?
                                3 :
                                RealTimeValue.processNotify.isComplete ? 3 :
                                1,
                            WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo,
                        });
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Service);
                    }
                    RealTimeValue.processNotify.Dispose();
                    OnSystemReadyOFF();
                    MStateProcess = RunningState.IDLE;
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 工艺步序上传参数
        /// </summary>
        /// <param name="processParameters"></param>
        private void mixerStation_UpLoadReadValueComplete(ProcessParameters processParameters)
        {
            // Only logs the uploaded step values for the work order, batch and step type. Nothing
            // here changes state.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("工单号：" + processParameters.WorkOrderNo);
                arrLog.Add("批次：" + processParameters.Batch);
                arrLog.Add("歩序：" + processParameters.Type);
                arrLog.Add("时间：" + processParameters.Time);
                arrLog.Add("功率：" + processParameters.Power);
                arrLog.Add("压力：" + processParameters.Pressure);
                arrLog.Add("速度：" + processParameters.Speed);
                arrLog.Add("温度：" + processParameters.Temperature);
                arrLog.Add("电流：" + processParameters.Current);
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Process, "Parameters");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Starts one task that loops forever. Every 10 seconds, while the process is RUNNING with
        /// a work order number and a current step, it posts five mixer readings (pressure, speed,
        /// temperature, power, current). The readings come from fields that UI and PLC handlers
        /// write.
        /// </summary>
        private void AddProcessDataCollectionRealTime()
        {
            try
            {
                List<ProcessDataCollectionModel> listProcessDataCollectionModels = new List<ProcessDataCollectionModel>();
                // A Task started this way runs on the default scheduler and blocks its thread for
                // the life of the program because the loop never exits.
                var task = new System.Threading.Tasks.Task(() =>
                {
                    try
                    {
                        while (true)
                        {
                            try
                            {
                                if (runningStateProcess == RunningState.RUNNING)
                                {
                                    if (RealTimeValue.processNotify.WorkOrderNo != "" && RealTimeValue.processNotify.WorkOrderNo != null)
                                    {
                                        if (RealTimeValue.processNotify.CurrentProcess != null)
                                        {
                                            // One list is reused. It is cleared on each pass, so
                                            // every post holds exactly the five readings taken in
                                            // that pass.
                                            listProcessDataCollectionModels.Clear();
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel
                                            {
                                                WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = RealTimeValue.processNotify.CurrentProcess.Type,

                                                AttributeID = "Pressure",
                                                AttributeName = "压力",
                                                AttributeValue = RealTimeValue.mixerRealTimeParameterNotify.Pressure.ToString()
                                            });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel
                                            {
                                                WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = RealTimeValue.processNotify.CurrentProcess.Type,

                                                AttributeID = "Speed",
                                                AttributeName = "转速",
                                                AttributeValue = RealTimeValue.mixerRealTimeParameterNotify.Speed.ToString()
                                            });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel
                                            {
                                                WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = RealTimeValue.processNotify.CurrentProcess.Type,

                                                AttributeID = "Temperature",
                                                AttributeName = "温度",
                                                AttributeValue = RealTimeValue.mixerRealTimeParameterNotify.Temperature.ToString()
                                            });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel
                                            {
                                                WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = RealTimeValue.processNotify.CurrentProcess.Type,
                                                AttributeID = "Power",
                                                AttributeName = "功率",
                                                AttributeValue = RealTimeValue.mixerRealTimeParameterNotify.Power.ToString()
                                            });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel
                                            {
                                                WorkOrderNo = RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = RealTimeValue.processNotify.CurrentProcess.Type,
                                                AttributeID = "Current",
                                                AttributeName = "电流",
                                                AttributeValue = RealTimeValue.mixerRealTimeParameterNotify.Current.ToString()
                                            });
                                            b_Process.AddProcessDataCollection(listProcessDataCollectionModels, false);
                                        }
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // A failed pass is logged and the loop goes on. The sleep below
                                // runs after every pass, whether it posted, skipped or failed.
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Service);
                            }
                            System.Threading.Thread.Sleep(10000);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Service);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Only passes the order state on to the base class.
        /// </summary>
        protected override void OnUpdateWorkOrderState(AutoScale.Model.WorkOrderModel workOrderModel)
        {
            base.OnUpdateWorkOrderState(workOrderModel);
        }

        /// <summary>
        /// 第一次加料开始
        /// </summary>
        private void FirstFeedingStartJudge()
        {
            // Starts the batch timer once per batch, when the mixer's first feeding step
            // (ConfigCode IN1 or IN0) is being discharged into. isFirstFeedingStart keeps later
            // feeding steps from restarting it until MixerDischargingComplete clears the flag at
            // step type 10.
            try
            {
                if (RealTimeValue.processNotify.isFirstFeedingStart == false)
                {
                    if (RealTimeValue.processNotify.CurrentProcess.ConfigCode == "IN1" ||
                        RealTimeValue.processNotify.CurrentProcess.ConfigCode == "IN0")
                    {
                        RealTimeValue.processNotify.isFirstFeedingStart = true;
                        ProcessTimersModel.BatchtimerStart();//T1:批次T
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 密炼机排胶完成
        /// </summary>
        private void MixerDischargingComplete()
        {
            // Ends the batch timer at the type 10 step. The flag reset lets FirstFeedingStartJudge
            // start the timer again in the next batch.
            try
            {
                if (RealTimeValue.processNotify.CurrentProcess.Type == 10)
                {
                    RealTimeValue.processNotify.isFirstFeedingStart = false;
                    ProcessTimersModel.BatchtimerStop();//T1:批次T
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 密炼总压力时间，混炼总时间
        /// </summary>
        private void MixerTotalTimersJudge()
        {
            // Starts the mixing timer at the first step of type 4, 5 or 6 and stops it at type 10.
            // For example, steps of types 2, 4, 5 and 10 start it at 4, leave it running at 5, and
            // stop it at 10.
            try
            {
                if (RealTimeValue.processNotify.isFirstPressStart == false)
                {
                    if (RealTimeValue.processNotify.CurrentProcess.Type == 4 ||
                        RealTimeValue.processNotify.CurrentProcess.Type == 5 ||
                        RealTimeValue.processNotify.CurrentProcess.Type == 6)
                    {
                        RealTimeValue.processNotify.isFirstPressStart = true;
                        ProcessTimersModel.MixedtimerStart();
                    }
                }
                // Type 10 is checked after the start test, so the timer stops and the flag resets,
                // ready for the next batch.
                if (RealTimeValue.processNotify.CurrentProcess.Type == 10)
                {
                    RealTimeValue.processNotify.isFirstPressStart = false;
                    ProcessTimersModel.MixedtimerStop();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion 密炼机逻辑
    }
}
