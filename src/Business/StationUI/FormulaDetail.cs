using AutoWeighingSystem.Business.PropertyUI;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 配方细节（一个通道的物料）；属性名与工单查询的字段名相同
    /// </summary>
    public class FormulaDetail
    {
        public string WorkOrderNo { get; set; }
        public string FormulaNo { get; set; }
        public string LineNo { get; set; }
        public string BU_Code { get; set; }
        /// <summary>
        /// 配方类型（0 胶料、1 主磅、2 副磅、3 液磅）
        /// </summary>
        public string FormulaType { get; set; }
        public int Batch { get; set; }
        public int CurrentBatch { get; set; }
        public int StartBatch { get; set; }
        /// <summary>
        /// 段次
        /// </summary>
        public int Section { get; set; }
        /// <summary>
        /// 排料间隔（秒）
        /// </summary>
        public int Interval { get; set; }
        public string MaterialNo { get; set; }
        public string MaterialType { get; set; }
        /// <summary>
        /// 设定重量
        /// </summary>
        public decimal Weight { get; set; }
        /// <summary>
        /// 原始设定重量
        /// </summary>
        public decimal OriginalWeight { get; set; }
        /// <summary>
        /// 实际重量
        /// </summary>
        public decimal ActualValue { get; set; }
        /// <summary>
        /// 区号（0 起）
        /// </summary>
        public int AreaNo { get; set; }
        /// <summary>
        /// PLC 桶号
        /// </summary>
        public int BarrelNo { get; set; }
        public string BucketNo { get; set; }
        public int BucketGroupNo { get; set; }
        /// <summary>
        /// 通道号
        /// </summary>
        public string ConduitNo { get; set; }
        /// <summary>
        /// 通道序号（1 起）
        /// </summary>
        public int ConduitNoSort { get; set; }
        public decimal Drop { get; set; }
        public decimal OverproofUp { get; set; }
        public decimal OverproofDown { get; set; }
        public decimal Speed { get; set; }
        public decimal StopValue { get; set; }
        /// <summary>
        /// 称量顺序
        /// </summary>
        public int Sequence { get; set; }
        /// <summary>
        /// 物料称量状态
        /// </summary>
        public MaterialMeteringState materialMeteringState { get; set; }
        /// <summary>
        /// PLC 回报的计量值、称量号、计量秤（MasterTest 计量完成时写回）
        /// </summary>
        public int Content { get; set; }
        public int ScaleWeighingNo { get; set; }
        public string Scale { get; set; }
    }
}
