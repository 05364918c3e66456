/*
 * Runs a multi-scale batching station through each batch, reacting to PLC events passed in by the
 * base class. A PLC run signal loads the batch formula for the first queued work order and raises
 * metering flags. Calls and metering-complete events then find the lowest unfinished section
 * across the auto-discharge scale formulas. Once every scale's row for that section is in
 * Discharge, a delayed background discharge starts for each scale. Discharge completions mark
 * sections DischargeComplete, save weighing records and re-arm metering. They also close the step
 * and the batch, then either finish the work order or start the next batch. The methods share
 * state through CurrentWorkOrder's section states, FeedingSelectQueue, AutoScaleStep and arrLog.
 */
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.PropertyUI;
using AutoScale.Model;
using AutoScale.Model.AWS;
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// Overrides MasterSingle's PLC event hooks so that several scales (types "1", "2", "3", driven
    /// through HostScale, DeputyScale and LiquidScale) discharge section by section. Each section
    /// waits until every auto-discharge scale has reached it.
    /// </summary>
    public class MasterSingleMulti : MasterSingle
    {
        /// <summary>
        /// Each log entry outside the discharge workers builds a fresh list in this field before
        /// it is written.
        /// </summary>
        private ArrayList arrLog;

        /// <summary>
        /// Overrides the WPF default style key so this control looks up the style registered for
        /// typeof(CustomTemplate) instead of one keyed by its own type.
        /// </summary>
        static MasterSingleMulti()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterSingleMulti), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }
        //PLC讯号触发开始计量配方
        protected override void ON_PLCRunning()
        {
            // With no queued work order there is nothing to load, so only the system-ready signal
            // is dropped.
            if (listWorkOrders.Count > 0)
            {
                // The first queued order's line selects the formula to load. A false result sets
                // IDLE and drops system ready instead of starting metering.
                bool isUC = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                if (isUC)
                {
                    try
                    {
                        // A failure to write state 2 is only logged, so metering still starts for
                        // the loaded formula.
                        ON_UpdateWorkOrderState(new WorkOrderModel { WorkOrderNo = listWorkOrders[0].WorkOrderNo, OrderState = 2 });
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.PROGRAM_SETTING_LOG);
                    }
                    // Metering flags are written before MState becomes RUNNING. If no section is
                    // waiting for download, BatchStartMetering drops system ready, but the state
                    // is still set to RUNNING here.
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
        //PLC呼叫A信号
        protected override void ON_CallA()
        {
            try
            {
                // Only the first entry of strLineNo is looked at; an empty array makes the call do
                // nothing.
                if (strLineNo.Length > 0)
                {
                    // A line number already in FeedingSelectQueue is ignored, so repeated calls
                    // for the same line add no second entry.
                    if (!(FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0])))
                    {
                        // The call is queued only when the current step is ready to discharge.
                        // Otherwise it is not recorded here, and a later metering-complete event
                        // finds the queue empty.
                        if (MeteringCompleteDischargeJudge(out int Step))
                        {
                            FeedingSelectQueue.Add(new CallSelect { LineNo = strLineNo[0] });
                            // MiddleStartDischarge repeats the readiness check and, with the queue
                            // now non-empty, starts the discharge.
                            MiddleStartDischarge();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
            }
        }
        //主秤计量完成
        protected override void ON_ScaleMeteringComplete(string ScaleType)
        {
            // Any single scale finishing its metering only triggers a re-check; discharge begins
            // once every auto-discharge scale has reached Discharge for the current step.
            MiddleStartDischarge();
        }
        //判断每个段次可否开始排料
        private bool MeteringCompleteDischargeJudge(out int Step)
        {
            bool isMiddleComplete = true;
            int mSection = 0;

            try
            {
                // Stays true while no unfinished section has been found; it then seeds mSection
                // with the first minimum found, so later formulas only lower it.
                bool isFirst = true;
                foreach (ScaleFormulaType ft in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (ft.listSectionFormulas != null)
                    {
                        if (isFirst)
                        {
                            if (ft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.DischargeComplete).Count() > 0)
                            {
                                mSection = ft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.DischargeComplete).Min(s => s.Section);
                                isFirst = false;
                            }
                        }
                        else
                        {
                            if (ft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.DischargeComplete).Count() > 0)
                            {
                                int mSec = ft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.DischargeComplete).Min(s => s.Section);
                                if (mSec < mSection)
                                    mSection = mSec;
                            }
                        }
                    }
                }
                // When every section is DischargeComplete the second pass is skipped, so the
                // method returns true with Step 0.
                if (!isFirst)
                {
                    foreach (ScaleFormulaType ft in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        if (ft.listSectionFormulas != null)
                        {
                            SectionFormula sec = ft.listSectionFormulas.Where(sms => sms.Section == mSection).FirstOrDefault();
                            // A formula with no row at the chosen section does not block the step.
                            if (sec != null)
                            {
                                if (sec.meteringState != MeteringState.Discharge)
                                {
                                    isMiddleComplete = false;
                                }
                            }
                        }
                    }
                }
                Step = mSection;
                return isMiddleComplete;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
                // On an exception, Step is whatever minimum had been found so far, and false keeps
                // callers from discharging.
                Step = mSection;
                return false;
            }
        }
        //开始执行排料
        private void MiddleStartDischarge()
        {
            try
            {
                if (MeteringCompleteDischargeJudge(out int Step))
                {
                    // AutoScaleStep is kept for ScaleDischargeCompleteJudge, which compares each
                    // row's DischargeIndex against it to decide when the step has finished.
                    AutoScaleStep = Step;
                    // Discharge needs both a ready step and at least one queued call. Without a
                    // call, the code logs that no discharge signal exists and lights
                    // ADischargeReady instead.
                    if (FeedingSelectQueue.Count > 0)
                    {
                        MainSacleDischarge(AutoScaleStep);
                    }
                    else
                    {
                        this.arrLog = new ArrayList();
                        this.arrLog.Add("没有排料讯号");
                        Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC_LIGHT_LOG);

                        // The light flag is checked first so the ready signal is only sent when it
                        // is not already on.
                        if (!RealTimeValue.lightsNotify.ADischargeReady)
                        {
                            ON_ADischargeReadyON();
                        }
                    }
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
            }
        }
        //开始执行排料
        private void MainSacleDischarge(int Step)
        {

            try
            {
                foreach (ScaleFormulaType itemsft in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (itemsft.listSectionFormulas != null)
                    {
                        var itemSf = itemsft.listSectionFormulas.Where(sec => sec.Section == Step).FirstOrDefault();
                        if (itemSf != null)
                        {
                            switch (itemsft.FormulaType)
                            {
                                case "1":
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += delegate (object send, DoWorkEventArgs args)
                                        {
                                            // The delay runs on the worker thread, so the caller
                                            // is not blocked. Interval 3 gives a 3000 ms wait
                                            // before the discharge flag is written.
                                            Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            // The host discharge flag is written only when the
                                            // host's middle discharge is not already running.
                                            if (!RealTimeValue.HostRealTimeValue.isMiddleDischarge)
                                            {
                                                workerLog.Add("主磅排料启动,开始写入排料旗标");
                                                HostScale.DischargeFlag("0");
                                            }
                                            // SystemSetting.ScaleType is indexed by scale position
                                            // (0 host, 1 deputy, 2 liquid); a type of "L" in any
                                            // case also starts that scale's middle bucket. A
                                            // missing entry skips it.
                                            if (SystemSetting.ScaleType.Count() > 0)
                                            {
                                                if (SystemSetting.ScaleType[0].ToString().ToUpper() == "L")
                                                {
                                                    workerLog.Add("单段排料，液体中间桶启动");
                                                    HostScale.MiddleDischargeStartRun();
                                                }
                                            }
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.PLC_LIGHT_LOG);
                                            args.Result = 0;
                                        };
                                        b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                                        {
                                            // The worker disposes itself once its work completes.
                                            b.Dispose();
                                        };
                                        b.RunWorkerAsync();
                                    }
                                    break;
                                case "2":
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += delegate (object send, DoWorkEventArgs args)
                                        {
                                            Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add("副磅排料启动,开始写入排料旗标");
                                            // Unlike the host and liquid branches, the deputy
                                            // discharge flag is written without checking a
                                            // middle-discharge state.
                                            DeputyScale.DischargeFlag("0");
                                            if (SystemSetting.ScaleType.Count() > 1)
                                            {
                                                if (SystemSetting.ScaleType[1].ToString().ToUpper() == "L")
                                                {
                                                    workerLog.Add("单段排料，液体中间桶启动");
                                                    DeputyScale.MiddleDischargeStartRun();
                                                }
                                            }
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.PLC_LIGHT_LOG, itemsft.FormulaType);
                                            args.Result = 0;
                                        };
                                        b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                                        {
                                            b.Dispose();
                                        };
                                        b.RunWorkerAsync();
                                    }
                                    break;
                                case "3":
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += delegate (object send, DoWorkEventArgs args)
                                        {
                                            Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            // Same guard as the host branch, using the liquid
                                            // scale's own middle-discharge state.
                                            if (!RealTimeValue.LiquidRealTimeValue.isMiddleDischarge)
                                            {
                                                workerLog.Add("液磅排料启动,开始写入排料旗标");
                                                LiquidScale.DischargeFlag("0");
                                            }
                                            if (SystemSetting.ScaleType.Count() > 2)
                                            {
                                                if (SystemSetting.ScaleType[2].ToString().ToUpper() == "L")
                                                {
                                                    workerLog.Add("单段排料，液体中间桶启动");
                                                    LiquidScale.MiddleDischargeStartRun();
                                                }
                                            }
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.PLC_LIGHT_LOG, itemsft.FormulaType);
                                            args.Result = 0;
                                        };
                                        b.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                                        {
                                            b.Dispose();
                                        };
                                        b.RunWorkerAsync();
                                    }
                                    break;
                            }
                        }
                    }
                }
                // Turns on the A discharge light only if it is not already lit.
                if (!RealTimeValue.lightsNotify.ADischarge)
                {
                    ON_ADischargeON();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
            }
        }
        //主秤执行排料完成
        protected override void ON_ScaleDischargeComplete(string ScaleType)
        {
            // False marks this as the scale's own discharge completion, not its middle bucket's.
            ScaleTypeJudge(false, ScaleType);
        }
        //磅秤分类
        private void ScaleTypeJudge(bool isMiddleBuctet, string ScaleType)
        {
            try
            {
                switch (ScaleType)
                {
                    case "1":
                        if (SystemSetting.ScaleType.Count() > 0)
                        {
                            if (SystemSetting.ScaleType[0].ToString().ToUpper() == "L")
                            {
                                if (isMiddleBuctet)
                                {
                                    ScaleDischargeComplete(ScaleType);
                                }
                            }
                            else
                            {
                                if (!isMiddleBuctet)
                                {
                                    ScaleDischargeComplete(ScaleType);
                                }
                            }
                        }
                        break;
                    case "2":
                        if (SystemSetting.ScaleType.Count() > 1)
                        {
                            if (SystemSetting.ScaleType[1].ToString().ToUpper() == "L")
                            {
                                if (isMiddleBuctet)
                                {
                                    ScaleDischargeComplete(ScaleType);
                                }
                            }
                            else
                            {
                                if (!isMiddleBuctet)
                                {
                                    ScaleDischargeComplete(ScaleType);
                                }
                            }
                        }
                        break;
                    case "3":
                        if (SystemSetting.ScaleType.Count() > 2)
                        {
                            if (SystemSetting.ScaleType[2].ToString().ToUpper() == "L")
                            {
                                if (isMiddleBuctet)
                                {
                                    ScaleDischargeComplete(ScaleType);
                                }
                            }
                            else
                            {
                                if (!isMiddleBuctet)
                                {
                                    ScaleDischargeComplete(ScaleType);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
            }
        }
        //执行排料完成(执行排料完成交握讯号)
        private void ScaleDischargeComplete(string ScaleType)
        {
            try
            {
                this.arrLog = new ArrayList();
                // The formula is matched by FormulaType alone, without the auto-discharge filter,
                // and only the first match is used.
                ScaleFormulaType ft = CurrentWorkOrder.listScaleFormulas.Where(sft => sft.FormulaType == ScaleType).FirstOrDefault();
                if (ft != null)
                {
                    SectionFormula sf = ft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.Discharge).FirstOrDefault();
                    if (sf != null)
                    {
                        this.arrLog.Add("单段排料完成");
                        sf.meteringState = MeteringState.DischargeComplete;

                        List<WeighingRecordModel> weighingRecordModels = new List<WeighingRecordModel>();
                        foreach (FormulaDetail fd in sf.listFormulaDetails)
                        {
                            // Details with an ActualValue of zero or less produce no weighing
                            // record.
                            if (fd.ActualValue > 0)
                            {
                                WeighingRecordModel ItemWeighingRecordModels = new WeighingRecordModel();
                                ItemWeighingRecordModels.WorkOrderNo = fd.WorkOrderNo;
                                ItemWeighingRecordModels.WeighingValue = fd.ActualValue;
                                // The record's AreaNo is one higher than the detail's, so detail
                                // area 0 is saved as 1.
                                ItemWeighingRecordModels.AreaNo = fd.AreaNo + 1;
                                ItemWeighingRecordModels.Batch = CurrentWorkOrder.CurrentBatch;
                                ItemWeighingRecordModels.BucketNo = fd.BarrelNo;
                                ItemWeighingRecordModels.ChannelNo = fd.ConduitNoSort;
                                ItemWeighingRecordModels.MaterialNo = fd.MaterialNo;
                                ItemWeighingRecordModels.ScaleNo = ScaleType;
                                // StepNo takes the completed row's Section, not AutoScaleStep.
                                ItemWeighingRecordModels.StepNo = sf.Section;
                                weighingRecordModels.Add(ItemWeighingRecordModels);
                            }
                        }
                        AddWeighingRecord(weighingRecordModels);
                    }
                    else
                    {
                    }
                }
                else
                {
                }

                // Logging and the step check run even when no matching formula or Discharge row
                // was found.
                this.arrLog.Add("排料讯号执行完成");
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC_LIGHT_LOG, ScaleType);

                ScaleDischargeCompleteJudge(ScaleType);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
            }
        }
        /// <summary>
        /// 清除完成标志
        /// </summary>
        /// <param name="ScaleType"></param>
        private void ScaleDischargeCompleteJudge(string ScaleType)
        {
            try
            {
                ScaleDischargeCompleteNextMetering(ScaleType);
                bool isCompleteA = true;
                foreach (ScaleFormulaType ft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (ft.listSectionFormulas.Where(sms => (sms.DischargeIndex == AutoScaleStep) && (sms.meteringState != MeteringState.DischargeComplete)).Count() > 0)
                    {
                        isCompleteA = false;
                        break;
                    }
                }
                // When the step is finished, both A lights go off if lit. The queue is cleared so
                // the next step needs a fresh PLC call, and the discharge-complete handshake is
                // sent.
                if (isCompleteA)
                {
                    if (RealTimeValue.lightsNotify.ADischarge)
                    {
                        ON_ADischargeOFF();
                    }
                    if (RealTimeValue.lightsNotify.ADischargeReady)
                    {
                        ON_ADischargeReadyOFF();
                    }
                    this.arrLog = new ArrayList();
                    this.arrLog.Add("一段排料完成");
                    this.arrLog.Add("执行排料完成交握讯号");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC_LIGHT_LOG);

                    FeedingSelectQueue.Clear();
                    ON_DischargeCompleteRun();
                }
                // The step result is the starting value for the batch check, which can only turn
                // it false, so a batch never completes while its current step is open.
                ALLScaleDischargeComplete(isCompleteA);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
            }
        }
        //中间桶以测试完成才可以排料
        protected override void ON_ScaleMiddleCheckComplete(string ScaleType)
        {
            // Defers entirely to MasterSingle's handling.
            base.ON_ScaleMiddleCheckComplete(ScaleType);
        }
        //中间桶执行排料完成
        protected override void ON_ScaleMiddleDischargeComplete(string ScaleType)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("中间桶排料完成");
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC_LIGHT_LOG, ScaleType);
                // True routes the event to the middle-bucket branch of ScaleTypeJudge, which only
                // "L" scales accept.
                ScaleTypeJudge(true, ScaleType);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
            }
        }
        //下一段开始计量 从秤执行
        private void ScaleDischargeCompleteNextMetering(string ScaleType)
        {
            try
            {
                ScaleFormulaType ft = CurrentWorkOrder.listScaleFormulas.Where(sft => sft.FormulaType == ScaleType).FirstOrDefault();
                if (ft != null)
                {
                    if (ft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.DownloadFormula).Count() > 0)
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
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
            }
        }
        /// <summary>
        /// 全秤执行排料完成后
        /// </summary>
        private void ALLScaleDischargeComplete(bool isBatchComplete)
        {
            // Sums ActualValue over every section of the auto-discharge formulas checked before
            // the loop stops. Example: host sections of 12.5 and 7.5 plus a deputy section of 3
            // give 23.
            decimal BatchTotal = 0;//批次计数
            try
            {
                foreach (ScaleFormulaType ft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    // The first formula with an unfinished section stops the loop and blocks batch
                    // completion; the total is then not used.
                    if (ft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.DischargeComplete).Count() > 0)
                    {
                        isBatchComplete = false;
                        break;
                    }
                    foreach (SectionFormula sec in ft.listSectionFormulas)
                    {
                        BatchTotal += sec.listFormulaDetails.Sum(av => av.ActualValue);
                    }
                }

                bool isUpdateBatch, isUpMianWorder;
                // A batch completes only when the step check passed and every auto-discharge
                // section is DischargeComplete.
                if (isBatchComplete)
                {
                    //添加工单完成記錄
                    WorkOrderCompletionModel ItemWorkOrderCompletion = new WorkOrderCompletionModel();
                    ItemWorkOrderCompletion.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    ItemWorkOrderCompletion.Batch = CurrentWorkOrder.CurrentBatch;
                    ItemWorkOrderCompletion.BatchWeight = BatchTotal;
                    AddWorkOrderCompletion(ItemWorkOrderCompletion);
                    //回写该工单已完成批次
                    if (listWorkOrders.Count > 0)
                    {
                        try
                        {
                            // A failed write of the finished batch count is only logged; the
                            // in-memory batch is still copied to the first queued order below.
                            isUpdateBatch = b_WorkOrder.UpdateWorkOrderFinishBatch(new WorkOrderModel
                            {
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo,
                                FinishBatchNum = CurrentWorkOrder.CurrentBatch
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.PROGRAM_SETTING_LOG);
                        }
                        listWorkOrders[0].CurrentBatch = CurrentWorkOrder.CurrentBatch;
                    }
                    //是否完成
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        try
                        {
                            // State 3 is written when FinishBatch is at least Batch or isComplete
                            // is set, otherwise 1. For example, FinishBatch 3 with Batch 5 and
                            // isComplete false gives 1.
                            isUpMianWorder = b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? 3 : CurrentWorkOrder.isComplete ? 3 : 1 });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.PROGRAM_SETTING_LOG);
                        }
                        // Runs even if the state update above failed, since that error is
                        // only logged.
                        SystemResetOFF();
                    }
                    else
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            // For an unfinished order, the next batch formula is loaded for the
                            // first queued line and metering restarts only if that load succeeds.
                            // Otherwise the station stays as it is.
                            isUpMianWorder = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                            if (isUpMianWorder)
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
                else
                {
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.STATION_LOG);
            }
        }
        //包完成后开始下一包称重旗标开关
        private void BatchStartMetering()
        {
            bool isSelection = false;
            foreach (ScaleFormulaType ft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
            {
                if (ft.listSectionFormulas != null)
                {
                    if (ft.listSectionFormulas.Where(ms => ms.meteringState == MeteringState.DownloadFormula).Count() > 0)
                    {
                        switch (ft.FormulaType)
                        {
                            case "1":
                                isSelection = true;
                                HostScale.MeteringFlag("1");
                                this.arrLog = new ArrayList();
                                this.arrLog.Add("Write 主磅计量旗标 1(通知PLC下载新的配方)");
                                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC_LIGHT_LOG);
                                break;
                            case "2":
                                isSelection = true;
                                DeputyScale.MeteringFlag("1");
                                this.arrLog = new ArrayList();
                                this.arrLog.Add("Write 副磅计量旗标 1(通知PLC下载新的配方)");
                                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC_LIGHT_LOG);
                                break;
                            case "3":
                                isSelection = true;
                                LiquidScale.MeteringFlag("1");
                                this.arrLog = new ArrayList();
                                this.arrLog.Add("Write 液磅计量旗标 1(通知PLC下载新的配方)");
                                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC_LIGHT_LOG);
                                break;
                        }
                    }
                }
            }
            // When no scale had a section to download, nothing will meter, so the system-ready
            // signal is dropped.
            if (!isSelection)
            {
                ON_SystemReadyOFF();
            }
            else
            {
            }
        }
    }
}
