/*
 * Runs a mixing station that adds a rubber scale and a per-batch mixer process sequence to the
 * multi-scale master it extends. When the PLC starts running, it loads the first queued order's
 * batch formula and starts weighing. If a rubber scale is configured, it also starts rubber
 * metering and the first process step. Middle-bucket discharge of the automatic-discharge scales
 * waits for a call signal held in FeedingSelectQueue and for the matching process step. When that
 * discharge completes, the batch is recorded, the work order is updated in the database, and
 * either the next batch is loaded or the order is closed. Rubber station events move the rubber
 * section list through DownloadFormula, Metering, MiddleDischarge and Discharge, while process
 * steps move through ProcessState 0, 10 and 20 in RealTimeValue.processNotify.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.Scales;
using Common;
using AutoWeighingSystem.Business.Common.SystemClass;
using DeviceService.Device;
using AutoWeighingSystem.Business.DAL;
using AutoWeighingSystem.Business.Common;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// Subclasses get process notifications by overriding the empty virtual methods at the end. Of
    /// those, this class calls ProcessMixerChange when the first step of a batch starts and
    /// ProcessCountdown when the last step completes.
    /// </summary>
    public class MasterMultiRubber : MasterMulti
    {
        /// <summary>
        /// Scratch buffer for readme log entries. Every logging site here assigns a new ArrayList
        /// before adding messages, so no entry carries over from one write to the next.
        /// </summary>
        ArrayList arrLog = null;

        //一段胶料参数
        ScaleGroupParam RubberScaleParam = null;
        /// <summary>
        /// Created in ON_ChildConstructors. The property setters below dereference it without a
        /// null check, so they must not be set before that call.
        /// </summary>
        RubberStation rubberScale = null;
        /// <summary>
        /// Rubber section formulas with their rubberMeteringState. The same list object is passed
        /// to the RubberStation constructor. The handlers below clear it, refill it through
        /// UpdateCurrentBatchRubberFormula, change states in place and remove finished
        /// middle-discharge sections.
        /// </summary>
        List<SectionFormula> listRubberSectionFormulaModels = null;

        static MasterMultiRubber()
        {
            // Sets CustomTemplate as the default style key, so WPF looks up this control's default
            // template by that type rather than by MasterMultiRubber.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterMultiRubber), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }
        /// <summary>
        /// Created in ON_ChildConstructors. ProcessStartRun and UpdateProcessStateAndNextProcess
        /// skip ProcessRun while it is still null.
        /// </summary>
        ProcessStepControlled ProcessStep = null;

        /// <summary>
        /// Builds the rubber side after the base call. The order is the process step trigger, then
        /// the parameter names, then the rubber station, whose constructor receives the
        /// CurrentWorkOrder value held at this moment.
        /// </summary>
        protected override void ON_ChildConstructors(DeviceService.Device.DeviceService deviceService, List<SectionFormula> listRubberSectionFormulaModels)
        {
            base.ON_ChildConstructors(deviceService, listRubberSectionFormulaModels);
            ProcessStep = new ProcessStepControlled();

            ProcessStep.ProcessComplete += new ProcessStepControlled.ProcessCompleteEventArgs(ProcessStep_ProcessComplete);

            this.listRubberSectionFormulaModels = listRubberSectionFormulaModels;

            // Names handed to RubberStation. Each is a Rubber-prefixed string except RealTime,
            // which is empty, and ScaleType, which is "0".
            RubberScaleParam = new ScaleGroupParam()
            {
                ConduitNo = "RubberConduitNo",
                DischargeStart = "RubberDischargeStart",
                DownLoadFormula = "RubberDownLoadFormula",
                Fromula = "Formula_Rubber", //該秤大類型表中的Tag
                FunctionFlag = "RubberFunctionFlag",
                GetWeighings = "RubberGetWeighings",
                Measurement = "RubberMeasurement",
                MeasurementConduitNo = "RubberMeasurementConduitNo",
                MeteringStart = "RubberMeteringStart",
                MiddleCheck = "RubberMiddleCheck",
                MiddleDischargeStart = "RubberMiddleDischargeStart",
                RealTime = "",
                ScaleType = "0",
                UploadWeighings = "RubberUploadWeighings"
            };
            rubberScale = new RubberStation(RubberScaleParam, deviceService, CurrentWorkOrder, this.listRubberSectionFormulaModels);
            // Eight station events are wired here. Each handler catches and logs its own
            // exceptions, except the two weighing-record handlers, which pass their list straight
            // on.
            rubberScale.AutoComplete += new RubberStation.ScaleEventArgs(rubberScale_AutoComplete);
            rubberScale.CallComplete += new RubberStation.ScaleEventArgs(rubberScale_CallComplete);
            rubberScale.MeteringComplete += new RubberStation.ScaleEventArgs(rubberScale_MeteringComplete);
            rubberScale.DischargeComplete += new RubberStation.ScaleEventArgs(rubberScale_DischargeComplete);
            rubberScale.WeighingRecord += new RubberStation.WeighingRecordEventArgs(rubberScale_WeighingRecord);
            rubberScale.ScaleWeighingRecordBarcode += new RubberStation.WeighingRecordEventArgs(rubberScale_ScaleWeighingRecordBarcode);
            rubberScale.MiddleDischargeComplete += new RubberStation.ScaleEventArgs(rubberScale_MiddleDischargeComplete);
            rubberScale.ManualComplete += new RubberStation.ScaleEventArgs(rubberScale_ManualComplete);
        }

        /// <summary>
        /// Starts production for the first queued order. With no queued order, the system-ready
        /// signal is turned off. When UpdateCurrentBatchFormula loads nothing, MState becomes IDLE
        /// and the system-ready signal is turned off as well.
        /// </summary>
        protected override void ON_PLCRunning()
        {
            if (listWorkOrders.Count > 0)
            {
                bool IsUpdate = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                if (IsUpdate)
                {
                    try
                    {
                        // Writes state 2 for the order to the database. A failure is logged and
                        // weighing still starts.
                        ON_UpdateWorkOrderState(new WorkOrderModel() { OrderState = 2, WorkOrderNo = listWorkOrders[0].WorkOrderNo });
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                    }
                    // Weighing starts before the rubber scale and the process sequence, and MState
                    // becomes RUNNING only after all of them.
                    BatchStartMetering();

                    if (SystemSetting.RubberScaleExist)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }

                        //中間桶
                        //查詢配方中是否有中間桶投入
                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                        {
                            // Rubber metering starts only if some section waits in DownloadFormula
                            // and none is discharging or metering. For example, states [Metering,
                            // DownloadFormula] leave the station alone, while [DownloadFormula,
                            // DownloadFormula] promote the first section.
                            if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                            {
                                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                                {
                                    // Promotes the first DownloadFormula section in list order and
                                    // publishes its Section as the current rubber section before
                                    // MeteringRun is called.
                                    listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                                    RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;

                                    rubberScale.MeteringRun();
                                }
                            }
                        }
                        // The process sequence starts here only when the rubber scale exists;
                        // without it, no process step is selected on PLC start.
                        ProcessStartRun();
                    }
                    MState = PropertyUI.RunningState.RUNNING;
                }
                else
                {
                    MState = PropertyUI.RunningState.IDLE;
                    ON_SystemReadyOFF();
                }
            }
            else
            {
                ON_SystemReadyOFF();
            }
        }

        /// <summary>
        /// Base reset runs first. An exception from any step skips the disposals after it and is
        /// logged.
        /// </summary>
        protected override void ON_Reset()
        {
            try
            {
                base.ON_Reset();
                rubberScale.Dispose();
                RealTimeValue.currentRubberNotify.Dispose();
                RealTimeValue.processNotify.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Handles a discharge call for the first line number. The call is queued once per line,
        /// and only when every automatic-discharge scale holding the lowest unfinished section is
        /// ready and that section matches the current process step. Queuing before
        /// MiddleStartDischarge makes that call take the immediate discharge branch.
        /// </summary>
        protected override void ON_CallA()
        {
            if(strLineNo.Length > 0)
            {
                if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                {
                    int mSection = 0;
                    if (MiddleDischargeJudge(out mSection))
                    {
                        if (RealTimeValue.processNotify.CurrentProcess.StepNo == mSection)
                        {
                            FeedingSelectQueue.Add(new CallSelect() { LineNo = strLineNo[0] });

                            MiddleStartDischarge();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a scale finishes its middle check, re-arms metering on that scale if any of its
        /// sections is still in DownloadFormula. It then tries the middle discharge whether or not
        /// a flag was sent. ScaleType "1", "2" and "3" select HostScale, DeputyScale and
        /// LiquidScale; any other value sends no flag.
        /// </summary>
        protected override void ON_ScaleMiddleCheckComplete(string ScaleType)
        {
            try
            {
                var findScaleFormula = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (findScaleFormula!=null)
                {
                    if (findScaleFormula.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.DownloadFormula).Count() > 0)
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
                MiddleStartDischarge();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Finds the lowest Section not yet MiddleDischargeComplete across all automatic-discharge
        /// scales and returns it in Step. The result is true when every scale that has that section
        /// holds it in MiddleDischarge or MoreSectionDischargeWait. Example: host sections 1
        /// complete and 2 MiddleDischarge, deputy section 2 Metering give Step 2 and false until
        /// the deputy reaches MiddleDischarge. With nothing unfinished, the result is true and Step
        /// is 0. An exception gives false.
        /// </summary>
        private bool MiddleDischargeJudge(out int Step)
        {
            bool MarkRun = true;
            bool JumpFirst = true;
            ScaleFormulaType mft;
            int mSec, mSection = 0;
            SectionFormula mSecF;
            try
            {
                foreach (var mf in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    mft = mf;
                    if (mft.listSectionFormulas != null)
                    {
                        // The first scale with an unfinished section seeds the minimum; later
                        // scales can only lower it.
                        if (JumpFirst)
                        {
                            if (mft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                            {
                                mSection = mft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Min(s => s.Section);
                                JumpFirst = false;
                            }
                        }
                        else
                        {
                            if (mft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                            {
                                mSec = mft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Min(s => s.Section);
                                if (mSec < mSection)
                                {
                                    mSection = mSec;
                                }
                            }
                        }
                    }
                }

                // Runs only when some unfinished section was found. A scale with no section at
                // that number does not block the discharge.
                if (!JumpFirst)
                {
                    foreach (var mf in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        mft = mf;
                        if (mft.listSectionFormulas != null)
                        {
                            mSecF = mft.listSectionFormulas.Where(sec => sec.Section == mSection).FirstOrDefault();
                            if (mSecF != null)
                            {
                                if (mSecF.meteringState != MeteringState.MiddleDischarge && mSecF.meteringState != MeteringState.MoreSectionDischargeWait)
                                {
                                    MarkRun = false;
                                }
                            }
                        }
                    }
                }

                Step = mSection;
                return MarkRun;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
                Step = mSection;
                return false;
            }
        }
        /// <summary>
        /// Acts only when MiddleDischargeJudge reports the lowest section ready, and stores that
        /// section in AutoScaleStep for ON_ScaleMiddleDischargeComplete. A queued call starts the
        /// discharge at once. Without one, and once the process has reached that step, it logs the
        /// missing signal and lights ADischargeReady, so ON_CallA can start the discharge when the
        /// call arrives.
        /// </summary>
        private void MiddleStartDischarge()
        {
            try
            {
                int mStep = 0;
                if (MiddleDischargeJudge(out mStep))
                {
                    AutoScaleStep = mStep;
                    if (FeedingSelectQueue.Count > 0)
                    {
                        MainSacleMiddleDischarge(AutoScaleStep);
                    }
                    else
                    {
                        if (RealTimeValue.processNotify.CurrentProcess.StepNo == mStep)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("没有排料讯号");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READM_Discharge);

                            // The light is checked first, so ON_ADischargeReadyON is called only
                            // when the state changes.
                            if (!RealTimeValue.lightsNotify.ADischargeReady)
                            {
                                ON_ADischargeReadyON();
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }
        /// <summary>
        /// For each automatic-discharge scale with a section numbered Step, starts a worker that
        /// waits that section's Interval in seconds and then starts the scale's middle discharge,
        /// unless its isMiddleDischarge flag is already set. For example, Interval 3 sleeps 3000
        /// ms. The scales are delayed independently, and the ADischarge light below is turned on
        /// without waiting for any of them.
        /// </summary>
        private void MainSacleMiddleDischarge(int Step)
        {
            try
            {
                foreach (var ft in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (ft.listSectionFormulas != null)
                    {
                        SectionFormula itemSf = ft.listSectionFormulas.Where(sec => sec.Section == Step).FirstOrDefault();
                        if (itemSf != null)
                        {
                            // A FormulaType other than "1", "2" or "3" starts nothing for that
                            // scale.
                            switch (ft.FormulaType)
                            {
                                case "1":

                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += delegate(object send, DoWorkEventArgs args)
                                        {
                                            // Runs on the worker thread, so the delay does not
                                            // block the caller.
                                            Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add("主磅中间桶排料启动");
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.READM_Discharge);

                                            if (!RealTimeValue.HostRealTimeValue.isMiddleDischarge)
                                            {
                                                HostScale.MiddleDischargeStartRun();
                                            }

                                            args.Result = 0;
                                        };
                                        b.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                                        {
                                            b.Dispose();
                                        };
                                        b.RunWorkerAsync();
                                    }
                                    break;
                                case "2":
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += delegate(object send, DoWorkEventArgs args)
                                        {
                                            Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add("副磅中间桶排料启动");
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.READM_Discharge);

                                            if (!RealTimeValue.DeputyRealTimeValue.isMiddleDischarge)
                                            {
                                                DeputyScale.MiddleDischargeStartRun();
                                            }

                                            args.Result = 0;
                                        };
                                        b.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                                        {
                                            b.Dispose();
                                        };
                                        b.RunWorkerAsync();
                                    }
                                    break;
                                case "3":
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += delegate(object send, DoWorkEventArgs args)
                                        {
                                            Thread.Sleep(itemSf.Interval * 1000);
                                            ArrayList workerLog = new ArrayList();
                                            workerLog.Add("液磅中间桶排料启动");
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.READM_Discharge);

                                            if (!RealTimeValue.LiquidRealTimeValue.isMiddleDischarge)
                                            {
                                                LiquidScale.MiddleDischargeStartRun();
                                            }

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
                    }
                }

                if (!RealTimeValue.lightsNotify.ADischarge)
                {
                    ON_ADischargeON();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }
        /// <summary>
        /// Called as each scale finishes its middle discharge. The step counts as complete only
        /// when no automatic-discharge scale still has a section whose DischargeIndex equals
        /// AutoScaleStep and whose state is not MiddleDischargeComplete.
        /// </summary>
        protected override void ON_ScaleMiddleDischargeComplete(string ScaleType)
        {
            bool AllScaleComplete;
            try
            {
                AllScaleComplete = true;
                foreach (var ft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (ft.listSectionFormulas.Where(sms => sms.DischargeIndex == AutoScaleStep && sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                    {
                        AllScaleComplete = false;
                        break;
                    }
                }

                //全部完成
                if (AllScaleComplete)
                {
                    // Each light is switched off only if it is on. Then the queued calls are
                    // cleared, so the next section needs a fresh call through ON_CallA, and the
                    // completion handshake runs.
                    if (RealTimeValue.lightsNotify.ADischarge)
                    {
                        ON_ADischargeOFF();
                    }

                    if (RealTimeValue.lightsNotify.ADischargeReady)
                    {
                        ON_ADischargeReadyOFF();
                    }

                    arrLog = new ArrayList();
                    arrLog.Add("一段排料完成");
                    arrLog.Add("执行排料完成交握讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READM_Discharge);

                    FeedingSelectQueue.Clear();
                    ON_DischargeCompleteRun();
                }
                // Runs on every scale completion; AllScaleComplete only decides whether the
                // process sequence advances there.
                ALLScaleDischargeComplete(AllScaleComplete);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        //撤離
        private void ALLScaleDischargeComplete(bool disChargeComplete)
        {
            // Closes the batch once every section of every automatic-discharge scale is
            // MiddleDischargeComplete. Otherwise it releases the discharge flags on scales that
            // have nothing left waiting.
            decimal BatchWeighValue;
            bool mRun;
            ScaleFormulaType mft;
            WorkOrderCompletionModel woc;
            bool mFlag;
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("本地排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READM_Discharge);
                BatchWeighValue = 0;

                mRun = true;
                // Sums ActualValue over every detail of every section, but only while each scale
                // is fully done. For example, host details of 12.5 and 7.5 plus a deputy detail of
                // 3 give a batch weight of 23. The first unfinished scale stops the loop, and the
                // partial sum is then not used.
                foreach (var ft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    mft = ft;
                    if (mft.listSectionFormulas.Where(sms => sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                    {
                        mRun = false;
                        break;
                    }
                    else
                    {
                        foreach (var sf in mft.listSectionFormulas)
                        {
                            BatchWeighValue += sf.listFormulaDetails.Sum(av => av.ActualValue);
                        }
                    }
                }

                if (mRun)
                {
                    woc = new WorkOrderCompletionModel();
                    woc.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    woc.Batch = CurrentWorkOrder.CurrentBatch;
                    woc.BatchWeight = BatchWeighValue;
                    // The completion record is added before the database batch counter moves.
                    AddWorkOrderCompletion(woc);

                    if (listWorkOrders.Count > 0)
                    {
                        try
                        {
                            // Stores CurrentBatch as the finished batch count. A database failure
                            // is logged and the first queued order's CurrentBatch is still
                            // updated.
                            mFlag = b_WorkOrder.UpdateWorkOrderFinishBatch(new WorkOrderModel() { FinishBatchNum = CurrentWorkOrder.CurrentBatch, WorkOrderNo = CurrentWorkOrder.WorkOrderNo });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                        }
                        listWorkOrders[0].CurrentBatch = CurrentWorkOrder.CurrentBatch;
                    }

                    // If FinishBatch still exceeds CurrentBatch, the next batch formula is loaded
                    // and metering restarts. Otherwise the order state is written.
                    if (!(CurrentWorkOrder.FinishBatch > CurrentWorkOrder.CurrentBatch))
                    {
                        try
                        {
                            // Writes state 3 when FinishBatch has reached Batch or isComplete is
                            // set, otherwise state 1. For example, FinishBatch 5 and Batch 5 give
                            // 3, while FinishBatch 3, Batch 5 and isComplete false give 1.
                            mFlag = b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel() { OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? 3 : CurrentWorkOrder.isComplete ? 3 : 1, WorkOrderNo = CurrentWorkOrder.WorkOrderNo });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                        }
                        arrLog = new ArrayList();
                        arrLog.Add("PC Ready 讯号 OFF 启动");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READM_Discharge);
                    }
                    else
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            bool IsUpdate = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                            if (IsUpdate)
                            {
                                BatchStartMetering();
                            }
                        }
                    }
                }
                else
                {
                    // A scale with a section still in MoreSectionDischargeWait, MiddleDischarge or
                    // MiddleChecking is skipped. Otherwise, a scale with a section in Discharge
                    // gets DischargeFlag("0"), chosen by FormulaType.
                    foreach (var ft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        mft = ft;
                        //因為無配方，可能下主磅，但其他秤不用發投料指令
                        if (mft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.MoreSectionDischargeWait || sms.meteringState == MeteringState.MiddleDischarge || sms.meteringState == MeteringState.MiddleChecking).Count() > 0)
                        {
                        }
                        else
                        {
                            if (mft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.Discharge).Count() > 0)
                            {
                                switch (mft.FormulaType)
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

                // The mixer process advances only after every scale of this discharge step has
                // finished.
                if (disChargeComplete)
                {
                    UpdateProcessStateAndNextProcess();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// The process notifier is filled from the first queued order (CurrentWorkOrder is not
        /// filled until PLC running) only when the mixer process query returns a table; otherwise
        /// it keeps its previous contents. Its CurrentBatch is the first batch not yet finished,
        /// its Batch receives FinishBatch, and only the first table is read.
        /// </summary>
        protected override void GetWorkOrder(string[] strLineNo)
        {
            try
            {
                base.GetWorkOrder(strLineNo);

                if (listWorkOrders.Count > 0)
                {
                    // All queued order numbers go to the query together with the language setting.
                    // An exception from the query is logged and leaves the process notifier
                    // unchanged.
                    System.Data.DataSet ds = b_Process.GetWorkOrderMixerProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(), SystemSetting.Language);

                    if (ds.Tables.Count > 0)
                    {
                        RealTimeValue.processNotify.WorkOrderNo = listWorkOrders[0].WorkOrderNo;
                        RealTimeValue.processNotify.CurrentBatch = listWorkOrders[0].CurrentBatch + 1;
                        RealTimeValue.processNotify.Batch = listWorkOrders[0].FinishBatch;
                        RealTimeValue.processNotify.listWorkOrderProcessDetails = chWorkOrderProcessNotify.ConvertToList(ds.Tables[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Each setter in this group also pushes the value to the rubber station or the rubber
        /// notifier, while the getter reads only the base value. Upload and call flags update the
        /// station's handshake objects before the base.
        /// </summary>
        protected override bool RubberUploadStart
        {
            set
            {
                rubberScale.H_RubberUpLoad.Start = value;
                base.RubberUploadStart = value;
            }
            get
            {
                return base.RubberUploadStart;
            }
        }
        protected override bool RubberUploadRequest
        {
            set
            {
                rubberScale.H_RubberUpLoad.Request = value;
                base.RubberUploadRequest = value;
            }
            get
            {
                return base.RubberUploadRequest;
            }
        }
        protected override bool RubberCallStart
        {
            set
            {
                rubberScale.H_RubberCall.Start = value;
                base.RubberCallStart = value;
            }
            get
            {
                return base.RubberCallStart;
            }
        }
        protected override bool RubberCallRequest
        {
            set
            {
                rubberScale.H_RubberCall.Request = value;
                base.RubberCallRequest = value;
            }
            get
            {
                return base.RubberCallRequest;
            }
        }
        /// <summary>
        /// The mode flags are written to the base first and then to the station's device values.
        /// </summary>
        protected override bool Rubber_AUTO
        {
            set
            {
                base.Rubber_AUTO = value;
                rubberScale.rubberAuto.DeviceValue = value;
            }
            get
            {
                return base.Rubber_AUTO;
            }
        }
        protected override bool Rubber_MANUAL
        {
            set
            {
                base.Rubber_MANUAL = value;
                rubberScale.rubberManual.DeviceValue = value;
            }

            get
            {
                return base.Rubber_MANUAL;
            }
        }
        /// <summary>
        /// The two laser flags are mirrored into the rubber notifier rather than into the station.
        /// </summary>
        protected override bool RubberLaser
        {
            set
            {
                RealTimeValue.currentRubberNotify.RubberLaser = value;
                base.RubberLaser = value;
            }
            get
            {
                return base.RubberLaser;
            }
        }
        protected override bool RubberDeliverLaser
        {
            set
            {
                RealTimeValue.currentRubberNotify.DeliverRubberLaser = value;
                base.RubberDeliverLaser = value;
            }
            get
            {
                return base.RubberDeliverLaser;
            }
        }
        /// <summary>
        /// A call is acted on only while a rubber section waits in MiddleDischarge and the process
        /// has reached that section's step; otherwise nothing happens here. isMiddleDischarge is
        /// set before MiddleDischargeRun and cleared in rubberScale_MiddleDischargeComplete.
        /// </summary>
        void rubberScale_CallComplete(string ScaleType)
        {
            try
            {
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.MiddleDischarge).Count() > 0)
                {
                    SectionFormula rssf = listRubberSectionFormulaModels.Where(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                    if (rssf != null)
                    {
                        if (RealTimeValue.processNotify.CurrentProcess.StepNo == rssf.Section)
                        {
                            RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
                            rubberScale.MiddleDischargeRun();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Restarts rubber work from the order's StartBatch. The section list is emptied, refilled
        /// for the first queued order, and metering starts on the first DownloadFormula section.
        /// Because the list was just cleared, only a Metering section produced by the reload can
        /// hold this back.
        /// </summary>
        void rubberScale_AutoComplete(string ScaleType)
        {
            try
            {
                listRubberSectionFormulaModels.Clear();
                RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentWorkOrder.StartBatch;

                if (listWorkOrders.Count > 0)
                {
                    UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                }

                //中間桶
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                {
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                    {
                        listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                        RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                        rubberScale.MeteringRun();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Only a current process step of Type 1 is advanced here. ProcessStep_ProcessComplete
        /// leaves Type 1 steps waiting for this event.
        /// </summary>
        void rubberScale_ManualComplete(string ScaleType)
        {
            try
            {
                if (RealTimeValue.processNotify.CurrentProcess.Type == 1)
                {
                    UpdateProcessStateAndNextProcess();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// A section waiting in MiddleDischarge takes priority, and its discharge waits for the
        /// call and middle-discharge path. Only when there is none does a Discharge section start
        /// the normal discharge.
        /// </summary>
        void rubberScale_MeteringComplete(string ScaleType)
        {
            try
            {
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.MiddleDischarge).Count() > 0)
                {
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Moves to the next rubber section of the same batch while one is still in
        /// DownloadFormula. When none is left and CurrentRubberBatch is below FinishBatch, the
        /// formula is reloaded for the first queued order and the next section starts. For example,
        /// batch 2 of FinishBatch 4 reloads, while batch 4 of 4 stops here.
        /// </summary>
        void rubberScale_DischargeComplete(string ScaleType)
        {
            try
            {
                if (listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                {
                    // A section still in Discharge blocks the promotion.
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                    {
                        listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                        RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                        rubberScale.MeteringRun();
                    }
                }
                else
                {
                    if (RealTimeValue.currentRubberNotify.CurrentRubberBatch < RealTimeValue.currentRubberNotify.FinishBatch)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        if (listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                        {
                            if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                            {
                                listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                                RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                                rubberScale.MeteringRun();
                            }
                        }
                    }
                    else
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Clears the busy flag and advances the mixer process when a MiddleDischarge section
        /// exists and MainRemote is on. It then drops every MiddleDischarge section, so the
        /// Discharge check below sees only the remaining sections.
        /// </summary>
        void rubberScale_MiddleDischargeComplete(string ScaleType)
        {
            try
            {
                RealTimeValue.currentRubberNotify.isMiddleDischarge = false;
                SectionFormula rssf = listRubberSectionFormulaModels.Where(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                if (rssf != null)
                {
                    if (RealTimeValue.systemParametersNotify.MainRemote)
                    {
                        UpdateProcessStateAndNextProcess();
                    }
                }
                // Removal comes after the lookup above, which needs the section to still be in the
                // list.
                listRubberSectionFormulaModels.RemoveAll(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge);
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() > 0)
                {
                    rubberScale.DischargeRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        void rubberScale_ScaleWeighingRecordBarcode(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            // Only the first record is forwarded; for an empty list that is null.
            AddWeighingRealTimeValue(listWeighingRecordModels.FirstOrDefault());
        }

        void rubberScale_WeighingRecord(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels)
        {
            // No try block here, so an exception from AddWeighingRecord propagates to whatever
            // raised the station event.
            AddWeighingRecord(listWeighingRecordModels);
        }

        protected override void BatchStartMetering()
        {
            base.BatchStartMetering();
        }

        /// <summary>
        /// A step at ProcessState 0 has not begun, 10 is the current step and 20 is done. This
        /// method picks the first step at 0 in list order, sets it to 10 and makes it
        /// CurrentProcess. It returns false when the list is null, empty or has no step at 0. The
        /// display is refreshed in every case except an exception.
        /// </summary>
        bool UpdateCurrentProcessStep()
        {
            bool UpdateMark = false;
            try
            {
                if (RealTimeValue.processNotify.listWorkOrderProcessDetails != null && RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    var find = RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0).FirstOrDefault();
                    if (find != null)
                    {
                        find.ProcessState = 10;
                        RealTimeValue.processNotify.CurrentProcess = find;
                        UpdateMark = true;
                    }
                    else
                    {
                        UpdateMark = false;
                    }
                }
                else
                {
                    UpdateMark = false;
                }

                RealTimeValue.processNotify.UpdateShowProcess();
            }
            catch (Exception ex)
            {
                UpdateMark = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
            return UpdateMark;
        }

        /// <summary>
        /// The first-step test must run before UpdateCurrentProcessStep, because that call turns a
        /// 0 into 10 and would make the test false. When a step is picked and it is the first,
        /// ProcessMixerChange runs, and then ProcessRun fires ProcessComplete synchronously.
        /// </summary>
        void ProcessStartRun()
        {
            bool CurrentProcessIsFirstMark = false;
            if (CurrentProcessIsFirst())
            {
                CurrentProcessIsFirstMark = true;
            }
            else
            {
                CurrentProcessIsFirstMark = false;
            }
            if (UpdateCurrentProcessStep())
            {
                if (CurrentProcessIsFirstMark)
                {
                    ProcessMixerChange(RealTimeValue.processNotify.WorkOrderNo, RealTimeValue.processNotify.CurrentBatch);
                }
                if (ProcessStep != null)
                {
                    ProcessStep.ProcessRun();
                }
            }
        }

        /// <summary>
        /// Completes the current step, then either finishes the batch through ProcessCountdown and
        /// MixerProcessEnd or starts the next step. ProcessRun calls back into
        /// ProcessStep_ProcessComplete, which calls this method again for types 3 to 10, so
        /// consecutive steps of those types finish in one recursive chain. For example, with types
        /// [2, 5, 6, 1], completing step 1 finishes steps 2 and 3 at once, and step 4 waits.
        /// </summary>
        void UpdateProcessStateAndNextProcess()
        {
            try
            {
                UpdateCurrentProcessComplete();
                if (CurrentProcessIsEnd())
                {
                    ProcessCountdown(RealTimeValue.processNotify.WorkOrderNo, RealTimeValue.processNotify.CurrentBatch);
                    MixerProcessEnd();
                }
                else
                {
                    if (UpdateCurrentProcessStep())
                    {
                        if (ProcessStep != null)
                        {
                            ProcessStep.ProcessRun();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Moves every step at 10 to 20. Returns true whenever the list is non-empty, even if no
        /// step was at 10.
        /// </summary>
        bool UpdateCurrentProcessComplete()
        {
            bool UpdateMark = false;
            try
            {
                if (RealTimeValue.processNotify.listWorkOrderProcessDetails != null && RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    WorkOrderProcessNotify wop = RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).FirstOrDefault();
                    if (wop != null)
                    {
                        // ToList is taken before the states change, so every step at 10 is
                        // updated.
                        RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 10).ToList().ForEach(pss => pss.ProcessState = 20);
                    }
                    UpdateMark = true;
                }
                else
                {
                    UpdateMark = false;
                }

                RealTimeValue.processNotify.UpdateShowProcess();
            }
            catch (Exception ex)
            {
                UpdateMark = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
            return UpdateMark;
        }

        /// <summary>
        /// True only when the list has steps and every one is still at 0, meaning none has been
        /// picked for this batch.
        /// </summary>
        bool CurrentProcessIsFirst()
        {
            bool IsFirst = false;
            try
            {
                if (RealTimeValue.processNotify.listWorkOrderProcessDetails != null && RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    IEnumerable<WorkOrderProcessNotify> wop = RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState != 0);
                    if (wop != null)
                    {
                        if (RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState != 0).Count() == 0)
                        {
                            IsFirst = true;
                        }
                        else
                        {
                            IsFirst = false;
                        }
                    }
                    else
                    {
                        IsFirst = false;
                    }
                }
                else
                {
                    IsFirst = false;
                }
            }
            catch (Exception ex)
            {
                IsFirst = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
            return IsFirst;
        }

        /// <summary>
        /// True when the list has steps and none is at 0 or 10. A null or empty list counts as not
        /// ended, so UpdateProcessStateAndNextProcess then tries to pick a next step instead.
        /// </summary>
        bool CurrentProcessIsEnd()
        {
            bool IsEnd = false;
            try
            {
                if (RealTimeValue.processNotify.listWorkOrderProcessDetails != null && RealTimeValue.processNotify.listWorkOrderProcessDetails.Count > 0)
                {
                    IEnumerable<WorkOrderProcessNotify> wop = RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0 || ps.ProcessState == 10);
                    if (wop != null)
                    {
                        if (RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0 || ps.ProcessState == 10).Count() == 0)
                        {
                            IsEnd = true;
                        }
                        else
                        {
                            IsEnd = false;
                        }
                    }
                    else
                    {
                        IsEnd = false;
                    }
                }
                else
                {
                    IsEnd = false;
                }
            }
            catch (Exception ex)
            {
                IsEnd = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
            return IsEnd;
        }

        void MixerProcessEnd()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("密炼机当前批次所有工艺完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READM_Devices, "process");

                // Compares the batch being mixed (the process notifier's, not the weighing batch)
                // with the production notifier's Batch.
                // Example: CurrentBatch 3 of Batch 5 restarts the process sequence; at 5 of 5,
                // SystemResetOFF is called instead.
                if (RealTimeValue.processNotify.CurrentBatch < RealTimeValue.currentProductionNotify.Batch)
                {
                    RealTimeValue.processNotify.CurrentBatch += 1;
                    // ProcessStartRun treats the batch as new, and calls ProcessMixerChange, only
                    // if every step is back at state 0 after this call.
                    RealTimeValue.processNotify.ClearProcess();
                    ProcessStartRun();
                }
                else
                {
                    // Reached when the process batch has reached the production Batch.
                    SystemResetOFF();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Types 3 to 10 count as done as soon as they start. Types 1 and 2, and any other value,
        /// stay at state 10 until another path calls UpdateProcessStateAndNextProcess, such as the
        /// rubber manual completion for type 1 or the scale and rubber discharge completions.
        /// </summary>
        void ProcessStep_ProcessComplete()
        {
            try
            {
                switch (RealTimeValue.processNotify.CurrentProcess.Type)
                {
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        UpdateProcessStateAndNextProcess();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }
        /// <summary>
        /// ProcessRun raises ProcessComplete on the calling thread when a handler is attached, and
        /// does nothing otherwise.
        /// </summary>
        private class ProcessStepControlled
        {

            public delegate void ProcessCompleteEventArgs();
            public event ProcessCompleteEventArgs ProcessComplete;

            public void ProcessRun()
            {
                if (ProcessComplete != null)
                {
                    ProcessComplete();
                }
            }
        }

        /// <summary>
        /// Empty hook that ProcessStartRun calls when the first step of a batch starts, passing the
        /// process notifier's order number and batch.
        /// </summary>
        protected virtual void ProcessMixerChange(string WorkOrderNo, int Batch)
        {

        }

        /// <summary>
        /// Empty in this class; a subclass may override it.
        /// </summary>
        protected virtual void ProcessMixingChange(string WorkOrderNo, int Batch)
        {

        }

        /// <summary>
        /// Empty in this class; a subclass may override it.
        /// </summary>
        protected virtual void ProcessCoolingChange(string WorkOrderNo, int Batch)
        {

        }

        /// <summary>
        /// Empty hook called when the last step of a process batch completes, before
        /// MixerProcessEnd chooses between the next batch and SystemResetOFF.
        /// </summary>
        protected virtual void ProcessCountdown(string WorkOrderNo, int Batch)
        {

        }

    }
}
