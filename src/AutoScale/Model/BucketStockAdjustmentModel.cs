namespace AutoScale.Model
{
    /// <summary>
    /// 料桶存量调整记录
    /// </summary>
    public class BucketStockAdjustmentModel
    {
        public int AreaNo { get; set; }
        public string BucketNo { get; set; }
        public string MaterialNo { get; set; }
        /// <summary>
        /// 调整量（正数）
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// -1 减少，1 增加
        /// </summary>
        public int AdjustFlag { get; set; }
    }
}
