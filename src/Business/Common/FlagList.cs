namespace AutoWeighingSystem.Business.Common
{
    /// <summary>
    /// 标配：AreaNo 0 用 A 或 B，AreaNo 1 用 C 或 D，依 SystemSetting.IsDisplayWeigh 选择
    /// </summary>
    public enum FlagList
    {
        标配_A,
        标配_B,
        标配_C,
        标配_D
    }
}
