/*
 * Holds only a material code for one process step.
 */
namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 工单工艺步骤
    /// </summary>
    public class WorkOrderProcess
    {
        public string MaterialCode { get; set; }
    }
}
