namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// 配方明细：一个料仓、一种原料的称量参数
    /// </summary>
    public class FormulaDetailModel
    {
        public string LineNo { get; set; }
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        public int CurrentBatch { get; set; }
        public int StartBatch { get; set; }
        public string FormulaNo { get; set; }
        public string BU_Code { get; set; }
        /// <summary>
        /// 排料间隔（秒）
        /// </summary>
        public int Interval { get; set; }
        /// <summary>
        /// 磅秤（配方类型）
        /// </summary>
        public string FormulaType { get; set; }
        /// <summary>
        /// 段次
        /// </summary>
        public int Section { get; set; }
        public int Sequence { get; set; }
        public string MaterialNo { get; set; }
        /// <summary>
        /// 设定值
        /// </summary>
        public decimal SetValue { get; set; }
        /// <summary>
        /// 实际值
        /// </summary>
        public decimal ActualValue { get; set; }
        public decimal OriginalWeight { get; set; }
        /// <summary>
        /// 原料区号（从 0 起）
        /// </summary>
        public int AreaNo { get; set; }
        /// <summary>
        /// PLC 料桶号
        /// </summary>
        public int BarrelNo { get; set; }
        public string BucketNo { get; set; }
        public int BucketGroupNo { get; set; }
        /// <summary>
        /// 管道号
        /// </summary>
        public string ConduitNo { get; set; }
        public int ConduitNoSort { get; set; }
        /// <summary>
        /// 一段速
        /// </summary>
        public decimal Speed { get; set; }
        /// <summary>
        /// 落差
        /// </summary>
        public decimal Drop { get; set; }
        public decimal OverproofUp { get; set; }
        public decimal OverproofDown { get; set; }
        /// <summary>
        /// 停止值
        /// </summary>
        public decimal StopValue { get; set; }
    }
}
