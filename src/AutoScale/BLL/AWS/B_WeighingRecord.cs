/*
 * Writes production history for the weighing line to the database through DbHelper and reads back
 * one batch's parameters. The history covers final weights, single measurements, barcode rows,
 * rechecks, batch completions, collected machine values, machine state, discharge temperatures and
 * man-hour start and end. Each method sends a fixed parameterised statement, and DbHelper binds
 * the model's public properties by name to the matching @ parameters. Methods that take a list
 * insert every item inside one transaction through ExecuteEach. Timestamps come from the
 * database's NOW(), not from the caller. AddManHours opens a man-hour row, UpdateManHours closes
 * it, and abc reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AutoScale.DAL;
using AutoScale.Model.AWS;

namespace AutoScale.BLL.AWS
{
    /// <summary>
    /// 生产记录：称量、重检、批次完成、数据采集、工时
    /// </summary>
    public class B_WeighingRecord
    {
        /// <summary>
        /// Created on first use by GetIns and shared after that.
        /// </summary>
        private static B_WeighingRecord ins;
        private static readonly object locker = new object();

        public static B_WeighingRecord GetIns()
        {
            // The lock is taken on every call, not just the first, so two threads can never each
            // create an instance.
            lock (locker)
            {
                if (ins == null) ins = new B_WeighingRecord();
                return ins;
            }
        }

        /// <summary>
        /// 批次参数（机台、配方、批次开始时间）；没有该批工时记录时为 null
        /// </summary>
        public ScaleParameter abc(string workOrderNo, string buCode, int batch)
        {
            // Takes the newest ManHours row (highest id) for this work order and batch. A null or
            // empty buCode drops the Corp filter, so rows of any company match. The formula join
            // is a LEFT JOIN, so the row is still returned when the formula is missing; the
            // formula fields then read as empty strings, because DBNull.ToString() gives "".
            DataTable dt = DbHelper.Query(
                "SELECT h.MachineID, f.FormulaNo, f.FormulaName, f.SpecCode, h.Batch, h.StartTime FROM ManHours h " +
                "JOIN WorkOrders w ON w.WorkOrderNo=h.WorkOrderNo LEFT JOIN Formulas f ON f.FormulaGUID=w.FormulaGUID " +
                "WHERE h.WorkOrderNo=@WorkOrderNo AND h.Batch=@Batch AND (IFNULL(@Corp,'')='' OR h.Corp=@Corp) ORDER BY h.id DESC LIMIT 1",
                new { WorkOrderNo = workOrderNo, Batch = batch, Corp = buCode });
            if (dt.Rows.Count == 0) return null;
            DataRow r = dt.Rows[0];
            // MachineID fills both EquipNo and InternalMixerNO. StartTime comes from the row that
            // AddManHours stamped with NOW().
            return new ScaleParameter
            {
                EquipNo = r["MachineID"].ToString(),
                InternalMixerNO = r["MachineID"].ToString(),
                FormulaNo = r["FormulaNo"].ToString(),
                FormulaName = r["FormulaName"].ToString(),
                SpecCode = r["SpecCode"].ToString(),
                Batch = Convert.ToInt32(r["Batch"]),
                AddTime = Convert.ToDateTime(r["StartTime"])
            };
        }

        public void AddWorkOrderCompletion(WorkOrderCompletionModel model)
        {
            // The model supplies only work order, batch and total batch weight; the database
            // stamps CompleteTime.
            DbHelper.Execute("INSERT INTO WorkOrderCompletions (WorkOrderNo, Batch, BatchWeight, CompleteTime) VALUES (@WorkOrderNo, @Batch, @BatchWeight, NOW())", model);
        }

        /// <summary>
        /// Shared head of the three WeighingRecords inserts. Each caller appends the values for
        /// MeasurementIndex, IsLastMeter, RecordType and WeighingTime, plus the closing
        /// parenthesis. RecordType is 1 for final weights, 2 for single measurements and 3 for
        /// rubber barcode rows.
        /// </summary>
        private const string InsertWeighing =
            "INSERT INTO WeighingRecords (WorkOrderNo, Batch, ScaleNo, StepNo, AreaNo, BucketNo, BucketGroupNo, ChannelNo, MaterialNo, WeighingValue, MeasurementIndex, IsLastMeter, RecordType, WeighingTime) " +
            "VALUES (@WorkOrderNo, @Batch, @ScaleNo, @StepNo, @AreaNo, @BucketNo, @BucketGroupNo, @ChannelNo, @MaterialNo, @WeighingValue, ";

        /// <summary>
        /// 一段/一批各管道的最终称量
        /// </summary>
        public void AddWeighingRecord(List<WeighingRecordModel> list)
        {
            // Final weights store no measurement index or last flag. The whole list goes in one
            // transaction, so if one row fails, none of the rows are stored.
            DbHelper.ExecuteEach(InsertWeighing + "NULL, NULL, 1, NOW())", list);
        }

        /// <summary>
        /// 一次计量（第几次、是否最后一次）
        /// </summary>
        public void AddRealTimeWeighingRecord(WeighingRecordModel model)
        {
            // Only this variant stores the measurement index and the last-measurement flag, under
            // RecordType 2. The flag is bound from the model property isLastMeter.
            DbHelper.Execute(InsertWeighing + "@MeasurementIndex, @isLastMeter, 2, NOW())", model);
        }

        /// <summary>
        /// 胶料秤条码记录
        /// </summary>
        public void AddRubberBarcode(WeighingRecordModel model)
        {
            // Stored in the same table as RecordType 3, with no measurement index or flag.
            DbHelper.Execute(InsertWeighing + "NULL, NULL, 3, NOW())", model);
        }

        public void AddWeighingRecheckRecord(List<WeighingRecheckRecordModel> list)
        {
            // All rechecks in the list are written in one transaction, and the database stamps
            // RecheckTime.
            DbHelper.ExecuteEach("INSERT INTO WeighingRecheckRecords (WorkOrderNo, Batch, ScaleNo, StepNo, WeighingValue, RecheckTime) VALUES (@WorkOrderNo, @Batch, @ScaleNo, @StepNo, @WeighingValue, NOW())", list);
        }

        /// <summary>
        /// 采集值记入历史
        /// </summary>
        public void AddDataCollection(List<DataCollectionModel> list)
        {
            // Adds history rows and never overwrites. The same attribute therefore gathers one row
            // per call, unlike UpdateDataCollection.
            DbHelper.ExecuteEach("INSERT INTO DataCollection (WorkOrderNo, Batch, LineID, MachineType, AttributeID, AttributeName, AttributeValue, CollectTime) VALUES (@WorkOrderNo, @Batch, @LineID, @MachineType, @AttributeID, @AttributeName, @AttributeValue, NOW())", list);
        }

        /// <summary>
        /// 每个 (LineID, MachineType, AttributeID) 只留最新值
        /// </summary>
        public void UpdateDataCollection(List<DataCollectionModel> list)
        {
            // When the insert collides with an existing key, ON DUPLICATE KEY replaces the stored
            // name, value, order, batch and time, so the table keeps only the latest value per
            // key. A null AttributeID is stored as '', because NULLs never collide in a MariaDB
            // unique key.
            DbHelper.ExecuteEach(
                "INSERT INTO DataCollectionRealTime (LineID, MachineType, AttributeID, AttributeName, AttributeValue, WorkOrderNo, Batch, UpdateTime) VALUES (@LineID, @MachineType, IFNULL(@AttributeID,''), @AttributeName, @AttributeValue, @WorkOrderNo, @Batch, NOW()) " +
                "ON DUPLICATE KEY UPDATE AttributeName=VALUES(AttributeName), AttributeValue=VALUES(AttributeValue), WorkOrderNo=VALUES(WorkOrderNo), Batch=VALUES(Batch), UpdateTime=VALUES(UpdateTime)",
                list);
        }

        /// <summary>
        /// 机台 (LineID, MachineType) 的状态（AttributeValue）
        /// </summary>
        public void UpdateMachineState(DataCollectionModel model)
        {
            // Uses the same upsert pattern per machine: only the latest state value and its update
            // time are kept.
            DbHelper.Execute("INSERT INTO MachineState (LineID, MachineType, AttributeValue, UpdateTime) VALUES (@LineID, @MachineType, @AttributeValue, NOW()) " +
                "ON DUPLICATE KEY UPDATE AttributeValue=VALUES(AttributeValue), UpdateTime=VALUES(UpdateTime)", model);
        }

        /// <summary>
        /// 排胶温度
        /// </summary>
        public void AddRubberTemperature(List<DataCollectionModel> list)
        {
            // Uses only WorkOrderNo, Batch, LineID and DischargeTemp from each item; the attribute
            // fields are ignored.
            DbHelper.ExecuteEach("INSERT INTO RubberTemperature (WorkOrderNo, Batch, LineID, DischargeTemp, RecordTime) VALUES (@WorkOrderNo, @Batch, @LineID, @DischargeTemp, NOW())", list);
        }

        /// <summary>
        /// 批次开始：开一笔工时
        /// </summary>
        public void AddManHours(ManHours model)
        {
            // Opens a man-hour row with a StartTime and a NULL EndTime. UpdateManHours later
            // closes it, and abc reads it back.
            DbHelper.Execute("INSERT INTO ManHours (WorkOrderNo, Corp, MachineID, Batch, StartTime) VALUES (@WorkOrderNo, @Corp, @MachineID, @Batch, NOW())", model);
        }

        /// <summary>
        /// 排胶：结束该批的工时；true = 有记录被结束
        /// </summary>
        public bool UpdateManHours(ManHours model)
        {
            // Touches only rows that are still open, so a repeated discharge signal returns false
            // and leaves EndTime unchanged. If several open rows match, they all receive the same
            // EndTime.
            return DbHelper.Execute("UPDATE ManHours SET EndTime=NOW() WHERE WorkOrderNo=@WorkOrderNo AND Batch=@Batch AND MachineID=@MachineID AND EndTime IS NULL", model) > 0;
        }
    }
}
