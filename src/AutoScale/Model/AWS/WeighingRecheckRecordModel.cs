/*
 * Holds one rechecked weight; its property names match the parameters of the recheck insert.
 */
namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 重检记录
    /// </summary>
    public class WeighingRecheckRecordModel
    {
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        public string ScaleNo { get; set; }
        public int StepNo { get; set; }
        public decimal WeighingValue { get; set; }
    }
}
