namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 段配方的称量进程
    /// </summary>
    public enum MeteringState
    {
        /// <summary>配方待下载</summary>
        DownloadFormula,
        /// <summary>计量中</summary>
        Metering,
        /// <summary>中间桶校磅中</summary>
        MiddleChecking,
        /// <summary>中间桶待排料</summary>
        MiddleDischarge,
        /// <summary>中间桶排料完成</summary>
        MiddleDischargeComplete,
        /// <summary>中间桶有料，磅秤等待下料</summary>
        MoreSectionDischargeWait,
        /// <summary>计量完成待排料</summary>
        Discharge,
        /// <summary>排料完成</summary>
        DischargeComplete,
        /// <summary>分次称量的模板段</summary>
        TimeFormula,
        /// <summary>定位</summary>
        FocusPosition
    }
}
