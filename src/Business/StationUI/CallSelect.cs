namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 叫料队列项（线体 A、B、Rubber …）
    /// </summary>
    public class CallSelect
    {
        public string LineNo { get; set; }
    }
}
