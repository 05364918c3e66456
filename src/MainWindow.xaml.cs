/*
 * Hosts the scale displays and one station control in a WPF window. On load the menu is built and
 * the three scale controls are bound to SystemClass.RealTimeValue objects, along with the mixer
 * panels when automatic control is on. Then the station type named in App.config is created by
 * reflection, and its four events are wired to the private station_ methods. Menu notifications
 * reach the station only through methods looked up by name, so they need the station field that
 * CreateStation sets. Station events refresh the status bar through the dispatcher, and closing
 * the window becomes a click on the menu's exit item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Reflection;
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
        /// <summary>
        /// 工作站（App.config 的 Station）
        /// </summary>
        private FrameworkElement station;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 工作站在窗口载入后建立（工作站把弹出窗口的 Owner 设为主窗口）
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //选单：依 MenuLevels 的等级与机型绑定
            menu.MenuLoad();
            // The station field stays null until CreateStation runs, and both UpdateFormulaDetail
            // and UpdateWorkOrderBatch dereference it.
            ShowScales();
            CreateStation();
        }

        /// <summary>
        /// 选单通知：登入/登出、工单计划车数、开始包装、多槽服务、现场参数
        /// </summary>
        private void menu_AfterMenuClick(string MenuCode, object obj)
        {
            // Codes not listed are ignored. obj must be a WorkOrderModel for WoBatchChanged and
            // StartPacking, and a string for WorkingParameterChanged; any other type throws
            // InvalidCastException, which this method does not catch.
            switch (MenuCode)
            {
                case "UserLogin":
                    ShowUser();
                    break;
                case "WoBatchChanged":
                    // The station rereads the formula before the saved planned batch count is
                    // applied.
                    UpdateFormulaDetail(((AutoScale.Model.WorkOrderModel)obj).WorkOrderNo);
                    UpdateWorkOrderBatch(((AutoScale.Model.WorkOrderModel)obj).WorkOrderNo);
                    break;
                case "StartPacking":
                    //无包装站：记下开始包装的工单
                    global::Common.Log.GetIns().WriteReadmeLog(new List<string> { "开始包装:" + ((AutoScale.Model.WorkOrderModel)obj).WorkOrderNo }, global::Common.Log.LogType.ScaleMessage);
                    break;
                case "TankNoChanged":
                    //服务料槽已改：重读生产中工单的配方（含区号、槽号）
                    UpdateFormulaDetail(SystemClass.RealTimeValue.currentProductionNotify.WorkOrderNo);
                    break;
                case "WorkingParameterChanged":
                    UpdateFormulaDetail((string)obj);
                    break;
            }
        }

        /// <summary>
        /// 语系改变后，重新读取画面：工作站按钮等以资源键取字（SetResourceReference）的文字随新字典自行更新
        /// </summary>
        private void menu_ChangeLang(string MenuCode, object obj)
        {
            ShowUser();
        }

        /// <summary>
        /// 状态栏的使用者与依等级显示的中间斗重量（登入、登出、换语系后）
        /// </summary>
        private void ShowUser()
        {
            txtUser.Text = Mtd.UserName;
            ShowRelayTankValue();
        }

        /// <summary>
        /// 工作站重读该工单的配方与计划车数（各工作站的 public UpdateFormulaDetail）
        /// </summary>
        private void UpdateFormulaDetail(string workOrderNo)
        {
            // The method is looked up by name among public members. A station without it gives
            // null, and Invoke then throws NullReferenceException; an overloaded name gives
            // AmbiguousMatchException. Exceptions thrown by the station arrive wrapped in
            // TargetInvocationException.
            station.GetType().GetMethod("UpdateFormulaDetail").Invoke(station, new object[] { workOrderNo });
        }

        /// <summary>
        /// 生产中的工单以存档的计划车数为结束批次（各工作站的 public UpdateWorkOrderBatch，只改生产中的工单）
        /// </summary>
        private void UpdateWorkOrderBatch(string workOrderNo)
        {
            // Only the first row's Batch is passed, and when the query returns no rows the station
            // is not called.
            DataTable dt = new AutoScale.BLL.AWS.B_WorkOrder().GetUpdateWorkOrderEach(workOrderNo).Tables[0];
            if (dt.Rows.Count > 0)
                station.GetType().GetMethod("UpdateWorkOrderBatch").Invoke(station, new object[] { workOrderNo, Convert.ToInt32(dt.Rows[0]["Batch"]), true });
        }

        /// <summary>
        /// 工作站：App.config 的 Station 为类名（MasterTest、StationUI 的 Master*、CustomMachine 的机台），
        /// 放进站台区；它的工单队列、批次与称量记录事件由主窗口处理
        /// </summary>
        private void CreateStation()
        {
            // If the Station key is missing, MasterSingle is used.
            string name = ConfigurationManager.AppSettings["Station"] ?? "MasterSingle";
            // A type name without an assembly is searched only in the calling assembly and
            // mscorlib. If neither namespace has the type, type is null and CreateInstance throws
            // ArgumentNullException.
            Type type = Type.GetType("AutoWeighingSystem.Business.StationUI." + name) ?? Type.GetType("AutoWeighingSystem.Business.CustomMachine." + name);
            // The station type needs a public parameterless constructor and must derive from
            // FrameworkElement, or the cast fails.
            station = (FrameworkElement)Activator.CreateInstance(type);
            // Each of the four events must exist on the station type, since GetEvent otherwise
            // returns null. A private instance method named station_ plus the event name must also
            // match the event's delegate, or CreateDelegate throws ArgumentException.
            foreach (string ev in new[] { "RefreshSchedule", "UpdateWorkBatch", "HostMaterialChange", "RubberMaterialChange" })
            {
                EventInfo ei = type.GetEvent(ev);
                ei.AddEventHandler(station, Delegate.CreateDelegate(ei.EventHandlerType, this, GetType().GetMethod("station_" + ev, BindingFlags.Instance | BindingFlags.NonPublic)));
            }
            StationHost.Content = station;
            ShowProduction();
        }

        private void station_RefreshSchedule()
        {
            ShowProduction();
        }

        private void station_UpdateWorkBatch()
        {
            ShowProduction();
        }

        /// <summary>
        /// 主机、胶料的称量记录更新到 MES（M1 / M3）
        /// </summary>
        private void station_HostMaterialChange(string MaterialNo, decimal MaterialWeight, int Batch)
        {
            new Forms.Classes.Class1().ms_HostMaterialChange(MaterialNo, MaterialWeight, Batch);
        }

        private void station_RubberMaterialChange(string MaterialNo, decimal MaterialWeight, int Batch)
        {
            new Forms.Classes.Class1().ms_RubberMaterialChange(MaterialNo, MaterialWeight, Batch);
        }

        /// <summary>
        /// 状态栏：生产中的工单、配方与批次（事件来自工作站的背景线程）
        /// </summary>
        private void ShowProduction()
        {
            // BeginInvoke queues the update on the UI thread and returns at once. The text is read
            // from currentProductionNotify when the queued action runs, not when the event fired.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var p = SystemClass.RealTimeValue.currentProductionNotify;
                // For example, order WO1 with formula F01 at batch 3 of 10 shows as "WO1  F01
                // 3/10".
                txtProduction.Text = string.Format("{0}  {1}  {2}/{3}", p.WorkOrderNo, p.FormulaNo, p.CurrentBatch, p.Batch);
            }));
        }

        /// <summary>
        /// 关闭窗口即选单「结束」：只在手动或异常状态下、经确认后由它结束程序。
        /// 程序结束中（Shutdown）再来的 Closing 不能取消，排进的点击随之作废
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            // The click is queued rather than raised directly, so it runs after this handler has
            // returned.
            Dispatcher.BeginInvoke(new Action(() => menu.mExit.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.MenuItem.ClickEvent))));
        }

        /// <summary>
        /// 秤画面：Mtd.ScaleType 每字一台秤（主秤、副秤、液体秤），绑定各秤的即时值；
        /// 使用自动控制时显示密炼机的设定/实际值、批次与配方
        /// </summary>
        private void ShowScales()
        {
            // Controls and sources are paired by index: host, deputy, liquid.
            FrameworkElement[] scales = { scale1, scale2, scale3 };
            object[] values = { SystemClass.RealTimeValue.HostRealTimeValue, SystemClass.RealTimeValue.DeputyRealTimeValue, SystemClass.RealTimeValue.LiquidRealTimeValue };
            for (int i = 0; i < scales.Length; i++)
            {
                // For example, a ScaleType of length 2 shows scale1 and scale2 and collapses
                // scale3, which is still bound below.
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

            // When DataCollection is off, stationState stays null.
            if (SystemClass.SystemSetting.DataCollection)
                stationState = new StationState();
        }

        /// <summary>
        /// 控件的属性（注册名）绑定到来源的属性：成对给出 属性名, 来源路径
        /// </summary>
        private static void Bind(FrameworkElement uc, object source, params string[] pairs)
        {
            // pairs must have an even count, or pairs[i + 1] throws. For example, the pair
            // WeighingValue, ScaleValue binds the control's WeighingValue to source.ScaleValue. A
            // name not registered on the control's type makes FromName return null, and reading
            // DependencyProperty then throws.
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
            // Each click opens a new, non-modal window owned by this one.
            new ConditionMonitoring { Owner = this }.Show();
        }
    }
}
