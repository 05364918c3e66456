/*
 * Puts a work order material's standard weight beside the weight actually scaled, per batch and
 * sub-batch.
 */
namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 工单对应物料（标准重量与实际称量）
    /// </summary>
    public class WorkOrderVsMaterial
    {
        public string BatchNumberID { get; set; }
        public string WorkOrderNo { get; set; }
        public string SubBatchNumberID { get; set; }
        /// <summary>
        /// BatchIndex is a number, while the batch and sub-batch IDs are strings.
        /// </summary>
        public int BatchIndex { get; set; }
        /// <summary>
        /// 第 4 个字符为磅秤号
        /// </summary>
        public string WeighType { get; set; }
        public decimal StandardWeight { get; set; }
        public decimal ActualScaleWeight { get; set; }
    }
}
