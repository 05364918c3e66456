/*
 * Read-only report queries over weighing, recheck, alarm and stock-adjustment records, each with
 * optional filters. Most text filters are switched off by an empty string, and every date range
 * includes both of its ends.
 */
using System;
using System.Data;
using AutoScale.DAL;

namespace AutoScale.BLL.AWS
{
    /// <summary>
    /// 报表查询
    /// </summary>
    public class B_Reports
    {
        /// <summary>
        /// 分次称量记录；工单号、配方编号为空时不限，notShowRubber 时不含胶料秤（ScaleNo "0"）
        /// </summary>
        public DataTable GetFractionalWeighingRecord(string workOrderNo, DateTime? from, DateTime? to, string formulaCode, bool notShowRubber)
        {
            // Null strings become '' and null dates become DBNull, so the IS NULL tests turn that
            // bound off; NotShowRubber false sends 0, which skips the scale test. The scale test
            // uses IFNULL, so records with no ScaleNo still appear when rubber is hidden. Records
            // whose work order or formula is missing have a null FormulaCode and drop out once a
            // formula code is given.
            return DbHelper.Query(
                "SELECT r.WorkOrderNo, f.FormulaNo AS FormulaCode, r.Batch, r.ScaleNo, r.StepNo, r.MaterialNo, r.WeighingValue, r.MeasurementIndex, r.WeighingTime " +
                "FROM WeighingRecords r LEFT JOIN WorkOrders w ON w.WorkOrderNo=r.WorkOrderNo LEFT JOIN Formulas f ON f.FormulaGUID=w.FormulaGUID " +
                "WHERE (@WorkOrderNo='' OR r.WorkOrderNo=@WorkOrderNo) AND (@FormulaCode='' OR f.FormulaNo=@FormulaCode) " +
                "AND (@From IS NULL OR r.WeighingTime>=@From) AND (@To IS NULL OR r.WeighingTime<=@To) AND (@NotShowRubber=0 OR IFNULL(r.ScaleNo,'')<>'0') " +
                "ORDER BY r.WeighingTime, r.id",
                new
                {
                    WorkOrderNo = workOrderNo ?? "",
                    FormulaCode = formulaCode ?? "",
                    From = (object)from ?? DBNull.Value,
                    To = (object)to ?? DBNull.Value,
                    NotShowRubber = notShowRubber
                });
        }

        /// <summary>
        /// 异常类别：AlarmGroup, GroupDescription（含 'ALL' 全部）
        /// </summary>
        public DataTable GetAlarmGroup()
        {
            // AlarmGroup<>'ALL' is 0 for the ALL row, so that row sorts first and the rest follow
            // by name.
            return DbHelper.Query("SELECT AlarmGroup, GroupDescription FROM AlarmGroups ORDER BY AlarmGroup<>'ALL', AlarmGroup");
        }

        /// <summary>
        /// Both bounds are inclusive, and alarmGroup 'ALL' turns the group filter off.
        /// </summary>
        public DataTable GetAlarmLog(DateTime from, DateTime to, string alarmGroup)
        {
            return DbHelper.Query(
                "SELECT AlarmGroup, AlarmTime, AlarmCode, AlarmMsg, Notes FROM AlarmLog WHERE AlarmTime>=@From AND AlarmTime<=@To AND (@AlarmGroup='ALL' OR AlarmGroup=@AlarmGroup) ORDER BY AlarmTime",
                new { From = from, To = to, AlarmGroup = alarmGroup });
        }

        /// <summary>
        /// 称重记录（最终称重值）：WorkOrderNo, Batch, ScaleNo, StepNo, MaterialNo, PartName, BucketNo, WeighingValue, WeighingTime。工单/原料空白为全部
        /// </summary>
        public DataTable GetWeighingRecord(string workOrderNo, DateTime from, DateTime to, string materialNo)
        {
            // RecordType 1 selects final values only; the LEFT JOIN keeps records whose material
            // is missing, with PartName null.
            return DbHelper.Query(@"SELECT w.WorkOrderNo, w.Batch, w.ScaleNo, w.StepNo, w.MaterialNo, m.PartName, w.BucketNo, w.WeighingValue, w.WeighingTime
FROM WeighingRecords w LEFT JOIN Materials m ON m.MaterialNo = w.MaterialNo
WHERE w.RecordType = 1 AND w.WeighingTime BETWEEN @From AND @To
  AND (@WorkOrderNo = '' OR w.WorkOrderNo = @WorkOrderNo) AND (@MaterialNo = '' OR w.MaterialNo = @MaterialNo)
ORDER BY w.WeighingTime, w.id",
                new { From = from, To = to, WorkOrderNo = workOrderNo, MaterialNo = materialNo });
        }

