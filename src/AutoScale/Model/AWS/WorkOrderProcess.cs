namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 工单工艺步骤
    /// </summary>
    public class WorkOrderProcess
    {
        public string WorkOrderNo { get; set; }
        public int SN { get; set; }
        public int StepNo { get; set; }
        public string ConfigCode { get; set; }
        public decimal MixingTime { get; set; }
        public string ProcessMassage { get; set; }
        public string MaterialCode { get; set; }
        public int BatchIndex { get; set; }
        public int IsMixEnd { get; set; }
        public string SubBatchNumberID { get; set; }
    }
}
