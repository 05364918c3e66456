/*
 * Holds a single string, CurrentBatch, as a dependency property. It can be set from code or
 * through a binding, and the code-behind has no change handler, so it only stores what it is
 * given.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// 密炼机批次
    /// </summary>
    public partial class ucBanburyBatch : UserControl
    {
        public ucBanburyBatch()
        {
            InitializeComponent();
        }

        // 使用 DependencyProperty 作为 CurrentBatch 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作。
        public static readonly DependencyProperty xCurrentBatch =
            DependencyProperty.Register("CurrentBatch", typeof(string), typeof(ucBanburyBatch));
        /// <summary>
        /// 当前批次
        /// </summary>
        public string CurrentBatch
        {
            // Null until set, because the registration supplies no default metadata.
            get { return (string)GetValue(xCurrentBatch); }
            set { SetValue(xCurrentBatch, value); }
        }
    }
}
