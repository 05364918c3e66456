namespace AutoWeighingSystem.Business.Common
{
    /// <summary>
    /// 工单状态（WorkOrders.OrderState）：1 已下达，2 生产中，3 完成
    /// </summary>
    public enum WorkOrderState
    {
        Issued = 1,
        BeingProduced = 2,
        Finish = 3
    }
}
