/*
 * Small bindable state holders for the screens, each a NotifyBase subclass whose properties live
 * in the inherited dictionary. Setting a value raises PropertyChanged only on a real change, and
 * Dispose returns every property to its default. Most classes are flat sets of flags or values.
 * CurrentRubberNotify also keeps a weight list outside the dictionary; Dispose does not touch that
 * list and DisposeList clears it.
 */
using System.Collections.Generic;

namespace AutoWeighingSystem.Business.PropertyUI
{
    /// <summary>
    /// 密炼机状态（取自 PLC 的密炼机状态组）
    /// </summary>
    public class MixerStateNotify : NotifyBase
    {
        /// <summary>控制模式：true 远端/自动</summary>
        public bool MixerControlMode { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// Every flag is an independent bool: run and stop, up and down, or open and close may both
        /// read true or both read false, since nothing here ties them together.
        /// </summary>
        public bool HostMotorRun { get => Get<bool>(); set => Set(value); }
        public bool HostMotorStop { get => Get<bool>(); set => Set(value); }
        public bool MixerPause { get => Get<bool>(); set => Set(value); }
        public bool TopRamUp { get => Get<bool>(); set => Set(value); }
        public bool TopRamDown { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// The Enough flags are stored apart from the command flags above them, and none is derived
        /// from another.
        /// </summary>
        public bool TopRamUpEnough { get => Get<bool>(); set => Set(value); }
        public bool TopRamMiddleEnough { get => Get<bool>(); set => Set(value); }
        public bool ReverseOrFallen { get => Get<bool>(); set => Set(value); }
        public bool FeedingDoorOpen { get => Get<bool>(); set => Set(value); }
        public bool FeedingDoorClose { get => Get<bool>(); set => Set(value); }
        public bool FeedingDoorOpenEnough { get => Get<bool>(); set => Set(value); }
        public bool FeedingDoorCloseEnough { get => Get<bool>(); set => Set(value); }
        public bool OpenDischargeDoor { get => Get<bool>(); set => Set(value); }
        public bool CloseDischargeDoor { get => Get<bool>(); set => Set(value); }
        public bool OpenDischargeDoorEnough { get => Get<bool>(); set => Set(value); }
        public bool CloseDischargeDoorEnough { get => Get<bool>(); set => Set(value); }
        public bool DischargeDoorLock { get => Get<bool>(); set => Set(value); }
        public bool DischargeDoorUnLock { get => Get<bool>(); set => Set(value); }
        public bool DischargeDoorLockEnough { get => Get<bool>(); set => Set(value); }
        public bool DischargeDoorUnLockEnough { get => Get<bool>(); set => Set(value); }
    }

    /// <summary>
    /// 系统参数：主线远端/本地
    /// </summary>
    public class SystemParametersNotify : NotifyBase
    {
        /// <summary>
        /// Remote and local are two separate flags, and nothing keeps exactly one of them set.
        /// </summary>
        public bool MainRemote { get => Get<bool>(); set => Set(value); }
        public bool MainLocal { get => Get<bool>(); set => Set(value); }
    }

    /// <summary>
    /// 胶料秤当前状态
    /// </summary>
    public class CurrentRubberNotify : NotifyBase
    {
        /// <summary>
        /// Identity and batch counters of the rubber work order; unset strings read null and unset
        /// numbers read 0.
        /// </summary>
        public string WorkOrderNo { get => Get<string>(); set => Set(value); }
        public string FormulaNo { get => Get<string>(); set => Set(value); }
        public int Batch { get => Get<int>(); set => Set(value); }
        public int FinishBatch { get => Get<int>(); set => Set(value); }
        public int CurrentRubberBatch { get => Get<int>(); set => Set(value); }
        /// <summary>
        /// No check keeps CurrentRubberSection within CurrentRubberMaxSection.
        /// </summary>
        public int CurrentRubberSection { get => Get<int>(); set => Set(value); }
        public int CurrentRubberMaxSection { get => Get<int>(); set => Set(value); }
        /// <summary>
        /// This flag is separate from the flag of the same name in ScaleRealTimeValueNotify.
        /// </summary>
        public bool isMiddleDischarge { get => Get<bool>(); set => Set(value); }
        /// <summary>胶料雷射（有料）</summary>
        public bool RubberLaser { get => Get<bool>(); set => Set(value); }
        /// <summary>送胶雷射</summary>
        public bool DeliverRubberLaser { get => Get<bool>(); set => Set(value); }
        /// <summary>秤值</summary>
        public decimal ScaleValue { get => Get<decimal>(); set => Set(value); }

        /// <summary>各秤各段的胶料称量资料</summary>
        public List<WeightArray> weightsDC { get; } = new List<WeightArray>();

        /// <summary>
        /// 清除清单
        /// </summary>
        public void DisposeList()
        {
            // Clears only the list. NotifyBase.Dispose leaves the list alone and this method
            // leaves the dictionary values alone, so a full reset needs both calls.
            weightsDC.Clear();
        }
    }

    /// <summary>
    /// 秤的即时值（主秤、副秤、液体秤各一）
    /// </summary>
    public class ScaleRealTimeValueNotify : NotifyBase
    {
        /// <summary>
        /// Decimals are compared by value in Set, so changing 1.0 to 1.00 raises no event.
        /// </summary>
        public decimal ScaleValue { get => Get<decimal>(); set => Set(value); }
        public decimal MiddleScaleValue { get => Get<decimal>(); set => Set(value); }
        public decimal DecimalValue { get => Get<decimal>(); set => Set(value); }
        public decimal SetValue { get => Get<decimal>(); set => Set(value); }
        public decimal TotalMeteringValue { get => Get<decimal>(); set => Set(value); }
        public string BucketNo { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Each old value is a separate string; nothing copies the current bucket, material or
        /// weight into it when that value changes.
        /// </summary>
        public string oldBucketNo { get => Get<string>(); set => Set(value); }
        public string MaterialNo { get => Get<string>(); set => Set(value); }
        public string oldMaterialNo { get => Get<string>(); set => Set(value); }
        public string MaterialBarcode { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Weights here are strings, so formatting and parsing are up to the caller.
        /// </summary>
        public string MaterialWeight { get => Get<string>(); set => Set(value); }
        public string oldMaterialWeight { get => Get<string>(); set => Set(value); }
        public string CurrentMaterialCode { get => Get<string>(); set => Set(value); }
        public string Msg { get => Get<string>(); set => Set(value); }
        public bool isSuction { get => Get<bool>(); set => Set(value); }
        public bool isMiddleDischarge { get => Get<bool>(); set => Set(value); }
        public bool isDischarge { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// Setting either value to 0 before any other value raises no event, since 0 is the
        /// default.
        /// </summary>
        public int MeasuredComplete { get => Get<int>(); set => Set(value); }
        public int ScaleRunState { get => Get<int>(); set => Set(value); }
    }

    /// <summary>
    /// 指示灯：A 线排料、A 线排料就绪
    /// </summary>
    public class LightsNotify : NotifyBase
    {
        /// <summary>
        /// Both lights are independent bools, so ready and discharging may be set at the same time.
        /// </summary>
        public bool ADischarge { get => Get<bool>(); set => Set(value); }
        public bool ADischargeReady { get => Get<bool>(); set => Set(value); }
    }

    /// <summary>
    /// 当前生产的工单
    /// </summary>
    public class CurrentProductionNotify : NotifyBase
    {
        /// <summary>
        /// Each field is independent, so changing one raises a notice for that property only.
        /// </summary>
        public string WorkOrderNo { get => Get<string>(); set => Set(value); }
        public string LineNo { get => Get<string>(); set => Set(value); }
        public string FormulaNo { get => Get<string>(); set => Set(value); }
        public int Batch { get => Get<int>(); set => Set(value); }
        public int CurrentBatch { get => Get<int>(); set => Set(value); }
    }

    /// <summary>
    /// 料桶库存（三个料桶）
    /// </summary>
    public class MaterialStockNotify : NotifyBase
    {
        /// <summary>
        /// Three fixed bucket slots, each with a paired stock string; there is no place for a
        /// fourth bucket.
        /// </summary>
        public string BucketNo1 { get => Get<string>(); set => Set(value); }
        public string MaterialStock1 { get => Get<string>(); set => Set(value); }
        public string BucketNo2 { get => Get<string>(); set => Set(value); }
        public string MaterialStock2 { get => Get<string>(); set => Set(value); }
        public string BucketNo3 { get => Get<string>(); set => Set(value); }
        public string MaterialStock3 { get => Get<string>(); set => Set(value); }
    }

    /// <summary>
    /// 计量状态：true 计量中
    /// </summary>
    public class CurrentMeteringNotify : NotifyBase
    {
        /// <summary>
        /// Reads false until set, and setting false on a fresh object raises no event.
        /// </summary>
        public bool MeteringState { get => Get<bool>(); set => Set(value); }
    }

    /// <summary>
    /// 自动/手动：true 自动
    /// </summary>
    public class AutoNotify : NotifyBase
    {
        /// <summary>
        /// The same default rule applies: the value reads false, meaning manual, until it is set to
        /// true.
        /// </summary>
        public bool AutoModel { get => Get<bool>(); set => Set(value); }
    }

    /// <summary>
    /// 密炼机即时参数（曲线图用 OrderRank 排序）
    /// </summary>
    public class MixerRealTimeParameterNotify : NotifyBase
    {
        /// <summary>
        /// OrderRank is just a stored int; nothing here assigns it or orders by it.
        /// </summary>
        public int OrderRank { get => Get<int>(); set => Set(value); }
        public decimal Current { get => Get<decimal>(); set => Set(value); }
        public decimal Power { get => Get<decimal>(); set => Set(value); }
        public decimal Pressure { get => Get<decimal>(); set => Set(value); }
        public decimal Speed { get => Get<decimal>(); set => Set(value); }
        public decimal Temperature { get => Get<decimal>(); set => Set(value); }
        /// <summary>
        /// Time is a decimal like the other readings, and its unit is not fixed here.
        /// </summary>
        public decimal Time { get => Get<decimal>(); set => Set(value); }
    }

    /// <summary>
    /// 胶料物料（画面清单的一项）
    /// </summary>
    public class RubberMaterialNotify : NotifyBase
    {
    }
}
