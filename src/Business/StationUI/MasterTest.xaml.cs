/*
 * Turns each weighing channel's metering on or off when a boolean property is assigned, exposes
 * four thread-safe events for schedule, batch and material-metering changes, and drives the start
 * button's text and colours from a run-state dependency property. Every channel property forwards
 * to MeasurementON or MeasurementOFF with a group code and a channel number, and it does so only
 * when the value really changes. Setting MState first stores the state. Then, on the button's
 * dispatcher, it copies that state into the runningState field and into
 * SystemClass.RealTimeValue.runningState, so code reading either copy sees the same state as the
 * button.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Threading;
using System.Windows.Media.Effects;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.WeightManager;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的交互逻辑
    /// </summary>
    public partial class MasterTest : System.Windows.Controls.UserControl
    {

        #region//敞口供料重量
        #region 1号主机1#
        /// <summary>
        /// Write-only switch for group "1", channel 9; the host channels here use numbers 9 to 12,
        /// while the other groups start at 1. Assigning true calls MeasurementON("1", 9) and false
        /// calls MeasurementOFF("1", 9). Every channel property below follows this same pattern
        /// with its own group code and number.
        /// </summary>
        public bool HostMeasurement_NO_9
        {
            set
            {
                // Comparing with the remembered value makes repeated assignments harmless: setting
                // true twice calls MeasurementON only once, so a caller that assigns the same
                // value again does not repeat the command.
                if (_HostMeasurement_NO_9 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("1", 9);
                    }
                    else
                    {
                        this.MeasurementOFF("1", 9);
                    };
                    // The remembered value is updated only after the call returns. If
                    // MeasurementON or MeasurementOFF throws, the field keeps its old value, so
                    // the next assignment of the same value tries the command again.
                    _HostMeasurement_NO_9 = value;
                }
            }
        }
        #endregion
        #region 1号主机2#
        /// <summary>
        /// Group "1", channel 10, with the same change-only pattern as channel 9.
        /// </summary>
        public bool HostMeasurement_NO_10
        {
            set
            {
                if (_HostMeasurement_NO_10 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("1", 10);
                    }
                    else
                    {
                        this.MeasurementOFF("1", 10);
                    };
                    _HostMeasurement_NO_10 = value;
                }
            }
        }
        #endregion
        #region 1号主机3#
        /// <summary>
        /// Group "1", channel 11, change-only as above.
        /// </summary>
        public bool HostMeasurement_NO_11
        {
            set
            {
                if (_HostMeasurement_NO_11 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("1", 11);
                    }
                    else
                    {
                        this.MeasurementOFF("1", 11);
                    };
                    _HostMeasurement_NO_11 = value;
                }
            }
        }
        #endregion
        #region 1号主机4#
        /// <summary>
        /// Group "1", channel 12, the last channel sent with group code "1".
        /// </summary>
        public bool HostMeasurement_NO_12
        {
            set
            {
                if (_HostMeasurement_NO_12 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("1", 12);
                    }
                    else
                    {
                        this.MeasurementOFF("1", 12);
                    };
                    _HostMeasurement_NO_12 = value;
                }
            }
        }
        #endregion
        #region 1号副机1#
        /// <summary>
        /// All twelve Deputy properties, channels 1 to 12, pass group code "2" to MeasurementON and
        /// MeasurementOFF, and the channel number is the suffix of the property name.
        /// </summary>
        public bool DeputyMeasurement_NO_1
        {
            set
            {
                if (_DeputyMeasurement_NO_1 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 1);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 1);
                    };
                    _DeputyMeasurement_NO_1 = value;
                }
            }
        }
        #endregion
        #region 一1号副机2#
        public bool DeputyMeasurement_NO_2
        {
            set
            {
                if (_DeputyMeasurement_NO_2 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 2);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 2);
                    };
                    _DeputyMeasurement_NO_2 = value;
                }
            }
        }
        #endregion
        #region 1号副机3#
        public bool DeputyMeasurement_NO_3
        {
            set
            {
                if (_DeputyMeasurement_NO_3 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 3);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 3);
                    };
                    _DeputyMeasurement_NO_3 = value;
                }
            }
        }
        #endregion
        #region 1号副机4#
        public bool DeputyMeasurement_NO_4
        {
            set
            {
                if (_DeputyMeasurement_NO_4 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 4);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 4);
                    };
                    _DeputyMeasurement_NO_4 = value;
                }
            }
        }
        #endregion
        #region 四2号主机1#
        /// <summary>
        /// Channels 5 to 8 continue the same group "2" numbering and the same change-only pattern.
        /// </summary>
        public bool DeputyMeasurement_NO_5
        {
            set
            {
                if (_DeputyMeasurement_NO_5 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 5);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 5);
                    };
                    _DeputyMeasurement_NO_5 = value;
                }
            }
        }
        #endregion
        #region 2号主机2#
        public bool DeputyMeasurement_NO_6
        {
            set
            {
                if (_DeputyMeasurement_NO_6 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 6);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 6);
                    };
                    _DeputyMeasurement_NO_6 = value;
                }
            }
        }
        #endregion
        #region 2号主机3#
        public bool DeputyMeasurement_NO_7
        {
            set
            {
                if (_DeputyMeasurement_NO_7 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 7);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 7);
                    };
                    _DeputyMeasurement_NO_7 = value;
                }
            }
        }
        #endregion
        #region 2号主机4#
        public bool DeputyMeasurement_NO_8
        {
            set
            {
                if (_DeputyMeasurement_NO_8 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 8);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 8);
                    };
                    _DeputyMeasurement_NO_8 = value;
                }
            }
        }
        #endregion
        #region 2号副机1#
        /// <summary>
        /// Channels 9 to 12 still belong to group "2". A change here reaches MeasurementON or
        /// MeasurementOFF with numbers 9 to 12, the same numbers the host group uses, so only the
        /// group code keeps the two apart.
        /// </summary>
        public bool DeputyMeasurement_NO_9
        {
            set
            {
                if (_DeputyMeasurement_NO_9 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 9);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 9);
                    };
                    _DeputyMeasurement_NO_9 = value;
                }
            }
        }
        #endregion
        #region 2号副机2#
        public bool DeputyMeasurement_NO_10
        {
            set
            {
                if (_DeputyMeasurement_NO_10 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 10);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 10);
                    };
                    _DeputyMeasurement_NO_10 = value;
                }
            }
        }
        #endregion
        #region 2号副机3#
        public bool DeputyMeasurement_NO_11
        {
            set
            {
                if (_DeputyMeasurement_NO_11 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 11);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 11);
                    };
                    _DeputyMeasurement_NO_11 = value;
                }
            }
        }
        #endregion
        #region 2号副机4#
        public bool DeputyMeasurement_NO_12
        {
            set
            {
                if (_DeputyMeasurement_NO_12 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("2", 12);
                    }
                    else
                    {
                        this.MeasurementOFF("2", 12);
                    };
                    _DeputyMeasurement_NO_12 = value;
                }
            }
        }
        #endregion
        #region 液体供料重量
        #region 液体供料1#
        /// <summary>
        /// Liquid channels send group code "3" with numbers 1 to 12. Group "3" channel 1 and group
        /// "2" channel 1 are separate switches with separate remembered values.
        /// </summary>
        public bool LiquidMeasurement_NO_1
        {
            set
            {
                if (_LiquidMeasurement_NO_1 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 1);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 1);
                    };
                    _LiquidMeasurement_NO_1 = value;
                }
            }
        }
        #endregion
        #region 液体供料2#
        public bool LiquidMeasurement_NO_2
        {
            set
            {
                if (_LiquidMeasurement_NO_2 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 2);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 2);
                    };
                    _LiquidMeasurement_NO_2 = value;
                }
            }
        }
        #endregion
        #region 液体供料3#
        public bool LiquidMeasurement_NO_3
        {
            set
            {
                if (_LiquidMeasurement_NO_3 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 3);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 3);
                    };
                    _LiquidMeasurement_NO_3 = value;
                }
            }
        }
        #endregion
        #region 液体供料4#
        public bool LiquidMeasurement_NO_4
        {
            set
            {
                if (_LiquidMeasurement_NO_4 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 4);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 4);
                    };
                    _LiquidMeasurement_NO_4 = value;
                }
            }
        }
        #endregion
        #region 液体供料5#
        public bool LiquidMeasurement_NO_5
        {
            set
            {
                if (_LiquidMeasurement_NO_5 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 5);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 5);
                    };
                    _LiquidMeasurement_NO_5 = value;
                }
            }
        }
        #endregion
        #region 液体供料6#
        public bool LiquidMeasurement_NO_6
        {
            set
            {
                if (_LiquidMeasurement_NO_6 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 6);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 6);
                    };
                    _LiquidMeasurement_NO_6 = value;
                }
            }
        }
        #endregion
        #region 液体供料7#
        public bool LiquidMeasurement_NO_7
        {
            set
            {
                if (_LiquidMeasurement_NO_7 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 7);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 7);
                    };
                    _LiquidMeasurement_NO_7 = value;
                }
            }
        }
        #endregion
        #region 液体供料8#
        public bool LiquidMeasurement_NO_8
        {
            set
            {
                if (_LiquidMeasurement_NO_8 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 8);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 8);
                    };
                    _LiquidMeasurement_NO_8 = value;
                }
            }
        }
        #endregion
        #region 液体供料9#
        public bool LiquidMeasurement_NO_9
        {
            set
            {
                if (_LiquidMeasurement_NO_9 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 9);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 9);
                    };
                    _LiquidMeasurement_NO_9 = value;
                }
            }
        }
        #endregion
        #region 液体供料10#
        public bool LiquidMeasurement_NO_10
        {
            set
            {
                if (_LiquidMeasurement_NO_10 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 10);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 10);
                    };
                    _LiquidMeasurement_NO_10 = value;
                }
            }
        }
        #endregion
        #region 液体供料11#
        public bool LiquidMeasurement_NO_11
        {
            set
            {
                if (_LiquidMeasurement_NO_11 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 11);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 11);
                    };
                    _LiquidMeasurement_NO_11 = value;
                }
            }
        }
        #endregion
        #region 液体供料12#
        /// <summary>
        /// Last liquid channel. Like every channel property it has no getter, so its state is held
        /// only in the private field it updates.
        /// </summary>
        public bool LiquidMeasurement_NO_12
        {
            set
            {
                if (_LiquidMeasurement_NO_12 != value)
                {
                    if (value == true)
                    {
                        this.MeasurementON("3", 12);
                    }
                    else
                    {
                        this.MeasurementOFF("3", 12);
                    };
                    _LiquidMeasurement_NO_12 = value;
                }
            }
        }
        #endregion
        #endregion

        #endregion

        #region 事件
        /// <summary>
        /// 切换批次号
        /// </summary>
        public event RefreshScheduleEventArgs RefreshSchedule
        {
            // A custom add accessor replaces the default with a lock-free compare-and-swap loop,
            // so handlers can subscribe from any thread without losing one another. The loop reads
            // the current list in dli, builds a new combined list, and stores it only if dli still
            // holds the list that was read.
            add
            {
                RefreshScheduleEventArgs rsh = dli;
                RefreshScheduleEventArgs v;
                // Example: threads A and B both read list L. A swaps in L+a first, so B's
                // CompareExchange returns L+a, which differs from B's snapshot L. B then loops and
                // builds L+a+b instead of overwriting A's handler.
                do
                {
                    v = rsh;
                    // When the current list is null, Delegate.Combine simply returns the new
                    // handler, so the first subscriber needs no special case.
                    RefreshScheduleEventArgs value2 = (RefreshScheduleEventArgs)System.Delegate.Combine(v, value);
                    rsh = System.Threading.Interlocked.CompareExchange(ref dli, value2, v);
                }
                while ((object)rsh != v);
            }
            // Removal uses the same retry loop. Delegate.Remove drops the last matching occurrence
            // and returns the list unchanged if the handler is absent. When the last handler goes
            // it returns null, leaving dli null again.
            remove
            {
                RefreshScheduleEventArgs rsh = dli;
                RefreshScheduleEventArgs v;
                do
                {
                    v = rsh;
                    RefreshScheduleEventArgs value2 = (RefreshScheduleEventArgs)System.Delegate.Remove(v, value);
                    rsh = System.Threading.Interlocked.CompareExchange(ref dli, value2, v);
                }
                while ((object)rsh != v);
            }
        }


        /// <summary>
        /// UpdateWorkBatch uses the same lock-free pattern and stores its handlers in dlj. Each
        /// event keeps its own field, so subscribers of one event never receive another event's
        /// notifications.
        /// </summary>
        public event WorkBatchEventArgs UpdateWorkBatch
        {
            add
            {
                WorkBatchEventArgs rsh = dlj;
                WorkBatchEventArgs v;
                do
                {
                    v = rsh;
                    WorkBatchEventArgs value2 = (WorkBatchEventArgs)System.Delegate.Combine(v, value);
                    rsh = System.Threading.Interlocked.CompareExchange(ref dlj, value2, v);
                }
                while ((object)rsh != v);
            }
            remove
            {
                WorkBatchEventArgs rsh = dlj;
                WorkBatchEventArgs v;
                do
                {
                    v = rsh;
                    WorkBatchEventArgs value2 = (WorkBatchEventArgs)System.Delegate.Remove(v, value);
                    rsh = System.Threading.Interlocked.CompareExchange(ref dlj, value2, v);
                }
                while ((object)rsh != v);
            }
        }

        /// <summary>
        /// 副机胶料计量改变
        /// </summary>
        public event MaterialMeterChangeEventArgs RubberMaterialChange
        {
            // RubberMaterialChange keeps its handlers in dlk. It shares the
            // MaterialMeterChangeEventArgs delegate type with HostMaterialChange, so one handler
            // method taking (string MaterialNo, decimal MaterialWeight, int Batch) can subscribe to
            // both events.
            add
            {
                MaterialMeterChangeEventArgs rsh = dlk;
                MaterialMeterChangeEventArgs v;
                do
                {
                    v = rsh;
                    MaterialMeterChangeEventArgs value2 = (MaterialMeterChangeEventArgs)System.Delegate.Combine(v, value);
                    rsh = System.Threading.Interlocked.CompareExchange(ref dlk, value2, v);
                }
                while ((object)rsh != v);
            }
            remove
            {
                MaterialMeterChangeEventArgs rsh = dlk;
                MaterialMeterChangeEventArgs v;
                do
                {
                    v = rsh;
                    MaterialMeterChangeEventArgs value2 = (MaterialMeterChangeEventArgs)System.Delegate.Remove(v, value);
                    rsh = System.Threading.Interlocked.CompareExchange(ref dlk, value2, v);
                }
                while ((object)rsh != v);
            }
        }

        /// <summary>
        /// 主机胶料计量改变
        /// </summary>
        public event MaterialMeterChangeEventArgs HostMaterialChange
        {
            // HostMaterialChange stores its handlers in dll, a field separate from dlk, so
            // subscribing to host changes does not subscribe to rubber changes.
            add
            {
                MaterialMeterChangeEventArgs rsh = dll;
                MaterialMeterChangeEventArgs v;
                do
                {
                    v = rsh;
                    MaterialMeterChangeEventArgs value2 = (MaterialMeterChangeEventArgs)System.Delegate.Combine(v, value);
                    rsh = System.Threading.Interlocked.CompareExchange(ref dll, value2, v);
                }
                while ((object)rsh != v);
            }
            remove
            {
                MaterialMeterChangeEventArgs rsh = dll;
                MaterialMeterChangeEventArgs v;
                do
                {
                    v = rsh;
                    MaterialMeterChangeEventArgs value2 = (MaterialMeterChangeEventArgs)System.Delegate.Remove(v, value);
                    rsh = System.Threading.Interlocked.CompareExchange(ref dll, value2, v);
                }
                while ((object)rsh != v);
            }
        }
        #endregion

        /// <summary>
        /// Run state of the station, stored through the WPF property system in the dependency
        /// property xStateMachine rather than in a plain field.
        /// </summary>
        public RunningState MState
        {
            // The getter does nothing beyond the cast. It returns whatever SetValue last stored,
            // or the property's default if nothing has been stored yet.
            get { return (RunningState)GetValue(xStateMachine); }
            set
            {
                // The value is stored first, so the switch below, which reads MState back instead
                // of using the passed value, sees the new state. SetValue is a DependencyObject
                // call, so this setter itself must run on the control's own thread.
                SetValue(xStateMachine, value);
                // Dispatcher.Invoke runs the block synchronously on the button's thread and waits
                // for it to finish. When the setter returns, the button and both runningState
                // copies already show the new state.
                btnStart.Dispatcher.Invoke(
                new Action(() =>
                {
                    // Only the five listed states change anything. Any other RunningState value
                    // leaves the button text, the colours and both runningState copies as they
                    // were, although MState itself has already changed.
                    switch (MState)
                    {
                        // Every case does the same steps in the same order. It sets the button
                        // text, the local runningState field and the shared
                        // SystemClass.RealTimeValue.runningState, then enables the button and sets
                        // its colours.
                        case RunningState.IDLE:
                            btnStart.Content = "IDLE";
                            runningState = RunningState.IDLE;
                            // Writing the shared static copy lets code outside this control read
                            // the current state without a reference to the control. Because it is
                            // written inside the dispatcher block, it changes on the UI thread.
                            SystemClass.RealTimeValue.runningState = RunningState.IDLE;
                            // Every case, including RUNNING, leaves the button enabled, so it
                            // stays clickable in all five states.
                            btnStart.IsEnabled = true;
                            // New brushes are created on every state change; none are cached
                            // between changes.
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                            break;
                        case RunningState.Ready:
                            btnStart.Content = "READY";
                            runningState = RunningState.Ready;
                            SystemClass.RealTimeValue.runningState = RunningState.Ready;
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(0, 51, 153));
                            break;
                        // RUNNING and PAUSE use the same foreground and background, so only the
                        // text tells these two states apart. Likewise, IDLE and MANUAL share their
                        // colours.
                        case RunningState.RUNNING:
                            btnStart.Content = "RUNNING";
                            runningState = RunningState.RUNNING;
                            SystemClass.RealTimeValue.runningState = RunningState.RUNNING;
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.Black);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                            break;
                        case RunningState.Pause:
                            btnStart.Content = "PAUSE";
                            runningState = RunningState.Pause;
                            SystemClass.RealTimeValue.runningState = RunningState.Pause;
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.Black);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                            break;
                        // Example: setting MState to MANUAL shows "MANUAL" in white text on the
                        // same background as IDLE, and both runningState copies become MANUAL.
                        case RunningState.MANUAL:
                            btnStart.Content = "MANUAL";
                            runningState = RunningState.MANUAL;
                            SystemClass.RealTimeValue.runningState = RunningState.MANUAL;
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                            break;
                    }
                }));
            }
        }
    }
}
