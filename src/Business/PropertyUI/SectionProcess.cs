using System.Collections.Generic;

namespace AutoWeighingSystem.Business.PropertyUI
{
    /// <summary>
    /// 分段工艺（一段的称量与工艺状态）
    /// </summary>
    public class SectionProcess
    {
        /// <summary>状态：0 待执行</summary>
        public int ProcessState { get; set; }
        /// <summary>本段各秤的称量</summary>
        public List<SectionFormulaProcess> listSectionFormulaProcess { get; set; } = new List<SectionFormulaProcess>();
    }

    /// <summary>
    /// 分段工艺中一秤的称量
    /// </summary>
    public class SectionFormulaProcess
    {
        /// <summary>秤别</summary>
        public string ScaleNo { get; set; }
        /// <summary>实际重量</summary>
        public decimal ActualWeight { get; set; }
    }
}
