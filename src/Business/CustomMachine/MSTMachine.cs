/*
 * Runs automatic batch weighing for the first loaded work order on top of MSMachine. When the PLC
 * starts, UpdateCurrentBatchFormula copies that order into CurrentWorkOrder as one TimeFormula
 * template per scale section and advances its batch counter. BatchStartMetering then splits a
 * first run per automatic scale, capped by the configured per-run weight, and flags it for
 * download. Each scale's discharge event records actual weights, recomputes remaining targets with
 * UpdateTargetWeight, splits the next run with UpdateEachWeight and only then starts check
 * weighing. Runs are numbered by DischargeIndex, and a step ends once every automatic scale's run
 * at AutoScaleStep reaches MiddleDischargeComplete, which triggers the discharge-complete
 * handshake.
 */
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.PropertyUI;
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using LogType = Common.Log.LogType;
using WorkOrderModel = AutoWeighingSystem.Business.CustomModel.WorkOrderModel;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// Formula types "1", "2" and "3" map to HostScale, DeputyScale and LiquidScale and are the
    /// only ones treated as automatic discharge; every other type becomes ManualDischarge, gets no
    /// conduit details and is never metered.
    /// </summary>
    public class MSTMachine : MSMachine
    {
        static MSTMachine()
        {

            // Points WPF's default style lookup for this control at the CustomTemplate type key,
            // so it takes the style defined for that key rather than one keyed to MSTMachine.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSTMachine), new FrameworkPropertyMetadata(typeof(CustomTemplate)));

        }
        /// <summary>
        /// Only the first loaded work order is started. Its recipe is copied, then metering is
        /// requested, the order is reported with state 2 and the mixer process starts.
        /// </summary>
        protected override void OnPLCRunning()
        {
            try
            {
                // Only listWorkOrders[0] is started here; with no orders loaded the ready signal
                // is dropped and MState is left as it was.
                if (listWorkOrders.Count > 0)
                {
                    //先下载配方
                    bool isStartMetering = false;
                    // Builds CurrentWorkOrder from the order with this line number and advances
                    // that order's batch counter; false means no automatic scale ended up in the
                    // copy, or the copy threw.
                    bool IsCreated = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                    if (IsCreated)
                    {
                        isStartMetering = true;
                        BatchStartMetering();
                    }
                    // isStartMetering follows only the recipe result; BatchStartMetering handles
                    // its own no-run case by dropping the ready signal itself.
                    if (isStartMetering)
                    {
                        try
                        {
                            MState = RunningState.RUNNING;
                            // Only the order number and state 2 are filled in; the model's other
                            // fields keep their defaults.
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel() { OrderState = 2, WorkOrderNo = listWorkOrders[0].WorkOrderNo });
                            OnMixerProcessRun();//开始运行工艺条件
                        }
                        catch (Exception ex)
                        {
                            // Failures while reporting or starting the process go to the DB error
                            // log, unlike the outer handler, and nothing rolls back the metering
                            // already requested.
                            Log.GetIns().WriteErrorLog(ex, LogType.DBErrorLog);
                        }
                    }
                    else
                    {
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
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
            }
        }

        protected override void OnCallA() 
        {
            base.OnCallA();

        }
        protected override void OnCallB() 
        {
            base.OnCallB();
          
        }

        /// <summary>
        /// Handles the weighing half of a scale's discharge: the first section of that scale in
        /// Discharge state moves to MiddleChecking and its weighed conduits become weighing
        /// records. Only one section is handled per call even if several are in Discharge.
        /// </summary>
        private void ScaleDischargeComplete(string ScaleType)
        {
            try
            {
                // FormulaType holds the scale number as a string, so ScaleType must be "1", "2" or
                // "3" to match an automatic scale.
                ScaleFormulaModel mScaleFormulaModel = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (mScaleFormulaModel != null)
                {
                    SectionFormulaModel mSectionFormulaModel = mScaleFormulaModel.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).FirstOrDefault();
                    if (mSectionFormulaModel != null)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("多段中间桶开始较磅");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog, ScaleType);

                        mSectionFormulaModel.meteringState = MeteringStateEnum.MiddleChecking;  //表示进入中间阶段校磅
                        //称量完成后有，记录次数，制程型态，配方类型，制程编号
                        List<WeighingRecordModel> listWeighingRecordModel = new List<WeighingRecordModel>();
                        // Conduits with ActualValue 0 or less are left out; e.g. a run whose
                        // details weighed 14.9, 0 and 5 yields two records.
                        foreach (FormulaDetailModel mFormulaDetailModel in mSectionFormulaModel.listFormulaDetails)
                        {
                            if (mFormulaDetailModel.ActualValue > 0)
                            {
                                WeighingRecordModel mWeighingRecordModel = new WeighingRecordModel();
                                mWeighingRecordModel.WorkOrderNo = mFormulaDetailModel.WorkOrderNo; //制令号
                                mWeighingRecordModel.WeighingValue = mFormulaDetailModel.ActualValue; //称量值
                                // The record's area number is one higher than the detail's AreaNo,
                                // e.g. AreaNo 0 is stored as 1.
                                mWeighingRecordModel.AreaNo = (mFormulaDetailModel.AreaNo) + 1; //料区号
                                mWeighingRecordModel.Batch = CurrentWorkOrder.CurrentBatch;
                                mWeighingRecordModel.BucketNo = mFormulaDetailModel.BarrelNo; //桶号
                                mWeighingRecordModel.ChannelNo = mFormulaDetailModel.ConduitNoSort;
                                mWeighingRecordModel.MaterialNo = mFormulaDetailModel.MaterialNo; //材料号
                                mWeighingRecordModel.ScaleNo = ScaleType;
                                // StepNo takes the recipe Section, not the run's DischargeIndex,
                                // so all runs split from one template share a step number.
                                mWeighingRecordModel.StepNo = mSectionFormulaModel.Section; //段号
                                listWeighingRecordModel.Add(mWeighingRecordModel);
                            }
                        }
                        // Records are written once per call; when no conduit has a positive actual
                        // the list passed is empty.
                        AddWeighingRecord(listWeighingRecordModel);
                    }
                    else
                    {

                    }
                }
                else
                {
                }
                // This completion line is logged even when no matching scale or Discharge section
                // was found.
                arrLog = new ArrayList();
                arrLog.Add("排料讯号执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog, ScaleType);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
            }
        }
        /// <summary>
        /// The order matters. The weighed values are recorded and the section is moved to
        /// MiddleChecking first, then the remaining targets are recomputed and the scale's next run
        /// is split from them, and only then is the scale's check weighing started (its completion
        /// meters that run).
        /// </summary>
        protected override void OnScaleDischargeComplete(string ScaleType) 
        {
            ScaleDischargeComplete(ScaleType);
            try
            {
                // Remaining targets are recomputed from actual weights before splitting, so the
                // next run takes what is really left rather than the provisional remainder set at
                // the previous split.
                UpdateTargetWeight(ScaleType);
                // Adds at most one DownloadFormula run for this scale; nothing is added if one is
                // still pending or the template has no target left.
                UpdateEachWeight(ScaleType);
                //主磅，副磅，液体，主机，副机发送讯号
                switch (ScaleType)
                {
                    // Only scales "1", "2" and "3" start check weighing; any other type gets the
                    // recomputation above and nothing more.
                    case "1":
                        arrLog = new ArrayList();
                        arrLog.Add("主磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog, ScaleType);
                        HostScale.CheckWeighing();
                        break;
                    case "2":
                        arrLog = new ArrayList();
                        arrLog.Add("副磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog, ScaleType);
                        DeputyScale.CheckWeighing();
                        break;
                    case "3":
                        arrLog = new ArrayList();
                        arrLog.Add("液磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog, ScaleType);
                        LiquidScale.CheckWeighing();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
            }
        }
        /// <summary>
        /// Marks a scale's middle-bucket discharge as done, then checks whether the current step is
        /// finished across all automatic scales and, if so, runs the discharge-complete handshake.
        /// </summary>
        protected override void OnScaleMiddleDischargeComplete(string ScaleType) 
        {
            try
            {
                ScaleFormulaModel mScaleFormulaModel = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (mScaleFormulaModel!=null)
                {
                    // The first section in MiddleDischarge or MoreSectionDischargeWait is taken;
                    // if none exists no state changes, but the step check below still runs.
                    SectionFormulaModel mSectionFormulaModel = mScaleFormulaModel.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge || sms.meteringState == MeteringStateEnum.MoreSectionDischargeWait).FirstOrDefault();
                    if (mSectionFormulaModel!=null)
                    {
                        mSectionFormulaModel.meteringState = MeteringStateEnum.MiddleDischargeComplete;
                        arrLog = new ArrayList();
                        arrLog.Add("中间桶排料完成");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog, ScaleType);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
            }
            // Separate try block, so a failure while marking the section still lets the step check
            // and the completion handshake run.
            try
            {
                bool isComplete = true;  //表示当前所有料都已经称量完毕
                foreach (ScaleFormulaModel mScaleFormulaModel in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    // A scale blocks completion only if it has a run at AutoScaleStep that is not
                    // yet complete; scales without such a run pass. E.g. with AutoScaleStep 2,
                    // scale 1 complete at 2 and scale 2 still in MiddleDischarge at 2, isComplete
                    // stays false until scale 2 reports.
                    if (mScaleFormulaModel.listSectionFormulas.Where(sms => sms.DischargeIndex == AutoScaleStep && !(sms.meteringState == MeteringStateEnum.MiddleDischargeComplete)).Count() > 0)
                    {
                        isComplete = false;
                        break;
                    }
                }
                // Each light is switched off only when its flag is currently set, so an OFF is not
                // sent for a light that is already off.
                if (isComplete)
                {
                    //表示料已经排完了
                    if (RealTimeValue.lightsNotify.ADischarge)
                    {
                        //关闭闪烁中灯讯号
                        OnADischargeOFF();
                    }
                    if (RealTimeValue.lightsNotify.ADischargeReady)
                    {
                        //关闭亮绿灯讯号
                        OnADischargeReadyOFF();
                    }
                    arrLog = new ArrayList();
                    arrLog.Add("一段排料完成");
                    arrLog.Add("执行排料完成交握讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog);
                    // The feeding queue is emptied before the discharge-complete handshake starts.
                    FeedingSelectQueue.Clear();
                    OnDischargeCompleteRun();
                }
                // Called on every event with the result, so the base machine learns of both
                // partial and full completion.
                OnALLScaleDischargeComplete(isComplete);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
            }
        }

        /// <summary>
        /// Finds the lowest DischargeIndex of a run (not the TimeFormula template) that any
        /// automatic scale has not yet finished middle discharge for, and returns it in Step.
        /// Returns true only if every automatic scale that has a section at that index is in
        /// MiddleDischarge or MoreSectionDischargeWait. Scales with no section at that index do not
        /// block.
        /// </summary>
        protected override bool MiddleDischargeJudge(out int Step)
        {
            // Starts true; only a scale with a section at the chosen index in another state, or a
            // step of 0, turns it false.
            bool canMiddleDischarge = true;
            int mSection = 0;
            try
            {
                // IsFirst stays true until some automatic scale is found with an unfinished run,
                // and that scale's minimum seeds mSection.
                bool IsFirst = true;
                foreach (ScaleFormulaModel mScaleFormulaModel in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (mScaleFormulaModel.listSectionFormulas != null)
                    {
                        // Candidates exclude finished runs and the TimeFormula templates, so only
                        // split runs still in progress count; the Count check keeps Min from
                        // throwing on an empty sequence.
                        if (IsFirst)
                        {
                            //第一次进入判断是那个磅下料结束了
                            if (mScaleFormulaModel.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete && sms.meteringState != MeteringStateEnum.TimeFormula).Count() > 0)
                            {
                                //表示有
                                mSection = mScaleFormulaModel.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete && sms.meteringState != MeteringStateEnum.TimeFormula).Min(s => s.DischargeIndex);
                                IsFirst = false;
                            }
                        }
                        else
                        {
                            if (mScaleFormulaModel.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete && sms.meteringState != MeteringStateEnum.TimeFormula).Count() > 0)
                            {
                                //表示有
                                int mTestSection = mScaleFormulaModel.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.MiddleDischargeComplete && sms.meteringState != MeteringStateEnum.TimeFormula).Min(s => s.DischargeIndex);
                                // Keeps the lowest pending index over all scales, e.g. scale 1
                                // pending {2,3} and scale 2 pending {1} give 1.
                                if (mTestSection < mSection)
                                {
                                    mSection = mTestSection;
                                }
                            }
                        }

                    }
                }
                // With no pending run anywhere the state check is skipped and mSection stays 0.
                if (!IsFirst)
                {
                    foreach (ScaleFormulaModel mScaleFormulaModel in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                    {
                        if (mScaleFormulaModel.listSectionFormulas != null)
                        {
                            // The section at that index is taken whatever its state; e.g. if scale
                            // 1's run 1 is in MiddleDischarge while scale 2's run 1 is still being
                            // weighed, the result is false.
                            SectionFormulaModel mSectionModel = mScaleFormulaModel.listSectionFormulas.Where(sec => sec.DischargeIndex == mSection).FirstOrDefault();
                            if (mSectionModel != null)
                            {


                                if (mSectionModel.meteringState != MeteringStateEnum.MiddleDischarge && mSectionModel.meteringState != MeteringStateEnum.MoreSectionDischargeWait)
                                {
                                    canMiddleDischarge = false;
                                }

                            }
                            else
                            {
                            }
                        }
                    }
                }
                Step = mSection;
                // Step 0 is left only when every run is finished and IsFirst stayed true, which
                // allows no middle discharge.
                if (mSection == 0)
                {
                    canMiddleDischarge = false;
                }
                return canMiddleDischarge;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
                // The out parameter must be assigned on every path, so the failure path still
                // reports the index found so far.
                Step = mSection;
                return false;
            }
        }

        /// <summary>
        /// Refreshes the dosing parameters of each automatic scale's TimeFormula template from the
        /// loaded order that matches CurrentWorkOrder, matching details by ConduitNo. SetValue and
        /// OriginalWeight are not touched, so remaining targets and runs already split keep their
        /// weights; only runs split afterwards use the new Speed, Drop, StopValue and tolerances.
        /// </summary>
        public override bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            try
            {
                if (CurrentWorkOrder.listScaleFormulas != null)
                {
                    // The order is looked up by CurrentWorkOrder's number; if none is found, or it
                    // lacks a scale of the same type, dereferencing the missing model lands in the
                    // catch and returns false.
                    WorkOrderModel mWorkOrderModel = listWorkOrders.Where(wo => wo.WorkOrderNo == CurrentWorkOrder.WorkOrderNo).FirstOrDefault();
                    foreach (ScaleFormulaModel mItemFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                    {
                        // The source is only the first section of the loaded order's scale, and
                        // only the first TimeFormula template of the current copy is updated from
                        // it.
                        SectionFormulaModel mSectionFormulaModelGet = mWorkOrderModel.listScaleFormulas.Where(sno => sno.FormulaType == mItemFormulaType.FormulaType).FirstOrDefault().listSectionFormulas.FirstOrDefault();
                        //获取下料段            
                        SectionFormulaModel mSectionFormulaUpdate = mItemFormulaType.listSectionFormulas.Where(ms => ms.meteringState == MeteringStateEnum.TimeFormula).FirstOrDefault();
                        if (mSectionFormulaUpdate != null && mSectionFormulaModelGet != null)
                        {
                            foreach (FormulaDetailModel mFormulaDetailModelUpdate in mSectionFormulaUpdate.listFormulaDetails)
                            {
                                foreach (FormulaDetailModel mFormulaDetailModelGet in mSectionFormulaModelGet.listFormulaDetails)
                                {
                                    // Nested scan over both detail lists; if the source has
                                    // duplicate conduit numbers, the last match wins.
                                    if (mFormulaDetailModelUpdate.ConduitNo == mFormulaDetailModelGet.ConduitNo)
                                    {
                                        mFormulaDetailModelUpdate.Drop = mFormulaDetailModelGet.Drop;
                                        mFormulaDetailModelUpdate.OverproofDown = mFormulaDetailModelGet.OverproofDown;
                                        mFormulaDetailModelUpdate.OverproofUp = mFormulaDetailModelGet.OverproofUp;
                                        mFormulaDetailModelUpdate.Speed = mFormulaDetailModelGet.Speed;
                                        mFormulaDetailModelUpdate.StopValue = mFormulaDetailModelGet.StopValue;
                                    }
                                }
                            }
                        }
                    }
                }
                // Also true when listScaleFormulas is null and nothing was refreshed.
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
                return false;
            }
        }

        /// <summary>
        /// Copies the loaded order with this line number into CurrentWorkOrder as one TimeFormula
        /// template per recipe section, with one detail per configured conduit. Returns true only
        /// when the copy holds at least one automatic scale, and only then notifies the UI and the
        /// real-time production values.
        /// </summary>
        protected override bool UpdateCurrentBatchFormula(string LineNo)
        {
            try
            {
                bool isTrue = false;

                WorkOrderModel mWorkOrderModel = listWorkOrders.Where(ln => ln.LineNo == LineNo).FirstOrDefault();
                // Dispose is called before the lookup, so it runs even when no order has this line
                // number.
                CurrentWorkOrder.Dispose();
                if (mWorkOrderModel != null)
                {
                    // The counter advances on the stored order itself, so each call starts a new
                    // batch: CurrentBatch 3 becomes 4 in both listWorkOrders and CurrentWorkOrder,
                    // and every copied section and detail carries 4.
                    mWorkOrderModel.CurrentBatch++;
                    CurrentWorkOrder.WorkOrderNo = mWorkOrderModel.WorkOrderNo;
                    CurrentWorkOrder.FinishBatch = mWorkOrderModel.FinishBatch;
                    CurrentWorkOrder.Batch = mWorkOrderModel.Batch;
                    CurrentWorkOrder.isComplete = mWorkOrderModel.isComplete;
                    CurrentWorkOrder.BU_Code = mWorkOrderModel.BU_Code;
                    CurrentWorkOrder.FormulaNo = mWorkOrderModel.FormulaNo;
                    CurrentWorkOrder.LineNo = mWorkOrderModel.LineNo;
                    CurrentWorkOrder.StartBatch = mWorkOrderModel.StartBatch;
                    CurrentWorkOrder.CurrentBatch = mWorkOrderModel.CurrentBatch;

                    foreach (ScaleFormulaModel mItemFormulaType in mWorkOrderModel.listScaleFormulas)
                    {
                        ScaleFormulaModel tScaleFormulaModel = new ScaleFormulaModel();
                        tScaleFormulaModel.listSectionFormulas = new System.Collections.Generic.List<SectionFormulaModel>();
                        tScaleFormulaModel.FormulaType = mItemFormulaType.FormulaType;
                        // Only types "1", "2" and "3" are automatic; e.g. a type "4" scale is
                        // copied with its sections but without details and is never metered.
                        switch (mItemFormulaType.FormulaType)
                        {
                            case "1":
                                tScaleFormulaModel.ScaleFormulaType = ScaleFormulaTypeEnum.AutoDischarge;
                                break;
                            case "2":
                                tScaleFormulaModel.ScaleFormulaType = ScaleFormulaTypeEnum.AutoDischarge;
                                break;
                            case "3":
                                tScaleFormulaModel.ScaleFormulaType = ScaleFormulaTypeEnum.AutoDischarge;
                                break;
                            default:
                                tScaleFormulaModel.ScaleFormulaType = ScaleFormulaTypeEnum.ManualDischarge;
                                break;
                        }

                        foreach (SectionFormulaModel mSectionFormulaModel in mItemFormulaType.listSectionFormulas)
                        {
                            //处理每一段
                            SectionFormulaModel tSectionFormulaModel = new SectionFormulaModel();
                            tSectionFormulaModel.WorkOrderNo = mWorkOrderModel.WorkOrderNo;
                            tSectionFormulaModel.CurrentBatch = mWorkOrderModel.CurrentBatch;
                            tSectionFormulaModel.Section = mSectionFormulaModel.Section;
                            tSectionFormulaModel.Interval = mSectionFormulaModel.Interval;
                            // Copied sections are the TimeFormula templates at step 0. Weighing
                            // runs split from them get higher DischargeIndex values.
                            tSectionFormulaModel.DischargeIndex = 0;  //未进行排料
                            tSectionFormulaModel.meteringState = MeteringStateEnum.TimeFormula;
                            tSectionFormulaModel.listFormulaDetails = new System.Collections.Generic.List<FormulaDetailModel>();
                            if (tScaleFormulaModel.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge)
                            {
                                // Details follow the order of strConduitNo, not the recipe:
                                // ConduitNoSort is the one-based position, so three configured
                                // conduits give sorts 1, 2 and 3, and a conduit missing from the
                                // recipe keeps unset values with Sequence 13.
                                for (int j = 0; j < strConduitNo.Length; j++)
                                {
                                    //处理每个段里面的料
                                    FormulaDetailModel tFormulaDetailModel = new FormulaDetailModel();
                                    tFormulaDetailModel.ConduitNoSort = j + 1;
                                    tFormulaDetailModel.ConduitNo = strConduitNo[j];   //通道号，下料艘口号
                                    tFormulaDetailModel.Sequence = 13;

                                    foreach (FormulaDetailModel mFormulaDetailModel in mSectionFormulaModel.listFormulaDetails)
                                    {
                                        // Recipe details whose conduit is not in strConduitNo are
                                        // dropped; if one conduit appears twice, the later recipe
                                        // detail overwrites the earlier.
                                        if (mFormulaDetailModel.ConduitNo == strConduitNo[j])
                                        {
                                            tFormulaDetailModel.AreaNo = mFormulaDetailModel.AreaNo;
                                            tFormulaDetailModel.BarrelNo = mFormulaDetailModel.BarrelNo;
                                            tFormulaDetailModel.Batch = mFormulaDetailModel.Batch; //批次号
                                            tFormulaDetailModel.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                                            tFormulaDetailModel.FormulaType = mFormulaDetailModel.FormulaType;
                                            tFormulaDetailModel.LineNo = mFormulaDetailModel.LineNo;
                                            tFormulaDetailModel.MaterialNo = mFormulaDetailModel.MaterialNo;
                                            // OriginalWeight keeps the full batch target while
                                            // SetValue becomes the remaining target that later
                                            // splits and recomputations reduce.
                                            tFormulaDetailModel.OriginalWeight = mFormulaDetailModel.SetValue;
                                            tFormulaDetailModel.SetValue = mFormulaDetailModel.SetValue;
                                            tFormulaDetailModel.Speed = mFormulaDetailModel.Speed;
                                            tFormulaDetailModel.Drop = mFormulaDetailModel.Drop;
                                            tFormulaDetailModel.StopValue = mFormulaDetailModel.StopValue;
                                            tFormulaDetailModel.OverproofUp = mFormulaDetailModel.OverproofUp;
                                            tFormulaDetailModel.OverproofDown = mFormulaDetailModel.OverproofDown;
                                            tFormulaDetailModel.Section = mFormulaDetailModel.Section;
                                            tFormulaDetailModel.Sequence = mFormulaDetailModel.Sequence;
                                            tFormulaDetailModel.WorkOrderNo = mFormulaDetailModel.WorkOrderNo;
                                            tFormulaDetailModel.BucketNo = mFormulaDetailModel.BucketNo;
                                            tFormulaDetailModel.BucketGroupNo = mFormulaDetailModel.BucketGroupNo;
                                        }
                                        else
                                        {

                                        }
                                    }
                                    tSectionFormulaModel.listFormulaDetails.Add(tFormulaDetailModel);
                                }
                            }
                            else
                            {
                            }
                            tScaleFormulaModel.listSectionFormulas.Add(tSectionFormulaModel);
                        }
                        CurrentWorkOrder.listScaleFormulas.Add(tScaleFormulaModel);
                    }

                }
                // The result depends only on whether the built copy contains an automatic scale.
                if (CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge).Count() > 0)
                {
                    isTrue = true;
                    OnUpdateWorkBatch();  //通知界面更新配方
                    RealTimeValue.currentProductionNotify.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    RealTimeValue.currentProductionNotify.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                    // The notify Batch field takes FinishBatch, the completed count, while
                    // CurrentBatch is the batch now starting.
                    RealTimeValue.currentProductionNotify.Batch = CurrentWorkOrder.FinishBatch;
                    RealTimeValue.currentProductionNotify.FormulaNo = CurrentWorkOrder.FormulaNo;
                }
                return isTrue;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
                return false;
            }
        }

        /// <summary>
        /// Splits the next weighing run off each selected automatic scale's template: every conduit
        /// with a remaining target gets an equal share of that scale's configured per-run weight,
        /// capped at its remainder, and the share is taken out of the template. An empty ScaleType
        /// selects every automatic scale; returns true if any run was added.
        /// </summary>
        private bool UpdateEachWeight(string ScaleType)
        {
            try
            {
                bool IsTure = false;
                if (CurrentWorkOrder.listScaleFormulas != null)
                {
                    foreach (ScaleFormulaModel mItemFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                    {
                        //获取前面准备好的配方
                        if (ScaleType == "" || mItemFormulaType.FormulaType == ScaleType)
                        {
                            // A scale with a run still in DownloadFormula gets no new one, so at
                            // most one run per scale waits for download.
                            if (mItemFormulaType.listSectionFormulas.Where(ms => ms.meteringState == MeteringStateEnum.DownloadFormula).Count() == 0)
                            {
                                //获取准备好的表
                                SectionFormulaModel mSectionFormulaModel = mItemFormulaType.listSectionFormulas.Where(ms => ms.meteringState == MeteringStateEnum.TimeFormula).FirstOrDefault();
                                if (mSectionFormulaModel != null)
                                {
                                    // count is the number of conduits still to weigh and is the
                                    // divisor below, which is why a zero count adds no run.
                                    int count = mSectionFormulaModel.listFormulaDetails.Where(w => w.SetValue > 0).Count();
                                    if (count > 0)
                                    {
                                        // The new run's index is one above the highest so far;
                                        // templates sit at 0, so the first split is 1, the next 2,
                                        // and so on.
                                        int section = mItemFormulaType.listSectionFormulas.Max(di => di.DischargeIndex);
                                        // Scales without a per-run weight in ScaleEachWeight get
                                        // no run, so BatchStartMetering writes no flag for them.
                                        if (SystemSetting.ScaleEachWeight.Keys.Contains(mItemFormulaType.FormulaType))
                                        {
                                            SectionFormulaModel newSectionFormulaModel = new SectionFormulaModel();
                                            newSectionFormulaModel.Section = mSectionFormulaModel.Section;
                                            newSectionFormulaModel.DischargeIndex = section + 1; //接下来要进行下料的材料
                                            newSectionFormulaModel.Interval = mSectionFormulaModel.Interval;
                                            newSectionFormulaModel.meteringState = MeteringStateEnum.DownloadFormula; //准备下载基本配方，分批下料配方到PLC
                                            newSectionFormulaModel.listFormulaDetails = new System.Collections.Generic.List<FormulaDetailModel>();

                                            // Example: per-run weight 30 and remaining targets 20
                                            // and 5 give count 2 and a share of 15.00 after
                                            // rounding to two decimals. The first conduit gets 15
                                            // and keeps 5; the second gets its whole 5 and drops
                                            // to 0, so this run totals 20, not 30.
                                            var avgVal = Math.Round(SystemSetting.ScaleEachWeight[mItemFormulaType.FormulaType] / count, 2);

                                            foreach (FormulaDetailModel mDetailModel in mSectionFormulaModel.listFormulaDetails)
                                            {
                                                FormulaDetailModel tFormulaDetailModel = new FormulaDetailModel();
                                                tFormulaDetailModel.ConduitNoSort = mDetailModel.ConduitNoSort;
                                                tFormulaDetailModel.ConduitNo = mDetailModel.ConduitNo;

                                                tFormulaDetailModel.AreaNo = mDetailModel.AreaNo;
                                                tFormulaDetailModel.BarrelNo = mDetailModel.BarrelNo;
                                                tFormulaDetailModel.Batch = mDetailModel.Batch; //批次
                                                tFormulaDetailModel.CurrentBatch = CurrentWorkOrder.CurrentBatch; //作用于哪一批配方的新料
                                                tFormulaDetailModel.FormulaType = mDetailModel.FormulaType;
                                                tFormulaDetailModel.LineNo = mDetailModel.LineNo;
                                                tFormulaDetailModel.MaterialNo = mDetailModel.MaterialNo;

                                                // Finished conduits stay as zero rows with the
                                                // barrel number cleared, so every run keeps one row
                                                // per conduit.
                                                if (mDetailModel.SetValue == 0)
                                                {
                                                    tFormulaDetailModel.SetValue = 0;
                                                    tFormulaDetailModel.Speed = 0;
                                                    tFormulaDetailModel.Drop = 0;
                                                    tFormulaDetailModel.StopValue = 0;
                                                    tFormulaDetailModel.OverproofUp = 0;
                                                    tFormulaDetailModel.OverproofDown = 0;
                                                    tFormulaDetailModel.BarrelNo = 0;
                                                }
                                                else
                                                {
                                                    if (avgVal >= mDetailModel.SetValue)
                                                    {
                                                        tFormulaDetailModel.SetValue = mDetailModel.SetValue;
                                                        // The template's Speed, Drop, StopValue and
                                                        // OverproofDown are offsets below the target and
                                                        // OverproofUp is above it; the run gets absolute
                                                        // points clamped at zero, e.g. target 5 with Speed
                                                        // offset 2 gives 3 and with Drop offset 6 gives 0.
                                                        tFormulaDetailModel.Speed = mDetailModel.SetValue - mDetailModel.Speed > 0 ? mDetailModel.SetValue - mDetailModel.Speed : 0;
                                                        tFormulaDetailModel.Drop = mDetailModel.SetValue - mDetailModel.Drop > 0 ? mDetailModel.SetValue - mDetailModel.Drop : 0;
                                                        tFormulaDetailModel.StopValue = mDetailModel.SetValue - mDetailModel.StopValue > 0 ? mDetailModel.SetValue - mDetailModel.StopValue : 0;
                                                        tFormulaDetailModel.OverproofUp = mDetailModel.SetValue + mDetailModel.OverproofUp;
                                                        tFormulaDetailModel.OverproofDown = mDetailModel.SetValue - mDetailModel.OverproofDown > 0 ? mDetailModel.SetValue - mDetailModel.OverproofDown : 0;
                                                        // The whole remainder is taken, so this conduit
                                                        // leaves the template.
                                                        mDetailModel.SetValue = 0;
                                                    }
                                                    else
                                                    {
                                                        tFormulaDetailModel.SetValue = avgVal;
                                                        tFormulaDetailModel.Speed = avgVal - mDetailModel.Speed > 0 ? avgVal - mDetailModel.Speed : 0;
                                                        tFormulaDetailModel.Drop = avgVal - mDetailModel.Drop > 0 ? avgVal - mDetailModel.Drop : 0;
                                                        tFormulaDetailModel.StopValue = avgVal - mDetailModel.StopValue > 0 ? avgVal - mDetailModel.StopValue : 0;
                                                        tFormulaDetailModel.OverproofUp = avgVal + mDetailModel.OverproofUp;
                                                        tFormulaDetailModel.OverproofDown = avgVal - mDetailModel.OverproofDown > 0 ? avgVal - mDetailModel.OverproofDown : 0;
                                                        // The template keeps the rest, provisional until
                                                        // UpdateTargetWeight recomputes it from actual
                                                        // weights.
                                                        mDetailModel.SetValue = mDetailModel.SetValue - avgVal;
                                                    }
                                                }
                                                tFormulaDetailModel.Section = mDetailModel.Section;
                                                tFormulaDetailModel.Sequence = mDetailModel.Sequence;
                                                tFormulaDetailModel.BucketNo = mDetailModel.BucketNo;
                                                tFormulaDetailModel.WorkOrderNo = mDetailModel.WorkOrderNo;
                                                tFormulaDetailModel.BucketGroupNo = mDetailModel.BucketGroupNo;
                                                newSectionFormulaModel.listFormulaDetails.Add(tFormulaDetailModel);
                                            }
                                            mItemFormulaType.listSectionFormulas.Add(newSectionFormulaModel);
                                            IsTure = true;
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
                return IsTure;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
                return false;
            }
        }
        /// <summary>
        /// Resets each remaining target in this scale's template to the full target minus
        /// everything weighed for that conduit in all split runs, or to zero when what is left is
        /// no more than the upper tolerance.
        /// </summary>
        private void UpdateTargetWeight(string ScaleType)
        {
            //基础配方量
            //要称多次的配方值
            try
            {
                if (CurrentWorkOrder.listScaleFormulas != null)
                {
                    // Only the first automatic scale of this type is used; a non-automatic or
                    // unknown ScaleType changes nothing.
                    ScaleFormulaModel mItemFormulaType = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge && ft.FormulaType == ScaleType).FirstOrDefault();
                    if (mItemFormulaType != null)
                    {
                        //获取下料段            
                        SectionFormulaModel mSectionFormulaModel = mItemFormulaType.listSectionFormulas.Where(ms => ms.meteringState == MeteringStateEnum.TimeFormula).FirstOrDefault();
                        if (mSectionFormulaModel != null)
                        {
                            foreach (FormulaDetailModel itemFormulaDetail in mSectionFormulaModel.listFormulaDetails)
                            {
                                // Conduits whose template is already zero are skipped, so once a
                                // run has taken a conduit's whole remainder that conduit gets no
                                // further run even if its actual fell short.
                                if (itemFormulaDetail.SetValue > 0)
                                {
                                    // Sums this conduit's ActualValue over every run of this
                                    // scale, that is every section that is not a TimeFormula
                                    // template.
                                    decimal hasActualValue = mItemFormulaType.listSectionFormulas.Where(ms => ms.meteringState != MeteringStateEnum.TimeFormula).Sum(ss => ss.listFormulaDetails
                                        .Where(cn => cn.ConduitNo == itemFormulaDetail.ConduitNo).Sum(av => av.ActualValue));
                                    // Example: OriginalWeight 20, weighed 14.9, OverproofUp 0.2:
                                    // 5.1 > 0.2, so 5.1 remains; had 19.9 been weighed, 0.1 would
                                    // fall within tolerance and the conduit would be set to 0.
                                    itemFormulaDetail.SetValue = itemFormulaDetail.OriginalWeight - hasActualValue > itemFormulaDetail.OverproofUp ?
                                        itemFormulaDetail.OriginalWeight - hasActualValue : 0;
                                }
                            }
                        }
                        else
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
            }
        }
        /// <summary>
        /// Records a finished batch count and completion flag, but only on the main-local station
        /// and only for the current order; every other case returns false, and an exception is not
        /// logged.
        /// </summary>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)//更新已经完工批次
        {
            try
            {
                WorkOrderModel mWorkOrderModel = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (mWorkOrderModel != null)
                {
                    if (RealTimeValue.systemParametersNotify.MainLocal)
                    {
                        if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                        {
                            mWorkOrderModel.FinishBatch = Batch;
                            mWorkOrderModel.isComplete = isComplete;
                            if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                            {
                              
                                CurrentWorkOrder.isComplete = isComplete;
                                CurrentWorkOrder.FinishBatch = Batch;
                                RealTimeValue.currentProductionNotify.Batch = Batch;
                            }
                      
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
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        protected override void OnSystemReset()
        {
            // The base reset runs first; if any of the Dispose calls below throws, the remaining
            // ones are skipped and only the error is logged.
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
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
            }
        }

        /// <summary>
        /// Starts the first run of a batch: splits a run for every automatic scale, then sets the
        /// metering flag to "1" on each scale that has a run waiting for download, so the PLC loads
        /// it.
        /// </summary>
        protected override void BatchStartMetering()
        {

            //类型型态为1,2,3实行自动排料
            bool IsMetering = false;  //判断是否存在配方批次
            // When no run could be split, no flag is written and the ready signal is dropped.
            if (UpdateEachWeight(""))
            {
                //判断主副液是否存在配方
                foreach (ScaleFormulaModel mItemFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    // The DownloadFormula check runs on every automatic scale, so a run still
                    // pending from before also gets its flag.
                    if (mItemFormulaType.listSectionFormulas != null && mItemFormulaType.listSectionFormulas.Where(ms => ms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                    {
                        switch (mItemFormulaType.FormulaType)
                        {
                            case "1":
                                IsMetering = true;
                                HostScale.MeteringFlag("1");
                                arrLog = new ArrayList();
                                arrLog.Add("Write 主磅计量旗标 1(通知PLC下载新的配方)");
                                Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog);
                                break;
                            case "2":
                                IsMetering = true;
                                DeputyScale.MeteringFlag("1");
                                arrLog = new ArrayList();
                                arrLog.Add("Write 副磅计量旗标 1(通知PLC下载新的配方)");
                                Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog);
                                break;
                            case "3":
                                IsMetering = true;
                                LiquidScale.MeteringFlag("1");
                                arrLog = new ArrayList();
                                arrLog.Add("Write 液磅计量旗标 1(通知PLC下载新的配方)");
                                Log.GetIns().WriteReadmeLog(arrLog, LogType.MachineRunLog);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // Metering is announced once for all flagged scales, after every flag has been
            // written.
            if (!IsMetering)
            {
                OnSystemReadyOFF();
            }
            else
            {
                OnAMeteringON();
            }

        }

        /// <summary>
        /// The judge hands the release a run's DischargeIndex; every run keeps the recipe's Section.
        /// </summary>
        protected override int MiddleDischargeStep(SectionFormulaModel section)
        {
            return section.DischargeIndex;
        }

        protected override void OnGetWorkOrder(string[] strLineNo)
        {
            try
            {
                // Base loading runs first; everything below reads the listWorkOrders it leaves.
                base.OnGetWorkOrder(strLineNo);
                if (listWorkOrders.Count > 0)
                {
                    // Process steps are queried for every loaded order number, but only the first
                    // table is converted and it is stored on the first order alone, the same order
                    // OnPLCRunning starts.
                    DataSet ds = b_Process.GetWorkOrderMixerProcess((System.Linq.Enumerable.Select(listWorkOrders, wop => wop.WorkOrderNo)).ToArray(), SystemSetting.Language);
                    if (ds.Tables.Count > 0)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            listWorkOrders[0].listMixerProcessModels = chMixerProcessModel.ConvertToList(ds.Tables[0]);
                            if (listWorkOrders[0].listMixerProcessModels != null)
                            {
                                // The notify list is replaced rather than appended, so the display
                                // shows only this order's steps; it stays as before if conversion
                                // returns null.
                                RealTimeValue.processNotify.listWorkOrderProcessDetails = new System.Collections.Generic.List<WorkOrderProcessNotify>();
                                foreach (MixerProcessModel item in listWorkOrders[0].listMixerProcessModels)
                                {
                                    WorkOrderProcessNotify tNotify = new WorkOrderProcessNotify();
                                    tNotify.Condition = item.Condition;
                                    tNotify.ConfigCode = item.ConfigCode;
                                    tNotify.DownTime = item.DownTime;
                                    tNotify.MixingTime = item.MixingTime;
                                    tNotify.Pressure = item.Pressure;
                                    // Every step starts in ProcessContinue with ProcessState 0.
                                    tNotify.processExecute = ProcessExecute.ProcessContinue;
                                    tNotify.ProcessMassage = item.ProcessMassage;
                                    tNotify.ProcessState = 0;
                                    tNotify.SN = item.SN;
                                    tNotify.Speed = item.Speed;
                                    tNotify.StepNo = item.StepNo;
                                    tNotify.Temperature = item.Temperature;
                                    tNotify.TippingBucketTime = item.TippingBucketTime;
                                    tNotify.Type = item.Type;
                                    tNotify.UpTime = item.UpTime;
                                    tNotify.WorkOrderNo = item.WorkOrderNo;
                                    RealTimeValue.processNotify.listWorkOrderProcessDetails.Add(tNotify);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A query failure or a null DataSet ends here and leaves processNotify unchanged.
                Log.GetIns().WriteErrorLog(ex, LogType.ErrorLog);
            }
        }
    }
}
