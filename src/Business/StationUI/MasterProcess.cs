/*
 * Runs the operator's process button and links the ingredient scales, the rubber scale and the
 * mixer for each batch of the current work order. Scale completion callbacks move per-section
 * metering states in CurrentWorkOrder and listRubberSectionFormulaModels. When every
 * auto-discharge scale has emptied all its sections, the batch is recorded, and either the next
 * batch formula is loaded or the order is closed. Mixer steps run as a chain: WriteProcess,
 * write-complete, ProcessStartRun, start-complete, then UpdateProcessStateAndNextProcess, which
 * writes the next step or ends the batch. FeedingSelectQueue and RubberFeedingQueue stop a second
 * discharge request for the same inlet while one is pending.
 */
using Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;
namespace AutoWeighingSystem.Business.StationUI
{
    using AutoScale.BLL.Common;
    using AutoWeighingSystem.Business.Common;
    using AutoWeighingSystem.Business.CustomData;
    using AutoWeighingSystem.Business.Scales;
    using AutoWeighingSystem.Business.WindowsForm;
    using AutoScale.Model.AWS;
    using DeviceService.Device;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using AutoScale.Model;
    using Log = global::Common.Log;

    /// <summary>
    /// The control template must supply a Button named PART_ButtonProcess. Without it,
    /// OnApplyTemplate wires nothing, clicks do nothing, and MStateProcess changes never reach the
    /// screen.
    /// </summary>
    [TemplatePart(Name = "PART_ButtonProcess", Type = typeof(Button))]
    public class MasterProcess : CustomTemplate
    {
        /// <summary>
        /// Holds at most one CallSelect, with LineNo "Rubber", because every add is guarded by a
        /// Contains check. A repeated rubber call is ignored until a completion handler, a skipped
        /// step or a local call clears the list.
        /// </summary>
        protected List<CallSelect> RubberFeedingQueue = new List<CallSelect>();
        /// <summary>
        /// Shared scratch list for log lines. Each logging step replaces it with a new ArrayList
        /// before adding text, so lines from an earlier message are not written again.
        /// </summary>
        private ArrayList arrLog;
        /// <summary>
        /// Signal names for the rubber scale. They are filled once in ON_ChildConstructors and
        /// handed to the RubberStation constructor.
        /// </summary>
        private ScaleGroupParam RubberScaleParam;
        private RubberStation rubberScale;
        /// <summary>
        /// Holds the reference that ON_ChildConstructors received and passed both to the base call
        /// and to RubberStation. Its entries carry rubberMeteringState, which the handlers below
        /// move from DownloadFormula to Metering and remove once their middle discharge finishes.
        /// </summary>
        private List<SectionFormula> listRubberSectionFormulaModels;
        /// <summary>
        /// Set only when the pause window's cancel choice starts a mixer reset.
        /// mixerStation_ProcessResetComplete reads it to decide whether that reset also ends the
        /// batch's steps; that handler and every button click clear it.
        /// </summary>
        private bool isMixerPasuse = false;

        #region 依赖属性
        /// <summary>
        /// Backs the button caption, with default "IDLE". The change callback writes the new value
        /// back through the CLR wrapper; since the value is unchanged, WPF raises no further
        /// change.
        /// </summary>
        public static readonly DependencyProperty xTitleNameProcess =
            DependencyProperty.Register("TitleNameProcess", typeof(string), typeof(MasterProcess), new PropertyMetadata("IDLE", (p, args) =>
            {
                MasterProcess lp = (MasterProcess)p;
                lp.TitleNameProcess = (string)args.NewValue;
            }));

