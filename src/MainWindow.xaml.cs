using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using AutoWeighingSystem.Business.StationUI;
using AutoWeighingSystem.Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 机台状态采集（自行轮询 DataCollection01 与包装秤连线）
        /// </summary>
        private StationState stationState;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 工作站在窗口载入后建立（工作站把弹出窗口的 Owner 设为主窗口）
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowScales();
        }

        /// <summary>
        /// 秤画面：Mtd.ScaleType 每字一台秤（主秤、副秤、液体秤），绑定各秤的即时值；
        /// 使用自动控制时显示密炼机的设定/实际值、批次与配方
        /// </summary>
        private void ShowScales()
        {
            FrameworkElement[] scales = { scale1, scale2, scale3 };
            object[] values = { SystemClass.RealTimeValue.HostRealTimeValue, SystemClass.RealTimeValue.DeputyRealTimeValue, SystemClass.RealTimeValue.LiquidRealTimeValue };
            for (int i = 0; i < scales.Length; i++)
            {
                scales[i].Visibility = i < Mtd.ScaleType.Length ? Visibility.Visible : Visibility.Collapsed;
                Bind(scales[i], values[i], "WeighingValue", "ScaleValue", "RelayWeighingValue", "MiddleScaleValue", "SettingValue", "SetValue",
                    "RecordedValue", "TotalMeteringValue", "ArrowToBucket", "isSuction", "ArrowToMiddleBucket", "isMiddleDischarge", "ArrowToMixer", "isDischarge");
            }
            ShowRelayTankValue();

            if (Mtd.UseAutomaticControl)
            {
                BanburyHost.Visibility = Visibility.Visible;
                btnConditionMonitoring.Visibility = Visibility.Visible;
                Bind(banburyMonitor, SystemClass.RealTimeValue.mixerRealTimeParameterNotify, "ActTemp", "Temperature", "ActPressure", "Pressure",
                    "ActSpeed", "Speed", "ActTime", "Time", "ActCurrent", "Current", "ActPower", "Power");
                Bind(banburyMonitor, SystemClass.RealTimeValue.processNotify, "SetTemp", "CurrentProcess.Temperature", "SetPressure", "CurrentProcess.Pressure",
                    "SetSpeed", "CurrentProcess.Speed", "SetTime", "CurrentProcess.MixingTime");
                Bind(banburyFormula, SystemClass.RealTimeValue.currentProductionNotify, "CurrentBatch", "CurrentBatch", "CurrentFormulaNo", "FormulaNo");
                Bind(banburyBatch, SystemClass.RealTimeValue.processNotify, "CurrentBatch", "CurrentBatch");
                Bind(banburyControlState, SystemClass.RealTimeValue.mixerStateNotify, "ControlState", "MixerControlMode");
            }

            if (SystemClass.SystemSetting.DataCollection)
                stationState = new StationState();
        }

        /// <summary>
        /// 控件的属性（注册名）绑定到来源的属性：成对给出 属性名, 来源路径
        /// </summary>
        private static void Bind(FrameworkElement uc, object source, params string[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
                uc.SetBinding(DependencyPropertyDescriptor.FromName(pairs[i], uc.GetType(), uc.GetType()).DependencyProperty,
                    new Binding(pairs[i + 1]) { Source = source });
        }

        /// <summary>
        /// 中间斗重量只对班组长以上（等级 9）显示；登入、登出后重设
        /// </summary>
        private void ShowRelayTankValue()
        {
            scale1.ShowRelayTankValue();
            scale2.ShowRelayTankValue();
            scale3.ShowRelayTankValue();
        }

        /// <summary>
        /// 密炼、开炼、冷片机的工况监测
        /// </summary>
        private void btnConditionMonitoring_Click(object sender, RoutedEventArgs e)
        {
            new ConditionMonitoring { Owner = this }.Show();
        }
    }
}
