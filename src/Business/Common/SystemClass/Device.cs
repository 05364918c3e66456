namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 一个 PLC 点位：以 Title 查找，IO_Address 为 Fatek 地址（M0100、R00100、DR00332…）；
    /// 区块读取时自 IO_Address 起取 Length 点、每点间隔 Step
    /// </summary>
    public class Device
    {
        public string Title { get; set; }
        public string IO_Address { get; set; }
        public int Length { get; set; }
        public string DataType { get; set; }
        public int DecimalDigit { get; set; }
        public int Step { get; set; }
    }
}
