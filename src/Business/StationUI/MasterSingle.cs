/*
 * Runs one weighing line's batch cycle by reacting to PLC events that arrive as overrides of
 * CustomTemplate. When the PLC reports running, it loads the formula for the first queued work
 * order, marks that order as working and writes a metering flag to each auto-discharge scale that
 * has a formula waiting. When every auto-discharge scale (host, deputy and liquid) is in the
 * Discharge state and a feed call is queued, it writes each scale's discharge flag after that
 * scale's Interval in seconds. When every scale then reports DischargeComplete, it records the
 * batch weight and either closes the work order or starts the next batch. All of these steps read
 * and change the same shared state: CurrentWorkOrder, listWorkOrders, FeedingSelectQueue and the
 * RealTimeValue.lightsNotify flags.
 */
using AutoScale.BLL.AWS;
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.Scales;
using Common;
using DeviceService.Device.PLCDevice;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using LogType = Common.Log.LogType;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// Station control for a single line. Most overrides only forward to the base class; the real
    /// logic sits in ON_PLCRunning, ON_CallA, the metering and discharge completion handlers, and
    /// the private helpers they share.
    /// </summary>
    public class MasterSingle : CustomTemplate
    {
        /// <summary>
        /// Sets the default style key to CustomTemplate, so WPF applies the base template's style
        /// to this control and no separate MasterSingle style is needed.
        /// </summary>
        static MasterSingle()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterSingle), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }
        /// <summary>
        /// Scratch buffer for log lines, shared by the methods below. It gets a new ArrayList
        /// before each write, so one message never carries lines from an earlier one.
        /// </summary>
        ArrayList arrLog;
        ScaleGroupParam RubberScaleParam;
        RubberStation rubberScale;
        List<SectionFormula> listRubberSectionFormulaModels;

        /// <summary>
        /// 重写SubClass方法
        /// </summary>
        /// <param name="deviceService"></param>
        protected override void ON_ChildConstructors(DeviceService.Device.DeviceService deviceService, List<SectionFormula> listRubberSectionFormulaModels)
        {
            // Adds nothing to the base setup; the formula list is passed through unchanged.
            base.ON_ChildConstructors(deviceService, listRubberSectionFormulaModels);
        }
        /// <summary>
        /// 重写 单线秤运行方法
        /// </summary>
        protected override void ON_PLCRunning()
        {
            // The base handling runs first, and only the head of listWorkOrders is used
            // afterwards. If the formula for its LineNo loads, the order is marked WORKING, the
            // metering flags are written and the state becomes RUNNING. If the load fails, the
            // state becomes IDLE and system ready is turned off. If the list is empty, only system
            // ready is turned off and MState keeps its value.
            base.ON_PLCRunning();
            if (listWorkOrders.Count > 0)
            {
                bool isFormula = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                if (isFormula)
                {
                    // A failure to mark the order WORKING is only logged under WORK_ORDER_LOG.
                    // Metering still starts, because the formula has already been loaded.
                    try
                    {
                        ON_UpdateWorkOrderState(new WorkOrderModel()
                        {
                            OrderState = (int)OrderState.WORKING,
                            WorkOrderNo = listWorkOrders[0].WorkOrderNo
                        });
                    }
                    catch (Exception ex1)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex1, LogType.WORK_ORDER_LOG);
                    }
                    // BatchStartMetering writes the flags before MState changes, so the RUNNING
                    // state is set only after the scales have been told to meter.
                    BatchStartMetering();
                    MState = RunningState.RUNNING;
                }
                else
                {
                    MState = RunningState.IDLE;
                    ON_SystemReadyOFF();
                }
            }
            else
            {
                ON_SystemReadyOFF();
            }
        }

        /// <summary>
        /// The A and B call, discharge, discharge-ready and metering ON/OFF overrides below only
        /// forward to the base. MeteringCompleteDischargeJudge and ON_ScaleDischargeComplete call
        /// the A discharge variants, and only when the matching lightsNotify flag shows the
        /// opposite state.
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
        /// 重写 交班前投料开关信号
        /// </summary>
        protected override void ON_CallA()
        {
            // Handles the A feed call without calling the base. A call is accepted only when a
            // line number is configured and every auto-discharge scale is already in Discharge.
            // The first line number is queued at most once, so a repeated call for the same line
            // changes nothing.
            if (strLineNo.Length > 0)
            {
                if (ISSectionFeedingSelect())
                {
                    // Checks for duplicates by LineNo. With strLineNo[0] = "L1" already queued, a
                    // second call neither adds an entry nor runs the discharge check again.
                    if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                    {
                        FeedingSelectQueue.Add(new CallSelect() { LineNo = strLineNo[0] });
                        // The check runs right away because ON_ScaleMeteringComplete may already
                        // have run while the queue was empty. In that case it only turned
                        // discharge-ready on, and this call is what actually starts the discharge.
                        MeteringCompleteDischargeJudge();
                    }
                }
            }

        }
        /// <summary>
        /// 重写 交班后投料开关信号
        /// </summary>
        protected override void ON_CallB()
        {
            // The B feed call keeps the base behaviour, so only call A feeds FeedingSelectQueue
            // here.
            base.ON_CallB();
        }
        /// <summary>
        /// Builds a map from scale type to that scale's Interval when it is in Discharge, or to -1
        /// otherwise. It returns true only when the map is non-empty and has no -1 entries.
        /// Example: host in Discharge with Interval 5 and liquid still in Metering gives {Host:5,
        /// Liquid:-1}, so the result is false. With no auto-discharge scales the map is empty and
        /// the result is also false.
        /// </summary>
        bool ISSectionFeedingSelect()
        {
            bool isMetering = false;
            try
            {
                Dictionary<string, int> dicDischarge = new Dictionary<string, int>();
                // Only scales configured for AutoDischarge take part. Scale types other than the
                // three handled in the switch are skipped.
                foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    switch (sft.FormulaType)
                    {
                        case FormulaTypeData.HostScale:
                            // Only the first section formula of each scale is checked. An empty
                            // list gives null and counts as not ready, exactly like a state other
                            // than Discharge.
                            var listHost = sft.listSectionFormulas.FirstOrDefault();
                            if (listHost != null)
                            {
                                if (listHost.meteringState == MeteringState.Discharge)
                                {
                                    // The first entry for a scale type wins. A later
                                    // ScaleFormulaType of the same type cannot overwrite a -1
                                    // already recorded for that type.
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.HostScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.HostScale, listHost.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.HostScale))
                                    {
                                        // -1 marks a scale that is not ready to discharge. The
                                        // readiness test at the end looks only for this value.
                                        dicDischarge.Add(FormulaTypeData.HostScale, -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey(FormulaTypeData.HostScale))
                                {
                                    dicDischarge.Add(FormulaTypeData.HostScale, -1);
                                }
                            }
                            break;
                        case FormulaTypeData.DeputyScale:
                            var listDeputy = sft.listSectionFormulas.FirstOrDefault();
                            if (listDeputy != null)
                            {
                                if (listDeputy.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.DeputyScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.DeputyScale, listDeputy.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.DeputyScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.DeputyScale, -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey(FormulaTypeData.DeputyScale))
                                {
                                    dicDischarge.Add(FormulaTypeData.DeputyScale, -1);
                                }
                            }
                            break;
                        case FormulaTypeData.LiquidScale:
                            var listLiquid = sft.listSectionFormulas.FirstOrDefault();
                            if (listLiquid != null)
                            {
                                if (listLiquid.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.LiquidScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.LiquidScale, listLiquid.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.LiquidScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.LiquidScale, -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey(FormulaTypeData.LiquidScale))
                                {
                                    dicDischarge.Add(FormulaTypeData.LiquidScale, -1);
                                }
                            }
                            break;
                    }
                }
                if (dicDischarge.Count > 0)
                {
                    // Every scale must be ready. One -1 anywhere makes the whole call fail,
                    // whatever the other intervals are.
                    if (dicDischarge.Values.Where(b => b == -1).Count() == 0)
                    {
                        isMetering = true;
                    }
                }
                return isMetering;
            }
            catch (Exception ex)
            {
                // Any exception, such as a null listSectionFormulas passed to FirstOrDefault, is
                // logged under PLC_LOG and treated as not ready.
                Log.GetIns().WriteErrorLog(ex, LogType.PLC_LOG);
                return false;
            }
        }
        /// <summary>
        /// 重写 清料开关信号
        /// </summary>
        protected override void ON_Reset()
        {
            // Reset keeps the base behaviour. FeedingSelectQueue is cleared only by
            // ALLScaleDischargeComplete in this class.
            base.ON_Reset();
        }
        /// <summary>
        /// 重写 主磅计量完成通知排料
        /// </summary>
        /// <param name="ScaleType"></param>
        protected override void ON_ScaleMeteringComplete(string ScaleType)
        {
            // The base handling runs first, then the discharge check reads the meteringState of
            // every auto-discharge scale.
            base.ON_ScaleMeteringComplete(ScaleType);
            MeteringCompleteDischargeJudge();
        }
        /// <summary>
        /// Builds the same Interval/-1 map as ISSectionFeedingSelect and acts only when every scale
        /// is in Discharge. If a feed call is queued, it schedules each scale's discharge flag
        /// after its own delay and turns A discharge on. If no call is queued, it turns
        /// discharge-ready on and waits for ON_CallA to call it again.
        /// </summary>
        void MeteringCompleteDischargeJudge()
        {
            try
            {

                Dictionary<string, int> dicDischarge = new Dictionary<string, int>();
                foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    switch (sft.FormulaType)
                    {
                        case FormulaTypeData.HostScale:
                            var listHost = sft.listSectionFormulas.FirstOrDefault();
                            if (listHost != null)
                            {
                                if (listHost.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.HostScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.HostScale, listHost.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.HostScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.HostScale, -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey(FormulaTypeData.HostScale))
                                {
                                    dicDischarge.Add(FormulaTypeData.HostScale, -1);
                                }
                            }
                            break;
                        case FormulaTypeData.DeputyScale:
                            var listDeputy = sft.listSectionFormulas.FirstOrDefault();
                            if (listDeputy != null)
                            {
                                if (listDeputy.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.DeputyScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.DeputyScale, listDeputy.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.DeputyScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.DeputyScale, -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey(FormulaTypeData.DeputyScale))
                                {
                                    dicDischarge.Add(FormulaTypeData.DeputyScale, -1);
                                }
                            }
                            break;
                        case FormulaTypeData.LiquidScale:
                            var listLiquid = sft.listSectionFormulas.FirstOrDefault();
                            if (listLiquid != null)
                            {
                                if (listLiquid.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.LiquidScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.LiquidScale, listLiquid.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.LiquidScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.LiquidScale, -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey(FormulaTypeData.LiquidScale))
                                {
                                    dicDischarge.Add(FormulaTypeData.LiquidScale, -1);
                                }
                            }
                            break;
                    }
                }
                // An empty map, meaning no auto-discharge scales, leaves the lights and flags
                // untouched.
                if (dicDischarge.Count > 0)
                {
                    if (dicDischarge.Values.Where(b => b == -1).Count() == 0)
                    {
                        // The queued feed call is what turns readiness into an actual discharge.
                        // Without one, only the ready signal is raised.
                        if (FeedingSelectQueue.Count > 0)
                        {
                            // Each scale gets its own worker, so scales with different intervals
                            // discharge on their own schedules. Example: host Interval 3 and
                            // deputy Interval 0 mean the deputy flag is written almost at once and
                            // the host flag after about 3000 ms.
                            foreach (var itemSacleDischarge in dicDischarge.Keys)
                            {
                                switch (itemSacleDischarge)
                                {
                                    case FormulaTypeData.HostScale:
                                        // The delay runs on a BackgroundWorker thread, so this PLC
                                        // event handler returns without waiting for the interval.
                                        using (BackgroundWorker b = new BackgroundWorker())
                                        {
                                            b.DoWork += delegate(object send, DoWorkEventArgs args)
                                            {
                                                // Interval is in seconds, hence the ×1000 for
                                                // Thread.Sleep's milliseconds. The lambda reads the
                                                // map entry for its own key, which in C# foreach is
                                                // a fresh variable on each pass.
                                                System.Threading.Thread.Sleep(dicDischarge[itemSacleDischarge] * 1000);
                                                ArrayList dischargeLog = new ArrayList();
                                                dischargeLog.Add("主磅中间桶排料启动");
                                                Log.GetIns().WriteReadmeLog(dischargeLog, LogType.SERVER_LOG);
                                                // The discharge flag is written only after the delay
                                                // and the log entry, so the log shows when each
                                                // scale was told to discharge.
                                                HostScale.DischargeFlag("0");
                                                args.Result = 0;
                                            };
                                            b.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                                            {
                                                // The worker is disposed once its delayed write has
                                                // finished.
                                                b.Dispose();
                                            };
                                            b.RunWorkerAsync();
                                        }
                                        break;
                                    case FormulaTypeData.DeputyScale:
                                        using (BackgroundWorker b = new BackgroundWorker())
                                        {
                                            b.DoWork += delegate(object send, DoWorkEventArgs args)
                                            {
                                                System.Threading.Thread.Sleep(dicDischarge[itemSacleDischarge] * 1000);
                                                ArrayList dischargeLog = new ArrayList();
                                                dischargeLog.Add("副磅中间桶排料启动");
                                                Log.GetIns().WriteReadmeLog(dischargeLog, LogType.SERVER_LOG);
                                                DeputyScale.DischargeFlag("0");
                                                args.Result = 0;
                                            };
                                            b.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                                            {
                                                b.Dispose();
                                            };
                                            b.RunWorkerAsync();
                                        }
                                        break;
                                    case FormulaTypeData.LiquidScale:
                                        using (BackgroundWorker b = new BackgroundWorker())
                                        {
                                            b.DoWork += delegate(object send, DoWorkEventArgs args)
                                            {
                                                System.Threading.Thread.Sleep(dicDischarge[itemSacleDischarge] * 1000);
                                                ArrayList dischargeLog = new ArrayList();
                                                dischargeLog.Add("液磅中间桶排料启动");
                                                Log.GetIns().WriteReadmeLog(dischargeLog, LogType.SERVER_LOG);
                                                LiquidScale.DischargeFlag("0");
                                                args.Result = 0;
                                            };
                                            b.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                                            {
                                                b.Dispose();
                                            };
                                            b.RunWorkerAsync();
                                        }
                                        break;
                                }
                            }
                            // A discharge is turned on only if the light is not already on, so
                            // repeated checks while discharging do not call ON_ADischargeON again.
                            if (!SystemClass.RealTimeValue.lightsNotify.ADischarge)
                            {
                                ON_ADischargeON();
                            }
                        }
                        else
                        {
                            // With no queued call the station only signals that it is ready to
                            // discharge. The lightsNotify check keeps that signal from being
                            // raised twice.
                            if (!SystemClass.RealTimeValue.lightsNotify.ADischargeReady)
                            {
                                ON_ADischargeReadyON();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed check leaves the lights and
                // flags as they were.
                Log.GetIns().WriteErrorLog(ex, LogType.PLC_LOG);
            }
        }
        /// <summary>
        /// 重写 主磅投料计量完成通知排料完成(如配方未完成继续通知排料)
        /// </summary>
        /// <param name="ScaleType"></param>
        protected override void ON_ScaleDischargeComplete(string ScaleType)
        {
            // Once the base handling is done, the batch is counted as finished only when the first
            // section of every auto-discharge scale is DischargeComplete. It then turns off the
            // discharge and ready lights, records the batch weight, moves the work order on and
            // calls ON_DischargeCompleteRun.
            base.ON_ScaleDischargeComplete(ScaleType);
            try
            {
                Dictionary<string, bool> dicDischarge = new Dictionary<string, bool>();
                // Sums ActualValue over the formula details of each scale's first section while
                // the scan runs, whatever that scale's state. The total is used only when every
                // scale is complete. Example: host details 12.5 and 7.5 plus a liquid detail of 3
                // give a BatchWeight of 23.
                decimal totalActual = 0;
                foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    switch (sft.FormulaType)
                    {
                        case FormulaTypeData.HostScale:
                            var listHost = sft.listSectionFormulas.FirstOrDefault();
                            if (listHost != null)
                            {
                                // A null listFormulaDetails makes Sum throw. The outer catch then
                                // skips completion for this event.
                                totalActual += listHost.listFormulaDetails.Sum(av => av.ActualValue);
                                if (listHost.meteringState == MeteringState.DischargeComplete)
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.HostScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.HostScale, true);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.HostScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.HostScale, false);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey(FormulaTypeData.HostScale))
                                {
                                    dicDischarge.Add(FormulaTypeData.HostScale, false);
                                }
                            }
                            break;
                        case FormulaTypeData.DeputyScale:
                            var listDeputy = sft.listSectionFormulas.FirstOrDefault();
                            if (listDeputy != null)
                            {
                                totalActual += listDeputy.listFormulaDetails.Sum(av => av.ActualValue);
                                if (listDeputy.meteringState == MeteringState.DischargeComplete)
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.DeputyScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.DeputyScale, true);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.DeputyScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.DeputyScale, false);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey(FormulaTypeData.DeputyScale))
                                {
                                    dicDischarge.Add(FormulaTypeData.DeputyScale, false);
                                }
                            }
                            break;
                        case FormulaTypeData.LiquidScale:
                            var listLiquid = sft.listSectionFormulas.FirstOrDefault();
                            if (listLiquid != null)
                            {
                                totalActual += listLiquid.listFormulaDetails.Sum(av => av.ActualValue);
                                if (listLiquid.meteringState == MeteringState.DischargeComplete)
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.LiquidScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.LiquidScale, true);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey(FormulaTypeData.LiquidScale))
                                    {
                                        dicDischarge.Add(FormulaTypeData.LiquidScale, false);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey(FormulaTypeData.LiquidScale))
                                {
                                    dicDischarge.Add(FormulaTypeData.LiquidScale, false);
                                }
                            }
                            break;
                    }
                }
                if (dicDischarge.Count > 0)
                {
                    // A single false, meaning a scale that has not finished discharging, means
                    // nothing is recorded yet. A later completion event rechecks every scale.
                    if (dicDischarge.Values.Where(b => b == false).Count() == 0)
                    {
                        if (SystemClass.RealTimeValue.lightsNotify.ADischarge)
                        {
                            ON_ADischargeOFF();
                        }
                        if (SystemClass.RealTimeValue.lightsNotify.ADischargeReady)
                        {
                            ON_ADischargeReadyOFF();
                        }
                        // The completion record is added before ALLScaleDischargeComplete runs, so
                        // it reads CurrentWorkOrder's number and CurrentBatch before that method
                        // updates the work order and possibly loads another formula.
                        WorkOrderCompletionModel workOrderCompletionModel = new WorkOrderCompletionModel();
                        workOrderCompletionModel.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                        workOrderCompletionModel.Batch = CurrentWorkOrder.CurrentBatch;
                        workOrderCompletionModel.BatchWeight = totalActual;
                        AddWorkOrderCompletion(workOrderCompletionModel);
                        ALLScaleDischargeComplete(true);
                        ON_DischargeCompleteRun();
                    }
                }
            }
            catch (Exception ex)
            {
                // On an error, the lights stay on and the batch is not recorded, so the next
                // discharge-complete event is the only retry.
                Log.GetIns().WriteErrorLog(ex, LogType.PLC_LOG);
            }
        }
        /// <summary>
        /// 生产改变时更改
        /// </summary>
        /// <param name="isBatchComplete">是否为一批生产完成后调用</param>
        void ALLScaleDischargeComplete(bool isBatchComplete)
        {

            try
            {
                arrLog = new ArrayList();
                arrLog.Add("本地排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.SERVER_LOG);
                // Once cleared, the queue holds no call from the batch just finished, so
                // MeteringCompleteDischargeJudge will only raise discharge-ready for the next
                // batch until ON_CallA queues a new call.
                FeedingSelectQueue.Clear();

                if (listWorkOrders.Count > 0)
                {
                    // A database failure is only logged under WORK_ORDER_LOG. The in-memory batch
                    // number is still copied below.
                    try
                    {
                        bool BatchUpdate = b_WorkOrder.UpdateWorkOrderFinishBatch(new WorkOrderModel()
                        {
                            FinishBatchNum = CurrentWorkOrder.CurrentBatch,
                            WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                        });
                    }
                    catch (Exception ex1)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex1, LogType.WORK_ORDER_LOG);
                    }
                    // Keeps the queued order's CurrentBatch equal to the current work order, so
                    // later reads of listWorkOrders[0] see the batch just finished.
                    listWorkOrders[0].CurrentBatch = CurrentWorkOrder.CurrentBatch;
                    arrLog = new ArrayList();
                    arrLog.Add("当前批次" + CurrentWorkOrder.CurrentBatch);
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MIDDLE_LOG);
                }
                // The order stops when FinishBatch has reached CurrentBatch. Example: FinishBatch
                // 3 and CurrentBatch 3 take this branch, while FinishBatch 5 and CurrentBatch 3 go
                // on to the next batch.
                if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                {
                    try
                    {
                        // The state is HAVECOMPLETED when FinishBatch ≥ Batch, or when isComplete
                        // is set; otherwise it is FORBIDUP. Example: Batch 5, FinishBatch 3 and
                        // isComplete false give FORBIDUP.
                        bool BatchUpdate = b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel()
                        {
                            OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? (int)OrderState.HAVECOMPLETED : CurrentWorkOrder.isComplete ? (int)OrderState.HAVECOMPLETED : (int)OrderState.FORBIDUP,
                            WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                        });
                    }
                    catch (Exception ex1)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex1, LogType.WORK_ORDER_LOG);
                    }
                    // System reset is turned off even when the state update above failed and was
                    // only logged.
                    SystemResetOFF();

                }
                else
                {
                    // The next batch starts only if a work order is still queued and its formula
                    // loads. Otherwise nothing is written and the station waits for the next PLC
                    // event.
                    if (listWorkOrders.Count > 0)
                    {
                        bool isFormula = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                        if (isFormula)
                        {
                            BatchStartMetering();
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
            catch (Exception ex)
            {
                // A failure anywhere in this sequence is logged under PLC_LOG. Steps already done,
                // such as clearing the queue, are not undone.
                Log.GetIns().WriteErrorLog(ex, LogType.PLC_LOG);
            }

        }
        /// <summary>
        /// 重写 中间桶称量完成
        /// </summary>
        /// <param name="ScaleType"></param>
        protected override void ON_ScaleMiddleCheckComplete(string ScaleType)
        {
            // The intermediate check and discharge completion events keep the base behaviour. Only
            // metering and discharge completion have extra logic in this class.
            base.ON_ScaleMiddleCheckComplete(ScaleType);
        }
        /// <summary>
        /// 重写 中间桶排料完成
        /// </summary>
        /// <param name="ScaleType"></param>
        protected override void ON_ScaleMiddleDischargeComplete(string ScaleType)
        {
            base.ON_ScaleMiddleDischargeComplete(ScaleType);
        }
        /// <summary>
        /// 重写 主磅投料排料完成通知
        /// </summary>
        protected override void ON_DischargeCompleteRun()
        {
            // ON_ScaleDischargeComplete calls this as its last step, after the batch weight has
            // been recorded and the next batch has been started or the order closed.
            base.ON_DischargeCompleteRun();
        }
        /// <summary>
        /// 重写 主磅投料排料完成并发送
        /// </summary>
        protected override void ON_RemoteDischargeCompleteRun()
        {
            base.ON_RemoteDischargeCompleteRun();
        }
        /// <summary>
        /// 重写 PLC可执行开关信号
        /// </summary>
        protected override void ON_SystemReadyOFF()
        {
            // ON_PLCRunning and BatchStartMetering take this path when there is nothing to meter.
            base.ON_SystemReadyOFF();
        }
        /// <summary>
        /// 重写 更新工单批次完成情况
        /// </summary>
        protected override void ON_UpdateWorkBatch()
        {
            base.ON_UpdateWorkBatch();
        }
        /// <summary>
        /// 重写 更新工单完成情况
        /// </summary>
        /// <param name="workOrderModel"></param>
        protected override void ON_UpdateWorkOrderState(WorkOrderModel workOrderModel)
        {
            // ON_PLCRunning calls this to mark the head order WORKING. ALLScaleDischargeComplete
            // instead writes its final state directly through b_WorkOrder.
            base.ON_UpdateWorkOrderState(workOrderModel);
        }
        /// <summary>
        /// 重写 获取工单
        /// </summary>
        /// <param name="strLineNo"></param>
        protected override void GetWorkOrder(string[] strLineNo)
        {
            base.GetWorkOrder(strLineNo);
        }
        /// <summary>
        /// 重写 更新当前工单下一批次的配方到PLC
        /// </summary>
        /// <param name="LineNo"></param>
        /// <returns></returns>
        protected override bool UpdateCurrentBatchFormula(string LineNo)
        {
            // ON_PLCRunning and ALLScaleDischargeComplete call this with listWorkOrders[0].LineNo.
            // Its result alone decides whether BatchStartMetering runs.
            return base.UpdateCurrentBatchFormula(LineNo);
        }
        /// <summary>
        /// 重写 更新当前工单下一批次的配方到PLC   根据工单单号下的当前批次配方
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        protected override bool UpdateCurrentBatchRubberFormula(string WorkOrderNo)
        {
            return base.UpdateCurrentBatchRubberFormula(WorkOrderNo);
        }
        /// <summary>
        /// 重写 更新下一批工艺和操作人员
        /// </summary>
        /// <param name="WorkderOrderNo"></param>
        /// <returns></returns>
        protected override bool UpdateWorkerProcess(string WorkderOrderNo)
        {
            return base.UpdateWorkerProcess(WorkderOrderNo);
        }
        /// <summary>
        /// 重写 工单完成情况
        /// </summary>
        /// <param name="workOrderCompletionModel"></param>
        protected override void AddWorkOrderCompletion(WorkOrderCompletionModel workOrderCompletionModel)
        {
            // Receives the record built in ON_ScaleDischargeComplete, whose BatchWeight is the
            // summed ActualValue of every auto-discharge scale.
            base.AddWorkOrderCompletion(workOrderCompletionModel);
        }
        /// <summary>
        /// 重写 更新详情
        /// </summary>
        /// <param name="strWorkOrderNO"></param>
        /// <returns></returns>
        public override bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            return base.UpdateFormulaDetail(strWorkOrderNO);
        }
        /// <summary>
        /// 重写 更新工单批次
        /// </summary>
        /// <param name="strWorkOrderNO"></param>
        /// <param name="Batch"></param>
        /// <param name="isComplete"></param>
        /// <returns></returns>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            return base.UpdateWorkOrderBatch(strWorkOrderNO, Batch, isComplete);
        }

        /// <summary>
        /// Batch标志位为 1时，开始计量
        /// </summary>
        private void BatchStartMetering()
        {
            // Writes metering flag "1" to each auto-discharge scale that has at least one section
            // formula in DownloadFormula and logs each write. If no scale qualifies, system ready
            // is turned off. Example: host with a DownloadFormula section and deputy with all
            // sections in Discharge means only the host flag is written.
            bool isHaveFormula = false;
            foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
            {
                // A scale whose listSectionFormulas is null is skipped here. The discharge checks,
                // by contrast, pass the list straight to FirstOrDefault and fall into their catch
                // blocks.
                if (sft.listSectionFormulas != null && sft.listSectionFormulas.Where(ms => ms.meteringState == MeteringState.DownloadFormula).Count() > 0)
                {
                    switch (sft.FormulaType)
                    {
                        case FormulaTypeData.HostScale:
                            isHaveFormula = true;
                            HostScale.MeteringFlag("1");
                            arrLog = new ArrayList();
                            arrLog.Add("Write 主磅计量旗标 1(通知PLC下载新的配方)");
                            Log.GetIns().WriteReadmeLog(arrLog, LogType.SERVER_LOG);
                            break;
                        case FormulaTypeData.DeputyScale:
                            isHaveFormula = true;
                            DeputyScale.MeteringFlag("1");
                            arrLog = new ArrayList();
                            arrLog.Add("Write 副磅计量旗标 1(通知PLC下载新的配方)");
                            Log.GetIns().WriteReadmeLog(arrLog, LogType.SERVER_LOG);
                            break;
                        case FormulaTypeData.LiquidScale:
                            isHaveFormula = true;
                            LiquidScale.MeteringFlag("1");
                            arrLog = new ArrayList();
                            arrLog.Add("Write 液磅计量旗标 1(通知PLC下载新的配方)");
                            Log.GetIns().WriteReadmeLog(arrLog, LogType.SERVER_LOG);
                            break;
                    }
                }
            }
            // isHaveFormula is set only inside the three switch cases, so auto-discharge scales of
            // any other type never keep system ready on.
            if (!isHaveFormula)
            {
                ON_SystemReadyOFF();
            }
            else
            {

            }
        }
    }
}
