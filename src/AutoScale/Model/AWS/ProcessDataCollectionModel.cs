/*
 * Carries one process value for a machine, like DataCollectionModel plus a ProcessType. The value
 * itself is kept as text.
 */
namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 工艺过程数据采集（压力、转速、温度、功率、电流）
    /// </summary>
    public class ProcessDataCollectionModel
    {
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        public int LineID { get; set; }
        public int MachineType { get; set; }
        public int ProcessType { get; set; }
        public string AttributeID { get; set; }
        public string AttributeName { get; set; }
        public string AttributeValue { get; set; }
    }
}
