/*
 * Keeps the program-wide live state in static properties that screens and device handlers share.
 * Apart from runningState, DataCollection and DataCollectionList, every property is get-only and
 * created once by the type's static initialisation, so a reference taken once stays valid for the
 * whole run. Resetting means clearing an object, never replacing it. autoRubberNotify returns the
 * autoNotify instance itself, so a change made through one is seen through the other. The rubber
 * material list is an ObservableCollection, so adding, removing or clearing items notifies bound
 * views; changes inside an item depend on that item's own type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.PropertyUI;

namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 全程序的即时状态：各通知物件启动时建立一次，之后一直存在；重置用各物件的 Dispose（只清值）
    /// </summary>
    public static class RealTimeValue
    {
        /// <summary>工作站运行状态（与站台相同，PLC 连线前为 Error）</summary>
        public static RunningState runningState { get; set; } = RunningState.Error;

        /// <summary>当前工单的密炼工艺</summary>
        public static ProcessNotify processNotify { get; } = new ProcessNotify();
        /// <summary>设备报警</summary>
        public static MachineAlarmNotify MachineAlarm { get; } = new MachineAlarmNotify();
        /// <summary>密炼机状态</summary>
        public static MixerStateNotify mixerStateNotify { get; } = new MixerStateNotify();
        /// <summary>密炼机即时参数</summary>
        public static MixerRealTimeParameterNotify mixerRealTimeParameterNotify { get; } = new MixerRealTimeParameterNotify();
        /// <summary>系统参数（远端/本地）</summary>
        public static SystemParametersNotify systemParametersNotify { get; } = new SystemParametersNotify();
        /// <summary>胶料秤</summary>
        public static CurrentRubberNotify currentRubberNotify { get; } = new CurrentRubberNotify();
        /// <summary>主秤即时值</summary>
        public static ScaleRealTimeValueNotify HostRealTimeValue { get; } = new ScaleRealTimeValueNotify();
        /// <summary>副秤即时值</summary>
        public static ScaleRealTimeValueNotify DeputyRealTimeValue { get; } = new ScaleRealTimeValueNotify();
        /// <summary>液体秤即时值</summary>
        public static ScaleRealTimeValueNotify LiquidRealTimeValue { get; } = new ScaleRealTimeValueNotify();
        /// <summary>指示灯</summary>
        public static LightsNotify lightsNotify { get; } = new LightsNotify();
        /// <summary>当前生产</summary>
        public static CurrentProductionNotify currentProductionNotify { get; } = new CurrentProductionNotify();
        /// <summary>料桶库存</summary>
        public static MaterialStockNotify materialStockNotify { get; } = new MaterialStockNotify();
        /// <summary>计量状态</summary>
        public static CurrentMeteringNotify currentMeteringNotify { get; } = new CurrentMeteringNotify();
        /// <summary>自动/手动（PLC 讯号）</summary>
        public static AutoNotify autoNotify { get; } = new AutoNotify();
        /// <summary>胶料秤自动/手动：与 autoNotify 同一讯号</summary>
        public static AutoNotify autoRubberNotify { get { return autoNotify; } }
        /// <summary>画面上的前两个工艺步骤及第三个</summary>
        public static WorkOrderProcessNotify workOrderProcessNotify1 { get; } = new WorkOrderProcessNotify();
        /// <summary>
        /// The second on-screen step slot is its own fixed instance, separate from the first and
        /// third. The three slots are filled with data rather than swapped for new objects.
        /// </summary>
        public static WorkOrderProcessNotify workOrderProcessNotify2 { get; } = new WorkOrderProcessNotify();
        /// <summary>
        /// The third slot follows the same rule. listWorkOrderProcessRegisterNotify starts empty
        /// and is a separate list, so these slot instances are in it only if something adds them.
        /// </summary>
        public static WorkOrderProcessNotify workOrderProcessNotify3 { get; } = new WorkOrderProcessNotify();
        /// <summary>胶料物料清单（画面绑定）</summary>
        public static ObservableCollection<RubberMaterialNotify> listRubberMaterialNotifys { get; } = new ObservableCollection<RubberMaterialNotify>();
        /// <summary>最新一笔数据采集（清单的第一笔）</summary>
        public static DataCollectionModel DataCollection { get; set; }
        /// <summary>最新一次数据采集的清单</summary>
        public static List<DataCollectionModel> DataCollectionList { get; set; }
        /// <summary>已登记的工艺步骤</summary>
        public static List<WorkOrderProcessNotify> listWorkOrderProcessRegisterNotify { get; } = new List<WorkOrderProcessNotify>();
    }
}
