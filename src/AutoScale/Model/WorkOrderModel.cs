namespace AutoScale.Model
{
    /// <summary>
    /// 工单更新对象（B_WorkOrder 的状态、完成批次）
    /// </summary>
    public class WorkOrderModel
    {
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 工单状态：1 已下达，2 进行中，3 完成
        /// </summary>
        public int OrderState { get; set; }
        /// <summary>
        /// 已完成批次
        /// </summary>
        public int FinishBatchNum { get; set; }
    }
}
