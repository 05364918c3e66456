/*
 * Holds two display strings, a batch and a formula number. Each is a dependency property with no
 * default and no change handler, so the code-behind only stores what a binding or a caller sets.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// 当前批次配方
    /// </summary>
    public partial class ucBanburyFormula : UserControl
    {
        public ucBanburyFormula()
        {
            InitializeComponent();
        }

        // 使用 DependencyProperty 作为 CurrentBatch 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作。
        public static readonly DependencyProperty xCurrentBatch =
            DependencyProperty.Register("CurrentBatch", typeof(string), typeof(ucBanburyFormula));
        /// <summary>
        /// 当前批次
        /// </summary>
        public string CurrentBatch
        {
            // Registered under the same name, CurrentBatch, as in ucBanburyBatch; the two
            // registrations do not clash because their owner types differ.
            get { return (string)GetValue(xCurrentBatch); }
            set { SetValue(xCurrentBatch, value); }
        }

        // 使用 DependencyProperty 作为 CurrentFormulaNo 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作。
        public static readonly DependencyProperty xCurrentFormulaNo =
            DependencyProperty.Register("CurrentFormulaNo", typeof(string), typeof(ucBanburyFormula));
        /// <summary>
        /// 当前批次配方
        /// </summary>
        public string CurrentFormulaNo
        {
            // Independent of CurrentBatch; nothing here checks that the two values belong
            // together.
            get { return (string)GetValue(xCurrentFormulaNo); }
            set { SetValue(xCurrentFormulaNo, value); }
        }
    }
}
