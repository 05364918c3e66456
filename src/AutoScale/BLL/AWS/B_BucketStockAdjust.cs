/*
 * Reads bucket stock for an adjustment grid, and writes each adjustment both as a log row and as a
 * change to that bucket's stock.
 */
using System.Collections.Generic;
using System.Data;
using AutoScale.DAL;
using AutoScale.Model;

namespace AutoScale.BLL.AWS
{
    /// <summary>
    /// 料桶存量调整
    /// </summary>
    public class B_BucketStockAdjust
    {
        /// <summary>
        /// AreaNo, BucketNo, MaterialNo, Qty（当前存量），Qty2（调整后存量，初值同 Qty）
        /// </summary>
        public DataTable GetBucketStock()
        {
            return DbHelper.Query("SELECT AreaNo, BucketNo, PartNo AS MaterialNo, Qty, Qty AS Qty2 FROM Buckets ORDER BY AreaNo, PlcBucketNo");
        }

        /// <summary>
        /// 每行记一笔调整，并按 AdjustFlag 增减料桶存量
        /// </summary>
        public void SaveBucketStockAdjustment(List<BucketStockAdjustmentModel> list)
        {
            // Both statements run for each list item, and Qty is the amount moved, signed by
            // AdjustFlag: stock 100 with AdjustFlag -1 and Qty 20 becomes 80, while the log row
            // keeps 20.
            DbHelper.ExecuteEach(
                "INSERT INTO BucketStockAdjustment (AreaNo, BucketNo, MaterialNo, Qty, AdjustFlag, AdjustTime) VALUES (@AreaNo, @BucketNo, @MaterialNo, @Qty, @AdjustFlag, NOW());" +
                "UPDATE Buckets SET Qty=Qty+@AdjustFlag*@Qty, EditTime=NOW() WHERE AreaNo=@AreaNo AND BucketNo=@BucketNo",
                list);
        }
    }
}
