/*
 * Turns the flat rows of formula details into a three-level tree of work orders, scale formulas
 * and section formulas, using nested LINQ grouping. The scale classes later walk and change this
 * tree. Each section starts in DownloadFormula and holds its own copies of the detail rows, so
 * later changes to states or actual values leave the input rows untouched.
 */
using System.Collections.Generic;
using System.Linq;

namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// 工单明细行（B_WorkOrder 工单查询，每行一种物料）分组成工单：按 (LineNo, BU_Code, WorkOrderNo, Batch,
    /// CurrentBatch, StartBatch, FormulaNo) 分工单，按 FormulaType 分磅（1~3 自动排料，其它手动排料），
    /// 按 (Section, Interval) 分段
    /// </summary>
    public static class WorkOrderModelGroup
    {
        /// <summary>
        /// Work orders, scales and sections come out in the order in which their key first appears
        /// in the input, since GroupBy keeps that order. An empty input gives an empty list, and a
        /// null list throws ArgumentNullException.
        /// </summary>
        public static List<WorkOrderModel> GroupWorkOrders(List<FormulaDetailModel> listFormulaDetails)
        {
            List<WorkOrderModel> listWorkOrders = new List<WorkOrderModel>();
            // The anonymous key compares all seven members by value. Rows that differ only in
            // CurrentBatch, e.g. 3 and 4, therefore become two work orders with the same
            // WorkOrderNo.
            var wos = listFormulaDetails.GroupBy(line => new { line.LineNo, line.BU_Code, line.WorkOrderNo, line.Batch, line.CurrentBatch, line.StartBatch, line.FormulaNo });
            foreach (var item in wos)
            {
                WorkOrderModel newWorkOrder = new WorkOrderModel();
                newWorkOrder.LineNo = item.Key.LineNo;
                newWorkOrder.BU_Code = item.Key.BU_Code;
                newWorkOrder.WorkOrderNo = item.Key.WorkOrderNo;
                newWorkOrder.FormulaNo = item.Key.FormulaNo;
                newWorkOrder.Batch = item.Key.Batch;
                newWorkOrder.FinishBatch = item.Key.Batch;
                newWorkOrder.isComplete = true;
                newWorkOrder.CurrentBatch = item.Key.CurrentBatch;
                // All three batch counters start from the row's CurrentBatch.
                newWorkOrder.CurrentRubberBatch = item.Key.CurrentBatch;
                newWorkOrder.CurrentProcessBatch = item.Key.CurrentBatch;
                newWorkOrder.StartBatch = item.Key.StartBatch;
                //首先按照配方类型区分
                foreach (var itemType in item.GroupBy(line => line.FormulaType))
                {
                    ScaleFormulaModel newScaleFormula = new ScaleFormulaModel();
                    newScaleFormula.FormulaType = itemType.Key;
                    // Only the exact strings "1", "2" and "3" select automatic discharge; null,
                    // "4" or " 1" with a space all fall to manual.
                    switch (itemType.Key)
                    {
                        case "1":
                        case "2":
                        case "3":
                            newScaleFormula.ScaleFormulaType = ScaleFormulaTypeEnum.AutoDischarge;
                            break;
                        default:
                            newScaleFormula.ScaleFormulaType = ScaleFormulaTypeEnum.ManualDischarge;
                            break;
                    }
                    //然后按照段数区分
                    foreach (var itemSection in itemType.GroupBy(line => new { line.Section, line.Interval }))
                    {
                        SectionFormulaModel newSectionFormula = new SectionFormulaModel();
                        newSectionFormula.WorkOrderNo = item.Key.WorkOrderNo;
                        newSectionFormula.FormulaNo = item.Key.FormulaNo;
                        newSectionFormula.CurrentBatch = item.Key.CurrentBatch;
                        newSectionFormula.Section = itemSection.Key.Section;
                        newSectionFormula.Interval = itemSection.Key.Interval;
                        // Every new section starts as DownloadFormula, which the scale classes
                        // treat as waiting to be weighed.
                        newSectionFormula.meteringState = MeteringStateEnum.DownloadFormula;
                        //段数中的配方细节
                        foreach (FormulaDetailModel itemDetail in itemSection)
                        {
                            // Each detail is copied into a new object, so state later written to
                            // the copies does not reach the input rows. ActualValue starts at 0
                            // and OriginalWeight keeps the set value. StartBatch, FormulaNo,
                            // BU_Code and Interval are not copied and stay at their defaults.
                            newSectionFormula.listFormulaDetails.Add(new FormulaDetailModel
                            {
                                LineNo = itemDetail.LineNo,
                                WorkOrderNo = itemDetail.WorkOrderNo,
                                Batch = itemDetail.Batch,
                                CurrentBatch = itemDetail.CurrentBatch,
                                FormulaType = itemDetail.FormulaType,
                                Section = itemDetail.Section,
                                Sequence = itemDetail.Sequence,
                                MaterialNo = itemDetail.MaterialNo,
                                SetValue = itemDetail.SetValue,
                                OriginalWeight = itemDetail.SetValue,
                                AreaNo = itemDetail.AreaNo,
                                BarrelNo = itemDetail.BarrelNo,
                                BucketNo = itemDetail.BucketNo,
                                BucketGroupNo = itemDetail.BucketGroupNo,
                                ConduitNo = itemDetail.ConduitNo,
                                ConduitNoSort = itemDetail.ConduitNoSort,
                                Speed = itemDetail.Speed,
                                Drop = itemDetail.Drop,
                                OverproofUp = itemDetail.OverproofUp,
                                OverproofDown = itemDetail.OverproofDown,
                                StopValue = itemDetail.StopValue
                            });
                        }
                        newScaleFormula.listSectionFormulas.Add(newSectionFormula);
                    }
                    newWorkOrder.listScaleFormulas.Add(newScaleFormula);
                }
                listWorkOrders.Add(newWorkOrder);
            }
            return listWorkOrders;
        }
    }
}
