/*
 * Carries one collected machine value for B_WeighingRecord's history, latest-value, machine-state
 * and discharge-temperature writes. Each write reads only some of these fields.
 */
namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 数据采集（机台属性值、状态、排胶温度）
    /// </summary>
    public class DataCollectionModel
    {
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        /// <summary>
        /// 机台号
        /// </summary>
        public int LineID { get; set; }
        public int MachineType { get; set; }
        public string AttributeID { get; set; }
        public string AttributeName { get; set; }
        public string AttributeValue { get; set; }
        /// <summary>
        /// 排胶温度
        /// </summary>
        public decimal DischargeTemp { get; set; }
    }
}