        /// <summary>
        /// 称重检查记录：WorkOrderNo, Batch, ScaleNo, StepNo, WeighingValue, RecheckTime
        /// </summary>
        public DataTable GetWeighingRecheckRecord(string workOrderNo, DateTime from, DateTime to)
        {
            // Pass '' rather than null for all work orders; with null the work-order filter
            // matches nothing.
            return DbHelper.Query(@"SELECT WorkOrderNo, Batch, ScaleNo, StepNo, WeighingValue, RecheckTime FROM WeighingRecheckRecords
WHERE RecheckTime BETWEEN @From AND @To AND (@WorkOrderNo = '' OR WorkOrderNo = @WorkOrderNo)
ORDER BY RecheckTime, id",
                new { From = from, To = to, WorkOrderNo = workOrderNo });
        }

        /// <summary>
        /// 原料消耗统计：时间段内每种原料的称量次数与消耗量（最终称重值之和）
        /// </summary>
        public DataTable GetMaterialConsumption(DateTime from, DateTime to, string materialNo)
        {
            // COUNT(*) counts final-value records per material. Because PartName is in the GROUP
            // BY, a material missing from Materials still forms its own row.
            return DbHelper.Query(@"SELECT w.MaterialNo, m.PartName, COUNT(*) AS WeighingTimes, SUM(w.WeighingValue) AS ConsumptionQty
FROM WeighingRecords w LEFT JOIN Materials m ON m.MaterialNo = w.MaterialNo
WHERE w.RecordType = 1 AND w.WeighingTime BETWEEN @From AND @To AND (@MaterialNo = '' OR w.MaterialNo = @MaterialNo)
GROUP BY w.MaterialNo, m.PartName
ORDER BY w.MaterialNo",
                new { From = from, To = to, MaterialNo = materialNo });
        }

        /// <summary>
        /// 原料用量盘存：时间段内每种原料的入料量（AdjustFlag 1）、用量（称重）、调整量（AdjustFlag -1），及料槽当前存量
        /// </summary>
        public DataTable GetMaterialStoring(DateTime from, DateTime to, string materialNo)
        {
            // Each column is a separate subquery, so every selected material appears even with no
            // activity, shown as zeros. Adjustment Qty is summed per flag without sign: inflows of
            // 100 and 40 give StorageQty 140. StockQty is the current bucket total and ignores the
            // date range.
            return DbHelper.Query(@"SELECT m.MaterialNo, m.PartName,
  (SELECT IFNULL(SUM(a.Qty), 0) FROM BucketStockAdjustment a WHERE a.MaterialNo = m.MaterialNo AND a.AdjustFlag = 1 AND a.AdjustTime BETWEEN @From AND @To) AS StorageQty,
  (SELECT IFNULL(SUM(w.WeighingValue), 0) FROM WeighingRecords w WHERE w.MaterialNo = m.MaterialNo AND w.RecordType = 1 AND w.WeighingTime BETWEEN @From AND @To) AS ConsumptionQty,
  (SELECT IFNULL(SUM(a.Qty), 0) FROM BucketStockAdjustment a WHERE a.MaterialNo = m.MaterialNo AND a.AdjustFlag = -1 AND a.AdjustTime BETWEEN @From AND @To) AS AdjustQty,
  (SELECT IFNULL(SUM(b.Qty), 0) FROM Buckets b WHERE b.PartNo = m.MaterialNo) AS StockQty
FROM Materials m
WHERE (@MaterialNo = '' OR m.MaterialNo = @MaterialNo)
ORDER BY m.MaterialNo",
                new { From = from, To = to, MaterialNo = materialNo });
        }
    }
}
