using System.Collections.Generic;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 一个磅的配方（0 胶料、1 主磅、2 副磅、3 液磅）
    /// </summary>
    public class ScaleFormulaType
    {
        /// <summary>
        /// 配方类型
        /// </summary>
        public string FormulaType { get; set; }
        /// <summary>
        /// 自动/手动排料
        /// </summary>
        public FormulaTypes FormulaTypeSelection { get; set; }
        /// <summary>
        /// 段配方集合
        /// </summary>
        public List<SectionFormula> listSectionFormulas = new List<SectionFormula>();
    }
}
