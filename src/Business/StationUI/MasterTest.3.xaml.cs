/*
 * Keeps the weighing station's start button and run state in step with the PLC. A background loop
 * probes the controller every few seconds; a reply within the wait window keeps it online, and no
 * reply turns the button into a red, disabled ERROR state. Auto and manual signals from the PLC
 * set runningState and the shared AutoModel flag. Mode and pause writes each clear a shared
 * confirmation flag, send the write, block up to 5 s polling for the matching completion callback,
 * and start the same method again on a BackgroundWorker if no confirmation came. Each completion
 * callback sets its flag, updates MState where needed and writes a view log entry.
 */
namespace AutoWeighingSystem.Business.StationUI
{
    using AutoWeighingSystem.Business.Common.SystemClass;
    using AutoWeighingSystem.Business.PropertyUI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using global::Common;
    using global::DeviceService;

    public partial class MasterTest : UserControl
    {
        private void Rubber_Station_RubberMaterialChange(string MaterialNo, decimal MaterialWeight, int Batch)
        {
            // The material change is passed on only when a handler is attached to dlk, with the
            // three values unchanged.
            if (null != dlk)
            {
                dlk.Invoke(MaterialNo, MaterialWeight, Batch);
            }
        }

        //循环PLC_状态
        private void TestPLCState()
        {
            try
            {
                // The loop never exits, so the probe keeps running for as long as the process
                // does. The outer catch below covers only creating and starting the task; errors
                // in the loop body, which runs on a pool thread, are logged inside the loop.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        try
                        {
                        // The first pass waits for whatever sleepTime held initially; every later
                        // pass waits 5000 ms, because it is set below.
                        System.Threading.Thread.Sleep(sleepTime);
                        // Clearing the flag before the probe means the poll below can only end
                        // early on a reply that arrives after this point.
                        isState = false;
                        GC.Collect();
                        // The reply comes back through FpConnectionStatus_LoopBackComplete, which
                        // sets isState. A Port value that is not a valid integer makes Int32.Parse
                        // throw here.
                        FpConnectionStatus.LoopBack
                        (
                            deviceService.IP,
                            Int32.Parse(deviceService.Port),
                            deviceService.StationNo,
                            CommandCode.Get_Data,
                            "ABC"
                        );
                        sleepTime = 5000;
                        // Polls at most 50 times at 100 ms, so the controller has about 5 s to
                        // answer. One full cycle therefore takes roughly 5 s of sleep plus up to 5
                        // s of waiting, about 10 s.
                        for (int i = 0; i < 50; i++)
                        {
                            if (isState) break;
                            System.Threading.Thread.Sleep(100);
                        }
                        // When a reply arrived, the completion handler has already reported the
                        // connection as up, so the loop just starts the next cycle.
                        if (isState)
                            continue;
                        else
                        {
                            isPLCStateChange(false);
                        }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
                            sleepTime = 5000;
                        }
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        private void FpConnectionStatus_LoopBackComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Any non-empty reply counts as online. An empty dictionary leaves isState false,
                // so the polling loop times out and reports the connection lost.
                if (pointValue.Count > 0)
                {
                    isState = true;
                    isPLCStateChange(true);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        private void isPLCStateChange(bool isConnection)
        {
            try
            {
                if (isConnection)
                {
                    // Recovery acts only while the state is Error. It reapplies the current MState
                    // through its setter on the button's UI thread instead of using runningState,
                    // which still holds Error.
                    if (runningState == RunningState.Error)
                    {
                        btnStart.Dispatcher.Invoke(new Action(() => MState = MState));
                    }
                }
                else
                {
                    // The check stops repeated timeouts from redrawing the button on every cycle
                    // once it already shows ERROR.
                    if (runningState != RunningState.Error)
                    {
                        // Dispatcher.Invoke runs the block on the UI thread and blocks the calling
                        // thread until it finishes, so every control update happens on the thread
                        // that owns the button.
                        btnStart.Dispatcher.Invoke(new Action(() =>
                        {
                            btnStart.Content = "ERROR";
                            runningState = RunningState.Error;
                            RealTimeValue.runningState = RunningState.Error;
                            btnStart.IsEnabled = false;
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        private void RMPLCAuto_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                // Only the value "1" is acted on. A "0" or any other value from the auto point
                // changes nothing.
                if (PointValue == "1")
                {
                    arrLog = new ArrayList(); arrLog.Add("自动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ViewLog);
                    // runningState is set before the UI call so the lambda reads the new IDLE
                    // value, and AutoModel is set to true only after the button has been updated.
                    this.runningState = RunningState.IDLE;
                    btnStart.Dispatcher.Invoke(new Action(() => MState = runningState));
                    RealTimeValue.autoNotify.AutoModel = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        private void RMPLCManual_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                // Mirrors the auto handler: only "1" is acted on, and it sets MANUAL and clears
                // AutoModel.
                if (PointValue == "1")
                {
                    arrLog = new ArrayList(); arrLog.Add("手动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ViewLog);
                    this.runningState = RunningState.MANUAL;
                    btnStart.Dispatcher.Invoke(new Action(() => MState = runningState));
                    RealTimeValue.autoNotify.AutoModel = false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        /// <summary>
        /// The values of the latest auto/manual request
        /// </summary>
        private volatile string[] lastAutoManual;
        private void AutoManualWrite(string[] strValue)
        {
            try
            {
                lastAutoManual = strValue;
                // The flag is reset before the write so the wait below starts out unconfirmed.
                // Only FpAutoManual_WriteSeriesDataComplete sets it back to true.
                isAutoManual = false;
                // The address comes from the PLCAuto device in the Interaction group. If either
                // lookup finds nothing, FirstOrDefault returns null, the member access throws, and
                // the catch at the end logs it without sending anything.
                var deviceClass = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PLCAuto").FirstOrDefault();
                FpAutoManual.WriteSeriesData
                    (
                        deviceService.IP,
                        Int32.Parse(deviceService.Port),
                        deviceService.StationNo,
                        CommandCode.Write_Seven_Segment_With_Address,
                        deviceClass.IO_Address,
                      strValue
                    );
                // This waits up to 50 × 100 ms = 5 s for the confirmation. Because of task.Wait,
                // the calling thread is blocked for that whole time.
                Task task = new Task(() =>
                {
                    for (int i = 0; i < 50; i++)
                    {
                        if (isAutoManual) return;
                        System.Threading.Thread.Sleep(100);
                    }
                });
                task.Start();
                task.Wait();
                task.Dispose();
                // Without a confirmation within the window, the same values are written again from
                // a BackgroundWorker thread, unless another auto/manual request came since. The
                // retry goes through this same method, so it resets the flag and waits again.
                if (!isAutoManual)
                {
                    try
                    {
                        // The handler is declared as null first so the delegate below can refer to
                        // itself and remove itself when it runs.
                        RunWorkerCompletedEventHandler completedHandler = null;
                        using (System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker())
                        {
                            worker.DoWork += delegate (object send, DoWorkEventArgs args)
                            {
                                // Code to write PLC 切换手自动
                                if (lastAutoManual == strValue) AutoManualWrite(strValue);

                            };
                            worker.RunWorkerCompleted += completedHandler = delegate (object send, RunWorkerCompletedEventArgs args)
                            {
                                worker.RunWorkerCompleted -= completedHandler;


                            };
                            worker.RunWorkerAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
                    }
                }
                else
                    return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        private void FpAutoManual_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Setting the flag ends the 5 s poll in AutoManualWrite early and stops it from
                // scheduling another write.
                isAutoManual = true;

                arrLog = new ArrayList(); arrLog.Add("手自动切换完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ViewLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }

        /// <summary>
        /// True while the latest pause request is ON
        /// </summary>
        private volatile bool lastPauseOn;
        /// <summary>
        /// PC 暂停 讯号 ON
        /// </summary>
        private void PauseON()
        {
            try
            {
                // This follows the same confirm-or-retry pattern as AutoManualWrite. The
                // confirmation comes from FpPauseON_WriteSeriesDataComplete.
                isPauseON = false;
                lastPauseOn = true;
                // PauseON and PauseOFF write to the same PCPaused address; they differ only in the
                // value written, "1" or "0", and the confirmation flag each one uses.
                var deviceClass = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCPaused").FirstOrDefault();
                FpPauseON.WriteSeriesData
                    (
                        deviceService.IP,
                        Int32.Parse(deviceService.Port),
                        deviceService.StationNo,
                        CommandCode.Write_Seven_Segment_With_Address,
                        deviceClass.IO_Address,
                        new string[] { "1" }
                    );
                Task task = new Task(() =>
                {
                    for (int i = 0; i < 50; i++)
                    {
                        if (isPauseON) return;
                        System.Threading.Thread.Sleep(100);
                    }
                });
                task.Start();
                task.Wait();
                task.Dispose();
                // If no confirmation arrives within the roughly 5 s window, PauseON is called
                // again on a BackgroundWorker thread, unless PauseOFF was requested since, which
                // resets isPauseON and writes "1" again.
                if (!isPauseON)
                {
                    RunWorkerCompletedEventHandler completedHandler = null;
                    using (System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker())
                    {
                        worker.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            // Code to write PLC 暂停 讯号 ON
                            if (lastPauseOn) PauseON();

                        };
                        worker.RunWorkerCompleted += completedHandler = delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            worker.RunWorkerCompleted -= completedHandler;

                        };
                        worker.RunWorkerAsync();
                    }
                }
                else
                    return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        private void FpPauseON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isPauseON = true;
                // The button is moved to Pause only once the PLC has confirmed the write, not when
                // PauseON sends it.
                btnStart.Dispatcher.Invoke(new Action(() => MState = RunningState.Pause));
                arrLog = new ArrayList(); arrLog.Add("PC 暂停 讯号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ViewLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        /// <summary>
        /// PC 暂停 讯号 OFF
        /// </summary>
        private void PauseOFF()
        {
            try
            {
                // isPauseOFF is kept separate from isPauseON, so a late confirmation of one write
                // cannot end the wait of the other.
                isPauseOFF = false;
                lastPauseOn = false;
                var deviceClass = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCPaused").FirstOrDefault();
                FpPauseOFF.WriteSeriesData
                    (
                        deviceService.IP,
                        Int32.Parse(deviceService.Port),
                        deviceService.StationNo,
                        CommandCode.Write_Seven_Segment_With_Address,
                        deviceClass.IO_Address,
                        new string[] { "0" }
                    );
                Task task = new Task(() =>
                {
                    for (int i = 0; i < 50; i++)
                    {
                        if (isPauseOFF) return;
                        System.Threading.Thread.Sleep(100);
                    }
                });
                task.Start();
                task.Wait();
                task.Dispose();
                // An unconfirmed OFF write is sent again through PauseOFF on a BackgroundWorker
                // thread, in the same way as PauseON.
                if (!isPauseOFF)
                {
                    RunWorkerCompletedEventHandler completedHandler = null;
                    using (System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker())
                    {
                        worker.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            // Code to write PLC 暂停 讯号 OFF
                            if (!lastPauseOn) PauseOFF();

                        };
                        worker.RunWorkerCompleted += completedHandler = delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            worker.RunWorkerCompleted -= completedHandler;

                        };
                        worker.RunWorkerAsync();
                    }
                }
                else
                    return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        private void FpPauseOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isPauseOFF = true;
                // A confirmed OFF write moves the button to RUNNING, whatever state it showed
                // before.
                btnStart.Dispatcher.Invoke(new Action(() => MState = RunningState.RUNNING));
                arrLog = new ArrayList(); arrLog.Add("PC 暂停 讯号 OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ViewLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
        /// <summary>
        /// 取的实时警报
        /// </summary>
        private void GetRealTimeAlarm()
        {
            try
            {
                // The lookup walks the PLCAlarm group to its TotalAlarm device. A missing group or
                // device throws here and is logged by the catch below.
                Device RealTimeAlarm = deviceService.listGroups.Where(g => g.Name == "PLCAlarm").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "TotalAlarm").FirstOrDefault();
                // Reads the alarm bits from TotalAlarm on (its Length points) every 250 ms;
                // FpAlarm_ReadSeriesDataComplete maps them to MachineAlarm.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        FpAlarm.ReadSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RR, RealTimeAlarm.IO_Address, RealTimeAlarm.Length);
                        System.Threading.Thread.Sleep(250);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DeviceException);
            }
        }
    }
}
