/*
 * Turns flat formula-detail rows into a tree of work orders, scale formula types and sections,
 * then attaches process steps to those orders by number. GroupWorkOrders must run first, because
 * GroupWorkOrderProcess only fills orders already in the list it receives. Each level is built
 * with LINQ GroupBy, which keeps groups in the order their first row appears and keeps rows in
 * input order. Detail rows are copied into new FormulaDetail objects rather than shared with the
 * input list.
 */
using System.Collections.Generic;
using System.Linq;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 工单明细行（B_WorkOrder 工单查询，每行一种物料）分组成工单：按 (LineNo, BU_Code, WorkOrderNo, Batch,
    /// CurrentBatch, StartBatch, FormulaNo) 分工单，按 FormulaType 分磅，按 (Section, Interval) 分段
    /// </summary>
    public static class WorkOrderGroup
    {
        /// <summary>
        /// Example: rows for one order with FormulaType P, P, L and sections 1, 2, 1 at one
        /// interval give one WorkOrder with two ScaleFormulaType entries. The P entry holds
        /// sections 1 and 2, and the L entry holds section 1. An empty list gives an empty result,
        /// and a null list makes GroupBy throw.
        /// </summary>
        public static List<WorkOrder> GroupWorkOrders(List<FormulaDetail> listFormulaDetails)
        {
            List<WorkOrder> listWorkOrders = new List<WorkOrder>();
            // All seven key fields must match for rows to share a work order. Rows with the same
            // WorkOrderNo that differ in, for example, CurrentBatch or FormulaNo become separate
            // WorkOrder objects with the same number.
            var wos = listFormulaDetails.GroupBy(line => new { line.LineNo, line.BU_Code, line.WorkOrderNo, line.Batch, line.CurrentBatch, line.StartBatch, line.FormulaNo });
            foreach (var item in wos)
            {
                WorkOrder newWorkOrder = new WorkOrder();
                newWorkOrder.LineNo = item.Key.LineNo;
                newWorkOrder.BU_Code = item.Key.BU_Code;
                newWorkOrder.WorkOrderNo = item.Key.WorkOrderNo;
                newWorkOrder.FormulaNo = item.Key.FormulaNo;
                newWorkOrder.Batch = item.Key.Batch;
                // Every order built here starts with FinishBatch equal to Batch and isComplete
                // true, and RubberCurrentBatch takes the same value as CurrentBatch.
                newWorkOrder.FinishBatch = item.Key.Batch;
                newWorkOrder.isComplete = true;
                newWorkOrder.CurrentBatch = item.Key.CurrentBatch;
                newWorkOrder.RubberCurrentBatch = item.Key.CurrentBatch;
                newWorkOrder.StartBatch = item.Key.StartBatch;
                //首先按照配方类型区分
                foreach (var itemType in item.GroupBy(line => line.FormulaType))
                {
                    ScaleFormulaType newScaleFormulaType = new ScaleFormulaType();
                    newScaleFormulaType.FormulaType = itemType.Key;
                    //然后按照段数区分
                    foreach (var itemSection in itemType.GroupBy(line => new { line.Section, line.Interval }))
                    {
                        // Section and Interval form the key together, so two rows with the same
                        // Section but a different Interval go into separate SectionFormula
                        // entries.
                        SectionFormula newSectionFormula = new SectionFormula();
                        newSectionFormula.Section = itemSection.Key.Section;
                        newSectionFormula.Interval = itemSection.Key.Interval;
                        //段数中的配方细节
                        foreach (FormulaDetail itemDetail in itemSection)
                        {
                            // Properties outside this initializer, such as BU_Code, FormulaNo,
                            // StartBatch, Interval and Content, are not copied and keep whatever a
                            // new FormulaDetail holds.
                            newSectionFormula.listFormulaDetails.Add(new FormulaDetail
                            {
                                MaterialNo = itemDetail.MaterialNo,
                                MaterialType = itemDetail.MaterialType,
                                Weight = itemDetail.Weight,
                                AreaNo = itemDetail.AreaNo,
                                BarrelNo = itemDetail.BarrelNo,
                                Batch = itemDetail.Batch,
                                ConduitNo = itemDetail.ConduitNo,
                                ConduitNoSort = itemDetail.ConduitNoSort,
                                CurrentBatch = itemDetail.CurrentBatch,
                                Drop = itemDetail.Drop,
                                FormulaType = itemDetail.FormulaType,
                                LineNo = itemDetail.LineNo,
                                OverproofDown = itemDetail.OverproofDown,
                                OverproofUp = itemDetail.OverproofUp,
                                Section = itemDetail.Section,
                                Speed = itemDetail.Speed,
                                StopValue = itemDetail.StopValue,
                                WorkOrderNo = itemDetail.WorkOrderNo,
                                Sequence = itemDetail.Sequence,
                                BucketNo = itemDetail.BucketNo,
                                BucketGroupNo = itemDetail.BucketGroupNo
                            });
                        }
                        newScaleFormulaType.listSectionFormulas.Add(newSectionFormula);
                    }
                    newWorkOrder.listScaleFormulas.Add(newScaleFormulaType);
                }
                listWorkOrders.Add(newWorkOrder);
            }
            return listWorkOrders;
        }

        /// <summary>
        /// 工艺步骤按工单号挂到工单上（没有对应工单的步骤略过）
        /// </summary>
        public static void GroupWorkOrderProcess(List<WorkOrder> listWorkOrders, List<WorkOrderProcess> listWorkOrderProcess)
        {
            // Steps are grouped by WorkOrderNo alone, so all steps with one number go to a single
            // order whatever its batch fields are.
            foreach (var item in listWorkOrderProcess.GroupBy(line => line.WorkOrderNo))
            {
                // Only the first order with a matching number gets the steps. Later orders with
                // the same number, which GroupWorkOrders produces when other key fields differ,
                // keep their current process list.
                WorkOrder woFind = listWorkOrders.Where(wn => wn.WorkOrderNo == item.Key).FirstOrDefault();
                if (woFind != null)
                {
                    // The order's list is replaced, not appended to. The copies leave BatchIndex,
                    // IsMixEnd and SubBatchNumberID at their defaults.
                    woFind.listWorkOrderProcess = item.Select(itemDetail => new WorkOrderProcess
                    {
                        WorkOrderNo = itemDetail.WorkOrderNo,
                        SN = itemDetail.SN,
                        StepNo = itemDetail.StepNo,
                        ConfigCode = itemDetail.ConfigCode,
                        MixingTime = itemDetail.MixingTime,
                        ProcessMassage = itemDetail.ProcessMassage
                    }).ToList();
                }
            }
        }
    }
}
