/*
 * Holds one finished batch's total weight; the database stamps the completion time.
 */
namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 批次完成记录
    /// </summary>
    public class WorkOrderCompletionModel
    {
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        public decimal BatchWeight { get; set; }
    }
}
