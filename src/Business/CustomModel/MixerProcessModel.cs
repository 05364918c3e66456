/*
 * Plain data holder for one mixing process step of a work order: its step and serial numbers,
 * config code, condition, type and message, plus the time, temperature, pressure and speed values
 * of the step.
 */
namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// 密炼工艺步骤
    /// </summary>
    public class MixerProcessModel
    {
        public string WorkOrderNo { get; set; }
        public int SN { get; set; }
        public int StepNo { get; set; }
        public string ConfigCode { get; set; }
        public int Condition { get; set; }
        public decimal MixingTime { get; set; }
        public decimal Temperature { get; set; }
        public decimal Pressure { get; set; }
        public decimal Speed { get; set; }
        public decimal DownTime { get; set; }
        public decimal UpTime { get; set; }
        public int TippingBucketTime { get; set; }
        public int Type { get; set; }
        public string ProcessMassage { get; set; }
    }
}
