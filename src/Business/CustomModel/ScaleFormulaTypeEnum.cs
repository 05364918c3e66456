/*
 * Discharge mode of a scale formula; WorkOrderModelGroup sets it from FormulaType.
 */
namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// 排料方式
    /// </summary>
    public enum ScaleFormulaTypeEnum
    {
        AutoDischarge,
        ManualDischarge
    }
}
