/*
 * Holds one batch's machine, formula and start time as filled by B_WeighingRecord.abc, which puts
 * the same machine id in EquipNo and InternalMixerNO.
 */
using System;

namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 批次参数（调试日志用）
    /// </summary>
    public class ScaleParameter
    {
        public string EquipNo { get; set; }
        public string FormulaNo { get; set; }
        public string FormulaName { get; set; }
        public string SpecCode { get; set; }
        public string InternalMixerNO { get; set; }
        public int Batch { get; set; }
        /// <summary>
        /// 批次开始时间
        /// </summary>
        public DateTime AddTime { get; set; }
    }
}
