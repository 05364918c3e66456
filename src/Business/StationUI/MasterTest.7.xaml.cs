/*
 * Handles the PLC handshakes for material-call signals A and B and, when a B call arrives, chooses
 * the station's next production or discharge step. Each handshake writes the CallRecive and
 * CallReciveComplete points of the "Interaction" device group to 1 or 0 in one WriteMixedData
 * call. It then polls a shared flag that the matching completion handler sets, and tries again on
 * a background worker if the flag is still unset after five seconds. For B, the chain is: a device
 * change whose values all match the Common.aConvOn text starts Call_BON, whose completion runs
 * Call_B, then Call_BDeviceRun, whose action completion runs Call_BOFF. The IS… methods read the
 * current work order's section states and batch counts to decide whether a line or section may go
 * next, and every method logs caught exceptions and returns false where it returns a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Data;
using AutoWeighingSystem.Business.Common.SystemClass;
using DeviceService;
using AutoWeighingSystem.Business.Common.UIResources;
using AutoWeighingSystem.Business.Common.UserManagement;
using AutoWeighingSystem.Business.Common.BLL;
using AutoWeighingSystem.Business.StationUI;
using AutoWeighingSystem.Model.Product;
using AutoWeighingSystem.Business.PropertyUI;
using ComCCTV;
using AutoWeighingSystem.Business.Common.Device;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// Interaction logic for MasterTest.xaml
    /// </summary>
    public partial class MasterTest : UserControl
    {
        #region 下部訊號

        #region 叫料訊號(包 11/26為進色料改)加入95-MB
        /// <summary>
        /// Call Trigger Off
        /// </summary>
        private void Call_AOFF()
        {
            // Resets both A call points to 0, then blocks the calling thread for up to five
            // seconds waiting for the write to be acknowledged. On timeout it calls itself again
            // on a background worker, so attempts continue until an acknowledgement arrives, with
            // no limit on their number.
            try
            {
                // Cleared before the write so that an acknowledgement left from an earlier attempt
                // does not count. FpCall_AOFF_WriteMixedDataComplete sets it back to true.
                isCall_AOFF = false;
                // Both devices come from the first group named "Interaction". If that group or a
                // device with the given title is missing, the null access throws, and the catch
                // below only logs it, so no retry is scheduled on that path.
                Device CallReviceA_S1 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallRecive_A").FirstOrDefault();
                Device CallReviceCompleteA_S1 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallReciveComplete_A").FirstOrDefault();
                // One mixed write sets the receive and receive-complete addresses to 0 at the
                // station's IP, port and station number. Port must parse as an integer, or
                // int.Parse throws into the catch.
                FpCall_AOFF.WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.YWRNAconvText, new string[,] { { CallReviceA_S1.IO_Address, "0" }, { CallReviceCompleteA_S1.IO_Address, "0" } });

                // Polls the flag every 100 ms. i runs from 0 to 49, because at i = 50 the test
                // 5000 < 5000 fails, so the wait lasts at most about 50 × 100 ms = five seconds
                // and ends as soon as the flag turns true.
                Task CheckCallOFF = new Task(() =>
                {
                    for (int i = 0; i * 100 < 5000; i++)
                    {
                        if (isCall_AOFF)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                try
                {
                    CheckCallOFF.Start();
                    // Wait keeps the thread that called Call_AOFF blocked until the polling loop
                    // ends, so the caller does not return until the acknowledgement arrives or the
                    // five seconds run out.
                    CheckCallOFF.Wait();
                    CheckCallOFF.Dispose();
                }
                finally
                {
                    if (CheckCallOFF != null)
                        ((IDisposable)CheckCallOFF).Dispose();
                }
                // A false flag here means no acknowledgement came within five seconds. The worker
                // runs Call_AOFF again on another thread, which repeats the write and the wait.
                if (!isCall_AOFF)
                {
                    RunWorkerCompletedEventHandler Completed = null;
                    using (BackgroundWorker bgWorker = new BackgroundWorker())
                    {
                        bgWorker.DoWork += (send, args) =>
                        {
                            Call_AOFF();
                        };
                        bgWorker.RunWorkerCompleted += Completed = (send, args) =>
                        {
                            bgWorker.DoWork -= (send1, args1) =>
                            {
                                Call_AOFF();
                            };
                            bgWorker.RunWorkerCompleted -= Completed;
                        };
                        bgWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Completion handler for the A-off write. Setting the flag ends the polling loop in
        /// Call_AOFF early, and the retry branch is then skipped.
        /// </summary>
        private void FpCall_AOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            isCall_AOFF = true;
        }

        /// <summary>
        /// Runs when the watched B call points change. Every key and value is first written to the
        /// RecordSQL log with the station name. arrLog is a shared field that is replaced with a
        /// new list on each call.
        /// </summary>
        private void RMMCall_B_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                arrLog = new ArrayList();
                foreach (var strKeyStr in DeviceValue.Keys)
                {
                    //Insert to log
                    arrLog.Add(StationName + "  " + strKeyStr + " " + DeviceValue[strKeyStr]);
                }
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.RecordSQL);

                var diccallon = DeviceValue.Where(g => g.Value == GetXMLTestValue.GetIns().gettext("Common.aConvOn"));
                // Call_BON starts only when every value matches the Common.aConvOn text. If two
                // points are reported and only one matches, then 1 ≠ 2 and nothing happens. An
                // empty dictionary passes, because a count of 0 equals 0.
                if (diccallon.Count() == DeviceValue.Count)
                {
                    Call_BON();
                }
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Call Trigger On
        /// </summary>
        private void Call_BON()
        {
            try
            {
                // Same handshake as Call_AOFF but writes 1 to both B points. Success is signalled
                // by FpCall_BON_WriteMixedDataComplete, which also continues to Call_B.
                isCall_BON = false;
                Device CallReviceB_S1 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallRecive_B").FirstOrDefault();
                Device CallReviceCompleteB_S1 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallReciveComplete_B").FirstOrDefault();
                FpCall_BON.WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.YWRNAconvText, new string[,] { { CallReviceB_S1.IO_Address, "1" }, { CallReviceCompleteB_S1.IO_Address, "1" } });

                Task CheckCallON = new Task(() =>
                {
                    for (int i = 0; i * 100 < 5000; i++)
                    {
                        if (isCall_BON)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                try
                {
                    CheckCallON.Start();
                    CheckCallON.Wait();
                    CheckCallON.Dispose();
                }
                finally
                {
                    if (CheckCallON != null)
                        ((IDisposable)CheckCallON).Dispose();
                }
                // On timeout Call_BON runs again on a worker thread. The next step, Call_B, is
                // started only from the completion handler, never from here.
                if (!isCall_BON)
                {
                    RunWorkerCompletedEventHandler Completed = null;
                    using (BackgroundWorker bgWorker = new BackgroundWorker())
                    {
                        bgWorker.DoWork += (send, args) =>
                        {
                            Call_BON();
                        };
                        bgWorker.RunWorkerCompleted += Completed = (send, args) =>
                        {
                            bgWorker.DoWork -= (send1, args1) =>
                            {
                                Call_BON();
                            };
                            bgWorker.RunWorkerCompleted -= Completed;
                        };
                        bgWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Call On Success
        /// </summary>
        private void FpCall_BON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The flag is set before Call_B so that the polling loop in Call_BON can finish.
            // Call_B runs on whichever thread raises this completion event.
            isCall_BON = true;
            Call_B();
        }

        /// <summary>
        /// Call B
        /// </summary>
        private void Call_B()
        {
            // Acts only while runningState is RUNNING, and only when strLineNo has a second
            // element, which serves as the line number and queue key. Whatever the state or
            // machine type, it then ends with Call_BDeviceRun to close the PLC handshake, unless
            // an exception is thrown first.
            try
            {
                    //分站確認
                    if (runningState == RunningState.RUNNING)
                    {
                        switch (SystemSetting.MachineType)
                        {
                            // Machine type "0": each line number enters FeedingSelectQueue at most
                            // once, and only the call that adds it starts SectionDischarge.
                            // Repeated calls for a queued line do nothing.
                            case "0":
                                if (strLineNo.Length > 1)
                                {
                                    if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[1]))
                                    {
                                        FeedingSelectQueue.Add(new CallSelect { LineNo = strLineNo[1] });
                                        this.SectionDischarge();
                                    }
                                }
                                break;
                            // Machine type "1" serves two stages with the same signal. The first
                            // call for a line, if ISMoreLineCallSelect allows it, queues the line
                            // in CallSelectQueue and starts BCallON and RunningProduction. A later
                            // call for a line that is already queued can lead on to discharge.
                            case "1":
                                if (strLineNo.Length > 1)
                                {
                                    if (!CallSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[1]))
                                    {
                                        // For example, take line "2" that is not queued, is not
                                        // the current line, and whose work order is at
                                        // CurrentBatch 3 with FinishBatch 5. Because 3 < 5, the
                                        // check returns true and production starts. At 5 of 5 the
                                        // call is ignored and the line is not queued.
                                        if (this.ISMoreLineCallSelect(strLineNo[1]))
                                        {
                                            CallSelectQueue.Add(new CallSelect { LineNo = strLineNo[1] });
                                            this.BCallON();
                                            this.RunningProduction();
                                        }
                                    }
                                    else
                                    {
                                        if (CallSelectQueue.Count > 0)
                                        {
                                            // Discharge is considered only for the line at the
                                            // head of CallSelectQueue, so lines discharge in the
                                            // order their calls were accepted.
                                            if (CallSelectQueue[0].LineNo == strLineNo[1])
                                            {
                                                // The line must be the current work order's line,
                                                // with an AutoDischarge section that is Metering or
                                                // Discharge, and must not already be in
                                                // FeedingSelectQueue. DischargeBReadyOFF runs before
                                                // SectionMoreLineDischarge.
                                                if (this.ISMoreLineFeedingelect(strLineNo[1]))
                                                {
                                                    if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[1]))
                                                    {
                                                        FeedingSelectQueue.Add(new CallSelect { LineNo = strLineNo[1] });
                                                        this.DischargeBReadyOFF();
                                                        this.SectionMoreLineDischarge();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            // Machine type "2": the line is queued and MiddleStartDischarge starts
                            // only when ISMoreSectionFeedingSelect agrees. That check reads the
                            // current work order's sections and does not use this line number.
                            case "2":
                                if (strLineNo.Length > 1)
                                {
                                    if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[1]))
                                    {
                                        if (this.ISMoreSectionFeedingSelect())
                                        {
                                            FeedingSelectQueue.Add(new CallSelect { LineNo = strLineNo[1] });
                                            this.MiddleStartDischarge();
                                        }
                                    }
                                }
                                break;
                            // Any other machine type leaves both queues untouched, and only the
                            // handshake in Call_BDeviceRun follows.
                            default:
                                break;
                        }
                    }
                    Call_BDeviceRun();
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Call B PLC Off --叫料訊號關閉區
        /// </summary>
        private void Call_BDeviceRun()
        {
            try
            {
                // When RNCall_BDevice is null the step is skipped without logging, and this path
                // does not go on to Call_BOFF.
                if (RNCall_BDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("叫料讯号B PLC 交握 OFF");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCReq);

                    // Triggers the device action that drops the B handshake on the PLC side.
                    // RNCall_BDevice_DeviceActionComplete logs its completion and continues with
                    // Call_BOFF.
                    RNCall_BDevice.DeviceAction();
                }
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Device Action Complete
        /// </summary>
        private void RNCall_BDevice_DeviceActionComplete(string ActionEventArgs)
        {
            // Logs the completed PLC off handshake and then resets the B call points. The
            // ActionEventArgs text is not used.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("叫料讯号B PLC 交握 OFF Complete");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCReq);

                this.Call_BOFF();
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
            }
        }
        /// <summary>
        /// Call Trigger Off
        /// </summary>
        private void Call_BOFF()
        {
            try
            {
                // Works the same way as Call_AOFF for the B points: it writes 0 to both, waits up
                // to five seconds for FpCall_BOFF_WriteMixedDataComplete, and retries on a
                // background worker until the acknowledgement arrives.
                isCall_BOFF = false;
                Device CallReviceB_S1 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallRecive_B").FirstOrDefault();
                Device CallReviceCompleteB_S1 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallReciveComplete_B").FirstOrDefault();
                FpCall_BOFF.WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.YWRNAconvText, new string[,] { { CallReviceB_S1.IO_Address, "0" }, { CallReviceCompleteB_S1.IO_Address, "0" } });

                Task CheckCallOFF = new Task(() =>
                {
                    for (int i = 0; i * 100 < 5000; i++)
                    {
                        if (isCall_BOFF)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                try
                {
                    CheckCallOFF.Start();
                    CheckCallOFF.Wait();
                    CheckCallOFF.Dispose();
                }
                finally
                {
                    if (CheckCallOFF != null)
                        ((IDisposable)CheckCallOFF).Dispose();
                }
                if (!isCall_BOFF)
                {
                    RunWorkerCompletedEventHandler Completed = null;
                    using (BackgroundWorker bgWorker = new BackgroundWorker())
                    {
                        bgWorker.DoWork += (send, args) =>
                        {
                            Call_BOFF();
                        };
                        bgWorker.RunWorkerCompleted += Completed = (send, args) =>
                        {
                            bgWorker.DoWork -= (send1, args1) =>
                            {
                                Call_BOFF();
                            };
                            bgWorker.RunWorkerCompleted -= Completed;
                        };
                        bgWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Call Off Success
        /// </summary>
        private void FpCall_BOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            isCall_BOFF = true;
        }
        #endregion

        #region 是否地下制程還有等待
        /// <summary>
        /// 是否地下制程還有等待
        /// </summary>
        private bool ISSectionFeedingSelect()
        {
            // Returns true when any section of any AutoDischarge scale formula in the current work
            // order is Metering or Discharge. The loops never stop early, and the result is never
            // set back to false once true. A null work order or list throws, and the catch returns
            // false.
            try
            {
                bool result = false;

                foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    foreach (SectionFormula section in sft.listSectionFormulas)
                    {
                        if (section.meteringState == MeteringState.Metering || section.meteringState == MeteringState.Discharge)
                        {
                            result = true;
                        }
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
                return false;
            }
        }
        #endregion

        #region 是否為最近一條線別--判斷叫料先後順序
        /// <summary>
        /// 是否為最近一條線別
        /// </summary>
        private Boolean ISMoreLineCallSelect(string strLineNo)
        {
            try
            {
                bool result = false;
                // Two paths. If a work order with a non-empty line number is already loaded, the
                // check runs against the current order. If not, GetWorkOrder loads the calling
                // line first, and a similar check follows.
                if (listWorkOrders.Where(w => w.LineNo != "").Count() > 0)
                {
                    // With no current line number, any call is allowed without checking batches.
                    if (CurrentWorkOrder.LineNo != null)
                    {
                        // For a line other than the current one, the call is allowed while that
                        // line's work order has batches left: CurrentBatch 3 with FinishBatch 5
                        // gives true, 5 with 5 gives false. If no loaded work order has this line
                        // number, FirstOrDefault yields null, the property access throws, and the
                        // catch returns false.
                        if (strLineNo != CurrentWorkOrder.LineNo)
                        {
                            if (listWorkOrders.Where(w => w.LineNo == strLineNo).FirstOrDefault().CurrentBatch < listWorkOrders.Where(w => w.LineNo == strLineNo).FirstOrDefault().FinishBatch)
                            {
                                result = true;//工單線別不相等，最近工單批數小於完工批數
                            }
                            else
                            {
                                result = false;//最後一批
                            }
                        }
                        else
                        {
                            // For the current line, a batch that is already metering refuses the
                            // call. Otherwise the same CurrentBatch < FinishBatch rule applies.
                            if (RealTimeValue.currentMeteringNotify.MeteringState)
                            {
                                result = false;//當前工單批目馳執行中
                            }
                            else
                            {
                                if (listWorkOrders.Where(w => w.LineNo == strLineNo).FirstOrDefault().CurrentBatch < listWorkOrders.Where(w => w.LineNo == strLineNo).FirstOrDefault().FinishBatch)
                                {
                                    result = true;
                                }
                                else
                                {
                                    result = false;//最後一批
                                }
                            }
                        }
                    }
                    else
                    {
                        result = true;//無配方，不監控
                    }
                }
                else
                {

                    // Loads work orders for the calling line only, then repeats the non-empty
                    // test. If nothing is loaded even then, the call is refused.
                    GetWorkOrder(new string[] { strLineNo });
                    if (listWorkOrders.Where(w => w.LineNo != "").Count() > 0)
                    {
                        if (CurrentWorkOrder.LineNo != null && CurrentWorkOrder.LineNo != "")
                        {
                            // On this path the batch-count rule applies only when the calling line
                            // differs from the current line. A call for the current line itself is
                            // refused.
                            if (strLineNo != CurrentWorkOrder.LineNo)
                            {
                                if (listWorkOrders.Where(w => w.LineNo == strLineNo).FirstOrDefault().CurrentBatch < listWorkOrders.Where(w => w.LineNo == strLineNo).FirstOrDefault().FinishBatch)
                                {
                                    result = true;//工單線別不相等，最近工單批數小於完工批數
                                }
                                else
                                {
                                    result = false;//最後一批
                                }
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = true;//無配方，不監控
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
                return false;
            }
        }
        #endregion

        #region 是否為最近一條線別--判斷排料先後順序
        /// <summary>
        /// 是否為最近一條線別--判斷排料先後順序
        /// </summary>
        private Boolean ISMoreLineFeedingelect(string strLineNo)
        {
            try
            {
                bool result = false;

                // Discharge is watched only for the current work order's line. Any other line, or
                // no current line, gives false.
                if (CurrentWorkOrder.LineNo != null)
                {
                    if (strLineNo != CurrentWorkOrder.LineNo)
                    {
                        result = false;//當前工單號碼不相等，不監控排料
                    }
                    else
                    {
                        // Same section test as ISSectionFeedingSelect, true when any AutoDischarge
                        // section is Metering or Discharge, but reached only for the current line.
                        foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                        {
                            foreach (SectionFormula section in sft.listSectionFormulas)
                            {
                                if (section.meteringState == MeteringState.Metering || section.meteringState == MeteringState.Discharge)
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    result = false;//無配方，不監控排料
                }
                return result;
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
                return false;
            }
        }
        #endregion

        #region 判斷是否為最小段等待接料
        /// <summary>
        /// 判斷是否為最小段等待接料
        /// </summary>
        private Boolean ISMoreSectionFeedingSelect()
        {
            // Decides whether a waiting section may take material. SystemSetting.WaitFeeding
            // selects one of two checks. Any exception, including a null work order, gives false.
            try
            {
                bool result = false;

                // 解決在地下計量段號不一致且地上已接滿
                // 找出MIN最小的段號
                #region

                if (SystemSetting.WaitFeeding)
                {
                    // MinSection is a shared field that is reset on every call before the scan,
                    // and ProcessConfirmation below receives its value.
                    MinSection = int.MaxValue;

                    // For each AutoDischarge formula type, the result turns true if any section is
                    // in a state other than MiddleDischargeComplete and DownloadFormula. Min over
                    // the sections not yet MiddleDischargeComplete throws
                    // InvalidOperationException when a formula type has none left, which ends in
                    // the catch with false.
                    foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        foreach (SectionFormula section in sft.listSectionFormulas)
                        {
                            if (section.meteringState != MeteringState.MiddleDischargeComplete && section.meteringState != MeteringState.DownloadFormula)
                            {
                                result = true;
                            }
                        }

                        //找出MIN最小的段號
                        int minsection = sft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Min(s => s.Section);
                        if (minsection < MinSection)
                        {
                            MinSection = minsection;
                        }

                      
                    }
                    if (result)
                    {
                        // When sections are pending, ProcessConfirmation is called with MinSection
                        // and "IN1", and its answer becomes the result. When none are pending, the
                        // result stays false and ProcessConfirmation is not called.
                        result = ProcessConfirmation(MinSection, "IN1");
                    }

                }
                else
                {
                        // Without WaitFeeding the decision is left to ISWaitFeeding, which also
                        // sets the AutoScaleStep field through its out parameter.
                        result = ISWaitFeeding(out AutoScaleStep);

                }
                #endregion
                return result;

            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.Error);
                return false;
            }
        }
        #endregion

        

        #endregion
    }
}
