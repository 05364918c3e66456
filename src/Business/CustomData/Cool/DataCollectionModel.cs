/*
 * Holds one snapshot of intake-side readings for the internal mixer, the open mill and the cooler,
 * as independent settable properties with no logic. Switch states are bools and measured values
 * are decimals. Nothing raises change notifications, so a reader sees new values only by reading
 * the properties again after a writer has set them.
 */
namespace AutoWeighingSystem.Business.CustomData.Cool
{
    /// <summary>
    /// 进料口 PLC 数据采集（密炼机、开炼机、冷却机）的即时值：开关量与数值（MSRCMachine 按设备标题写入）
    /// </summary>
    public class DataCollectionModel
    {
        #region 开关量
        /// <summary>密炼机加料门开</summary>
        public bool MixerFeedingOpening { get; set; }
        /// <summary>密炼机下顶栓落下</summary>
        public bool MixerFallDown { get; set; }
        /// <summary>密炼机运行</summary>
        public bool MixerRunStop { get; set; }
        /// <summary>密炼机排料到位</summary>
        public bool MixerDischargeOk { get; set; }
        /// <summary>密炼机故障</summary>
        public bool MixerError { get; set; }
        /// <summary>开炼机运行</summary>
        public bool MixingRunStop { get; set; }
        /// <summary>开炼机故障</summary>
        public bool MixingError { get; set; }
        /// <summary>开炼机辊距归零</summary>
        public bool MixingZeroThickness { get; set; }
        /// <summary>
        /// Carries no description of its own; use it under this name.
        /// </summary>
        public bool MixingSpare1 { get; set; }
        /// <summary>开炼机提升到位</summary>
        public bool MixingPromoteOk { get; set; }
        /// <summary>冷却机运行</summary>
        public bool CoolingRunStop { get; set; }
        /// <summary>冷却机故障</summary>
        public bool CoolingError { get; set; }
        /// <summary>冷却机温度过高</summary>
        public bool CoolingTemperatureTooHigh { get; set; }
        /// <summary>冷却机接料温度过高</summary>
        public bool CoolingMaterialReceivingTemperatureTooHigh { get; set; }
        #endregion

        #region 数值
        /// <summary>
        /// The numeric readings are stored as given, with no unit conversion, scaling or range
        /// check in this class.
        /// </summary>
        public decimal MixerHostCurrent { get; set; }
        public decimal MixerSpeed { get; set; }
        public decimal MixerTemperature { get; set; }
        public decimal MixerWaterTemperature { get; set; }
        public decimal MixerOutletTemperature { get; set; }
        /// <summary>
        /// The input states of all three machines are held as decimals, not bools, so any code that
        /// checks them must compare numbers.
        /// </summary>
        public decimal MixerInputState { get; set; }
        public decimal Spare01 { get; set; }
        public decimal Spare02 { get; set; }
        public decimal Spare03 { get; set; }
        public decimal Spare04 { get; set; }
        public decimal MixingHostCurrent { get; set; }
        public decimal MixingSpeed { get; set; }
        public decimal MixingTemperature { get; set; }
        public decimal MixingFilmThicknessR { get; set; }
        public decimal MixingFilmThicknessL { get; set; }
        public decimal MixingWaterTemperature { get; set; }
        public decimal MixingOutletTemperature { get; set; }
        public decimal MixingInputState { get; set; }
        /// <summary>
        /// The cooler has only water temperature, outlet temperature and input state here, with no
        /// current or speed values.
        /// </summary>
        public decimal CoolingWaterTemperature { get; set; }
        public decimal CoolingOutletTemperature { get; set; }
        public decimal CoolingInputState { get; set; }
        #endregion
    }
}
