/*
 * Extends the scale-machine control with a mixer process sequence and a status button whose look
 * is driven by five dependency properties. When a work order is running, the button loads that
 * order's process steps into the shared SystemClass.RealTimeValue.processNotify. It then walks the
 * steps through a handshake with MixerStation: WriteProcess, then ProcessWriteComplete, then
 * ProcessStartRun, then ProcessStartComplete, which either calls the rubber or main scale or moves
 * straight to the next step. Scale discharge completions feed back into
 * UpdateProcessStateAndNextProcess. Once every step is done, ProcessEndRun leads to
 * MixerProcessEnd, which starts the next batch or closes the order. A pause window offers
 * continue, skip or cancel, and a background loop stores live mixer readings every ten seconds
 * while the process runs.
 */
using AutoScale.BLL;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.Scales;
using AutoWeighingSystem.Business.WindowsForm;
using Common;
using DeviceService.Device;
using DeviceService.TagDevice;
using LEDDeviceService.Display;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// 用于串联密炼机
    /// </summary>
    [TemplatePart(Name = "PART_ButtonProcess", Type = typeof(Button))]
    public class SSRMachineProcessControl : SSRMachine
    {
        /// <summary>
        /// 密炼机工艺
        /// </summary>
        public RunningState runningStateProcess = RunningState.Error;
        #region 字段
        /// <summary>
        /// 密炼机
        /// </summary>
        protected MixerStation mixerStation;
        /// <summary>
        /// 密炼机暂停窗体
        /// </summary>
        MixerPause mixerPasuse;
        /// <summary>
        /// 密炼机召唤窗体
        /// </summary>
        AutomaticScaleRemote CallRemote;
        /// <summary>
        /// 密炼机工艺曲线
        /// </summary>
        MixerChart mc;
        /// <summary>
        /// 是否暂停
        /// </summary>
        private bool isMixerPasuse = false;
        #endregion

        #region 属性

        /// <summary>
        /// Backing value for MStateProcess, starting at IDLE. The public runningStateProcess field
        /// starts at Error instead, and it only catches up when the setter below runs its
        /// dispatcher block, so the two can differ until the template is applied and the PLC
        /// reports a connection.
        /// </summary>
        private RunningState _MStateProcess = RunningState.IDLE;
        /// <summary>
        /// 指示灯状态
        /// </summary>
        public RunningState MStateProcess
        {
            // Returns the last requested state even when the visual update was skipped or the PLC
            // link has forced the Error look, so mixerStation_PLCStateComplete can re-apply it on
            // reconnect.
            get
            {
                return _MStateProcess;
            }
            set
            {
                // Stored before the null check, so a value set before the template exists is kept
                // and can be re-applied later, but runningStateProcess is not changed in that
                // case.
                _MStateProcess = value;
                // btnProcess is only assigned in OnApplyTemplate; before that the setter changes
                // nothing visible and leaves runningStateProcess as it was.
                if (btnProcess != null)
                {
                    // Invoke runs synchronously on the button's UI thread, so callers on device or
                    // background threads can set the state safely, and runningStateProcess already
                    // holds the new value when the setter returns.
                    btnProcess.Dispatcher.Invoke(new Action(() =>
                    {
                        // Only five states have a case; setting Error or any other value updates
                        // the backing field but leaves the button, the brushes and
                        // runningStateProcess unchanged.
                        switch (value)
                        {
                            case RunningState.IDLE:
                                // The button text comes from the resource looked up by key, while
                                // TitleNameProcess gets the plain state name for any other
                                // consumer of that property.
                                btnProcess.SetResourceReference(ContentControl.ContentProperty, "W0510");
                                TitleNameProcess = "IDLE";
                                // IDLE and Pause share this orange background; Pause is told apart
                                // by black text instead of white.
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(0xe6, 0x92, 0x04));
                                f_ColorProcess = new SolidColorBrush(Colors.White);
                                btnEnableProcess = true;
                                runningStateProcess = RunningState.IDLE;
                                break;
                            // Ready is the state entered before the interlock checks in
                            // btnProcess_Click, and the process stays there if any check fails.
                            case RunningState.Ready:
                                btnProcess.SetResourceReference(ContentControl.ContentProperty, "W0511");
                                TitleNameProcess = "READY";
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(0, 51, 153));
                                f_ColorProcess = new SolidColorBrush(Colors.White);
                                btnEnableProcess = true;
                                runningStateProcess = RunningState.Ready;
                                break;
                            // RUNNING is what the background upload loop checks before it stores
                            // live readings, so leaving this state stops data collection.
                            case RunningState.RUNNING:
                                btnProcess.SetResourceReference(ContentControl.ContentProperty, "W0512");
                                TitleNameProcess = "RUNNING";
                                // RUNNING and MANUAL use the same green background and differ only
                                // in text colour, black for RUNNING and white for MANUAL.
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(0x66, 0xcc, 0));
                                f_ColorProcess = new SolidColorBrush(Colors.Black);
                                btnEnableProcess = true;
                                runningStateProcess = RunningState.RUNNING;
                                break;
                            case RunningState.Pause:
                                btnProcess.SetResourceReference(ContentControl.ContentProperty, "W0513");
                                TitleNameProcess = "PAUSE";
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(0xe6, 0x92, 0x04));
                                f_ColorProcess = new SolidColorBrush(Colors.Black);
                                btnEnableProcess = true;
                                runningStateProcess = RunningState.Pause;
                                break;
                            // MANUAL also re-enables the button, as every handled state does; only
                            // the PLC-disconnect path in mixerStation_PLCStateComplete disables
                            // it.
                            case RunningState.MANUAL:
                                btnProcess.SetResourceReference(ContentControl.ContentProperty, "W0515");
                                TitleNameProcess = "MANUAL";
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(0x66, 0xcc, 0));
                                f_ColorProcess = new SolidColorBrush(Colors.White);
                                btnEnableProcess = true;
                                runningStateProcess = RunningState.MANUAL;
                                break;
                        }
                    }));
                }
            }
        }
        #endregion

        #region 界面
        /// <summary>
        /// Registers the five dependency properties once per type. Each change callback writes the
        /// new value back through the CLR setter. Because the value already equals the stored one,
        /// SetValue raises no further change, so there is no loop.
        /// </summary>
        static SSRMachineProcessControl()
        {
            // The title defaults to this literal string until MStateProcess assigns one of the
            // state names.
            xTitleNameProcess = DependencyProperty.Register("TitleNameProcess", typeof(string), typeof(SSRMachineProcessControl),
                new PropertyMetadata("IDEL", (p, args) =>
                {
                    SSRMachineProcessControl pThis = (SSRMachineProcessControl)p;
                    pThis.TitleNameProcess = (string)args.NewValue;
                }));
            // The default background is the same orange that the IDLE and Pause cases use.
            xb_ColorProcess = DependencyProperty.Register("b_ColorProcess", typeof(Brush), typeof(SSRMachineProcessControl),
                new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0xe6, 0x92, 0x04)), (p, args) =>
                {
                    SSRMachineProcessControl pThis = (SSRMachineProcessControl)p;
                    pThis.b_ColorProcess = (Brush)args.NewValue;
                }));
            // White text is the default, matching the foreground chosen by IDLE, Ready, MANUAL and
            // the Error look.
            xf_ColorProcess = DependencyProperty.Register("f_ColorProcess", typeof(Brush), typeof(SSRMachineProcessControl),
                    new PropertyMetadata(new SolidColorBrush(Colors.White), (p, args) =>
                    {
                        SSRMachineProcessControl pThis = (SSRMachineProcessControl)p;
                        pThis.f_ColorProcess = (Brush)args.NewValue;
                    }));
            // Enabled by default; OnChildConstructors immediately disables it until the PLC
            // connection is confirmed.
            xbtnEnableProcess = DependencyProperty.Register("btnEnableProcess", typeof(bool), typeof(SSRMachineProcessControl),
               new PropertyMetadata(true, (p, args) =>
               {
                   SSRMachineProcessControl pThis = (SSRMachineProcessControl)p;
                   pThis.btnEnableProcess = (bool)(args.NewValue);
               }));
            // A 12-point default is used only until the first layout pass calls
            // OnRenderSizeChanged and sizes the text from the control height.
            xbtnFontSizeProcess = DependencyProperty.Register("btnFontSizeProcess", typeof(double), typeof(SSRMachineProcessControl),
                new PropertyMetadata(12.0, (p, args) =>
                {
                    SSRMachineProcessControl pThis = (SSRMachineProcessControl)p;
                    pThis.btnFontSizeProcess = (double)args.NewValue;
                }));
            // Points the default style lookup at this type, so the theme style for
            // SSRMachineProcessControl provides the template that must contain PART_ButtonProcess.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SSRMachineProcessControl), new FrameworkPropertyMetadata(typeof(SSRMachineProcessControl)));
        }
        /// <summary>
        /// 应用程序模板
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base template parts are wired first; only the process button is handled here.
            base.OnApplyTemplate();
            try
            {
                // GetTemplateChild returns null when the template has no part of that name, and
                // the whole block is then skipped. A part of another type makes the cast throw,
                // and that is caught and logged below.
                btnProcess = (Button)(this.GetTemplateChild("PART_ButtonProcess"));
                if (btnProcess != null)
                {
                    btnProcess.Click += btnProcess_Click;
                    // Each binding uses this control as its source, so assigning the CLR
                    // properties anywhere (MStateProcess, PLC status, resizing) repaints the
                    // button.
                    BindingOperations.SetBinding(btnProcess, ContentControl.ContentProperty,
                        new Binding("TitleNameProcess") { Source = this });
                    BindingOperations.SetBinding(btnProcess, BackgroundProperty,
                        new Binding("b_ColorProcess") { Source = this });
                    BindingOperations.SetBinding(btnProcess, ForegroundProperty,
                        new Binding("f_ColorProcess") { Source = this });
                    BindingOperations.SetBinding(btnProcess, IsEnabledProperty,
                        new Binding("btnEnableProcess") { Source = this });
                    BindingOperations.SetBinding(btnProcess, FontSizeProperty,
                        new Binding("btnFontSizeProcess") { Source = this });
                    // Sets the starting text from the same resource key that is shown when the PLC
                    // link drops, which matches runningStateProcess starting at Error.
                    btnProcess.SetResourceReference(ContentControl.ContentProperty, "W0514");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 大小改变
        /// </summary>
        /// <param name="sizeInfo"></param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Base sizing logic runs first; the only extra work here is scaling the button font.
            base.OnRenderSizeChanged(sizeInfo);
            try
            {
                double diameter = sizeInfo.NewSize.Width;
                double height = sizeInfo.NewSize.Height;
                // A zero or negative size, such as one reported while collapsed, leaves the font
                // size unchanged.
                if (diameter <= 0 || height <= 0) return;
                // The font is 40 percent of the control height; for example a control 40 px tall
                // gets a 16 px font, and one 30 px tall gets 12.
                btnFontSizeProcess = height / 2.5;
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }

        #region Static Field
        /// <summary>
        /// Titlevalue字段
        /// </summary>
        public static readonly DependencyProperty xTitleNameProcess;
        /// <summary>
        /// b_Color字段
        /// </summary>
        public static readonly DependencyProperty xb_ColorProcess;
        /// <summary>
        /// f_Color字段
        /// </summary>
        public static readonly DependencyProperty xf_ColorProcess;
        /// <summary>
        /// btnEnable字段
        /// </summary>
        public static readonly DependencyProperty xbtnEnableProcess;
        /// <summary>
        /// btnFontSize字段
        /// </summary>
        public static readonly DependencyProperty xbtnFontSizeProcess;
        #endregion

        #region Field
        /// <summary>
        /// 按钮
        /// </summary>
        private Button btnProcess;
        #endregion

        #region Property
        /// <summary>
        /// Titlevalue实体对象
        /// </summary>
        public string TitleNameProcess
        {
            // Like the other four properties below, this getter and setter only wrap GetValue and
            // SetValue. Being a DependencyObject, the control must be accessed on its UI thread,
            // which is why MStateProcess and the PLC handler marshal through the Dispatcher.
            get
            {
                return (string)this.GetValue(xTitleNameProcess);
            }
            set
            {
                this.SetValue(xTitleNameProcess, value);
            }
        }
        /// <summary>
        /// b_Color实体对象
        /// </summary>
        public Brush b_ColorProcess
        {
            get
            {
                return (Brush)this.GetValue(xb_ColorProcess);
            }
            set
            {
                this.SetValue(xb_ColorProcess, value);
            }
        }
        /// <summary>
        /// f_Color实体对象
        /// </summary>
        public Brush f_ColorProcess
        {
            get
            {
                return (Brush)this.GetValue(xf_ColorProcess);
            }
            set
            {
                this.SetValue(xf_ColorProcess, value);
            }
        }
        /// <summary>
        /// btnEnable实体对象
        /// </summary>
        public bool btnEnableProcess
        {
            get
            {
                return (bool)this.GetValue(xbtnEnableProcess);
            }
            set
            {
                this.SetValue(xbtnEnableProcess, value);
            }
        }
        /// <summary>
        /// btnFontSize实体对象
        /// </summary>
        public double btnFontSizeProcess
        {
            get
            {
                // Written only by OnRenderSizeChanged and read by the button's FontSize binding.
                return (double)this.GetValue(xbtnFontSizeProcess);
            }
            set
            {
                this.SetValue(xbtnFontSizeProcess, value);
            }
        }
        #endregion
        #endregion


        #region 密炼机工艺
        /// <summary>
        /// 创建
        /// </summary>
        protected override void OnChildConstructors(DeviceService.Device.DeviceService deviceService)
        {
            // The base construction runs before the windows and the station are created here.
            base.OnChildConstructors(deviceService);
            #region 窗体
            //暂停
            mixerPasuse = new MixerPause();
            // The pause window asks for continue, skip or cancel through these three handlers.
            // Each handler returns false when the mixer is not in control mode, so the window can
            // tell the request was refused.
            mixerPasuse.ProcessContinue += mixerPasuse_ProcessContinue;
            mixerPasuse.ProcessSkip += mixerPasuse_ProcessSkip;
            mixerPasuse.ProcessCancel += mixerPasuse_ProcessCancel;
            // Owning the windows from the main window keeps them above it and closes them with it;
            // Application.Current.MainWindow must already exist when this runs.
            mixerPasuse.Owner = Application.Current.MainWindow;
            //主料称召唤
            CallRemote = new AutomaticScaleRemote();
            CallRemote.Owner = Application.Current.MainWindow;
            //密炼机工艺曲线
            mc = new MixerChart();
            mc.Owner = Application.Current.MainWindow;
            #endregion

            #region![密炼机工艺]
            // Every step of the mixer handshake is driven by these completion events: write, then
            // start, then end, plus the reset, pause and continue paths. Each handler starts the
            // next call in the chain.
            mixerStation = new MixerStation();
            mixerStation.PLCStateComplete += mixerStation_PLCStateComplete;
            mixerStation.ProcessStartComplete += mixerStation_ProcessStartComplete;
            mixerStation.ProcessResetComplete += mixerStation_ProcessResetComplete;
            mixerStation.ProcessEndComplete += mixerStation_ProcessEndComplete;
            mixerStation.ProcessCancelComplete += mixerStation_ProcessCancelComplete;
            mixerStation.ProcessContinueComplete += mixerStation_ProcessContinueComplete;
            mixerStation.ProcessWriteComplete += mixerStation_ProcessWriteComplete;
            mixerStation.ProcessPauseComplete += mixerStation_ProcessPauseComplete;
            mixerStation.MixerResetSignalComplete += mixerStation_MixerResetSignalComplete;
            mixerStation.UpLoadReadValueComplete += mixerStation_UpLoadReadValueComplete;
            #endregion
            #region 密炼机工艺数据实时上传系统
            // Starts the background collection loop once per construction; it runs for the rest of
            // the process and only stores data while runningStateProcess is RUNNING.
            AddProcessDataCollectionRealTime();
            #endregion

            // The button starts disabled and red, in the Error state, until
            // mixerStation_PLCStateComplete reports a connection and re-applies MStateProcess.
            btnEnableProcess = false;
            b_ColorProcess = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            f_ColorProcess = new SolidColorBrush(Colors.White);
            runningStateProcess = RunningState.Error;
        }
        /// <summary>
        /// PLC运行状态
        /// </summary>
        protected override void OnPLCRunning()
        {
            try
            {
                // With no queued work order, the PLC-running signal only turns system-ready off.
                if (listWorkOrders.Count > 0)
                {
                    bool isMetering = false;
                    // Loads the next batch formula for the first order's line. True means there is
                    // something to weigh, so main-scale metering starts and the batch counts as
                    // active.
                    bool b = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                    if (b)
                    {
                        isMetering = true;
                        BatchStartMetering();
                    }
                    //扫描是否存在胶料称，是否可以进行排料
                    if (SystemClass.SystemSetting.RubberScaleExist)
                    {
                        // OnGetWorkOrder or the metering start may have changed the list, so the
                        // count is checked again before the first order is read.
                        if (listWorkOrders.Count > 0)
                        {
                            // Clears the rubber order before reloading it from the first work
                            // order number, so stale sections do not stay in the list.
                            CurrentRubberWorkOrder.Dispose();
                            UpdateRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        // Rubber metering starts only when some section is waiting at
                        // DownloadFormula and none is at Discharge, so a new section is not
                        // started while the rubber scale is still unloading.
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                        {
                            if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() == 0)
                            {
                                isMetering = true;
                                OnRubberMeteringRun();
                            }
                        }
                    }
                    // When either scale started metering, the machine becomes RUNNING and the
                    // order is written with state 2; when neither did, it returns to IDLE and
                    // drops system-ready.
                    if (isMetering)
                    {
                        try
                        {
                            // Inside its own try, so a failure writing the order state is logged
                            // as an error without turning the machine back to IDLE.
                            MState = RunningState.RUNNING;
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel() { OrderState = 2, WorkOrderNo = listWorkOrders[0].WorkOrderNo });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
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
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }

        /// <summary>
        /// 取工单
        /// </summary>
        /// <param name="strLineNo"></param>
        protected override void OnGetWorkOrder(string[] strLineNo)
        {
            try
            {
                base.OnGetWorkOrder(strLineNo);
                if (listWorkOrders.Count > 0)
                {
                    // Process steps are requested for every queued order number in one call, but
                    // only the first table is converted and attached, and only to the first order.
                    DataSet ds = b_Process.GetWorkOrderMixerProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(), SystemClass.SystemSetting.Language);
                    if (ds.Tables.Count > 0)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            listWorkOrders[0].listMixerProcessModels = chMixerProcessModel.ConvertToList(ds.Tables[0]);
                            // Rebuilds the shared step list at once, so the display shows the new
                            // order's steps before the process is started.
                            UpdateWorkProcessDetail();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }

        /// <summary>
        /// 更新工艺明细
        /// </summary>
        protected override void UpdateWorkProcessDetail()
        {
            try
            {
                // listWorkOrders[0] throws when the list is empty; the exception is caught and
                // logged, and the shared step list is left untouched.
                if (listWorkOrders[0].listMixerProcessModels != null)
                {
                    // A new list replaces the previous one, so any progress marks from an earlier
                    // batch or order are dropped.
                    SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails = new List<PropertyUI.WorkOrderProcessNotify>();
                    PropertyUI.WorkOrderProcessNotify wop;
                    foreach (MixerProcessModel mp in listWorkOrders[0].listMixerProcessModels)
                    {
                        wop = new PropertyUI.WorkOrderProcessNotify();
                        wop.Condition = mp.Condition;
                        wop.ConfigCode = mp.ConfigCode;
                        wop.DownTime = mp.DownTime;
                        wop.MixingTime = mp.MixingTime;
                        wop.Pressure = mp.Pressure;
                        // Every copied step starts as ProcessContinue with ProcessState 0.
                        // UpdateCurrentProcessStep picks steps with state 0, so all of them are
                        // eligible again.
                        wop.processExecute = ProcessExecute.ProcessContinue;
                        wop.ProcessMassage = mp.ProcessMassage;
                        wop.ProcessState = 0;
                        wop.SN = mp.SN;
                        wop.Speed = mp.Speed;
                        wop.StepNo = mp.StepNo;
                        wop.Temperature = mp.Temperature;
                        wop.TippingBucketTime = mp.TippingBucketTime;
                        wop.Type = mp.Type;
                        wop.UpTime = mp.UpTime;
                        wop.WorkOrderNo = mp.WorkOrderNo;
                        SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Add(wop);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 开始工单准备
        /// </summary>
        protected override void OnBtnStartClick()
        {
            try
            {
                // Acts on the machine-wide runningState, not the mixer process state; the button
                // toggles between start, cancel-ready and pause.
                switch (runningState)
                {
                    case RunningState.IDLE:
                        // A liquid pressure shortage alarm makes the start click do nothing, with
                        // no message.
                        if (SystemClass.RealTimeValue.MachineAlarm.LiquidStressShortage) return;
                        // A new order is only fetched while the mixer process is idle, so a
                        // running mix is not replaced.
                        if (runningStateProcess == RunningState.IDLE)
                        {
                            // The list is cleared before reloading, so OnGetWorkOrder works from a
                            // fresh queue; system-ready turns on only if at least one order came
                            // back.
                            listWorkOrders.Clear();
                            OnGetWorkOrder(strLineNo);
                            if (listWorkOrders.Count > 0)
                            {
                                OnSystemReadyON();
                            }
                        }
                        break;
                    case RunningState.Ready:
                        // From Ready the click cancels: the machine goes back to IDLE and the
                        // system is reset.
                        MState = RunningState.IDLE;
                        SystemReset();
                        break;
                    case RunningState.RUNNING:
                        // RUNNING and Pause toggle into each other, so the same button pauses and
                        // resumes.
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 远程召喚主料称
        /// </summary>
        private void ProcessCallHost()
        {
            try
            {
                // Remote hopper calls happen only when the main scale is in remote mode; in local
                // mode OnCallA does the calling instead.
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    // With no configured line nothing is queued, and the process waits at this
                    // step.
                    if (strLineNo.Length > 0)
                    {
                        // The line is queued at most once. A second start-complete for the same
                        // step does not add a duplicate or start a second discharge judgement.
                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                        {
                            FeedingSelectQueue.Add(new CallSelectModel()
                            {
                                LineNo = strLineNo[0]
                            });
                            MeteringCompleteDischargeJudge();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 远程召喚胶料称
        /// </summary>
        private void ProcessCallRubber()
        {
            try
            {
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    // The rubber scale uses the fixed key "Rubber" in its queue, so at most one
                    // rubber call is pending at a time.
                    if (!RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber"))
                    {
                        RubberFeedingQueue.Add(new CallSelectModel()
                        {
                            LineNo = "Rubber"
                        });
                        // Discharge is attempted straight away; OnRubberDischargeRun still checks
                        // that the batch and step match before any rubber is released in remote
                        // mode.
                        OnRubberDischargeRun();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 当前计量完成，进行下料判断
        /// </summary>
        protected override void MeteringCompleteDischargeJudge()
        {
            // Kept only as an override point; all judging is done by the base class.
            base.MeteringCompleteDischargeJudge();
        }
        /// <summary>
        /// 召唤料斗排料
        /// </summary>
        protected override void OnCallA()
        {
            // The base call runs first; the local hopper discharge below only happens when the
            // mixer is not in control mode and the main scale is local.
            base.OnCallA();
            try
            {
                if (!SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode && SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (strLineNo.Length > 0)
                    {
                        // Skips a line already in the queue, so repeated calls while a discharge
                        // is pending do not trigger it twice.
                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                        {
                            int scaleStep;
                            // DischargeJudge decides whether and from which step the main scale
                            // may discharge; AutoScaleStep is set before the line is queued and
                            // the discharge begins.
                            if (DischargeJudge(out scaleStep))
                            {
                                AutoScaleStep = scaleStep;
                                FeedingSelectQueue.Add(new CallSelectModel()
                                {
                                    LineNo = strLineNo[0],
                                });
                                MainSacleDischarge(AutoScaleStep);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 落料门打开到位
        /// </summary>
        /// <param name="disChargeComplete">是否排料完成</param>
        protected override void ALLScaleDischargeComplete(bool disChargeComplete)
        {
            try
            {
                // A new ArrayList is created for each log entry because arrLog is a shared field
                // reused by every method here.
                arrLog = new ArrayList();
                arrLog.Add("本地排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE);
                #region 更新批次完成情况
                decimal BatchWeight = 0;
                bool isMiddleDischargeComplete = true;
                // Sums actual weights over the sections of every AutoDischarge scale formula. For
                // two scales whose sections hold 12.5 and 7.5, BatchWeight is 20. The loop stops
                // at the first scale with a section not at DischargeComplete, and that partial sum
                // is then not used.
                foreach (ScaleFormulaModel sfms in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (sfms.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.DischargeComplete).Count() > 0)
                    {
                        isMiddleDischargeComplete = false;
                        break;
                    }
                    else
                    {
                        foreach (SectionFormulaModel smsf in sfms.listSectionFormulas)
                        {
                            BatchWeight = BatchWeight + smsf.listFormulaDetails.Sum(av => av.ActualValue);
                        }
                    }
                }
                // With no AutoDischarge formulas the flag stays true and the batch is recorded
                // with weight 0.
                if (isMiddleDischargeComplete)
                {
                    // The completion record is added in both local and remote modes; only the
                    // database finish-batch update below is limited to local mode.
                    AutoScale.Model.AWS.WorkOrderCompletionModel workOrderCompletOnModel = new AutoScale.Model.AWS.WorkOrderCompletionModel();
                    workOrderCompletOnModel.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    workOrderCompletOnModel.Batch = CurrentWorkOrder.CurrentBatch;
                    workOrderCompletOnModel.BatchWeight = BatchWeight;
                    AddWorkOrderCompletion(workOrderCompletOnModel);
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            try
                            {
                                bool isOk = b_WorkOrder.UpdateWorkOrderFinishBatch(new AutoScale.Model.WorkOrderModel()
                                {
                                    FinishBatchNum = CurrentWorkOrder.CurrentBatch,
                                    WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                                });
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                            }
                        }
                    }
                    // When FinishBatch is at or below CurrentBatch the order is done, for example
                    // FinishBatch 5 and CurrentBatch 5; otherwise, for CurrentBatch 3, the next
                    // batch formula is loaded and metering starts again.
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("主磅计量结束");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE);
                            // Passing true tells LocalWorkOrderEnd that the main scale finished,
                            // so it then waits for the rubber side to be finished as well.
                            LocalWorkOrderEnd(true);
                        }
                    }
                    else
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            bool b = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                            if (b)
                            {
                                BatchStartMetering();
                            }
                        }
                    }
                }
                #endregion
                // Runs whether or not the batch block above found every section complete; a
                // finished discharge in remote mode always lets the mixer move to its next step.
                if (disChargeComplete)
                {
                    //判断是否还存在可排料的桶，如果不存在，密炼机进行下一个工艺步骤
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                    {
                        UpdateProcessStateAndNextProcess();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }


        /// <summary>
        /// 修改工单批次
        /// </summary>
        /// <param name="strWorkOrderNO">工单号</param>
        /// <param name="Batch">批次</param>
        /// <param name="isComplete">是否强制完成</param>
        /// <returns></returns>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            try
            {
                // Only orders in the local queue can be changed; an unknown number returns false.
                WorkOrderModel wo = this.listWorkOrders.Where(order => order.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (wo != null)
                {
                    // FinishBatch becomes the largest of the requested batch and the three batches
                    // already reached, so it never drops below progress. For a request of 3 with
                    // main at 5, rubber at 4 and process at 4, it becomes 5.
                    int MaxBatch = this.MaxBatch(Batch, CurrentWorkOrder.CurrentBatch, CurrentRubberWorkOrder.CurrentRubberBatch, SystemClass.RealTimeValue.processNotify.CurrentBatch);
                    // In local, non-control mode the order must be the current main or rubber
                    // order; otherwise it must be the one the mixer process is running.
                    if (!SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode && SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO || CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                        {
                            wo.FinishBatch = MaxBatch;
                            wo.isComplete = isComplete;
                            if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                                CurrentWorkOrder.isComplete = isComplete;
                                CurrentWorkOrder.FinishBatch = MaxBatch;
                                // Only the main-scale order drives the displayed production batch;
                                // the rubber and process copies are updated separately below.
                                SystemClass.RealTimeValue.currentProductionNotify.Batch = MaxBatch;
                            }
                            if (CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                                CurrentRubberWorkOrder.isComplete = isComplete;
                                CurrentRubberWorkOrder.FinishBatch = MaxBatch;
                            }
                            if (SystemClass.RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                            {
                                SystemClass.RealTimeValue.processNotify.FinishBatch = MaxBatch;
                                SystemClass.RealTimeValue.processNotify.isComplete = isComplete;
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
                        // Outside local mode only the mixer process order can be changed, because
                        // that is the one the process steps are counting.
                        if (SystemClass.RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                        {
                            wo.FinishBatch = MaxBatch;
                            wo.isComplete = isComplete;
                            if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                                CurrentWorkOrder.isComplete = isComplete;
                                CurrentWorkOrder.FinishBatch = MaxBatch;
                            }
                            if (CurrentRubberWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                                CurrentRubberWorkOrder.isComplete = isComplete;
                                CurrentRubberWorkOrder.FinishBatch = MaxBatch;
                            }
                            if (SystemClass.RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                            {
                                SystemClass.RealTimeValue.processNotify.FinishBatch = MaxBatch;
                                SystemClass.RealTimeValue.processNotify.isComplete = isComplete;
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
            catch (Exception)
            {
                // Any exception becomes a plain false, without a log entry.
                return false;
            }
        }
        /// <summary>
        /// 比较四个批次，取其中值为最大的值
        /// </summary>
        /// <param name="Batch_01"></param>
        /// <param name="Batch_02"></param>
        /// <param name="Batch_03"></param>
        /// <param name="Batch_04"></param>
        /// <returns></returns>
        private int MaxBatch(int Batch_01, int Batch_02, int Batch_03, int Batch_04)
        {
            // Running maximum over the four values; ties keep the earlier value. For (2, 6, 6, 1)
            // the result is 6.
            int MaxBatch = Batch_01;
            try
            {
                if (Batch_01 < Batch_02)
                {
                    MaxBatch = Batch_02;
                }
                if (MaxBatch < Batch_03)
                {
                    MaxBatch = Batch_03;
                }
                if (MaxBatch < Batch_04)
                {
                    MaxBatch = Batch_04;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
                throw;
            }
            return MaxBatch;
        }
        /// <summary>
        /// 系统复位
        /// </summary>
        protected override void OnSystemReset()
        {
            // The base reset runs first, then the shared process state is disposed, so the next
            // start rebuilds the steps from scratch.
            base.OnSystemReset();

            try
            {
                #region 更新工艺状态
                SystemClass.RealTimeValue.processNotify.Dispose();
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 胶料称手动完成
        /// </summary>
        protected override void OnRubberManualComplete()
        {
            try
            {
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    // In remote mode a manual rubber finish only counts while the current step is
                    // type 1, the one that calls the rubber scale, and a rubber call is pending.
                    if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 1)
                    {
                        if (RubberFeedingQueue.Count > 0)
                        {
                            RubberFeedingQueue.Clear();
                            // Drops every rubber section that has gone beyond DownloadFormula,
                            // then moves the mixer past the rubber step.
                            CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAll(meterState => meterState.meteringState != MeteringStateEnum.DownloadFormula);
                            UpdateProcessStateAndNextProcess();
                        }
                    }
                }
                else if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    // In local mode the queue and the started sections are cleared
                    // unconditionally, and the order-end check runs from the rubber side.
                    RubberFeedingQueue.Clear();
                    CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAll(meterState => meterState.meteringState != MeteringStateEnum.DownloadFormula);
                    LocalWorkOrderEnd(false);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }

        /// <summary>
        /// 胶料称召唤完成
        /// </summary>
        protected override void OnRubberCallComplete()
        {
            try
            {
                // Local rubber calls are only handled when the mixer is not in control mode and
                // the main scale is local; remote calls come from ProcessCallRubber.
                if (!SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode && SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count() > 0)
                    {
                        // Picks the first section held in the middle bucket; the Count check above
                        // guarantees one exists, so the null test only guards later changes to the
                        // list.
                        SectionFormulaModel sfm = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (sfm != null)
                        {
                            // Like ProcessCallRubber, the fixed key stops a second rubber call
                            // from being queued while one is pending.
                            if (!RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber"))
                            {
                                RubberFeedingQueue.Add(new CallSelectModel()
                                {
                                    LineNo = "Rubber"
                                });
                                OnRubberDischargeRun();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 召唤胶磅排料
        /// </summary>
        protected override void OnRubberScaleDischargeRun()
        {
            // Kept only as an override point; the scale discharge itself is done by the base
            // class.
            base.OnRubberScaleDischargeRun();
        }
        /// <summary>
        /// 胶料召唤排料
        /// </summary>
        protected override void OnRubberDischargeRun()
        {
            try
            {
                // Nothing happens unless a rubber call has been queued by ProcessCallRubber or
                // OnRubberCallComplete.
                if (RubberFeedingQueue.Count > 0)
                {
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Count(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge) > 0)
                    {
                        SectionFormulaModel sms = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                        if (sms != null)
                        {
                            arrLog = new ArrayList();
                            // Logs both batch and step pairs before the decision, so a refused
                            // discharge can be traced from the log.
                            arrLog.Add(string.Format("胶料当前批次:{0},工艺当前批次：{1}", sms.CurrentBatch, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            arrLog.Add(string.Format("胶料当前段:{0},工艺当前段：{1}", sms.Section, SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "process");
                            if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("主磅当前为远端叫料");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                                // In remote mode rubber is released only when its section matches
                                // the running step. Rubber batch 3 section 2 with process batch 3
                                // step 2 discharges, but with process step 1 it is only logged and
                                // waits.
                                if (SystemClass.RealTimeValue.processNotify.CurrentBatch == sms.CurrentBatch && SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo == sms.Section)
                                {
                                    arrLog = new ArrayList();
                                    arrLog.Add("当前的胶料批次、段数和工艺的批次、段数相同，可以执行排料");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                                    OnRubberMiddleDischargeRun();
                                }
                                else
                                {
                                    arrLog = new ArrayList();
                                    arrLog.Add("当前的胶料批次、段数和工艺的批次、段数不相同，不可以执行排料");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                                }
                            }
                            else if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("主磅当前为本地端叫料");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                                // In local mode the middle bucket empties straight away and the
                                // notify flag is raised after the call, then cleared again in
                                // OnRubberMiddleDischargeComplete.
                                OnRubberMiddleDischargeRun();
                                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                            }
                        }
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("胶料中间桶没有可排的胶料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);

            }
        }
        /// <summary>
        /// 胶料中间桶排料
        /// </summary>
        protected override void OnRubberMiddleDischargeRun()
        {
            // Kept only as an override point; the middle bucket discharge itself is done by the
            // base class.
            base.OnRubberMiddleDischargeRun();
        }

        /// <summary>
        /// 本段胶料排料完成
        /// </summary>
        protected override void OnRubberMiddleDischargeComplete(string ScaleType)
        {
            try
            {
                // The pending call and the discharge flag are cleared first, so a new rubber call
                // can be queued while the rest of this handler runs.
                RubberFeedingQueue.Clear();
                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = false;
                SectionFormulaModel sm = CurrentRubberWorkOrder.listRubberSectionFormulas.Where(meterState => meterState.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                if (sm != null)
                {
                    // RemoveAt(0) drops the first entry of the section list, so the list is
                    // consumed in order as each middle discharge finishes.
                    CurrentRubberWorkOrder.listRubberSectionFormulas.RemoveAt(0);//移除已完成的中间桶排料
                    //判断是否还存在可排料的桶，如果不存在，密炼机进行下一个工艺步骤
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为远端叫料，执行下一工艺步序");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                        // After the middle bucket empties in remote mode, the mixer advances; in
                        // local mode the order-end check runs from the rubber side.
                        UpdateProcessStateAndNextProcess();
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，主磅当前为本地端叫料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                        LocalWorkOrderEnd(false);
                    }
                }
                // When a section is still waiting at the scale, it is unloaded only while the
                // number of sections held in middle buckets is below RubberSNum. With RubberSNum 2
                // and one held, the scale discharges; with two held, it waits.
                if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("存在下料段数为：{0}",
                        CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count()));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                    if (CurrentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).Count()
                        < SystemClass.SystemSetting.RubberSNum)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，计量磅需要排料，执行排料动作");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                        OnRubberScaleDischargeRun();
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成，计量磅需要排料，中间桶有料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE, "0");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }

        /// <summary>
        /// 本地完成单个工单
        /// </summary>
        /// <param name="isHostOrRubber"></param>
        private void LocalWorkOrderEnd(bool isHostOrRubber)
        {
            try
            {
                // True means the call came from the main-scale side, so the order ends only when
                // the rubber side reached its FinishBatch and has no sections left.
                if (isHostOrRubber)
                {
                    if (CurrentRubberWorkOrder.FinishBatch <= CurrentRubberWorkOrder.CurrentRubberBatch)
                    {
                        if (CurrentRubberWorkOrder.listRubberSectionFormulas.Count == 0)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("主磅计量和胶磅计量同时结束，PC Ready OFF");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE);
                            try
                            {
                                // OrderState is 3 when the finished batches reach the planned
                                // Batch or the order was forced complete, else 1. For FinishBatch
                                // 10 and Batch 10 it is 3; for 6 of 10, not forced, it is 1.
                                OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel()
                                {
                                    OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? 3 : CurrentWorkOrder.isComplete ? 3 : 1,
                                    WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                                });//状态位3
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                            }

                            // System-ready is turned off even when writing the state failed,
                            // because that failure is caught just above.
                            OnSystemReadyOFF();
                        }
                    }
                }
                else
                {
                    // This branch runs after the rubber side has finished. The order ends only if
                    // the main scale has reached FinishBatch and every AutoDischarge section is at
                    // DischargeComplete. The state is then written for the rubber order.
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        // Same check as in ALLScaleDischargeComplete, but without the weight sum:
                        // every section of every AutoDischarge formula must be at
                        // DischargeComplete.
                        bool isMiddleDischargeComplete = true;
                        foreach (ScaleFormulaModel sfms in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                        {
                            if (sfms.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.DischargeComplete).Count() > 0)
                            {
                                isMiddleDischargeComplete = false;
                                break;
                            }
                        }
                        if (isMiddleDischargeComplete)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("主磅计量和胶磅计量同时结束，PC Ready OFF");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SCALE);
                            try
                            {
                                OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel()
                                {
                                    OrderState = CurrentRubberWorkOrder.FinishBatch >= CurrentRubberWorkOrder.Batch ? 3 : CurrentRubberWorkOrder.isComplete ? 3 : 1,
                                    WorkOrderNo = CurrentRubberWorkOrder.WorkOrderNo
                                });//状态位3
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                            }
                            // Both branches end by dropping system-ready, which stops metering for
                            // this order.
                            OnSystemReadyOFF();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        #endregion

        #region 密炼机工艺（主）
        /// <summary>
        /// 密炼机工艺按钮点击
        /// </summary>
        private void btnProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the cancel flag, so a reset that completes after this click does not also
                // end the process.
                isMixerPasuse = false;
                // The process button does nothing unless the machine itself is RUNNING.
                if (runningState == RunningState.RUNNING)
                {
                    switch (runningStateProcess)
                    {
                        case RunningState.IDLE:
                            #region 密炼机工艺
                            // Copies the first order into the shared process state. CurrentBatch
                            // is one past the batches the process already finished, so an order
                            // with 2 mixer batches done starts at batch 3.
                            SystemClass.RealTimeValue.processNotify.WorkOrderNo = listWorkOrders[0].WorkOrderNo;
                            SystemClass.RealTimeValue.processNotify.CurrentBatch = listWorkOrders[0].CurrentProcessBatch + 1;
                            SystemClass.RealTimeValue.processNotify.FinishBatch = listWorkOrders[0].FinishBatch;
                            SystemClass.RealTimeValue.processNotify.Batch = listWorkOrders[0].Batch;
                            SystemClass.RealTimeValue.processNotify.FormulaNo = listWorkOrders[0].FormulaNo;
                            // Rebuilds the step list from the first order, resetting every step to
                            // state 0, before any step is picked.
                            UpdateWorkProcessDetail();
                            // The state becomes Ready before the checks, so when a check fails the
                            // process stays Ready and a second click clears the raised alarms.
                            MStateProcess = RunningState.Ready;
                            #region 密炼机准备条件判断
                            // When any of these mixer alarms is active nothing is raised or
                            // started, and the process simply stays Ready.
                            if (!SystemClass.RealTimeValue.MachineAlarm.MixerCommunicationAbnormal && !SystemClass.RealTimeValue.MachineAlarm.MixerCurrentTooHigh
                               && !SystemClass.RealTimeValue.MachineAlarm.MixerDischargeGateAbnormal && !SystemClass.RealTimeValue.MachineAlarm.MixerDischargeGateBoltAbnormal
                               && !SystemClass.RealTimeValue.MachineAlarm.MixerRubberFeedingGateAbnormal && !SystemClass.RealTimeValue.MachineAlarm.MixerTemperatureTooHigh
                               && !SystemClass.RealTimeValue.MachineAlarm.MixerTopRamAbnormal)
                            {
                                // The mixer must have its motor running, ram up, feeding door open
                                // and discharge door closed, be in control mode, and the main
                                // scale must be remote.
                                if (SystemClass.RealTimeValue.mixerStateNotify.HostMotorRun && SystemClass.RealTimeValue.mixerStateNotify.TopRamUpEnough
                                    && SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorOpenEnough && SystemClass.RealTimeValue.mixerStateNotify.CloseDischargeDoorEnough
                                    && SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode && SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                                {
                                    // When ReverseOrFallen is set, the discharge door lock check
                                    // is skipped and the process starts directly.
                                    if (SystemClass.RealTimeValue.mixerStateNotify.ReverseOrFallen)
                                    {
                                        MStateProcess = RunningState.RUNNING;
                                        ProcessInit();
                                    }
                                    else
                                    {
                                        if (SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorLockEnough)
                                        {
                                            MStateProcess = RunningState.RUNNING;
                                            ProcessInit();
                                        }
                                        else
                                        {
                                            // Reaching this line means the lock is not engaged, so
                                            // the flag is always set to true here.
                                            SystemClass.RealTimeValue.MachineAlarm.MixerAdvanceNotPlace = !SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorLockEnough;
                                        }
                                    }
                                }
                                else
                                {
                                    // Each alarm is set to the opposite of its condition, so only
                                    // the interlocks that actually failed are raised.
                                    SystemClass.RealTimeValue.MachineAlarm.MixerHostMotorStop = !SystemClass.RealTimeValue.mixerStateNotify.HostMotorRun;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = !SystemClass.RealTimeValue.mixerStateNotify.TopRamUpEnough;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = !SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorOpenEnough;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = !SystemClass.RealTimeValue.mixerStateNotify.CloseDischargeDoorEnough;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerControlMode = !SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode;
                                    SystemClass.RealTimeValue.MachineAlarm.HostCallLocal = !SystemClass.RealTimeValue.systemParametersNotify.MainRemote;
                                }
                            }
                            #endregion
                            #endregion
                            break;
                        // Clicking while Ready cancels the attempt: it clears the interlock alarms
                        // raised above and returns to IDLE without touching the mixer.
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
                                // While running, the click only shows the process chart window, on
                                // that window's own dispatcher.
                                mc.Dispatcher.Invoke(new Action(() =>
                                {
                                    mc.Show();
                                }));
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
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
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }

        /// <summary>
        /// 密炼机初始化
        /// </summary>
        private void ProcessInit()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机初始化完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
                // Marks the first pending step current and writes it. If no step has state 0,
                // nothing is sent, and the chain that would end the process never starts.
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        #endregion

        #region 密炼机工艺（子）
        /// <summary>
        /// 密炼机PLC状态
        /// </summary>
        /// <param name="isConnection"></param>
        private void mixerStation_PLCStateComplete(bool isConnection)
        {
            try
            {
                if (isConnection)
                {
                    // On reconnect, MStateProcess is assigned its own value to run the setter
                    // again, restoring the look and runningStateProcess from the last requested
                    // state.
                    if (runningStateProcess == RunningState.Error)
                    {
                        MStateProcess = MStateProcess;
                    }
                }
                else
                {
                    // Applies the Error look once per disconnect; the guard skips repeated false
                    // reports.
                    if (runningStateProcess != RunningState.Error)
                    {
                        if (btnProcess != null)
                        {
                            btnProcess.Dispatcher.Invoke(new Action(() =>
                            {
                                btnProcess.SetResourceReference(ContentControl.ContentProperty, "W0514");
                                // Only runningStateProcess becomes Error; the MStateProcess
                                // backing value is kept, so the next connection can restore it.
                                runningStateProcess = RunningState.Error;
                                btnEnableProcess = false;
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                                f_ColorProcess = new SolidColorBrush(Colors.White);
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 密炼机结束密炼完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessEndComplete(string ScaleType)
        {
            // The PLC's confirmation of the end command is where batch counting and order
            // completion happen.
            MixerProcessEnd();
        }

        /// <summary>
        /// 密炼机开始密炼完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessStartComplete(string ScaleType)
        {
            try
            {
                // A read of the current parameters is requested each time a step starts; the
                // result only goes to the log in mixerStation_UpLoadReadValueComplete.
                mixerStation.GetUpLoadReadValue();
                // Type 1 calls the rubber scale, types 2 and 3 call the main hopper, and types 4
                // to 10 advance right away. Any other type, or ProcessCancel, does nothing, and
                // the sequence waits.
                switch (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type)
                {
                    case 1:
                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessContinue)
                        {
                            //召唤胶料称
                            ProcessCallRubber();
                        }
                        else if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessSkip)
                        {
                            // A skipped rubber step discards any pending rubber call before moving
                            // to the next step.
                            RubberFeedingQueue.Clear();
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                    case 2:
                    case 3:
                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessContinue)
                        {
                            //远程召唤料斗
                            ProcessCallHost();
                        }
                        else if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == ProcessExecute.ProcessSkip)
                        {
                            // A skipped hopper step discards any pending hopper call before moving
                            // to the next step.
                            FeedingSelectQueue.Clear();
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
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
                            // Step types with no scale involved finish as soon as the PLC confirms
                            // they started.
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 密炼机参数及命令写入完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessWriteComplete(string ScaleType)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("{0},{1}:密炼机参数及命令写入完成", SystemClass.RealTimeValue.processNotify.CurrentProcess.Type,
                    SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessMassage));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
                if (mixerStation != null)
                {
                    // Writing is confirmed, so the start command follows; its completion comes
                    // back as mixerStation_ProcessStartComplete.
                    mixerStation.ProcessStartRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 密炼机参数继续完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessContinueComplete(string ScaleType)
        {
            try
            {
                // Confirmation of a continue only logs; the next action depends on processExecute
                // set by the pause window handler.
                arrLog = new ArrayList();
                arrLog.Add("密炼机工艺继续执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 密炼机参数取消完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessCancelComplete(string ScaleType)
        {
            try
            {
                // Confirmation of a skip only logs, like the continue confirmation above.
                arrLog = new ArrayList();
                arrLog.Add("密炼机工艺取消执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 密炼机工艺继续
        /// </summary>
        /// <param name="EventArgs"></param>
        private bool mixerPasuse_ProcessContinue(object EventArgs)
        {
            try
            {
                // Continue is allowed only in mixer control mode; false tells the pause window the
                // request was refused.
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("密炼机工艺继续");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
                    // processExecute is set before the PLC call, so later reads of CurrentProcess,
                    // such as the switch in mixerStation_ProcessStartComplete, see
                    // ProcessContinue.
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
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
                return false;
            }
        }
        /// <summary>
        /// 密炼机工艺跳过
        /// </summary>
        /// <param name="EventArgs"></param>
        private bool mixerPasuse_ProcessSkip(object EventArgs)
        {
            try
            {
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("密炼机工艺取消");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
                    // ProcessSkip makes mixerStation_ProcessStartComplete clear any scale call and
                    // advance without loading material.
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
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
                return false;
            }
        }
        /// <summary>
        /// 密炼机工艺取消并退出
        /// </summary>
        /// <param name="EventArgs"></param>
        private bool mixerPasuse_ProcessCancel(object EventArgs)
        {
            try
            {
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    // Setting the flag makes mixerStation_ProcessResetComplete send ProcessEndRun.
                    // The chain is then MixerResetSignalRun, handshake reset complete,
                    // ProcessResetRun, reset complete, end, and finally MixerProcessEnd.
                    isMixerPasuse = true;
                    arrLog = new ArrayList();
                    arrLog.Add("密炼机工艺取消，密炼机复归");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
                    if (mixerStation != null)
                    {
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute = ProcessExecute.ProcessCancel;
                        mixerStation.MixerResetSignalRun();
                    }
                    return true;
                }
                else
                {
                    // Outside control mode the cancel is refused and only logged.
                    arrLog = new ArrayList();
                    arrLog.Add("取消工艺必须在工控状态下，本空状态下无法取消工艺");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
                return false;
            }
        }
        /// <summary>
        /// 密炼机PLC暂停
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessPauseComplete(string ScaleType)
        {
            try
            {
                // The pause window is shown on its own dispatcher, because this completion arrives
                // from the station.
                mixerPasuse.Dispatcher.Invoke(new Action(() =>
                {
                    mixerPasuse.Show();
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 密炼机复归
        /// </summary>
        public override void OnMixerReset()
        {
            try
            {
                #region 更新工艺状态
                // Clears the shared process state and the interlock alarms before commanding the
                // reset, then shows IDLE.
                SystemClass.RealTimeValue.processNotify.Dispose();
                SystemClass.RealTimeValue.MachineAlarm.MixerHostMotorStop = false;
                SystemClass.RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = false;
                SystemClass.RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = false;
                SystemClass.RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = false;
                SystemClass.RealTimeValue.MachineAlarm.MixerControlMode = false;
                SystemClass.RealTimeValue.MachineAlarm.HostCallLocal = false;
                #endregion
                // isMixerPasuse is not set here, so this reset alone does not lead to
                // ProcessEndRun.
                mixerStation.ProcessResetRun();
                MStateProcess = RunningState.IDLE;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 密炼机复归完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_ProcessResetComplete(string ScaleType)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机复归完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
                // The flag is consumed once: only a reset started by the pause window's cancel
                // goes on to end the process.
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 密炼机交握讯号复归完成
        /// </summary>
        /// <param name="ScaleType"></param>
        private void mixerStation_MixerResetSignalComplete(string ScaleType)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机交握讯号复归完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
                if (mixerStation != null)
                {
                    // Once the handshake signals are reset, the process reset is sent; its
                    // completion is handled in mixerStation_ProcessResetComplete.
                    mixerStation.ProcessResetRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }

        #region 密炼机工艺流程
        /// <summary>
        /// 更新当前步骤为工艺完成
        /// </summary>
        /// <returns></returns>
        private bool UpdateCurrentProcessComplete()
        {
            bool b = false;
            try
            {
                // Returns true whenever the step list is non-empty, even when no step was in state
                // 10; false only for a missing or empty list, or on an exception.
                if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails != null && SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    PropertyUI.WorkOrderProcessNotify wop = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).FirstOrDefault();
                    if (wop != null)
                    {
                        // Every step in state 10, the current one, becomes 20, completed.
                        SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).ToList().ForEach(pss => pss.ProcessState = 20);
                    }
                    b = true;
                }
                else
                {
                    b = false;
                }
                // The display is refreshed whether or not any step changed.
                SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
            }
            catch (Exception ex)
            {
                b = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
            return b;
        }
        /// <summary>
        /// 当前工艺是否结束
        /// </summary>
        /// <returns></returns>
        private bool CurrentProcessIsEnd()
        {
            bool b = false;
            try
            {
                if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails != null && SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 00 || ps.ProcessState == 10) != null)
                    {
                        // The process is finished only when no step is left at 0, pending, or 10,
                        // current. A missing or empty list counts as not finished.
                        if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 00 || ps.ProcessState == 10).Count() == 0)
                        {
                            b = true;
                        }
                        else
                        {
                            b = false;
                        }
                    }
                    else
                    {
                        b = false;
                    }
                }
                else
                {
                    b = false;
                }
            }
            catch (Exception ex)
            {
                b = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
            return b;
        }
        /// <summary>
        /// 更新当前步骤
        /// </summary>
        /// <returns></returns>
        private bool UpdateCurrentProcessStep()
        {
            bool b = false;
            try
            {
                if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails != null && SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    // Steps are taken in list order, so the order from the database decides the
                    // sequence.
                    PropertyUI.WorkOrderProcessNotify wop = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 00).FirstOrDefault();
                    if (wop != null)
                    {
                        // The step is marked current before it is copied, so
                        // CurrentProcess.ProcessState is 10 as well.
                        wop.ProcessState = 10;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.Condition = wop.Condition;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.ConfigCode = wop.ConfigCode;
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.DownTime = wop.DownTime;
                        // Each numeric value goes through a string, then double, then string, then
                        // decimal round trip using the current culture. For example 45 becomes
                        // "45", then 45.0, then 45m.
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
                        b = true;
                    }
                    else
                    {
                        b = false;
                    }
                }
                else
                {
                    b = false;
                }
                SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
            }
            catch (Exception ex)
            {
                b = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
            return b;
        }
        /// <summary>
        /// 更新工艺步序及下一个工艺步骤
        /// </summary>
        private void UpdateProcessStateAndNextProcess()
        {
            try
            {
                // Completion is marked before the end check, so the step just finished no longer
                // counts as current. With three steps, finishing the third leaves none at 0 or 10,
                // and ProcessEndRun is sent.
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }

        /// <summary>
        /// 密炼机工艺结束
        /// </summary>
        private void MixerProcessEnd()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机当前批次所有工艺完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "process");
                if (listWorkOrders.Count > 0)
                {
                    try
                    {
                        // CurrentProcessBatch on the first order counts mixer batches finished,
                        // and the next start on the process button reads it. The database gets the
                        // process batch number as its finish batch.
                        listWorkOrders[0].CurrentProcessBatch += 1;
                        bool isOk = b_WorkOrder.UpdateWorkOrderFinishBatch(new AutoScale.Model.WorkOrderModel()
                        {
                            FinishBatchNum = SystemClass.RealTimeValue.processNotify.CurrentBatch,
                            WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo
                        });
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                    }
                }
                // While batches remain, the batch number increases and the first step of the new
                // batch is written. For CurrentBatch 3 of FinishBatch 5 the process moves to batch
                // 4; at 5 of 5 the order is closed.
                if (SystemClass.RealTimeValue.processNotify.CurrentBatch < SystemClass.RealTimeValue.processNotify.FinishBatch)
                {
                    SystemClass.RealTimeValue.processNotify.CurrentBatch += 1;
                    // ClearProcess is called before the next step is picked for the new batch.
                    SystemClass.RealTimeValue.processNotify.ClearProcess();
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
                        // The same rule as LocalWorkOrderEnd: 3 when finished batches reach the
                        // planned count or the order was forced complete, otherwise 1.
                        OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel()
                        {
                            OrderState = SystemClass.RealTimeValue.processNotify.FinishBatch >= SystemClass.RealTimeValue.processNotify.Batch ? 3 : SystemClass.RealTimeValue.processNotify.isComplete ? 3 : 1,
                            WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo
                        });//状态位3

                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                    }
                    // The shared state is disposed before ready is dropped and the button returns
                    // to IDLE, ready for the next order.
                    SystemClass.RealTimeValue.processNotify.Dispose();
                    OnSystemReadyOFF();
                    MStateProcess = RunningState.IDLE;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        #endregion

        #region 密炼机实时参数
        /// <summary>
        /// 读取最新一条数据
        /// </summary>
        /// <param name="processParameters"></param>
        private void mixerStation_UpLoadReadValueComplete(CustomData.ProcessParameters processParameters)
        {
            try
            {
                // The uploaded reading is only written to the parameters log; the database samples
                // come from the background loop instead.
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
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MIXER, "Parameters");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        /// <summary>
        /// 添加密炼机密炼过程数据采集
        /// </summary>
        private void AddProcessDataCollectionRealTime()
        {
            try
            {
                // A plain Task that never ends. Inner exceptions are caught per pass, so one
                // failed write does not stop later samples.
                Task tk = new Task(() =>
                {
                    // One list is reused for every pass and cleared before each batch of five
                    // readings.
                    List<ProcessDataCollectionModel> listProcessDataCollectionModels = new List<ProcessDataCollectionModel>();
                    try
                    {
                        while (true)
                        {
                            try
                            {
                                // Reads runningStateProcess and the shared notify objects from the
                                // background thread, without marshalling.
                                if (this.runningStateProcess == RunningState.RUNNING)
                                {
                                    // Nothing is stored while no order is set in the process
                                    // state, as after Dispose.
                                    if (SystemClass.RealTimeValue.processNotify.WorkOrderNo != "" && SystemClass.RealTimeValue.processNotify.WorkOrderNo != null)
                                    {
                                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess != null)
                                        {
                                            listProcessDataCollectionModels.Clear();
                                            // Each pass stores five readings: pressure, speed,
                                            // temperature, power and current. Each one is stamped
                                            // with the same order, batch and current step type, so
                                            // they can be grouped per step.
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel()
                                            {
                                                WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type,
                                                AttributeID = "Pressure",
                                                AttributeName = "压力",
                                                AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Pressure.ToString()
                                            });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel()
                                            {
                                                WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type,
                                                AttributeID = "Speed",
                                                AttributeName = "转速",
                                                AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Speed.ToString()
                                            });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel()
                                            {
                                                WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type,
                                                AttributeID = "Temperature",
                                                AttributeName = "温度",
                                                AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Temperature.ToString()
                                            });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel()
                                            {
                                                WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type,
                                                AttributeID = "Power",
                                                AttributeName = "功率",
                                                AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Power.ToString()
                                            });
                                            listProcessDataCollectionModels.Add(new ProcessDataCollectionModel()
                                            {
                                                WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo,
                                                Batch = SystemClass.RealTimeValue.processNotify.CurrentBatch,
                                                LineID = 1,
                                                MachineType = 1,
                                                ProcessType = SystemClass.RealTimeValue.processNotify.CurrentProcess.Type,
                                                AttributeID = "Current",
                                                AttributeName = "电流",
                                                AttributeValue = SystemClass.RealTimeValue.mixerRealTimeParameterNotify.Current.ToString()
                                            });
                                            // The settings flag picks which data store receives
                                            // the five records.
                                            this.b_Process.AddProcessDataCollection(listProcessDataCollectionModels, SystemClass.SystemSetting.DataCollectionUseMysql);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The error is logged and the loop continues after the usual wait.
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                            }
                            // One sample set every ten seconds, about six per minute of mixing.
                            Thread.Sleep(10000);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                    }
                });
                tk.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Warning);
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// 更新工单状态
        /// </summary>
        /// <param name="workOrderModel"></param>
        protected override void OnUpdateWorkOrderState(AutoScale.Model.WorkOrderModel workOrderModel)
        {
            // Kept only as an override point; the work order state is written by the base class.
            base.OnUpdateWorkOrderState(workOrderModel);
        }
    }
}
