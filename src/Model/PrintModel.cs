/*
 * Holds the six fields printed on one label, all kept as strings, including the weight and batch
 * number.
 */
namespace Model
{
    /// <summary>
    /// 标签打印内容（报表数据源 DataSet1 的行）
    /// </summary>
    public class PrintModel
    {
        public string WorkOrderNo { get; set; }
        public string FormulaName { get; set; }
        public string BatchNo { get; set; }
        public string PackingWeight { get; set; }
        public string FormulaNo { get; set; }
        public string Barcode { get; set; }
    }
}
