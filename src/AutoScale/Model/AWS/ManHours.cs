/*
 * Identifies a man-hour row by work order, company, machine and batch. AddManHours and
 * UpdateManHours bind these properties directly.
 */
namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 工时（批次开始至排胶）
    /// </summary>
    public class ManHours
    {
        public string WorkOrderNo { get; set; }
        public string Corp { get; set; }
        public int MachineID { get; set; }
        public int Batch { get; set; }
    }
}
