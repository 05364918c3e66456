namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 排料站（磅号 1 主磅、2 副磅、3 液磅）
    /// </summary>
    public class DischargeStation
    {
        public string ScaleType { get; set; }
    }

    /// <summary>
    /// 中间桶排料项：排料时间（毫秒）与排料口
    /// </summary>
    public class DischargeStration
    {
        public int DischargeTime { get; set; }
        public Common.FlagList FlagList { get; set; }
    }
}
