namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// 叫料队列项
    /// </summary>
    public class CallSelectModel
    {
        /// <summary>
        /// 线体号（或 "Rubber"）
        /// </summary>
        public string LineNo { get; set; }
    }
}
