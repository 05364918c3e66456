/*
 * Keeps the station's live production state in step with the loaded work orders.
 * UpdateFormulaDetail rebuilds a stored order's formula tree from a database DataSet.
 * UpdateCurrentBatchFormula then deep-copies the order for a line into CurrentWorkOrder, padding
 * auto-discharge sections to one detail per conduit and filling the production and process
 * notifiers. UpdateCurrentBatchRubberFormula advances the rubber batch counter and appends fresh
 * sections to listRubberSectionFormulaModels, UpdateWorkerProcess fills the mixing-process
 * notifier, and UpdateWorkOrderBatch records finished batches. All of them share listWorkOrders,
 * CurrentWorkOrder and the static RealTimeValue notifiers. Each scale formula copied into
 * CurrentWorkOrder is also registered as that scale's current metering formula
 * (WeighFunc.DicMeasureValue), which MeasurementON/OFF read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DeviceService.DataCollection.DataAcquisition;
using AutoWeighingSystem.Business.Common;
using AutoScale.BLL.AWS;
using AutoScale.Model.AWS;
using AutoScale.Model;
using System.Timers;
using common = Common;
using RealTimeValue = AutoWeighingSystem.Business.Common.SystemClass.RealTimeValue;
using AutoWeighingSystem.Business.Plugin;
using AutoWeighingSystem.Business.PropertyUI;
using System.ComponentModel;
using DeviceService.DataCollection;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的交互逻辑
    /// </summary>
    public partial class MasterTest : UserControl
    {
        /// <summary>
        /// 更新当前生产
        /// </summary>
        /// <param name="LineNo">生产线</param>
        private bool UpdateCurrentBatchFormula(string LineNo)
        {
            // Any exception while copying is logged as a database error and returned as false, the
            // same result as when no order matches the line.
            try
            {
                // Takes the first work order whose LineNo matches. If several orders share a line,
                // the later ones are ignored here.
                WorkOrder workOrder = listWorkOrders.Where(w => w.LineNo == LineNo).FirstOrDefault();
                // The current order is cleared before the lookup result is checked. When no order
                // matches, CurrentWorkOrder stays cleared and the method returns false.
                CurrentWorkOrder.WorkOrderClear();
                if (workOrder != null)
                {
                   
                    CurrentWorkOrder.LineNo = workOrder.LineNo;
                    CurrentWorkOrder.BU_Code = workOrder.BU_Code;
                    CurrentWorkOrder.WorkOrderNo = workOrder.WorkOrderNo;
                    CurrentWorkOrder.Batch = workOrder.Batch;
                    CurrentWorkOrder.isComplete = workOrder.isComplete;
                    CurrentWorkOrder.FinishBatch = workOrder.FinishBatch;
                    // The next batch to produce is one past the stored counter, so an order with
                    // CurrentBatch 4 gives CurrentWorkOrder.CurrentBatch 5. This must be set
                    // before the section loop, because every copied detail takes its CurrentBatch
                    // from here.
                    CurrentWorkOrder.CurrentBatch = workOrder.CurrentBatch + 1;
                    CurrentWorkOrder.StartBatch = workOrder.StartBatch;
                   
                    RealTimeValue.currentProductionNotify.LineNo = workOrder.LineNo;
                    RealTimeValue.currentProductionNotify.WorkOrderNo = workOrder.WorkOrderNo;
                    RealTimeValue.currentProductionNotify.FormulaNo = workOrder.FormulaNo;
                    // The notifier's Batch carries the finished batch count. UpdateWorkOrderBatch
                    // overwrites this same field when a batch completes.
                    RealTimeValue.currentProductionNotify.Batch = workOrder.FinishBatch;
                    RealTimeValue.currentProductionNotify.CurrentBatch = workOrder.CurrentBatch + 1;
                    // Fresh lists are created so that the copies below never share list instances
                    // with the stored order in listWorkOrders.
                    CurrentWorkOrder.listScaleFormulas = new List<ScaleFormulaType>();
                    CurrentWorkOrder.listWorkOrderProcess = new List<WorkOrderProcess>();
                    foreach (ScaleFormulaType sft in workOrder.listScaleFormulas)
                    {
                        ScaleFormulaType scaleFormulaType = new ScaleFormulaType();
                        scaleFormulaType.FormulaType = sft.FormulaType;
                        scaleFormulaType.listSectionFormulas = new List<SectionFormula>();
                        // Formula type codes "1", "2" and "3" all select automatic discharge. Any
                        // other code selects manual discharge, including "0", the type that
                        // UpdateCurrentBatchRubberFormula looks up.
                        switch (sft.FormulaType)
                        {
                            case "1":
                                scaleFormulaType.FormulaTypeSelection = FormulaTypes.AutoDischarge;
                                break;
                            case "2":
                                scaleFormulaType.FormulaTypeSelection = FormulaTypes.AutoDischarge;
                                break;
                            case "3":
                                scaleFormulaType.FormulaTypeSelection = FormulaTypes.AutoDischarge;
                                break;
                            default:
                                scaleFormulaType.FormulaTypeSelection = FormulaTypes.ManualDischarge;
                                break;
                        }
                        foreach (SectionFormula sf in sft.listSectionFormulas)
                        {
                            SectionFormula sectionFormula = new SectionFormula();
                            sectionFormula.Section = sf.Section;
                            sectionFormula.Interval = sf.Interval;
                            // Every copied section starts in the DownloadFormula metering state,
                            // whatever state the stored section had.
                            sectionFormula.meteringState = MeteringState.DownloadFormula;
                            sectionFormula.listFormulaDetails = new List<FormulaDetail>();
                            // Auto-discharge sections are padded to one detail per entry of
                            // strConduitNo, in that array's order. Manual sections copy only the
                            // details that exist.
                            if (scaleFormulaType.FormulaTypeSelection == FormulaTypes.AutoDischarge)
                            {
                                for (int i = 0; i < strConduitNo.Length; i++)
                                {
                                    // Each slot starts with its position and conduit number.
                                    // ConduitNoSort is 1-based, so with three conduits the slots
                                    // get 1, 2 and 3.
                                    FormulaDetail formulaDetail = new FormulaDetail();
                                    formulaDetail.ConduitNoSort = i + 1;
                                    formulaDetail.ConduitNo = strConduitNo[i];
                                    // A slot that no stored detail fills keeps 13 as its Sequence.
                                    // A matching detail overwrites it below.
                                    formulaDetail.Sequence = 13;
                                    // Linear search over the stored details for this conduit. If
                                    // two details name the same conduit, the later one's values
                                    // win.
                                    foreach (FormulaDetail fd in sf.listFormulaDetails)
                                    {
                                        if (fd.ConduitNo == strConduitNo[i])
                                        {
                                            formulaDetail.AreaNo = fd.AreaNo;
                                            formulaDetail.BarrelNo = fd.BarrelNo;
                                            formulaDetail.Batch = fd.Batch;
                                            formulaDetail.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                                            formulaDetail.Drop = fd.Drop;
                                            formulaDetail.FormulaType = fd.FormulaType;
                                            formulaDetail.LineNo = fd.LineNo;
                                            formulaDetail.MaterialNo = fd.MaterialNo;
                                            formulaDetail.OverproofDown = fd.OverproofDown;
                                            formulaDetail.OverproofUp = fd.OverproofUp;
                                            formulaDetail.Section = fd.Section;
                                            formulaDetail.Sequence = fd.Sequence;
                                            formulaDetail.Speed = fd.Speed;
                                            formulaDetail.StopValue = fd.StopValue;
                                            formulaDetail.Weight = fd.Weight;
                                            formulaDetail.WorkOrderNo = fd.WorkOrderNo;
                                            formulaDetail.BucketNo = fd.BucketNo;
                                            formulaDetail.BucketGroupNo = fd.BucketGroupNo;
                                        }
                                    }
                                    // Slots with no matching detail are still added, so an auto
                                    // section always holds exactly strConduitNo.Length details.
                                    sectionFormula.listFormulaDetails.Add(formulaDetail);
                                }
                            }
                            else
                            {
                                // Manual sections keep the stored order and the stored
                                // ConduitNoSort of their details.
                                foreach (FormulaDetail item in sf.listFormulaDetails)
                                {
                                    FormulaDetail formulaDetailTemp = item;
                                    FormulaDetail formulaDetail = new FormulaDetail();
                                    formulaDetail.ConduitNoSort = formulaDetailTemp.ConduitNoSort;
                                    formulaDetail.ConduitNo = formulaDetailTemp.ConduitNo;
                                    formulaDetail.AreaNo = formulaDetailTemp.AreaNo;
                                    formulaDetail.BarrelNo = formulaDetailTemp.BarrelNo;
                                    formulaDetail.Batch = formulaDetailTemp.Batch;
                                    // CurrentBatch comes from the incremented counter on
                                    // CurrentWorkOrder, not from the stored detail.
                                    formulaDetail.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                                    formulaDetail.Drop = formulaDetailTemp.Drop;
                                    formulaDetail.FormulaType = formulaDetailTemp.FormulaType;
                                    formulaDetail.LineNo = formulaDetailTemp.LineNo;
                                    formulaDetail.MaterialNo = formulaDetailTemp.MaterialNo;
                                    formulaDetail.OverproofDown = formulaDetailTemp.OverproofDown;
                                    formulaDetail.OverproofUp = formulaDetailTemp.OverproofUp;
                                    formulaDetail.Section = formulaDetailTemp.Section;
                                    formulaDetail.Sequence = formulaDetailTemp.Sequence;
                                    formulaDetail.Speed = formulaDetailTemp.Speed;
                                    formulaDetail.StopValue = formulaDetailTemp.StopValue;
                                    formulaDetail.Weight = formulaDetailTemp.Weight;
                                    formulaDetail.WorkOrderNo = formulaDetailTemp.WorkOrderNo;
                                    formulaDetail.BucketNo = formulaDetailTemp.BucketNo;
                                    formulaDetail.BucketGroupNo = formulaDetailTemp.BucketGroupNo;
                                    sectionFormula.listFormulaDetails.Add(formulaDetail);
                                }
                            }
                            scaleFormulaType.listSectionFormulas.Add(sectionFormula);
                        }
                        CurrentWorkOrder.listScaleFormulas.Add(scaleFormulaType);
                        DevStation.Common.WeighFunc.GetIns.DicMeasureValue[scaleFormulaType.FormulaType] = new DevStation.Common.MeasureValue { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, listScaleFormulaScale = scaleFormulaType };
                    }
                    // Dispose is called on all three process notifiers before the loop below
                    // refills them.
                    RealTimeValue.workOrderProcessNotify1.Dispose();
                    RealTimeValue.workOrderProcessNotify2.Dispose();
                    RealTimeValue.workOrderProcessNotify3.Dispose();
                    // index counts the steps, so the first three steps feed workOrderProcessNotify1,
                    // workOrderProcessNotify2 and workOrderProcessNotify3. Later steps go only into
                    // listWorkOrderProcess.
                    int index = 0;
                    foreach (WorkOrderProcess workOrderProcess in workOrder.listWorkOrderProcess)
                    {
                        WorkOrderProcess workOrderProcessTemp = new WorkOrderProcess();
                        workOrderProcessTemp.WorkOrderNo = workOrderProcess.WorkOrderNo;
                        workOrderProcessTemp.SN = workOrderProcess.SN;
                        workOrderProcessTemp.StepNo = workOrderProcess.StepNo;
                        workOrderProcessTemp.ConfigCode = workOrderProcess.ConfigCode;
                        workOrderProcessTemp.MixingTime = workOrderProcess.MixingTime;
                        CurrentWorkOrder.listWorkOrderProcess.Add(workOrderProcessTemp);
                        switch (index)
                        {
                            case 0:
                                // Sort is the fixed position 1, 2 or 3 from the switch, not a value
                                // taken from the step.
                                RealTimeValue.workOrderProcessNotify1.Sort = 1;
                                RealTimeValue.workOrderProcessNotify1.ProcessMassage = workOrderProcess.ProcessMassage;
                                RealTimeValue.workOrderProcessNotify1.ConfigCode = workOrderProcess.ConfigCode;
                                break;
                            case 1:
                                RealTimeValue.workOrderProcessNotify2.Sort = 2;
                                RealTimeValue.workOrderProcessNotify2.ProcessMassage = workOrderProcess.ProcessMassage;
                                RealTimeValue.workOrderProcessNotify2.ConfigCode = workOrderProcess.ConfigCode;
                                break;
                            case 2:
                                RealTimeValue.workOrderProcessNotify3.Sort = 3;
                                RealTimeValue.workOrderProcessNotify3.ProcessMassage = workOrderProcess.ProcessMassage;
                                RealTimeValue.workOrderProcessNotify3.ConfigCode = workOrderProcess.ConfigCode;
                                break;
                        }
                        index++;
                    }

                    // dlj is invoked only on the success path, after the whole current order and
                    // the notifiers have been rebuilt.
                    if (dlj != null)
                    {
                        dlj.Invoke();
                    }


                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                common.Log.GetIns().WriteErrorLog(ex, common.Log.LogType.DataBase);
                return false;
               
            }
        }
        /// <summary>
        /// 更新当前生产
        /// </summary>
        /// <param name="WorkOrderNo">配方号</param>
        private bool UpdateCurrentBatchRubberFormula(string WorkOrderNo)
        {
            try
            {
                // This looks the order up by work order number, not by line.
                WorkOrder workOrder = listWorkOrders.Where(w => w.WorkOrderNo == WorkOrderNo).FirstOrDefault();
                if (workOrder != null)
                {
                    // Only the scale formula with FormulaType "0" is used. If the order has none,
                    // the method returns false without touching the rubber counter.
                    ScaleFormulaType scaleFormulaType = workOrder.listScaleFormulas.Where(ft => ft.FormulaType == "0").FirstOrDefault();
                    if (scaleFormulaType != null)
                    {
                        // At most one batch is queued per call, and only while the counter is
                        // below FinishBatch. With CurrentRubberBatch 2 and FinishBatch 3, the
                        // counter becomes 3 and the sections are appended; the next call finds 3 <
                        // 3 false and appends nothing.
                        if (RealTimeValue.currentRubberNotify.CurrentRubberBatch < workOrder.FinishBatch)
                        {
                            RealTimeValue.currentRubberNotify.CurrentRubberBatch += 1;
                            foreach (SectionFormula sf in scaleFormulaType.listSectionFormulas)
                            {
                                SectionFormula sectionFormula = new SectionFormula();
                                // Header fields are written inside the section loop, so they
                                // change only when the formula has at least one section.
                                RealTimeValue.currentRubberNotify.WorkOrderNo = workOrder.WorkOrderNo;
                                RealTimeValue.currentRubberNotify.Batch = workOrder.Batch;
                                RealTimeValue.currentRubberNotify.FinishBatch = workOrder.FinishBatch;
                                RealTimeValue.currentRubberNotify.FormulaNo = workOrder.FormulaNo;
                                if (scaleFormulaType.listSectionFormulas.Count > 0)
                                {
                                    // Largest section number of the formula, so sections 1, 2 and
                                    // 3 give 3. The Count check guards Max, which throws on an
                                    // empty sequence. The value is the same on every pass of the
                                    // loop.
                                    RealTimeValue.currentRubberNotify.CurrentRubberMaxSection = scaleFormulaType.listSectionFormulas.Max(sm => sm.Section);
                                }

                                // The section carries the rubber batch counter, while its details
                                // below take CurrentWorkOrder.CurrentBatch, so the two numbers can
                                // differ.
                                sectionFormula.CurrentBatch = RealTimeValue.currentRubberNotify.CurrentRubberBatch;
                                sectionFormula.Section = sf.Section;
                                sectionFormula.Interval = sf.Interval;
                                // This sets rubberMeteringState, which keeps the rubber line's
                                // state apart from the meteringState used by
                                // UpdateCurrentBatchFormula.
                                sectionFormula.rubberMeteringState = MeteringState.DownloadFormula;
                                sectionFormula.listFormulaDetails = new List<FormulaDetail>();
                                foreach (FormulaDetail fd in sf.listFormulaDetails)
                                {
                                    FormulaDetail formulaDetail = new FormulaDetail();
                                    formulaDetail.ConduitNo = fd.ConduitNo;
                                    formulaDetail.ConduitNoSort = fd.ConduitNoSort;
                                    formulaDetail.AreaNo = fd.AreaNo;
                                    formulaDetail.BarrelNo = fd.BarrelNo;
                                    formulaDetail.Batch = fd.Batch;
                                    formulaDetail.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                                    formulaDetail.Drop = fd.Drop;
                                    formulaDetail.FormulaType = fd.FormulaType;
                                    formulaDetail.LineNo = fd.LineNo;
                                    formulaDetail.MaterialNo = fd.MaterialNo;
                                    formulaDetail.MaterialType = fd.MaterialType;
                                    formulaDetail.OverproofDown = fd.OverproofDown;
                                    formulaDetail.OverproofUp = fd.OverproofUp;
                                    formulaDetail.Section = fd.Section;
                                    formulaDetail.Sequence = fd.Sequence;
                                    formulaDetail.Speed = fd.Speed;
                                    formulaDetail.StopValue = fd.StopValue;
                                    formulaDetail.Weight = fd.Weight;
                                    formulaDetail.WorkOrderNo = fd.WorkOrderNo;
                                    // Every detail starts out waiting to be metered.
                                    formulaDetail.materialMeteringState = MaterialMeteringState.WaitMetering;
                                    sectionFormula.listFormulaDetails.Add(formulaDetail);

                                }

                                // Sections are appended, not replaced, so
                                // listRubberSectionFormulaModels collects sections across calls.
                                // Nothing in this method removes them.
                                listRubberSectionFormulaModels.Add(sectionFormula);
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                }
                // Reached both after a batch was queued and when no order matched or the batch
                // limit was already reached. Only a missing type "0" formula or an exception gives
                // false.
                return true;
            }
            catch (Exception ex)
            {
                common.Log.GetIns().WriteErrorLog(ex, common.Log.LogType.DataBase);
                return false;

            }
        }
        /// <summary>
        /// Fills RealTimeValue.processNotify with the mixing steps of one work order, marking its
        /// first and last IN steps and the total TEM mixing time.
        /// </summary>
        private bool UpdateWorkerProcess(string WorkderOrderNo)
        {
            try
            {
              
                WorkOrder workOrder = listWorkOrders.Where(w => w.WorkOrderNo == WorkderOrderNo).FirstOrDefault();
                if (workOrder != null)
                {
                    // The detail list is cleared only when the order is found. Otherwise the
                    // notifier keeps the previous order's steps.
                    RealTimeValue.processNotify.listWorkOrderProcessDetails.Clear();
                    RealTimeValue.processNotify.WorkOrderNo = workOrder.WorkOrderNo;
                    RealTimeValue.processNotify.Batch = workOrder.Batch;
                    // The process view starts from the order's StartBatch, unlike the production
                    // view, which uses CurrentBatch + 1.
                    RealTimeValue.processNotify.CurrentBatch = workOrder.StartBatch;
                    // The first step whose ConfigCode is IN1 or IN0 becomes FirstProcess. The
                    // query below picks the last such step, which is the same step when only one
                    // matches.
                    WorkOrderProcess workOrderProcess = (workOrder.listWorkOrderProcess.Where(configcode => configcode.ConfigCode == "IN1" || configcode.ConfigCode == "IN0").FirstOrDefault());
                    if (workOrderProcess != null)
                    {  
                        RealTimeValue.processNotify.FirstProcess.SN = workOrderProcess.SN;
                        RealTimeValue.processNotify.FirstProcess.StepNo = workOrderProcess.StepNo;
                        RealTimeValue.processNotify.FirstProcess.ConfigCode = workOrderProcess.ConfigCode;
                    }
                    WorkOrderProcess endProcess = (workOrder.listWorkOrderProcess.Where(configcode => configcode.ConfigCode == "IN1" || configcode.ConfigCode == "IN0").LastOrDefault());
                    if (workOrderProcess != null)
                    {
                        RealTimeValue.processNotify.LastProcess.SN = endProcess.SN;
                        RealTimeValue.processNotify.LastProcess.StepNo = endProcess.StepNo;
                        RealTimeValue.processNotify.LastProcess.ConfigCode = endProcess.ConfigCode;
                        // LastProcess.MixingTime is the sum over all steps with ConfigCode TEM, so
                        // steps of 60 and 90 give 150. With no TEM steps, or a sum of 0, it falls
                        // back to 240.
                        if (workOrder.listWorkOrderProcess.Where(configcode => configcode.ConfigCode == ConfigCode.TEM).Count() > 0)
                        {
                            RealTimeValue.processNotify.LastProcess.MixingTime = workOrder.listWorkOrderProcess.Where(configcode => configcode.ConfigCode == ConfigCode.TEM).Sum(mt=>mt.MixingTime);
                            if (workOrder.listWorkOrderProcess.Where(configcode => configcode.ConfigCode == ConfigCode.TEM).Sum(mt=>mt.MixingTime)==0)
                            {
                                RealTimeValue.processNotify.LastProcess.MixingTime = 240;
                            }
                        }
                        else
                        {
                            RealTimeValue.processNotify.LastProcess.MixingTime = 240;
                        }
                    }
                    // ProcessRun is set whenever the order exists, even if no IN step was found.
                    RealTimeValue.processNotify.ProcessRun=true;
                    // Copies every step, in stored order, into a new WorkOrderProcessNotify.
                    foreach (WorkOrderProcess processItem in workOrder.listWorkOrderProcess)
                    {
                        RealTimeValue.processNotify.listWorkOrderProcessDetails.Add(new WorkOrderProcessNotify()
                        {
                            WorkOrderNo=processItem.WorkOrderNo,
                            SN=processItem.SN,
                            StepNo=processItem.StepNo,
                            ConfigCode=processItem.ConfigCode,
                            MixingTime=processItem.MixingTime,
                            ProcessMassage=processItem.ProcessMassage
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                common.Log.GetIns().WriteErrorLog(ex, common.Log.LogType.DataBase);
            }
            // Returns true in every case, including a missing order or a logged exception, so the
            // result cannot signal failure.
            return true;
        }
        /// <summary>
        /// 更新配方明细
        /// </summary>
        public bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            try
            {

                // A null DataSet or one with no tables leaves the order untouched, and the method
                // still returns true.
                DataSet dataset = b_WorkOrder.GetUpdateWorkOrder(strWorkOrderNO);
                if (dataset != null)
                {
                    if (dataset.Tables.Count > 0)
                    {
                        // Only the first table is read, and chFormulaModel turns each of its rows
                        // into a FormulaDetail.
                        List<FormulaDetail> formulaDetailModels = chFormulaModel.ConvertToList(dataset.Tables[0]);
                        // Rows are grouped by their order header fields. Each group rebuilds
                        // listScaleFormulas from scratch, so when the rows carry more than one
                        // header combination, only the last group's formulas remain.
                        var formulaDetailModelsGroup = formulaDetailModels.GroupBy(lw => new { lw.LineNo, lw.BU_Code, lw.WorkOrderNo, lw.Batch, lw.CurrentBatch, lw.StartBatch, lw.FormulaNo });
                        foreach (var formulaDetail in formulaDetailModelsGroup)
                        {
                            // The order is looked up by the argument, not by the group's key. If
                            // it is not in listWorkOrders, the method returns false.
                            WorkOrder workOrder = listWorkOrders.Where(w => w.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                            if (workOrder != null)
                            {
                                workOrder.listScaleFormulas = new List<ScaleFormulaType>();
                                // Only LineNo, WorkOrderNo and Batch of the header are copied
                                // back. FinishBatch, CurrentBatch and StartBatch keep their stored
                                // values.
                                workOrder.LineNo = formulaDetail.Key.LineNo;
                                workOrder.WorkOrderNo = formulaDetail.Key.WorkOrderNo;
                                workOrder.Batch = formulaDetail.Key.Batch;

                                // Second level: one ScaleFormulaType per distinct FormulaType in
                                // the group's rows.
                                var ScaleFormulaGroup = formulaDetail.ToList().GroupBy(ft => new { ft.FormulaType });
                                foreach (var scaleFormulaType in ScaleFormulaGroup)
                                {
                                    ScaleFormulaType scaleFormulaTypeModel = new ScaleFormulaType();
                                    scaleFormulaTypeModel.FormulaType = scaleFormulaType.Key.FormulaType;
                                    scaleFormulaTypeModel.listSectionFormulas = new List<SectionFormula>();
                                    // Third level: one SectionFormula per distinct (Section,
                                    // Interval) pair, so rows with the same section but different
                                    // intervals become separate sections. For example, type "1"
                                    // rows in sections 1 and 2 give one ScaleFormulaType with two
                                    // SectionFormulas.
                                    var sectionFormulaGroup = scaleFormulaType.ToList().GroupBy(se => new { se.Section, se.Interval });
                                    foreach (var sectionFormula in sectionFormulaGroup)
                                    {

                                        SectionFormula sectionFormulaModel = new SectionFormula();
                                        sectionFormulaModel.Section = sectionFormula.Key.Section;
                                        sectionFormulaModel.Interval = sectionFormula.Key.Interval;
                                        sectionFormulaModel.listFormulaDetails = new List<FormulaDetail>();
                                        foreach (FormulaDetail formulaDetailModel in sectionFormula.ToList())
                                        {

                                            // Each row is copied into a new detail. No metering
                                            // state is set here; UpdateCurrentBatchFormula sets it
                                            // on its own copies.
                                            FormulaDetail formulaDetailTemp = new FormulaDetail();
                                            formulaDetailTemp.MaterialNo = formulaDetailModel.MaterialNo;
                                            formulaDetailTemp.Weight = formulaDetailModel.Weight;
                                            formulaDetailTemp.AreaNo = formulaDetailModel.AreaNo;
                                            formulaDetailTemp.BarrelNo = formulaDetailModel.BarrelNo;
                                            formulaDetailTemp.Batch = formulaDetailModel.Batch;
                                            formulaDetailTemp.ConduitNo = formulaDetailModel.ConduitNo;
                                            formulaDetailTemp.ConduitNoSort = formulaDetailModel.ConduitNoSort;
                                            formulaDetailTemp.CurrentBatch = formulaDetailModel.CurrentBatch;
                                            formulaDetailTemp.Drop = formulaDetailModel.Drop;
                                            formulaDetailTemp.FormulaType = formulaDetailModel.FormulaType;
                                            formulaDetailTemp.LineNo = formulaDetailModel.LineNo;
                                            formulaDetailTemp.OverproofDown = formulaDetailModel.OverproofDown;
                                            formulaDetailTemp.OverproofUp = formulaDetailModel.OverproofUp;
                                            formulaDetailTemp.Section = formulaDetailModel.Section;
                                            formulaDetailTemp.Speed = formulaDetailModel.Speed;
                                            formulaDetailTemp.StopValue = formulaDetailModel.StopValue;
                                            formulaDetailTemp.WorkOrderNo = formulaDetailModel.WorkOrderNo;
                                            formulaDetailTemp.Sequence = formulaDetailModel.Sequence;
                                            formulaDetailTemp.BucketNo = formulaDetailModel.BucketNo;
                                            formulaDetailTemp.BucketGroupNo = formulaDetailModel.BucketGroupNo;
                                        
                                            sectionFormulaModel.listFormulaDetails.Add(formulaDetailTemp);
                                        }
                                        scaleFormulaTypeModel.listSectionFormulas.Add(sectionFormulaModel);
                                    }
                                    workOrder.listScaleFormulas.Add(scaleFormulaTypeModel);
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the query, the conversion or the rebuild are logged, and the
                // method returns false. An order rebuilt up to that point keeps its partly filled
                // listScaleFormulas.
                common.Log.GetIns().WriteErrorLog(ex, common.Log.LogType.DataBase);
                return false;

            }
        }

        /// <summary>
        /// Records the finished batch count and the completion flag for the order that is currently
        /// in production.
        /// </summary>
        public bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            try
            {
                WorkOrder workOrder = listWorkOrders.Where(w => w.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (workOrder != null)
                {
                    // Only the order loaded in CurrentWorkOrder can be updated. Any other known
                    // order returns false with nothing changed.
                    if (CurrentWorkOrder.WorkOrderNo != strWorkOrderNO)
                    {
                        return false;
                    }
                    // The count is written to the stored order as well as the current copy, so a
                    // later UpdateCurrentBatchFormula copies the same value. workOrder.FinishBatch
                    // is also the limit that UpdateCurrentBatchRubberFormula checks its rubber
                    // counter against.
                    workOrder.FinishBatch = Batch;
                    workOrder.isComplete = isComplete;
                    CurrentWorkOrder.isComplete = isComplete;
                    CurrentWorkOrder.FinishBatch = Batch;
                    RealTimeValue.currentProductionNotify.Batch = Batch;
                    RealTimeValue.currentRubberNotify.FinishBatch = Batch;
                    // The process view is updated only when it shows this same order.
                    if (RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                    {
                        RealTimeValue.processNotify.Batch = Batch;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Exceptions here return false without being logged, unlike the other methods.
                return false;

            }
        }
    }
}
