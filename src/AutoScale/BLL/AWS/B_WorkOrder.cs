/*
 * Reads and changes work orders for the weighing line. It serves the per-material detail rows the
 * weighing program loads, the plain per-order recipe, the list view, and changes to state, current
 * batch and planned count. The two detail readers share one SELECT (DetailSql) and one ORDER BY
 * (DetailOrder) and differ only in the WHERE clause placed between them. DetailSql must therefore
 * keep its trailing space. AddWorkOrder creates an order in state 1 with CurrentBatch 0; the
 * update methods then move CurrentBatch and OrderState as production runs.
 */
using System;
using System.Data;
using AutoScale.DAL;
using AutoScale.Model;

namespace AutoScale.BLL.AWS
{
    /// <summary>
    /// 工单：配方明细、批次进度、状态（OrderState 1 已下达，2 进行中，3 完成）
    /// </summary>
    public class B_WorkOrder
    {
        /// <summary>
        /// 工单明细：每条工单配方一行，带料桶、管道、排料延时与停止值。
        /// 程序按 (LineNo, WorkOrderNo, Batch, CurrentBatch, StartBatch, FormulaNo) 分工单，按 FormulaType 分秤，按 (Section, Interval) 分段。
        /// 同一秤上放该物料的服务中料桶取 id 最小的一个
        /// </summary>
        private const string DetailSql =
            "SELECT w.`LineNo`, w.WorkOrderNo, w.BU_Code, w.Batch, w.CurrentBatch, w.StartBatch, f.FormulaNo, " +
            "wf.ScaleNo AS FormulaType, wf.StepNo AS Section, IFNULL(br.`Interval`,0) AS `Interval`, wf.Sequence, " +
            "wf.MaterialNo, m.MaterialType, wf.MaterialWeight AS Weight, wf.MaterialWeight AS SetValue, " +
            "b.AreaNo, b.PlcBucketNo AS BarrelNo, b.BucketNo, b.BucketGroup AS BucketGroupNo, CONCAT('NO.', LPAD(c.ChannelNo,2,'0')) AS ConduitNo, c.ChannelNo AS ConduitNoSort, " +
            "wf.Speed1 AS Speed, wf.DropDiff AS `Drop`, wf.Tolerance AS OverproofUp, wf.Tolerance AS OverproofDown, dp.Speed2 AS StopValue " +
            "FROM WorkOrders w JOIN WorkOrderFormula wf ON wf.WorkOrderNo=w.WorkOrderNo " +
            "LEFT JOIN Formulas f ON f.FormulaGUID=w.FormulaGUID " +
            "LEFT JOIN Materials m ON m.MaterialNo=wf.MaterialNo " +
            "LEFT JOIN BlowdownRouting br ON br.FormulaGUID=w.FormulaGUID AND br.StepNo=wf.StepNo AND br.ScaleNo=wf.ScaleNo " +
            "LEFT JOIN Channels c ON c.ChannelType=wf.ScaleNo AND c.BucketID=(SELECT MIN(b2.id) FROM Buckets b2 JOIN Channels c2 ON c2.BucketID=b2.id AND c2.ChannelType=wf.ScaleNo WHERE b2.PartNo=wf.MaterialNo AND b2.InService=1) " +
            "LEFT JOIN Buckets b ON b.id=c.BucketID " +
            "LEFT JOIN DefaultParameters dp ON dp.ScaleNo=wf.ScaleNo ";

        /// <summary>
        /// Placed after the WHERE clause, and its leading space keeps it apart from the condition.
        /// Rows of one order, scale and step arrive next to each other, in Sequence order.
        /// </summary>
        private const string DetailOrder = " ORDER BY w.WorkOrderNo, wf.ScaleNo, wf.StepNo, wf.Sequence";

        /// <summary>
        /// 工单配方及参数：ScaleNo, StepNo, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance
        /// </summary>
        public DataTable GetWorkOrderFormula(string workOrderNo)
        {
            // Reads WorkOrderFormula, the per-order copy, so per-order edits show here and the
            // master formula does not.
            return DbHelper.Query("SELECT ScaleNo, StepNo, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance FROM WorkOrderFormula WHERE WorkOrderNo=@WorkOrderNo ORDER BY ScaleNo, StepNo, Sequence",
                new { WorkOrderNo = workOrderNo });
        }

        /// <summary>
        /// 这些线体未完成（状态 1、2）工单的明细
        /// </summary>
        public DataSet GetWorkOrderEach(string[] lineNos)
        {
            // FIND_IN_SET matches LineNo against the comma-joined list; for example, {"1","3"}
            // becomes "1,3". A null array becomes "", which matches no line and returns empty
            // tables.
            return DbHelper.QuerySet(DetailSql + "WHERE FIND_IN_SET(w.`LineNo`, @LineNos) AND w.OrderState IN (1,2)" + DetailOrder,
                new { LineNos = lineNos == null ? "" : string.Join(",", lineNos) });
        }

        /// <summary>
        /// 同 GetWorkOrderEach（含 BU_Code）
        /// </summary>
        public DataSet GetWorkOrder(string[] lineNos)
        {
            // Alias that returns exactly what GetWorkOrderEach returns.
            return GetWorkOrderEach(lineNos);
        }

