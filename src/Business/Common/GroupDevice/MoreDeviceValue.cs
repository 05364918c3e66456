using System.Collections.Generic;

namespace AutoWeighingSystem.Business.Common.GroupDevice
{
    /// <summary>
    /// 一个点位区块：自 IO_Address 起 Length 点、每点间隔 Step。读取后 Value 依序为各点的值，
    /// AddressValue 为 地址→值（位 "0"/"1"，寄存器为十进制文本）；写入时 Value 为要写的值。
    /// </summary>
    public class MoreDeviceValue
    {
        public string Title { get; set; }
        public string IO_Address { get; set; }
        public string DataType { get; set; }
        public int DecimalDigit { get; set; }
        public int Length { get; set; }
        public int Step { get; set; }
        public int Byte { get; set; }
        public bool IsComplete { get; set; }
        public string[] Value { get; set; }
        public Dictionary<string, string> AddressValue { get; set; }

        /// <summary>区块内第 i 点的地址</summary>
        internal string PointAddress(int i)
        {
            return global::DeviceService.FatekProtocolYH.Offset(IO_Address, i * (Step > 0 ? Step : 1));
        }
    }

    /// <summary>
    /// 一个写入点位的完成标记
    /// </summary>
    public class FormulaSetComplete
    {
        public string IO_Address { get; set; }
        public bool isSetComplete { get; set; }
    }
}
