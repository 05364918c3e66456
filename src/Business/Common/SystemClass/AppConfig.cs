/*
 * Holds shared constants: process type codes, scale type codes as text, the text PLC points use
 * for true and false, and the weighing mode enumeration.
 */
namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 程序常量
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// 工艺类型（WorkOrderProcessNotify.Type）
        /// </summary>
        public static class ProcessType
        {
            /// <summary>胶料投入</summary>
            public const int Blanking = 1;
            /// <summary>小料（主磅）</summary>
            public const int RubberMaterial = 2;
            /// <summary>炭黑（主磅）</summary>
            public const int CarbonBlack = 3;
        }

        /// <summary>
        /// 秤别
        /// </summary>
        public static class ScaleType
        {
            public const string Mase_ScaleType = "1";
            public const string Deputy_ScaleType = "2";
            public const string Liquid_ScaleType = "3";
        }

        /// <summary>
        /// PLC 布尔值
        /// </summary>
        public static class PLCValue
        {
            /// <summary>
            /// Bit points are handled as text, which matches the raw width-1 values that
            /// MoreDeviceRead stores.
            /// </summary>
            public const string BOOL_TRUE = "1";
            public const string BOOL_FALSE = "0";
        }
    }
}

namespace AutoWeighingSystem.Business.Common.SystemClass.SystemEnums
{
    /// <summary>
    /// 称量模式（SystemSetting.WeighingMode 中含其编号即启用）：1 袋装，2 条码
    /// </summary>
    public enum EnumWeightModel
    {
        /// <summary>
        /// These numbers are searched for inside SystemSetting.WeighingMode, so renumbering a
        /// member changes which modes count as enabled.
        /// </summary>
        BagMode = 1,
        BarCodeMode = 2
    }
}
