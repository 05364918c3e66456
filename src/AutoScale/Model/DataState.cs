namespace AutoScale.Model
{
    /// <summary>
    /// 工单资料状态（WorkOrderModel.OrderState）：1 已下达，2 生产中，3 完成
    /// </summary>
    public enum DataState
    {
        Running = 2
    }
}