        /// <summary>
        /// 一张工单的明细（参数修改后重新读取）
        /// </summary>
        public DataSet GetUpdateWorkOrderEach(string workOrderNo)
        {
            // Same columns and order as GetWorkOrderEach, but for one order in any state, so a
            // finished order is returned too.
            return DbHelper.QuerySet(DetailSql + "WHERE w.WorkOrderNo=@WorkOrderNo" + DetailOrder, new { WorkOrderNo = workOrderNo });
        }

        public DataSet GetUpdateWorkOrder(string workOrderNo)
        {
            // Alias for GetUpdateWorkOrderEach.
            return GetUpdateWorkOrderEach(workOrderNo);
        }

        /// <summary>
        /// 记下刚完成的批次
        /// </summary>
        public bool UpdateWorkOrderFinishBatch(WorkOrderModel model)
        {
            // Sets CurrentBatch to FinishBatchNum instead of adding to it, so the caller passes
            // the absolute batch number. Returns false when no order has that number.
            return DbHelper.Execute("UPDATE WorkOrders SET CurrentBatch=@FinishBatchNum WHERE WorkOrderNo=@WorkOrderNo", model) > 0;
        }

        public bool UpdateWorkOrderState(WorkOrderModel model)
        {
            // Writes whatever state is given without checking the transition; false means no order
            // matched.
            return DbHelper.Execute("UPDATE WorkOrders SET OrderState=@OrderState WHERE WorkOrderNo=@WorkOrderNo", model) > 0;
        }

        /// <summary>
        /// 机台复归：进行中的工单（不给工单号时为全部）回到已下达
        /// </summary>
        public bool UpdateWorkOrderResetState(WorkOrderModel model)
        {
            // Only orders in state 2 go back to state 1. A null or empty WorkOrderNo drops the
            // number filter and resets every running order.
            return DbHelper.Execute("UPDATE WorkOrders SET OrderState=1 WHERE OrderState=2 AND (IFNULL(@WorkOrderNo,'')='' OR WorkOrderNo=@WorkOrderNo)", model) > 0;
        }

        /// <summary>
        /// 工单列表：时间段内建立的工单及所有未完成（状态 1、2）的工单。
        /// WorkOrderNo, LineNo, FormulaNo, FormulaName, Batch, CurrentBatch, OrderState, CreateTime
        /// </summary>
        public DataTable GetWorkOrders(DateTime from, DateTime to)
        {
            // Because of the OR, unfinished orders (states 1 and 2) are listed even when created
            // outside the range. BETWEEN includes both ends.
            return DbHelper.Query(@"SELECT w.WorkOrderNo, w.`LineNo`, f.FormulaNo, f.FormulaName, w.Batch, w.CurrentBatch, w.OrderState, w.CreateTime
FROM WorkOrders w LEFT JOIN Formulas f ON f.FormulaGUID = w.FormulaGUID
WHERE w.CreateTime BETWEEN @From AND @To OR w.OrderState IN (1, 2)
ORDER BY w.CreateTime, w.WorkOrderNo",
                new { From = from, To = to });
        }

        public bool IsWorkOrderExist(string workOrderNo)
        {
            // COUNT(*) always returns one number, so the conversion never sees null.
            return Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM WorkOrders WHERE WorkOrderNo = @WorkOrderNo", new { WorkOrderNo = workOrderNo })) > 0;
        }

        /// <summary>
        /// 下达工单：状态 1（等待），从第 1 车开始，配方明细复制为工单配方
        /// </summary>
        public void AddWorkOrder(string workOrderNo, string formulaGuid, string lineNo, int batch)
        {
            // Sends two statements as one command: first the order row, then a copy of the
            // formula's entries under the new order number. StartBatch 1 with CurrentBatch 0 means
            // no batch is finished yet, and BU_Code starts empty.
            DbHelper.Execute(@"INSERT INTO WorkOrders (WorkOrderNo, FormulaGUID, `LineNo`, BU_Code, Batch, StartBatch, CurrentBatch, OrderState, CreateTime)
VALUES (@WorkOrderNo, @FormulaGUID, @LineNo, '', @Batch, 1, 0, 1, NOW());
INSERT INTO WorkOrderFormula (WorkOrderNo, FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance)
SELECT @WorkOrderNo, FormulaGUID, ScaleNo, StepNo, Sequence, MaterialNo, MaterialWeight, Speed1, DropDiff, Tolerance
FROM FormulaEntries WHERE FormulaGUID = @FormulaGUID ORDER BY ScaleNo, StepNo, Sequence;",
                new { WorkOrderNo = workOrderNo, FormulaGUID = formulaGuid, LineNo = lineNo, Batch = batch });
        }

        /// <summary>
        /// 修改计划车数
        /// </summary>
        public void UpdateWorkOrderBatch(string workOrderNo, int batch)
        {
            // Changes only the planned count. CurrentBatch and state stay as they are, so a count
            // below CurrentBatch is accepted.
            DbHelper.Execute("UPDATE WorkOrders SET Batch = @Batch WHERE WorkOrderNo = @WorkOrderNo", new { WorkOrderNo = workOrderNo, Batch = batch });
        }
    }
}
