namespace AutoWeighingSystem.Business.PropertyUI
{
    /// <summary>
    /// 工单的一个密炼工艺步骤（配方工艺明细），ProcessState：0 待执行，10 执行中，1 完成
    /// </summary>
    public class WorkOrderProcessNotify : NotifyBase
    {
        /// <summary>工单号</summary>
        public string WorkOrderNo { get => Get<string>(); set => Set(value); }
        /// <summary>序号</summary>
        public int SN { get => Get<int>(); set => Set(value); }
        /// <summary>排序</summary>
        public int Sort { get => Get<int>(); set => Set(value); }
        /// <summary>段数</summary>
        public int StepNo { get => Get<int>(); set => Set(value); }
        /// <summary>工艺配置代码（IN0、IN1、TEM …）</summary>
        public string ConfigCode { get => Get<string>(); set => Set(value); }
        /// <summary>工艺类型（见 ProcessType）</summary>
        public int Type { get => Get<int>(); set => Set(value); }
        /// <summary>工艺说明</summary>
        public string ProcessMassage { get => Get<string>(); set => Set(value); }
        /// <summary>条件</summary>
        public int Condition { get => Get<int>(); set => Set(value); }
        /// <summary>混炼时间</summary>
        public decimal MixingTime { get => Get<decimal>(); set => Set(value); }
        /// <summary>温度</summary>
        public decimal Temperature { get => Get<decimal>(); set => Set(value); }
        /// <summary>转速</summary>
        public decimal Speed { get => Get<decimal>(); set => Set(value); }
        /// <summary>压力</summary>
        public decimal Pressure { get => Get<decimal>(); set => Set(value); }
        /// <summary>上顶栓下降时间</summary>
        public decimal DownTime { get => Get<decimal>(); set => Set(value); }
        /// <summary>上顶栓上升时间</summary>
        public decimal UpTime { get => Get<decimal>(); set => Set(value); }
        /// <summary>翻斗时间</summary>
        public int TippingBucketTime { get => Get<int>(); set => Set(value); }
        /// <summary>步骤状态：0 待执行，10 执行中，1 完成</summary>
        public int ProcessState { get => Get<int>(); set => Set(value); }
        /// <summary>执行方式</summary>
        public ProcessExecute processExecute { get => Get<ProcessExecute>(); set => Set(value); }
    }
}
