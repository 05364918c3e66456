/*
 * Runs one batch of a multi-section recipe across the main, deputy and liquid scales by moving
 * each section formula's meteringState forward as PLC events arrive. OnPLCRunning loads the next
 * batch formula, and BatchStartMetering raises each scale's metering flag. When metering
 * completes, a section either waits behind the intermediate bucket or the scale discharges.
 * Discharge completion records weights and starts check-weighing, after which MiddleStartDischarge
 * uses MiddleDischargeJudge to find the lowest unfinished section. That section's intermediate
 * buckets are released only once a feeding line has called in through OnCallA and been queued in
 * FeedingSelectQueue. When every scale has emptied section AutoScaleStep, the queue is cleared and
 * the discharge handshake runs, and OnALLScaleDischargeComplete then closes the batch against
 * CurrentWorkOrder and listWorkOrders.
 */
using AutoWeighingSystem.Business.Common.SystemClass;
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using AutoWeighingSystem.Business.CustomModel;
using System.Data;
using System.Windows;
using AutoWeighingSystem.Business.PropertyUI;
using AutoScale.Model;
using AutoScale.Model.AWS;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// 多段式配方机台类
    /// </summary>
    public class MSMachine : CustomTemplate
    {
        /// <summary>
        /// Makes WPF look up CustomTemplate's default style for MSMachine, so this machine is drawn
        /// with the base class's control template rather than needing a style of its own.
        /// </summary>
        static MSMachine()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSMachine), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        /// <summary>
        /// 马达启动
        /// </summary>
        protected override void OnPLCRunning()
        {
            // On motor start, runs the base handler and then works only on the head of
            // listWorkOrders. UpdateCurrentBatchFormula reports whether that order's next batch
            // formula is ready for its line. If it is, metering is started, the machine goes
            // RUNNING, the order is marked OPERATIONAL and the mixer process begins. If it is not,
            // the machine goes IDLE and PC ready is switched off. An empty order list also just
            // switches PC ready off.
            try
            {
                base.OnPLCRunning();
                if (listWorkOrders.Count > 0)
                {
                    bool lineTest = false;
                        // Only the first queued order's LineNo is checked; later orders are not
                        // looked at until they reach the front.
                        bool MixerButNextBatchAvailable = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);  //判断下一罐配方是否已经下载
                        if (MixerButNextBatchAvailable)
                        {
                            lineTest = true;
                            // Metering flags are written before the state changes to RUNNING, so
                            // the scales are already asked to meter when the process conditions
                            // start.
                            BatchStartMetering();//每罐秤开始计量
                        }

                        if (lineTest)
                        {
                            // Failures in the state update or process start are logged here under
                            // the Database log type and do not reach the outer Machine-type
                            // handler.
                            try
                            {
                                MState = RunningState.RUNNING;
                                OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel { WorkOrderNo = listWorkOrders[0].WorkOrderNo, OrderState = OrderState.OPERATIONAL });
                                OnMixerProcessRun();//开始运行工艺条件
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Database);//捕获异常信息
                            }
                        }
                        else
                        {
                            // Reached when the next batch formula is not ready; the machine drops
                            // PC ready instead of running a batch with no formula.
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
                Log.GetIns().WriteErrorLog(ex,Log.LogType.Machine);
            }
        }

        /// <summary>
        /// Handles a call signal from a feeding line for the main scale, always after the base
        /// handler. A call is ignored while the discharge lamp is on, because a release is already
        /// under way. In local mode a line is queued only when the intermediate buckets are ready
        /// at the moment of the call, so a call made too early is dropped. In remote mode the line
        /// is queued whatever the bucket state, and the release is attempted afterwards. Only the
        /// first entry of strLineNo is used in either mode.
        /// </summary>
        protected override void OnCallA()
        {
            base.OnCallA();
            try
            {
                // ADischarge is turned on by MainSacleMiddleDischarge and off once a section
                // finishes, so this blocks a second call during a release.
                if(RealTimeValue.lightsNotify.ADischarge)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("启动主磅叫料讯号时，主磅正在排料中");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing);
                    return;
                }

                // The local and remote branches are exclusive; if neither flag is set, the call
                // does nothing beyond the base handler.
                if (RealTimeValue.systemParametersNotify.MainLocal)
                {
                    if (strLineNo.Length > 0)
                    {
                        //检查拌胶以及炭黑工序是否已经完成（胶料工艺启动，炭黑工艺启动，自动排料选择）
                        if (RealTimeValue.processNotify.CurrentProcess.Type == AppConfig.ProcessType.RubberMaterial ||
                            RealTimeValue.processNotify.CurrentProcess.Type == AppConfig.ProcessType.CarbonBlack)
                        {
                            //检查系统中是否存在对应的排料线体
                            if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                            {
                                //检查中间桶是否满足下料条件
                                int step = 0;
                                // The step from this check is discarded; MiddleStartDischarge runs
                                // the same judgement again and takes the section number from
                                // there.
                                if (MiddleDischargeJudge(out step))
                                {
                                    // The line must be queued before MiddleStartDischarge, because
                                    // that method releases buckets only when FeedingSelectQueue is
                                    // non-empty; otherwise it would only light the discharge-ready
                                    // lamp.
                                    FeedingSelectQueue.Add(new CallSelectModel
                                    {
                                        LineNo = strLineNo[0]
                                    });
                                    MiddleStartDischarge();
                                }
                            }
                        }
                    }
                }
                else if (RealTimeValue.systemParametersNotify.MainRemote)
                {
                    if (strLineNo.Length > 0)
                    {
                        // A line number is queued at most once, so repeated calls from the same
                        // line do not add duplicates.
                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                        {
                            FeedingSelectQueue.Add(new CallSelectModel
                            {
                                LineNo = strLineNo[0]
                            });
                        }
                        // The release is attempted even when the line was already queued, so a
                        // repeated remote call retries a release that was not ready before.
                        if (RealTimeValue.processNotify.CurrentProcess.Type == AppConfig.ProcessType.RubberMaterial ||
                                RealTimeValue.processNotify.CurrentProcess.Type == AppConfig.ProcessType.CarbonBlack)
                        {
                            int step = 0;
                            //存在requestQueue中可以直接下料的线体就启动排料
                            if (MiddleDischargeJudge(out step))
                            {
                                MiddleStartDischarge();
                            }
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex,Log.LogType.Machine);
            }
        }

        /// <summary>
        /// Adds nothing to the base handling of the B call.
        /// </summary>
        protected override void OnCallB()
        {
            base.OnCallB();
        }

        /// <summary>
        /// Decides what a scale does once it finishes metering. It looks up the scale formula whose
        /// FormulaType equals ScaleType; if the current work order has none, nothing happens. If
        /// that scale still has a section in MiddleDischarge, the intermediate bucket is taken to
        /// be occupied, so that section is moved to MoreSectionDischargeWait and the scale is not
        /// opened. Otherwise the matching scale's discharge flag is written. A scale type other
        /// than the three known ones writes nothing.
        /// </summary>
        protected override void OnScaleMeteringComplete(string ScaleType)
        {
            //首工艺类工艺类型(胶料工艺类型，炭黑工艺类型，主磅|副磅|液磅类型)
            var item = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
            if (item != null)
            {
                var itemSf = item.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge).FirstOrDefault();
                //有中间桶,等待排料指令
                if (itemSf != null)
                {
                    // Only the first section found in MiddleDischarge is moved.
                    // MoreSectionDischargeWait counts as ready in MiddleDischargeJudge and keeps
                    // the scale closed in OnMeteringScaleDischare.
                    itemSf.meteringState = MeteringStateEnum.MoreSectionDischargeWait;
                    arrLog = new ArrayList();
                    arrLog.Add(ScaleType + "中间桶有料,磅秤等待下料");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
                }
                else
                {
                    //无中间桶，启动排料
                    switch (ScaleType)
                    {
                        case AppConfig.ScaleType.Mase_ScaleType:
                            //写入主磅排料旗标，启动排料
                            arrLog = new ArrayList();
                            arrLog.Add("多段主磅开始通知PLC排料旗标");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
                            // Writes BOOL_FALSE to the main scale's discharge flag; the deputy and
                            // liquid cases below write the same value to their own scales.
                            HostScale.DischargeFlag(AppConfig.PLCValue.BOOL_FALSE);
                            break;
                        case AppConfig.ScaleType.Deputy_ScaleType:
                            //写入副磅磅排料旗标，启动排料
                            arrLog = new ArrayList();
                            arrLog.Add("多段副磅开始通知PLC排料旗标");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
                            DeputyScale.DischargeFlag(AppConfig.PLCValue.BOOL_FALSE);
                            break;
                        case AppConfig.ScaleType.Liquid_ScaleType:
                            //写入液磅排料旗标，启动排料
                            arrLog = new ArrayList();
                            arrLog.Add("多段液磅开始通知PLC排料旗标");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
                            LiquidScale.DischargeFlag(AppConfig.PLCValue.BOOL_FALSE);
                            break;
                    }
                }
            }
            else
            {

            }
        }

        /// <summary>
        /// Records what a scale has just discharged into its intermediate bucket. The section of
        /// this scale that is in Discharge is moved to MiddleChecking. One weighing record is built
        /// for each of its formula details with a positive ActualValue, and all of them are saved
        /// in a single AddWeighingRecord call. If the scale has no formula, or no section in
        /// Discharge, nothing is recorded, but the completion line is still logged.
        /// </summary>
        private void ScaleDischargeComplete(string ScaleType)
        {
            try
            {
                //首工艺类工艺类型(胶料工艺类型，炭黑工艺类型，主磅|副磅|液磅类型)
                var item = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (item != null)
                {
                    //1进入中间桶
                    var itemSf = item.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).FirstOrDefault();
                    //有中间桶,等待下料完成
                    if (itemSf != null)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("多段中间桶开始较磅");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
                        // The state moves to MiddleChecking before the records are built. If
                        // saving fails, the catch below logs the error and the section stays in
                        // MiddleChecking.
                        itemSf.meteringState = MeteringStateEnum.MiddleChecking;
                        List<WeighingRecordModel> listWeighing = new List<WeighingRecordModel>();
                        foreach (var itemFD in itemSf.listFormulaDetails)
                        {
                            // Details with zero or negative actual weight get no record. If every
                            // detail is zero, AddWeighingRecord receives an empty list.
                            if (itemFD.ActualValue > 0)
                            {
                                WeighingRecordModel weighingRecord = new WeighingRecordModel();
                                weighingRecord.WorkOrderNo = itemFD.WorkOrderNo;
                                weighingRecord.WeighingValue = itemFD.ActualValue;
                                // The record's area is one higher than the detail's AreaNo; for
                                // example, AreaNo 0 is stored as 1.
                                weighingRecord.AreaNo = itemFD.AreaNo + 1;
                                weighingRecord.Batch = CurrentWorkOrder.CurrentBatch;
                                weighingRecord.BucketNo = itemFD.BarrelNo;
                                weighingRecord.ChannelNo = itemFD.ConduitNoSort;
                                weighingRecord.MaterialNo = itemFD.MaterialNo;
                                weighingRecord.ScaleNo = ScaleType;
                                // StepNo is the section number, so each record can be traced to
                                // the section, the batch (CurrentWorkOrder.CurrentBatch) and the
                                // scale it came from.
                                weighingRecord.StepNo = itemSf.Section;
                                listWeighing.Add(weighingRecord);
                            }
                        }
                        AddWeighingRecord(listWeighing);
                    }
                    else
                    {
                        //无中间桶,则排料完成且应该处于下料中
                    }
                }
                else
                {
                    //处于野蛮模式(排料回量)
                }
                // This log is written on every path, including when no section was in Discharge.
                arrLog = new ArrayList();
                arrLog.Add("排料讯号执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        //排料完成
        protected override void OnScaleDischargeComplete(string ScaleType)
        {
            // Runs the base handler, then records the weights, then starts check-weighing on the
            // scale that discharged. ScaleDischargeComplete catches its own errors, so a failed
            // record save does not stop CheckWeighing. A completed check later arrives in
            // OnScaleMiddleCheckComplete.
            base.OnScaleDischargeComplete(ScaleType);
            //排料回量
            ScaleDischargeComplete(ScaleType);
            try
            {
                // Only the three known scale types start a check; any other ScaleType is logged by
                // the steps above and then ignored.
                switch (ScaleType)
                {
                    case AppConfig.ScaleType.Mase_ScaleType:
                        arrLog = new ArrayList();
                        arrLog.Add("主磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
                        HostScale.CheckWeighing();
                        break;
                    case AppConfig.ScaleType.Deputy_ScaleType:
                        arrLog = new ArrayList();
                        arrLog.Add("副磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
                        DeputyScale.CheckWeighing();
                        break;
                    case AppConfig.ScaleType.Liquid_ScaleType:
                        arrLog = new ArrayList();
                        arrLog.Add("液磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
                        LiquidScale.CheckWeighing();
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// After a scale's intermediate check completes, re-arms that scale for its next section
        /// and then tries to release intermediate buckets.
        /// </summary>
        protected override void OnScaleMiddleCheckComplete(string ScaleType)
        {
            base.OnScaleMiddleCheckComplete(ScaleType);
            try
            {
                //检查上段料配方是否下载完成，下载完成给下段料PLC下载指令
                var item = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (item != null)
                {
                    // A section still in DownloadFormula means this scale has another section to
                    // meter, so its metering flag is raised again. A scale with no such section is
                    // left idle.
                    if (item.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                    {
                        switch (ScaleType)
                        {
                            case AppConfig.ScaleType.Mase_ScaleType:
                                HostScale.MeteringFlag(AppConfig.PLCValue.BOOL_TRUE);
                                break;
                            case AppConfig.ScaleType.Deputy_ScaleType:
                                DeputyScale.MeteringFlag(AppConfig.PLCValue.BOOL_TRUE);
                                break;
                            case AppConfig.ScaleType.Liquid_ScaleType:
                                LiquidScale.MeteringFlag(AppConfig.PLCValue.BOOL_TRUE);
                                break;
                        }
                    }
                }
                // Called even when the scale type matched no formula, so every completed check
                // re-evaluates whether the lowest section can be released.
                MiddleStartDischarge();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// Releases intermediate buckets only during the rubber-material or carbon-black process.
        /// MiddleDischargeJudge picks the lowest unfinished section and says whether all its
        /// buckets are ready. If a feeding line has called, the buckets for that section are
        /// released. If no line has called, the discharge-ready lamp is turned on so a call can be
        /// made, and a later OnCallA comes back here. When the judgement fails, nothing happens and
        /// AutoScaleStep keeps its previous value.
        /// </summary>
        protected virtual void MiddleStartDischarge()
        {
            try
            {
                if (RealTimeValue.processNotify.CurrentProcess.Type == AppConfig.ProcessType.RubberMaterial ||
                                    RealTimeValue.processNotify.CurrentProcess.Type == AppConfig.ProcessType.CarbonBlack)
                {
                    int section = 0;
                    //存在requestQueue中可以直接下料的线体就启动排料,0段不下料
                    if (MiddleDischargeJudge(out section))
                    {
                        // AutoScaleStep is set before the queue is checked;
                        // OnScaleMiddleDischargeComplete compares section numbers against it to
                        // decide when the section is fully emptied.
                        AutoScaleStep = section;
                        if (FeedingSelectQueue.Count > 0)
                        {
                            //启动排料
                            if (RealTimeValue.systemParametersNotify.MainLocal)
                            {
                                MainSacleMiddleDischarge(AutoScaleStep);
                            }
                            else if (RealTimeValue.systemParametersNotify.MainRemote)
                            {
                                MainSacleMiddleDischarge(AutoScaleStep);
                            }
                        }
                        else
                        {                          
                            arrLog = new ArrayList();
                            arrLog.Add("没有排料讯号");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing);
                            // The lamp is set only when it is off, so repeated checks do not write
                            // the signal again.
                            if (!RealTimeValue.lightsNotify.ADischargeReady)
                            {
                                OnADischargeReadyON();
                            }
                            //没有排料讯号
                        }
                    }
                    else
                    {
                        
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// Works in two passes over the auto-discharge scale formulas that have a section list. The
        /// first pass finds the lowest Section number among all sections not yet in
        /// MiddleDischargeComplete. The second pass requires every scale that has a section with
        /// that number to have it in MiddleDischarge or MoreSectionDischargeWait. Scales without
        /// that number do not block. For example, suppose main has section 1 complete and section 2
        /// in MiddleDischarge, and liquid has section 2 in MiddleChecking. The minimum is 2 and
        /// liquid blocks, so the result is false with Step 2; with liquid in
        /// MoreSectionDischargeWait it would be true.
        /// </summary>
        protected virtual bool MiddleDischargeJudge(out int Step)
        {
            bool result = true; //中间桶满足下料条件
            int mSection = 0;   //最小的段等级
            try
            {
                // Stays true until a first unfinished section is found. That first find sets
                // mSection directly, and later scales can only lower it.
                bool IsminSection = true;   //初始化
                //寻找当前等待下次排料的最小配方段数
                foreach (var itemScale in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (itemScale.listSectionFormulas != null)
                    {
                        //配方段中当前处于下料指令状态
                        if (IsminSection)
                        {
                            if (itemScale.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Count() > 0)
                            {
                                // Min is safe here because the Count check above guarantees at
                                // least one unfinished section.
                                mSection = itemScale.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Select(s => s.Section).Min();
                                IsminSection = false;
                            }
                        }
                        else
                        {
                            if (itemScale.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Count() > 0)
                            {
                                int tmpSection = itemScale.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).
                                                Select(s => s.Section).Min();
                                if (tmpSection < mSection)
                                {
                                    mSection = tmpSection;
                                }
                            }
                        }
                    }

                }

                // If no unfinished section exists anywhere, this pass is skipped and mSection
                // stays 0, which the check below turns into false.
                if (!IsminSection)  //须找到一个料段有料
                {
                    foreach (var itemScale in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                    {
                        if (itemScale.listSectionFormulas != null)
                        {
                            var sectionFormulaModel = itemScale.listSectionFormulas.Where(sec => sec.Section == mSection).FirstOrDefault();
                            if (sectionFormulaModel != null)
                            {
                                // One scale that is still metering, checking or discharging its
                                // own bin for this section is enough to hold back the release for
                                // every scale.
                                if ((sectionFormulaModel.meteringState != MeteringStateEnum.MiddleDischarge) && 
                                    (sectionFormulaModel.meteringState != MeteringStateEnum.MoreSectionDischargeWait))
                                {
                                    result = false; //中间桶未满足下料条件
                                }
                            }
                        }
                    }
                }
                Step = mSection;
                // Section 0 is never released through the intermediate buckets. A 0 here also
                // covers the case where every section is already complete.
                if (mSection == 0) //第一段不下料
                {
                    result = false;
                }
                return result;
            }
            catch (Exception ex)
            {
                // On an exception the result is false, and Step carries whatever minimum had been
                // found so far.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
                Step = mSection;
                return false;
            }
        }
        /// <summary>
        /// Releases, for each auto-discharge scale, the first section whose MiddleDischargeStep
        /// equals Step; scales with no such section stay closed. Each main, deputy or liquid
        /// release runs on its own BackgroundWorker. The worker sleeps for that section's Interval
        /// in seconds, logs, and starts the intermediate discharge unless the scale already reports
        /// one in progress. The delays run side by side, each counted from this call. Scale types
        /// other than these three start no worker.
        /// </summary>
        protected virtual void MainSacleMiddleDischarge(int Step)
        {
            try
            {
                //发送指令到各秤进行中间桶下料
                foreach (var itemScale in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (itemScale.listSectionFormulas != null)
                    {
                        // Matching goes through MiddleDischargeStep rather than Section directly,
                        // so a derived machine can map sections to release steps differently from
                        // MiddleDischargeJudge's Section numbers.
                        var itemSf = itemScale.listSectionFormulas.Where(sec => MiddleDischargeStep(sec) == Step).FirstOrDefault();
                        if (itemSf != null)
                        {
                            switch (itemScale.FormulaType)
                            {
                                case AppConfig.ScaleType.Mase_ScaleType:
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += new DoWorkEventHandler(
                                            delegate (object send, DoWorkEventArgs args)
                                            {
                                                // Interval is in seconds; an Interval of 3 waits
                                                // 3000 ms, and 0 starts the release at once.
                                                Thread.Sleep(itemSf.Interval * 1000);
                                                ArrayList workerLog = new ArrayList();
                                                workerLog.Add("主磅中间桶排料启动");
                                                Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.Weighing, AppConfig.ScaleType.Mase_ScaleType);
                                                // isMiddleDischarge is read after the delay, so it
                                                // reflects the scale's state at release time, not
                                                // when the release was requested.
                                                if (!RealTimeValue.HostRealTimeValue.isMiddleDischarge)
                                                {
                                                    HostScale.MiddleDischargeStartRun();
                                                }
                                                args.Result = 0;
                                            }
                                        );
                                        b.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                            delegate (object send, RunWorkerCompletedEventArgs args)
                                            {
                                                b.Dispose();
                                            }
                                        );
                                        b.RunWorkerAsync();
                                    }
                                    break;
                                case AppConfig.ScaleType.Deputy_ScaleType:
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += new DoWorkEventHandler(
                                            delegate (object send, DoWorkEventArgs args)
                                            {
                                                Thread.Sleep(itemSf.Interval * 1000);
                                                ArrayList workerLog = new ArrayList();
                                                workerLog.Add("副磅中间桶排料启动");
                                                Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.Weighing, AppConfig.ScaleType.Deputy_ScaleType);
                                                if (!RealTimeValue.DeputyRealTimeValue.isMiddleDischarge)
                                                {
                                                    DeputyScale.MiddleDischargeStartRun();
                                                }
                                                args.Result = 0;
                                            }
                                        );
                                        b.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                            delegate (object send, RunWorkerCompletedEventArgs args)
                                            {
                                                b.Dispose();
                                            }
                                        );
                                        b.RunWorkerAsync();
                                    }
                                    break;
                                case AppConfig.ScaleType.Liquid_ScaleType:
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += new DoWorkEventHandler(
                                            delegate (object send, DoWorkEventArgs args)
                                            {
                                                Thread.Sleep(itemSf.Interval * 1000);
                                                ArrayList workerLog = new ArrayList();
                                                workerLog.Add("液磅中间桶排料启动");
                                                Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.Weighing, AppConfig.ScaleType.Liquid_ScaleType);
                                                if (!RealTimeValue.LiquidRealTimeValue.isMiddleDischarge)
                                                {
                                                    LiquidScale.MiddleDischargeStartRun();
                                                }
                                                args.Result = 0;
                                            }
                                        );

                                        b.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                            delegate (object send, RunWorkerCompletedEventArgs args)
                                            {
                                                b.Dispose();
                                            }
                                        );

                                        b.RunWorkerAsync();
                                    }
                                    break;
                            }
                        }
                    }
                }
                // The discharge lamp is switched on as soon as the workers are started, before any
                // delayed release has run. This makes OnCallA ignore further calls from then on.
                if (!RealTimeValue.lightsNotify.ADischarge)
                {
                    OnADischargeON();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// The step by which MiddleDischargeJudge hands a section to the release: its Section.
        /// </summary>
        protected virtual int MiddleDischargeStep(SectionFormulaModel section)
        {
            return section.Section;
        }

        protected override void OnScaleMiddleDischargeComplete(string ScaleType)
        {
            // Runs the base handler, then lets the scale whose intermediate bucket just emptied
            // open its own discharge if it has a section waiting (OnMeteringScaleDischare). It
            // then checks whether every auto-discharge scale has finished section AutoScaleStep.
            // Only when all have does it end the section: both lamps off, queue cleared, next
            // section tried, and the discharge-complete handshake run.
            base.OnScaleMiddleDischargeComplete(ScaleType);
            try
            {
                //中间桶变成下料中
                arrLog = new ArrayList();
                arrLog.Add("中间桶排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, ScaleType);
                OnMeteringScaleDischare(ScaleType);
                //检测简约完成讯号
                bool IsAllDisCharge = true;
                foreach (var itemScale in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    // A scale with no section numbered AutoScaleStep does not hold up completion;
                    // one unfinished match is enough to stop, hence the break.
                    if (itemScale.listSectionFormulas.Where(sms => sms.Section == AutoScaleStep && sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Count() > 0)
                    {
                        IsAllDisCharge = false;
                        break;
                    }
                }
                //排料完成
                if (IsAllDisCharge)
                {
                    // Each lamp is switched off only if it is on, so a finished section leaves
                    // both the discharge and discharge-ready lamps dark.
                    if(RealTimeValue.lightsNotify.ADischarge)
                    {
                        OnADischargeOFF();
                    }
                    if(RealTimeValue.lightsNotify.ADischargeReady)
                    {
                        OnADischargeReadyOFF();
                    }
                    
                    arrLog = new ArrayList();
                    arrLog.Add("一段排料完成");
                    arrLog.Add("执行排料完成交握讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing);
                    // The queue is cleared before MiddleStartDischarge runs, so the next section
                    // cannot be released straight away. At most the discharge-ready lamp is lit,
                    // and a new call through OnCallA is needed.
                    FeedingSelectQueue.Clear();
                    //启动下一段料
                    MiddleStartDischarge();
                    // The handshake runs after the next section has been judged, so the lamps
                    // reflect the new section by the time it is sent.
                    OnDischargeCompleteRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// Opens a scale's own discharge only when its intermediate bucket is free. A section in
        /// MoreSectionDischargeWait, MiddleDischarge or MiddleChecking keeps the scale closed.
        /// Otherwise, if a section is in Discharge, the scale's discharge flag is written. Only
        /// formulas of the given scale type that are auto-discharge are looked at.
        /// </summary>
        protected virtual void OnMeteringScaleDischare(string ScaleType)
        {
            try
            {
                foreach (var itemScale in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType && ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (itemScale.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MoreSectionDischargeWait ||
                                                            sms.meteringState == MeteringStateEnum.MiddleDischarge || sms.meteringState == MeteringStateEnum.MiddleChecking).Count() > 0)
                    {
                        //三个状态中存在一个不开门
                    }
                    else if (itemScale.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                    {
                        switch (itemScale.FormulaType)
                        {
                            case AppConfig.ScaleType.Mase_ScaleType:
                                HostScale.DischargeFlag(AppConfig.PLCValue.BOOL_FALSE);
                                break;
                            case AppConfig.ScaleType.Deputy_ScaleType:
                                DeputyScale.DischargeFlag(AppConfig.PLCValue.BOOL_FALSE);
                                break;
                            case AppConfig.ScaleType.Liquid_ScaleType:
                                LiquidScale.DischargeFlag(AppConfig.PLCValue.BOOL_FALSE);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// Closes the batch once every section of every auto-discharge scale is in
        /// MiddleDischargeComplete. While checking, it sums the ActualValue of all their details
        /// into the batch weight. The first incomplete scale stops the loop and nothing further
        /// happens, so a partial sum is never saved. When complete, a completion record is saved
        /// with that weight and the finished batch is written to the database. After that, the
        /// order is either closed or the next batch formula is loaded, depending on FinishBatch
        /// against CurrentBatch.
        /// </summary>
        protected virtual void OnALLScaleDischargeComplete()
        {
            try
            {
                //计算配方段实际下料值
                decimal workOrderWeight = 0;
                bool IsrubberAllDischarge = true;
                foreach (var item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete).Count() > 0)
                    {
                        IsrubberAllDischarge = false;
                        break;

                    }
                    else
                    {
                        // Every section of a finished scale is summed, including ones that had no
                        // intermediate release.
                        foreach (var itemSf in item.listSectionFormulas)
                        {
                            //开始计算段实际重量
                            workOrderWeight += itemSf.listFormulaDetails.Sum(av => av.ActualValue);
                        }
                    }
                }

                if (IsrubberAllDischarge)//小料排料完成
                {
                    //检测当前批数是否是最后一批，是的话更新工单状态为完成                   
                    var workOrderCompletion = new AutoScale.Model.AWS.WorkOrderCompletionModel();
                    workOrderCompletion.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    workOrderCompletion.Batch = CurrentWorkOrder.CurrentBatch;
                    workOrderCompletion.BatchWeight = workOrderWeight;
                    AddWorkOrderCompletion(workOrderCompletion);

                    //更新数据库剩余炭黑工单批数
                    if (listWorkOrders.Count > 0)
                    {
                        // The database write stores CurrentBatch as the finished batch count. A
                        // failure here is only logged, and the state update and process advance
                        // below still run.
                        try
                        {
                            var results = b_WorkOrder.UpdateWorkOrderFinishBatch(new AutoScale.Model.WorkOrderModel
                            {
                                FinishBatchNum = CurrentWorkOrder.CurrentBatch,
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Database);
                        }
                    }
                    // True when FinishBatch is not above CurrentBatch. For example, CurrentBatch 3
                    // with FinishBatch 3 enters here, while FinishBatch 5 goes to the branch that
                    // loads the next batch.
                    if (!(CurrentWorkOrder.FinishBatch > CurrentWorkOrder.CurrentBatch))
                    {
                        // The order becomes COMPLETED when FinishBatch reaches Batch or isComplete
                        // is set, otherwise PRODUCTION. For example, Batch 10 with FinishBatch 10
                        // gives COMPLETED, and FinishBatch 3 with isComplete false gives
                        // PRODUCTION.
                        try
                        {
                            //更新工单状态
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel
                            {
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo,
                                OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? OrderState.COMPLETED : (CurrentWorkOrder.isComplete ? OrderState.COMPLETED : OrderState.PRODUCTION)
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Database);
                        }
                        // The work order state is updated before the process step advances.
                        OnUpdateProcessStateAndNextProcess();
                    }
                    else
                    {
                        // Here the process step advances first, and only then is the next batch
                        // formula loaded and metered for the first queued line.
                        OnUpdateProcessStateAndNextProcess();
                        //更新炭黑下一批的配方   还存在一种情况，就是下一段还没下载完成
                        if (listWorkOrders.Count > 0)
                        {
                            // If the next formula is not ready, metering is not started here;
                            // OnPLCRunning makes the same check on motor start.
                            bool BlacklineTest = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);  //判断下一罐配方是否已经下

                            if (BlacklineTest)
                            {
                                BatchStartMetering();
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// Same batch closing as the parameterless overload (a TimeFormula template, which is never
        /// discharged, aside), except that the process step advances only when disChargeComplete is true.
        /// </summary>
        protected virtual void OnALLScaleDischargeComplete(bool disChargeComplete)
        {
            try
            {
                //计算配方段实际下料值
                decimal workOrderWeight = 0;
                bool IsrubberAllDischarge = true;
                // TimeFormula sections are both treated as finished and included in the weight sum
                // below.
                foreach (var item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete && sms.meteringState != MeteringStateEnum.TimeFormula).Count() > 0)
                    {
                        IsrubberAllDischarge = false;
                        break;

                    }
                    else
                    {
                        foreach (var itemSf in item.listSectionFormulas)
                        {
                            //开始计算段实际重量
                            workOrderWeight += itemSf.listFormulaDetails.Sum(av => av.ActualValue);
                        }
                    }
                }

                if (IsrubberAllDischarge)//小料排料完成
                {
                    //检测当前批数是否是最后一批，是的话更新工单状态为完成                   
                    var workOrderCompletion = new AutoScale.Model.AWS.WorkOrderCompletionModel();
                    workOrderCompletion.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    workOrderCompletion.Batch = CurrentWorkOrder.CurrentBatch;
                    workOrderCompletion.BatchWeight = workOrderWeight;
                    AddWorkOrderCompletion(workOrderCompletion);

                    //更新数据库剩余炭黑工单批数
                    if (listWorkOrders.Count > 0)
                    {
                        try
                        {
                            var results = b_WorkOrder.UpdateWorkOrderFinishBatch(new AutoScale.Model.WorkOrderModel
                            {
                                FinishBatchNum = CurrentWorkOrder.CurrentBatch,
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                            });
                        }
                        catch(Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex,Log.LogType.Database);
                        }
                    }
                    if (!(CurrentWorkOrder.FinishBatch > CurrentWorkOrder.CurrentBatch))
                    {
                        try
                        {
                            //更新工单状态
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel {
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo,
                                OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? OrderState.COMPLETED : (CurrentWorkOrder.isComplete ? OrderState.COMPLETED : OrderState.PRODUCTION)
                            });
                        }
                        catch(Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Database);
                        }
                        // The process step advances only when the caller says discharge is
                        // complete; the order state is updated either way.
                        if (disChargeComplete)
                        {
                            OnUpdateProcessStateAndNextProcess();
                        }
                    }
                    else
                    {
                        if(disChargeComplete)
                        {
                            OnUpdateProcessStateAndNextProcess();
                        }
                        //更新下一批的配方   还存在一种情况，就是下一段还没下载完成
                        if (listWorkOrders.Count > 0)
                        {
                            // The next batch formula is loaded and metered whether or not
                            // disChargeComplete was true.
                            bool BlacklineTest = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);  //判断下一罐配方是否已经下

                            if (BlacklineTest)
                            {
                                BatchStartMetering();
                            }
                        }
                    }
                }
                else
                {
                    // When the batch is not finished, each auto-discharge scale is re-gated just
                    // as OnMeteringScaleDischare does. A scale with a section in Discharge and a
                    // free bucket gets its discharge flag, and the process may still advance if
                    // the caller asks.
                    foreach (var item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                    {
                        if (item.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MoreSectionDischargeWait ||
                                                            sms.meteringState == MeteringStateEnum.MiddleDischarge || sms.meteringState == MeteringStateEnum.MiddleChecking).Count() > 0)
                        {
                            //三个状态中存在一个不开门
                        }
                        else if (item.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).Count() > 0)
                        {
                            switch (item.FormulaType)
                            {
                                case AppConfig.ScaleType.Mase_ScaleType:
                                    HostScale.DischargeFlag(AppConfig.PLCValue.BOOL_FALSE);
                                    break;
                                case AppConfig.ScaleType.Deputy_ScaleType:
                                    DeputyScale.DischargeFlag(AppConfig.PLCValue.BOOL_FALSE);
                                    break;
                                case AppConfig.ScaleType.Liquid_ScaleType:
                                    LiquidScale.DischargeFlag(AppConfig.PLCValue.BOOL_FALSE);
                                    break;
                            }
                        }
                    }
                    if(disChargeComplete)
                    {
                        OnUpdateProcessStateAndNextProcess();
                    }
                }
            }
            catch(Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex,Log.LogType.Machine);
            }
        }

        //排料完成
        protected override void OnDischargeComplete()
        {
            // Runs the base handshake handling and then closes the batch with the parameterless
            // OverloadOnALLScaleDischargeComplete. Within this class, only that overload is
            // called.
            try
            {
                base.OnDischargeComplete();
                arrLog = new ArrayList();
                arrLog.Add("本地排料完成交握讯号完成，执行下一个工艺");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing);
                OnALLScaleDischargeComplete();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        //更新批数
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            // Accepts a batch update only in local mode, and only for an order that is both queued
            // in listWorkOrders and the current work order; every other case returns false. On
            // success, the queued entry, CurrentWorkOrder and the displayed production batch all
            // take the new FinishBatch, and isComplete is copied to the queued entry and
            // CurrentWorkOrder. Exceptions return false without being logged.
            try
            {
                var itemWo = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (itemWo != null)
                {
                    if (RealTimeValue.systemParametersNotify.MainLocal)//本地
                    {
                        if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                        {
                            itemWo.FinishBatch = Batch;
                            itemWo.isComplete = isComplete;
                            if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                                CurrentWorkOrder.isComplete = isComplete;
                                CurrentWorkOrder.FinishBatch = Batch;
                                RealTimeValue.currentProductionNotify.Batch = Batch;
                            }
                            return true;
                        }
                        return false;

                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        //机台系统重置
        protected override void OnSystemReset()
        {
            // Runs the base reset, then clears pending line calls and disposes the three scales'
            // live values, the production display and the current work order. If one Dispose
            // throws, the ones after it in this block are skipped and the error is logged.
            base.OnSystemReset();
            try
            {
                FeedingSelectQueue.Clear();
                RealTimeValue.HostRealTimeValue.Dispose();
                RealTimeValue.DeputyRealTimeValue.Dispose();
                RealTimeValue.LiquidRealTimeValue.Dispose();
                RealTimeValue.currentProductionNotify.Dispose();
                CurrentWorkOrder.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        //配方开始计量
        protected virtual void BatchStartMetering()
        {
            // Raises the metering flag on each of the main, deputy and liquid auto-discharge
            // scales that have a section waiting in DownloadFormula. The metering signal
            // (OnAMeteringON) is switched on once, and only if at least one of those three scales
            // was flagged. The method catches nothing, so a failure propagates to the caller;
            // OnPLCRunning and both batch-closing methods call it inside their own try blocks.
            bool state = false;

            foreach (var item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
            {
                if (item.listSectionFormulas != null)
                {
                    if (item.listSectionFormulas.Where(ms => ms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                    {
                        switch (item.FormulaType)
                        {
                            case AppConfig.ScaleType.Mase_ScaleType:
                                {
                                    state = true;
                                    arrLog = new ArrayList();
                                    arrLog.Add("主磅计量旗标 1(通知PLC下载新的配方)");
                                    arrLog.Add("开始写入计量旗标");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, AppConfig.ScaleType.Mase_ScaleType);
                                    HostScale.MeteringFlag(AppConfig.PLCValue.BOOL_TRUE);
                                }
                                break;
                            case AppConfig.ScaleType.Deputy_ScaleType:
                                {
                                    state = true;
                                    arrLog = new ArrayList();
                                    arrLog.Add("副磅计量旗标 1(通知PLC下载新的配方)");
                                    arrLog.Add("开始写入计量旗标");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, AppConfig.ScaleType.Deputy_ScaleType);
                                    DeputyScale.MeteringFlag(AppConfig.PLCValue.BOOL_TRUE);
                                }
                                break;
                            case AppConfig.ScaleType.Liquid_ScaleType:
                                {
                                    state = true;
                                    arrLog = new ArrayList();
                                    arrLog.Add("液磅计量旗标 1(通知PLC下载新的配方)");
                                    arrLog.Add("开始写入计量旗标");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, AppConfig.ScaleType.Liquid_ScaleType);
                                    LiquidScale.MeteringFlag(AppConfig.PLCValue.BOOL_TRUE);
                                }
                                break;
                        }
                    }
                }
            }

            // A scale with a pending section whose type is not one of the three leaves state
            // false; it is not flagged and does not turn the signal on by itself.
            if (!state)
            {
                //当前工单三个秤都没有待计量的配方
                return;
            }
            OnAMeteringON();
        }

        protected override void OnGetWorkOrder(string[] strLineNo)
        {
            // After the base handler, loads the mixer process steps for all queued order numbers
            // in the system language. Only the first table is converted, and only the first queued
            // order receives the converted list. processNotify then takes that order's number,
            // batch counts and formula. It gets one step entry per process model, each starting
            // with ProcessState 0 and ProcessContinue. If the dataset has no tables or the
            // conversion gives null, processNotify is left as it was.
            try
            {
                base.OnGetWorkOrder(strLineNo);
                if (listWorkOrders.Count > 0)
                {
                    var dsProcess = b_Process.GetWorkOrderMixerProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(),
                                                                SystemSetting.Language);
                    if (dsProcess.Tables.Count > 0)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            listWorkOrders[0].listMixerProcessModels = chMixerProcessModel.ConvertToList(dsProcess.Tables[0]);
                            if (listWorkOrders[0].listMixerProcessModels != null)
                            {
                                //通知工艺初始化
                                RealTimeValue.processNotify.WorkOrderNo = listWorkOrders[0].WorkOrderNo;
                                RealTimeValue.processNotify.CurrentBatch = listWorkOrders[0].CurrentProcessBatch;
                                RealTimeValue.processNotify.Batch = listWorkOrders[0].Batch;
                                RealTimeValue.processNotify.FinishBatch = listWorkOrders[0].FinishBatch;
                                RealTimeValue.processNotify.FormulaNo = listWorkOrders[0].FormulaNo;
                                // A new list replaces any steps from a previous order, so entries
                                // are never mixed between orders.
                                RealTimeValue.processNotify.listWorkOrderProcessDetails = new List<WorkOrderProcessNotify>();
                                foreach (var itemp in listWorkOrders[0].listMixerProcessModels)
                                {
                                    WorkOrderProcessNotify workOrderProcesslstNotify = new WorkOrderProcessNotify();
                                    workOrderProcesslstNotify.Condition = itemp.Condition;
                                    workOrderProcesslstNotify.ConfigCode = itemp.ConfigCode;
                                    workOrderProcesslstNotify.DownTime = itemp.DownTime;
                                    workOrderProcesslstNotify.MixingTime = itemp.MixingTime;
                                    workOrderProcesslstNotify.Pressure = itemp.Pressure;
                                    workOrderProcesslstNotify.processExecute = ProcessExecute.ProcessContinue;
                                    workOrderProcesslstNotify.ProcessMassage = itemp.ProcessMassage;
                                    workOrderProcesslstNotify.ProcessState = 0;
                                    workOrderProcesslstNotify.SN = itemp.SN;
                                    workOrderProcesslstNotify.Speed = itemp.Speed;
                                    workOrderProcesslstNotify.StepNo = itemp.StepNo;
                                    workOrderProcesslstNotify.Temperature = itemp.Temperature;
                                    workOrderProcesslstNotify.TippingBucketTime = itemp.TippingBucketTime;
                                    workOrderProcesslstNotify.Type = itemp.Type;
                                    workOrderProcesslstNotify.UpTime = itemp.UpTime;
                                    workOrderProcesslstNotify.WorkOrderNo = itemp.WorkOrderNo;
                                    RealTimeValue.processNotify.listWorkOrderProcessDetails.Add(workOrderProcesslstNotify);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        protected override void OnMixerProcessRun()
        {
            // Adds nothing to the base process run.
            base.OnMixerProcessRun();
        }

        protected override void OnMixerProcessRunComplete()
        {
            // Acts on the process type that has just finished running. Blanking is only logged.
            // Rubber-material and carbon-black start the intermediate release in remote mode,
            // while local mode waits for a line call through OnCallA. The numeric types 4 to 10
            // move straight on to the next process step. Any other type does nothing here.
            try
            {
                switch (RealTimeValue.processNotify.CurrentProcess.Type)
                {
                    case AppConfig.ProcessType.Blanking:
                        arrLog = new ArrayList();
                        arrLog.Add("胶料工艺执行中，开始执行胶料排料动作,MS");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, "process");
                        break;
                    case AppConfig.ProcessType.RubberMaterial:
                    case AppConfig.ProcessType.CarbonBlack:
                        arrLog = new ArrayList();
                        arrLog.Add("主磅工艺执行中，开始执行主磅排料动作");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing, "process");
                        if (RealTimeValue.systemParametersNotify.MainRemote)
                        {
                            MiddleStartDischarge();
                        }
                        break;
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        OnUpdateProcessStateAndNextProcess();//不存在小料的情况下
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        protected override void OnMixerProcessEnd()
        {
            try
            {
                // After the base handler, compares FinishBatch with CurrentBatch in the same way
                // as the batch-closing methods. When FinishBatch is not above CurrentBatch, the
                // process information is disposed and PC ready is switched off. Otherwise the
                // process steps are cleared and run again. For example, CurrentBatch 4 with
                // FinishBatch 4 ends the run, while FinishBatch 5 runs the process again.
                base.OnMixerProcessEnd();
                //当前工单的批数全部工艺完成
                bool isNextBatch = false;
                if (!(CurrentWorkOrder.FinishBatch > CurrentWorkOrder.CurrentBatch))
                {
                    isNextBatch = true;
                }
                if (isNextBatch)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("PC Ready 讯号 OFF 启动");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Weighing);
                    //当前工单已经结束
                    RealTimeValue.processNotify.Dispose();
                    OnSystemReadyOFF();//工单完成，取消PCready信号
                }
                else
                {
                    RealTimeValue.processNotify.ClearProcess();
                    OnMixerProcessRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }
        protected override void OnUpdateProcessStateAndNextProcess()
        {
            // Adds nothing to the base step advance, which the batch-closing methods and
            // OnMixerProcessRunComplete call to move the mixer process on.
            base.OnUpdateProcessStateAndNextProcess();
        }
    }
}
