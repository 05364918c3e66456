/*
 * Shows process readings as strings: a set value and an actual value for temperature, pressure,
 * speed and time, plus actual-only current and power. Each reading is a dependency property with
 * no default metadata and no change handler, so values pass through unchanged. When the control
 * loads, the code-behind recolours the six actual-value text blocks with one fixed RGB colour. The
 * set-value text blocks keep whatever foreground they already had.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// 密炼机
    /// </summary>
    public partial class ucBanburyMonitor : UserControl
    {
        public ucBanburyMonitor()
        {
            // The tb* text blocks that the Loaded handler recolours exist only after this call.
            InitializeComponent();
        }

        // 使用 DependencyProperty 作为 SetTemp 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xSetTemp =
            DependencyProperty.Register("SetTemp", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 温度（设定值）
        /// </summary>
        public string SetTemp
        {
            // Stored exactly as given; this class does no parsing, unit handling or range check,
            // so null and empty strings are kept as they are.
            get { return (string)GetValue(xSetTemp); }
            set { SetValue(xSetTemp, value); }
        }
        
        // 使用 DependencyProperty 作为 ActTemp 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xActTemp =
            DependencyProperty.Register("ActTemp", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 温度（实际值）
        /// </summary>
        public string ActTemp
        {
            // Paired with SetTemp, but the two are independent and nothing here compares them.
            get { return (string)GetValue(xActTemp); }
            set { SetValue(xActTemp, value); }
        }

        // 使用 DependencyProperty 作为 SetPressure 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xSetPressure =
            DependencyProperty.Register("SetPressure", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 压力（设定值）
        /// </summary>
        public string SetPressure
        {
            // A plain string like the temperature values, so a number's format is decided by
            // whoever sets it.
            get { return (string)GetValue(xSetPressure); }
            set { SetValue(xSetPressure, value); }
        }
        
        // 使用 DependencyProperty 作为 ActPressure 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xActPressure =
            DependencyProperty.Register("ActPressure", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 压力（实际值）
        /// </summary>
        public string ActPressure
        {
            // Not linked to SetPressure; setting one never changes the other.
            get { return (string)GetValue(xActPressure); }
            set { SetValue(xActPressure, value); }
        }

        // 使用 DependencyProperty 作为 SetSpeed 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xSetSpeed =
            DependencyProperty.Register("SetSpeed", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 转速（设定值）
        /// </summary>
        public string SetSpeed
        {
            // Plain storage; its default is null.
            get { return (string)GetValue(xSetSpeed); }
            set { SetValue(xSetSpeed, value); }
        }
        
        // 使用 DependencyProperty 作为 ActSpeed 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xActSpeed =
            DependencyProperty.Register("ActSpeed", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 转速（实际值）
        /// </summary>
        public string ActSpeed
        {
            get { return (string)GetValue(xActSpeed); }
            set { SetValue(xActSpeed, value); }
        }

        // 使用 DependencyProperty 作为 SetTime 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xSetTime =
            DependencyProperty.Register("SetTime", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 时间（设定值）
        /// </summary>
        public string SetTime
        {
            get { return (string)GetValue(xSetTime); }
            // Time values are strings too, so no duration parsing or arithmetic happens here.
            set { SetValue(xSetTime, value); }
        }
        
        // 使用 DependencyProperty 作为 ActTime 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xActTime =
            DependencyProperty.Register("ActTime", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 时间（实际值）
        /// </summary>
        public string ActTime
        {
            get { return (string)GetValue(xActTime); }
            set { SetValue(xActTime, value); }
        }

        // 使用 DependencyProperty 作为 ActCurrent 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xActCurrent =
            DependencyProperty.Register("ActCurrent", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 电机电流（实际值）
        /// </summary>
        public string ActCurrent
        {
            // ActCurrent and ActPower have no set-value partner in this control.
            get { return (string)GetValue(xActCurrent); }
            set { SetValue(xActCurrent, value); }
        }

        // 使用 DependencyProperty 作为 ActPower 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xActPower =
            DependencyProperty.Register("ActPower", typeof(string), typeof(ucBanburyMonitor));
        /// <summary>
        /// 电机功率（实际值）
        /// </summary>
        public string ActPower
        {
            // Null until first set, because the registration gives no default.
            get { return (string)GetValue(xActPower); }
            set { SetValue(xActPower, value); }
        }

        /// <summary>
        /// Loaded can fire again each time the control re-enters a loaded tree, and each time the
        /// colour is set as a local value, which overrides any style-supplied Foreground on these
        /// text blocks.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // FromRgb sets alpha to 255, so this is opaque RGB (18, 250, 177), and each text block
            // gets its own brush instance.
            this.tbActCurrent.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
            this.tbActPower.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
            this.tbActPressure.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
            this.tbActSpeed.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
            this.tbActTemp.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
            // The set-value text blocks are left out, so only actual values take this colour.
            this.tbActTime.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
        }
    }
}
