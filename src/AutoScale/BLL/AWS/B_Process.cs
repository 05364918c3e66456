/*
 * Reads mixer process steps for work orders, and stores and queries per-batch process data.
 * Process steps come from each work order's formula, with message text in the requested language.
 * Collected values are grouped into batches by work order and batch number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AutoScale.DAL;
using AutoScale.Model.AWS;

namespace AutoScale.BLL.AWS
{
    /// <summary>
    /// 密炼工艺
    /// </summary>
    public class B_Process
    {
        /// <summary>
        /// 这些工单的工艺步骤，ProcessMassage 为 language 的说明文字；按工单、SN 排序
        /// </summary>
        public DataSet GetWorkOrderMixerProcess(string[] workOrderNos, string language)
        {
            // The array is joined into one comma list for FIND_IN_SET, and a null array becomes
            // '', which matches no work order. The message join is LEFT, so steps without text in
            // that language return ProcessMassage as null.
            return DbHelper.QuerySet(
                "SELECT w.WorkOrderNo, p.SN, p.StepNo, p.ConfigCode, p.`Condition`, p.MixingTime, p.Temperature, p.Pressure, p.Speed, p.DownTime, p.UpTime, " +
                "p.TippingBucketTime, p.Type, pm.ProcessMassage, p.MaterialCode, p.IsMixEnd " +
                "FROM WorkOrders w JOIN MixerProcess p ON p.FormulaGUID=w.FormulaGUID " +
                "LEFT JOIN ProcessMessages pm ON pm.ConfigCode=p.ConfigCode AND pm.Language=@Language " +
                "WHERE FIND_IN_SET(w.WorkOrderNo, @WorkOrderNos) ORDER BY w.WorkOrderNo, p.SN",
                new { WorkOrderNos = workOrderNos == null ? "" : string.Join(",", workOrderNos), Language = language });
        }

        /// <summary>
        /// 同 GetWorkOrderMixerProcess
        /// </summary>
        public DataSet GetWorkOrderProcess(string[] workOrderNos, string language)
        {
            // Same query and same result; only the name differs.
            return GetWorkOrderMixerProcess(workOrderNos, language);
        }

        /// <summary>
        /// 工艺过程数据（压力、转速、温度、功率、电流）。本库即 MariaDB，useMysql 不另选目标
        /// </summary>
        public void AddProcessDataCollection(List<ProcessDataCollectionModel> list, bool useMysql)
        {
            // One insert runs per list item. CollectTime is the database's NOW() at insert time,
            // not a value taken from the model.
            DbHelper.ExecuteEach("INSERT INTO ProcessDataCollection (WorkOrderNo, Batch, LineID, MachineType, ProcessType, AttributeID, AttributeName, AttributeValue, CollectTime) " +
                "VALUES (@WorkOrderNo, @Batch, @LineID, @MachineType, @ProcessType, @AttributeID, @AttributeName, @AttributeValue, NOW())", list);
        }

        /// <summary>
        /// 有过程数据的车次：WorkOrderNo, Batch, StartTime（第一笔采集时间），工单空白为全部
        /// </summary>
        public DataTable GetProcessDataBatches(string workOrderNo, DateTime from, DateTime to)
        {
            // BETWEEN includes both ends, and StartTime is each batch's earliest collection time.
            // Pass '' for all work orders: null makes both tests unknown and returns no rows.
            return DbHelper.Query(@"SELECT WorkOrderNo, Batch, MIN(CollectTime) AS StartTime FROM ProcessDataCollection
WHERE CollectTime BETWEEN @From AND @To AND (@WorkOrderNo = '' OR WorkOrderNo = @WorkOrderNo)
GROUP BY WorkOrderNo, Batch
ORDER BY StartTime",
                new { From = from, To = to, WorkOrderNo = workOrderNo });
        }

        /// <summary>
        /// 一车的过程数据：AttributeID, AttributeName, AttributeValue, CollectTime，按采集时间
        /// </summary>
        public DataTable GetProcessDataCollection(string workOrderNo, int batch)
        {
            // id breaks ties between equal timestamps, keeping insertion order.
            return DbHelper.Query(@"SELECT AttributeID, AttributeName, AttributeValue, CollectTime FROM ProcessDataCollection
WHERE WorkOrderNo = @WorkOrderNo AND Batch = @Batch
ORDER BY CollectTime, id",
                new { WorkOrderNo = workOrderNo, Batch = batch });
        }
    }
}
