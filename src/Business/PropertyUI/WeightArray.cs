/*
 * Carries one scale's weighing data for one section: the indication values, the work order,
 * formula description and process step they belong to, and the scale, section, data type and
 * sequence that place them. Num is a separate field and is not kept in step with WI's count.
 */
using System.Collections.Generic;

namespace AutoWeighingSystem.Business.PropertyUI
{
    /// <summary>
    /// 一秤一段的称量资料（送给 PLC 的称量指示）
    /// </summary>
    public class WeightArray
    {
        /// <summary>称量指示值</summary>
        public List<int> WI { get; set; } = new List<int>();
        /// <summary>笔数</summary>
        public int Num { get; set; }
        /// <summary>配方说明</summary>
        public string FormulaDescribe { get; set; }
        /// <summary>对应的工艺步骤</summary>
        public WorkOrderProcessNotify ProcessNotify { get; set; }
        public string WorkOrderNo { get; set; }
        /// <summary>秤</summary>
        public string ScaleNo { get; set; }
        /// <summary>段</summary>
        public int Section { get; set; }
        /// <summary>资料类型：1 胶料</summary>
        public string DataType { get; set; }
        /// <summary>顺序</summary>
        public string Sequence { get; set; }
    }
}