        /// <summary>
        /// Background brush of the process button, bound to it in OnApplyTemplate. MStateProcess
        /// swaps it for each state, and the connection-lost branch turns it red.
        /// </summary>
        public static readonly DependencyProperty xb_ColorProcess =
           DependencyProperty.Register("b_ColorProcess", typeof(Brush), typeof(MasterProcess), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(230, 146, 4)), (p, args) =>
           {
               MasterProcess lp = (MasterProcess)p;
               lp.b_ColorProcess = (Brush)args.NewValue;
           }));


        /// <summary>
        /// Foreground brush of the process button. It is black for the running and pause looks and
        /// white for the others.
        /// </summary>
        public static readonly DependencyProperty xf_ColorProcess =
           DependencyProperty.Register("f_ColorProcess", typeof(Brush), typeof(MasterProcess), new PropertyMetadata(new SolidColorBrush(Colors.White), (p, args) =>
           {
               MasterProcess lp = (MasterProcess)p;
               lp.f_ColorProcess = (Brush)args.NewValue;
           }));

        /// <summary>
        /// Bound to the button's IsEnabled. Only the connection-lost branch of
        /// mixerStation_PLCStateComplete sets it false; every MStateProcess case sets it true
        /// again.
        /// </summary>
        public static readonly DependencyProperty xbtnEnableProcess =
            DependencyProperty.Register("btnEnableProcess", typeof(bool), typeof(MasterProcess), new PropertyMetadata(true, (p, args) =>
            {
                MasterProcess lp = (MasterProcess)p;
                lp.btnEnableProcess = (bool)args.NewValue;
            }));

        /// <summary>
        /// Button font size, bound in OnApplyTemplate. OnRenderSizeChanged recalculates it from the
        /// control height.
        /// </summary>
        public static readonly DependencyProperty xbtnFontSizeProcess =
            DependencyProperty.Register("btnFontSizeProcess", typeof(double), typeof(MasterProcess), new PropertyMetadata(12.0, (p, args) =>
            {
                MasterProcess lp = (MasterProcess)p;
                lp.btnFontSizeProcess = (double)args.NewValue;
            }));


        /// <summary>
        /// Makes WPF look up the default style keyed by MasterProcess, which supplies the template
        /// holding PART_ButtonProcess.
        /// </summary>
        static MasterProcess()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterProcess), new FrameworkPropertyMetadata(typeof(MasterProcess)));
        }
        #endregion

        #region 事件
        /// <summary>
        /// The template button. It stays null until OnApplyTemplate finds it, and every UI update
        /// below checks it first.
        /// </summary>
        private Button btnProcess;
        /// <summary>
        /// Drives the mixer. Its completion events form the step chain handled in the last region
        /// of the class.
        /// </summary>
        protected MixerStation mixerStation;
        /// <summary>
        /// Pause window shown when the mixer reports a pause. Its three choices come back through
        /// mixerPasuse_ProcessContinue, mixerPasuse_ProcessSkip and mixerPasuse_ProcessCancel.
        /// </summary>
        private MixerPause mixerPasuse;
        /// <summary>
        /// Window opened by a remote call when the mixer has moved past the lowest open scale
        /// section. Its continue choice comes back through CallRemote_ProcessContinueNext.
        /// </summary>
        private AutomaticScaleRemote CallRemote;
        /// <summary>
        /// Mixer chart window, shown when the button is clicked while the process runs.
        /// </summary>
        private MixerChart mc;

        /// <summary>
        /// Hooks the click handler and binds five button properties to this control's dependency
        /// properties. After that, code below only sets the properties and the button follows. If
        /// the part is missing, none of this happens.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            btnProcess = (Button)GetTemplateChild("PART_ButtonProcess");
            if (btnProcess != null)
            {
                btnProcess.Click += new RoutedEventHandler(btnProcess_Click);

                BindingOperations.SetBinding(btnProcess, Button.ContentProperty,
                  new Binding("TitleNameProcess") { Source = this });

                BindingOperations.SetBinding(btnProcess, Button.BackgroundProperty,
                  new Binding("b_ColorProcess") { Source = this });

                BindingOperations.SetBinding(btnProcess, Button.ForegroundProperty,
                  new Binding("f_ColorProcess") { Source = this });


                BindingOperations.SetBinding(btnProcess, Button.IsEnabledProperty,
                 new Binding("btnEnableProcess") { Source = this });

                BindingOperations.SetBinding(btnProcess, Button.FontSizeProperty,
                 new Binding("btnFontSizeProcess") { Source = this });

            }
        }
        #endregion

        #region 公共属性
        public string TitleNameProcess
        {
            get { return (string)GetValue(xTitleNameProcess); }
            set { SetValue(xTitleNameProcess, value); }
        }

        public Brush b_ColorProcess
        {
            get { return (Brush)GetValue(xb_ColorProcess); }
            set { SetValue(xb_ColorProcess, value); }
        }

        public Brush f_ColorProcess
        {
            get { return (Brush)GetValue(xf_ColorProcess); }
            set { SetValue(xf_ColorProcess, value); }
        }

        public bool btnEnableProcess
        {
            get { return (bool)GetValue(xbtnEnableProcess); }
            set { SetValue(xbtnEnableProcess, value); }
        }

        public double btnFontSizeProcess
        {
            get { return (double)GetValue(xbtnFontSizeProcess); }
            set { SetValue(xbtnFontSizeProcess, value); }
        }
        #endregion

        #region 保护
        /// <summary>
        /// Scales the caption to the control height and skips the zero or negative sizes seen
        /// before layout. For example, a control 40 units high gets a font size of 16 (40 / 2.5).
        /// Errors are only logged.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            try
            {
                double Width = sizeInfo.NewSize.Width;
                double Heigth = sizeInfo.NewSize.Height;
                if (Width <= 0 || Heigth <= 0) return;
                btnFontSizeProcess = Heigth / 2.5;
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        /// <summary>
        /// Process state as last shown on the button. It starts at Error and changes only inside
        /// MStateProcess's UI dispatch or in the connection-lost branch. Click handling and the
        /// remote check therefore follow what the operator sees, not _MStateProcess.
        /// </summary>
        public AutoWeighingSystem.Business.PropertyUI.RunningState runningStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.Error;
        /// <summary>
        /// Last state requested through MStateProcess. It is kept while the button shows ERROR, so
        /// a reconnection can repaint it.
        /// </summary>
        private AutoWeighingSystem.Business.PropertyUI.RunningState _MStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.IDLE;
        /// <summary>
        /// The setter stores the value first, then uses Dispatcher.Invoke to set caption, colours,
        /// enable flag and runningStateProcess together on the UI thread, blocking the caller until
        /// done. There is no case for Error. If btnProcess is still null, nothing is shown. In both
        /// cases runningStateProcess keeps its old value.
        /// </summary>
        public AutoWeighingSystem.Business.PropertyUI.RunningState MStateProcess
        {
            get { return _MStateProcess; }
            set
            {
                _MStateProcess = value;
                switch (value)
                {
                    case AutoWeighingSystem.Business.PropertyUI.RunningState.IDLE:
                        if (btnProcess != null)
                        {
                            btnProcess.Dispatcher.Invoke(new Action(() =>
                            {
                                TitleNameProcess = "IDLE";
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                                f_ColorProcess = new SolidColorBrush(Colors.White);
                                btnEnableProcess = true;
                                runningStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.IDLE;
                            }));
                        }
                        break;
                    case AutoWeighingSystem.Business.PropertyUI.RunningState.Ready:
                        if (btnProcess != null)
                        {
                            btnProcess.Dispatcher.Invoke(new Action(() =>
                            {
                                TitleNameProcess = "READY";
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(0, 51, 153));
                                f_ColorProcess = new SolidColorBrush(Colors.White);
                                btnEnableProcess = true;
                                runningStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.Ready;

                            }));
                        }
                        break;
                    case AutoWeighingSystem.Business.PropertyUI.RunningState.RUNNING:
                        if (btnProcess != null)
                        {

                            btnProcess.Dispatcher.Invoke(new Action(() =>
                            {
                                TitleNameProcess = "RUNNING";
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                                f_ColorProcess = new SolidColorBrush(Colors.Black);
                                btnEnableProcess = true;
                                runningStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.RUNNING;

                            }));
                        }
                        break;
                    case AutoWeighingSystem.Business.PropertyUI.RunningState.Pause:
                        if (btnProcess != null)
                        {
                            btnProcess.Dispatcher.Invoke(new Action(() =>
                            {
                                TitleNameProcess = "PAUSE";
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                                f_ColorProcess = new SolidColorBrush(Colors.Black);
                                btnEnableProcess = true;
                                runningStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.Pause;

                            }));
                        }
                        break;
                    case AutoWeighingSystem.Business.PropertyUI.RunningState.MANUAL:
                        if (btnProcess != null)
                        {
                            btnProcess.Dispatcher.Invoke(new Action(() =>
                            {
                                TitleNameProcess = "MANUAL";
                                b_ColorProcess = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                                f_ColorProcess = new SolidColorBrush(Colors.White);
                                btnEnableProcess = true;
                                runningStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.MANUAL;

                            }));
                        }
                        break;
                }
            }
        }




        /// <summary>
        /// 由UserControl调用
        /// </summary>
        protected override void ON_ChildConstructors(DeviceService deviceService, List<SectionFormula> listRubberSectionFormulaModels)
        {
            // Creates the three windows, owned by the main window, and the two stations, and
            // attaches every handler before anything is requested. mixerStation.GetUpLoadReadValue
            // is therefore only called at the end, once its completion handler is in place. The
            // button starts with an ERROR look until the mixer reports a connection.
            base.ON_ChildConstructors(deviceService, listRubberSectionFormulaModels);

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

            // Sets the look directly rather than through MStateProcess, so _MStateProcess stays
            // IDLE. When mixerStation_PLCStateComplete later sees a connection, it reassigns
            // MStateProcess and the button turns to IDLE.
            TitleNameProcess = "ERROR";
            b_ColorProcess = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            f_ColorProcess = new SolidColorBrush(Colors.White);
            runningStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.Error;

            this.listRubberSectionFormulaModels = listRubberSectionFormulaModels;


            // One signal name for each ScaleGroupParam slot. RealTime is left empty, and ScaleType
            // is "0", unlike the "1" to "3" that the handlers below map to HostScale, DeputyScale
            // and LiquidScale.
            RubberScaleParam = new ScaleGroupParam()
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
                UploadWeighings = "RubberUploadWeighings"
            };

            // RubberStation receives CurrentWorkOrder as it stands at this moment, together with
            // the shared rubber section list. Its events drive the rubber region of this class.
            rubberScale = new RubberStation(RubberScaleParam, deviceService, CurrentWorkOrder, listRubberSectionFormulaModels);
            rubberScale.AutoComplete += new RubberStation.ScaleEventArgs(rubberScale_AutoComplete);
            rubberScale.CallComplete += new RubberStation.ScaleEventArgs(rubberScale_CallComplete);
            rubberScale.MeteringComplete += new RubberStation.ScaleEventArgs(rubberScale_MeteringComplete);
            rubberScale.DischargeComplete += new RubberStation.ScaleEventArgs(rubberScale_DischargeComplete);
            rubberScale.WeighingRecord += new RubberStation.WeighingRecordEventArgs(rubberScale_WeighingRecord);
            rubberScale.ScaleWeighingRecordBarcode += new RubberStation.WeighingRecordEventArgs(rubberScale_ScaleWeighingRecordBarcode);
            rubberScale.MiddleDischargeComplete += new RubberStation.ScaleEventArgs(rubberScale_MiddleDischargeComplete);
            rubberScale.ManualComplete += new RubberStation.ScaleEventArgs(rubberScale_ManualComplete);

            // The first mixer reading is requested only after all mixerStation handlers are
            // attached.
            mixerStation.GetUpLoadReadValue();
        }

        /// <summary>
        /// Starts production for the first queued work order when the PLC reports running. The
        /// order is: load the batch formula, mark the order being produced, start the ingredient
        /// scales, then, if a rubber scale is configured, load the rubber sections and meter the
        /// first one. A failed formula load sets IDLE and withdraws system ready; an empty queue
        /// only withdraws system ready.
        /// </summary>
        protected override void ON_PLCRunning()
        {
            try
            {
                base.ON_PLCRunning();

                if (listWorkOrders.Count > 0)
                {
                    #region

                    bool result = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                    if (result)
                    {
                        try
                        {
                            // A failure to save the being-produced state is logged and ignored, so
                            // metering still starts.
                            ON_UpdateWorkOrderState(new WorkOrderModel() { OrderState =  Convert.ToInt32(WorkOrderState.BeingProduced), WorkOrderNo = listWorkOrders[0].WorkOrderNo });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.资料错误);
                        }
                        BatchStartMetering();


                        // Rubber metering starts only when some section waits in DownloadFormula
                        // and none is in Discharge or Metering. For example, sections
                        // [DownloadFormula, DownloadFormula] put the first into Metering and
                        // publish its Section number before rubberScale.MeteringRun is called.
                        if (SystemClass.SystemSetting.RubberScaleExist)
                        {
                            if (listWorkOrders.Count > 0)
                            {
                                UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                            }
                            if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                            {
                                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                                {
                                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                                    {
                                        // The DownloadFormula count checked above guarantees this
                                        // FirstOrDefault finds an entry. The next line then finds
                                        // the entry just moved to Metering.
                                        listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                                        SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                                        rubberScale.MeteringRun();
                                    }
                                }
                            }
                        }

                        MState = AutoWeighingSystem.Business.PropertyUI.RunningState.RUNNING;


                        
                    }
                    else
                    {
                        MState = AutoWeighingSystem.Business.PropertyUI.RunningState.IDLE;
                        ON_SystemReadyOFF();
                    }

                    #endregion
                }
                else
                {
                    ON_SystemReadyOFF();
                }
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }
        }

        /// <summary>
        /// The A and B call, discharge, discharge-ready and metering overrides below add nothing to
        /// the base behaviour.
        /// </summary>
        protected override void ON_ACallOFF()
        {
            base.ON_ACallOFF();
        }

        protected override void ON_ACallON()
        {
            base.ON_ACallON();
        }

        protected override void ON_ADischargeOFF()
        {
            base.ON_ADischargeOFF();
        }

        protected override void ON_ADischargeON()
        {
            base.ON_ADischargeON();
        }

        protected override void ON_ADischargeReadyOFF()
        {
            base.ON_ADischargeReadyOFF();
        }

        protected override void ON_ADischargeReadyON()
        {
            base.ON_ADischargeReadyON();
        }

        protected override void ON_AMeteringOFF()
        {
            base.ON_AMeteringOFF();
        }

        protected override void ON_AMeteringON()
        {
            base.ON_AMeteringON();
        }

        protected override void ON_BCallOFF()
        {
            base.ON_BCallOFF();
        }

        protected override void ON_BCallON()
        {
            base.ON_BCallON();
        }

        protected override void ON_BDischargeOFF()
        {
            base.ON_BDischargeOFF();
        }

        protected override void ON_BDischargeON()
        {
            base.ON_BDischargeON();
        }

        protected override void ON_BDischargeReadyOFF()
        {
            base.ON_BDischargeReadyOFF();
        }

        protected override void ON_BDischargeReadyON()
        {
            base.ON_BDischargeReadyON();
        }

        protected override void ON_BMeteringOFF()
        {
            base.ON_BMeteringOFF();
        }

        protected override void ON_BMeteringON()
        {
            base.ON_BMeteringON();
        }

        /// <summary>
        /// 自动称量系统SEND反应
        /// </summary>
        protected override void ON_CallLocal(object ActionEventArgs)
        {
            // A local call with argument "1" drops every pending ingredient and rubber request, so
            // the next call, local or remote, is queued afresh. Other values only reach the base.
            try
            {
                base.ON_CallLocal(ActionEventArgs);
                if (ActionEventArgs.ToString() == "1")
                {
                    FeedingSelectQueue.Clear();
                    RubberFeedingQueue.Clear();
                }
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }
        }

        /// <summary>
        /// 遥控A BUTTON
        /// </summary>
        protected override void ON_CallRemote(object ActionEventArgs)
        {
            // With argument "1", opens the remote window only when the station and the process
            // button both run, the mixer is in control mode, and the mixer has passed the lowest
            // open scale section. Type 1 steps compare against rubber sections, type 2 against
            // ingredient sections. Any other argument closes the window.
            try
            {
                base.ON_CallRemote(ActionEventArgs);
                if (ActionEventArgs.ToString() == "1")
                {
                    if (runningState == AutoWeighingSystem.Business.PropertyUI.RunningState.RUNNING)
                    {
                        if (this.runningStateProcess == AutoWeighingSystem.Business.PropertyUI.RunningState.RUNNING)
                        {
                            if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                            {
                                if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 1)
                                {
                                    if (listRubberSectionFormulaModels.Count > 0)
                                    {
                                        // Takes the lowest batch among the rubber sections, then
                                        // the lowest section in that batch. For example, sections
                                        // (batch 3, section 2) and (batch 3, section 4) give
                                        // minSection 2. With the mixer at batch 3 step 3 and no
                                        // rubber request queued, the window opens.
                                        int minBatch = listRubberSectionFormulaModels.Min(batch => batch.CurrentBatch);
                                        if (SystemClass.RealTimeValue.processNotify.CurrentBatch >= minBatch)
                                        {
                                            if (listRubberSectionFormulaModels.Where(b => b.CurrentBatch == minBatch).Count() > 0)
                                            {
                                                int minSection = listRubberSectionFormulaModels.Where(b => b.CurrentBatch == minBatch).Min(s => s.Section);
                                                if (SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo > minSection)
                                                {

                                                    if (RubberFeedingQueue.Count == 0)
                                                    {
                                                        CallRemote.Dispatcher.Invoke(new Action(() =>
                                                        {
                                                            CallRemote.Show();
                                                        }));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 2)
                                {
                                    // Only the step MiddleDischargeJudge reports is used here, not
                                    // its yes/no answer. With the lowest open section 2, the mixer
                                    // at step 3 and no ingredient request queued, the window
                                    // opens.
                                    if (SystemClass.RealTimeValue.processNotify.CurrentBatch >= SystemClass.RealTimeValue.currentProductionNotify.CurrentBatch)
                                    {
                                        int AutoScaleStep = 0;
                                        MiddleDischargeJudge(out AutoScaleStep);
                                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo > AutoScaleStep)
                                        {
                                            if (FeedingSelectQueue.Count == 0)
                                            {
                                                CallRemote.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    CallRemote.Show();
                                                }));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Any argument other than "1" closes the remote window on its own dispatcher.
                    CallRemote.Dispatcher.Invoke(new Action(() =>
                    {
                        CallRemote.Close();
                    }));
                }
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 

            }
        }

        /// <summary>
        /// Continue choice from the remote window. Outside mixer control mode it returns false and
        /// changes nothing. Otherwise the running mixer step is closed and the next one written, or
        /// the batch's steps end.
        /// </summary>
        private bool CallRemote_ProcessContinueNext(object EventArgs)
        {
            if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
            {
                UpdateProcessStateAndNextProcess();

                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Local call A is handled only outside mixer control mode and with MainLocal set. The
        /// first inlet in strLineNo is queued once, and only when MiddleDischargeJudge says every
        /// scale holding the lowest open section is ready; MiddleStartDischarge then starts it. An
        /// empty strLineNo does nothing.
        /// </summary>
        protected override void ON_CallA()
        {
            base.ON_CallA();
            //　判断混炼区域的允许投料状态才下料
            if (!SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
            {
                if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (strLineNo.Length > 0)
                    {
                        if (FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]) == false)
                        {
                            int AutoScaleStep = 0;
                            if (MiddleDischargeJudge(out AutoScaleStep))
                            {
                                FeedingSelectQueue.Add(new CallSelect { LineNo = strLineNo[0] });
                                MiddleStartDischarge();
                            }
                        }
                    }
                }
            }

        }

        protected override void ON_CallB()
        {
            base.ON_CallB();
        }

        /// <summary>
        /// 像主机发送下料讯号
        /// </summary>
        private void ProcessCallHost()
        {
            // Called when a type 2 mixer step starts with ProcessContinue. In MainRemote mode it
            // queues the first inlet once and hands over to MiddleStartDischarge. That method
            // still checks readiness and requires the batch and step to match the mixer.
            try
            {
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    if (strLineNo.Length > 0)
                    {
                        if (FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]) == false)
                        {
                            FeedingSelectQueue.Add(new CallSelect { LineNo = strLineNo[0] });
                            MiddleStartDischarge();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        /// <summary>
        /// 像胶料秤发送下料讯号
        /// </summary>
        private void ProcessCallRubber()
        {
            // Rubber counterpart of ProcessCallHost for type 1 steps. In MainRemote mode it queues
            // the single "Rubber" request once and tries RubberDischargeRun. That method
            // discharges only when a section waits in MiddleDischarge at the mixer's batch and
            // step.
            try
            {
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    if (RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber") == false)
                    {
                        RubberFeedingQueue.Add(new CallSelect { LineNo = "Rubber" });
                        RubberDischargeRun();
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        protected override void ON_DischargeCompleteRun()
        {
            base.ON_DischargeCompleteRun();
        }

        protected override void ON_RemoteDischargeCompleteRun()
        {
            base.ON_RemoteDischargeCompleteRun();
        }



        #endregion

        #region 重置

        protected override void ON_Reset()
        {
            // Reset order: drop the pending rubber request, dispose the rubber scale and the
            // rubber notify, clear the shared rubber section list, then dispose the process notify
            // and its current step. An exception stops the remaining steps and is only logged.
            try
            {
                base.ON_Reset();
                
                this.RubberFeedingQueue.Clear();
                rubberScale.Dispose();
                SystemClass.RealTimeValue.currentRubberNotify.Dispose();
                listRubberSectionFormulaModels.Clear();
                SystemClass.RealTimeValue.processNotify.Dispose();
                SystemClass.RealTimeValue.processNotify.CurrentProcess.Dispose();
                
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Runs after a scale finishes metering; ScaleType "1", "2" and "3" select HostScale,
        /// DeputyScale and LiquidScale. A ScaleType with no formula entry does nothing.
        /// </summary>
        protected override void ON_ScaleMeteringComplete(string ScaleType)
        {
            try
            {
                base.ON_ScaleMeteringComplete(ScaleType);
                ScaleFormulaType sft = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (sft != null)
                {

                    // If this scale still has a section in MiddleDischarge, only the first such
                    // section is moved to MoreSectionDischargeWait and no discharge flag is
                    // written. MiddleDischargeJudge still counts that state as ready to discharge.
                    SectionFormula sf = sft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                    if (sf != null)
                    {
                        sf.meteringState = MeteringState.MoreSectionDischargeWait;

                        arrLog = new ArrayList();
                        arrLog.Add(ScaleType + "中间桶有料,磅秤等待下料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息, ScaleType);
                    }
                    else
                    {
                        switch (ScaleType)
                        {
                            case "1":
                                arrLog = new ArrayList();
                                arrLog.Add("多段主磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息, ScaleType);
                                // Reached only when none of this scale's sections is in
                                // MiddleDischarge. The scale's discharge flag is written "0";
                                // other ScaleType values write nothing.
                                HostScale.DischargeFlag("0");
                                break;
                            case "2":
                                arrLog = new ArrayList();
                                arrLog.Add("多段副磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息, ScaleType);
                                DeputyScale.DischargeFlag("0");
                                break;

                            case "3":
                                arrLog = new ArrayList();
                                arrLog.Add("多段液磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息, ScaleType);
                                LiquidScale.DischargeFlag("0");
                                break;
                        }
                    }
                }
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }
        }

        /// <summary>
        /// After a scale discharges, that scale's CheckWeighing is started. ScaleType values other
        /// than "1" to "3" only reach the base handler.
        /// </summary>
        protected override void ON_ScaleDischargeComplete(string ScaleType)
        {
            base.ON_ScaleDischargeComplete(ScaleType);
            try
            {
                switch (ScaleType)
                {
                    case "1":
                        arrLog = new ArrayList();
                        arrLog.Add("主磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息, ScaleType);
                        HostScale.CheckWeighing();
                        break;
                    case "2":
                        arrLog = new ArrayList();
                        arrLog.Add("副磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息, ScaleType);
                        DeputyScale.CheckWeighing();
                        break;
                    case "3":
                        arrLog = new ArrayList();
                        arrLog.Add("液磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息, ScaleType);
                        LiquidScale.CheckWeighing();
                        break;

                }
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }
        }

        /// <summary>
        /// After a scale's middle check, the scale is told to meter again (MeteringFlag "1") only
        /// if it still has sections in DownloadFormula. MiddleStartDischarge runs in every case, so
        /// a ready section can still go to the mixer when the scale has nothing left to meter.
        /// </summary>
        protected override void ON_ScaleMiddleCheckComplete(string ScaleType)
        {
            base.ON_ScaleMiddleCheckComplete(ScaleType);
            try
            {
                ScaleFormulaType sft = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (sft != null)
                {
                    if (sft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.DownloadFormula).Count() > 0)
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

                MiddleStartDischarge();
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }

        }

        #endregion

        #region middleDishcarge
        /// <summary>
        /// 判断 所有物料完成后 开始排料
        /// </summary>
        private void MiddleStartDischarge()
        {
            // Decides whether the lowest open section can go to the mixer now. With a queued
            // request, MainRemote mode also needs the work order batch and section to equal the
            // mixer's batch and step (for example, batch 4 section 2 against mixer batch 4 step
            // 2); otherwise the discharge starts at once. With no request, only the A
            // discharge-ready light is turned on.
            try
            {
                int AutoScaleStep = 0;
                if (MiddleDischargeJudge(out AutoScaleStep))
                {
                    // Saves the step into the inherited AutoScaleStep, which the local out
                    // variable shadows. ON_ScaleMiddleDischargeComplete later reads it to know
                    // which section must finish.
                    this.AutoScaleStep = AutoScaleStep;
                    if (FeedingSelectQueue.Count > 0)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("主磅当前批次:{0},工艺当前批次：{1}", CurrentWorkOrder.CurrentBatch, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                        arrLog.Add(string.Format("主磅当前段:{0},工艺当前段：{1}", AutoScaleStep, SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息, "process");

                        if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                        {
                            if (CurrentWorkOrder.CurrentBatch == SystemClass.RealTimeValue.processNotify.CurrentBatch && SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo == AutoScaleStep)
                            {
                                MainSacleMiddleDischarge(AutoScaleStep);
                            }
                        }
                        else
                        {
                            MainSacleMiddleDischarge(AutoScaleStep);
                        }
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("没有排料讯号");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息);
                        if (SystemClass.RealTimeValue.lightsNotify.ADischargeReady == false)
                        {
                            this.ON_ADischargeReadyON();
                        }
                    }
                }
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }


        }

        /// <summary>
        /// 主磅副磅液体开始排料
        /// </summary>
        /// <param name="Step">排料段</param>
        private void MainSacleMiddleDischarge(int Step)
        {
            // Starts the middle discharge on every auto-discharge scale that has a section
            // numbered Step. Each scale gets its own BackgroundWorker. It waits the section's
            // Interval in seconds (Interval 3 sleeps 3000 ms), then starts only if that scale's
            // isMiddleDischarge flag is still false, so a running discharge is not restarted. The
            // loop does not wait for the workers.
            try
            {
                foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (item.listSectionFormulas != null)
                    {
                        SectionFormula itemSf = item.listSectionFormulas.Where(sec => sec.Section == Step).FirstOrDefault();
                        if (itemSf != null)
                        {
                            switch (item.FormulaType)
                            {
                                case "1":
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += (send, args) =>
                                        {
                                            // Runs on the worker thread, so the delay does not
                                            // block the UI. itemSf is declared inside the loop, so
                                            // each worker uses its own section's Interval.
                                            System.Threading.Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add(string.Format("主磅中间桶排料启动"));
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.磅秤讯息);
                                            if (SystemClass.RealTimeValue.HostRealTimeValue.isMiddleDischarge == false)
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
                                case "2":
                                    using (BackgroundWorker b1 = new BackgroundWorker())
                                    {
                                        b1.DoWork += (send, args) =>
                                        {
                                            System.Threading.Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add(string.Format("副磅中间桶排料启动"));
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.磅秤讯息);
                                            if (SystemClass.RealTimeValue.DeputyRealTimeValue.isMiddleDischarge == false)
                                            {
                                                DeputyScale.MiddleDischargeStartRun();
                                            }
                                            args.Result = 0;
                                        };
                                        b1.RunWorkerCompleted += (send, args) =>
                                        {
                                            b1.Dispose();
                                        };
                                        b1.RunWorkerAsync();
                                    }
                                    break;
                                case "3":
                                    using (BackgroundWorker b3 = new BackgroundWorker())
                                    {
                                        b3.DoWork += (send, args) =>
                                        {
                                            System.Threading.Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add(string.Format("液磅中间桶排料启动"));
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.磅秤讯息);
                                            if (SystemClass.RealTimeValue.LiquidRealTimeValue.isMiddleDischarge == false)
                                            {
                                                LiquidScale.MiddleDischargeStartRun();
                                            }
                                            args.Result = 0;
                                        };
                                        b3.RunWorkerCompleted += (send, args) =>
                                        {
                                            b3.Dispose();
                                        };
                                        b3.RunWorkerAsync();
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Turned on once per call, not per scale, and before the delayed starts above have
                // run.
                if (SystemClass.RealTimeValue.lightsNotify.ADischarge == false)
                {
                    this.ON_ADischargeON();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        /// <summary>
        /// 读取目前是否可以开始排料
        /// </summary>
        /// <param name="Step">最小未完成段</param>
        /// <returns>是否可以排料</returns>
        private bool MiddleDischargeJudge(out int Step)
        {
            // Reports in Step the lowest section number not yet MiddleDischargeComplete across all
            // auto-discharge scales. Returns true only if every scale with that section holds it
            // in MiddleDischarge or MoreSectionDischargeWait. For example, host section 2 in
            // MiddleDischarge and liquid section 2 in Metering give Step 2 and false. When every
            // section is complete, Step is 0 and the result is true; an exception returns false.
            bool result = true;
            int mSection = 0;
            try
            {
                // Stays true until some scale contributes an open section, so mSection starts from
                // a real minimum rather than from its initial 0.
                bool isFirstScaleType = true;
                foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (item.listSectionFormulas != null)
                    {
                        if (isFirstScaleType)
                        {
                            if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                            {
                                mSection = item.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Min(s => s.Section);
                                isFirstScaleType = false;
                            }
                        }
                        else
                        {
                            if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                            {
                                int tSection = item.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Min(s => s.Section);
                                if (tSection < mSection)
                                {
                                    mSection = tSection;
                                }
                            }
                        }
                    }
                }
                // Scales with no section numbered mSection are skipped, so they never make the
                // answer false.
                if (isFirstScaleType == false)
                {
                    foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        if (item.listSectionFormulas != null)
                        {
                            SectionFormula sf = item.listSectionFormulas.Where(sec => sec.Section == mSection).FirstOrDefault();
                            if (sf != null)
                            {
                                if (sf.meteringState != MeteringState.MiddleDischarge && sf.meteringState != MeteringState.MoreSectionDischargeWait)
                                {
                                    result = false;
                                }
                            }
                        }
                    }
                }


                Step = mSection;
                return result;
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
                Step = mSection;
                return false;
            }
        }

        protected override void ON_ScaleMiddleDischargeComplete(string ScaleType)
        {
            // Runs each time one scale finishes a middle discharge. The section in AutoScaleStep
            // counts as done only when every auto-discharge scale has it MiddleDischargeComplete.
            // Then the A discharge lights go off, pending inlet requests are cleared and the base
            // discharge-complete handshake runs. ALLScaleDischargeComplete is called either way,
            // with that finding.
            base.ON_ScaleMiddleDischargeComplete(ScaleType);
            try
            {
                bool localDischargeComplete = true;
                foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    // For example, with AutoScaleStep 2, host section 2 complete and liquid
                    // section 2 still in MiddleDischarge, the result stays false until the liquid
                    // scale reports.
                    if (item.listSectionFormulas.Where(sms => sms.Section == this.AutoScaleStep && !(sms.meteringState == MeteringState.MiddleDischargeComplete)).Count() > 0)
                    {
                        localDischargeComplete = false;
                        break;
                    }
                }

                if (localDischargeComplete)
                {
                    //将灯号调整为不按亮
                    if (SystemClass.RealTimeValue.lightsNotify.ADischarge == true)
                    {
                        this.ON_ADischargeOFF();
                    }
                    if (SystemClass.RealTimeValue.lightsNotify.ADischargeReady == true)
                    {
                        this.ON_ADischargeReadyOFF();
                    }

                    arrLog = new ArrayList();
                    arrLog.Add("一段排料完成");
                    arrLog.Add("执行排料完成交握讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息);



                    // Emptying the queue lets the next call for the same inlet be queued.
                    FeedingSelectQueue.Clear();
                    ON_DischargeCompleteRun();
                }
                ALLScaleDischargeComplete(localDischargeComplete);
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }

        }
        #endregion

        #region 排料完


        
        /// <summary>
        /// 确认是否都已完成排料,需要正确计算投料段，若PLC发出其他投料段包含此次相同投料口号但秤磅已完成，系统会假设没有实际烧料动作
        /// </summary>
        /// <param name="disChargeComplete">当段是否排料完成</param>
        private void ALLScaleDischargeComplete(bool disChargeComplete)
        {
            // The batch counts as done only when all sections of all auto-discharge scales are
            // MiddleDischargeComplete. A done batch is recorded with its summed weight, and the
            // order is either closed or given its next batch formula. Otherwise, scales that are
            // idle apart from a Discharge section are told to discharge. Finally, a finished
            // section advances the mixer in MainRemote mode.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("本地排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息);



                // For example, host details of 12.5 and 3.0 plus a liquid detail of 1.2 give 16.7.
                // The loop stops at the first scale with an open section; that partial sum is then
                // unused because batchLocalComplete is false.
                decimal ClearBatchWeight = 0;
                bool batchLocalComplete = true;
                foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                    {
                        batchLocalComplete = false;
                        break;
                    }
                    else
                    {
                        foreach (SectionFormula sf in item.listSectionFormulas)
                        {
                            ClearBatchWeight += sf.listFormulaDetails.Sum(av => av.ActualValue);
                        }
                    }
                }

                if (batchLocalComplete)
                {
                    #region  更新工单
                    // 注解工单完成批次


                    WorkOrderCompletionModel workOrderCompletionModel = new WorkOrderCompletionModel();
                    workOrderCompletionModel.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    workOrderCompletionModel.Batch = CurrentWorkOrder.CurrentBatch;
                    workOrderCompletionModel.BatchWeight = ClearBatchWeight;
                    // The batch's work order, number and weight are recorded before the
                    // finish-batch count is saved.
                    AddWorkOrderCompletion(workOrderCompletionModel);

                    if (listWorkOrders.Count > 0)
                    {
                        bool result = false;
                        try
                        {
                            // A failed save of the finish batch is only logged. The in-memory
                            // first order below still gets the new batch number.
                            result = b_WorkOrder.UpdateWorkOrderFinishBatch(new WorkOrderModel() { FinishBatchNum = CurrentWorkOrder.CurrentBatch, WorkOrderNo = CurrentWorkOrder.WorkOrderNo });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.资料错误);
                        }
                        //更新WorkOrder Model 实际批次

                        listWorkOrders[0].CurrentBatch = CurrentWorkOrder.CurrentBatch;
                    }

                    #endregion

                    #region 更新批次跟状态


                    // FinishBatch is the last batch of this run. The saved state is Finish when
                    // FinishBatch reaches Batch or the order is marked complete, and Issued
                    // otherwise. For example, FinishBatch 5, Batch 10 and not complete saves
                    // Issued. Save errors are only logged.
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        try
                        {
                            bool result = b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel() { 
                                OrderState =  Convert.ToInt32(CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? WorkOrderState.Finish :
                                       CurrentWorkOrder.isComplete ? WorkOrderState.Finish : WorkOrderState.Issued), WorkOrderNo = CurrentWorkOrder.WorkOrderNo 
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.资料错误);
                        }


                        arrLog = new ArrayList();
                        arrLog.Add("PC Ready 讯号 OFF 启动");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息);


                    }
                    else
                    {
                        // 读取工作单中下一个投料配方
                        if (listWorkOrders.Count > 0)
                        {
                            // Not yet the last batch: load the next batch formula for the first
                            // queued order and restart metering on the scales with DownloadFormula
                            // sections.
                            bool result = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                            if (result)
                            {
                                BatchStartMetering();
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    #region 段序完成问题
                    // A scale with any section in MoreSectionDischargeWait, MiddleDischarge or
                    // MiddleChecking is left alone. A scale with none of those but a section in
                    // Discharge gets DischargeFlag "0".
                    foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        if (item.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.MoreSectionDischargeWait || sms.meteringState == MeteringState.MiddleDischarge || sms.meteringState == MeteringState.MiddleChecking).Count() > 0)
                        {
                        }
                        else
                        {
                            if (item.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.Discharge).Count() > 0)
                            {
                                switch (item.FormulaType)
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
                    #endregion
                }
                //当段排料完成时更新制程
                if (disChargeComplete)
                {
                    // Only a finished section moves the mixer on here, and only in MainRemote
                    // mode.
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                    {
                        UpdateProcessStateAndNextProcess();
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }
        #endregion

        #region 网络请求等待中或机台System Fail 重置放料flag

        /// <summary>
        /// The system-ready, work-batch and work-order-state overrides below only defer to the base
        /// class.
        /// </summary>
        protected override void ON_SystemReadyOFF()
        {
            base.ON_SystemReadyOFF();
        }
        protected override void ON_UpdateWorkBatch()
        {
            base.ON_UpdateWorkBatch();

        }

        protected override void ON_UpdateWorkOrderState(WorkOrderModel workOrderModel)
        {
            base.ON_UpdateWorkOrderState(workOrderModel);
        }


        #endregion

        #region SQL
        /// <summary>
        /// 获取密练工单、制程详情
        /// </summary>
        /// <param name="strLineNo">投料口号</param>
        protected override void GetWorkOrder(string[] strLineNo)
        {
            // After the base fills listWorkOrders, reads the mixer steps of all those orders in
            // the configured language. processNotify is then seeded from the first order: its
            // number, StartBatch as the current batch, FinishBatch as the last batch, and table 0
            // as the step list. With no orders or no table, processNotify keeps its previous
            // values.
            try
            {
                base.GetWorkOrder(strLineNo);
                if (listWorkOrders.Count > 0)
                {
                    DataSet ds = this.b_Process.GetWorkOrderMixerProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(), SystemClass.SystemSetting.Language);
                    if (ds.Tables.Count > 0)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            SystemClass.RealTimeValue.processNotify.WorkOrderNo = listWorkOrders[0].WorkOrderNo;
                            SystemClass.RealTimeValue.processNotify.CurrentBatch = listWorkOrders[0].StartBatch;
                            SystemClass.RealTimeValue.processNotify.Batch = listWorkOrders[0].FinishBatch;
                            SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails = this.chWorkOrderProcessNotify.ConvertToList(ds.Tables[0]);
                        }
                    }
                }
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }
        }


        /// <summary>
        ///更新批次配方、批次值
        /// </summary>
        /// <param name="LineNo">投料口号</param>
        protected override bool UpdateCurrentBatchFormula(string LineNo)
        {
            // Returns the base result. Callers here start metering only when it is true.
            return base.UpdateCurrentBatchFormula(LineNo);
        }

        protected override bool UpdateCurrentBatchRubberFormula(string WorkOrderNo)
        {
            return base.UpdateCurrentBatchRubberFormula(WorkOrderNo);
        }

        /// <summary>
        /// Writes MeteringFlag "1" to each auto-discharge scale that still has a section in
        /// DownloadFormula. If no scale was started, including when the formula list is empty,
        /// system ready is withdrawn.
        /// </summary>
        private void BatchStartMetering()
        {
            bool isStart = false;
            foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
            {
                if (item.listSectionFormulas != null && item.listSectionFormulas.Where(ms => ms.meteringState == MeteringState.DownloadFormula).Count() > 0)
                {

                    // isStart is set only inside a case, so a FormulaType outside "1" to "3"
                    // neither starts a scale nor counts as started.
                    switch (item.FormulaType)
                    {
                        case "1":
                            isStart = true;
                            HostScale.MeteringFlag("1");
                            arrLog = new ArrayList();
                            arrLog.Add("Write 主磅计量旗标 1(通知PLC下载新的配方)");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息);
                            break;
                        case "2":
                            isStart = true;
                            DeputyScale.MeteringFlag("1");
                            arrLog = new ArrayList();
                            arrLog.Add("Write 副磅计量旗标 1(通知PLC下载新的配方)");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息);
                            break;
                        case "3":
                            isStart = true;
                            LiquidScale.MeteringFlag("1");
                            arrLog = new ArrayList();
                            arrLog.Add("Write 液磅计量旗标 1(通知PLC下载新的配方)");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息);
                            break;
                    }
                }
            }
            if (!isStart)
            {
                this.ON_SystemReadyOFF();
            }
        }


        /// <summary>
        /// UpdateWorkerProcess, AddWorkOrderCompletion, UpdateFormulaDetail and
        /// UpdateWorkOrderBatch below only defer to the base class.
        /// </summary>
        protected override bool UpdateWorkerProcess(string WorkderOrderNo)
        {
            return base.UpdateWorkerProcess(WorkderOrderNo);
        }

        // completeBatch
        protected override void AddWorkOrderCompletion(WorkOrderCompletionModel workOrderCompletionModel)
        {
            base.AddWorkOrderCompletion(workOrderCompletionModel);
        }

        public override bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            return base.UpdateFormulaDetail(strWorkOrderNO);
        }

        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            return base.UpdateWorkOrderBatch(strWorkOrderNO, Batch, isComplete);
        }

        #endregion

        #region Rubber scale

        /// <summary>
        /// The upload and call setters below pass each value to rubberScale's H_RubberUpLoad or
        /// H_RubberCall object before storing it in the base; reading returns the base value.
        /// rubberScale must already exist when these are set.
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
        /// Rubber_AUTO and Rubber_MANUAL add nothing to the base.
        /// </summary>
        protected override bool Rubber_AUTO
        {
            get
            {
                return base.Rubber_AUTO;
            }
            set
            {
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
                base.Rubber_MANUAL = value;
            }
        }
        /// <summary>
        /// The two laser setters copy the value into currentRubberNotify before storing it in the
        /// base.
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

        /// <summary>
        /// Acts only when RubberFeedingQueue holds the request and a rubber section waits in
        /// MiddleDischarge. In MainRemote mode that section must match the mixer's batch and step
        /// (for example, section 2 of batch 4 with the mixer at batch 4 step 2); otherwise it
        /// starts at once. isMiddleDischarge is set after the start and cleared in
        /// rubberScale_MiddleDischargeComplete.
        /// </summary>
        private void RubberDischargeRun()
        {
            try
            {
                if (RubberFeedingQueue.Count > 0)
                {
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.MiddleDischarge).Count() > 0)
                    {
                        SectionFormula sf = listRubberSectionFormulaModels.Where(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                        if (sf != null)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("胶料当前批次:{0},工艺当前批次：{1}", sf.CurrentBatch, SystemClass.RealTimeValue.processNotify.CurrentBatch));
                            arrLog.Add(string.Format("胶料当前段:{0},工艺当前段：{1}", sf.Section, SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.磅秤讯息, "process");

                            if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                            {
                                if (SystemClass.RealTimeValue.processNotify.CurrentBatch == sf.CurrentBatch && SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo == sf.Section)
                                {
                                    rubberScale.MiddleDischargeRun();
                                    SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                                }
                            }
                            else
                            {
                                rubberScale.MiddleDischargeRun();
                                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        /// <summary>
        /// Handles a local rubber call only outside mixer control mode and with MainLocal set. When
        /// a section waits in MiddleDischarge, the "Rubber" request is queued once and
        /// RubberDischargeRun is tried.
        /// </summary>
        void rubberScale_CallComplete(string ScaleType)
        {
            try
            {
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode == false)
                {
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        //发送呼叫讯号
                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.MiddleDischarge).Count() > 0)
                        {
                            SectionFormula sf = listRubberSectionFormulaModels.Where(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                            if (sf != null)
                            {
                                if (RubberFeedingQueue.Select(ln => ln.LineNo).Contains("Rubber") == false)
                                {
                                    RubberFeedingQueue.Add(new CallSelect { LineNo = "Rubber" });
                                    RubberDischargeRun();
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        /// <summary>
        /// Starts rubber metering anew. Old sections are cleared, the rubber batch restarts at the
        /// work order's StartBatch, and the sections of the first queued order are reloaded. The
        /// first DownloadFormula section is metered only if no section is already Metering.
        /// </summary>
        void rubberScale_AutoComplete(string ScaleType)
        {
            try{
            //清除上次批次段序
            listRubberSectionFormulaModels.Clear();
            SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentWorkOrder.StartBatch;
            //抓取目前混炼该批次配方分段
            if (listWorkOrders.Count > 0)
            {
                UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
            }
            if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
            {
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                {
                    //下载中的拌料改为开始计量
                    listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                    SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                    //开始计量
                    rubberScale.MeteringRun();
                }
            }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        /// <summary>
        /// A manual rubber completion matters only during a type 1 mixer step. The rubber request
        /// is dropped and, in MainRemote mode, the mixer moves to its next step.
        /// </summary>
        void rubberScale_ManualComplete(string ScaleType)
        {
            try
            {
            if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 1)
            {
                //处理完毕 CLEAR
                this.RubberFeedingQueue.Clear();
                //发出通知是否更新制成完成并至下一低歩
                if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                {
                    UpdateProcessStateAndNextProcess();
                }
            }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }

        }

        /// <summary>
        /// After a rubber discharge, a pending request is tried first. If sections still wait in
        /// DownloadFormula and none is in Discharge, the first goes to Metering. With none waiting
        /// and CurrentRubberBatch below FinishBatch, the next batch's sections are loaded and the
        /// same check starts the first one; at the final batch nothing more starts.
        /// </summary>
        void rubberScale_DischargeComplete(string ScaleType)
        {
            try
            {
                RubberDischargeRun();

                if (listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                {
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                    {
                        listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                        SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                        //开始计量
                        rubberScale.MeteringRun();
                    }
                }
                else
                {//更改批次
                    if (SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch < SystemClass.RealTimeValue.currentRubberNotify.FinishBatch)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                        {
                            if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                            {
                                listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                                SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                                rubberScale.MeteringRun();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }



        }

        /// <summary>
        /// The rubber scale discharges after metering only when no section is in MiddleDischarge.
        /// Otherwise it waits, and rubberScale_MiddleDischargeComplete starts the Discharge section
        /// later.
        /// </summary>
        void rubberScale_MeteringComplete(string ScaleType)
        {
            try
            {
                //中间桶判定
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.MiddleDischarge).Count() > 0)
                {
                }
                else
                {
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() > 0)
                    {
                        rubberScale.DischargeRun();
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }

        }

        /// <summary>
        /// Clears the rubber request and flag, then advances the mixer in MainRemote mode if a
        /// section was in MiddleDischarge. That check must run before RemoveAll drops the
        /// MiddleDischarge sections, or it would never find one. A section waiting in Discharge is
        /// then started.
        /// </summary>
        void rubberScale_MiddleDischargeComplete(string ScaleType)
        {
            try
            {
                this.RubberFeedingQueue.Clear();
                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = false;

                //发出通知是否更新制成完成并至下一低歩
                SectionFormula sf = listRubberSectionFormulaModels.Where(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                if (sf != null)
                {
                    if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                    {
                        UpdateProcessStateAndNextProcess();
                    }
                }



                listRubberSectionFormulaModels.RemoveAll(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge);
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() > 0)
                {
                    rubberScale.DischargeRun();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }

        }

        /// <summary>
        /// Rubber scale weighing records go through the shared AddWeighingRecord.
        /// </summary>
        void rubberScale_WeighingRecord(string ScaleType, List<AutoScale.Model.AWS.WeighingRecordModel> listWeighingRecordModels)
        {
            AddWeighingRecord(listWeighingRecordModels);
        }

        void rubberScale_ScaleWeighingRecordBarcode(string ScaleType, List<AutoScale.Model.AWS.WeighingRecordModel> listWeighingRecordModels)
        {
            // Only the first record is passed on; an empty list passes null.
            AddWeighingRealTimeValue(listWeighingRecordModels.FirstOrDefault());
        }

        #endregion

        #region 制程串联

        /// <summary>
        /// Acts only while the station itself is RUNNING and follows the state on the button
        /// (runningStateProcess). From IDLE it copies the work order into processNotify, goes to
        /// Ready and tries to start the mixer. Ready cancels back to IDLE, and RUNNING opens the
        /// mixer chart. Other states do nothing.
        /// </summary>
        private void btnProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any click cancels a pending pause-cancel, so a later reset completion does not
                // end the batch's steps.
                isMixerPasuse = false;
                if (runningState == AutoWeighingSystem.Business.PropertyUI.RunningState.RUNNING)
                {
                    switch (runningStateProcess)
                    {
                        case AutoWeighingSystem.Business.PropertyUI.RunningState.IDLE:
                            SystemClass.RealTimeValue.processNotify.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                            SystemClass.RealTimeValue.processNotify.CurrentBatch = CurrentWorkOrder.StartBatch;
                            SystemClass.RealTimeValue.processNotify.Batch = CurrentWorkOrder.FinishBatch;
                            MStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.Ready;
                            // Starting needs no mixer alarm, plus motor running, top ram up,
                            // feeding door open, discharge door closed and control mode, plus
                            // either ReverseOrFallen or the discharge door lock. With an alarm
                            // present, the button stays in Ready and no flag is raised.
                            if (SystemClass.RealTimeValue.MachineAlarm.MixerCommunicationAbnormal == false && SystemClass.RealTimeValue.MachineAlarm.MixerCurrentTooHigh == false
                                && SystemClass.RealTimeValue.MachineAlarm.MixerDischargeGateAbnormal == false && SystemClass.RealTimeValue.MachineAlarm.MixerDischargeGateBoltAbnormal == false
                                && SystemClass.RealTimeValue.MachineAlarm.MixerRubberFeedingGateAbnormal == false && SystemClass.RealTimeValue.MachineAlarm.MixerTemperatureTooHigh == false
                                && SystemClass.RealTimeValue.MachineAlarm.MixerTopRamAbnormal == false)
                            {
                                if (SystemClass.RealTimeValue.mixerStateNotify.HostMotorRun == true && SystemClass.RealTimeValue.mixerStateNotify.TopRamUpEnough == true && SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorOpenEnough == true
                                    && SystemClass.RealTimeValue.mixerStateNotify.CloseDischargeDoorEnough == true && SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                                {

                                    if (SystemClass.RealTimeValue.mixerStateNotify.ReverseOrFallen)
                                    {
                                        MStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.RUNNING;
                                        ProcessInit();
                                    }
                                    else
                                    {
                                        if (SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorLockEnough)
                                        {
                                            MStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.RUNNING;
                                            ProcessInit();
                                        }
                                        else
                                        {
                                            // Only the lock alarm is raised here; every other
                                            // condition has already passed.
                                            SystemClass.RealTimeValue.MachineAlarm.MixerAdvanceNotPlace = !SystemClass.RealTimeValue.mixerStateNotify.DischargeDoorLockEnough;
                                        }
                                    }

                                }
                                else
                                {
                                    // Each unmet condition raises its alarm flag, and each met one
                                    // clears it. The button stays in Ready; clicking again clears
                                    // these five flags and returns to IDLE.
                                    SystemClass.RealTimeValue.MachineAlarm.MixerHostMotorStop = !SystemClass.RealTimeValue.mixerStateNotify.HostMotorRun;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = !SystemClass.RealTimeValue.mixerStateNotify.TopRamUpEnough;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = !SystemClass.RealTimeValue.mixerStateNotify.FeedingDoorOpenEnough;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = !SystemClass.RealTimeValue.mixerStateNotify.CloseDischargeDoorEnough;
                                    SystemClass.RealTimeValue.MachineAlarm.MixerControlMode = !SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode;
                                }
                            }
                            break;


                        case AutoWeighingSystem.Business.PropertyUI.RunningState.Ready:

                            SystemClass.RealTimeValue.MachineAlarm.MixerHostMotorStop = false;
                            SystemClass.RealTimeValue.MachineAlarm.MixerTopRamUpNoEnough = false;
                            SystemClass.RealTimeValue.MachineAlarm.MixerFeedingDoorNoOpenEnough = false;
                            SystemClass.RealTimeValue.MachineAlarm.MixerDischargeDoorNoOPenEnough = false;
                            SystemClass.RealTimeValue.MachineAlarm.MixerControlMode = false;

                            MStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.IDLE;
                            break;
                        case AutoWeighingSystem.Business.PropertyUI.RunningState.RUNNING:
                            #region 工艺仿真
                            try
                            {
                                this.mc.Dispatcher.Invoke(new Action(() =>
                                {
                                    this.mc.Show();
                                }));
                            }
                            catch (Exception ce)
                            {
                                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误);
                            }
                            #endregion
                            break;
                        case AutoWeighingSystem.Business.PropertyUI.RunningState.Pause:
                            break;
                        case AutoWeighingSystem.Business.PropertyUI.RunningState.MANUAL:

                            break;
                        case AutoWeighingSystem.Business.PropertyUI.RunningState.Error:

                            break;

                    }
                }

            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }
        }

        /// <summary>
        /// Marks the first pending step as running and writes it to the mixer. If no step is
        /// pending, nothing is written and the mixer chain does not start.
        /// </summary>
        private void ProcessInit()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机初始化完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
                if (UpdateCurrentProcessStep())
                {
                    if (mixerStation != null)
                    {
                        mixerStation.WriteProcess();
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        /// <summary>
        /// When the connection is lost, the button shows ERROR and is disabled, but _MStateProcess
        /// keeps the requested state. When the connection returns while ERROR is shown, reassigning
        /// MStateProcess to itself reruns the setter, which repaints the stored state and resets
        /// runningStateProcess.
        /// </summary>
        private void mixerStation_PLCStateComplete(bool isConnection)
        {
            //读取网络连线状态
            //出错 ERROR
            try
            {
                if (isConnection)
                {
                    if (runningStateProcess == AutoWeighingSystem.Business.PropertyUI.RunningState.Error)
                    {
                        MStateProcess = MStateProcess;
                    }
                }
                else
                {
                    if (runningStateProcess != AutoWeighingSystem.Business.PropertyUI.RunningState.Error)
                    {
                        if (btnProcess != null)
                        {
                            btnProcess.Dispatcher.Invoke(new Action(() =>
                            {
                                TitleNameProcess = "ERROR";
                                runningStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.Error;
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
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }

        }

        /// <summary>
        /// The end of a batch's steps is handled in MixerProcessEnd.
        /// </summary>
        void mixerStation_ProcessEndComplete(string ScaleType)
        {
            MixerProcessEnd();
        }
        /// <summary>
        /// Each started step acts by its type. Type 1 calls the rubber scale and type 2 the
        /// ingredient scales when the step says ProcessContinue; both drop their request and move
        /// on when it says ProcessSkip. Types 3 to 10 move on at once when ProcessNone or
        /// ProcessSkip. Other combinations wait for another handler to call
        /// UpdateProcessStateAndNextProcess.
        /// </summary>
        void mixerStation_ProcessStartComplete(string ScaleType)
        {
            try
            {


                // A mixer reading is requested at every step start.
                mixerStation.GetUpLoadReadValue();

                switch (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type)
                {
                    case 1:
                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == AutoWeighingSystem.Business.PropertyUI.ProcessExecute.ProcessContinue)
                        {
                            ProcessCallRubber();
                        }
                        else if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == AutoWeighingSystem.Business.PropertyUI.ProcessExecute.ProcessSkip)
                        {
                            //跳过投料动作
                            this.RubberFeedingQueue.Clear();
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                    case 2:
                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == AutoWeighingSystem.Business.PropertyUI.ProcessExecute.ProcessContinue)
                        {
                            ProcessCallHost();
                        }
                        else if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == AutoWeighingSystem.Business.PropertyUI.ProcessExecute.ProcessSkip)
                        {
                            //跳过投料动作
                            this.FeedingSelectQueue.Clear();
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
                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == AutoWeighingSystem.Business.PropertyUI.ProcessExecute.ProcessNone || SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute == AutoWeighingSystem.Business.PropertyUI.ProcessExecute.ProcessSkip)
                        {
                            UpdateProcessStateAndNextProcess();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        /// <summary>
        /// Once parameters and command are written to the mixer, the step is started with
        /// ProcessStartRun; write errors are only logged.
        /// </summary>
        void mixerStation_ProcessWriteComplete(string ScaleType)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(string.Format("{0},{1}:密炼机参数及命令写入完成", SystemClass.RealTimeValue.processNotify.CurrentProcess.Type,
                                   SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessMassage));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
                if (mixerStation != null)
                {
                    mixerStation.ProcessStartRun();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }


        }

        /// <summary>
        /// Only logs that the continue command finished.
        /// </summary>
        void mixerStation_ProcessContinueComplete(string ScaleType)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机工艺继续执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        void mixerStation_ProcessCancelComplete(string ScaleType)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机工艺取消执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }


        /// <summary>
        /// Continue choice from the pause window, honoured only in mixer control mode. The step is
        /// marked ProcessContinue before ProcessContinueRun is sent. Returns true when it acted and
        /// false otherwise.
        /// </summary>
        private bool mixerPasuse_ProcessContinue(object EventArgs)
        {
            try
            {
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("密炼机工艺继续");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
                    SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute = AutoWeighingSystem.Business.PropertyUI.ProcessExecute.ProcessContinue;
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
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
                return false;
            }

        }

        /// <summary>
        /// Skip choice from the pause window, honoured only in mixer control mode. The step is
        /// marked ProcessSkip, then ProcessCancelRun is sent. mixerStation_ProcessStartComplete
        /// moves on from a skipped step of any type.
        /// </summary>
        private bool mixerPasuse_ProcessSkip(object EventArgs)
        {
            try
            {
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("密炼机工艺取消");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
                    SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute = AutoWeighingSystem.Business.PropertyUI.ProcessExecute.ProcessSkip;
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
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
                return false;
            }
        }

        /// <summary>
        /// Starts the cancel chain. isMixerPasuse is set and the step marked ProcessCancel before
        /// MixerResetSignalRun. The reset-signal completion asks for ProcessResetRun, and the reset
        /// completion then sees isMixerPasuse and ends the batch's steps with ProcessEndRun.
        /// Outside control mode only a log line is written.
        /// </summary>
        bool mixerPasuse_ProcessCancel(object EventArgs)
        {

            try
            {
                if (SystemClass.RealTimeValue.mixerStateNotify.MixerControlMode)
                {
                    isMixerPasuse = true;
                    arrLog = new ArrayList();
                    arrLog.Add("密炼机工艺取消，密炼机复归");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
                    if (mixerStation != null)
                    {
                        SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute = AutoWeighingSystem.Business.PropertyUI.ProcessExecute.ProcessCancel;
                        mixerStation.MixerResetSignalRun();
                    }
                    return true;

                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("取消工艺必须在工控状态下，本空状态下无法取消工艺");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
                    return false;

                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
                return false;
            }
        }

        /// <summary>
        /// A mixer pause opens the pause window on the window's own dispatcher.
        /// </summary>
        void mixerStation_ProcessPauseComplete(string ScaleType)
        {
            try
            {
                this.mixerPasuse.Dispatcher.Invoke(new Action(() =>
                       {

                           this.mixerPasuse.Show();
                       }));
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }

        /// <summary>
        /// A reset from here does not set isMixerPasuse, so the reset completion normally only
        /// logs. The button returns to IDLE at once, without waiting for that completion.
        /// </summary>
        public override void ON_MixerReset()
        {
            mixerStation.ProcessResetRun();
            MStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.IDLE;
        }

        /// <summary>
        /// Ends the batch's steps only when the reset came from the pause window's cancel. The flag
        /// is cleared first, so a second reset completion does nothing more.
        /// </summary>
        void mixerStation_ProcessResetComplete(string ScaleType)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机复归完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
                if (isMixerPasuse)
                {
                    isMixerPasuse = false;
                    if (mixerStation != null)
                    {
                        mixerStation.ProcessEndRun();
                    }
                }
            }
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }
        }

        /// <summary>
        /// Every reset-signal completion requests a mixer reset; in this class only the pause
        /// window's cancel sends that signal.
        /// </summary>
        void mixerStation_MixerResetSignalComplete(string ScaleType)
        {
            try
            {
                //混练机发出旗标复归讯号完成通知，做密炼机复归
                arrLog = new ArrayList();
                arrLog.Add("密炼机交握讯号复归完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
                if (mixerStation != null)
                {
                    mixerStation.ProcessResetRun();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }

        }

        /// <summary>
        /// 更新当前工艺开始为FALSE
        /// </summary>
        private bool UpdateCurrentProcessComplete()
        {
            // Moves every step row in state 10, which UpdateCurrentProcessStep gives the step it
            // starts, to state 20. Returns true whenever the list has rows, even if none was in
            // 10. The shown process is refreshed in every case that does not throw.
            bool result = false;
            try
            {
                if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails != null)
                {
                    if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                    {
                        AutoWeighingSystem.Business.PropertyUI.WorkOrderProcessNotify workOrderProcessNotify = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).FirstOrDefault();
                        if (workOrderProcessNotify != null)
                        {
                            SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).ToList().ForEach(pss => pss.ProcessState = 20);
                        }
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
                //更新显示值
                SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
            }
            catch (Exception e)
            {
                result = false;
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }

            return result;
        }

        private bool CurrentProcessIsEnd()
        {
            // True only when the step list has rows and none of them is in state 0 or 10. For
            // example, states [20, 20, 0] give false and [20, 20, 20] give true. A null or empty
            // list gives false.
            bool result = false;
            try
            {
                if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails != null)
                {
                    if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                    {
                        if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0 || ps.ProcessState == 10) != null)
                        {
                            if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0 || ps.ProcessState == 10).Count() == 0)
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception e)
            {
                result = false;
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }

            return result;

        }

        /// <summary>
        /// 更新制程目前步序
        /// </summary>
        private bool UpdateCurrentProcessStep()
        {
            // Picks the first row in state 0 as the new current step, sets it to 10 and copies
            // every field into processNotify.CurrentProcess. Numeric fields pass through text:
            // MixingTime 30 becomes "30", then 30.0 as a double, then 30 as a decimal. Returns
            // false when no row is pending or the list is null or empty.
            bool result = false;
            try
            {
                if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails != null)
                {
                    if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                    {
                        AutoWeighingSystem.Business.PropertyUI.WorkOrderProcessNotify workOrderProcessNotify = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0).FirstOrDefault();
                        if (workOrderProcessNotify != null)
                        {
                            workOrderProcessNotify.ProcessState = 10;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.Condition = workOrderProcessNotify.Condition;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.ConfigCode = workOrderProcessNotify.ConfigCode;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.DownTime = workOrderProcessNotify.DownTime;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.MixingTime = decimal.Parse(double.Parse(workOrderProcessNotify.MixingTime.ToString()).ToString());
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.Pressure = decimal.Parse(double.Parse(workOrderProcessNotify.Pressure.ToString()).ToString());
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.processExecute = workOrderProcessNotify.processExecute;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessMassage = workOrderProcessNotify.ProcessMassage;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.ProcessState = workOrderProcessNotify.ProcessState;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.SN = workOrderProcessNotify.SN;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.Speed = decimal.Parse(double.Parse(workOrderProcessNotify.Speed.ToString()).ToString());
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.Sort = workOrderProcessNotify.Sort;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.StepNo = workOrderProcessNotify.StepNo;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.Temperature = decimal.Parse(double.Parse(workOrderProcessNotify.Temperature.ToString()).ToString());
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.TippingBucketTime = workOrderProcessNotify.TippingBucketTime;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.Type = workOrderProcessNotify.Type;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.UpTime = workOrderProcessNotify.UpTime;
                            SystemClass.RealTimeValue.processNotify.CurrentProcess.WorkOrderNo = workOrderProcessNotify.WorkOrderNo;
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }

                //跟新显示值
                SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
            }
            catch (Exception e)
            {
                result = false;
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }

            return result;
        }

        /// <summary>
        /// 更新完成状态，下一制程
        /// </summary>
        private void UpdateProcessStateAndNextProcess()
        {
            // Closes the running step, then either ends the batch's steps when no row is left in 0
            // or 10, or writes the next pending step to the mixer. Scale and window handlers call
            // it when a feed or step is done.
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
            catch (Exception ce)
            {
                Log.GetIns().WriteErrorLog(ce, Log.LogType.UI设定错误); 
            }

        }

        /// <summary>
        /// Runs after all steps of a batch. With batches left, the batch number goes up by one (3
        /// of 5 becomes 4) and the first pending step is written. At the last batch, the system
        /// reset is switched off and the button returns to IDLE.
        /// </summary>
        private void MixerProcessEnd()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机当前批次所有工艺完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "process");
                if (SystemClass.RealTimeValue.processNotify.CurrentBatch < SystemClass.RealTimeValue.processNotify.Batch)
                {
                    SystemClass.RealTimeValue.processNotify.CurrentBatch += 1;
                    // ClearProcess runs before UpdateCurrentProcessStep, so the next step is
                    // picked from the list as ClearProcess leaves it.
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
                    //Process Complete
                    SystemResetOFF();
                    MStateProcess = AutoWeighingSystem.Business.PropertyUI.RunningState.IDLE;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }
        }


        /// <summary>
        /// Logs one mixer reading per request: work order, batch, step type, time, power, pressure,
        /// speed, temperature and current.
        /// </summary>
        void mixerStation_UpLoadReadValueComplete(ProcessParameters processParameters)
        {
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
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.工艺讯息, "Parameters");
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.UI设定错误);
            }

        }
        #endregion
    }

}
