/*
 * One process step of a work order. GroupWorkOrderProcess copies the first six properties from the
 * query rows and leaves BatchIndex, IsMixEnd and SubBatchNumberID at their defaults.
 */
namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 工单工艺步骤；属性名与工艺查询的字段名相同
    /// </summary>
    public class WorkOrderProcess
    {
        public string WorkOrderNo { get; set; }
        public int SN { get; set; }
        public int StepNo { get; set; }
        public string ConfigCode { get; set; }
        public decimal MixingTime { get; set; }
        public string ProcessMassage { get; set; }
        /// <summary>
        /// 批序、混炼结束步骤（1）、子批号（MasterTest 的完成量统计）
        /// </summary>
        public int BatchIndex { get; set; }
        public int IsMixEnd { get; set; }
        public string SubBatchNumberID { get; set; }
    }
}
