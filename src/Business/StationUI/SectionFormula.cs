using System.Collections.Generic;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 段配方
    /// </summary>
    public class SectionFormula
    {
        /// <summary>
        /// 段次
        /// </summary>
        public int Section { get; set; }
        /// <summary>
        /// 当前段当前批次
        /// </summary>
        public int CurrentBatch { get; set; }
        /// <summary>
        /// 现在处于第几次投入放料
        /// </summary>
        public int DischargeIndex { get; set; }
        /// <summary>
        /// 排料间隔（秒）
        /// </summary>
        public int Interval { get; set; }
        /// <summary>
        /// 磅号
        /// </summary>
        public string ScaleNo { get; set; }
        /// <summary>
        /// 中间桶区号
        /// </summary>
        public int MiddleBucketAreaNo { get; set; }
        /// <summary>
        /// 中间桶号
        /// </summary>
        public int MiddleBucketNo { get; set; }
        /// <summary>
        /// 称量状态进程
        /// </summary>
        public MeteringState meteringState { get; set; }
        /// <summary>
        /// 胶料称量状态进程
        /// </summary>
        public MeteringState rubberMeteringState { get; set; }
        /// <summary>
        /// 段配方细节
        /// </summary>
        public List<FormulaDetail> listFormulaDetails = new List<FormulaDetail>();
    }
}
