/*
 * 两种工作站基类（StationUI 与 CustomMachine 的 CustomTemplate）共用的部分：主窗口处理的事件、站台与字段、
 * 胶料讯号、运行状态 MState 与启动按钮（Themes/Generic.xaml 的 PART_ButtonStart）、站台 PLC 讯号的监视与交握、
 * 系统讯号（Ready、暂停、复位）、排料灯与记录写入。各家族的 CustomTemplate 建立自己的磅秤，
 * 并把 PLC 讯号交给自己的 ON_ / On 方法。
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AutoScale.BLL.AWS;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.PropertyUI;
using global::DeviceService.Handshake;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;
using Log = global::Common.Log;

namespace AutoWeighingSystem.Business.Scales
{
    /// <summary>
    /// The control template must supply a Button named PART_ButtonStart; without it the click
    /// handling and the state display are skipped.
    /// </summary>
    [TemplatePart(Name = "PART_ButtonStart", Type = typeof(Button))]
    public abstract class StationTemplate : ContentControl
    {
        #region 事件（主窗口处理）
        public delegate void RefreshScheduleEventArgs();
        public delegate void WorkBatchEventArgs();
        /// <summary>
        /// MaterialWeight carries the weighed value and Batch the batch number of the record, as
        /// AddWeighingRecord passes them.
        /// </summary>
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

        /// <summary>
        /// Raised by subclasses; with no subscriber nothing happens.
        /// </summary>
        protected void RaiseRefreshSchedule()
        {
            RefreshSchedule?.Invoke();
        }

        protected void RaiseUpdateWorkBatch()
        {
            UpdateWorkBatch?.Invoke();
        }
        #endregion

        #region 字段
        /// <summary>
        /// 站台名称（设备设定）
        /// </summary>
        protected string StationName = "MasterScale01";
        /// <summary>
        /// 站台讯号的读写
        /// </summary>
        protected StationSignals station;
        /// <summary>
        /// Created by CreateHandshakes; SystemResetOFF and WriteReadyOFF start them, so those
        /// methods need CreateHandshakes to have run first.
        /// </summary>
        private PCRequestHandshake H_Restart;
        private PCRequestHandshake H_MeteringStop;
        /// <summary>
        /// Protected so that subclasses can start the discharge-complete handshake themselves.
        /// </summary>
        protected PCRequestHandshake H_DischargeComplete;
        private Button btnStart;
        /// <summary>
        /// 错误记录的类别（工作站 Station、机台 Machine）
        /// </summary>
        private readonly Log.LogType logType;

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
        /// 排料的段
        /// </summary>
        protected int AutoScaleStep = 0;
        /// <summary>
        /// 站台当前状态（PLC 断线时为 Error，MState 保留断线前的状态）
        /// </summary>
        protected RunningState runningState = RunningState.Error;
        /// <summary>
        /// Business objects for work orders, process and weighing records; SystemResetOFF and the
        /// save helpers use them.
        /// </summary>
        protected B_WorkOrder b_WorkOrder = new B_WorkOrder();
        protected B_Process b_Process = new B_Process();
        protected B_WeighingRecord b_WeighingRecord = new B_WeighingRecord();
        #endregion

        #region 胶料讯号（PLC 写入，子类转给胶料磅）
        /// <summary>
        /// Set by the watches in StartSignals, true only when the point reads "1"; virtual so that
        /// subclasses can pass each change on to the rubber scale.
        /// </summary>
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
        /// <summary>
        /// Registered under the name MState with default IDLE, while the runningState field starts
        /// as Error. The two agree only after the first MState assignment, which the first
        /// reconnect report in StartSignals performs.
        /// </summary>
        public static readonly DependencyProperty xStateMachine =
            DependencyProperty.Register("MState", typeof(RunningState), typeof(StationTemplate), new PropertyMetadata(RunningState.IDLE));

        /// <summary>
        /// 站台状态：设定时更新 runningState、RealTimeValue.runningState 与启动按钮（任一线程皆可设定）
        /// </summary>
        public RunningState MState
        {
            get
            {
                // Reads are marshalled to the UI thread because a dependency property can only be
                // read on its owner's thread.
                if (!Dispatcher.CheckAccess()) return (RunningState)Dispatcher.Invoke(new Func<object>(() => GetValue(xStateMachine)));
                return (RunningState)GetValue(xStateMachine);
            }
            set
            {
                if (!Dispatcher.CheckAccess())
                {
                    // Re-enters the setter on the UI thread and waits, so when the set returns the
                    // field, the shared RealTimeValue and the button already match.
                    Dispatcher.Invoke(new Action(() => MState = value));
                    return;
                }
                SetValue(xStateMachine, value);
                // The field copy lets background code check the state without going through the
                // dispatcher.
                runningState = value;
                SystemClass.RealTimeValue.runningState = value;
                ShowState();
            }
        }

        /// <summary>
        /// 启动按钮显示 runningState
        /// </summary>
        private void ShowState()
        {
            // Before the template is applied there is no button; OnApplyTemplate calls this again
            // once the button exists.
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
                // Error disables the button and returns early, skipping the shared enable below;
                // every other listed state leaves the button enabled.
                case RunningState.Error:
                    ShowButton("W0514", Colors.White, Color.FromRgb(255, 0, 0));
                    btnStart.IsEnabled = false;
                    return;
            }
            btnStart.IsEnabled = true;
        }

        private void ShowButton(string resourceKey, Color foreground, Color background)
        {
            // The text is set as a resource reference, so it follows the resource dictionary
            // instead of being fixed when this runs.
            btnStart.SetResourceReference(Button.ContentProperty, resourceKey);
            btnStart.Foreground = new SolidColorBrush(foreground);
            btnStart.Background = new SolidColorBrush(background);
        }

        /// <summary>
        /// PLC 断线：按钮与 RealTimeValue.runningState 为 ERROR，MState 不变（连线恢复后还原）
        /// </summary>
        private void ShowError()
        {
            // Only the field, RealTimeValue and the button change; the dependency property keeps
            // the state from before the disconnect, for example RUNNING. The reconnect branch in
            // StartSignals then sets MState to itself, which puts RUNNING back into the field and
            // redraws the button.
            Dispatcher.Invoke(new Action(() =>
            {
                runningState = RunningState.Error;
                SystemClass.RealTimeValue.runningState = RunningState.Error;
                ShowState();
            }));
        }
        #endregion

        protected StationTemplate(Log.LogType logType)
        {
            // Category for errors from the start button handler and from SystemResetOFF.
            this.logType = logType;
        }

        #region 站台（子类建构时依序调用）
        /// <summary>
        /// 管道号与线体号，连接站台讯号；设备设定中没有此站台时记录并为 null
        /// </summary>
        protected global::DeviceService.Device.DeviceService ConnectStation()
        {
            // Builds each name from its index: i=0 gives "NO.01" and i=11 gives "NO.12", covering
            // the array of 12.
            for (int i = 0; i < strConduitNo.Length; i++)
            {
                strConduitNo[i] = "NO." + (i + 1).ToString("00");
            }
            // A setting of "A,B" gives {"A","B"}; no trimming is done, so spaces around the commas
            // stay in the entries.
            strLineNo = SystemClass.SystemSetting.LineNo.Split(',');
            station = new StationSignals(StationName);
            if (station.DeviceService == null)
            {
                // Only logged. The caller must check for the returned null before
                // CreateHandshakes, which reads the device settings.
                WriteLog("设备设定中没有站台 " + StationName);
            }
            return station.DeviceService;
        }

        /// <summary>
        /// 交握：复归（完成后回到待机）、停止秤量、排料完成（完成后调用 onDischargeComplete）
        /// </summary>
        protected void CreateHandshakes(Action onDischargeComplete)
        {
            // Restart ends in Restarted, MeteringStop has no completion action, and
            // DischargeComplete ends in the subclass callback.
            H_Restart = station.Handshake("Restart", Restarted);
            H_MeteringStop = station.Handshake("MeteringStop", null);
            H_DischargeComplete = station.Handshake("DischargeComplete", onDischargeComplete);
        }

        /// <summary>
        /// PLC 讯号（运转中、自动/手动、本地/远端、叫料 A/B、胶料交握）交给子类的方法；
        /// 再于背景复位后以复归交握进入待机，通讯中断时按钮为 ERROR，恢复后还原
        /// </summary>
        protected void StartSignals(Action onPLCRunning, Action onCallA, Action onCallB, Action<string> onCallLocal, Action<string> onCallRemote)
        {
            station.Watch("Running", value =>
            {
                // Running ON is passed to the subclass. OFF drops the state to IDLE only from
                // RUNNING or Pause, so Ready, MANUAL, IDLE and Error stay as they are.
                if (value == "1")
                {
                    WriteLog("PLC RUNNING 讯号 ON");
                    onPLCRunning();
                }
                else if (runningState == RunningState.RUNNING || runningState == RunningState.Pause)
                {
                    WriteLog("PLC RUNNING 讯号 OFF");
                    MState = RunningState.IDLE;
                }
            });
            station.Watch("PLCAUTO", value =>
            {
                // Only the ON value is acted on; a 0 here leaves the mode alone, because PLCMANUAL
                // handles the other mode.
                if (value != "1") return;
                SystemClass.RealTimeValue.autoNotify.AutoModel = true;
                if (runningState == RunningState.MANUAL) MState = RunningState.IDLE;
            });
            station.Watch("PLCMANUAL", value =>
            {
                if (value != "1") return;
                SystemClass.RealTimeValue.autoNotify.AutoModel = false;
                // Manual is entered only from IDLE, so a running or ready station keeps its state.
                if (runningState == RunningState.IDLE) MState = RunningState.MANUAL;
            });
            station.Watch("MainLocal", value =>
            {
                // These flags follow every value, and the raw value goes to the subclass, unlike
                // the mode watches, which ignore 0.
                SystemClass.RealTimeValue.systemParametersNotify.MainLocal = value == "1";
                onCallLocal(value);
            });
            station.Watch("MainRemote", value =>
            {
                SystemClass.RealTimeValue.systemParametersNotify.MainRemote = value == "1";
                onCallRemote(value);
            });
            // Each line gets its own call handshake, with its own handler.
            station.Call("A", onCallA);
            station.Call("B", onCallB);
            station.Watch("RubberUploadStart", value => RubberUploadStart = value == "1");
            station.Watch("RubberUploadRequest", value => RubberUploadRequest = value == "1");
            station.Watch("RubberCallStart", value => RubberCallStart = value == "1");
            station.Watch("RubberCallRequest", value => RubberCallRequest = value == "1");
            station.Watch("Rubber_AUTO", value => Rubber_AUTO = value == "1");
            station.Watch("Rubber_MANUAL", value => Rubber_MANUAL = value == "1");
            station.Watch("RubberLaser", value => RubberLaser = value == "1");
            station.Watch("DeliverRubberLaser", value => RubberDeliverLaser = value == "1");

            // A long-running task gives the blocking reset and the endless loop their own thread
            // instead of a pool thread.
            Task.Factory.StartNew(() =>
            {
                // The reset runs before monitoring starts, so no connection state is reported
                // until the reset group has been written and the restart handshake has been
                // started.
                SystemResetOFF();
                station.Monitor(connected =>
                {
                    // Trace at startup: runningState is Error and the property holds its default
                    // IDLE, so the first connected report sets MState to IDLE and enables the
                    // button.
                    if (connected && runningState == RunningState.Error)
                    {
                        Dispatcher.Invoke(new Action(() => MState = MState));
                    }
                    else if (!connected && runningState != RunningState.Error)
                    {
                        ShowError();
                    }
                });
            }, TaskCreationOptions.LongRunning);
        }
        #endregion

        #region 模板
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            try
            {
                // GetTemplateChild gives null when the template lacks the part; the click handler
                // and the first state display are attached only when the button exists.
                btnStart = GetTemplateChild("PART_ButtonStart") as Button;
                if (btnStart != null)
                {
                    btnStart.Click += (sender, e) => OnBtnStartClick();
                    // The state may have been set before the template was applied, so the button
                    // is brought up to date at once.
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
                // The font scales with the control height; for example, a height of 50 gives a
                // font size of 20.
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
                // MANUAL and Error have no case, so a click does nothing in those states; in Error
                // the button is disabled anyway.
                switch (runningState)
                {
                    case RunningState.IDLE:
                        if (LoadWorkOrders())
                        {
                            // PC Ready is sent only when at least one work order was loaded.
                            OnSystemReadyON();
                        }
                        break;
                    case RunningState.Ready:
                        // The state drops to IDLE at once while the reset runs in the background;
                        // the restart handshake later sets it again through Restarted.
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
                Log.GetIns().WriteErrorLog(ex, logType);
            }
        }

        /// <summary>
        /// 清空工单队列并载入这些线体（strLineNo）的工单；有工单时为 true
        /// </summary>
        protected abstract bool LoadWorkOrders();
        #endregion

        #region 系统讯号
        /// <summary>
        /// PC Ready ON（背景写入，成功后为 Ready）
        /// </summary>
        protected void OnSystemReadyON()
        {
            Task.Factory.StartNew(() =>
            {
                // The write may wait on the PLC, so it runs off the UI thread. The state changes
                // only when the write succeeds, and the MState setter marshals back to the UI
                // thread.
                if (station.Write("PCReady", "1")) MState = RunningState.Ready;
            });
        }

        /// <summary>
        /// PC Ready OFF：写入成功时停止秤量，清除生产显示，为 true（子类再清除当前工单与磅秤）
        /// </summary>
        protected bool WriteReadyOFF()
        {
            // On a failed write nothing else changes and false is returned, so the caller keeps
            // its work order.
            if (!station.Write("PCReady", "0")) return false;
            // Metering stop is requested before the production display is cleared.
            H_MeteringStop.DeviceAction();
            SystemClass.RealTimeValue.currentProductionNotify.WorkOrderNo = "";
            SystemClass.RealTimeValue.currentProductionNotify.FormulaNo = "";
            SystemClass.RealTimeValue.currentProductionNotify.Batch = 0;
            SystemClass.RealTimeValue.currentProductionNotify.CurrentBatch = 0;
            return true;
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
        /// 系统复位（背景）
        /// </summary>
        protected void SystemReset()
        {
            Task.Factory.StartNew(SystemResetOFF);
        }

        /// <summary>
        /// 系统复位：复位组全部写 0（写到成功为止），工作站复位（ResetStation），再以复归交握回到待机
        /// </summary>
        protected void SystemResetOFF()
        {
            try
            {
                // Blocks until the reset group is written, so this method must not run on the UI
                // thread.
                station.Reset();
                ResetStation();
                try
                {
                    // A database failure is logged under DataBase and does not stop the restart
                    // handshake below.
                    b_WorkOrder.UpdateWorkOrderResetState(new AutoScale.Model.WorkOrderModel());
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                }
                // Completion of this handshake calls Restarted, which sets the final state.
                H_Restart.DeviceAction();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, logType);
            }
        }

        /// <summary>
        /// 工作站复位：清除队列、工单与磅秤，密炼机复位（子类的复位方法）
        /// </summary>
        protected abstract void ResetStation();

        /// <summary>
        /// 复归交握完成：回到待机（手动时为手动）
        /// </summary>
        private void Restarted()
        {
            // Handshake completion can arrive off the UI thread, so the state change is
            // dispatched.
            Dispatcher.Invoke(new Action(() =>
            {
                // During a disconnect only the button is redrawn, which keeps the Error display;
                // otherwise MANUAL stays MANUAL and any other state becomes IDLE.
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
        #endregion

        #region 排料灯
        /// <summary>
        /// 排料灯（DischargeA）写入成功后更新亮灯显示
        /// </summary>
        protected void LightADischarge(bool on)
        {
            // The lamp display changes only when the PLC accepted the write, so a failed write
            // leaves it showing the previous lamp state.
            if (station.Write("DischargeA", on ? "1" : "0")) SystemClass.RealTimeValue.lightsNotify.ADischarge = on;
        }

        /// <summary>
        /// 排料准备灯（DischargeReady）写入成功后更新亮灯显示
        /// </summary>
        protected void LightADischargeReady(bool on)
        {
            if (station.Write("DischargeReady", on ? "1" : "0")) SystemClass.RealTimeValue.lightsNotify.ADischargeReady = on;
        }
        #endregion

        #region 存储数据库（背景执行）
        /// <summary>
        /// 批次完成记录
        /// </summary>
        protected virtual void AddWorkOrderCompletion(WorkOrderCompletionModel workOrderCompletionModel)
        {
            // Virtual so that subclasses can change or add to the completion save.
            SaveInBackground(() => b_WeighingRecord.AddWorkOrderCompletion(workOrderCompletionModel));
        }

        /// <summary>
        /// 称量记录，并通知主窗口物料改变（胶料磅 / 主机）
        /// </summary>
        protected void AddWeighingRecord(List<WeighingRecordModel> listWeighingRecordModels)
        {
            // Null or empty lists are skipped, so no save runs and no event is raised.
            if (listWeighingRecordModels == null || listWeighingRecordModels.Count == 0) return;
            SaveInBackground(() => b_WeighingRecord.AddWeighingRecord(listWeighingRecordModels));
            foreach (WeighingRecordModel record in listWeighingRecordModels)
            {
                // ScaleNo "0" marks a rubber scale record, and every other scale number goes to
                // the host event. The events are raised right away on the calling thread, before
                // the background save has finished.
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
        /// 分次计量（胶料扫码、胶料上传）记录
        /// </summary>
        protected void AddWeighingRealTimeValue(WeighingRecordModel weighingRecordModel)
        {
            if (weighingRecordModel == null) return;
            SaveInBackground(() => b_WeighingRecord.AddRealTimeWeighingRecord(weighingRecordModel));
        }

        protected void SaveInBackground(Action save)
        {
            // Each save gets its own worker. Exceptions are logged under DataBase inside DoWork,
            // and the worker is disposed once it finishes.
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

        protected void WriteLog(string message)
        {
            // Before ConnectStation there is no station, so messages logged then are dropped.
            if (station != null) station.Log(message);
        }
    }
}
