/*
 * Holds one formula entry's identity, step and material, plus the weighing parameters: speed, drop
 * difference and tolerance.
 */
namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 配方明细（工单称量参数修改）
    /// </summary>
    public class FormulaEntryModel
    {
        public int id { get; set; }
        public string MFormulaGUID { get; set; }
        public string MaterialNo { get; set; }
        public int StepNo { get; set; }
        public decimal Speed1 { get; set; }
        public decimal DropDiff { get; set; }
        public decimal Tolerance { get; set; }
    }
}
