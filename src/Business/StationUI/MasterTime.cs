/*
 * Runs a batching station one batch at a time. Work orders become section formulas for each scale.
 * Each auto-discharge scale's remaining target is split into capped portions. The host, deputy and
 * liquid scales are then stepped through metering, discharge, weighing check and middle-bucket
 * discharge as the base class calls the ON_ overrides. An optional rubber scale works through its
 * own section queue, driven by RubberStation events. Both paths wait on the order's process steps
 * coded "IN0" and "IN1", taken in list order. A batch starts with UpdateCurrentBatchFormula then
 * BatchStartMetering, and ends in ALLScaleDischargeComplete, which records it and then loads the
 * next batch or stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.PropertyUI;
using DeviceService.Device;
using System.Threading;
using AutoWeighingSystem.Business.Common;
using AutoScale.Model;
using AutoScale.BLL.Requirement;
using AutoScale.BLL.Equipment;
using System.Collections;
using Common;
using AutoWeighingSystem.Business.Scales;
using Common.Runtime;
using AutoScale.BLL.AWS;
using AutoScale.Model.AWS;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;


namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// Each ON_ override calls the base implementation first and then adds this station's
    /// multi-section metering and discharge logic for the host, deputy, liquid and rubber scales.
    /// </summary>
    public class MasterTime : CustomTemplate
    {
        /// <summary>
        /// Scratch list for log lines. A fresh ArrayList is assigned before every message, so it
        /// carries nothing from one message to the next. The background workers of
        /// MiddleStartDischarge use their own local list instead.
        /// </summary>
        ArrayList arrLog;

        /// <summary>
        /// Point names for the rubber scale, filled in ON_ChildConstructors and passed to
        /// RubberStation.
        /// </summary>
        ScaleGroupParam RubberScaleParam;
        /// <summary>
        /// Rubber scale station. Its events (auto, call, metering, discharge, middle discharge and
        /// manual complete, plus weighing records) drive the rubber handlers near the end of this
        /// class.
        /// </summary>
        RubberStation rubberScale;

        /// <summary>
        /// Rubber section queue. UpdateCurrentBatchRubberFormula appends a batch's sections in
        /// DownloadFormula state. They are promoted one at a time to Metering and removed once
        /// their middle discharge completes. The same list instance is given to RubberStation's
        /// constructor.
        /// </summary>
        List<SectionFormula> listRubberSectionFormulaModels;

        /// <summary>
        /// Section number that belongs to the lowest pending DischargeIndex. MiddleDischargeJudge
        /// sets it, and it is used as the step number when checking and closing the "IN1" process
        /// step.
        /// </summary>
        int ProcessSection = 0;

        static MasterTime()
        {
            // Makes the control look up the style keyed by CustomTemplate, so this subclass reuses
            // the base template's style instead of needing one of its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterTime), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        /// <summary>
        /// Sets up the rubber scale. The base runs first, then the point names are filled in,
        /// RubberStation is built with CurrentWorkOrder and the rubber queue, and all its events
        /// are subscribed.
        /// </summary>
        protected override void ON_ChildConstructors(DeviceService.Device.DeviceService deviceService,List<SectionFormula> listRubberSectionFormulaModels)
        {
            base.ON_ChildConstructors(deviceService,listRubberSectionFormulaModels);
            this.listRubberSectionFormulaModels = listRubberSectionFormulaModels;
            RubberScaleParam = new ScaleGroupParam();
            // Every key carries a Rubber prefix so the station addresses the rubber scale's
            // points. RealTime is left empty for this scale.
            RubberScaleParam.ConduitNo = "RubberConduitNo";
            RubberScaleParam.DischargeStart = "RubberDischargeStart";
            RubberScaleParam.DownLoadFormula = "RubberDownLoadFormula";
            RubberScaleParam.Fromula = "Formula_Rubber";
            RubberScaleParam.FunctionFlag = "RubberFunctionFlag";
            RubberScaleParam.GetWeighings = "RubberGetWeighings";
            RubberScaleParam.Measurement = "RubberMeasurement";
            RubberScaleParam.MeasurementConduitNo = "RubberMeasurementConduitNo";
            RubberScaleParam.MeteringStart = "RubberMeteringStart";
            RubberScaleParam.MiddleCheck = "RubberMiddleCheck";
            RubberScaleParam.MiddleDischargeStart = "RubberMiddleDischargeStart";
            RubberScaleParam.RealTime = "";
            // ScaleType "0" matches FormulaType "0", which UpdateCurrentBatchRubberFormula looks
            // up as the rubber formula.
            RubberScaleParam.ScaleType = "0";
            RubberScaleParam.UploadWeighings = "RubberUploadWeighings";
            // The station is built only after every parameter is set, so it receives the complete
            // set.
            rubberScale = new RubberStation(RubberScaleParam, deviceService, CurrentWorkOrder, this.listRubberSectionFormulaModels);
            rubberScale.AutoComplete += rubberScale_AutoComplete;
            rubberScale.CallComplete += rubberScale_CallComplete;
            rubberScale.MeteringComplete += rubberScale_MeteringComplete;
            rubberScale.DischargeComplete += rubberScale_DischargeComplete;
            rubberScale.WeighingRecord += rubberScale_WeighingRecord;
            rubberScale.ScaleWeighingRecordBarcode += rubberScale_ScaleWeighingRecordBarcode;
            rubberScale.MiddleDischargeComplete += rubberScale_MiddleDischargeComplete;
            rubberScale.ManualComplete += rubberScale_ManualComplete;
        }

        /// <summary>
        /// Starts the first work order once the PLC reports running. With no orders loaded,
        /// system-ready is turned off. If building the batch fails, the station also goes idle.
        /// </summary>
        protected override void ON_PLCRunning()
        {
            base.ON_PLCRunning();
            if (listWorkOrders.Count > 0)
            {
                // Builds CurrentWorkOrder from the first order's line. That order is always in the
                // list, so a false result here means the build threw.
                bool isEnabled = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                if (isEnabled)
                {
                    //修改该工单的状态为运行中
                    try
                    {
                        // If storing order state 2 fails, the error is only logged and the batch
                        // still starts.
                        ON_UpdateWorkOrderState(new WorkOrderModel 
                        {
                            OrderState = 2,
                            WorkOrderNo = listWorkOrders[0].WorkOrderNo
                        });
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.EXCEPTION);
                    }

                    // Splits off the first capped section for every auto-discharge scale and
                    // writes their metering flags. If no flag could be written, system-ready is
                    // turned off inside BatchStartMetering.
                    BatchStartMetering();

                    // Rubber metering runs only when the setting says a rubber scale exists. The
                    // process steps are loaded first because both the IN0 and IN1 gates read
                    // processNotify.
                    if (SystemClass.SystemSetting.RubberScaleExist)
                    {
                        //修改工艺过程运行中
                        UpdateWorkerProcess(listWorkOrders[0].WorkOrderNo);

                        // Refreshes the displayed process list after the process has been loaded.
                        SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
                        if (listWorkOrders.Count > 0)
                        {
                            // Appends the sections of the next rubber batch, but only while
                            // CurrentRubberBatch is below the order's FinishBatch.
                            UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        //如果胶料秤有下载配方的段数的话，那么把第一段的段数取出来赋值给当前信息，然后执行胶料秤计量
                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                        {
                            //如果有执行排料的段数那么不执行计量，还不可以进入下一段计量，
                            if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                            {
                                //如果有正在计量的段数那么不执行计量，还不可以进入下一段计量，
                                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                                {
                                    // Only the first downloaded section is promoted to Metering,
                                    // so one rubber section meters at a time. FirstOrDefault
                                    // cannot return null here because the outer count was
                                    // positive.
                                    listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;

                                    // The current section is found again by state. It is the
                                    // section just promoted, because the check above ensured no
                                    // other section was Metering.
                                    SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                                    // Starts the rubber metering of the promoted section.
                                    rubberScale.MeteringRun();
                                }
                            }
                        }
                    }

                    // RUNNING is set once metering has been requested, whether or not the rubber
                    // branch started anything.
                    MState = RunningState.RUNNING;
                }
                else
                {
                    // No batch could be built, so the station goes idle and drops system-ready.
                    MState = RunningState.IDLE;
                    ON_SystemReadyOFF();
                }
            }
            else
            {
                // With no orders loaded there is nothing to run, so system-ready is dropped.
                ON_SystemReadyOFF();
            }
        }


        /// <summary>
        /// Call A request. The first line number is queued once, and middle discharge is started
        /// only when the next discharge step is ready. With a rubber scale, the IN1 step for
        /// ProcessSection must also be the next pending process step.
        /// </summary>
        protected override void ON_CallA()
        {
            base.ON_CallA();
            if (strLineNo.Length > 0)
            {
                // A repeated call for a line that is still queued is ignored. The queue is cleared
                // when a whole discharge step completes in ON_ScaleMiddleDischargeComplete.
                if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                {
                    // Also updates ProcessSection as a side effect, because it runs
                    // MiddleDischargeJudge.
                    if (ISMoreSectionFeedingSelect())
                    {
                        FeedingSelectQueue.Add(new CallSelect
                        {
                            LineNo = strLineNo[0]
                        });

                        // MiddleStartDischarge sees the queued entry and starts the scales' middle
                        // buckets.
                        MiddleStartDischarge();
                        
                    }
                }
            }
        }
        protected override void ON_CallB()
        {
            base.ON_CallB();
        }
        protected override void ON_ScaleMeteringFlag(bool BMetering)
        {
            base.ON_ScaleMeteringFlag(BMetering);

        }

        protected override void ON_Reset()
        {
            // After the base reset, the production and rubber real-time values are cleared so the
            // display starts empty.
            base.ON_Reset();
#region 清空当前实时值

            SystemClass.RealTimeValue.currentProductionNotify.Dispose();

            SystemClass.RealTimeValue.currentRubberNotify.Dispose();
            SystemClass.RealTimeValue.currentRubberNotify.DisposeList();
            //清楚所有的胶料信息
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The clear is queued onto the WPF dispatcher so it runs on the UI thread.
                // BeginInvoke returns at once, so the list may still be populated when ON_Reset
                // returns.
                SystemClass.RealTimeValue.listRubberMaterialNotifys.Clear();
            }));
#endregion
        }

        /// <summary>
        /// Metering finished on one scale. If that scale has a section still in MiddleDischarge,
        /// that section is moved to MoreSectionDischargeWait and the scale waits. Otherwise the
        /// scale's discharge flag is written.
        /// </summary>
        protected override void ON_ScaleMeteringComplete(string ScaleType)
        {
            try
            {
                base.ON_ScaleMeteringComplete(ScaleType);
                // ScaleType is compared with FormulaType. In every switch of this class, "1" is
                // HostScale, "2" DeputyScale and "3" LiquidScale.
                ScaleFormulaType currentSelectScaleFormulaType =
                    CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (currentSelectScaleFormulaType != null)
                {
                    SectionFormula currentMiddleDischargeSectionFormula =
                        currentSelectScaleFormulaType.listSectionFormulas.Where(
                            sms => sms.meteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                    if (currentMiddleDischargeSectionFormula != null)
                    {
                        // MiddleDischargeJudge treats MoreSectionDischargeWait the same as
                        // MiddleDischarge, so this section still counts as ready for its step.
                        currentMiddleDischargeSectionFormula.meteringState = MeteringState.MoreSectionDischargeWait;
                        arrLog = new ArrayList();
                        arrLog.Add(ScaleType + "中间桶有料,磅秤等待下料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, ScaleType);
                    }
                    else
                    {
                        //主磅开始通知PLC排料旗标
                        switch (ScaleType)
                        {
                            case "1":
                                arrLog = new ArrayList();
                                arrLog.Add("多段主磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, ScaleType);
                                // Writing "0" to the discharge flag is the same command
                                // ALLScaleDischargeComplete uses to release a scale holding a
                                // Discharge section.
                                HostScale.DischargeFlag("0");

                                break;
                            case "2":
                                arrLog = new ArrayList();
                                arrLog.Add("多段副磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, ScaleType);
                                DeputyScale.DischargeFlag("0");

                                break;
                            case "3":
                                arrLog = new ArrayList();
                                arrLog.Add("多段液磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, ScaleType);
                                LiquidScale.DischargeFlag("0");

                                break;
                        }
                    }
                }
                else
                {
                    // A scale type with no formula in the current order is ignored.
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// Discharge finished on one scale. Remaining targets are recomputed from measured values
        /// before the weighing check, so the next capped section is cut from what is really left.
        /// </summary>
        protected override void ON_ScaleDischargeComplete(string ScaleType)
        {
            base.ON_ScaleDischargeComplete(ScaleType);
            try
            {
                // Must run before CheckWeighing, because the check's completion handler calls
                // UpdateEachWeight, which splits the next portion from these updated weights.
                UpdateTargetWeight(ScaleType);

                switch (ScaleType)
                {
                    case "1":
                        arrLog = new ArrayList();
                        arrLog.Add("主磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, ScaleType);
                        // The weighing check is the next step for this scale. Its result is
                        // handled in ON_ScaleMiddleCheckComplete.
                        HostScale.CheckWeighing();
                        break;
                    case "2":
                        arrLog = new ArrayList();
                        arrLog.Add("副磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, ScaleType);
                        DeputyScale.CheckWeighing();
                        break;
                    case "3":
                        arrLog = new ArrayList();
                        arrLog.Add("液磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, ScaleType);
                        LiquidScale.CheckWeighing();
                        break;
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// After the weighing check, UpdateEachWeight tries to split the next capped section for
        /// this scale, and metering restarts only if one was added. MiddleStartDischarge is
        /// attempted in either case, so a ready middle bucket can be emptied.
        /// </summary>
        protected override void ON_ScaleMiddleCheckComplete(string ScaleType)
        {
            base.ON_ScaleMiddleCheckComplete(ScaleType);
            try
            {
                //添加之前获取中间桶的物料实际重量
                if (UpdateEachWeight(ScaleType))
                {
                    //执行自动计量
                    switch (ScaleType)
                    {
                        case "1":

                            // Metering flag "1" makes the scale start on the newly added
                            // DownloadFormula section. BatchStartMetering writes the same flag.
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
                // Runs even when no new section was added, for example when this scale's remaining
                // target is already zero.
                MiddleStartDischarge();

                

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }

        }

        /// <summary>
        /// Middle discharge finished on one scale. The step counts as done only when every
        /// auto-discharge scale's section at AutoScaleStep is MiddleDischargeComplete. Then the A
        /// lights go off, the call queue is cleared and the discharge-complete handshake runs.
        /// ALLScaleDischargeComplete is called in both cases.
        /// </summary>
        protected override void ON_ScaleMiddleDischargeComplete(string ScaleType)
        {
            base.ON_ScaleMiddleDischargeComplete(ScaleType);
            try
            {
                //判读如果所有需要配方的秤上一段排料是否完成，如果排料完成清除所有
                bool isBatchComplete = true;
                // Only sections whose DischargeIndex equals AutoScaleStep are examined. Example:
                // host and liquid both hold index 2; if the liquid one is still MiddleDischarge,
                // isBatchComplete stays false and the lights stay on.
                foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    //如果有段数的状态不是排料完成则整批排料不计入统计
                    if (item.listSectionFormulas.Where(sms => sms.DischargeIndex == AutoScaleStep && sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                    {
                        isBatchComplete = false;
                        break;
                    }
                }
                if (isBatchComplete)
                {
                    // Each light is switched off only while it is on, so repeated completions send
                    // no extra commands.
                    if (SystemClass.RealTimeValue.lightsNotify.ADischarge)
                    {
                        ON_ADischargeOFF();
                    }
                    if (SystemClass.RealTimeValue.lightsNotify.ADischargeReady)
                    {
                        ON_ADischargeReadyOFF();
                    }

                    arrLog = new ArrayList();
                    arrLog.Add("一段排料完成");
                    arrLog.Add("执行排料完成交握讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);

                    // Clearing the queue makes the next middle discharge wait for a new call A.
                    FeedingSelectQueue.Clear();
                    ON_DischargeCompleteRun();

                }

                // Receives whether this step finished. It then decides whether the whole batch is
                // done or whether scales that have finished metering should discharge.
                ALLScaleDischargeComplete(isBatchComplete);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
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

        protected override void ON_UpdateWorkBatch()
        {
            base.ON_UpdateWorkBatch();
        }

        /// <summary>
        /// 增加该秤的段数，段数个数为true的允差个数（一次）
        /// </summary>
        bool UpdateEachWeight(string ScaleType)
        {
            // Splits off the next capped section. This happens for each auto-discharge scale when
            // ScaleType is empty, otherwise only for the matching scale. The scale must have no
            // section already in DownloadFormula. Its TimeFormula section holds the remaining
            // target. The configured per-pass weight is shared equally among its non-zero
            // conduits, and that share moves into a new DownloadFormula section and is subtracted
            // from the remainder. Returns true if any section was added.
            try
            {
                bool result = false;
                if (CurrentWorkOrder.listScaleFormulas != null)
                {
                    foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        if (ScaleType == "" || item.FormulaType == ScaleType)
                        {
                            //这里之获取没有下载的最后一条配方段数
                            if (item.listSectionFormulas.Where(ms => ms.meteringState == MeteringState.DownloadFormula).Count() == 0)
                            {
                                // The TimeFormula section is the template built by
                                // UpdateCurrentBatchFormula. It is never metered itself, and its
                                // weights shrink as portions are split off.
                                SectionFormula MinSectionFormula = item.listSectionFormulas.Where(ms => ms.meteringState == MeteringState.TimeFormula).FirstOrDefault();
                                if (MinSectionFormula != null)
                                {
                                    // Only conduits with weight left are counted, so the cap is
                                    // spread over active conduits. When the count is zero the
                                    // scale is finished and nothing is added, which also rules out
                                    // a division by zero below.
                                    int EachWeightCount = MinSectionFormula.listFormulaDetails.Where(w => w.Weight > 0).Count();
                                    if (EachWeightCount > 0)
                                    {
                                        // The new section goes after the highest DischargeIndex,
                                        // so portions discharge in the order they were split. The
                                        // first portion gets index 1 because the template is at 0.
                                        int MaxDischargeIndex = item.listSectionFormulas.Max(di => di.DischargeIndex);
                                        //允差不为0然后细节表中的数据不为空，那么在当前batch增加一段配方
                                        if (SystemClass.SystemSetting.ScaleEachWeight.Keys.Contains(item.FormulaType))
                                        {
                                            //增加一段额外的配方段数
                                            SectionFormula newSectionFormula = new SectionFormula();

                                            newSectionFormula.Section = MinSectionFormula.Section;
                                            newSectionFormula.DischargeIndex = MaxDischargeIndex + 1;
                                            newSectionFormula.Interval = MinSectionFormula.Interval;
                                            newSectionFormula.meteringState = MeteringState.DownloadFormula;
                                            newSectionFormula.listFormulaDetails = new List<FormulaDetail>();
                                            // Example: a cap of 30 over three conduits gives 10.00
                                            // each. A cap of 10 over three gives 3.33 each, so the
                                            // rounded shares can total 0.01 less than the cap.
                                            decimal EachWeight = Math.Round(SystemClass.SystemSetting.ScaleEachWeight[item.FormulaType] / EachWeightCount, 2);
                                            //创建允差数据
                                            foreach (FormulaDetail fd in MinSectionFormula.listFormulaDetails)
                                            {
                                                FormulaDetail newFormulaDetail = new FormulaDetail();
                                                newFormulaDetail.ConduitNoSort = fd.ConduitNoSort;
                                                newFormulaDetail.ConduitNo = fd.ConduitNo;
                                                newFormulaDetail.AreaNo = fd.AreaNo;
                                                newFormulaDetail.BarrelNo = fd.BarrelNo;
                                                newFormulaDetail.Batch = fd.Batch;
                                                newFormulaDetail.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                                                newFormulaDetail.FormulaType = fd.FormulaType;
                                                newFormulaDetail.LineNo = fd.LineNo;
                                                newFormulaDetail.MaterialNo = fd.MaterialNo;
                                                //循环通道中有重量的就平均分配
                                                #region 循环通道中有重量的就平均分配
                                                if (fd.Weight == 0)
                                                {
                                                    // A conduit with nothing left gets a zeroed entry,
                                                    // so every portion keeps the same conduit list as
                                                    // the template.
                                                    newFormulaDetail.Weight = 0;
                                                    newFormulaDetail.Speed = 0;
                                                    newFormulaDetail.Drop = 0;
                                                    newFormulaDetail.StopValue = 0;
                                                    newFormulaDetail.OverproofUp = 0;
                                                    newFormulaDetail.OverproofDown = 0;
                                                    newFormulaDetail.BarrelNo = 0;
                                                }
                                                else
                                                {
                                                    //如果额外增加的重量大于等于配方中的重量，那么把剩下的全部分配到下桶，否则执行如下操作
                                                    if (EachWeight >= fd.Weight)
                                                    {
                                                        // The last portion takes the whole remainder.
                                                        // Example: a conduit with 8 left and a share of 10
                                                        // gets 8, and the template drops to 0, which removes
                                                        // the conduit from the next count.
                                                        newFormulaDetail.Weight = fd.Weight;
                                                        // The template stores Speed, Drop and StopValue as
                                                        // offsets. Here they become absolute setpoints below
                                                        // the target, clamped at zero. Example: target 8
                                                        // with Drop 0.5 gives 7.5, and with Drop 9 gives 0.
                                                        newFormulaDetail.Speed = fd.Weight - fd.Speed > 0 ? fd.Weight - fd.Speed : 0;
                                                        newFormulaDetail.Drop = fd.Weight - fd.Drop > 0 ? fd.Weight - fd.Drop : 0;
                                                        newFormulaDetail.StopValue = fd.Weight - fd.StopValue > 0 ? fd.Weight - fd.StopValue : 0;
                                                        // The upper limit is target plus tolerance. The
                                                        // lower limit on the next line is target minus
                                                        // tolerance, clamped at zero.
                                                        newFormulaDetail.OverproofUp = fd.Weight + fd.OverproofUp;
                                                        newFormulaDetail.OverproofDown = fd.Weight - fd.OverproofDown > 0 ? fd.Weight - fd.OverproofDown : 0;

                                                        fd.Weight = 0;

                                                    }
                                                    else
                                                    {
                                                        // Otherwise the conduit gets the full share.
                                                        // Example: 25 left with a share of 10 gives a target
                                                        // of 10 and leaves 15 in the template.
                                                        newFormulaDetail.Weight = EachWeight;
                                                        newFormulaDetail.Speed = EachWeight - fd.Speed > 0 ? EachWeight - fd.Speed : 0;
                                                        newFormulaDetail.Drop = EachWeight - fd.Drop > 0 ? EachWeight - fd.Drop : 0;
                                                        newFormulaDetail.StopValue = EachWeight - fd.StopValue > 0 ? EachWeight - fd.StopValue : 0;
                                                        newFormulaDetail.OverproofUp = EachWeight + fd.OverproofUp;
                                                        newFormulaDetail.OverproofDown = EachWeight - fd.OverproofDown > 0 ? EachWeight - fd.OverproofDown : 0;
                                                        //配方剩余的重量
                                                        fd.Weight = fd.Weight - EachWeight;
                                                    }
                                                }
                                                #endregion
                                                newFormulaDetail.Section = fd.Section;
                                                newFormulaDetail.Sequence = fd.Sequence;
                                                newFormulaDetail.BucketNo = fd.BucketNo;
                                                newFormulaDetail.WorkOrderNo = fd.WorkOrderNo;
                                                newFormulaDetail.BucketGroupNo = fd.BucketGroupNo;
                                                newSectionFormula.listFormulaDetails.Add(newFormulaDetail);
                                            }
                                            // Once added, this becomes the DownloadFormula section
                                            // that BatchStartMetering and MiddleDischargeJudge act
                                            // on.
                                            item.listSectionFormulas.Add(newSectionFormula);
                                            result = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                // On an exception the callers see false and write no metering flag.
                return false;
            }
        }

        /// <summary>
        /// 获取当前批次的配方
        /// </summary>
        protected override bool UpdateCurrentBatchFormula(string LineNo)
        {
            // Rebuilds CurrentWorkOrder for the order on LineNo. The working batch is the stored
            // CurrentBatch plus one, and each scale type gets a single TimeFormula template
            // section at DischargeIndex 0. ON_UpdateWorkBatch is then raised. Returns false when
            // no order has that line.
            try
            {
                WorkOrder item = listWorkOrders.Where(ln => ln.LineNo == LineNo).FirstOrDefault();
                // Cleared before the lookup, so a missing line leaves CurrentWorkOrder empty.
                CurrentWorkOrder.WorkOrderClear();
                if (item != null)
                {
                    CurrentWorkOrder.LineNo = item.LineNo;
                    CurrentWorkOrder.WorkOrderNo = item.WorkOrderNo;
                    CurrentWorkOrder.Batch = item.Batch;

                    CurrentWorkOrder.isComplete = item.isComplete;
                    CurrentWorkOrder.FinishBatch = item.FinishBatch;
                    // Example: a stored CurrentBatch of 4 gives working batch 5.
                    // ALLScaleDischargeComplete writes 5 back to the order, so the following call
                    // gives 6.
                    CurrentWorkOrder.CurrentBatch = item.CurrentBatch + 1;
                    CurrentWorkOrder.StartBatch = item.StartBatch;

                    SystemClass.RealTimeValue.currentProductionNotify.LineNo = item.LineNo;
                    SystemClass.RealTimeValue.currentProductionNotify.WorkOrderNo = item.WorkOrderNo;
                    SystemClass.RealTimeValue.currentProductionNotify.FormulaNo = item.FormulaNo;
                    // The display's Batch shows FinishBatch, the batch number at which
                    // ALLScaleDischargeComplete ends the order.
                    SystemClass.RealTimeValue.currentProductionNotify.Batch = item.FinishBatch;
                    SystemClass.RealTimeValue.currentProductionNotify.CurrentBatch = item.CurrentBatch + 1;

                    CurrentWorkOrder.listScaleFormulas = new List<ScaleFormulaType>();
                    foreach (ScaleFormulaType itemNew in item.listScaleFormulas)
                    {
                        ScaleFormulaType newFormulaType = new ScaleFormulaType();
                        //自动下载配方，和手动秤配方是不同的
                        newFormulaType.listSectionFormulas = new List<SectionFormula>();
                        newFormulaType.FormulaType = itemNew.FormulaType;
                        // Types "1" to "3" are split into capped sections. Every other type,
                        // including rubber "0", is kept as a ManualDischarge copy, which the
                        // auto-discharge logic skips.
                        switch (itemNew.FormulaType)
                        {
                            case "1":
                            case "2":
                            case "3":
                                newFormulaType.FormulaTypeSelection = FormulaTypes.AutoDischarge;
                                break;
                            default:
                                newFormulaType.FormulaTypeSelection = FormulaTypes.ManualDischarge;
                                break;
                        }
                        foreach (SectionFormula sf in itemNew.listSectionFormulas)
                        {
                            //每次从头开始计量
                            SectionFormula newComfirmSectionFormula = new SectionFormula();
                            newComfirmSectionFormula.Section = sf.Section;
                            // Every template starts at DischargeIndex 0 in TimeFormula state. Only
                            // portions added by UpdateEachWeight carry higher indexes.
                            newComfirmSectionFormula.DischargeIndex = 0;
                            newComfirmSectionFormula.Interval = sf.Interval;
                            newComfirmSectionFormula.meteringState = MeteringState.TimeFormula;
                            newComfirmSectionFormula.listFormulaDetails = new List<FormulaDetail>();

                            #region 自动下载配方
                            if (newFormulaType.FormulaTypeSelection == FormulaTypes.AutoDischarge)
                            {
                                //自动下载配方
                                for (int i = 0; i < strConduitNo.Length; i++)
                                {
                                    // One detail per configured conduit, in strConduitNo order,
                                    // filled from the formula detail on the same conduit. Example:
                                    // conduits A, B, C with material only on B give three details,
                                    // and only the second one is filled.
                                    FormulaDetail newfd = new FormulaDetail();
                                    newfd.ConduitNoSort = i + 1;
                                    newfd.ConduitNo = strConduitNo[i];
                                    newfd.Sequence = 13;
                                    foreach (FormulaDetail itemFormulaDetail in sf.listFormulaDetails)
                                    {
                                        FormulaDetail fd = itemFormulaDetail;
                                        if (fd.ConduitNo == strConduitNo[i])
                                        {
                                            newfd.AreaNo = fd.AreaNo;
                                            newfd.BarrelNo = fd.BarrelNo;
                                            newfd.Batch = fd.Batch;
                                            newfd.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                                            newfd.Drop = fd.Drop;
                                            newfd.FormulaType = fd.FormulaType;
                                            newfd.LineNo = fd.LineNo;
                                            newfd.MaterialNo = fd.MaterialNo;
                                            newfd.OverproofDown = fd.OverproofDown;
                                            newfd.OverproofUp = fd.OverproofUp;
                                            newfd.Section = fd.Section;
                                            newfd.Sequence = fd.Sequence;
                                            newfd.Speed = fd.Speed;
                                            newfd.StopValue = fd.StopValue;
                                            newfd.Weight = fd.Weight;
                                            // OriginalWeight keeps the full target, so
                                            // UpdateTargetWeight can recompute the remainder from
                                            // measured values.
                                            newfd.OriginalWeight = fd.Weight;
                                            newfd.WorkOrderNo = fd.WorkOrderNo;
                                            newfd.BucketNo = fd.BucketNo;
                                            //同一种物料有不同的桶膜编号
                                            newfd.BucketGroupNo = fd.BucketGroupNo;
                                        }
                                    }
                                    newComfirmSectionFormula.listFormulaDetails.Add(newfd);
                                }
                            }

                            #endregion
                            #region 手动下载配方的值
                            else
                            {
                                // Manual-discharge types keep their details as loaded, without
                                // padding to the conduit list and without OriginalWeight.
                                foreach (FormulaDetail itemFormulaDetail in sf.listFormulaDetails)
                                {
                                    FormulaDetail fd = itemFormulaDetail;
                                    FormulaDetail newfd = new FormulaDetail();
                                    newfd.ConduitNoSort = fd.ConduitNoSort;
                                    newfd.ConduitNo = fd.ConduitNo;
                                    newfd.AreaNo = fd.AreaNo;
                                    newfd.BarrelNo = fd.BarrelNo;
                                    newfd.Batch = fd.Batch;
                                    newfd.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                                    newfd.Drop = fd.Drop;
                                    newfd.FormulaType = fd.FormulaType;
                                    newfd.LineNo = fd.LineNo;
                                    newfd.MaterialNo = fd.MaterialNo;
                                    newfd.OverproofDown = fd.OverproofDown;
                                    newfd.OverproofUp = fd.OverproofUp;
                                    newfd.Section = fd.Section;
                                    newfd.Sequence = fd.Sequence;
                                    newfd.Speed = fd.Speed;
                                    newfd.StopValue = fd.StopValue;
                                    newfd.Weight = fd.Weight;
                                    newfd.WorkOrderNo = fd.WorkOrderNo;
                                    newfd.BucketNo = fd.BucketNo;
                                    newComfirmSectionFormula.listFormulaDetails.Add(newfd);
                                }
                            }
                            newFormulaType.listSectionFormulas.Add(newComfirmSectionFormula);
                            // The loop stops after one pass, so each scale type carries only its
                            // first section into the batch.
                            break;
                            #endregion
                        }

                        CurrentWorkOrder.listScaleFormulas.Add(newFormulaType);
                    }
                    // Raised only after the whole formula is built, so handlers see the finished
                    // batch.
                    ON_UpdateWorkBatch();


                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }

        protected override bool UpdateCurrentBatchRubberFormula(string WorkOrderNo)
        {
            // Appends one rubber batch to the queue. When CurrentRubberBatch is below the order's
            // FinishBatch, it is incremented and every section of formula type "0" is copied in
            // DownloadFormula state. Returns false only when the order has no rubber formula. An
            // unknown order number or a finished rubber count still returns true with nothing
            // added.
            try
            {
                WorkOrder item = listWorkOrders.Where(ln => ln.WorkOrderNo == WorkOrderNo).FirstOrDefault();
                if (item != null)
                {
                    //有胶料配方
                    ScaleFormulaType rubberScaleFormulaType = item.listScaleFormulas.Where(ft => ft.FormulaType == "0").FirstOrDefault();

                    if (rubberScaleFormulaType != null)
                    {
                        #region 如果当前批次小于总批次那么增加一段，否则不增加段数

                        // Example: CurrentRubberBatch 3 with FinishBatch 5 gives batch 4 and a new
                        // set of sections. At 5 nothing is added.
                        if (SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch < item.FinishBatch)
                        {
                            SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch += 1;
                            foreach (SectionFormula itemNew in rubberScaleFormulaType.listSectionFormulas)
                            {
                                //每次从头开始计量
                                SectionFormula newSectionFormula = new SectionFormula();

                                SystemClass.RealTimeValue.currentRubberNotify.WorkOrderNo = item.WorkOrderNo;
                                SystemClass.RealTimeValue.currentRubberNotify.Batch = item.Batch;
                                SystemClass.RealTimeValue.currentRubberNotify.FinishBatch = item.FinishBatch;
                                SystemClass.RealTimeValue.currentRubberNotify.FormulaNo = item.FormulaNo;
                                if (rubberScaleFormulaType.listSectionFormulas.Count > 0)
                                {
                                    // The highest section number is shown so the display can tell
                                    // how many sections the rubber batch has.
                                    SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberMaxSection = rubberScaleFormulaType.listSectionFormulas.Max(sm => sm.Section);
                                }

                                // Each section records its rubber batch, because sections of
                                // successive batches can sit in the queue together until
                                // rubberScale_AutoComplete clears it.
                                newSectionFormula.CurrentBatch = SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch;
                                newSectionFormula.Section = itemNew.Section;
                                newSectionFormula.Interval = itemNew.Interval;
                                newSectionFormula.rubberMeteringState = MeteringState.DownloadFormula;
                                newSectionFormula.listFormulaDetails = new List<FormulaDetail>();
                                foreach (FormulaDetail fd in itemNew.listFormulaDetails)
                                {
                                    FormulaDetail newfd = new FormulaDetail();
                                    newfd.ConduitNo = fd.ConduitNo;
                                    newfd.ConduitNoSort = fd.ConduitNoSort;
                                    newfd.AreaNo = fd.AreaNo;
                                    newfd.BarrelNo = fd.BarrelNo;
                                    newfd.Batch = fd.Batch;
                                    newfd.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                                    // Drop becomes an absolute setpoint below the target, clamped
                                    // at zero, as in UpdateEachWeight. Example: Weight 20 with
                                    // Drop 1.5 gives 18.5.
                                    newfd.Drop = fd.Weight - fd.Drop > 0 ? fd.Weight - fd.Drop : 0;
                                    newfd.FormulaType = fd.FormulaType;
                                    newfd.LineNo = fd.LineNo;
                                    newfd.MaterialNo = fd.MaterialNo;
                                    newfd.MaterialType = fd.MaterialType;
                                    newfd.OverproofDown = fd.Weight - fd.OverproofDown > 0 ? fd.Weight - fd.OverproofDown : 0;
                                    newfd.OverproofUp = fd.Weight + fd.OverproofUp;
                                    newfd.Section = fd.Section;
                                    newfd.Sequence = fd.Sequence;
                                    newfd.Speed = fd.Speed;
                                    // StopValue becomes an absolute setpoint below the target in
                                    // the same way, clamped at zero.
                                    newfd.StopValue = fd.Weight - fd.StopValue > 0 ? fd.Weight - fd.StopValue : 0;
                                    newfd.Weight = fd.Weight;
                                    newfd.WorkOrderNo = fd.WorkOrderNo;
                                    //表示当前段数的配方已下载
                                    newfd.materialMeteringState = MaterialMeteringState.WaitMetering;
                                    newSectionFormula.listFormulaDetails.Add(newfd);
                                }
                                listRubberSectionFormulaModels.Add(newSectionFormula);
                            }
                        #endregion
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }

        protected override bool UpdateWorkerProcess(string WorkderOrderNo)
        {
            return base.UpdateWorkerProcess(WorkderOrderNo);
        }

        protected override void GetWorkOrder(string[] strLineNo)
        {
            // Loads the orders for the given lines and appends them to listWorkOrders. The flat
            // detail rows are grouped three times: by order key into WorkOrder, by FormulaType
            // into ScaleFormulaType, and by Section plus Interval into SectionFormula. Process
            // steps are then attached to each order.
            try
            {
                DataSet ds = b_WorkOrder.GetWorkOrderEach(strLineNo);
                if (ds != null && ds.Tables.Count > 0)
                {

                    List<FormulaDetail> listFormulaDetails = chFormulaModel.ConvertToList(ds.Tables[0]);



                    //按照工单编号段数


                    var wos = from line in listFormulaDetails
                              group line by new
                              {
                                  // Rows that differ in any key field, such as CurrentBatch, form
                                  // separate WorkOrder entries.
                                  line.LineNo,
                                  line.WorkOrderNo,
                                  line.Batch,
                                  line.CurrentBatch,
                                  line.StartBatch,
                                  line.FormulaNo
                              };

                    foreach (var item in wos)
                    {
                        WorkOrder newWorkOrder = new WorkOrder();
                        newWorkOrder.listScaleFormulas = new List<ScaleFormulaType>();
                        newWorkOrder.LineNo = item.Key.LineNo;
                        newWorkOrder.WorkOrderNo = item.Key.WorkOrderNo;
                        newWorkOrder.FormulaNo = item.Key.FormulaNo;
                        newWorkOrder.Batch = item.Key.Batch;
                        // FinishBatch starts equal to Batch and isComplete starts true.
                        // UpdateFormulaDetail may later change Batch but never FinishBatch.
                        newWorkOrder.FinishBatch = item.Key.Batch;
                        newWorkOrder.isComplete = true;
                        newWorkOrder.CurrentBatch = item.Key.CurrentBatch;
                        newWorkOrder.RubberCurrentBatch = item.Key.CurrentBatch;
                        newWorkOrder.StartBatch = item.Key.StartBatch;
                        newWorkOrder.FormulaNo = item.Key.FormulaNo;
                        // The rubber batch counter takes the stored CurrentBatch of each order in
                        // turn, so the last group read sets it.
                        SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch = item.Key.CurrentBatch;
                        var wosType = from line in item.ToList()
                                      group line by new
                                      {
                                          line.FormulaType
                                      };
                        //首先按照配方类型区分
                        foreach (var itemType in wosType)
                        {
                            ScaleFormulaType newScaleFormulaType = new ScaleFormulaType();
                            newScaleFormulaType.FormulaType = itemType.Key.FormulaType;
                            newScaleFormulaType.listSectionFormulas = new List<SectionFormula>();
                            var wosSection = from line in itemType.ToList()
                                             group line by new
                                             {
                                                 // Sections with the same number but a different
                                                 // Interval become separate sections.
                                                 line.Section,
                                                 line.Interval
                                             };
                            //然后按照段数区分
                            foreach (var itemSection in wosSection)
                            {
                                SectionFormula newSectionFormula = new SectionFormula();
                                newSectionFormula.Section = itemSection.Key.Section;
                                newSectionFormula.Interval = itemSection.Key.Interval;
                                newSectionFormula.listFormulaDetails = new List<FormulaDetail>();
                                //段数中的配方细节
                                foreach (FormulaDetail itemDetail in itemSection.ToList())
                                {
                                    FormulaDetail newFormulaDetail = new FormulaDetail();
                                    newFormulaDetail.MaterialNo = itemDetail.MaterialNo;
                                    newFormulaDetail.MaterialType = itemDetail.MaterialType;
                                    newFormulaDetail.Weight = itemDetail.Weight;
                                    newFormulaDetail.AreaNo = itemDetail.AreaNo;
                                    newFormulaDetail.BarrelNo = itemDetail.BarrelNo;
                                    newFormulaDetail.Batch = itemDetail.Batch;
                                    newFormulaDetail.ConduitNo = itemDetail.ConduitNo;
                                    newFormulaDetail.ConduitNoSort = itemDetail.ConduitNoSort;
                                    newFormulaDetail.CurrentBatch = itemDetail.CurrentBatch;
                                    newFormulaDetail.Drop = itemDetail.Drop;
                                    newFormulaDetail.FormulaType = itemDetail.FormulaType;
                                    newFormulaDetail.LineNo = itemDetail.LineNo;
                                    newFormulaDetail.OverproofDown = itemDetail.OverproofDown;
                                    newFormulaDetail.OverproofUp = itemDetail.OverproofUp;
                                    newFormulaDetail.Section = itemDetail.Section;
                                    newFormulaDetail.Speed = itemDetail.Speed;
                                    newFormulaDetail.StopValue = itemDetail.StopValue;
                                    newFormulaDetail.WorkOrderNo = itemDetail.WorkOrderNo;
                                    newFormulaDetail.Sequence = itemDetail.Sequence;
                                    newFormulaDetail.BucketNo = itemDetail.BucketNo;
                                    newFormulaDetail.BucketGroupNo = itemDetail.BucketGroupNo;

                                    newSectionFormula.listFormulaDetails.Add(newFormulaDetail);
                                }

                                newScaleFormulaType.listSectionFormulas.Add(newSectionFormula);
                            }
                            newWorkOrder.listScaleFormulas.Add(newScaleFormulaType);
                        }
                        listWorkOrders.Add(newWorkOrder);
                    }
                    //获取工单对应的工艺过程

                    if (listWorkOrders.Count > 0)
                    {
                        // Process steps for all loaded orders are requested in one call, with the
                        // "zh-CN" argument.
                        DataSet dsProcess = b_Process.GetWorkOrderProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(), "zh-CN");
                        if (dsProcess.Tables.Count > 0)
                        {

                            List<WorkOrderProcess> listWorkOrderProcess = chWorkOrderProcess.ConvertToList(dsProcess.Tables[0]);

                            //按照工单编号段数


                            var wosProcessDetail = from line in listWorkOrderProcess
                                                   group line by new
                                                   {
                                                       line.WorkOrderNo
                                                   };

                            foreach (var item in wosProcessDetail)
                            {
                                // Process rows whose order is not in the list are skipped.
                                WorkOrder woFind = listWorkOrders.Where(wn => wn.WorkOrderNo == item.Key.WorkOrderNo).FirstOrDefault();

                                if (woFind != null)
                                {
                                    woFind.listWorkOrderProcess = new List<WorkOrderProcess>();
                                    foreach (WorkOrderProcess itemDetail in item.ToList())
                                    {

                                        WorkOrderProcess newProcess = new WorkOrderProcess();
                                        newProcess.WorkOrderNo = itemDetail.WorkOrderNo;
                                        newProcess.SN = itemDetail.SN;
                                        newProcess.StepNo = itemDetail.StepNo;
                                        newProcess.ConfigCode = itemDetail.ConfigCode;
                                        newProcess.MixingTime = itemDetail.MixingTime;
                                        newProcess.ProcessMassage = itemDetail.ProcessMassage;

                                        woFind.listWorkOrderProcess.Add(newProcess);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no process table returned, all loaded orders are dropped, and
                            // ON_PLCRunning then finds nothing to run.
                            listWorkOrders.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.EXCEPTION);
            }
        }

        protected override void AddWorkOrderCompletion(WorkOrderCompletionModel workOrderCompletionModel)
        {
            base.AddWorkOrderCompletion(workOrderCompletionModel);
        }

        public override bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            // Reloads the formulas of one order already in listWorkOrders and replaces its scale
            // formulas, line and Batch. Returns false if that order is not in the list. An empty
            // result still returns true. The new tuning values are then pushed into the running
            // batch.
            try
            {
                DataSet ds = b_WorkOrder.GetUpdateWorkOrderEach(strWorkOrderNO);
                if (ds != null && ds.Tables.Count > 0)
                {

                    List<FormulaDetail> listFormulaDetails = chFormulaModel.ConvertToList(ds.Tables[0]);



                    //按照工单编号段数

                    var wos = from line in listFormulaDetails
                              group line by new
                              {
                                  line.LineNo,
                                  line.WorkOrderNo,
                                  line.Batch,
                                  line.CurrentBatch
                              };

                    foreach (var item in wos)
                    {
                        // The lookup uses the requested order number rather than the group key, so
                        // every returned group rewrites the same order.
                        WorkOrder upWorkOrder = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                        if (upWorkOrder != null)
                        {
                            upWorkOrder.listScaleFormulas = new List<ScaleFormulaType>();
                            upWorkOrder.LineNo = item.Key.LineNo;
                            upWorkOrder.WorkOrderNo = item.Key.WorkOrderNo;
                            upWorkOrder.Batch = item.Key.Batch;

                            var wosType = from line in item.ToList()
                                          group line by new
                                          {
                                              line.FormulaType
                                          };
                            //首先按照配方类型区分
                            foreach (var itemType in wosType)
                            {
                                ScaleFormulaType newScaleFormulaType = new ScaleFormulaType();
                                newScaleFormulaType.FormulaType = itemType.Key.FormulaType;
                                newScaleFormulaType.listSectionFormulas = new List<SectionFormula>();
                                var wosSection = from line in itemType.ToList()
                                                 group line by new
                                                 {
                                                     line.Section,
                                                     line.Interval
                                                 };
                                //然后按照段数区分
                                foreach (var itemSection in wosSection)
                                {
                                    SectionFormula newSectionFormula = new SectionFormula();
                                    newSectionFormula.Section = itemSection.Key.Section;
                                    newSectionFormula.Interval = itemSection.Key.Interval;
                                    newSectionFormula.listFormulaDetails = new List<FormulaDetail>();
                                    //段数中的配方细节
                                    foreach (FormulaDetail itemDetail in itemSection.ToList())
                                    {
                                        FormulaDetail newFormulaDetail = new FormulaDetail();
                                        newFormulaDetail.MaterialNo = itemDetail.MaterialNo;
                                        newFormulaDetail.Weight = itemDetail.Weight;
                                        newFormulaDetail.AreaNo = itemDetail.AreaNo;
                                        newFormulaDetail.BarrelNo = itemDetail.BarrelNo;
                                        newFormulaDetail.Batch = itemDetail.Batch;
                                        newFormulaDetail.ConduitNo = itemDetail.ConduitNo;
                                        newFormulaDetail.ConduitNoSort = itemDetail.ConduitNoSort;
                                        newFormulaDetail.CurrentBatch = itemDetail.CurrentBatch;
                                        newFormulaDetail.Drop = itemDetail.Drop;
                                        newFormulaDetail.FormulaType = itemDetail.FormulaType;
                                        newFormulaDetail.LineNo = itemDetail.LineNo;
                                        newFormulaDetail.OverproofDown = itemDetail.OverproofDown;
                                        newFormulaDetail.OverproofUp = itemDetail.OverproofUp;
                                        newFormulaDetail.Section = itemDetail.Section;
                                        newFormulaDetail.Speed = itemDetail.Speed;
                                        newFormulaDetail.StopValue = itemDetail.StopValue;
                                        newFormulaDetail.WorkOrderNo = itemDetail.WorkOrderNo;
                                        newFormulaDetail.Sequence = itemDetail.Sequence;
                                        newFormulaDetail.BucketNo = itemDetail.BucketNo;
                                        newFormulaDetail.BucketGroupNo = itemDetail.BucketGroupNo;

                                        newSectionFormula.listFormulaDetails.Add(newFormulaDetail);
                                    }

                                    newScaleFormulaType.listSectionFormulas.Add(newSectionFormula);
                                }
                                upWorkOrder.listScaleFormulas.Add(newScaleFormulaType);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    //更新几个配方参数到计量中
                    UpdateWorkOrderParm();
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }

        /// <summary>
        /// 更新几个配方参数到计量中
        /// </summary>
        private void UpdateWorkOrderParm()
        {
            // Copies Drop, both tolerances, Speed and StopValue from the reloaded order's first
            // section into the running batch's TimeFormula template, matched by conduit. Weights
            // are left alone, so remaining targets are unaffected. Portions already split off keep
            // the setpoints they were built with.
            try
            {
                if (CurrentWorkOrder.listScaleFormulas != null)
                {
                    WorkOrder workItem = listWorkOrders.Where(wo => wo.WorkOrderNo == CurrentWorkOrder.WorkOrderNo).FirstOrDefault();
                    foreach (ScaleFormulaType itemFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        // Takes the first section of the same scale type in the reloaded order,
                        // which matches the single section UpdateCurrentBatchFormula copies.
                        SectionFormula UpdateSectionFormula = workItem.listScaleFormulas.Where(sno => sno.FormulaType == itemFormulaType.FormulaType).FirstOrDefault().listSectionFormulas.FirstOrDefault();
                        SectionFormula ToSectionFormula = itemFormulaType.listSectionFormulas.Where(ms => ms.meteringState == MeteringState.TimeFormula).FirstOrDefault();
                        if (ToSectionFormula != null && UpdateSectionFormula != null)
                        {
                            foreach (FormulaDetail fd in ToSectionFormula.listFormulaDetails)
                            {
                                foreach (FormulaDetail upfd in UpdateSectionFormula.listFormulaDetails)
                                {
                                    if (fd.ConduitNo == upfd.ConduitNo)
                                    {
                                        fd.Drop = upfd.Drop;
                                        fd.OverproofDown = upfd.OverproofDown;
                                        fd.OverproofUp = upfd.OverproofUp;
                                        fd.Speed = upfd.Speed;
                                        fd.StopValue = upfd.StopValue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            return base.UpdateWorkOrderBatch(strWorkOrderNO, Batch, isComplete);
        }

        /// <summary>
        /// 排料开始讯号
        /// </summary>
        private void MiddleStartDischarge()
        {
            // Starts the next middle-bucket discharge. MiddleDischargeJudge picks the lowest
            // pending DischargeIndex and says whether every scale with a section there is ready,
            // and that index becomes AutoScaleStep. If a call is queued, and with a rubber scale
            // the IN1 step for ProcessSection is next, each scale with a section at that index
            // starts its middle discharge on a background worker after the section's Interval. The
            // A discharge light is then lit. With no call queued, only the ready light is lit.
            try
            {
                //是否可以进入排料模式
                int Step = 0;
                // Step is assigned even when the judgement is false, but it is used only when
                // true.
                if (MiddleDischargeJudge(out Step))
                {
                    //设置批次搅拌段数
                    AutoScaleStep = Step;
                    //排料完成之后把段排料的队列移除
                    #region 胶料排料完成讯号
                    if (SystemClass.SystemSetting.RubberScaleExist)
                    {
                        // With a rubber scale, the IN1 step for this section must be the next
                        // pending IN0/IN1 process step. Otherwise nothing starts and no light
                        // changes.
                        if (ProcessConfirmation(ProcessSection, "IN1"))
                        {
                            // FeedingSelectQueue holds the entries added by call A.
                            if (FeedingSelectQueue.Count > 0)
                            {
                                //依次排料需要配方的秤，所有的计量都是中间排完料之后执行
                                foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                                {
                                    ScaleFormulaType OneScaleFormulaType = item;
                                    if (OneScaleFormulaType.listSectionFormulas != null)
                                    {
                                        // Only scales with a section at the chosen index are
                                        // started, and the rest are left as they are.
                                        SectionFormula itemSf = OneScaleFormulaType.listSectionFormulas.Where(sec => sec.DischargeIndex == AutoScaleStep).FirstOrDefault();
                                        if (itemSf != null)
                                        {
                                            switch (OneScaleFormulaType.FormulaType)
                                            {
                                                case "1":
                                                    BackgroundWorker bgwHostScale = new BackgroundWorker();
                                                    try
                                                    {
                                                        bgwHostScale.DoWork += new DoWorkEventHandler(
                                                        delegate(object send, DoWorkEventArgs args)
                                                        {
                                                            // The wait runs on the worker thread so the caller
                                                            // is not blocked. Interval is in seconds: 5 waits
                                                            // 5000 ms before the start command.
                                                            Thread.Sleep(itemSf.Interval * 1000);
                                                            ArrayList arrLog = new ArrayList();
                                                            arrLog.Add("主磅中间桶排料启动");
                                                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                                            HostScale.MiddleDischargeStartRun();


                                                            args.Result = 0;
                                                        });
                                                        bgwHostScale.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                                        delegate(object send, RunWorkerCompletedEventArgs args)
                                                        {
                                                            bgwHostScale.Dispose();
                                                        });
                                                        // Each scale gets its own worker, so all scales wait
                                                        // their intervals at the same time.
                                                        bgwHostScale.RunWorkerAsync();
                                                    }
                                                    finally
                                                    {
                                                       if(bgwHostScale!=null) bgwHostScale.Dispose();
                                                    }
                                                    break;
                                                case "2":
                                                    BackgroundWorker bgwDeputyScale = new BackgroundWorker();
                                                    try
                                                    {
                                                        bgwDeputyScale.DoWork += new DoWorkEventHandler(
                                                        delegate(object send, DoWorkEventArgs args)
                                                        {
                                                            Thread.Sleep(itemSf.Interval * 1000);
                                                            ArrayList arrLog = new ArrayList();
                                                            arrLog.Add("副磅中间桶排料启动");
                                                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                                            DeputyScale.MiddleDischargeStartRun();


                                                            args.Result = 0;
                                                        });
                                                        bgwDeputyScale.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                                        delegate(object send, RunWorkerCompletedEventArgs args)
                                                        {
                                                            bgwDeputyScale.Dispose();
                                                        });
                                                        bgwDeputyScale.RunWorkerAsync();
                                                    }
                                                    finally
                                                    {
                                                        if (bgwDeputyScale != null) bgwDeputyScale.Dispose();
                                                    }
                                                    break;
                                                case "3":
                                                    BackgroundWorker bgwLiquidScale = new BackgroundWorker();
                                                    try
                                                    {
                                                        bgwLiquidScale.DoWork += new DoWorkEventHandler(
                                                        delegate(object send, DoWorkEventArgs args)
                                                        {
                                                            Thread.Sleep(itemSf.Interval * 1000);
                                                            ArrayList arrLog = new ArrayList();
                                                            arrLog.Add("液磅中间桶排料启动");
                                                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                                            LiquidScale.MiddleDischargeStartRun();


                                                            args.Result = 0;
                                                        });
                                                        bgwLiquidScale.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                                        delegate(object send, RunWorkerCompletedEventArgs args)
                                                        {
                                                            bgwLiquidScale.Dispose();
                                                        });
                                                        bgwLiquidScale.RunWorkerAsync();
                                                    }
                                                    finally
                                                    {
                                                        if (bgwLiquidScale != null) bgwLiquidScale.Dispose();
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                                //判断有配方的秤要排料，才亮A秤排料灯号
                                if (!SystemClass.RealTimeValue.lightsNotify.ADischarge)
                                {
                                    // The A discharge light is lit only when it is off, so no
                                    // repeated command is sent.
                                    ON_ADischargeON();
                                }
                            }
                            else
                            {
                                // Scales are ready but no call A is queued.
                                arrLog = new ArrayList();
                                arrLog.Add("没有排料讯号");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                //判断有配方的秤要排料，才亮A秤排料灯号
                                if (!SystemClass.RealTimeValue.lightsNotify.ADischargeReady)
                                {
                                    // The ready light asks for a call. ON_CallA then queues it and
                                    // re-enters this method.
                                    ON_ADischargeReadyON();
                                }
                            }
                        }

                    }
                    #endregion
                    #region 非胶料排料完成讯号
                    else
                    {
                        // Without a rubber scale, the same start sequence runs with no
                        // process-step gate.
                        if (FeedingSelectQueue.Count > 0)
                        {
                            //依次排料需要配方的秤，所有的计量都是中间排完料之后执行
                            foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                            {
                                ScaleFormulaType OneScaleFormulaType = item;
                                if (OneScaleFormulaType.listSectionFormulas != null)
                                {
                                    SectionFormula itemSf = OneScaleFormulaType.listSectionFormulas.Where(sec => sec.DischargeIndex == AutoScaleStep).FirstOrDefault();
                                    if (itemSf != null)
                                    {
                                        switch (OneScaleFormulaType.FormulaType)
                                        {
                                            case "1":
                                                BackgroundWorker bgwHostScale = new BackgroundWorker();
                                                try
                                                {
                                                    bgwHostScale.DoWork += new DoWorkEventHandler(
                                                delegate(object send, DoWorkEventArgs args)
                                                {
                                                    Thread.Sleep(itemSf.Interval * 1000);
                                                    ArrayList arrLog = new ArrayList();
                                                    arrLog.Add("主磅中间桶排料启动");
                                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                                    HostScale.MiddleDischargeStartRun();


                                                    args.Result = 0;
                                                });
                                                    bgwHostScale.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                                    delegate(object send, RunWorkerCompletedEventArgs args)
                                                    {
                                                        bgwHostScale.Dispose();
                                                    });
                                                    bgwHostScale.RunWorkerAsync();

                                                }
                                                finally
                                                {
                                                    if (bgwHostScale != null) bgwHostScale.Dispose();
                                                }

                                                break;
                                            case "2":
                                                BackgroundWorker bgwDeputyScale = new BackgroundWorker();
                                                try
                                                {
                                                    bgwDeputyScale.DoWork += new DoWorkEventHandler(
                                                delegate(object send, DoWorkEventArgs args)
                                                {
                                                    Thread.Sleep(itemSf.Interval * 1000);
                                                    ArrayList arrLog = new ArrayList();
                                                    arrLog.Add("副磅中间桶排料启动");
                                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                                    DeputyScale.MiddleDischargeStartRun();


                                                    args.Result = 0;
                                                });
                                                    bgwDeputyScale.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                                    delegate(object send, RunWorkerCompletedEventArgs args)
                                                    {
                                                        bgwDeputyScale.Dispose();
                                                    });
                                                    bgwDeputyScale.RunWorkerAsync();
                                                }
                                                finally
                                                {
                                                    if (bgwDeputyScale != null) bgwDeputyScale.Dispose();
                                                }
                                                break;
                                            case "3":
                                                BackgroundWorker bgwLiquidScale = new BackgroundWorker();
                                                try
                                                {
                                                    bgwLiquidScale.DoWork += new DoWorkEventHandler(
                                                delegate(object send, DoWorkEventArgs args)
                                                {
                                                    Thread.Sleep(itemSf.Interval * 1000);
                                                    ArrayList arrLog = new ArrayList();
                                                    arrLog.Add("液磅中间桶排料启动");
                                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                                    LiquidScale.MiddleDischargeStartRun();


                                                    args.Result = 0;
                                                });
                                                    bgwLiquidScale.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                                    delegate(object send, RunWorkerCompletedEventArgs args)
                                                    {
                                                        bgwLiquidScale.Dispose();
                                                    });
                                                    bgwLiquidScale.RunWorkerAsync();
                                                }
                                                finally
                                                {
                                                    if (bgwLiquidScale != null) bgwLiquidScale.Dispose();
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                            //判断有配方的秤要排料，才亮A秤排料灯号
                            if (!SystemClass.RealTimeValue.lightsNotify.ADischarge)
                            {
                                ON_ADischargeON();
                            }
                        }
                        else
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("没有排料讯号");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                            //判断有配方的秤要排料，才亮A秤排料灯号
                            if (!SystemClass.RealTimeValue.lightsNotify.ADischargeReady)
                            {
                                ON_ADischargeReadyON();
                            }
                        }
                    }
                    #endregion
                }
                
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex,Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 获取下一段的搅拌段数，如果允许搅拌那么返回true，并且把step赋值，否则为false
        /// </summary>
        private bool MiddleDischargeJudge(out int Step)
        {
            // Returns the next discharge step and whether it may start. Active sections are those
            // that are neither MiddleDischargeComplete nor the TimeFormula template. The lowest
            // active DischargeIndex across auto-discharge scales becomes Step, and ProcessSection
            // is set to that section's Section. The result is false only if a scale's section at
            // Step is in neither MiddleDischarge nor MoreSectionDischargeWait. With no active
            // sections, Step is 0 and the result is true.
            bool result = true;
            int mSection = 0;
            try
            {

                #region 多段下料，暂时没有排料，但是秤计量完成的进入队列
                // flag stays true until the first scale with an active section is found. That
                // scale seeds mSection, and later scales can only lower it.
                bool flag = true;
                foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    ScaleFormulaType OneScaleFormulaType = item;
                    if (OneScaleFormulaType.listSectionFormulas != null)
                    {
                        //可以进入下一段的状态，查找
                        if (flag)
                        {
                            //如果有1:中间桶完成且没有3:配方已下载的状态那么需要继续执行排料，否则所有胶料为tRUE
                            if (OneScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete && sms.meteringState != MeteringState.TimeFormula).Count() > 0)
                            {
                                //找到那个最少的但是不是完成状态的段数
                                mSection = OneScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete && sms.meteringState != MeteringState.TimeFormula).Min(s => s.DischargeIndex);
                                SectionFormula FindMinSectionFormula = OneScaleFormulaType.listSectionFormulas.Where(di => di.DischargeIndex == mSection).FirstOrDefault();
                                if (FindMinSectionFormula != null)
                                {
                                    ProcessSection = FindMinSectionFormula.Section;
                                }
                                else
                                {
                                    ProcessSection = 0;
                                }
                                flag = false;

                            }
                        }
                        //如果不是进入下一秤的状态，查找
                        else
                        {
                            if (OneScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete && sms.meteringState != MeteringState.TimeFormula).Count() > 0)
                            {
                                // Example: host's lowest active index is 3, deputy's 2 and
                                // liquid's 4. mSection ends at 2, and ProcessSection becomes the
                                // deputy's section at that index.
                                int above = OneScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete && sms.meteringState != MeteringState.TimeFormula).Min(s => s.DischargeIndex);
                                //如果这个段数小于前一个段数才进入
                                if (above < mSection)
                                {
                                    mSection = above;
                                    SectionFormula FindMinSectionFormula = OneScaleFormulaType.listSectionFormulas.Where(di => di.DischargeIndex == mSection).FirstOrDefault();
                                    if (FindMinSectionFormula != null)
                                    {
                                        ProcessSection = FindMinSectionFormula.Section;
                                    }
                                    else
                                    {
                                        ProcessSection = 0;
                                    }
                                }

                            }
                        }
                    }
                }
                #endregion
                #region 多段下料，这次计量完成了要下料
                if (!flag)
                {
                    foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        ScaleFormulaType OneScaleFormulaType = item;
                        if (OneScaleFormulaType.listSectionFormulas != null)
                        {
                            SectionFormula findSec = OneScaleFormulaType.listSectionFormulas.Where(sec => sec.DischargeIndex == mSection).FirstOrDefault();
                            if (findSec != null)
                            {
                                // Example: at step 2 the host section is MiddleDischarge but the
                                // deputy's is still DownloadFormula, so the result is false and
                                // the host waits for the deputy.
                                if (findSec.meteringState != MeteringState.MiddleDischarge && findSec.meteringState != MeteringState.MoreSectionDischargeWait)
                                {
                                    result = false;
                                    break;
                                }
                            }
                        }
                    }
                }

                // ProcessSection has already been updated at this point, whatever the result.
                Step = mSection;
                #endregion
                return result;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                // On an exception the partial step is still returned, but the result is false.
                Step = mSection;
                return false;
            }
        }

        /// <summary>
        /// 所有秤中间桶排料完成之后做的动作
        /// </summary>
        /// <param name="isBatchComplete"></param>
        private void ALLScaleDischargeComplete(bool isBatchComplete)
        {
            // Closes the batch or releases waiting scales. The batch is done only if
            // isBatchComplete came in true and no auto-discharge scale has an active section left.
            // A done batch is recorded with its summed weight, the finished count is updated, and
            // then either the order ends or the next batch is built and metered. Otherwise, each
            // scale not busy with its middle bucket and holding a Discharge section is told to
            // discharge.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("本地排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);

                decimal BatchValueWeight = 0;
                foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    // Stops at the first scale still active. The weight total is then partial, but
                    // it is used only when the batch is done.
                    if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete && sms.meteringState != MeteringState.TimeFormula).Count() > 0)
                    {
                        isBatchComplete = false;
                        break;
                    }
                    foreach (SectionFormula sf in item.listSectionFormulas.Where(ms => ms.meteringState != MeteringState.TimeFormula))
                    {
                        // Sums the measured values of all split-off portions. Example: 10.02 and
                        // 4.98 on the host plus 6.00 on the liquid give 21.00.
                        BatchValueWeight += sf.listFormulaDetails.Sum(fd => fd.ActualValue);
                    }
                }
                if (isBatchComplete)
                {
                    // Marks the IN1 step for this section done, then clears the process if that
                    // was its last step.
                    UpdateProcessState(ProcessSection, "IN1");
                    LastProcessConfirmation(ProcessSection, "IN1");

                    WorkOrderCompletionModel workOrderCompletionModel = new WorkOrderCompletionModel();
                    workOrderCompletionModel.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    workOrderCompletionModel.Batch = CurrentWorkOrder.CurrentBatch;
                    workOrderCompletionModel.BatchWeight = BatchValueWeight;
                    AddWorkOrderCompletion(workOrderCompletionModel);

                    //如果完成了1次搅拌，那么更新工单完成批次
                    if (listWorkOrders.Count  > 0)
                    {
                        try
                        {
                            // The finished count written is the working batch number. A failure is
                            // only logged, and the in-memory count below is still advanced.
                            bool result = b_WorkOrder.UpdateWorkOrderFinishBatch(
                            new WorkOrderModel
                            {
                                FinishBatchNum = CurrentWorkOrder.CurrentBatch,
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.EXCEPTION);
                        }
                        
                        // Writing the working batch back to the first order makes the next
                        // UpdateCurrentBatchFormula continue at this batch plus one.
                        listWorkOrders[0].CurrentBatch = CurrentWorkOrder.CurrentBatch;
                    }

                    // Example: FinishBatch 10 with working batch 10 ends the order, while at batch
                    // 9 the next batch is loaded.
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        SystemClass.RealTimeValue.processNotify.Dispose();

                        //改变订单状态为完成
                        try
                        {
                            // State 3 when FinishBatch has reached Batch. Otherwise it is 3 if
                            // isComplete is set and 1 if not. A failure here is logged.
                            ON_UpdateWorkOrderState(new WorkOrderModel { OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? 3 : CurrentWorkOrder.isComplete ? 3 : 1, WorkOrderNo = CurrentWorkOrder.WorkOrderNo });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                        }
                        arrLog = new ArrayList();
                        arrLog.Add("PC Ready 讯号 OFF 启动");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                        // Ends the run with the PC Ready signal off, as logged just above.
                        SystemResetOFF();
                    }
                    else
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            // Next batch: a fresh template, its first capped portion and the
                            // metering flags.
                            bool isEnabled = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                            if (isEnabled)
                            {
                                BatchStartMetering();

                            }
                        }
                    }
                }
                else
                {

                    foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        //如果整桶排料为排料完成，但是在等待物料排料，那么不执行任何根据此来执行操作的动作
                        if (item.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.MoreSectionDischargeWait || sms.meteringState == MeteringState.MiddleDischarge || sms.meteringState == MeteringState.MiddleChecking).Count() > 0)
                        {
                            // A scale still busy with its middle bucket or weighing check is
                            // skipped, and it is reconsidered the next time a middle discharge
                            // completes.
                            continue;
                        }
                        // A scale whose metered section is waiting in Discharge state gets its
                        // discharge flag now that its middle bucket is free.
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
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }

        }

        /// <summary>
        /// 该批次开始计量，计量完成点亮等待下料灯号
        /// </summary>
        private void BatchStartMetering()
        {
            // Splits the first capped section for every auto-discharge scale and writes metering
            // flag "1" to each scale holding a DownloadFormula section. If UpdateEachWeight added
            // nothing, no flag is written at all and system-ready is turned off.
            bool Isflag = false;
            if (UpdateEachWeight(""))
            {
                //执行自动计量
                foreach (ScaleFormulaType item in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (item.listSectionFormulas != null)
                    {
                        // Also counts a DownloadFormula section left over from earlier, because
                        // UpdateEachWeight adds none to a scale that already holds one.
                        if (item.listSectionFormulas.Where(ms => ms.meteringState == MeteringState.DownloadFormula).Count() > 0)
                        {
                            switch (item.FormulaType)
                            {
                                case "1":
                                    Isflag = true;
                                    HostScale.MeteringFlag("1");
                                    arrLog = new ArrayList();
                                    arrLog.Add("Write 主磅计量旗标 1(通知PLC下载新的配方)");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                    break;
                                case "2":
                                    Isflag = true;
                                    DeputyScale.MeteringFlag("1");
                                    arrLog = new ArrayList();
                                    arrLog.Add("Write 副磅计量旗标 1(通知PLC下载新的配方)");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                    break;
                                case "3":
                                    Isflag = true;
                                    LiquidScale.MeteringFlag("1");
                                    arrLog = new ArrayList();
                                    arrLog.Add("Write 液磅计量旗标 1(通知PLC下载新的配方)");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG);
                                    break;
                            }
                        }
                    }
                }
            }
            // Turns system-ready off when no scale received a metering flag, so the station does
            // not wait for metering that never starts.
            if (!Isflag)
            {
                ON_SystemReadyOFF();
            }

            
        }

        /// <summary>
        /// 计量完成之后添加目标值
        /// </summary>
        /// <param name="ScaleType"></param>
        private void UpdateTargetWeight(string ScaleType)
        {
            // Recomputes each conduit's remaining target in the scale's TimeFormula template. The
            // remainder is the original target minus that conduit's measured values in all
            // split-off portions. A remainder not above the upper tolerance is set to 0, which
            // ends that conduit.
            try
            {
                if (CurrentWorkOrder.listScaleFormulas != null)
                {
                    ScaleFormulaType sft = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge && ft.FormulaType == ScaleType).FirstOrDefault();
                    if (sft != null)
                    {
                        SectionFormula ToSectionFormula = sft.listSectionFormulas.Where(ms => ms.meteringState == MeteringState.TimeFormula).FirstOrDefault();
                        //之前执行计量的目标值
                        if (ToSectionFormula != null)
                        {
                            foreach (FormulaDetail fd in ToSectionFormula.listFormulaDetails)
                            {
                                //重量值不为0那么才更新
                                if (fd.Weight > 0)
                                {
                                    //把已计量的实际值从原始目标值中减去
                                    decimal ConduitCountValue = sft.listSectionFormulas.Where(ms => ms.meteringState != MeteringState.TimeFormula).Sum(ss => ss.listFormulaDetails.Where(cn => cn.ConduitNo == fd.ConduitNo).Sum(av => av.ActualValue));
                                    // Example: original 25, with 10.2 then 9.9 measured, leaves
                                    // 4.9. That is above a tolerance of 0.5, so it is kept. If 0.3
                                    // were left, the weight would become 0.
                                    fd.Weight = fd.OriginalWeight - ConduitCountValue > fd.OverproofUp ? fd.OriginalWeight - ConduitCountValue : 0;
                                }
                            }
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 判断是否可以进入下一桶的搅拌
        /// </summary>
        private bool ISMoreSectionFeedingSelect()
        {
            // Accepts a call A only when the next discharge step is ready. With a rubber scale,
            // the IN1 step for ProcessSection must also be the next pending process step. Without
            // one, readiness alone decides. Any exception counts as a refusal.
            try
            {
                bool result = false;

                int Step = 0;
                // Sets ProcessSection as a side effect, and the gate below relies on it.
                if (MiddleDischargeJudge(out Step))
                {
                    if (SystemClass.SystemSetting.RubberScaleExist)
                    {
                        if (ProcessConfirmation( ProcessSection, "IN1"))
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    //如果没有胶料秤可以直接通过
                    else
                    {
                        result = true;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }


        /// <summary>
        /// The setter forwards the value to the rubber station's upload handshake before storing it
        /// in the base. The getter reads the base only.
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

        /// <summary>
        /// Same pattern for the call handshake: the station object gets Start and Request, and the
        /// base keeps the value.
        /// </summary>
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
        /// The mode bit is stored in the base first and then written to the rubber station's device
        /// point.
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
                rubberScale.rubberAuto.DeviceValue = value;
            }
        }
        /// <summary>
        /// The manual-mode bit follows the same order as Rubber_AUTO.
        /// </summary>
        protected override bool Rubber_MANUAL
        {
            get
            {
                return base.Rubber_MANUAL;
            }
            set
            {
                base.Rubber_MANUAL = value;
                rubberScale.rubberManual.DeviceValue = value;
            }
        }


        /// <summary>
        /// Laser states are copied to the rubber display notifier as well as to the base.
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



        private void rubberScale_CallComplete(string ScaleType)
        {
            // When a rubber section waits in MiddleDischarge and the IN0 step for its Section is
            // the next pending process step, the middle discharge is started and flagged on the
            // display. Otherwise the call has no effect.
            try
            {
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.MiddleDischarge).Count() > 0)
                {
                    SectionFormula NowMiddleSection = listRubberSectionFormulaModels.Where(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                    if (NowMiddleSection != null)
                    {
                        if (ProcessConfirmation(NowMiddleSection.Section, "IN0"))
                        {
                            rubberScale.MiddleDischargeRun();
                            SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void rubberScale_AutoComplete(string ScaleType)
        {
            // Restarts the rubber queue. All sections are dropped, the rubber batch counter is
            // reset to the main working batch, and the following rubber batch is appended if one
            // remains. Example: working batch 5 with FinishBatch 8 sets the counter to 5, then the
            // append raises it to 6.
            try
            {
                listRubberSectionFormulaModels.Clear();
                SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentWorkOrder.CurrentBatch;
                if (listWorkOrders.Count > 0)
                {
                    UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                }
                //如果胶料秤有下载配方的段数的话，那么把第一段的段数取出来赋值给当前信息，然后执行胶料秤计量
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                {
                    //如果有正在计量的段数那么不执行计量，还不可以进入下一段计量，
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                    {
                        // Only the first downloaded section is promoted, and only when none is
                        // already metering.
                        listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;

                        SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                        rubberScale.MeteringRun();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        private void rubberScale_ManualComplete(string ScaleType)
        {
            // Marks the next pending step done if it is an IN0 step, whatever its step number.
            ProcessConfirmation("IN0");
        }

        private void rubberScale_DischargeComplete(string ScaleType)
        {
            // Continues the rubber queue in auto mode. The next downloaded section is metered if
            // none is in Discharge. When none is downloaded and rubber batches remain, the next
            // batch is appended and started the same way. In manual mode nothing starts.
            try
            {

                //物料完成之后要检查是否有下一段还没有下载配方
                if (SystemClass.RealTimeValue.autoRubberNotify.AutoModel)
                {
                    //如果有正在计量的段数那么不执行计量，还不可以进入下一段计量，
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                    {
                        //如果有执行排料的段数那么不执行计量，还不可以进入下一段计量，
                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                        {
                            listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;

                            SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                            rubberScale.MeteringRun();
                        }
                    }
                    else
                    {
                        // Example: CurrentRubberBatch 4 with FinishBatch 5 appends batch 5. At 5
                        // the queue stays empty.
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
                                    listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;

                                    SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                                    rubberScale.MeteringRun();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void rubberScale_MeteringComplete(string ScaleType)
        {
            try
            {
                // A section held here is discharged later by rubberScale_MiddleDischargeComplete,
                // which runs DischargeRun when a Discharge section remains.
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.MiddleDischarge).Count() > 0)
                {
                    //正在进行中间排料时，计量完成不再继续
                }
                else
                {
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() > 0)
                    {
                        rubberScale.DischargeRun();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void rubberScale_MiddleDischargeComplete(string ScaleType)
        {
            try
            {
                // Closes a rubber middle discharge. The display flag is cleared, the IN0 step of
                // that section is marked done (and the process cleared if it was last), and all
                // MiddleDischarge sections leave the queue. A section waiting in Discharge is then
                // discharged.
                SystemClass.RealTimeValue.currentRubberNotify.isMiddleDischarge = false;
                SectionFormula findNowSecction = listRubberSectionFormulaModels.Where(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                if (findNowSecction != null)
                {
                    UpdateProcessState(findNowSecction.Section, "IN0");
                    LastProcessConfirmation(findNowSecction.Section, "IN0");

                }
                // Removal comes after the process update, because that update needs the section
                // number.
                listRubberSectionFormulaModels.RemoveAll(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge);

                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() > 0)
                {
                    rubberScale.DischargeRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void rubberScale_WeighingRecord(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            // Weighing records from the rubber station are passed straight to the base class.
            AddWeighingRecord(listWeighingRecordModels);
        }
        private void rubberScale_ScaleWeighingRecordBarcode(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            // Only the first record of the barcode list is shown as the real-time value.
            AddWeighingRealTimeValue(listWeighingRecordModels.FirstOrDefault());
        }

        /// <summary>
        /// 是否是工艺确认执行状态
        /// </summary>
        /// <param name="Step"></param>
        /// <param name="ConfigCode"></param>
        private bool ProcessConfirmation(int Step, string ConfigCode)
        {
            // Gate for a discharge step. It fails if the running process belongs to another order.
            // Otherwise it looks at the first pending step (ProcessState 0) coded IN1 or IN0 and
            // succeeds only if that step has this code and step number. Example: pending IN0 step
            // 1 then IN1 step 1 makes (1, "IN1") false until the IN0 step is marked done.
            try
            {
                // With no current order number, the owner check is skipped.
                if (CurrentWorkOrder.WorkOrderNo == null || CurrentWorkOrder.WorkOrderNo == "")
                {
                }
                else
                {
                    if (SystemClass.RealTimeValue.processNotify.ProcessRun && SystemClass.RealTimeValue.processNotify.WorkOrderNo != CurrentWorkOrder.WorkOrderNo)
                    {
                        return false;
                    }
                }
                // Steps with other config codes are not examined, so they never hold back these
                // gates.
                WorkOrderProcessNotify item = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(configcode => (configcode.ConfigCode == "IN1" || configcode.ConfigCode == "IN0") && configcode.ProcessState == 0).FirstOrDefault();
                if (item != null)
                {
                    if (item.ConfigCode == ConfigCode && item.StepNo == Step)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }

        /// <summary>
        /// 检查是否是工艺确认的开始，如果是开头把状态改成运行中，并返回true，否则为false
        /// </summary>
        /// <param name="ConfigCode"></param>
        private bool ProcessConfirmation( string ConfigCode)
        {
            // Marks the first pending IN0 or IN1 step done if its code matches, ignoring the step
            // number. It first pauses one second on the calling thread, then refreshes the
            // display.
            try
            {
                WorkOrderProcessNotify item = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(configcode => (configcode.ConfigCode == "IN1" || configcode.ConfigCode == "IN0") && configcode.ProcessState == 0).FirstOrDefault();
                if (item != null)
                {
                    if (item.ConfigCode == ConfigCode)
                    {
                        Thread.Sleep(1000);
                        item.ProcessState = 1;
                        SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }


        /// <summary>
        /// 修改状态完成
        /// </summary>
        /// <param name="Step"></param>
        /// <param name="ConfigCode"></param>
        private bool UpdateProcessState(int Step, string ConfigCode)
        {
            // Marks the pending step with exactly this code and step number as done, refreshes the
            // display and logs the batch and step. Returns false if no such step is pending.
            // Unlike ProcessConfirmation, it does not require the step to be first in line.
            try
            {
                WorkOrderProcessNotify item = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(configcode => configcode.ConfigCode == ConfigCode && configcode.StepNo == Step && configcode.ProcessState == 0).FirstOrDefault();
                if (item != null)
                {
                    item.ProcessState = 1;
                    SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("批次 {0}", SystemClass.RealTimeValue.processNotify.CurrentBatch));
                    arrLog.Add(string.Format("工艺歩序 {0} 段数 {1}", ConfigCode, Step));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPERATE);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }

        /// <summary>
        /// 第一步
        /// </summary>
        /// <param name="Step"></param>
        /// <param name="ConfigCode"></param>
        private bool FirstProcessConfirmation(int Step, string ConfigCode)
        {
            try
            {
                // True when the process's first step has this code and step number. Nothing is
                // changed.
                if (SystemClass.RealTimeValue.processNotify.FirstProcess.ConfigCode == ConfigCode && SystemClass.RealTimeValue.processNotify.FirstProcess.StepNo == Step)
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }
        /// <summary>
        /// 最后一步
        /// </summary>
        /// <param name="Step"></param>
        /// <param name="ConfigCode"></param>
        private bool LastProcessConfirmation(int Step, string ConfigCode)
        {
            try
            {
                // When the step just completed is the process's last one, the process notifier is
                // cleared. Only then does the method return true.
                if (SystemClass.RealTimeValue.processNotify.LastProcess.ConfigCode == ConfigCode && SystemClass.RealTimeValue.processNotify.LastProcess.StepNo == Step)
                {
                    
                    SystemClass.RealTimeValue.processNotify.ClearProcess();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }
    }
}
