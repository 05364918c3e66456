namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 称量记录
    /// </summary>
    public class WeighingRecordModel
    {
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        /// <summary>
        /// 磅秤：1 主秤，2 副秤，3 液料秤（或胶料秤类型）
        /// </summary>
        public string ScaleNo { get; set; }
        /// <summary>
        /// 段序
        /// </summary>
        public int StepNo { get; set; }
        public int AreaNo { get; set; }
        /// <summary>
        /// PLC 料桶号
        /// </summary>
        public int BucketNo { get; set; }
        public int BucketGroupNo { get; set; }
        /// <summary>
        /// 管道号
        /// </summary>
        public int ChannelNo { get; set; }
        public string MaterialNo { get; set; }
        /// <summary>
        /// 称量值
        /// </summary>
        public decimal WeighingValue { get; set; }
        /// <summary>
        /// 第几次计量
        /// </summary>
        public int MeasurementIndex { get; set; }
        /// <summary>
        /// 是否最后一次计量
        /// </summary>
        public bool isLastMeter { get; set; }
    }
}
