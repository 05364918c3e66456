/*
 * Holds one flowmeter formula. The formula type is kept both as text and as an enum, alongside a
 * public list of section formulas that starts empty, not null.
 */
using System.Collections.Generic;

namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// 流量计配方模型
    /// </summary>
    public class ScaleFormulaModel
    {
        /// <summary>
        /// 配方类型
        /// </summary>
        private string _formulaType;
        private ScaleFormulaTypeEnum _scaleFormulaType;

        public string FormulaType { get => _formulaType; set => _formulaType = value; }
        /// <summary>
        /// Stored apart from FormulaType; neither setter updates the other.
        /// </summary>
        public ScaleFormulaTypeEnum ScaleFormulaType { get => _scaleFormulaType; set => _scaleFormulaType = value; }
        /// <summary>
        /// 段配方集合
        /// </summary>
        public List<SectionFormulaModel> listSectionFormulas = new List<SectionFormulaModel>();
    }
}
