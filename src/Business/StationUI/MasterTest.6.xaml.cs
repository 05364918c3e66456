/*
 * Drives the PLC handshakes for this station: it raises or clears the PC ready relay, reacts to
 * the PLC running signal by starting the next batch, and answers material calls by queuing the
 * calling line for discharge. Each write method clears a shared acknowledgement flag, issues an
 * asynchronous protocol write, and polls that flag for up to about five seconds. The matching
 * completion handler sets the flag and carries the sequence on: UI state, logs, live status data,
 * or the next handshake step. If no acknowledgement arrives, the same write is started again on a
 * background worker. Work state is shared through fields such as listWorkOrders, the select
 * queues, strLineNo and RealTimeValue.
 */
using AutoScale.BLL.AWS;
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common.Device;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.StationUI.ScaleStation;
using AutoWeighingSystem.Business.StationUI.ScaleStation.ScaleDevice;
using Common;
using DeviceService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static Common.Log;


namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的交互逻辑
    /// </summary>
    public partial class MasterTest : UserControl
    {
        ///<summary>
        ///PC Ready PLC交握 ON
        ///</summary>
        private void SystemReadyON()
        {
            try
            {
                // The flag is cleared before the write so that an acknowledgement from an earlier
                // write cannot end the wait below. FpSystemReadyON_WriteSeriesDataComplete sets it
                // back to true.
                isReadyON = false;
                // If the Interaction group or its PCReady point is missing, FirstOrDefault yields
                // null and the following dereference throws. The catch below writes that to the
                // device log. Value "1" is then written as an internal relay using the configured
                // IP, port and station number; int.Parse throws if Port is not numeric.
                Device readyDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCReady").FirstOrDefault();
                ((FatekProtocolYH)FpSystemReadyON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteInternalRelay,
                    readyDevice.IO_Address, new string[] { "1" });

                // Checks the flag every 100 ms for at most 50 rounds, so the wait lasts about 5
                // seconds at most. It returns early once the completion handler has set isReadyON.
                var taskWaitING = new Task(() => { 
                    for (int i = 0; i < 50; i++)
                    {
                        if (isReadyON == true)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    } 
                });
                // Start followed by Wait holds the calling thread until the poll ends, which makes
                // the write-and-wait synchronous for the caller.
                taskWaitING.Start();
                taskWaitING.Wait();
                taskWaitING.Dispose();
                // Still false means no acknowledgement came within the wait. The whole method then
                // runs again on a background worker, so this call returns while the retry clears
                // the flag, writes and waits again.
                if (isReadyON == false)
                {
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        // Each retry round that also times out starts one more worker in the same
                        // way. A round that throws is logged and starts no further worker.
                        bw.DoWork += (send, args) => { SystemReadyON(); };
                        bw.RunWorkerCompleted += (send, args) => { };
                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
                

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }

        /// <summary>
        /// Completion callback of the ready-ON write. Setting isReadyON ends the polling loop in
        /// SystemReadyON; after that the Ready state is shown and published.
        /// </summary>
        private void FpSystemReadyON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isReadyON = true;

                // Dispatcher.Invoke runs the assignment synchronously on the thread that owns
                // btnStart, so the state change does not happen on the callback's thread.
                btnStart.Dispatcher.Invoke((Action)(() =>
                {
                    MState = RunningState.Ready;
                }));
                
                // The log entry is collected in a list local to this callback.
                ArrayList readyLog = new ArrayList();
                readyLog.Add("PC Ready 讯号 ON");
                Log.GetIns().WriteReadmeLog(readyLog, LogType.MAIN_LOG);
                try
                {
                    // Publishes ready as attribute value "1" for this machine ID with machine type
                    // 1. The inner catch logs a failure here on its own; the flag and Ready state
                    // set above stay as they are.
                    RealTimeDataCollection(new DataCollectionModel
                    {
                        AttributeValue = "1",
                        LineID = SystemSetting.MachineID,
                        MachineType = 1
                    });
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }
        ///<summary>
        ///PC Ready PLC交握 OFF
        ///</summary>
        private void SystemReadyOFF()
        {
            try
            {
                // Same handshake as SystemReadyON, but it writes "0" to the PCReady relay and
                // waits on isReadyOFF, which FpSystemReadyOFF_WriteSeriesDataComplete sets.
                isReadyOFF = false;
                Device readyDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCReady").FirstOrDefault();
                ((FatekProtocolYH)FpSystemReadyOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteInternalRelay,
                    readyDevice.IO_Address, new string[] { "0" });
                // At most 50 polls of 100 ms, about 5 seconds, ending early once the OFF
                // acknowledgement arrives.
                var taskWaitING = new Task(() => { for (int i = 0; i < 50; i++) { if (isReadyOFF == true) { return; } Thread.Sleep(100); } });
                taskWaitING.Start();
                taskWaitING.Wait();
                taskWaitING.Dispose();
                // A timed-out OFF write is repeated on a background worker in the same way as the
                // ON write.
                if (isReadyOFF == false)
                {
                    using (BackgroundWorker bw1 = new BackgroundWorker())
                    {
                        bw1.DoWork += (send, args) => { SystemReadyOFF(); };
                        bw1.RunWorkerCompleted += (send, args) => { };
                        bw1.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }

        /// <summary>
        /// Completion of the ready-OFF write. Besides acknowledging it, it ends the run: metering
        /// stops and all per-run state shown in the live notifications and the scale objects is
        /// reset.
        /// </summary>
        private void FpSystemReadyOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isReadyOFF = true;

                arrLog = new ArrayList();
                arrLog.Add("PC Ready 讯号 OFF Complete");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MAIN_LOG);

                // Metering is stopped first; then the work-order and formula numbers go back to
                // empty strings and the batch counters to 0.
                MeteringStopRun();
                RealTimeValue.currentProductionNotify.WorkOrderNo = "";
                RealTimeValue.currentProductionNotify.FormulaNo = "";
                RealTimeValue.currentProductionNotify.Batch = 0;
                RealTimeValue.currentProductionNotify.CurrentBatch = 0;
                // The rubber metering alarm is cleared, and both Dispose and DisposeList are
                // called on the rubber notification.
                RealTimeValue.MachineAlarm.RubberMeteringProcess = false;
                RealTimeValue.currentRubberNotify.Dispose();
                RealTimeValue.currentRubberNotify.DisposeList();
                // The current work order is cleared, then the host, deputy and liquid scales and
                // the rubber station are disposed in turn.
                CurrentWorkOrder.WorkOrderClear();
                HostScale.Dispose();
                DeputyScale.Dispose();
                LiquidScale.Dispose();
                Rubber_Station.Dispose();
                try
                {
                    // Publishes not-ready as attribute value "0". A failure here is logged on its
                    // own, after the reset above has already been done.
                    RealTimeDataCollection(new DataCollectionModel
                    {
                        AttributeValue = "0",
                        LineID = SystemSetting.MachineID,
                        MachineType = 1
                    });
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }

        /// <summary>
        /// PLC RUNNING 讯号 ON 读到讯号后执行  配方表 to 计量秤
        /// 先读当班进订单 去配方表找当批 配方
        /// </summary>
        private void RMPLCRUNNING_DeviceChange(string PointAddress, string PointValue)
        {
            // These locals hold the results of the formula load, the scale selection and the order
            // update for the current branch.
            bool isSuccess;
            bool isCalculate;
            bool updateState;
            try
            {
                // Only the string "1" counts as ON. Any other value, null included, sets IDLE and
                // logs the signal as OFF.
                if (PointValue == "1")
                {
                    arrLog = new ArrayList();
                    arrLog.Add("PLC RUNNING 讯号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MAIN_LOG);

                    // MachineType chooses the behaviour. Cases "0" and "2" start the next batch,
                    // case "1" does nothing on this signal, and any other value only switches to
                    // RUNNING.
                    switch (SystemSetting.MachineType)
                    {
                        case "0"://密炼

                            // Only the first order in listWorkOrders is used. With an empty list
                            // nothing starts, but the state still becomes RUNNING below.
                            if (listWorkOrders.Count > 0)
                            {
                                //当前批报
                                isSuccess = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);

                                // The order state and the scales change only when the batch
                                // formula for the order's line number was loaded.
                                if (isSuccess)
                                {
                                    try
                                    {
                                        // Writes OrderState 2 for the first order. A database
                                        // error is logged to the DB log, and the steps below still
                                        // run.
                                        updateState = b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel
                                        {
                                            OrderState = 2,//进行中
                                            WorkOrderNo = listWorkOrders[0].WorkOrderNo
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.GetIns().WriteErrorLog(ex, LogType.DB_LOG);
                                    }

                                    // dli is invoked only when it has been set, after the order
                                    // update.
                                    if (dli != null)
                                    {
                                        dli();
                                    }
                                    isCalculate = false;
                                    // Each scale formula of the current order whose selection is
                                    // AutoDischarge flags one scale by FormulaType: "1" the host
                                    // scale, "2" the deputy scale, "3" the liquid scale; other
                                    // types are skipped. For example, formulas of type "1" and "3"
                                    // call MeteringFlag("1") on HostScale and LiquidScale only.
                                    foreach (var scaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                                    {
                                        switch (scaleFormulaType.FormulaType)
                                        {
                                            case "1":
                                                isCalculate = true;
                                                HostScale.MeteringFlag("1");
                                                break;
                                            case "2":
                                                isCalculate = true;
                                                DeputyScale.MeteringFlag("1");
                                                break;
                                            case "3":
                                                isCalculate = true;
                                                LiquidScale.MeteringFlag("1");
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    if (isCalculate == false)
                                    {
                                    }
                                }
                            }
                            break;
                        case "1"://挤出
                            break;
                        case "2"://出库
                            // Case "2" repeats the case "0" start and logs each metering-flag
                            // write. It then also starts the rubber sections, AMeteringON and the
                            // process display.
                            if (listWorkOrders.Count > 0)
                            {
                                //当前批报
                                isSuccess = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);

                                if (isSuccess)
                                {
                                    try
                                    {
                                        // Same OrderState 2 update as in case "0". A database
                                        // error is logged and does not stop the rubber start
                                        // below.
                                        updateState = b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel
                                        {
                                            OrderState = 2,//进行中
                                            WorkOrderNo = listWorkOrders[0].WorkOrderNo
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.GetIns().WriteErrorLog(ex, LogType.DB_LOG);
                                    }

                                    if (dli != null)
                                    {
                                        dli();
                                    }
                                    isCalculate = false;
                                    foreach (var scaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                                    {
                                        switch (scaleFormulaType.FormulaType)
                                        {
                                            case "1":
                                                isCalculate = true;
                                                HostScale.MeteringFlag("1");
                                                arrLog = new ArrayList();
                                                arrLog.Add("Write 主磅计量旗标 1(通知PLC下载新的配方)");
                                                Log.GetIns().WriteReadmeLog(arrLog, LogType.MAIN_LOG);
                                                break;
                                            case "2":
                                                isCalculate = true;
                                                DeputyScale.MeteringFlag("1");
                                                arrLog = new ArrayList();
                                                arrLog.Add("Write 副磅计量旗标 1(通知PLC下载新的配方)");
                                                Log.GetIns().WriteReadmeLog(arrLog, LogType.MAIN_LOG);
                                                break;
                                            case "3":
                                                isCalculate = true;
                                                LiquidScale.MeteringFlag("1");
                                                arrLog = new ArrayList();
                                                arrLog.Add("Write 液磅计量旗标 1(通知PLC下载新的配方)");
                                                Log.GetIns().WriteReadmeLog(arrLog, LogType.MAIN_LOG);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    if (isCalculate == false)
                                    {
                                    }

                                    // The section list is cleared and rebuilt for the first work
                                    // order, so the checks below only see this order's sections.
                                    listRubberSectionFormulaModels.Clear();
                                    if (listWorkOrders.Count > 0)
                                    {
                                        UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                                    }
                                    // A section starts only when at least one section is waiting
                                    // in DownloadFormula and none is Discharge or Metering, so at
                                    // most one section meters at a time. For example, states
                                    // [DownloadFormula, DownloadFormula] make the first one
                                    // Metering; [Metering, DownloadFormula] change nothing.
                                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                                    {
                                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                                        {
                                            if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                                            {
                                                listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                                                // The section now in Metering is published as the
                                                // current rubber section before the rubber station
                                                // runs.
                                                RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                                                Rubber_Station.MeteringRun();
                                            }
                                        }
                                    }
                                    // AMeteringON runs after every successful start, whether or
                                    // not a rubber section was started.
                                    AMeteringON();
                                    // The process view is loaded only while no work order number
                                    // is shown. Once a number is set, later RUNNING signals do not
                                    // reload it.
                                    if (RealTimeValue.processNotify.WorkOrderNo == null || RealTimeValue.processNotify.WorkOrderNo == "")
                                    {
                                        UpdateWorkerProcess(listWorkOrders[0].WorkOrderNo);
                                        RealTimeValue.processNotify.UpdateShowProcess();
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    // Reached for every ON signal, even when no order was started or the formula
                    // failed to load. An exception earlier in the method skips this, and it is
                    // only logged.
                    btnStart.Dispatcher.Invoke((Action)(() =>
                    {
                        MState = RunningState.RUNNING;
                    }));
                }
                else
                {
                    btnStart.Dispatcher.Invoke((Action)(() =>
                    {
                        MState = RunningState.IDLE;
                    }));

                    arrLog = new ArrayList();
                    arrLog.Add("PLC RUNNING 讯号 OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MAIN_LOG);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }

        /// <summary>
        /// Logs every reported point and value under the station name, then accepts the call only
        /// when all reported values are "1". Two points both "1" start Call_AON; one "1" and one
        /// "0" are only logged. An empty dictionary also passes, since a count of 0 equals 0.
        /// </summary>
        private void RMMCall_A_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {

                arrLog = new ArrayList();
                foreach (var key in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + " " + DeviceValue[key]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, LogType.BatchCall_Station_Main_LOG);

                var requestRunING = DeviceValue.Where(d => d.Value == "1");
                if (requestRunING.Count() == DeviceValue.Count)
                {
                    Call_AON();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }

        /// <summary>
        ///進料请求 A PLC交握1
        ///</summary>
        private void Call_AON()
        {
            try
            {
                // One mixed write sets both the CallRecive_A and CallReciveComplete_A relays to
                // "1". The method then waits as SystemReadyON does until
                // FpCall_AON_WriteMixedDataComplete sets isCall_AON.
                isCall_AON = false;
                // A missing Interaction group or call point yields null here. The exception is
                // caught and written to the device log, so no write is sent.
                Device iDeviceCall_A = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallRecive_A").FirstOrDefault();
                Device iDeviceCallComplete_A = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallReciveComplete_A").FirstOrDefault();
                ((FatekProtocolYH)FpCall_AON).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.MixedWrite,
                            new string[,] {
                                        { iDeviceCall_A.IO_Address, "1" }, { iDeviceCallComplete_A.IO_Address, "1" }
                                 });
                // Polls every 100 ms for at most 50 rounds, about 5 seconds, and stops early once
                // isCall_AON is true.
                var taskWaitING = new Task(() => { for (int i = 0; i < 50; i++) { if (isCall_AON == true) { return; } Thread.Sleep(100); } });
                taskWaitING.Start();
                taskWaitING.Wait();
                taskWaitING.Dispose();
                // No acknowledgement in time: the same mixed write is repeated on a background
                // worker.
                if (isCall_AON == false)
                {
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += (send, args) => { Call_AON(); };
                        bw.RunWorkerCompleted += (send, args) => { };
                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }

        /// <summary>
        /// Acknowledges the call write and runs Call_A directly in this callback. The queueing
        /// logic therefore runs once for each acknowledged write.
        /// </summary>
        private void FpCall_AON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            isCall_AON = true;
            Call_A();
        }

        private void Call_A()
        {
            try
            {
                // Lines are queued only while RUNNING. In every state Call_ADeviceRun still
                // follows at the end to answer the call request.
                if (runningState == RunningState.RUNNING)
                {
                    switch (SystemSetting.MachineType)
                    {
                        case "0":
                            {
                                // Case "0": the first entry of strLineNo is queued for feeding
                                // only when section feeding can be selected and the line is not
                                // queued already; section discharge then starts. A repeated call
                                // from a queued line is ignored.
                                if (strLineNo.Length > 0)
                                {
                                    if (ISSectionFeedingSelect())
                                    {
                                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                                        {
                                            FeedingSelectQueue.Add(new CallSelect
                                            {
                                                LineNo = strLineNo[0]
                                            });
                                            SectionDischarge();
                                        }
                                    }
                                }
                            }
                            break;
                        case "1":
                            {
                                //多炼机时，同时只能有一个工作站叫料
                                if (strLineNo.Length > 1)
                                {
                                    // Case "1" needs more than one entry in strLineNo. A line not
                                    // yet in CallSelectQueue is added only if ISMoreLineCallSelect
                                    // allows it, and then the call output and production run
                                    // start.
                                    if (!CallSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                                    {
                                        if (ISMoreLineCallSelect(strLineNo[0]))
                                        {
                                            CallSelectQueue.Add(new CallSelect
                                            {
                                                LineNo = strLineNo[0]
                                            });
                                            ACallON();
                                            RunningProduction();
                                        }
                                        else
                                        {
                                        }
                                    }
                                    else
                                    {
                                        // A line that is already queued gets feeding only when it
                                        // is at the head of CallSelectQueue,
                                        // ISMoreLineFeedingelect allows it, and it is not yet in
                                        // FeedingSelectQueue.
                                        if (CallSelectQueue.Count > 0)
                                        {
                                            if (CallSelectQueue[0].LineNo == strLineNo[0])
                                            {
                                                if (ISMoreLineFeedingelect(strLineNo[0]))
                                                {
                                                    if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                                                    {
                                                        FeedingSelectQueue.Add(new CallSelect
                                                        {
                                                            LineNo = strLineNo[0]
                                                        });
                                                        // Discharge ready is switched off before the
                                                        // multi-line discharge starts.
                                                        DischargeReadyOFF();
                                                        SectionMoreLineDischarge();
                                                    }
                                                }
                                                else
                                                {

                                                }
                                            }
                                            else
                                            {
                                            }
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                            }
                            break;
                        case "2":
                            {
                                //多出库机时，多个工作站交错叫料
                                if (strLineNo.Length > 0)
                                {
                                    // Case "2" checks for a duplicate before asking
                                    // ISMoreSectionFeedingSelect; only a new, allowed line is
                                    // queued and starts middle discharge.
                                    if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                                    {
                                        if (ISMoreSectionFeedingSelect())
                                        {
                                            FeedingSelectQueue.Add(new CallSelect
                                            {
                                                LineNo = strLineNo[0]
                                            });
                                            MiddleStartDischarge();
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }

                }
                // Runs after every branch and also when not RUNNING, so each acknowledged call
                // continues to the OFF step unless an exception occurred first.
                Call_ADeviceRun();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }

        /// <summary>
        /// 確認叫料請求OFF 交握
        /// </summary>
        private void Call_ADeviceRun()
        {
            try
            {
                // With RNCall_ADevice null, nothing is logged and the sequence stops here, so
                // Call_AOFF is not reached.
                if (RNCall_ADevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("叫料讯号A PLC 交握 OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MAIN_LOG);

                    // Starts the OFF action. RNCall_ADevice_DeviceActionComplete continues the
                    // sequence when the action reports completion.
                    RNCall_ADevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }

        /// <summary>
        /// Completion of the OFF device action. It logs the step and then hands on to Call_AOFF.
        /// </summary>
        private void RNCall_ADevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("叫料讯号A PLC 交握 OFF Complete");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MAIN_LOG);
                Call_AOFF();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.DEVICE_LOG);
            }
        }
    }
}
