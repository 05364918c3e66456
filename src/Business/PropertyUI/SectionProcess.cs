namespace AutoWeighingSystem.Business.PropertyUI
{
    /// <summary>
    /// 分段工艺（一段的称量与工艺状态）
    /// </summary>
    public class SectionProcess
    {
        /// <summary>状态：0 待执行</summary>
        public int ProcessState { get; set; }
    }
}
