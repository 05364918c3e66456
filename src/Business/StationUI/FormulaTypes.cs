/*
 * Names the two ways a scale formula can discharge: automatically or manually.
 */
namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 磅配方的排料方式
    /// </summary>
    public enum FormulaTypes
    {
        AutoDischarge,
        ManualDischarge
    }
}
