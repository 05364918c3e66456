/*
 * Drives PLC coils for the weighing station's call lamps and its metering permission, and decides
 * when a batch's discharge may be signalled. Each coil write goes through its own FatekProtocolYH
 * object, and a completion handler sets a shared bool. The writer polls that bool for about five
 * seconds and, with no confirmation, repeats the write on a BackgroundWorker. RunningProduction
 * takes the line at the head of CallSelectQueue, loads its batch formula, switches that line's
 * call lamp off, flags the host, deputy or liquid scale, grants metering permission and then sets
 * the shared metering state. ISWaitFeeding and RubberDischargeCompleteNextDischarge find the
 * lowest unfinished section across auto-discharge scales, confirm the metered values and raise
 * discharge-ready only when FeedingSelectQueue is empty.
 */
using AutoScale.DAL;
using AutoScale.Model;
using AutoWeighingSystem.Business.Common.PrintClass;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.StationUI.ScaleStation;
using DeviceService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Common;
using System.ComponentModel;
using AutoScale.BLL.AWS;
using AutoScale.BLL.DataService;
using AutoWeighingSystem.Business.Common.Helpers;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的交互逻辑
    /// </summary>
    public partial class MasterTest : UserControl
    {
        #region 非同步連接 UpdateData.int_WriteStaus 改變後和DeviceService.PLCWriteComplete相同事件

        #region A站Call燈亮
        /// <summary>
        /// A站Call燈亮處理非同步連接A站Call燈亮
        /// </summary>
        void ACallON()
        {
            // Any exception ends this attempt in the catch, is logged and is not retried. That
            // includes a missing "Interaction" group or "CallingA" device, since the null from
            // FirstOrDefault is dereferenced, and a non-numeric Port rejected by int.Parse.
            try
            {
                // Cleared before the write so that a confirmation left over from an earlier call
                // cannot end the wait below at once; FpACallON_WriteSeriesDataComplete sets it
                // back to true.
                isACallON = false;
                // Takes the first group named "Interaction" and, within it, the first device
                // titled "CallingA"; that device's IO_Address is the coil written next with "1" to
                // light the A lamp.
                var mDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallingA").FirstOrDefault();

                ((FatekProtocolYH)FpACallON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReplayOneCoil, mDevice.IO_Address, new string[] { "1" });
                // Polls the flag in 100 ms steps: m runs from 0 to 49, because at m = 50 the
                // product 5000 fails the test, so the wait lasts at most about 5 seconds and ends
                // early once the confirmation arrives.
                Task TBK = new Task(() =>
                {
                    for (int m = 0; m * 100 < 5000; m++)
                    {
                        if (isACallON == true)
                            break; ;
                        System.Threading.Thread.Sleep(100);
                    }
                });
                TBK.Start();
                // Wait blocks the calling thread for the whole poll, so ACallON returns only after
                // confirmation or after the window runs out.
                TBK.Wait();
                TBK.Dispose();
                // No confirmation within the window: the same write is sent again by running
                // ACallON on a BackgroundWorker thread, and this repeats attempt after attempt
                // until the flag is set or an exception stops it.
                if (isACallON == false)
                {
                    RunWorkerCompletedEventHandler complete = null;
                    using (var b = new BackgroundWorker())
                    {
                        b.DoWork += (send, args) =>
                        {
                            ACallON();
                        };
                        // The completion handler is empty, so nothing reports back when the retry
                        // finishes.
                        b.RunWorkerCompleted += complete = (send, awp) =>
                        {

                        };
                        // RunWorkerAsync returns at once, so this attempt ends while the retry
                        // runs in the background.
                        b.RunWorkerAsync();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        /// <summary>
        /// 向PLC寄送A站Call燈亮時處理設定變數isACallON為true
        /// </summary>
        /// <param name="sender">觸發事件的物件</param>
        /// <param name="pointValue">A站Call燈亮寄送給PLC的值</param>
        private void FpACallON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Its only effect is to set the flag that ACallON's poll loop watches; the values in
            // pointValue are not checked.
            isACallON = true;
        }
        #endregion

        #region A站Call燈滅
        /// <summary>
        /// A站Call燈滅處理
        /// </summary>
        void ACallOFF()
        {
            // Uses the same write, confirm and retry pattern as ACallON. It writes "0" to the
            // "CallingA" coil to switch the A lamp off and uses isACallOFF as its confirmation
            // flag.
            try
            {
                // Reset so that only a confirmation of this write can end the wait.
                isACallOFF = false;
                var mDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallingA").FirstOrDefault();
                ((FatekProtocolYH)FpACallOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReplayOneCoil, mDevice.IO_Address, new string[] { "0" });
                Task TBK = new Task(() =>
                {
                    for (int m = 0; m * 100 < 5000; m++)
                    {
                        if (isACallOFF == true)
                            break; ;
                        System.Threading.Thread.Sleep(100);
                    }
                });
                TBK.Start();
                TBK.Wait();
                TBK.Dispose();
                // Still unconfirmed after about 5 seconds, so ACallOFF is run again on a
                // BackgroundWorker.
                if (isACallOFF == false)
                {
                    RunWorkerCompletedEventHandler complete = null;
                    using (var b = new BackgroundWorker())
                    {
                        b.DoWork += (send, args) =>
                        {
                            ACallOFF();
                        };
                        b.RunWorkerCompleted += complete = (send, awp) =>
                        {

                        };
                        b.RunWorkerAsync();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        /// <summary>
        /// 向PLC寄送A站Call燈滅時處理設定變數isACallOFF為true
        /// </summary>
        /// <param name="sender">觸發事件的物件</param>
        /// <param name="pointValue">A站Call燈滅寄送給PLC的值</param>
        private void FpACallOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Sets the flag polled by ACallOFF.
            isACallOFF = true;
        }
        #endregion

        #region B站Call燈亮
        /// <summary>
        /// B站Call燈亮處理
        /// </summary>
        void BCallON()
        {
            // Follows the same pattern as ACallON for line B: "1" goes to the coil of the device
            // titled "CallingB", and isBCallON confirms it.
            try
            {
                isBCallON = false;
                var mDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallingB").FirstOrDefault();
                ((FatekProtocolYH)FpBCallON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReplayOneCoil, mDevice.IO_Address, new string[] { "1" });
                Task TBK = new Task(() =>
                {
                    for (int m = 0; m * 100 < 5000; m++)
                    {
                        if (isBCallON == true)
                            break; ;
                        System.Threading.Thread.Sleep(100);
                    }
                });
                TBK.Start();
                TBK.Wait();
                TBK.Dispose();
                // Unconfirmed, so BCallON is run again in the background.
                if (isBCallON == false)
                {
                    RunWorkerCompletedEventHandler complete = null;
                    using (var b = new BackgroundWorker())
                    {
                        b.DoWork += (send, args) =>
                        {
                            BCallON();
                        };
                        b.RunWorkerCompleted += complete = (send, awp) =>
                        {

                        };
                        b.RunWorkerAsync();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        /// <summary>
        /// 向PLC寄送B站Call燈亮時處理設定變數isBCallON為true
        /// </summary>
        /// <param name="sender">觸發事件的物件</param>
        /// <param name="pointValue">B站Call燈亮寄送給PLC的值</param>
        private void FpBCallON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Sets the flag polled by BCallON.
            isBCallON = true;
        }
        #endregion

        #region B站Call燈滅
        /// <summary>
        /// B站Call燈滅處理
        /// </summary>
        void BCallOFF()
        {
            // Follows the same pattern for switching the B lamp off: "0" goes to the "CallingB"
            // coil, and isBCallOFF confirms it.
            try
            {
                isBCallOFF = false;
                var mDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CallingB").FirstOrDefault();
                ((FatekProtocolYH)FpBCallOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReplayOneCoil, mDevice.IO_Address, new string[] { "0" });
                Task TBK = new Task(() =>
                {
                    for (int m = 0; m * 100 < 5000; m++)
                    {
                        if (isBCallOFF == true)
                            break; ;
                        System.Threading.Thread.Sleep(100);
                    }
                });
                TBK.Start();
                TBK.Wait();
                TBK.Dispose();
                // Unconfirmed, so BCallOFF is run again in the background.
                if (isBCallOFF == false)
                {
                    RunWorkerCompletedEventHandler complete = null;
                    using (var b = new BackgroundWorker())
                    {
                        b.DoWork += (send, args) =>
                        {
                            BCallOFF();
                        };
                        b.RunWorkerCompleted += complete = (send, awp) =>
                        {

                        };
                        b.RunWorkerAsync();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        /// <summary>
        /// 向PLC寄送B站Call燈滅時處理設定變數isBCallOFF為true
        /// </summary>
        /// <param name="sender">觸發事件的物件</param>
        /// <param name="pointValue">B站Call燈滅寄送給PLC的值</param>
        private void FpBCallOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Sets the flag polled by BCallOFF.
            isBCallOFF = true;
        }
        #endregion

        #region A站允許計量
        /// <summary>
        /// A站允許計量處理
        /// </summary>
        void AMeteringON()
        {
            // Grants metering on line A by writing "1" to the coil of the device titled
            // "MeteringA", with the same 5-second confirmation wait and background retry as
            // ACallON.
            try
            {
                isAMeteringON = false;
                var mDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "MeteringA").FirstOrDefault();
                ((FatekProtocolYH)FpAMeteringON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReplayOneCoil, mDevice.IO_Address, new string[] { "1" });
                Task TBK = new Task(() =>
                {
                    for (int m = 0; m * 100 < 5000; m++)
                    {
                        if (isAMeteringON == true)
                            break; ;
                        System.Threading.Thread.Sleep(100);
                    }
                });
                TBK.Start();
                TBK.Wait();
                TBK.Dispose();
                // Unconfirmed, so AMeteringON is run again in the background.
                if (isAMeteringON == false)
                {
                    RunWorkerCompletedEventHandler complete = null;
                    using (var b = new BackgroundWorker())
                    {
                        b.DoWork += (send, args) =>
                        {
                            AMeteringON();
                        };
                        b.RunWorkerCompleted += complete = (send, awp) =>
                        {

                        };
                        b.RunWorkerAsync();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        /// <summary>
        /// 向PLC寄送A站允許計量時處理設定變數isAMeteringON為true
        /// </summary>
        /// <param name="sender">觸發事件的物件</param>
        /// <param name="pointValue">A站允許計量寄送給PLC的值</param>
        private void FpAMeteringON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Sets the flag polled by AMeteringON.
            isAMeteringON = true;
        }
        #endregion

        #endregion

        #region PLC通訊主要事件

        /// <summary>
        /// 下料狀態觸發
        /// </summary>
        /// <param name="Step"></param>
        /// <returns></returns>
        bool ISWaitFeeding(out int Step)
        {
            // Starts as true, and only the section check below can clear it, so with no pending
            // section the method moves straight on to confirmation.
            bool isWaitFeeding = true;
            // Stays 0 when every section of every auto-discharge scale is MiddleDischargeComplete;
            // that 0 then goes out through Step and into ProcessConfirmation.
            int SubStep = 0;
            try
            {
                // True until the first scale with an unfinished section seeds SubStep; after that,
                // each later scale can only lower it.
                var isSubStep = true;
                // First pass: across all scales whose selection is AutoDischarge, SubStep becomes
                // the smallest Section not yet MiddleDischargeComplete. Example: scale one has
                // sections 1 (complete), 2 and 3, and scale two has sections 1 and 2 with none
                // complete. Scale one seeds SubStep = 2, and scale two lowers it to 1.
                foreach (var ScaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    // Scales with no section list are skipped in both passes.
                    if (ScaleFormulaType.listSectionFormulas == null)
                        continue;
                    if (isSubStep)
                    {
                        if (ScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                        {
                            // Min cannot fail here, because Count > 0 was checked just above.
                            SubStep = ScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Min(s => s.Section);
                            isSubStep = false;
                        }
                    }
                    else
                    {
                        if (ScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                        {
                            var MinSection = ScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Min(s => s.Section);
                            if (MinSection < SubStep)
                                SubStep = MinSection;
                        }
                    }
                }
                // Second pass, run only when some section is unfinished. Every scale that has a
                // row for SubStep must have it in MiddleDischarge or MoreSectionDischargeWait. In
                // the example, scale one's section 1 is MiddleDischargeComplete, so isWaitFeeding
                // becomes false.
                if (!isSubStep)
                {
                    foreach (var ScaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        if (ScaleFormulaType.listSectionFormulas == null)
                            continue;
                        // A scale with no row for SubStep is not checked and does not block.
                        var nSectionFormula = ScaleFormulaType.listSectionFormulas.Where(sms => sms.Section == SubStep).FirstOrDefault();
                        if (nSectionFormula != null)
                        {
                            if (nSectionFormula.meteringState != MeteringState.MiddleDischarge && nSectionFormula.meteringState != MeteringState.MoreSectionDischargeWait)
                            {
                                isWaitFeeding = false;
                            }
                        }
                    }
                }
                // Step is assigned on the normal path here and again in the catch, since an out
                // parameter must be set on every exit.
                Step = SubStep;
                // Reached when everything at SubStep is waiting to discharge. AMeteringOFF is
                // called only when none of the host, deputy or liquid scales reports suction.
                if (isWaitFeeding)
                {
                    //確認有無在抽真空
                    if(RealTimeValue.HostRealTimeValue.isSuction || RealTimeValue.DeputyRealTimeValue.isSuction || RealTimeValue.LiquidRealTimeValue.isSuction ) {

                    } else
                   AMeteringOFF();
                    
                    //判斷計量值
                    isWaitFeeding = ProcessConfirmation(SubStep, "IN1");
                    // ProcessConfirmation's result replaces isWaitFeeding, so it is also what the
                    // method returns.
                    if (isWaitFeeding)
                    {
                        // Discharge-ready is signalled only when FeedingSelectQueue is empty; with
                        // entries queued, the method still returns true but sends nothing.
                        if (FeedingSelectQueue.Count <= 0)
                        {
                            DischargeReadyON();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
                Step = SubStep;
                // Errors are logged and reported as not ready.
                return false;
            }
            return isWaitFeeding;
        }

        /// <summary>
        /// 計量期間
        /// </summary>
        void RunningProduction()
        {
            try
            {
                // Set to true if any work order on the line at the front of CallSelectQueue still
                // has batches left, for example CurrentBatch 3 with FinishBatch 5.
                bool isHaveWorkOrder = false;
                foreach (var ln in listWorkOrders.Where(ln => CallSelectQueue.Count > 0 && ln.LineNo == CallSelectQueue[0].LineNo))
                {
                    if (ln.CurrentBatch < ln.FinishBatch)
                    {
                        isHaveWorkOrder = true;
                    }
                }
                if (isHaveWorkOrder)
                {
                    // The shared metering state gates the start: while it is true nothing below
                    // runs, and it is set to true only at the end, after permission has been sent.
                    if (!RealTimeValue.currentMeteringNotify.MeteringState)
                    {
                        if (CallSelectQueue.Count > 0)
                        {
                            if (listWorkOrders.Count > 0)
                            {
                                // Must succeed before any lamp or scale is touched; on false,
                                // nothing further happens in this call.
                                bool isWorkOrderUpdate = UpdateCurrentBatchFormula(CallSelectQueue[0].LineNo);
                                if (isWorkOrderUpdate)
                                {
                                    try
                                    {
                                        // Lamp switching needs more than one configured line. If
                                        // the front call's LineNo equals strLineNo[0], line A's
                                        // lamp is switched off; any other value switches off line
                                        // B's. With a single entry, no lamp is switched.
                                        if (strLineNo.Length > 1)
                                        {
                                            if (CallSelectQueue[0].LineNo == strLineNo[0])
                                            {
                                                // Blocks until the write is confirmed or about 5
                                                // seconds pass, then retries in the background.
                                                ACallOFF();
                                            }
                                            else
                                            {
                                                BCallOFF();
                                            }
                                        }
                                        // True only on the first batch of the work order, so the
                                        // order is marked Running once; the returned value is not
                                        // used.
                                        if (CurrentWorkOrder.StartBatch == CurrentWorkOrder.CurrentBatch)
                                        {
                                            var isCurrentWorkState = b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel() { OrderState = (int)DataState.Running, WorkOrderNo = CurrentWorkOrder.WorkOrderNo });

                                            // dli is an optional callback and is invoked only when
                                            // set.
                                            if (dli != null)
                                            {
                                                dli();
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Failures in lamp switching or in the state update are
                                        // logged under AWS and do not stop metering from starting.
                                        Log.GetIns().WriteErrorLog(ex, Log.LogType.AWS);
                                    }


                                    // Stays false unless some auto-discharge formula has type "1",
                                    // "2" or "3".
                                    bool isSucceed = false;
                                    // Each auto-discharge formula flags one scale: "1" the host,
                                    // "2" the deputy and "3" the liquid scale; other types are
                                    // ignored. Two formulas of type "1" flag the host scale twice.
                                    foreach (var ft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                                    {
                                        string s = ft.FormulaType;
                                        switch (s)
                                        {
                                            case "1":
                                                isSucceed = true;
                                                HostScale.MeteringFlag("1");
                                                break;
                                            case "2":
                                                isSucceed = true;
                                                DeputyScale.MeteringFlag("1");
                                                break;
                                            case "3":
                                                isSucceed = true;
                                                LiquidScale.MeteringFlag("1");
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    // With no scale flagged, the method returns before granting
                                    // metering permission and leaves MeteringState false, so the
                                    // gate at the top does not block the next call.
                                    if (!isSucceed)
                                        return;
                                    // Permission goes to the same line whose lamp was switched
                                    // off, chosen by the same comparison with strLineNo[0].
                                    if (strLineNo.Length > 1)
                                    {
                                        if (CallSelectQueue[0].LineNo == strLineNo[0])
                                        {
                                            AMeteringON();
                                        }
                                        else
                                        {
                                            BMeteringON();
                                        }
                                    }
                                    //計量狀態
                                    RealTimeValue.currentMeteringNotify.MeteringState = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in this method is logged, and MeteringState is left unchanged if
                // it was raised before the last step.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }


        #endregion

        #region PLC通訊輔助事件

        /// <summary>
        /// 膠料排料成功
        /// </summary>
        void RubberDischargeCompleteNextDischarge()
        {
            // Runs the same section check and confirmation as ISWaitFeeding, but on a
            // BackgroundWorker so the caller is not held. It hands back no result; only the
            // discharge-ready signal shows success.
            RunWorkerCompletedEventHandler complete = null;
            using (var b = new BackgroundWorker())
            {
                b.DoWork += (send, args) =>
                {
                    // Plays the role of isWaitFeeding: it stays true unless a scale's row at
                    // SubStep is not waiting to discharge, and is then replaced by
                    // ProcessConfirmation's result.
                    bool isSucceed = true;
                    try
                    {
                        // Holds the lowest unfinished section across auto-discharge scales, and
                        // stays 0 when all are MiddleDischargeComplete.
                        int SubStep = 0;
                        var isSubStep = true;

                        // Each scale contributes its smallest unfinished Section, and the overall
                        // minimum wins; for example, minima of 2 and 4 give SubStep = 2.
                        foreach (var ScaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                        {
                            if (ScaleFormulaType.listSectionFormulas == null)
                                continue;
                            if (isSubStep)
                            {
                                if (ScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                                {
                                    SubStep = ScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Min(s => s.Section);
                                    isSubStep = false;
                                }
                            }
                            else
                            {
                                if (ScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                                {
                                    var MinSection = ScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Min(s => s.Section);
                                    if (MinSection < SubStep)
                                        SubStep = MinSection;
                                }
                            }
                        }
                        // Any scale whose row for SubStep is neither MiddleDischarge nor
                        // MoreSectionDischargeWait blocks the discharge signal; scales without
                        // such a row are not checked.
                        if (!isSubStep)
                        {
                            foreach (var ScaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                            {
                                if (ScaleFormulaType.listSectionFormulas == null)
                                    continue;
                                var nSectionFormula = ScaleFormulaType.listSectionFormulas.Where(sms => sms.Section == SubStep).FirstOrDefault();
                                if (nSectionFormula != null)
                                {
                                    if (nSectionFormula.meteringState != MeteringState.MiddleDischarge && nSectionFormula.meteringState != MeteringState.MoreSectionDischargeWait)
                                    {
                                        isSucceed = false;
                                    }
                                }
                            }
                        }
                        // AMeteringOFF below is skipped while any of the three scales reports
                        // suction.
                        if (isSucceed)
                        {
                            //確認有無在抽真空
                            if (RealTimeValue.HostRealTimeValue.isSuction || RealTimeValue.DeputyRealTimeValue.isSuction || RealTimeValue.LiquidRealTimeValue.isSuction)
                            {

                            }
                            else
                                AMeteringOFF();

                            //判斷計量值
                            isSucceed = ProcessConfirmation(SubStep, "IN1");
                            // The confirmation of SubStep's metered values decides whether
                            // discharge-ready may follow.
                            if (isSucceed)
                            {
                                // As in ISWaitFeeding, nothing is signalled while
                                // FeedingSelectQueue still holds entries.
                                if (FeedingSelectQueue.Count <= 0)
                                {
                                    DischargeReadyON();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged on the worker thread, and no discharge-ready signal is
                        // sent.
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
                    }
                };
                // The completion handler is empty, so nothing runs on the caller's thread
                // afterwards.
                b.RunWorkerCompleted += complete = (send, awp) =>
                {

                };
                // Returns at once, leaving the check to run in the background.
                b.RunWorkerAsync();
            }
        }

        #endregion

    }
}
