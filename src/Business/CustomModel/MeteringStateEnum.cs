/*
 * States a section formula passes through while it is weighed; the scale classes find sections by
 * state and advance them.
 */
namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// 段配方称量状态
    /// </summary>
    public enum MeteringStateEnum
    {
        DownloadFormula,
        MiddleChecking,
        MiddleDischarge,
        MiddleDischargeComplete,
        MoreSectionDischargeWait,
        Discharge,
        DischargeComplete,
        TimeFormula
    }
}
